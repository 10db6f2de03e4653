/*
 * Seeds finance records directly into the database. It then drives the turnover view models from
 * the AppHost fixture's Locator through their commands, checking the day-grouped list, its filter
 * page, and editing one record from its detail page. Load and Filter carry the shared path: Filter
 * fills the list view model's selections, applies the chosen filter fields, then calls Load. Load
 * runs TurnoverLoading and waits until the list's item source is replaced by a new object, so the
 * tests depend on that reference change rather than on the command finishing synchronously.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MiniJi.DataBase;
using MiniJi.DataBase.DBContext;
using MiniJi.Models;
using Xunit;

namespace MiniJi.Tests
{
    /// <summary>The turnover list.</summary>
    public class TurnoverListTests : IClassFixture<AppHost>
    {
        /// <summary>
        /// Takes the AppHost fixture only so xUnit creates and shares it; the tests reach it
        /// through its static members.
        /// </summary>
        public TurnoverListTests(AppHost host)
        {
        }

        /// <summary>
        /// Only queues the insert; the caller must call SubmitChanges on the same context before
        /// loading the list, as both tests do.
        /// </summary>
        internal static void Add(DBContext db, int category, decimal amount, DateTime when, int income, int expend, string comment)
        {
            db.FinanceAccountingModels.InsertOnSubmit(new FinanceAccountingModel { CategoryID = category, Amount = amount, CreateTime = when, IncomeAccount = income, ExpenditureAccount = expend, Desc = comment });
        }

        /// <summary>TurnoverLoading as the list page (true) or the filter page (false) runs it; waits for the new list.</summary>
        internal static List<TurnoverModel> Load(bool reset)
        {
            var vm = AppHost.Locator.TurnoverVM;
            // Keeps the current reference so the wait can tell when a new list has been assigned,
            // even if the reloaded records are the same.
            var before = vm.sourceitem.TurnoverItemSource;
            vm.TurnoverLoading.Execute(reset);
            AppHost.WaitFor(() => !ReferenceEquals(vm.sourceitem.TurnoverItemSource, before), "the turnover list");
            return vm.sourceitem.TurnoverItemSource.ToList();
        }

        /// <summary>The filter page: opened anew (Loading), the pickers' summaries fill the selections (null = nothing picked), then done.</summary>
        private static string Filter(Action<ViewModels.TurnoverFloder.TurnoverFilterVM> choose, Func<KeyValueModel, bool> account = null, Func<KeyValueModel, bool> category = null)
        {
            var vm = AppHost.Locator.TurnoverVM;
            var filter = AppHost.Locator.TurnoverFilterVM;
            var raised = new List<string>();
            // Records each raised property name so the asserts below can check that Loading raised
            // both picker sources.
            filter.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
            filter.Loading.Execute(null);
            Assert.Contains("AccountSource", raised); // the pickers bind the lists made anew
            Assert.Contains("CategorySource", raised);
            // A null predicate keeps every item, so by default all accounts or all categories are
            // selected.
            var accounts = vm.AllAccountItems.Where(account ?? (a => true)).ToList();
            vm.AccountSelelctItems.Clear();
            vm.AccountSelelctItems.AddRange(accounts);
            var categories = vm.AllCategoryItems.Where(category ?? (c => true)).ToList();
            vm.CategorySelectItems.Clear();
            vm.CategorySelectItems.AddRange(categories);
            choose(filter);
            // Flattens the days in list order and joins the comments; the expected strings below
            // show records within a day coming newest first, e.g. bus at 18:00 before move at
            // 9:00.
            return string.Join(",", Load(false).SelectMany(day => day).Select(r => r.Comments));
        }

        [Fact]
        public void ListGroupsRecordsByDayAndFilters()
        {
            DateTime today = DateTime.Today, yesterday = today.AddDays(-1);
            CategoryModel salary, food, bus;
            Dictionary<int, string> names;
            using (var db = new DBContext())
            {
                // Salary is the first Type 1 subcategory and food the first Type 2; bus is the
                // last Type 2 under a different parent than food, so the category filter can tell
                // the two expenses apart.
                var subs = db.CategoryModels.Where(c => c.Classification == 2).ToList();
                salary = subs.First(c => c.Type == 1);
                food = subs.First(c => c.Type == 2);
                bus = subs.Last(c => c.Type == 2 && c.ParentCategoryID != food.ParentCategoryID);
                names = db.AccountModels.ToDictionary(a => a.Id, a => a.Name);
                Add(db, salary.Id, 100m, today.AddHours(9), 1, 0, "salary");
                Add(db, food.Id, 30m, today.AddHours(12), 0, 2, "lunch");
                // Only this record names both an income and an expenditure account; the others put
                // 0 on the unused side.
                Add(db, db.CategoryModels.Single(c => c.Type == 3).Id, 50m, yesterday.AddHours(9), 2, 1, "move");
                Add(db, bus.Id, 20m, yesterday.AddHours(18), 0, 1, "bus");
                db.SubmitChanges();
            }

            var list = Load(true);
            // Days come out newest first, keyed by their yyyy-MM-dd string.
            Assert.Equal(new[] { today.ToString("yyyy-MM-dd"), yesterday.ToString("yyyy-MM-dd") }, list.Select(d => d.DataTime));
            Assert.Equal((100m, 30m), (list[0].IncomeAmount, list[0].ExpensesAmount));
            // Yesterday counts only the bus's 20 as expense, so the Type 3 record's 50 is in
            // neither total.
            Assert.Equal((0m, 20m), (list[1].IncomeAmount, list[1].ExpensesAmount));
            var lunch = list[0].Single(r => r.Comments == "lunch");
            Assert.Equal((today.AddHours(12), food.Name, 30m, food.ImageUrl, 2, food.Id, food.ParentCategoryID, 2, names[2]),
                (lunch.DetailsDataTime, lunch.DetailsDescription, lunch.DetailsAmount, lunch.ImagePath, lunch.Type, lunch.TypeId, lunch.ParentID, lunch.ExpendUID, lunch.Expend_Account));
            var move = list[1].Single(r => r.Comments == "move");
            Assert.Equal((3, 2, names[2], 1, names[1]), (move.Type, move.IncomeUID, move.Income_Account, move.ExpendUID, move.Expend_Account));

            Assert.Equal("bus,move", Filter(f => { f.StartDateTime = yesterday; f.EndDateTime = yesterday; }));
            // Account 2 matches lunch as its expenditure account and move as its income account,
            // so the filter checks both sides.
            Assert.Equal("lunch,move", Filter(f => { }, account: a => a.Key == 2));
            Assert.Equal("bus", Filter(f => { }, category: c => c.Key == bus.ParentCategoryID));
            // The keyword "lun" keeps a record whose comment only contains it.
            Assert.Equal("lunch", Filter(f => f.TurnKeyWord = "lun"));
        }
    }

    /// <summary>A turnover record edited from its detail page.</summary>
    public class TurnoverRecordTests : IClassFixture<AppHost>
    {
        public TurnoverRecordTests(AppHost host)
        {
        }

        [Fact]
        public void EditingAnExpenseMovesItsAmountBetweenAccounts()
        {
            int food;
            using (var db = new DBContext())
            {
                food = db.CategoryModels.First(c => c.Type == 2 && c.Classification == 2).Id;
                TurnoverListTests.Add(db, food, 30m, DateTime.Today.AddHours(12), 0, 2, "lunch");
                db.SubmitChanges();
            }
            // Opens a fresh context for each read so it sees the balances saved by the view model.
            decimal Balance(int id) { using (var db = new DBContext()) return db.AccountModels.Single(a => a.Id == id).AccountBalance; }
            decimal cash = Balance(1), card = Balance(2);

            var list = AppHost.Locator.TurnoverVM;
            // The list holds one day with one record, and that record is opened on the detail
            // page.
            list.ShowDetailCommand.Execute(TurnoverListTests.Load(true).Single().Single());
            var detail = AppHost.Locator.TurnoverDetailVM;
            Assert.Equal((2, food), (detail.DetailBinding.Key, detail.ExpenseCategoryID));
            detail.Amount = "45.5";
            detail.DetailBinding = detail.DetailSource.Single(a => a.Key == 1);
            detail.KeyWord = "dinner";
            // Captured before saving so the waits below detect the go-back and reload that
            // WriteDatebase triggers.
            int goBacks = AppHost.GoBacks;
            var shown = list.sourceitem.TurnoverItemSource;
            detail.WriteDatebase.Execute(null);
            AppHost.WaitFor(() => AppHost.GoBacks > goBacks, "token_goback");
            AppHost.WaitFor(() => !ReferenceEquals(list.sourceitem.TurnoverItemSource, shown), "the list reloaded");

            using (var db = new DBContext())
            {
                var r = db.FinanceAccountingModels.Single();
                // The same single row is updated in place, with the new amount, account and
                // comment.
                Assert.Equal((45.5m, 1, 0, food, "dinner"), (r.Amount, r.ExpenditureAccount, r.IncomeAccount, r.CategoryID, r.Desc));
            }
            // The old 30 goes back to account 2, and the new 45.5 is taken from account 1.
            Assert.Equal((cash - 45.5m, card + 30m), (Balance(1), Balance(2)));
        }
    }
}
