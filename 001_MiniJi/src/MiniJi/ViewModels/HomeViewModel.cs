/*
 * Feeds the home page. On load it fills the date labels, then fetches income and expense totals
 * for the day, week and month in a chain. Finally it compares the month's spending with the total
 * category budget to set the remaining-budget text and drive its animations. Both DALs report back
 * through Notify. Each Day, Week and Month reply triggers the next request, and the Month reply
 * stores _ThisMonthExpend, which the budget reply needs. Navigation, the progress bar and the
 * animations are requested by sending Messenger messages on fixed tokens.
 */
using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using MiniJi.DAL;
using MiniJi.Common.AsynDataObservable;
using MiniJi.Models;
using MiniJi.Models.ReportModel;
using MiniJi.Resources.Localization;
using MiniJi.Models.BudgetModel;
namespace MiniJi.ViewModels
{
    public class HomeViewModel : ViewModelBase, IObserver
    {
        #region Members
        //页面VM
        private const string AddNewRecordViewXamlPath = "/Views/NewRecordView/AddNewRecordView.xaml";
        private const string TurnoverXamlPath = "/Views/TurnoverView/TurnoverView.xaml";

        /// <summary>
        /// Month expense kept between the Month totals reply and the budget reply; only the
        /// CCategoryBudgetTotal case reads it.
        /// </summary>
        decimal _ThisMonthExpend;

        #endregion

        #region Commands
        /// <summary>
        /// 页面命令
        /// </summary>
        private ICommand _loadedPage;
        private ICommand _unLoadedPage;
        private ICommand _clickWriteOneAccountBTN;
        private ICommand _clickTodayCondition;
        private ICommand _clickWeekCondition;
        private ICommand _clickMonthCondition;

        #endregion

        #region Properties
        /// <summary>
        /// Bound state for the page, created in the constructor and filled by LoadPageData and
        /// Notify.
        /// </summary>
        public HomePageProperty homePageProperty { get; set; }

        #endregion

        MainPageDAL mainPageDAL = new MainPageDAL();
        BudgetNewDAL budgetNewDAL = new BudgetNewDAL();

        #region Constructor
        /// <summary>
        /// 构造函数
        /// </summary>
        public HomeViewModel()
        {
            //属性初始化
            homePageProperty = new HomePageProperty();
            //DAL层注册监听器
            mainPageDAL.Register(this);
            // Both DALs answer through Notify, so this object registers with each of them before
            // any request is made.
            budgetNewDAL.Register(this);
        }
        #endregion

        #region ICommand

        #region Build-In Methods
        private void NavigationTo(string sPagePath)
        {
            // The path is relative; whatever recipient is registered on token_navigation performs
            // the move.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<Uri>(new Uri(sPagePath, UriKind.Relative), "token_navigation");
        }
        private void OperateProgressBar(bool status)
        {
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<bool>(status, "token_progressbar");
        }

        private void BeginAnimation(double scale)
        {
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<double>(scale, "token_animation");
        }
        private void BeginClearAnimation(double scale)
        {
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<double>(scale, "token_clearAnimation");
        }
        private void BeginColorAnimation(bool showWarning)
        {
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<bool>(showWarning, "token_showwarningAni");
        }
        #endregion Build-In Methods

        #region 业务方法
        private string getDateAreaThisMonth()
        {
            string sReturn = "";
            DateTime dtTemp = new DateTime();
            dtTemp = DateTime.Now;
            // Builds a month range with the month number unpadded, taking the last day from
            // DaysInMonth. Month 4, for example, gives "4-01~4-30".
            int iDateMonth = dtTemp.Month;
            int iDateYear = dtTemp.Year;
            string sDateMonth = iDateMonth.ToString();
            sReturn = sDateMonth + "-01~";
            int iDayNumber = DateTime.DaysInMonth(iDateYear, iDateMonth);
            sReturn = sReturn + sDateMonth + "-" + iDayNumber;
            return sReturn;
        }
        private string getDateAreaThisWeek()
        {
            string sReturn = "";
            DateTime dtTemp = new DateTime();
            dtTemp = DateTime.Now;
            // Weeks run Monday to Sunday. DayOfWeek counts Sunday as 0, so it is moved to 7.
            // Wednesday (3) steps back 2 days, Sunday steps back 6, and the end is always 6 days
            // after the start.
            int iWeek = (int)dtTemp.DayOfWeek;
            if (iWeek == 0)
            {
                iWeek = 7;
            }
            DateTime dtBegin = dtTemp.AddDays(-(iWeek - 1));
            DateTime dtEnd = dtBegin.AddDays(6);
            sReturn = dtBegin.ToString("MM-dd") + "~" + dtEnd.ToString("MM-dd");
            return sReturn;
        }
        private string getDateOfNow()
        {
            string sReturn = "";
            DateTime dtTemp = new DateTime();
            dtTemp = DateTime.Now;
            sReturn = dtTemp.ToString("yyyy-MM-dd");
            return sReturn;
        }
        private string getMonth()
        {
            string sReturn = "";
            DateTime dtTemp = new DateTime();
            dtTemp = DateTime.Now;
            sReturn = dtTemp.Month.ToString();
            return sReturn;
        }
        private string getDay()
        {
            string sReturn = "";
            DateTime dtTemp = new DateTime();
            dtTemp = DateTime.Now;
            sReturn = dtTemp.Day.ToString();
            return sReturn;
        }
        #endregion 业务方法

