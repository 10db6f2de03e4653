/*
 * Drives the report view models the way the report pages do, then checks the lines they produce.
 * The constructor reads category and account names and picks sub-categories. It seeds seven
 * records, but only when the record table is empty. Show repeats the settings-page steps, calls
 * ResetData, and waits for the progress-bar-off message counted in _shown. ReportTests checks each
 * of the nine report kinds, including percentage shares, and then the category, account, date and
 * keyword filters. ReportDetailTests seeds two expenses and opens one line's detail. It edits the
 * record's amount and then its category, checking the record, the balances and the report after
 * each edit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Phone.Shell;
using MiniJi.DataBase;
using MiniJi.DataBase.DBContext;
using MiniJi.Models.ReportModel;
using MiniJi.ViewModels.ReportsViewModel;
using Xunit;

namespace MiniJi.Tests
{
    /// <summary>Reports: expenses in Exp[0], Exp[1] (of category A) and Exp[2] (of B), incomes in Inc[0], Inc[1] (of I) and Inc[2] (of J), accounts 1 and 2, March and April 2024.</summary>
    public class ReportTests : IClassFixture<AppHost>
    {
        /// <summary>
        /// Counts "token_progressbar" messages that hide the bar. Show waits for this count to rise
        /// after each report.
        /// </summary>
        private static int _shown;
        /// <summary>
        /// Only the first Show waits for the report the view model builds when it is created.
        /// </summary>
        private static bool _started;
        /// <summary>
        /// The reporting range used by most calls: March 1 to April 30, 2024.
        /// </summary>
        internal static readonly DateTime March = new DateTime(2024, 3, 1), April30 = new DateTime(2024, 4, 30);
        internal static ReportFormsViewModel Forms => AppHost.Locator.ReportFormsVM;
        private static CategoryModel[] Exp, Inc;
        private static Dictionary<int, string> Names;
        private static string[] AccountNames;

        static ReportTests()
        {
            // Registered once for the class, so every test instance shares the one counter.
            Messenger.Default.Register<bool>(new object(), "token_progressbar", on => { if (!on) Interlocked.Increment(ref _shown); });
        }

        /// <summary>
        /// Runs for every test and re-reads the names. Seeding happens only while there are no
        /// records.
        /// </summary>
        public ReportTests(AppHost host)
        {
            using (var db = new DBContext())
            {
                var cats = db.CategoryModels.ToList();
                Names = cats.ToDictionary(c => c.Id, c => c.Name);
                AccountNames = db.AccountModels.OrderBy(a => a.Id).Select(a => a.Name).ToArray();
                // Subs takes sub-categories (classification 2) of the given type, grouped by
                // parent: the first two groups, and up to two from each. So [0] and [1] share a
                // parent and [2] has another.
                CategoryModel[] Subs(int type) => cats.Where(c => c.Classification == 2 && c.Type == type).GroupBy(c => c.ParentCategoryID).Take(2).SelectMany(g => g.Take(2)).ToArray();
                (Exp, Inc) = (Subs(2), Subs(1));
                // Expenses: 10 on account 1 in March, 30 on account 2 in April, 25 on account 1 in
                // April. Incomes: 100 on account 1 in March, 20 and 50 on account 2 in April. A
                // transfer of 70 goes into account 2 in March.
                if (!db.FinanceAccountingModels.Any())
                    Seed((Exp[0], 1, new DateTime(2024, 3, 10, 12, 0, 0), 10m, "午饭"), (Exp[1], 2, new DateTime(2024, 4, 20, 15, 0, 0), 30m, "晚饭"),
                         (Exp[2], 1, new DateTime(2024, 4, 5, 8, 0, 0), 25m, null), (Inc[0], 1, March.AddDays(14), 100m, "工资"),
                         (Inc[1], 2, April30.AddDays(-5), 20m, ""), (Inc[2], 2, April30.AddDays(-4), 50m, "奖金"),
                         (cats.First(c => c.Type == 3), 2, March.AddDays(19), 70m, "饭钱"));
            }
        }

        /// <summary>Setup: income into, expense from the account, a transfer from account 1 into it; balances 400 and 100.</summary>
        internal static void Seed(params (CategoryModel Cat, int Account, DateTime When, decimal Amount, string Desc)[] records)
        {
            using (var db = new DBContext())
            {
                // The category type decides the account columns. An expense (2) gets income 0 and
                // expenditure = account. An income (1) gets income = account and expenditure 0. A
                // transfer (3) gets income = account and expenditure 1.
                foreach (var r in records)
                    db.FinanceAccountingModels.InsertOnSubmit(new FinanceAccountingModel { CategoryID = r.Cat.Id, IncomeAccount = r.Cat.Type == 2 ? 0 : r.Account, ExpenditureAccount = r.Cat.Type == 3 ? 1 : r.Cat.Type == 2 ? r.Account : 0, CreateTime = r.When, Amount = r.Amount, Desc = r.Desc });
                // Balances are set directly, not worked out from the records: account 1 gets 400
                // and every other account 100.
                foreach (var a in db.AccountModels) a.AccountBalance = a.Id == 1 ? 400 : 100;
                db.SubmitChanges();
            }
        }

        /// <summary>As the pages do: settings page (type, dates, keyword, pickers), back on ReportForms; waits for the report.</summary>
        internal static void Show(string type, DateTime from, DateTime to, string key = "", int[] categories = null, int[] accounts = null)
        {
            if (!_started)
            {
                _started = true;
                // Read before Forms is first touched, so the report started by its creation is the
                // one counted.
                int first = _shown;
                Assert.NotNull(Forms); // its first report follows its category and account lists
                AppHost.WaitFor(() => _shown > first, "the first report");
            }
            var setting = AppHost.Locator.ReportSettingVM;
            // The report type is passed as a string key, from "1" to "9".
            Forms.NavigateToSettingCommand.Execute(null);
            setting.SelectTypeCommand.Execute(type);
            (setting.StartDateTime, setting.EndDateTime, setting.KeyWord) = (from, to, key);
            // ReportSettingView.xaml.cs: the pickers' summaries put the chosen ids into ReportFormsVM
            var cats = (categories ?? Forms.Categories.Select(c => c.ID)).ToList();
            var accs = (accounts ?? Forms.Accounts.Select(a => a.ID)).ToList();
            Forms.CategorySelectItems.Clear();
            Forms.CategorySelectItems.AddRange(cats);
            Forms.AccountSelelctItems.Clear();
            Forms.AccountSelelctItems.AddRange(accs);
            // Taken just before ResetData, so only the report this call starts is waited for.
            int before = _shown;
            Forms.ResetData(); // ReportForms.OnNavigatedTo
            AppHost.WaitFor(() => _shown > before, "report " + type);
        }

        private static (string, decimal)[] Lines() => Forms.Reports.Select(l => (l.CategoryName, l.Amount)).ToArray();

        [Fact]
        public void EachReportKindSumsItsLinesWithShares()
        {
            string acc1 = AccountNames[0], acc2 = AccountNames[1];
            var expected = new Dictionary<string, (string, decimal)[]>
            {
                // Kind 1 sums expenses by parent: A = 10 + 30 = 40 and B = 25. Kinds 3 and 6 sum
                // expenses and incomes by account: account 1 = 10 + 25 = 35, and account 2 = 20 +
                // 50 = 70 with the transfer excluded.
                ["1"] = new[] { (Names[Exp[0].ParentCategoryID], 40m), (Names[Exp[2].ParentCategoryID], 25m) },
                ["2"] = new[] { (Exp[0].Name, 10m), (Exp[1].Name, 30m), (Exp[2].Name, 25m) },
                ["3"] = new[] { (acc1, 35m), (acc2, 30m) },
                ["4"] = new[] { (Names[Inc[0].ParentCategoryID], 120m), (Names[Inc[2].ParentCategoryID], 50m) },
                ["5"] = new[] { (Inc[0].Name, 100m), (Inc[1].Name, 20m), (Inc[2].Name, 50m) },
                ["6"] = new[] { (acc1, 100m), (acc2, 70m) },
                ["7"] = new[] { (acc1, 400m), (acc2, 100m) },
                ["8"] = new[] { ("2024年3月", 100m), ("2024年4月", 70m) },
                ["9"] = new[] { ("2024年3月", 10m), ("2024年4月", 55m) },
            };
            foreach (var e in expected)
            {
                Show(e.Key, March, April30);
                Assert.Equal(e.Value, Lines());
                decimal max = e.Value.Max(v => v.Item2);
                // The largest line shows 100 and each other line shows amount / max × 100. For
                // kind 1, B shows 25 / 40 × 100 = 62.5.
                Assert.All(Forms.Reports, l => Assert.Equal(l.Amount == max ? 100 : l.Amount / max * 100, l.Percent));
                // Kind 7 lists account balances, which have no child records to sum.
                if (e.Key != "7")
                    Assert.All(Forms.Reports, l => Assert.Equal(l.Amount, l.Children.Sum(r => r.Amount)));
            }
        }

        [Fact]
        public void CategoryAccountDateAndKeywordSettingsNarrowTheReport()
        {
            string a = Names[Exp[0].ParentCategoryID], b = Names[Exp[2].ParentCategoryID];
            // Keeping only B's parent leaves its 25.
            Show("1", March, April30, categories: new[] { Exp[2].ParentCategoryID });
            Assert.Equal(new[] { (b, 25m) }, Lines());
            // Account 2 holds only the 30 expense, which is under A.
            Show("1", March, April30, accounts: new[] { 2 });
            Assert.Equal(new[] { (a, 30m) }, Lines());
            // whole days: 8:00 on the first day and 15:00 on the last count
            Show("1", new DateTime(2024, 4, 5, 12, 0, 0), new DateTime(2024, 4, 20, 9, 0, 0));
            Assert.Equal(new[] { (a, 30m), (b, 25m) }, Lines());
            // The keyword matches the descriptions of the 10 and 30 records, both under A. The 25
            // record has no description.
            Show("1", March, April30, "饭");
            Assert.Equal(new[] { (a, 40m) }, Lines());
            // March 1–6 has no expenses, so there are no lines and the empty-report prompt is
            // shown.
            Show("1", March, March.AddDays(5));
            Assert.Empty(Forms.Reports);
            Assert.Equal(Visibility.Visible, Forms.PromptVisible);
        }
    }

    /// <summary>Report detail, on its own database since the edit changes amounts.</summary>
    public class ReportDetailTests : IClassFixture<AppHost>
    {
        public ReportDetailTests(AppHost host)
        {
        }

        [Fact]
        public void EditingARecordFromTheDetailUpdatesRecordBalanceAndReport()
        {
            // Two expenses dated March 1 under different parents: 10 on account 1 and 25 on
            // account 2. Seed sets the balances to 400 and 100.
            using (var db = new DBContext())
            {
                var cats = db.CategoryModels.Where(c => c.Classification == 2 && c.Type == 2).ToList();
                var b1 = cats.First(c => c.ParentCategoryID != cats[0].ParentCategoryID);
                ReportTests.Seed((cats[0], 1, ReportTests.March, 10m, "午饭"), (b1, 2, ReportTests.March, 25m, "车费"));
            }
            var forms = ReportTests.Forms;
            ReportTests.Show("1", ReportTests.March, ReportTests.April30);
            // lines A 10, B 25; after the edit A 40: the line taken again by ChosenIndex must still be A
            int index = forms.Reports.ToList().FindIndex(l => l.Amount == 10m);
            var line = forms.Reports[index];
            forms.ChosenIndex = index; // ReportForms.OnNavigatedFrom: listbox.SelectedIndex
            // Navigates to the detail page for the chosen line, as the recorded navigation
            // confirms.
            forms.ShowSubReportCommand.Execute(line);
            Assert.Equal("/Views/ReportView/ReportDetailView.xaml", AppHost.Navigations.Last().OriginalString);
            var detail = AppHost.Locator.ReportDetailVM;
            detail.ResetSubReport(); // ReportDetail.OnNavigatedTo
            Assert.Equal(line.CategoryName, detail.CategoryName);
            // The detail holds one group with one record: the 10 expense.
            var record = Assert.Single(Assert.Single(detail.sourceitem.SubReport));
            Assert.Equal(("午饭", 10m), (record.Desc, record.Amount));

            detail.ShowEditDataCommand.Execute(record);
            var edit = AppHost.Locator.ReportEditVM;
            // The edit page shows the amount with two decimals.
            Assert.Equal("10.00", edit.Amount);
            edit.Amount = "40";
            int goBacks = AppHost.GoBacks;
            // The save navigates back when it is done, so the wait counts GoBacks.
            edit.WriteDatebase.Execute(null);
            AppHost.WaitFor(() => AppHost.GoBacks > goBacks, "the report after the edit");
            forms.bIsEdited = false; // ReportEditView.OnNavigatedFrom
            detail.ResetSubReport();

            using (var db = new DBContext())
            {
                Assert.Equal(40m, db.FinanceAccountingModels.First(f => f.Id == record.FinancialAccountingID).Amount);
                // The edit reverses the old amount and charges the new one: 400 + 10 − 40 = 370 on
                // account 1. Account 2 is unchanged.
                Assert.Equal(new[] { 400m + 10m - 40m, 100m }, db.AccountModels.OrderBy(a => a.Id).Select(a => a.AccountBalance).ToArray());
            }
            // The page state's "SubReport" entry holds the chosen line, now reloaded with 40.
            var shown = (ReportingModel)PhoneApplicationService.Current.State["SubReport"];
            Assert.Equal((line.CategoryName, 40m), (shown.CategoryName, shown.Amount));
            Assert.Equal(40m, Assert.Single(Assert.Single(detail.sourceitem.SubReport)).Amount);

            // the last line's record moved into the first line's category: the chosen line is gone
            var first = forms.Reports[0];
            // The last line is opened this time, and its single record is then moved to a
            // sub-category of the first line.
            forms.ChosenIndex = forms.Reports.Count - 1;
            forms.ShowSubReportCommand.Execute(forms.Reports[forms.ChosenIndex]);
            detail.ResetSubReport();
            record = Assert.Single(Assert.Single(detail.sourceitem.SubReport));
            detail.ShowEditDataCommand.Execute(record);
            edit.ExpenseCategoryID = first.Children[0].CategoryId; // SelectCategoryView's choice
            goBacks = AppHost.GoBacks;
            edit.WriteDatebase.Execute(null);
            AppHost.WaitFor(() => AppHost.GoBacks > goBacks, "the report after the second edit");
            forms.bIsEdited = false;
            // Both records now sit under one parent, so there is a single line of 40 + 25 = 65.
            Assert.Equal((first.CategoryName, 65m), (Assert.Single(forms.Reports).CategoryName, forms.Reports[0].Amount));
        }
    }
}
