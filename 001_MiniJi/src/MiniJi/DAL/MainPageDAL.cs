/*
 * Computes main-page totals for the current day, week, month or year: summed income and expense
 * amounts, and the summed budgets of first-level categories. Each public Get method starts a new
 * thread that passes a key constant, a private query method and the period type to the inherited
 * ReadFromDataBase, then returns at once without waiting. The query methods build an inclusive
 * start and end day from the Week and Month helpers, which treat Monday as the first day of the
 * week.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using MiniJi.Common;
using MiniJi.Common.AsynDataObservable;
using MiniJi.DataBase.DBContext;
using MiniJi.Models;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MiniJi.DataBase;
using System.Threading;
using MiniJi.Models.SettingModel;
namespace MiniJi.DAL
{
    public class MainPageDAL : DataBaseOperater
    {
        public const string GetAmountByDateString = "GetAmountByDate";
        public const string GetBudgetAmountString = "GetBudgetAmount";
        public const string GetBannerAmountString = "GetBannerAmount";
        /// <summary>
        /// Reads under GetAmountByDateString, the same key and query as GetAmountByDate.
        /// </summary>
        public void GetBannerAmount(FlagsDateType type)
        {
            GetAmountByDate(type);
        }

        public void GetAmountByDate(FlagsDateType type)
        {
            // A fresh thread per call keeps the database work off the caller's thread; the lambda
            // ignores its argument, and results are not available when this method returns.
            Thread thread = new Thread((e) =>
                {
                    ReadFromDataBase<FlagsDateType, MainPageModel>(GetAmountByDateString, GetAmountFromDB, type);
                });
            thread.Start();
        }
        private MainPageModel GetAmountFromDB(FlagsDateType type)
        {

                MainPageModel model = new MainPageModel();
                using (var db = new DBContext())
                {
                     // A type matching no case leaves both ends at the current time, so the range
                     // runs from now to the same time tomorrow.
                     DateTime dtstart = DateTime.Now, dtend = DateTime.Now;
                    switch (type)
                    {
                        case FlagsDateType.Day:
                            dtstart = dtend = DateTime.Now.Date;
                            break;
                        case FlagsDateType.Week:
                            dtstart = WeekStart(DateTime.Now);
                            dtend = WeekEnd(dtstart);
                            break;
                        case FlagsDateType.Month:
                            dtstart = MonthStart(DateTime.Now);
                            dtend = MonthEnd(dtstart);
                            break;
                        case FlagsDateType.Year:
                            dtstart = new DateTime(DateTime.Now.Year, 1, 1);
                            dtend = dtstart.AddYears(1).AddDays(-1);
                            break;
                    }
                    // The upper bound is the day after dtend, exclusive, so every record on the
                    // last day counts whatever its time; for Day this means today 00:00 up to
                    // tomorrow 00:00.
                    var incomes = from finalcia in db.FinanceAccountingModels
                            join category in db.CategoryModels on
                            finalcia.CategoryID equals category.Id
                            where 
                            category.Type==(int)EnumKindOfCategory.Income&&
                            finalcia.CreateTime >=dtstart &&
                            finalcia.CreateTime < dtend.AddDays(1)
                            select finalcia.Amount;
                    // Counting first runs the query twice; with no matching rows the total is set
                    // to 0 rather than summed.
                    if (incomes.Count() > 0)
                    {
                        model.IncomeAmount = incomes.Sum();
                    }
                    else
                    {
                        model.IncomeAmount = 0;
                    }
                    var expenses = from finalcia in db.FinanceAccountingModels
                            join category in db.CategoryModels on
                            finalcia.CategoryID equals category.Id
                            where 
                            category.Type==(int)EnumKindOfCategory.Expend&&
                            finalcia.CreateTime >=dtstart &&
                            finalcia.CreateTime < dtend.AddDays(1)
                            select finalcia.Amount;
                    if (expenses.Count() > 0)
                    {
                        model.OutcomeAmount = expenses.Sum();
                    }
                    else
                    {
                        model.OutcomeAmount = 0;
                    }
                }
                // Recording the period lets whoever receives the model tell which range the totals
                // cover.
                model.DateType = type;
                return model;
        }
        public void GetBudgetAmount(FlagsDateType type)
        {
            Thread thread = new Thread((e) =>
            {
                ReadFromDataBase<FlagsDateType, decimal>(GetBudgetAmountString, GetBudgetAmountFromDB, type);
            });
            thread.Start();
        }
        private decimal GetBudgetAmountFromDB(FlagsDateType type)
        {
            decimal amount = 0;
                DateTime dtstart = DateTime.Now, dtend = DateTime.Now;
                switch (type)
                {
                    case FlagsDateType.Day:
                        dtstart = dtend = DateTime.Now.Date;
                        break;
                    case FlagsDateType.Week:
                        dtstart = WeekStart(DateTime.Now);
                        dtend = WeekEnd(dtstart);
                        break;
                    case FlagsDateType.Month:
                        dtstart = MonthStart(DateTime.Now);
                        dtend = MonthEnd(dtstart);
                        break;
                    case FlagsDateType.Year:
                        dtstart = new DateTime(DateTime.Now.Year, 1, 1);
                        dtend = dtstart.AddYears(1).AddDays(-1);
                        break;
                }
                using (var db = new DBContext())
                {
                    // Budgets are matched by month as yyyyMM integers, so any period inside one
                    // month returns that month's full budget, a week crossing a month boundary
                    // adds both months, and Year matches all twelve months; only FirstClassMenu
                    // categories are summed.
                    var budgets = from bg in db.CategoryModels
                            where
                            (Int32.Parse(dtstart.ToString("yyyyMM")) <= (bg.BudgetTime)
                            && Int32.Parse(dtend.ToString("yyyyMM")) >= (bg.BudgetTime)&&bg.Classification==(int)CategoryClass.FirstClassMenu)
                            select bg.BudgetAmount;
                    if (budgets.Count() > 0)
                    {
                        amount = budgets.Sum();
                    }
                    else
                    {
                        amount = 0;
                    }
                }
            return amount;
        }
        public DateTime WeekStart(
        DateTime dt
        )
        {
            // Sunday is 0 in DayOfWeek and is moved to 7 so weeks run Monday to Sunday: Wednesday
            // (3) steps back 2 days, Sunday steps back 6.
            int weeknow = (int)dt.DayOfWeek;//指示 DateTime当前是星期几0-6
            if (weeknow == 0)
            {
                weeknow = 7;
            }
            dt = dt.AddDays(1 - weeknow);

            return dt.Date;
        }
        public DateTime WeekEnd(
            DateTime startWeek
            )
        {
            // Assumes startWeek is the Monday from WeekStart, giving the Sunday six days later.
            startWeek = startWeek.AddDays(6);
            return startWeek.Date;
        }
        public DateTime MonthStart(
        DateTime dt
        )
        {
            // Subtracting Day minus one lands on the 1st: the 15th steps back 14 days.
            dt = dt.AddDays(1 - dt.Day).Date;
            return dt.Date;
        }
        public DateTime MonthEnd(
            DateTime startMonth
            )
        {
            // Correct only when startMonth is the 1st: one month ahead then one day back gives the
            // month's last day, while a 15th would yield the 14th of the next month.
            return startMonth.AddMonths(1).AddDays(-1).Date;
        }
    }
}