        /// <summary>
        /// 页面加载
        /// </summary>
        public ICommand LoadedPage
        {
            get
            {
                if (_loadedPage == null)
                    _loadedPage = new RelayCommand(() => LoadPageData());
                return _loadedPage;
            }
        }

        private void LoadPageData()
        {
            // The progress bar turned on here is turned off only at the end of the budget reply,
            // after the whole request chain has finished.
            OperateProgressBar(true);
            homePageProperty.sMonth = getMonth();
            homePageProperty.sDate = getDay();
            homePageProperty.sTodayFullDate = getDateOfNow();
            homePageProperty.sDateAreaOfWeek = getDateAreaThisWeek();
            homePageProperty.sDateAreaOfMonth = getDateAreaThisMonth();
            // Only the day total is requested here; Notify asks for the week and month totals in
            // turn.
            mainPageDAL.GetAmountByDate(FlagsDateType.Day);

        }

        /// <summary>
        /// 页面退出
        /// </summary>
        public ICommand UnLoadedPage
        {
            get
            {
                if (_unLoadedPage == null)
                    _unLoadedPage = new RelayCommand(() => UnLoadPage());
                return _unLoadedPage;
            }
        }
        private void UnLoadPage()
        {
            // On leaving the page, the budget animation is reset to full scale and the warning
            // color is turned off.
            BeginAnimation(1);
            BeginColorAnimation(false);
        }
        #endregion ICommand

