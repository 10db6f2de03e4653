/*
 * Acts as the app-wide registry of view models. The shared instance is the locator stored under
 * the "Locator" key in the application resources. Each view model property creates its object on
 * first read and then returns that same object, so all screens share one instance of each. Some
 * view models reach one another through Instance.
 */
using System.Windows;
using MiniJi.ViewModels.NewRecordViewModel;
using MiniJi.ViewModels.ReportsViewModel;
using MiniJi.ViewModels.TurnoverFloder;

namespace MiniJi.ViewModels
{
    public class ViewModelLocator
    {
        private static ViewModelLocator _instance;
        public static ViewModelLocator Instance
        {
            get
            {
                // The lookup keeps repeating until it succeeds. If the resource is missing or is
                // not a ViewModelLocator, Instance returns null, and a caller that uses a member
                // on the result throws NullReferenceException.
                if (_instance == null)
                {
                    _instance = Application.Current.Resources["Locator"] as ViewModelLocator;
                }

                return _instance;
            }
        }


        private BudgetsViewModel _budgetsVM;
        /// <summary>
        /// Every property follows the same pattern: create on the first get, store in the field,
        /// then return that object. The cache belongs to each locator object, so a locator created
        /// with new gets its own separate set of view models.
        /// </summary>
        public BudgetsViewModel BudgetsVM
        {
            get
            {
                return _budgetsVM ?? (_budgetsVM = new BudgetsViewModel());
            }
        }

        private BudgetViewModel _budgetVM;
        public BudgetViewModel BudgetVM
        {
            get
            {
                return _budgetVM ?? (_budgetVM = new BudgetViewModel());
            }
        }

        private HomeViewModel _homeVM;
        public HomeViewModel HomeVM
        {
            get
            {
                return _homeVM ?? (_homeVM = new HomeViewModel());
            }
        }

        private NavigationViewModel _navigationVM;
        public NavigationViewModel NavigationVM
        {
            get
            {
                return _navigationVM ?? (_navigationVM = new NavigationViewModel());
            }
        }

        private AddNewRecordViewModel _addNewRecordVM;
        public AddNewRecordViewModel AddNewRecordVM
        {
            get
            {
                return _addNewRecordVM ?? (_addNewRecordVM = new AddNewRecordViewModel());
            }
        }

        private TurnoverVM _turnoverVM;
        public TurnoverVM TurnoverVM
        {
            get
            {
                return _turnoverVM ?? (_turnoverVM = new TurnoverVM());
            }
        }

        private ReportFormsViewModel _reportformsVM;
        public ReportFormsViewModel ReportFormsVM
        {
            get
            {
                // ReportSettingViewModel writes its filters into this instance. Whatever view
                // binds to ReportFormsVM sees those values only when it resolves through the same
                // resource locator.
                return _reportformsVM ?? (_reportformsVM = new ReportFormsViewModel());
            }
        }

        
        private ReportDetailViewModel _reportdetailVM;
        public ReportDetailViewModel ReportDetailVM
        {
            get
            {
                return _reportdetailVM ?? (_reportdetailVM = new ReportDetailViewModel());
            }
        }

        private ReportSettingViewModel _reportsettingVM;
        public ReportSettingViewModel ReportSettingVM
        {
            get
            {
                // The first read has side effects. It starts two DAL fetches and, through
                // Instance, creates or updates ReportFormsVM with the default date range and
                // keyword.
                return _reportsettingVM ?? (_reportsettingVM = new ReportSettingViewModel());
            }
        }

        private ReportEditViewModel _reporteditVM;
        public ReportEditViewModel ReportEditVM
        {
            get
            {
                return _reporteditVM ?? (_reporteditVM = new ReportEditViewModel());
            }
        }

        private TurnoverFilterVM _turnoverFilterVM;

        public TurnoverFilterVM TurnoverFilterVM
        {
            get
            {
                return _turnoverFilterVM ?? (_turnoverFilterVM = new TurnoverFilterVM());
            }
        }

        private TurnoverDetailVM _turnoverDetailVM;

        public TurnoverDetailVM TurnoverDetailVM
        {
            get
            {
                return _turnoverDetailVM ?? (_turnoverDetailVM = new TurnoverDetailVM());
            }
        }
        private SettingViewModel _SettingVM;
        public SettingViewModel SettingVM
        {
            get
            {
                return _SettingVM ?? (_SettingVM = new SettingViewModel());
            }
        }

        private AccountSettingViewModel _AccountSettingVM;
        public AccountSettingViewModel AccountSettingVM
        {
            get
            {
                return _AccountSettingVM ?? (_AccountSettingVM = new AccountSettingViewModel());
            }
        }

        private IncomeCateSettingViewModel _IncomeCateSettingVM;
        public IncomeCateSettingViewModel IncomeCateSettingVM
        {
            get {
                // As with the other properties, nothing here resets or replaces a cached view
                // model. Its state stays until the locator itself goes away.
                return _IncomeCateSettingVM ?? (_IncomeCateSettingVM = new IncomeCateSettingViewModel());
            }
        }



    }
}
