/*
 * Holds the strings the home page binds to: the month, overall expense, income and budget, and the
 * date range, income and expense for the day, week and month. Callers supply finished text;
 * nothing here formats or sums values. Each setter stores the value first and then raises
 * PropertyChanged with the property's own name, so a bound view rereads the new value. The event
 * fires on every assignment, even when the value has not changed.
 */
using System.ComponentModel;

namespace MiniJi.Models
{
    /// <summary>
    /// 主界面数据结合类
    /// </summary>
    public class HomePageProperty : INotifyPropertyChanged
    {
        /// <summary>
        /// 月份
        /// </summary>
        private string _sMonth;
        /// <summary>
        /// 记录支出金钱
        /// </summary>
        private string _sExpendMoney;
        /// <summary>
        /// 记录收入金钱
        /// </summary>
        private string _sIncomeMoney;
        /// <summary>
        /// 预算金钱
        /// </summary>
        private string _sBudgetMoney;


        /// <summary>
        /// 日
        /// </summary>
        private string _sDate;

        /// <summary>
        /// 日全称
        /// </summary>
        private string _sTodayFullDate;

        /// <summary>
        /// 天收入
        /// </summary>
        private string _sDayIncomeMoney;
        /// <summary>
        /// 天消耗
        /// </summary>
        private string _sDayExpendMoney;

        /// <summary>
        /// 周时间范围
        /// </summary>
        private string _sDateAreaOfWeek;
        /// <summary>
        /// 周收入
        /// </summary>
        private string _sWeekIncomeMoney;
        /// <summary>
        /// 周支出
        /// </summary>
        private string _sWeekExpendMoney;

        /// <summary>
        /// 月时间段范围
        /// </summary>
        private string _sDateAreaOfMonth;

        /// <summary>
        /// 月收入
        /// </summary>
        private string _sMonthIncomeMoney;
        /// <summary>
        /// 月支出
        /// </summary>
        private string _sMonthExpendMoney;



        /// <summary>
        /// 月份
        /// </summary>
        public string sMonth
        {
            get { return this._sMonth; }
            set { this._sMonth = value;
                // The string passed here must match the property name exactly; bindings match on
                // this text, so a misspelt name leaves the view showing the old value with no
                // error.
                OnPropertyChanged("sMonth");
            }
        }
        /// <summary>
        /// 支出
        /// </summary>
        public string sExpendMoney
        {
            get { return this._sExpendMoney; }
            set { this._sExpendMoney = value;
                OnPropertyChanged("sExpendMoney");
            }
        }
        /// <summary>
        /// 收入
        /// </summary>
        public string sIncomeMoney
        {
            get { return this._sIncomeMoney; }
            set { this._sIncomeMoney = value;
                OnPropertyChanged("sIncomeMoney");
            }
        }
        /// <summary>
        /// 预算
        /// </summary>
        public string sBudgetMoney
        {
            get { return this._sBudgetMoney; }
            set { this._sBudgetMoney = value;
                OnPropertyChanged("sBudgetMoney");
            }
        }

        /// <summary>
        /// 日
        /// </summary>
        public string sDate
        {
            get { return this._sDate; }
            set { this._sDate = value;
                OnPropertyChanged("sDate");
            }
        }
        /// <summary>
        /// 日全称
        /// </summary>
        public string sTodayFullDate
        {
            get { return this._sTodayFullDate; }
            // This is the full date text for today, kept separate from sDate so the view can show
            // a short and a long form.
            set { this._sTodayFullDate = value; 
                OnPropertyChanged("sTodayFullDate");
            }
        }
        /// <summary>
        /// 日收入
        /// </summary>
        public string sDayIncomeMoney
        {
            get { return this._sDayIncomeMoney; }
            set { this._sDayIncomeMoney = value;
                OnPropertyChanged("sDayIncomeMoney");
            }
        }

        /// <summary>
        /// 日消耗
        /// </summary>
        public string sDayExpendMoney
        {
            get { return this._sDayExpendMoney; }
            set { this._sDayExpendMoney = value;
                OnPropertyChanged("sDayExpendMoney");
            }
        }

        /// <summary>
        /// 周时间范围
        /// </summary>
        public string sDateAreaOfWeek
        {
            get { return this._sDateAreaOfWeek; }
            // The week range is kept as display text; its start and end are fixed by whoever sets
            // it.
            set { this._sDateAreaOfWeek = value;
                OnPropertyChanged("sDateAreaOfWeek");
            }
        }

        /// <summary>
        /// 周收入
        /// </summary>
        public string sWeekIncomeMoney
        {
            get { return this._sWeekIncomeMoney; }
            set { this._sWeekIncomeMoney = value;
                OnPropertyChanged("sWeekIncomeMoney");
            }
        }

        /// <summary>
        /// 周支出
        /// </summary>
        public string sWeekExpendMoney
        {
            get { return this._sWeekExpendMoney; }
            set { this._sWeekExpendMoney = value;
                OnPropertyChanged("sWeekExpendMoney");
            }
        }

        /// <summary>
        /// 月时间段范围
        /// </summary>
        public string sDateAreaOfMonth
        {
            get { return this._sDateAreaOfMonth; }
            set { this._sDateAreaOfMonth = value;
                OnPropertyChanged("sDateAreaOfMonth");
            }
        }

        /// <summary>
        /// 月收入
        /// </summary>
        public string sMonthIncomeMoney
        {
            get { return this._sMonthIncomeMoney; }
            set { this._sMonthIncomeMoney = value;
                OnPropertyChanged("sMonthIncomeMoney");
            }
        }
        /// <summary>
        /// 月支出
        /// </summary>
        public string sMonthExpendMoney
        {
            get { return this._sMonthExpendMoney; }
            // The setter stores the value and then notifies, like the other properties, even
            // though both statements share one line.
            set { this._sMonthExpendMoney = value;OnPropertyChanged("sMonthExpendMoney");
            }
        }
        //使用OnPropertyChanged绑定通知。增加c#的灵活性
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Shared by every setter, so each property raises the same event with its own name.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event field is null, and invoking it would throw
            // NullReferenceException. This check lets setters run before any view has bound.
            if (PropertyChanged != null)
            {
                // Passing this as the sender lets handlers tell which instance changed.
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