        #region 观察者模式 方法
        /// <summary>
        /// 实现接口方法
        /// </summary>
        /// <param name="callbackType">不同的请求方法返回值标示</param>
        /// <param name="result">请求返回结果</param>
        public void Notify(String callbackType, Object result)
        {
            // The handling is wrapped in an Action and sent on token_uidispatcher instead of being
            // run directly inside Notify.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<Action>(() =>
            {
                //处理收入支出总金额查询结果

                if (callbackType == "GetAmountByDate")
                {
                    // Values are copied into a new MainPageModel. DateType decides which labels
                    // are filled and which request comes next.
                    MainPageModel mainPageModel = new MainPageModel();
                    mainPageModel.IncomeAmount = (result as MainPageModel).IncomeAmount;
                    mainPageModel.OutcomeAmount = (result as MainPageModel).OutcomeAmount;
                    mainPageModel.DateType = (result as MainPageModel).DateType;
                    switch (mainPageModel.DateType)
                    {
                        case FlagsDateType.Day:
                            // Amounts are shown with two decimals, with expenses prefixed "-" and
                            // income "+". For example, an outcome of 12.5 becomes "-" plus the
                            // money mark plus "12.50".
                            homePageProperty.sDayExpendMoney = "-" + I18N.MoneyMark + string.Format("{0:F2}", Convert.ToDouble(mainPageModel.OutcomeAmount));
                            homePageProperty.sDayIncomeMoney = "+" + I18N.MoneyMark + string.Format("{0:F2}", Convert.ToDouble(mainPageModel.IncomeAmount));
                            mainPageDAL.GetAmountByDate(FlagsDateType.Week);
                            break;
                        case FlagsDateType.Week:

                            homePageProperty.sWeekExpendMoney = "-" + I18N.MoneyMark + string.Format("{0:F2}", Convert.ToDouble(mainPageModel.OutcomeAmount));
                            homePageProperty.sWeekIncomeMoney = "+" + I18N.MoneyMark + string.Format("{0:F2}", Convert.ToDouble(mainPageModel.IncomeAmount));
                            mainPageDAL.GetAmountByDate(FlagsDateType.Month);
                            break;
                        case FlagsDateType.Month:
                            homePageProperty.sMonthExpendMoney = "-" + I18N.MoneyMark + string.Format("{0:F2}", Convert.ToDouble(mainPageModel.OutcomeAmount));
                            homePageProperty.sMonthIncomeMoney = "+" + I18N.MoneyMark + string.Format("{0:F2}", Convert.ToDouble(mainPageModel.IncomeAmount));
                            homePageProperty.sIncomeMoney = I18N.MoneyMark + string.Format("{0:F2}", Convert.ToDouble(mainPageModel.IncomeAmount));
                            homePageProperty.sExpendMoney = I18N.MoneyMark + string.Format("{0:F2}", Convert.ToDouble(mainPageModel.OutcomeAmount));
                            // Stored before the budget request so the CCategoryBudgetTotal case
                            // can subtract it.
                            _ThisMonthExpend = mainPageModel.OutcomeAmount;

                            budgetNewDAL.AsynGetCategoryBudgetTotal();

                            break;
                        default:
                            break;
                    }    
                }

                else if (callbackType == "CCategoryBudgetTotal")
                {
                    BudgetItemsModel BudgetItemsTemp = new BudgetItemsModel();
                    BudgetItemsTemp = result as BudgetItemsModel;
                    // BudgetNum is text and is parsed with decimal.Parse; yu is what remains of
                    // the budget this month.
                    decimal budgetTotal = decimal.Parse(BudgetItemsTemp.BudgetNum);
                    decimal yu = budgetTotal - _ThisMonthExpend;

                    double yuPercentParam;
                    // Remaining share of the budget, with a floor of 0.03. A budget of 1000 with
                    // an expense of 600 gives 0.4. An expense of 990 gives 0.01, which is raised
                    // to 0.03. An overspent or zero remainder also gives 0.03.
                    if (yu > 0)
                    {
                        yuPercentParam = (double)(yu / budgetTotal);
                        if (yuPercentParam < 0.03)
                        {
                            yuPercentParam = 0.03;
                        }
                    }
                    else
                    {
                        yuPercentParam = 0.03;
                    }

                    if (yu >= 0)
                    {
                        homePageProperty.sBudgetMoney = I18N.MoneyMark + string.Format("{0:F2}", Convert.ToDouble(yu));

                    }
                    else
                    {
                        // yu - 2 * yu equals -yu, so an overspend of 50 shows as "-" plus the
                        // money mark plus "50.00".
                        homePageProperty.sBudgetMoney = "-" + I18N.MoneyMark + string.Format("{0:F2}", Convert.ToDouble(yu - 2 * yu));
                    }
                    // With no spending this month, the animation is cleared instead. Otherwise it
                    // scales to the remaining share, and at the 0.03 floor it also shows the
                    // warning color.
                    if (_ThisMonthExpend != 0)
                    {
                        BeginAnimation(yuPercentParam);
                        if (yuPercentParam <= 0.03)
                        {
                            BeginColorAnimation(true);
                        }
                    }
                    else
                    {
                        BeginClearAnimation(0);
                    }

                    // Ends the progress indicator started in LoadPageData.
                    OperateProgressBar(false);
                }
            }, "token_uidispatcher");

        }
        #endregion
        #region ICommand
        public ICommand ClickWriteOneAccountBTN
        {
            get
            {
                if (_clickWriteOneAccountBTN == null)
                    _clickWriteOneAccountBTN = new RelayCommand(() => NavigateToWriteOneAccount());
                return _clickWriteOneAccountBTN;
            }
        }
        #region 方法
        private void NavigateToWriteOneAccount()
        {
            NavigationTo(AddNewRecordViewXamlPath);
        }
        #endregion
        public ICommand ClickTodayCondition
        {
            get
            {
                if (_clickTodayCondition == null)
                    _clickTodayCondition = new RelayCommand(() => NavigateToRunningAccount(RunningAccountTypeByTime.DAY));
                return _clickTodayCondition;
            }
        }
        public ICommand ClickWeekCondition
        {
            get
            {
                if (_clickWeekCondition == null)
                    _clickWeekCondition = new RelayCommand(() => NavigateToRunningAccount(RunningAccountTypeByTime.WEEK));
                return _clickWeekCondition;
            }
        }
        public ICommand ClickMonthCondition
        {
            get
            {
                if (_clickMonthCondition == null)
                    _clickMonthCondition = new RelayCommand(() => NavigateToRunningAccount(RunningAccountTypeByTime.MONTH));
                return _clickMonthCondition;
            }
        }

        #region 方法
        private void NavigateToRunningAccount(RunningAccountTypeByTime accountTypeTime)
        {
            switch (accountTypeTime)
            {
                case RunningAccountTypeByTime.DAY:
                    break;
                case RunningAccountTypeByTime.WEEK:
                    break;
                case RunningAccountTypeByTime.MONTH:
                    break;
            }
            // Each of the three period commands ends at this same turnover page path.
            NavigationTo(TurnoverXamlPath);
        }
        #endregion

        #endregion
    }
}
