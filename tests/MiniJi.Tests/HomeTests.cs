/*
 * Checks the home page against records written straight into the fixture's database. The menu and
 * home commands are checked against the navigations AppHost records. MainPageDAL's year figures
 * are checked on a second fixture with its own database. The home test sets a shown string to
 * null, runs the page's load command and waits until the DAL thread fills it again, then compares
 * against sums worked out from the same records. The year test skips the view model: it registers
 * itself as the DAL's observer and waits until both callbacks have arrived.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MiniJi.Common.AsynDataObservable;
using MiniJi.DAL;
using MiniJi.DataBase;
using MiniJi.DataBase.DBContext;
using MiniJi.Models;
using MiniJi.Resources.Localization;
using Xunit;

namespace MiniJi.Tests
{
    /// <summary>The home page and the menu navigation.</summary>
    public class HomeTests : IClassFixture<AppHost>
    {
        /// <summary>
        /// The fixture is unused here; it gives the class its own folder and a launched app.
        /// </summary>
        public HomeTests(AppHost host)
        {
        }

        /// <summary>
        /// The currency mark followed by two decimals in the current culture; 45.5 gives the mark
        /// then 45.50.
        /// </summary>
        private static string Money(decimal amount) => I18N.MoneyMark + string.Format("{0:F2}", amount);

        [Fact]
        public void HomePageShowsTodayWeekMonthAndBudgetLeft()
        {
            DateTime now = DateTime.Now;
            // Days back to Monday: (DayOfWeek + 6) % 7 maps Sunday (0) to 6 and Monday (1) to 0.
            DateTime monday = now.Date.AddDays(-(((int)now.DayOfWeek + 6) % 7));
            DateTime monthStart = new DateTime(now.Year, now.Month, 1);
            // The 20 expense goes on Monday only when that is still this month, else today, so it
            // always counts for the month; the 999 on the day before the month start tests the
            // month's lower bound.
            var records = new List<(DateTime When, int Type, decimal Amount)>
            {
                (now, 1, 100m), (now, 2, 30m),
                (monday > monthStart ? monday : now, 2, 20m),
                (monthStart, 1, 500m), (monthStart, 2, 45.5m),
                (monthStart.AddDays(-1), 2, 999m)
            };
            using (var db = new DBContext())
            {
                int income = db.CategoryModels.First(c => c.Type == 1 && c.Classification == 2).Id;
                int expend = db.CategoryModels.First(c => c.Type == 2 && c.Classification == 2).Id;
                foreach (var r in records)
                    db.FinanceAccountingModels.InsertOnSubmit(new FinanceAccountingModel { CategoryID = r.Type == 1 ? income : expend, Amount = r.Amount, CreateTime = r.When, IncomeAccount = r.Type == 1 ? 1 : 0, ExpenditureAccount = r.Type == 2 ? 1 : 0 });
                db.SubmitChanges();
            }
            // Sets the month total to 300 before the page loads, so budget left is 300 − 95.5 =
            // 204.50.
            new BudgetNewDAL().UpdateBudgetTotal(300m);

            var home = AppHost.Locator.HomeVM;
            home.homePageProperty.sBudgetMoney = null;
            home.LoadedPage.Execute(null);
            AppHost.WaitFor(() => home.homePageProperty.sBudgetMoney != null, "the budget left");

            // Day and week sums come from the records themselves. The week may take in last
            // month's 999 when that day falls on or after Monday, so the test holds on any
            // weekday.
            decimal Sum(int type, DateTime from) => records.Where(r => r.Type == type && r.When >= from && r.When.Date <= now.Date).Sum(r => r.Amount);
            var p = home.homePageProperty;
            Assert.Equal("+" + Money(Sum(1, now.Date)), p.sDayIncomeMoney);
            Assert.Equal("-" + Money(Sum(2, now.Date)), p.sDayExpendMoney);
            Assert.Equal("+" + Money(Sum(1, monday)), p.sWeekIncomeMoney);
            Assert.Equal("-" + Money(Sum(2, monday)), p.sWeekExpendMoney);
            Assert.Equal(monday.ToString("MM-dd") + "~" + monday.AddDays(6).ToString("MM-dd"), p.sDateAreaOfWeek);
            // Month income is 100 + 500 = 600 and expenses 30 + 20 + 45.5 = 95.5; the 999 belongs
            // to last month.
            Assert.Equal("+" + Money(600m), p.sMonthIncomeMoney);
            Assert.Equal("-" + Money(95.5m), p.sMonthExpendMoney);
            Assert.Equal(Money(300m - 95.5m), p.sBudgetMoney);
        }

        [Fact]
        public void MenuCommandsNavigateToTheirPages()
        {
            var nav = AppHost.Locator.NavigationVM;
            var home = AppHost.Locator.HomeVM;
            var expected = new (System.Windows.Input.ICommand Command, string Page)[]
            {
                (nav.ClickRunningAccount, "/Views/TurnoverView/TurnoverView.xaml"),
                (nav.ClickReport, "/Views/ReportView/ReportFormsView.xaml"),
                (nav.ClickBudget, "/Views/BudgetView/BudgetsView.xaml"),
                (nav.ClickSetting, "/Views/SettingView/SettingView.xaml"),
                (home.ClickWriteOneAccountBTN, "/Views/NewRecordView/AddNewRecordView.xaml"),
                (home.ClickTodayCondition, "/Views/TurnoverView/TurnoverView.xaml"),
                (home.ClickWeekCondition, "/Views/TurnoverView/TurnoverView.xaml"),
                (home.ClickMonthCondition, "/Views/TurnoverView/TurnoverView.xaml"),
            };
            foreach (var e in expected)
            {
                // Cleared before each command so Single sees only that command's navigation.
                AppHost.Navigations.Clear();
                e.Command.Execute(null);
                Assert.Equal(e.Page, Assert.Single(AppHost.Navigations).OriginalString);
            }
        }
    }

    /// <summary>MainPageDAL's year figures, on a database of their own.</summary>
    public class HomeYearTests : IClassFixture<AppHost>, IObserver
    {
        private readonly Dictionary<string, object> _results = new Dictionary<string, object>();

        void IObserver.Notify(string callbackType, object result)
        {
            // Keyed by callback type, so a repeated callback replaces its result instead of
            // raising the count.
            lock (_results) _results[callbackType] = result;
        }

        [Fact]
        public void YearTotalsAndBudgetCoverTheWholeYear()
        {
            DateTime now = DateTime.Now, january = new DateTime(now.Year, 1, 1);
            // December, or January when it is December now: always another month of this year.
            int otherMonth = now.Month == 12 ? 1 : 12;
            using (var db = new DBContext())
            {
                int income = db.CategoryModels.First(c => c.Type == 1 && c.Classification == 2).Id;
                foreach (var (when, amount) in new[] { (january, 70m), (now, 5m), (january.AddDays(-1), 999m) })
                    db.FinanceAccountingModels.InsertOnSubmit(new FinanceAccountingModel { CategoryID = income, Amount = amount, CreateTime = when, IncomeAccount = 1 });
                // Needs three Classification 1 categories; their budgets fall in another month of
                // this year, this month and last December.
                var tops = db.CategoryModels.Where(c => c.Classification == 1).Take(3).ToList();
                (tops[0].BudgetAmount, tops[0].BudgetTime) = (100m, now.Year * 100 + otherMonth);
                (tops[1].BudgetAmount, tops[1].BudgetTime) = (40m, now.Year * 100 + now.Month);
                (tops[2].BudgetAmount, tops[2].BudgetTime) = (999m, (now.Year - 1) * 100 + 12);
                db.SubmitChanges();
            }
            var dal = new MainPageDAL();
            dal.Register(this);
            dal.GetAmountByDate(FlagsDateType.Year);
            dal.GetBudgetAmount(FlagsDateType.Year);
            // Both requests finish on DAL threads; two keys means each has called back.
            AppHost.WaitFor(() => { lock (_results) return _results.Count == 2; }, "the year's figures");
            var amounts = (MainPageModel)_results[MainPageDAL.GetAmountByDateString];
            // 70 on 1 January plus 5 today; the 999 on the day before belongs to last year, and no
            // expense was written.
            Assert.Equal((75m, 0m), (amounts.IncomeAmount, amounts.OutcomeAmount));
            // Budgets dated this year add up whatever their month, 100 + 40 = 140; last December's
            // 999 is left out.
            Assert.Equal(140m, _results[MainPageDAL.GetBudgetAmountString]);
        }
    }
}
