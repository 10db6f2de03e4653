/*
 * Builds financial report lists for a phone page by asking a ReportingDAL for data and receiving
 * every answer through the IObserver Notify callback. The constructor registers with the DAL and
 * requests the category and account lists. Once both lists have arrived, Notify runs the first
 * report query, chosen by ReportType, which sends the date range, keyword and all gathered ids.
 * Each report answer is wrapped in an Action and sent on the "token_uidispatcher" message. That
 * Action refills Reports, shows an empty-result prompt when needed and hides the progress bar. In
 * the edited flow it also refreshes the "SubReport" entry in PhoneApplicationService state and
 * asks the page to go back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;
using MiniJi.Common.AsynDataObservable;
using MiniJi.Models.ReportModel;
using MiniJi.DAL;
using GalaSoft.MvvmLight.Command;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using MiniJi.Common;
using System.Windows;
using Microsoft.Phone.Shell;
using MiniJi.DataBase;

namespace MiniJi.ViewModels.ReportsViewModel
{
    /// <summary>
    /// Implements IObserver so that the DAL can push results into Notify after the constructor
    /// calls Register(this); callbacks are told apart only by their callbackType string.
    /// </summary>
    public class ReportFormsViewModel : ViewModelBase, IObserver
    {
        /// <summary>
        /// Filled by the "GetAllCategory" callback with one entry per CategoryModel, in the same
        /// order as the ids appended to CategorySelectItems.
        /// </summary>
        public ObservableCollection<CategoryMessage> Categories { get; set; }

        /// <summary>
        /// Filled by the "GetALlAccount" callback with one entry per AccountModel, in the same
        /// order as the ids appended to AccountSelelctItems.
        /// </summary>
        public ObservableCollection<AccountMessage> Accounts { get; set; }

        #region Variable

        /// <summary>
        /// All queries go through this DAL, and it answers through Notify rather than through
        /// return values, so the results of a call made here show up later in the Notify switch.
        /// </summary>
        private ReportingDAL _reportDAL;
        private ICommand _navigateToSettingCommand;
        private ICommand _showSubReportCommand;
        private ICommand _reportLoading;
        /// <summary>
        /// Backing value for ReportType; InitData maps only the values 1 to 9 to queries, and the
        /// value 7 also turns off detail navigation in DoShowSubReport.
        /// </summary>
        private int _reporttype;
        /// <summary>
        /// Only read inside the report callbacks, where true makes them republish the report at
        /// ChosenIndex under "SubReport" and send "token_goback"; it is never set within this
        /// class.
        /// </summary>
        public bool bIsEdited = false;
        /// <summary>
        /// Set by the account-list callback; together with bGetcategory it gates the first search
        /// at the end of Notify, so the two lists may arrive in either order.
        /// </summary>
        private bool bGetaccount = false;
        private bool bGetcategory = false;
        int _selectedindex;
        Visibility _promptVisible;
        int _IncomeOrExpense;
        /// <summary>
        /// Stays true until both lists have arrived and the first search has started; while it is
        /// true, ResetData does nothing, so a reset cannot query before the id lists are loaded.
        /// </summary>
        private bool bFirstEnter = true;
        #endregion

        #region Constructor

        /// <summary>
        /// The collections are created before Register and the two list requests because Notify
        /// appends into CategorySelectItems, AccountSelelctItems, Categories and Accounts as soon
        /// as answers arrive.
        /// </summary>
        public ReportFormsViewModel()
        {
            _reportDAL = new ReportingDAL();
            Reports = new ObservableCollection<ReportingModel>();
            CategorySelectItems = new List<int>();
            AccountSelelctItems = new List<int>();
            Categories = new ObservableCollection<CategoryMessage>();
            Accounts = new ObservableCollection<AccountMessage>();
            // Registration comes before any request so that no DAL answer can be sent before this
            // object is listening.
            _reportDAL.Register(this);
            // Default search: report type 1, no income/expense flag, and a range from midnight on
            // January 1 of the current year up to the moment of construction.
            ReportType = 1;
            IncomeOrExpenseFlag = 0;
            StartDateTime = new DateTime(DateTime.Now.Year,1,1);
            EndDateTime = DateTime.Now;
            // An empty keyword is passed as Desc in every query built by InitData.
            KeyWord = "";
            PromptVisible = Visibility.Collapsed;
            // A value of -1 means no row is selected; ChosenIndex copies it, so an edited-flow
            // callback that runs before a row is chosen takes the out-of-range branch and removes
            // "SubReport".
            ListSelectedIndex = -1;
            ChosenIndex = ListSelectedIndex;
            // Each of these two answers sets its own flag in Notify, and the first report query
            // runs only after both have arrived.
            _reportDAL.GetReportSettingCategory();
            _reportDAL.GetReportSettingAccount();
        }

        #endregion

        #region Method


        /// <summary>
        /// Reruns the query for the current ReportType with the current filter properties, clearing
        /// old rows first; the prompt is collapsed so it becomes visible again only if the new
        /// answer is null or empty.
        /// </summary>
        public void ResetData()
        {
            if (!bFirstEnter)
            {
                Reports.Clear();
                PromptVisible = Visibility.Collapsed;
                InitData(ReportType);
            }
        }
        /// <summary>
        /// Handles every DAL answer. The two list cases update collections directly in the calling
        /// context. Every report case has the same body, which is wrapped in an Action and sent
        /// with the "token_uidispatcher" token for whichever recipient runs it. After the switch,
        /// the first-search check runs for every callback type.
        /// </summary>
        public void Notify(string callbackType, object result)
        {
            switch (callbackType)
            {
                // The category list answer; a result that is not an
                // ObservableCollection<CategoryModel> casts to null and adds nothing.
                case "GetAllCategory": //获取所有收支种类
                    ObservableCollection<CategoryModel> cm = result as ObservableCollection<CategoryModel>;
                    if (cm != null)
                    {
                        foreach (CategoryModel item in cm)
                        {
                            // Each id goes into the list that later becomes CategoryList in every
                            // query, so the default search covers every category returned. A
                            // repeated callback appends again rather than replacing.
                            CategorySelectItems.Add(item.Id);
                            Categories.Add(new CategoryMessage(item.Name, item.Id));
                        }
                    }
                    // Set even when the cast failed, so the first search can still run with an
                    // empty category id list.
                    bGetcategory = true;
                    break;
                case "GetALlAccount":    //获取所有报表账户
                    // Same pattern as the category case, for accounts; a failed cast adds nothing
                    // but still sets bGetaccount below.
                    ObservableCollection<AccountModel> am = result as ObservableCollection<AccountModel>;
                    if (am != null)
                    {
                        foreach (AccountModel item in am)
                        {
                            AccountSelelctItems.Add(item.Id);
                            Accounts.Add(new AccountMessage(item.Name, item.Id));
                        }
                    }
                    bGetaccount = true;
                    break;
                // The Action captures result, so the cast and all collection changes happen when
                // the recipient of "token_uidispatcher" runs it, not during Notify.
                case "ReportByReportCategoryPayment":  
                    Messenger.Default.Send(new Action(() =>
                    {
                        ObservableCollection<ReportingModel> results = result as ObservableCollection<ReportingModel>;
                        // Old rows are always cleared, so Reports holds only this answer; a null
                        // or empty answer leaves the list empty.
                        Reports.Clear();
                        // A null result (wrong type or missing) and an empty collection both show
                        // the prompt; nothing here sets PromptVisible back to Collapsed, which is
                        // left to ResetData.
                        if (results != null)
                        {
                            if (results.Count != 0)
                            {
                                foreach (ReportingModel reportmodel in results)
                                {
                                    Reports.Add(reportmodel);
                                }
                            }
                            else
                            {
                                PromptVisible = Visibility.Visible;
                            }
                        }
                       else
                        {
                            PromptVisible = Visibility.Visible;
                        }
                       // Hides the progress bar whatever the outcome; ReportFormsLoading is what
                       // shows it.
                       Messenger.Default.Send<bool>(false, "token_progressbar");
                        // In the edited flow, the stored "SubReport" is matched to the refreshed
                        // list by position before going back.
                        if (bIsEdited)
                        {
                            // Reads ChosenIndex and Reports through
                            // ViewModelLocator.Instance.ReportFormsVM rather than this instance.
                            // For example, with ChosenIndex 2 and a refreshed list of 2 rows, 2 >=
                            // 2 removes the entry, while with 5 rows Reports[2] is stored.
                            int index = ViewModelLocator.Instance.ReportFormsVM.ChosenIndex;
                            if (index < 0 || index >= Reports.Count)
                            {
                                // Removes a stale entry when the old position no longer exists;
                                // this also covers the -1 set by the constructor.
                                PhoneApplicationService.Current.State.Remove("SubReport");
                            }
                            else if (PhoneApplicationService.Current.State.ContainsKey("SubReport"))
                            {
                                // Overwrites through the indexer when the key exists, because Add
                                // would throw on a duplicate key.
                                PhoneApplicationService.Current.State["SubReport"] = ViewModelLocator.Instance.ReportFormsVM.Reports[index];
                            }
                            else
                            {
                                PhoneApplicationService.Current.State.Add("SubReport", ViewModelLocator.Instance.ReportFormsVM.Reports[index]);
                            }
                            // Sent only after "SubReport" is updated, so the page going back
                            // already finds the refreshed or removed entry.
                            Messenger.Default.Send<bool>(true, "token_goback");
                        }
                    }), "token_uidispatcher");
                    break;
                // Same handling as the "ReportByReportCategoryPayment" case: replace the rows,
                // show the prompt on null or empty, hide the progress bar, and refresh "SubReport"
                // in the edited flow.
                case "ReportBySecondCategoryPayment":
                    Messenger.Default.Send(new Action(() =>
                    {
                        ObservableCollection<ReportingModel> results = result as ObservableCollection<ReportingModel>;
                        Reports.Clear();
                        if (results != null)
                        {
                            if (results.Count != 0)
                            {
                                foreach (ReportingModel reportmodel in results)
                                {
                                    Reports.Add(reportmodel);
                                }
                            }
                            else
                            {
                                PromptVisible = Visibility.Visible;
                            }
                        }
                        else
                        {
                            PromptVisible = Visibility.Visible;
                        }
                        Messenger.Default.Send<bool>(false, "token_progressbar");
                        if (bIsEdited)
                        {
                            int index = ViewModelLocator.Instance.ReportFormsVM.ChosenIndex;
                            if (index < 0 || index >= Reports.Count)
                            {
                                PhoneApplicationService.Current.State.Remove("SubReport");
                            }
                            else if (PhoneApplicationService.Current.State.ContainsKey("SubReport"))
                            {
                                PhoneApplicationService.Current.State["SubReport"] = ViewModelLocator.Instance.ReportFormsVM.Reports[index];
                            }
                            else
                            {
                                PhoneApplicationService.Current.State.Add("SubReport", ViewModelLocator.Instance.ReportFormsVM.Reports[index]);
                            }
                            Messenger.Default.Send<bool>(true, "token_goback");
                        }
                    }), "token_uidispatcher");
                    break;
                // Same handling as the "ReportByReportCategoryPayment" case, for the account
                // expenditure answer.
                case "ReportByAccountExpenditure":
                    Messenger.Default.Send(new Action(() =>
                    {
                        ObservableCollection<ReportingModel> results = result as ObservableCollection<ReportingModel>;
                        Reports.Clear();
                        if (results != null)
                        {
                            if (results.Count != 0)
                            {
                                foreach (ReportingModel reportmodel in results)
                                {
                                    Reports.Add(reportmodel);
                                }
                            }
                            else
                            {
                                PromptVisible = Visibility.Visible;
                            }
                        }
                        else
                        {
                            PromptVisible = Visibility.Visible;
                        }
                        Messenger.Default.Send<bool>(false, "token_progressbar");
                        if (bIsEdited)
                        {
                            int index = ViewModelLocator.Instance.ReportFormsVM.ChosenIndex;
                            if (index < 0 || index >= Reports.Count)
                            {
                                PhoneApplicationService.Current.State.Remove("SubReport");
                            }
                            else if (PhoneApplicationService.Current.State.ContainsKey("SubReport"))
                            {
                                PhoneApplicationService.Current.State["SubReport"] = ViewModelLocator.Instance.ReportFormsVM.Reports[index];
                            }
                            else
                            {
                                PhoneApplicationService.Current.State.Add("SubReport", ViewModelLocator.Instance.ReportFormsVM.Reports[index]);
                            }
                            Messenger.Default.Send<bool>(true, "token_goback");
                        }
                    }), "token_uidispatcher");
                    break;//账户支出
                // Same handling as the "ReportByReportCategoryPayment" case, for the category
                // income answer.
                case "ReportByCategoryIncome":

                    Messenger.Default.Send(new Action(() =>
                    {
                        ObservableCollection<ReportingModel> results = result as ObservableCollection<ReportingModel>;
                        Reports.Clear();
                        if (results != null)
                        {
                            if (results.Count != 0)
                            {
                                foreach (ReportingModel reportmodel in results)
                                {
                                    Reports.Add(reportmodel);
                                }
                            }
                            else
                            {
                                PromptVisible = Visibility.Visible;
                            }
                        }
                        else
                        {
                            PromptVisible = Visibility.Visible;
                        }
                        Messenger.Default.Send<bool>(false, "token_progressbar");
                        if (bIsEdited)
                        {
                            int index = ViewModelLocator.Instance.ReportFormsVM.ChosenIndex;
                            if (index < 0 || index >= Reports.Count)
                            {
                                PhoneApplicationService.Current.State.Remove("SubReport");
                            }
                            else if (PhoneApplicationService.Current.State.ContainsKey("SubReport"))
                            {
                                PhoneApplicationService.Current.State["SubReport"] = ViewModelLocator.Instance.ReportFormsVM.Reports[index];
                            }
                            else
                            {
                                PhoneApplicationService.Current.State.Add("SubReport", ViewModelLocator.Instance.ReportFormsVM.Reports[index]);
                            }
                            Messenger.Default.Send<bool>(true, "token_goback");
                        }
                    }), "token_uidispatcher");
                    break;//种类收入
                // Same handling as the "ReportByReportCategoryPayment" case, for the second-level
                // category income answer.
                case "ReportBySecondCategoryIncome":
                    Messenger.Default.Send(new Action(() =>
                    {
                        ObservableCollection<ReportingModel> results = result as ObservableCollection<ReportingModel>;
                        Reports.Clear();
                        if (results != null)
                        {
                           
                            if (results.Count != 0)
                            {
                                foreach (ReportingModel reportmodel in results)
                                {
                                    Reports.Add(reportmodel);
                                }
                            }
                            else
                            {
                                PromptVisible = Visibility.Visible;
                            }
                        }
                        else
                        {
                            
                            PromptVisible = Visibility.Visible;
                        }
                        Messenger.Default.Send<bool>(false, "token_progressbar");
                        if (bIsEdited)
                        {
                            int index = ViewModelLocator.Instance.ReportFormsVM.ChosenIndex;
                            if (index < 0 || index >= Reports.Count)
                            {
                                PhoneApplicationService.Current.State.Remove("SubReport");
                            }
                            else if (PhoneApplicationService.Current.State.ContainsKey("SubReport"))
                            {
                                PhoneApplicationService.Current.State["SubReport"] = ViewModelLocator.Instance.ReportFormsVM.Reports[index];
                            }
                            else
                            {
                                PhoneApplicationService.Current.State.Add("SubReport", ViewModelLocator.Instance.ReportFormsVM.Reports[index]);
                            }
                            Messenger.Default.Send<bool>(true, "token_goback");
                        }   
                    }), "token_uidispatcher");
                    break;
                // Same handling as the "ReportByReportCategoryPayment" case, for the account
                // income answer.
                case "ReportByAccountIncome":

                    Messenger.Default.Send(new Action(() =>
                    {
                        ObservableCollection<ReportingModel> results = result as ObservableCollection<ReportingModel>;
                        Reports.Clear();
                        if (results != null)
                        {
                            if (results.Count != 0)
                            {
                                foreach (ReportingModel reportmodel in results)
                                {
                                    Reports.Add(reportmodel);
                                }
                            }
                            else
                            {
                                PromptVisible = Visibility.Visible;
                            }
                        }
                        else
                        {
                            PromptVisible = Visibility.Visible;
                        }
                        Messenger.Default.Send<bool>(false, "token_progressbar");
                        if (bIsEdited)
                        {
                            int index = ViewModelLocator.Instance.ReportFormsVM.ChosenIndex;
                            if (index < 0 || index >= Reports.Count)
                            {
                                PhoneApplicationService.Current.State.Remove("SubReport");
                            }
                            else if (PhoneApplicationService.Current.State.ContainsKey("SubReport"))
                            {
                                PhoneApplicationService.Current.State["SubReport"] = ViewModelLocator.Instance.ReportFormsVM.Reports[index];
                            }
                            else
                            {
                                PhoneApplicationService.Current.State.Add("SubReport", ViewModelLocator.Instance.ReportFormsVM.Reports[index]);
                            }
                            Messenger.Default.Send<bool>(true, "token_goback");
                        }
                    }), "token_uidispatcher");
                    break;//账户收入
                // Same handling as the "ReportByReportCategoryPayment" case, for the assets
                // answer; here the rows are shown but DoShowSubReport refuses to open them, since
                // type 7 is excluded there.
                case "ReportByAssets":

                    Messenger.Default.Send(new Action(() =>
                    {
                        ObservableCollection<ReportingModel> results = result as ObservableCollection<ReportingModel>;
                        Reports.Clear();
                        if (results != null)
                        {
                            if (results.Count != 0)
                            {
                                foreach (ReportingModel reportmodel in results)
                                {
                                    Reports.Add(reportmodel);
                                }
                            }
                            else
                            {
                                PromptVisible = Visibility.Visible;
                            }
                        }
                        else
                        {
                            PromptVisible = Visibility.Visible;
                        }
                        Messenger.Default.Send<bool>(false, "token_progressbar");
                        if (bIsEdited)
                        {
                            int index = ViewModelLocator.Instance.ReportFormsVM.ChosenIndex;
                            if (index < 0 || index >= Reports.Count)
                            {
                                PhoneApplicationService.Current.State.Remove("SubReport");
                            }
                            else if (PhoneApplicationService.Current.State.ContainsKey("SubReport"))
                            {
                                PhoneApplicationService.Current.State["SubReport"] = ViewModelLocator.Instance.ReportFormsVM.Reports[index];
                            }
                            else
                            {
                                PhoneApplicationService.Current.State.Add("SubReport", ViewModelLocator.Instance.ReportFormsVM.Reports[index]);
                            }
                            Messenger.Default.Send<bool>(true, "token_goback");
                        }
                    }), "token_uidispatcher");
                    break;
                // Same handling as the "ReportByReportCategoryPayment" case, for the income
                // answer.
                case "ReportByIncome":
                    Messenger.Default.Send(new Action(() =>
                    {
                        ObservableCollection<ReportingModel> results = result as ObservableCollection<ReportingModel>;
                        Reports.Clear();
                        if (results != null)
                        {
                            if (results.Count != 0)
                            {
                                foreach (ReportingModel reportmodel in results)
                                {
                                    Reports.Add(reportmodel);
                                }
                            }
                            else
                            {
                                PromptVisible = Visibility.Visible;
                            }
                        }
                        else
                        {
                            PromptVisible = Visibility.Visible;
                        }
                        Messenger.Default.Send<bool>(false, "token_progressbar");
                        if (bIsEdited)
                        {
                            int index = ViewModelLocator.Instance.ReportFormsVM.ChosenIndex;
                            if (index < 0 || index >= Reports.Count)
                            {
                                PhoneApplicationService.Current.State.Remove("SubReport");
                            }
                            else if (PhoneApplicationService.Current.State.ContainsKey("SubReport"))
                            {
                                PhoneApplicationService.Current.State["SubReport"] = ViewModelLocator.Instance.ReportFormsVM.Reports[index];
                            }
                            else
                            {
                                PhoneApplicationService.Current.State.Add("SubReport", ViewModelLocator.Instance.ReportFormsVM.Reports[index]);
                            }
                            Messenger.Default.Send<bool>(true, "token_goback");
                        }
                    }), "token_uidispatcher");
                    break; //收入
                // Same handling as the "ReportByReportCategoryPayment" case, for the expense
                // answer.
                case "ReportByPayment":
                    Messenger.Default.Send(new Action(() =>
                    {
                        ObservableCollection<ReportingModel> results = result as ObservableCollection<ReportingModel>;
                        Reports.Clear();
                        if (results != null)
                        {
                            if (results.Count != 0)
                            {
                                foreach (ReportingModel reportmodel in results)
                                {
                                    Reports.Add(reportmodel);
                                }
                            }
                            else
                            {
                                PromptVisible = Visibility.Visible;
                            }
                        }
                        else
                        {
                            PromptVisible = Visibility.Visible;
                        }
                        Messenger.Default.Send<bool>(false, "token_progressbar");
                        if (bIsEdited)
                        {
                            int index = ViewModelLocator.Instance.ReportFormsVM.ChosenIndex;
                        if (index < 0 || index >= Reports.Count)
                        {
                            PhoneApplicationService.Current.State.Remove("SubReport");
                        }
                        else if (PhoneApplicationService.Current.State.ContainsKey("SubReport"))
                        {
                            PhoneApplicationService.Current.State["SubReport"] = ViewModelLocator.Instance.ReportFormsVM.Reports[index];
                        }else{ 
                            PhoneApplicationService.Current.State.Add("SubReport", ViewModelLocator.Instance.ReportFormsVM.Reports[index]);
                        }
                            Messenger.Default.Send<bool>(true, "token_goback");
                        }
                    }), "token_uidispatcher");

                  break; //支出
                // Unknown callback types change nothing, but they still pass through the
                // first-search check below.
                default:
                    break;
            }

            // Both flags are true only after both list callbacks have run. For example, if
            // categories arrive first, only bGetcategory is true and nothing happens; when
            // accounts then arrive, both are true and the type 1 query starts.
            if (bGetaccount && bGetcategory)
            {
                // Both flags are cleared so that later callbacks, including the report answers, do
                // not start the search again; clearing bFirstEnter lets ResetData work from now
                // on.
                bGetaccount = false;
                bGetcategory = false;
                bFirstEnter = false;
                //获取完账户和种类后即进行第一次搜索
                InitData(ReportType);
            }
        }

        /// <summary>
        /// Chooses one of nine DAL queries by report type. Each receives a new
        /// ReportingSettingModel filled from the current StartDateTime, EndDateTime, id lists and
        /// KeyWord, so the filter properties must be set before this runs. The answer comes back
        /// through Notify under its own callbackType.
        /// </summary>
        private void InitData(int reportType)
        {
            switch (reportType)
            {
                case 1:
                    // Type 1, the constructor's default, is the category expense query.
                    _reportDAL.GetReportByCategoryPayment(new ReportingSettingModel()
                                                                            {                                                                             
                                                                                BeginTime = StartDateTime ,
                                                                                EndTime = EndDateTime ,
                                                                                AccountList = AccountSelelctItems,
                                                                                CategoryList = CategorySelectItems,
                                                                                Desc = KeyWord,
                                                                            });
                    break;
                case 2:
                    // Type 2 is the second-level category expense query.
                    _reportDAL.GetReportBySecondCategoryPayment(new ReportingSettingModel()
                    {
                            BeginTime = StartDateTime,
                            EndTime = EndDateTime,
                            AccountList = AccountSelelctItems,
                            CategoryList = CategorySelectItems,
                            Desc = KeyWord,
                                                                                
                    });
                    break;
                case 3:
                    // Type 3 is the account expenditure query; the method name is used as it
                    // stands in the DAL.
                    _reportDAL.GetReporyByAccountExpenditure(new ReportingSettingModel()
                    {
                        BeginTime = StartDateTime,
                        EndTime = EndDateTime,
                        AccountList = AccountSelelctItems,
                        CategoryList = CategorySelectItems,
                        Desc = KeyWord,

                    });
                    break;
                case 4:
                    // Type 4 is the category income query.
                    _reportDAL.GetReportByCategoryIncome(new ReportingSettingModel()
                    {
                        BeginTime = StartDateTime,
                        EndTime = EndDateTime,
                        AccountList = AccountSelelctItems,
                        CategoryList = CategorySelectItems,
                        Desc = KeyWord,

                    });
                    break;
                case 5:
                    // Type 5 is the second-level category income query.
                    _reportDAL.GetReportBySecondCategoryIncome(new ReportingSettingModel()
                    {
                        BeginTime = StartDateTime,
                        EndTime = EndDateTime,
                        AccountList = AccountSelelctItems,
                        CategoryList = CategorySelectItems,
                        Desc = KeyWord,

                    });
                    break;
                case 6:
                    // Type 6 is the account income query.
                    _reportDAL.GetReportByAccountIncome(new ReportingSettingModel()
                    {
                        BeginTime = StartDateTime,
                        EndTime = EndDateTime,
                        AccountList = AccountSelelctItems,
                        CategoryList = CategorySelectItems,
                        Desc = KeyWord,

                    });
                    break;
                case 7:
                    // Type 7 is the assets query, whose rows DoShowSubReport does not open.
                    _reportDAL.GetReportByAssets(new ReportingSettingModel()
                    {
                        BeginTime = StartDateTime,
                        EndTime = EndDateTime,
                        AccountList = AccountSelelctItems,
                        CategoryList = CategorySelectItems,
                        Desc = KeyWord,

                    });
                    break;
                case 8:
                    // Type 8 is the income query.
                    _reportDAL.GetReportByIncome(new ReportingSettingModel()
                    {
                        BeginTime = StartDateTime,
                        EndTime = EndDateTime,
                        AccountList = AccountSelelctItems,
                        CategoryList = CategorySelectItems,
                        Desc = KeyWord,

                    });
                    break;
                case 9:
                    // Type 9 is the expense query.
                    _reportDAL.GetReportByPayment(new ReportingSettingModel()
                    {
                        BeginTime = StartDateTime,
                        EndTime = EndDateTime,
                        AccountList = AccountSelelctItems,
                        CategoryList = CategorySelectItems,
                        Desc = KeyWord,

                    });
                    break;

                // For any other value no query is made, so no report callback follows; after
                // ResetData the list stays empty and the prompt stays collapsed.
                default:
                    break;
            }
        }

        #endregion

        #region Property


        /// <summary>
        /// Bound list of rows for the current report; only the report callbacks and ResetData
        /// change it, and each change clears it first.
        /// </summary>
        public ObservableCollection<ReportingModel> Reports { get; set; }

        /// <summary>
        /// 前往报表搜索界面的命令
        /// </summary>
        public ICommand NavigateToSettingCommand
        {
            // Created once on first access and then reused. The settings view model is initialized
            // before the navigation message is sent, so the settings page opens with fresh data.
            get
            {
                return _navigateToSettingCommand ?? (_navigateToSettingCommand = new RelayCommand(() =>
                    {
                        ViewModelLocator.Instance.ReportSettingVM.InitData();
                        Messenger.Default.Send<Uri>(new Uri("/Views/ReportView/ReportSettingView.xaml", UriKind.RelativeOrAbsolute), "token_navigation");

                    })
                );
            }
        }

        /// <summary>
        /// Passes the tapped row to DoShowSubReport; the command object is created lazily and
        /// cached like the others.
        /// </summary>
        public ICommand ShowSubReportCommand
        {
            get
            {
                return _showSubReportCommand ?? (_showSubReportCommand =
                    new RelayCommand<ReportingModel>(DoShowSubReport));
            }

        }
        /// <summary>
        /// Only shows the progress bar; hiding it happens in the report callback, so the bar stays
        /// visible until a report answer has been handled.
        /// </summary>
        public ICommand ReportFormsLoading
        {
            get
            {
                return _reportLoading ?? (_reportLoading = new RelayCommand(() =>
                    {
                        Messenger.Default.Send<bool>(true, "token_progressbar");

                    }));
            }
        }
        /// <summary>
        /// Raises a change notification but does not rerun the query; ResetData or the first-search
        /// step in Notify does that.
        /// </summary>
        public int ReportType
        {
            get { return _reporttype; }
           set{_reporttype =value;RaisePropertyChanged("ReportType");}
        }

        /// <summary>
        /// Category ids passed as CategoryList in every query; filled only by the category list
        /// callback, so they start empty until that answer arrives.
        /// </summary>
        public List<int> CategorySelectItems { get; set; }
        /// <summary>
        /// Account ids passed as AccountList in every query; filled only by the account list
        /// callback.
        /// </summary>
        public List<int> AccountSelelctItems { get; set; }
        /// <summary>
        /// The date range and the keyword are plain properties without change notification;
        /// InitData reads them each time it builds a query.
        /// </summary>
        public DateTime StartDateTime { get; set; }
        public DateTime EndDateTime { get; set; }
        public string KeyWord { get; set; }                     

        /// <summary>
        /// Raises a change notification for the bound list selection; ChosenIndex is a separate
        /// value that is copied from it only in the constructor.
        /// </summary>
        public int ListSelectedIndex { get { return _selectedindex; } set { _selectedindex = value; RaisePropertyChanged("ListSelectedIndex");} }
        /// <summary>
        /// The position that the edited flow uses to pick the refreshed "SubReport" row; it is read
        /// through ViewModelLocator in the callbacks.
        /// </summary>
        public int ChosenIndex { get; set; }

        /// <summary>
        /// Set to Visible only when a report answer is null or empty, and set to Collapsed by the
        /// constructor and by ResetData.
        /// </summary>
        public Visibility PromptVisible {
            get { return _promptVisible; }
            set { _promptVisible = value; RaisePropertyChanged("PromptVisible"); }
        }
        /// <summary>
        /// Initialized to 0 and raises a change notification; no code in this class reads it.
        /// </summary>
        public int IncomeOrExpenseFlag {
            get { return _IncomeOrExpense; }
            set { _IncomeOrExpense = value; RaisePropertyChanged("IncomeOrExpenseFlag"); }
        }
        #endregion

        #region Command

        /// <summary>
        /// Stores the tapped row under "SubReport" and navigates to the detail page, except for
        /// report type 7, where a tap does nothing. The ContainsKey check is needed because Add
        /// throws if the key already exists.
        /// </summary>
        private void DoShowSubReport(ReportingModel model)
        {
            if (ReportType != 7)
            {
                if (PhoneApplicationService.Current.State.ContainsKey("SubReport"))
                {
                    PhoneApplicationService.Current.State["SubReport"] = model;
                    
                }
                else
                {
                    PhoneApplicationService.Current.State.Add("SubReport", model);
                }
                Messenger.Default.Send<Uri>(new Uri("/Views/ReportView/ReportDetailView.xaml", UriKind.RelativeOrAbsolute), "token_navigation");
            }
        }
        #endregion
    }
}
