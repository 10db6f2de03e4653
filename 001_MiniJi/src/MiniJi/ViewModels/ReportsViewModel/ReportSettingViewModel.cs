/*
 * Builds the report filter screen's state: the category and account lists for its pickers, a date
 * range and a keyword. Every filter change is pushed at once into the report-forms view model held
 * by the application locator, so that object always holds the current choices. The constructor
 * registers with the reporting data layer and starts two fetches. Their results come back through
 * Notify, which queues the list additions as actions sent through the messenger. A command passes
 * the chosen report type and its income/expense flag to the same report-forms view model.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using MiniJi.Common.AsynDataObservable;
using MiniJi.DataBase;
using MiniJi.DAL;
using GalaSoft.MvvmLight.Messaging;
using MiniJi.Models.ReportModel;

namespace MiniJi.ViewModels.ReportsViewModel
{
    public class ReportSettingViewModel : ViewModelBase, IObserver
    {
        public ReportSettingViewModel()
        {
            // The lists are created before the DAL calls because the queued additions in Notify
            // add to them; if they were null, those additions would throw.
            Categories = new ObservableCollection<CategoryMessage>();
            Accounts = new ObservableCollection<AccountMessage>();
            // Registration must happen before the two fetch calls so that their results reach
            // Notify. The _reportDAL field initializer has already run by the time the constructor
            // body starts.
            _reportDAL.Register(this);
            _reportDAL.GetReportSettingCategory();
            _reportDAL.GetReportSettingAccount();

            // This runs last. Through the property setters it pushes the default range and keyword
            // into ReportFormsVM, and creates that view model through the locator if it does not
            // exist yet.
            InitData();
        }
        public void InitData()
        {
            // The default range runs from midnight on January 1 of the current year up to the
            // current moment. Calling InitData again resets any dates or keyword the user has
            // chosen.
            StartDateTime = new DateTime(DateTime.Now.Year,1,1);
            EndDateTime = DateTime.Now;
            KeyWord = "";
        }

        private readonly ReportingDAL _reportDAL = new ReportingDAL();

        #region SelectTypeCommand （用户选择类型）,根据选择不同的类型，定义报表的类型
        private ICommand _selectTypeCommand;
        public ICommand SelectTypeCommand
        {
            get
            {
                // The command is built on first access and then cached. A parameter from "1" to
                // "9" sets ReportType to the same number and sets the flag for that case. For
                // example, "4" gives ReportType 4 with flag 1, and "7" is the only case that sets
                // flag 2. Any other string, including null, falls to default and leaves both
                // values unchanged.
                return _selectTypeCommand ?? (_selectTypeCommand = new RelayCommand<string>(type=>
                {
                    switch (type)
                    {
                        default:
                            break;
                        case "1":
                            ViewModelLocator.Instance.ReportFormsVM.ReportType = 1;
                            ViewModelLocator.Instance.ReportFormsVM.IncomeOrExpenseFlag = 0;
                            break;
                        case "2":
                            ViewModelLocator.Instance.ReportFormsVM.ReportType = 2;
                            ViewModelLocator.Instance.ReportFormsVM.IncomeOrExpenseFlag = 0;
                            break;
                        case "3":
                            ViewModelLocator.Instance.ReportFormsVM.ReportType = 3;
                            ViewModelLocator.Instance.ReportFormsVM.IncomeOrExpenseFlag = 0;
                            break;
                        case "4":
                            ViewModelLocator.Instance.ReportFormsVM.ReportType = 4;
                            ViewModelLocator.Instance.ReportFormsVM.IncomeOrExpenseFlag = 1;
                            break;
                        case "5":
                            ViewModelLocator.Instance.ReportFormsVM.ReportType = 5;
                            ViewModelLocator.Instance.ReportFormsVM.IncomeOrExpenseFlag = 1;
                            break;
                        case "6":
                            ViewModelLocator.Instance.ReportFormsVM.ReportType = 6;
                            ViewModelLocator.Instance.ReportFormsVM.IncomeOrExpenseFlag = 1;
                            break;
                        case "7":
                            ViewModelLocator.Instance.ReportFormsVM.ReportType = 7;
                            ViewModelLocator.Instance.ReportFormsVM.IncomeOrExpenseFlag = 2;
                            break;
                        
                        case "8":
                            ViewModelLocator.Instance.ReportFormsVM.ReportType = 8;
                            ViewModelLocator.Instance.ReportFormsVM.IncomeOrExpenseFlag = 1;
                            break;
                        case "9":
                            ViewModelLocator.Instance.ReportFormsVM.ReportType = 9;
                            ViewModelLocator.Instance.ReportFormsVM.IncomeOrExpenseFlag = 0;
                            break;
                    }
                }));
            }
        }
        #endregion

        #region 获得所有分类
        /// <summary>
        /// The actions queued by Notify read this property when they run, so items go into
        /// whichever collection is assigned at that moment.
        /// </summary>
        public ObservableCollection<CategoryMessage> Categories { get; set; }
        #endregion

        #region 获得所有账户
        public ObservableCollection<AccountMessage> Accounts { get; set; } 
        #endregion


        /// <summary>
        /// Callback types are matched by exact string, and any other type is ignored. If result is
        /// not the expected collection type, nothing is added. Each delivery appends without
        /// clearing, so a repeated fetch produces duplicate entries.
        /// </summary>
        public void Notify(string callbackType, object result)
        {
            switch (callbackType)
            {
                case "GetAllCategory":
                    // The additions are wrapped in an Action and sent under this token, and a
                    // recipient registered for that token runs it. The MVVM Light messenger drops
                    // a message that has no matching recipient, so in that case the list stays
                    // empty.
                    Messenger.Default.Send<Action>(() =>
                    {
                        var lists = result as ObservableCollection<CategoryModel>;
                        if (lists != null)
                        {
                            foreach (var item in lists)
                            {
                                Categories.Add(new CategoryMessage(item.Name, item.Id));
                            }
                        }
                    }, "token_uidispatcher");
                    break;
                case "GetALlAccount":
                    Messenger.Default.Send<Action>(() =>
                                                  {
                                                      var lists = result as ObservableCollection
                                                          <AccountModel>;
                                                      if (lists != null)
                                                      {
                                                          foreach (var item in lists)
                                                          {
                                                              Accounts.Add(new AccountMessage(
                                                                  item.Name,
                                                                  item.Id));
                                                          }
                                                      }
                                                  }, "token_uidispatcher");
                    break;


            }
        }

        #region 开始日期（报表日期）
        private DateTime _startDateTime;

        public DateTime StartDateTime
        {
            get { return _startDateTime; }
            set
            {
                // The setter has no equality check, so every assignment forwards the value and
                // raises the change notification. Nothing checks that the start date comes before
                // EndDateTime.
                _startDateTime = value;
                ViewModelLocator.Instance.ReportFormsVM.StartDateTime = _startDateTime;
                RaisePropertyChanged("StartDateTime");
            }
        } 
        #endregion

        #region 结束日期（报表日期）
        private DateTime _endDateTime;

        public DateTime EndDateTime
        {
            get { return _endDateTime; }
            set
            {
                // This is forwarded the same way as StartDateTime. Both values are copied into
                // ReportFormsVM at once, so that view model never has to read them back from here.
                _endDateTime = value;
                ViewModelLocator.Instance.ReportFormsVM.EndDateTime = _endDateTime;
                RaisePropertyChanged("EndDateTime");
            }
        } 
        #endregion


        #region 模糊查询（根据关键词查询报表）
        private string _keyword;

        public string KeyWord
        {
            get { return _keyword; }
            set
            {
                // A null value is stored and forwarded unchanged; only InitData replaces it with
                // an empty string.
                _keyword = value;
                ViewModelLocator.Instance.ReportFormsVM.KeyWord = _keyword;
                RaisePropertyChanged("KeyWord");
            }
        }
        #endregion
    }
}
