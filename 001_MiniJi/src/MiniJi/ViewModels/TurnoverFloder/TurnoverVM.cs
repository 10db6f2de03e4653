/*
 * Backs the turnover list page: it holds the query parameters, the category and account choices,
 * and the result collection the view binds to through sourceitem. A reset asks the record DAL for
 * categories and accounts. Each answer comes back through Notify, which refills the choice lists
 * and Param, and once both answers have arrived the turnover query starts. A filtered load instead
 * copies the dates and keyword from the filter view model and queries at once. The result goes
 * through the UI dispatcher token, which swaps the collection and toggles the empty-result prompt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using MiniJi.DAL;
using MiniJi.Models;
using MiniJi.Common.AsynDataObservable;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System.Windows.Input;
using System.Windows;
using MiniJi.Resources.Localization;

namespace MiniJi.ViewModels.TurnoverFloder
{
    public class TurnoverVM : ViewModelBase, IObserver
    {
        private readonly TurnoverDAL _TurnDAL = new TurnoverDAL();
        private readonly AddNewRecordDAL _AddRecordDAL = new AddNewRecordDAL();

        public TurnoverVM()
        {
            this.CategorySelectItems = new List<KeyValueModel>();
            this.AccountSelelctItems = new List<KeyValueModel>();
            this.sourceitem = new Source();

            // Registering with both DALs is what routes their asynchronous results into Notify,
            // and without it nothing would ever load.
            this._TurnDAL.Register(this);
            this._AddRecordDAL.Register(this);
        }

        public Source sourceitem { get; set; }

        private TurnoverParam _param;
        public TurnoverParam Param
        {
            get
            {
                // Param is created on first access and then reused, so every query mutates one
                // shared instance.
                return _param ?? (_param = new TurnoverParam());
            }
        }

        #region 查询（右滑）相关属性

        private Visibility _promptVisible;
        public Visibility PromptVisible
        {
            get
            {
                return _promptVisible;
            }
            set
            {
                _promptVisible = value;
                RaisePropertyChanged("PromptVisible");
            }
        }

        #endregion

        #region 方法

        private ICommand _turnoverLoading;

        public ICommand TurnoverLoading
        {
            get
            {
                // The bool argument selects the mode: true resets to defaults and waits for the
                // category and account callbacks, and false applies the current filter and queries
                // immediately.
                return _turnoverLoading ?? (_turnoverLoading = new RelayCommand<bool>((b) =>
                {
                    // Shows the progress bar. Only the GetFinancialAccount branch of Notify sends
                    // false to hide it.
                    Messenger.Default.Send<bool>(true, "token_progressbar");
                    if (b)
                    {
                        ResetQueryData();
                    }
                    else
                    {
                        SetQueryData();
                    }
                }));
            }
        }

        private ICommand _showDetailCommand;
        public ICommand ShowDetailCommand
        {
            get
            {
                return _showDetailCommand ?? (_showDetailCommand = new RelayCommand<object>(DoShowDetail));
            }
        }

        private void DoShowDetail(object item)
        {
            // Items that are not PerTurnoverDetails are ignored, so nothing navigates.
            PerTurnoverDetails selectItem = item as PerTurnoverDetails;
            if (selectItem != null)
            {

                // The detail view model is initialised before navigation so the detail page opens
                // with the selected item and the full category list.
                ViewModelLocator.Instance.TurnoverDetailVM.InitData(selectItem, AllCategoryItems);
                Messenger.Default.Send<Uri>(new Uri("/Views/TurnoverView/TurnoverDetailView.xaml", UriKind.Relative), "token_navigation");
            }
        }

        #endregion

        #region "搜索条件集合"
        public List<KeyValueModel> CategorySelectItems { get; set; }
        
        private List<KeyValueModel> _allCategoryItems;
        public List<KeyValueModel> AllCategoryItems
        {
            get
            {
                return _allCategoryItems ?? (_allCategoryItems = new List<KeyValueModel>());
            }
            set
            {
                _allCategoryItems = value;
            }
        }

        public List<KeyValueModel> AccountSelelctItems { get; set; }

        private List<KeyValueModel> _allAccountItms;
        public List<KeyValueModel> AllAccountItems
        {
            get
            {
                return _allAccountItms ?? (_allAccountItms = new List<KeyValueModel>());
            }
            set
            {
                _allAccountItms = value;
            }
        }

        public DateTime StartDateTime { get; set; }

        public DateTime EndDateTime { get; set; }
        
        public string KeyWord { get; set; }
        #endregion

        #region"查询参数"
        public int AccountNum { get; set; }
        public int TypeNum { get; set; }
        #endregion


        /// <summary>
        /// 重置查询参数
        /// </summary>
        public void ResetQueryData()
        {
            CategorySelectItems.Clear();
            // The category and account requests are asynchronous. Their Notify callbacks refill
            // the lists and Param, and the query runs only after both have arrived.
            _AddRecordDAL.GetCategoryType();

            AccountSelelctItems.Clear();
            _AddRecordDAL.GetAccount();

            // The default range runs from January 1 of the current year up to the current moment.
            StartDateTime = new DateTime(DateTime.Now.Year, 1, 1);
            Param.StartDate = StartDateTime;

            EndDateTime = DateTime.Now;
            Param.EndDate = EndDateTime;

            KeyWord = "";
            Param.Keyword = KeyWord;

            // After a reset every account and every type counts as selected.
            Param.IsAccountAll =true;
            Param.IsTypeAll =true;
        }

        /// <summary>
        /// 设定查询参数
        /// </summary>
        public void SetQueryData()
        {
            Param.StartDate = ViewModelLocator.Instance.TurnoverFilterVM.StartDateTime;
            Param.EndDate = ViewModelLocator.Instance.TurnoverFilterVM.EndDateTime;

            // Param.Account is rebuilt from the current selection, so stale keys from an earlier
            // query do not carry over.
            Param.Account.Clear();
            foreach (KeyValueModel kvm in AccountSelelctItems)
            {
                Param.Account.Add(kvm.Key);
            }

            Param.Type.Clear();
            // Only child keys go into Param.Type. For example, two top-level categories with three
            // and two children add five keys.
            foreach (KeyValueModel kvm in CategorySelectItems)
            {
                foreach (KeyValueModel kvms in kvm.ChildrenList)
                {
                    Param.Type.Add(kvms.Key);
                }
            }

            Param.Keyword = ViewModelLocator.Instance.TurnoverFilterVM.TurnKeyWord;

            // IsAccountAll is true only when the number of selected accounts equals AccountNum,
            // the account count stored by the last GetAccount callback.
            if (AccountSelelctItems.Count != AccountNum)
            {
                 Param.IsAccountAll =false;
            }
            else
            {
                 Param.IsAccountAll =true;
            }

            // The comparison uses the number of selected top-level categories against TypeNum,
            // which Notify sets from the category list before its Type 3 filter.
            if (CategorySelectItems.Count != TypeNum)
            {
                Param.IsTypeAll = false;
            }
            else
            {
                Param.IsTypeAll = true;
            }

            // Unlike a reset, this queries directly and does not go through the two-flag join in
            // Notify.
            _TurnDAL.GetFinancialAccount(Param);
        }


        #region 实现接口方法

        /// <summary>
        /// These flags record which of the two reset callbacks have arrived. They are set in either
        /// order and cleared together once the query starts.
        /// </summary>
        bool bGetCategory = false;
        bool bGetAccount = false;

        public void Notify(string callbackType, object result)
        {
            switch (callbackType)
            {
                // A null or wrongly typed result skips the refill, but the flag is still set so
                // the join can proceed.
                case "GetCategoryType":

                    List<KeyValueModel> categoryList = result as List<KeyValueModel>;

                    if (categoryList != null)
                    {
                        Param.Type.Clear();

                        this.AllCategoryItems.Clear();
                        this.CategorySelectItems.Clear();

                        // AllCategoryItems keeps every category, including Type 3, because it is
                        // passed to the detail view model.
                        this.AllCategoryItems.AddRange(categoryList);
                        this.TypeNum =categoryList.Count;

                        #region"过滤数据"
                        // Categories with Type 3 are left out of the selectable list and of
                        // Param.Type. For example, five categories with one of Type 3 give TypeNum
                        // 5 and four selectable items.
                        categoryList =categoryList.Where(n => n.Type != 3).ToList();
                        #endregion
                        foreach (KeyValueModel kvm in categoryList)
                        {
                            this.CategorySelectItems.Add(kvm);
                            foreach (KeyValueModel kvms in kvm.ChildrenList)
                            {
                                Param.Type.Add(kvms.Key);
                            }
                        }
                    }

                    this.bGetCategory = true;
        
                    break;
                case "GetAccount":

                    List<KeyValueModel> accountList = result as List<KeyValueModel>;
                    if (accountList != null)
                    {
                        // Every returned account starts out selected, so AccountNum equals
                        // AccountSelelctItems.Count and IsAccountAll stays true until the
                        // selection changes.
                        AccountNum = accountList.Count;
                        Param.Account.Clear();

                        this.AllAccountItems.Clear();
                        this.AccountSelelctItems.Clear();

                        foreach (KeyValueModel kvm in accountList)
                        {
                            this.AccountSelelctItems.Add(kvm);
                            this.AllAccountItems.Add(kvm);
                            Param.Account.Add(kvm.Key);
                        }
                    }

                    this.bGetAccount = true;
                    
                    break;
                case "GetFinancialAccount":

                    // The DAL reads on a background thread, so the bound properties are updated
                    // inside an action sent to the token_uidispatcher receiver rather than
                    // directly here.
                    Messenger.Default.Send<Action>(() =>
                    {
                        Messenger.Default.Send<bool>(false, "token_progressbar");

                        List<TurnoverModel> afAccountList = result as List<TurnoverModel>;

                        // An empty result shows the prompt and binds a fresh empty collection
                        // instead of leaving the old rows visible.
                        if (afAccountList.Count != 0)
                        {
                            this.PromptVisible = Visibility.Collapsed;
                            sourceitem.TurnoverItemSource = new ObservableCollection<TurnoverModel>(afAccountList);
                        }
                        else
                        {
                            this.PromptVisible = Visibility.Visible;
                            sourceitem.TurnoverItemSource = new ObservableCollection<TurnoverModel>();
                        }
                    }
                    , "token_uidispatcher");

                    break;
                default:
                    break;
            }


            // This runs after every notification. The query fires only once both the category and
            // account callbacks have arrived since the last reset.
            if (bGetCategory && bGetAccount)
            {
                _TurnDAL.GetFinancialAccount(Param);

                bGetCategory = false;
                bGetAccount = false;
            }
        }

        #endregion
    }

    /// <summary>
    /// Holds the bound result collection and raises PropertyChanged when the whole collection is
    /// replaced.
    /// </summary>
    public class Source : System.ComponentModel.INotifyPropertyChanged
    {
        private ObservableCollection<TurnoverModel> _turnoverItemSource;
        public ObservableCollection<TurnoverModel> TurnoverItemSource
        {
            get
            {
                // Created on first read so bindings never see null before the first query
                // completes.
                if (_turnoverItemSource == null)
                {
                    _turnoverItemSource = new ObservableCollection<TurnoverModel>();
                }
                return _turnoverItemSource;
            }
            set
            {
                _turnoverItemSource = value;
                OnPropertyChanged("TurnoverItemSource");
            }
        }


        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
