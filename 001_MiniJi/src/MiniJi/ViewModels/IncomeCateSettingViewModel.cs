/*
 * Manages income and expense categories and their subcategories for a settings screen. Commands
 * bound to the view read the bound fields, build or change CategorySettingModel records, and pass
 * them to a SettingDAL. The view model registers with that DAL in its constructor, and the DAL
 * reports each finished call back through Notify with a callback key. Notify hands fetched lists
 * to the UI dispatcher. After an insert, update or delete it reloads the data, either the full
 * list or only the children of Id, depending on IsSub. Tapping a top-level category copies its
 * fields into this view model, asks for its children and navigates to the subcategory page, so Id
 * holds that parent's Id while the subcategory commands run.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight;

using MiniJi.Models;
using MiniJi.DataBase;
using MiniJi.DAL;
using MiniJi.Common.AsynDataObservable;
using System.Runtime.Serialization.Json;
using Microsoft.Phone.Controls;
using MiniJi.Resources.Localization;
using GalaSoft.MvvmLight.Messaging;
using System.Windows.Threading;
using MiniJi.Models.SettingModel;

namespace MiniJi.ViewModels
{
    public class IncomeCateSettingViewModel : ViewModelBase, IObserver
    {
        /// <summary>
        /// The page that NavigationTo opens after a top-level category is tapped in MouseLeftBtnUp.
        /// </summary>
        private const string SubCategoryXamlPath = "/Views/SettingView/SubCategorySettingView.xaml";

        //物件宣告-集合
        private SettingDAL _DAL = new SettingDAL();

        /// <summary>
        /// Holds the last ListBox passed to either tap command; the two commands share this field.
        /// </summary>
        ListBox _ListBox;

        //分類類別屬性
        int intIncome = (int)EnumKindOfCategory.Income;
        int intExpend = (int)EnumKindOfCategory.Expend;

        //是否顯示新增鈕還是編輯鈕
        private bool _booAddOrEdit;
        public bool BooAddOrEdit
        {
            get
            {
                return _booAddOrEdit;
            }
            set
            {
                _booAddOrEdit = value;
                RaisePropertyChanged("BooAddOrEdit");
            }
        }

        private string _ParentName;
        /// <summary>
        /// Set from the CateName of the tapped top-level category, not from CateName of this view
        /// model.
        /// </summary>
        public string ParentName
        {
            get
            {
                return _ParentName;
            }
            set
            {
                _ParentName = value;
                RaisePropertyChanged("ParentName");
            }
        }

        private bool _IsSub;
        /// <summary>
        /// Chooses what Notify reloads after a write: false reloads the full category list, true
        /// reloads only the children of Id.
        /// </summary>
        public bool IsSub
        {
            get
            {
                return _IsSub;
            }
            set
            {
                _IsSub = value;
                RaisePropertyChanged("IsSub");
            }
        }

        private bool _IsMessageBox;
        /// <summary>
        /// CheckInput sets this flag on each call: false when the name is empty, true when it is
        /// accepted.
        /// </summary>
        public bool IsMessageBox
        {
            get
            {
                return _IsMessageBox;
            }
            set
            {
                _IsMessageBox = value;
                RaisePropertyChanged("IsMessageBox");
            }
        }

        private int _Id;
        /// <summary>
        /// Set to the Id of the tapped parent in MouseLeftBtnUp. New subcategories use it as
        /// ParentCategoryID, and Notify uses it to reload the children.
        /// </summary>
        public int Id
        {
            get
            {
                return _Id;
            }
            set
            {
                _Id = value;
                RaisePropertyChanged("Id");
            }
        }

        private string _CateName = String.Empty;
        public string CateName
        {
            get
            {
                return _CateName;
            }
            set
            {
                _CateName = value;
                RaisePropertyChanged("CateName");
            }
        }

        private int _Type;
        /// <summary>
        /// Copied from the tapped parent, so every subcategory added under it gets the same income
        /// or expense Type.
        /// </summary>
        public int Type
        {
            get
            {
                return _Type;
            }
            set
            {
                _Type = value;
                RaisePropertyChanged("Type");
            }
        }

        private int _ParentCategoryID;
        public int ParentCategoryID
        {
            get
            {
                return _ParentCategoryID;
            }
            set
            {
                _ParentCategoryID = value;
                RaisePropertyChanged("ParentCategoryID");
            }
        }

        private int _Classification;
        /// <summary>
        /// Each add method checks this against the level it expects. With any other value the add
        /// command does nothing and shows no message.
        /// </summary>
        public int Classification
        {
            get
            {
                return _Classification;
            }
            set
            {
                _Classification = value;
                RaisePropertyChanged("Classification");
            }
        }

        private string _ImageUrl;
        public string ImageUrl
        {
            get
            {
                return _ImageUrl;
            }
            set
            {
                _ImageUrl = value;
                RaisePropertyChanged("ImageUrl");
            }
        }

        private decimal _BudgetAmount;
        public decimal BudgetAmount
        {
            get
            {
                return _BudgetAmount;
            }
            set
            {
                _BudgetAmount = value;
                RaisePropertyChanged("BudgetAmount");
            }
        }

        private string _Desc;
        public string Desc
        {
            get
            {
                // Turns null into an empty string, so a description copied into a record is never
                // null.
                if (_Desc == null || _Desc.Equals(string.Empty))
                {
                    _Desc = "";
                }
                return _Desc;
            }
            set
            {
                _Desc = value;
                RaisePropertyChanged("Desc");
            }
        }

        private bool _isDefault;
        public bool IsDefault
        {
            get
            {
                return _isDefault;
            }
            set
            {
                _isDefault = value;
                RaisePropertyChanged("IsDefault");
            }
        }

        private ObservableCollection<CategorySettingModel> _IncomeCategoryCollection;
        /// <summary>
        /// Filled by BindingCategoryData with the records whose Type is Income. SetDefault and
        /// SubMouseLeftBtnUp read items as [i][j], so each item carries Count and an indexer over
        /// its own children.
        /// </summary>
        public ObservableCollection<CategorySettingModel> IncomeCategoryCollection
        {
            get
            {
                if (_IncomeCategoryCollection == null)
                {
                    _IncomeCategoryCollection = new ObservableCollection<CategorySettingModel>();
                }
                return _IncomeCategoryCollection;
            }
            set
            {
                _IncomeCategoryCollection = value;
                RaisePropertyChanged("IncomeCategoryCollection");
            }
        }

        private CategorySettingModel _CategoryModel;
        /// <summary>
        /// The record that edit, delete and SetDefault work on. The getter creates an empty record
        /// when none is set, so callers never get null. The setter raises no change notification.
        /// </summary>
        public CategorySettingModel CategoryModel
        {
            get
            {
                if (_CategoryModel == null)
                {
                    _CategoryModel = new CategorySettingModel();
                }
                return _CategoryModel;
            }
            set
            {
                _CategoryModel = value;
            }
        }

        private ICommand _IncomeCateEditCommand;
        public ICommand IncomeCateEditCommand
        {
            get
            {
                // The RelayCommand is created on first access and the same instance is returned
                // after that.
                return _IncomeCateEditCommand ??
                    (_IncomeCateEditCommand = new RelayCommand(
                        () => {
                            if (BooAddOrEdit)
                            {
                                AddIncomeCateData();
                            }
                            else
                            {
                                EditIncomeCateData();
                            }
                        }
                    ));
            }
        }

        private ICommand _IncomeCateDeleteCommand;
        public ICommand IncomeCateDeleteCommand
        {
            get
            {
                return _IncomeCateDeleteCommand ??
                    (_IncomeCateDeleteCommand = new RelayCommand(
                        () => {
                            DeleteIncomeCateData();
                        }
                    ));
            }
        }

        void AddIncomeCateData()
        {
            // Inserts only when the name passes CheckInput and Classification is the first-level
            // value. ParentCategoryID 0 and the fixed icon mark the record as a top-level income
            // category. The screen refreshes when the DAL reports CInsertCategory to Notify.
            if (CheckInput() && Classification == (int)CategoryClass.FirstClassMenu)
            {
                CategoryModel = new CategorySettingModel() { CateName = CateName, Desc = Desc, BudgetAmount = BudgetAmount, ParentCategoryID = 0, Classification = (int)CategoryClass.FirstClassMenu, Type = intIncome, ImageUrl = "/Resources/Icons/money_icon.jpg" };
                _DAL.AsynInsertCategory(CategoryModel);
            }
        }

        void EditIncomeCateData()
        {
            // Copies only Desc and CateName into the selected record; its Type, parent, budget and
            // icon stay as they were.
            if (CheckInput())
            {
                CategoryModel.Desc = Desc;
                CategoryModel.CateName = CateName;
                _DAL.UpdateCategory(CategoryModel);
            }
        }

        void DeleteIncomeCateData()
        {
            if (CategoryModel != null)
            {
                // Count above zero means the category still has children, so it is not deleted and
                // a message is shown instead. Otherwise a confirmation box is shown with the
                // category name as its caption, and only OK sends the delete.
                if (CategoryModel.Count > 0)
                {
                    MessageBox.Show(I18N.MessageBox_CateDeleteSubCate);
                }
                else
                {
                    if (MessageBox.Show(I18N.MessageBox_Show_DeleteCaution, CategoryModel.CateName, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    {
                        _DAL.AsynDelCategory(CategoryModel);
                    }
                }
            }
        }

        private ObservableCollection<CategorySettingModel> _ExpendCategoryCollection;
        public ObservableCollection<CategorySettingModel> ExpendCategoryCollection
        {
            get
            {
                if (_ExpendCategoryCollection == null)
                {
                    _ExpendCategoryCollection = new ObservableCollection<CategorySettingModel>();
                }
                return _ExpendCategoryCollection;
            }
            set
            {
                _ExpendCategoryCollection = value;
                RaisePropertyChanged("ExpendCategoryCollection");
            }
        }

        private ICommand _ExpendCateEditCommand;
        public ICommand ExpendCateEditCommand
        {
            get
            {
                return _ExpendCateEditCommand ??
                    (_ExpendCateEditCommand = new RelayCommand(
                        () => {
                            if (BooAddOrEdit)
                            {
                                AddExpendCateData();
                            }
                            else
                            {
                                EditExpnedCateData();
                            }
                        }
                    ));
            }
        }

        private ICommand _ExpendCateDeleteCommand;
        public ICommand ExpendCateDeleteCommand
        {
            get
            {
                return _ExpendCateDeleteCommand ??
                    (_ExpendCateDeleteCommand = new RelayCommand(
                        () => {
                            DeleteExpnedCateData();
                        }
                    ));
            }
        }

        void AddExpendCateData()
        {
            // Expense version of AddIncomeCateData; the only differences are Type = intExpend and
            // IsDefault, which is set to false here.
            if (CheckInput() && Classification == (int)CategoryClass.FirstClassMenu)
            {
                CategoryModel = new CategorySettingModel() { CateName = CateName, Desc = Desc, BudgetAmount = BudgetAmount, ParentCategoryID = 0, Classification = (int)CategoryClass.FirstClassMenu, IsDefault = false, Type = intExpend, ImageUrl = "/Resources/Icons/money_icon.jpg" };
                _DAL.AsynInsertCategory(CategoryModel);
            }
        }

        void EditExpnedCateData()
        {
            // Same field copy as EditIncomeCateData; Notify reloads the data when the update
            // callback arrives.
            if (CheckInput())
            {
                CategoryModel.Desc = Desc;
                CategoryModel.CateName = CateName;
                _DAL.UpdateCategory(CategoryModel);
            }
        }

        void DeleteExpnedCateData()
        {
            // Same child check and confirmation as DeleteIncomeCateData, used for expense
            // categories.
            if (CategoryModel != null)
            {
                if (CategoryModel.Count > 0)
                {
                    MessageBox.Show(I18N.MessageBox_CateDeleteSubCate);
                }
                else
                {
                    if (MessageBox.Show(I18N.MessageBox_Show_DeleteCaution, CategoryModel.CateName, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    {
                        _DAL.AsynDelCategory(CategoryModel);
                    }
                }
            }
        }

        /// <summary>
        /// The children of the tapped parent. GetSubCateData replaces the whole instance, and the
        /// setter's change notification makes the bindings follow the new one.
        /// </summary>
        private ObservableCollection<CategorySettingModel> _SubCateCollection;
        public ObservableCollection<CategorySettingModel> SubCateCollection
        {
            get
            {
                if (_SubCateCollection == null)
                {
                    _SubCateCollection = new ObservableCollection<CategorySettingModel>();
                }
                return _SubCateCollection;
            }
            set
            {
                _SubCateCollection = value;
                RaisePropertyChanged("SubCateCollection");
            }
        }

        private ICommand _SubCateEditCommand;
        public ICommand SubCateEditCommand
        {
            get
            {
                return _SubCateEditCommand ??
                    (_SubCateEditCommand = new RelayCommand(
                        () => {
                            if (BooAddOrEdit)
                            {
                                AddSubCateData();
                            }
                            else
                            {
                                EditSubCateData();
                            }
                        }
                    ));
            }
        }

        private ICommand _SubCateDeleteCommand;
        public ICommand SubCateDeleteCommand
        {
            get
            {
                return _SubCateDeleteCommand ??
                    (_SubCateDeleteCommand = new RelayCommand(
                        () => {
                            DeleteSubCateData();
                        }
                    ));
            }
        }

        void AddSubCateData()
        {
            // Classification must be 2 here, the subcategory level. The new record takes
            // ParentCategoryID, Type and ImageUrl from the parent copied in MouseLeftBtnUp. It is
            // added to SubCateCollection at once, before the insert finishes. When IsSub is true,
            // CInsertCategory then fetches the children again.
            if (CheckInput() && Classification == 2)
            {
                CategoryModel = new CategorySettingModel() { CateName = CateName, Desc = Desc, ImageUrl = ImageUrl, BudgetAmount = BudgetAmount, ParentCategoryID = Id, Classification = 2, IsDefault = false, Type = Type };
                SubCateCollection.Add(CategoryModel);
                _DAL.AsynInsertCategory(CategoryModel);
            }
        }
        void EditSubCateData()
        {
            if (CheckInput())
            {
                CategoryModel.Desc = Desc;
                CategoryModel.CateName = CateName;
                // Besides the update, asks for the full list so the top-level collections, which
                // hold these children, show the renamed subcategory.
                _DAL.UpdateCategory(CategoryModel);
                _DAL.AsynGetCategory(true);
            }
        }

        void DeleteSubCateData()
        {
            if (CategoryModel != null)
            {
                // A subcategory cannot be deleted while it is the default, or while the DAL counts
                // finance entries linked to its Id (this count is checked synchronously). On OK
                // the delete is sent and the item is removed from SubCateCollection at once,
                // without waiting for the callback.
                if (CategoryModel.IsDefault == true)
                {
                    MessageBox.Show(I18N.MessageBox_CateDeleteDefault);
                }
                else
                {
                    if (_DAL.GetFinanceCountByCategoryID(CategoryModel.Id) > 0)
                    {
                        MessageBox.Show(I18N.MessageBox_CateDeleteTurnOver);
                    }
                    else
                    {
                        if (MessageBox.Show(I18N.MessageBox_Show_DeleteCaution, CategoryModel.CateName, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                        {
                            _DAL.AsynDelCategory(CategoryModel);
                            SubCateCollection.Remove(CategoryModel);
                        }
                    }
                }
            }
        }

        private RelayCommand<ListBox> _MouseLeftBtnUp;
        public RelayCommand<ListBox> MouseLeftBtnUp
        {
            get
            {
                return _MouseLeftBtnUp ??
                    (_MouseLeftBtnUp = new RelayCommand<ListBox>(
                        lstIncomeCate => {
                            _ListBox = lstIncomeCate;
                            // SelectedIndex -1 means nothing is selected, so the tap is ignored.
                            // Otherwise a progress bar is shown, and GetSubCateData hides it once
                            // the children arrive.
                            if (_ListBox.SelectedIndex > -1)
                            {
                                //show the ProgressBar
                                Messenger.Default.Send<bool>(true, "token_progressbar");

                                // Copies the parent's fields before asking for its children and
                                // navigating, so AddSubCateData and Notify can use them on the
                                // next page.
                                var selectItem = _ListBox.SelectedValue as CategorySettingModel;
                                this.ParentName = selectItem.CateName;
                                this.Id = selectItem.Id;
                                this.Type = selectItem.Type;
                                this.Desc = selectItem.Desc;
                                this.ImageUrl = selectItem.ImageUrl;
                                this.IsDefault = selectItem.IsDefault;
                                _DAL.AsynGetCategoryByPID(selectItem.Id);
                                NavigationTo(SubCategoryXamlPath);
                            }

                        }
                    ));
            }
            set { _MouseLeftBtnUp = value; }
        }

        private ICommand _SetDefault;
        public ICommand SetDefault
        {
            get
            {
                return _SetDefault ??
                    (_SetDefault = new RelayCommand(
                        () => {
                            // Makes CategoryModel the only default among its siblings in
                            // SubCateCollection. It then goes through every child of every
                            // top-level category of the same Type, sets IsDefault only where the
                            // Id matches, and sends all those children in one batch update.
                            // Example: two income parents with 3 and 2 children send 5 records,
                            // and exactly one of them has IsDefault true when the Id is found.
                            ObservableCollection<CategorySettingModel> rSettingModel = new ObservableCollection<CategorySettingModel>();
                            for (int i = 0; i < SubCateCollection.Count; i++)
                            {
                                if (SubCateCollection[i].Id == CategoryModel.Id)
                                {
                                    SubCateCollection[i].IsDefault = true;
                                }
                                else
                                {
                                    SubCateCollection[i].IsDefault = false;
                                }
                            }
                            // Only Income takes this branch; any other Type is handled against the
                            // expense collections.
                            if (CategoryModel.Type == (int)EnumKindOfCategory.Income)
                            {
                                for (int i = 0; i < IncomeCategoryCollection.Count; i++)
                                {
                                    for (int j = 0; j < IncomeCategoryCollection[i].Count; j++)
                                    {
                                        if (IncomeCategoryCollection[i][j].Id == CategoryModel.Id)
                                        {
                                            IncomeCategoryCollection[i][j].IsDefault = true;
                                        }
                                        else
                                        {
                                            IncomeCategoryCollection[i][j].IsDefault = false;
                                        }
                                        // Every child is added to the batch whether it changed or
                                        // not, so each flag is written back, including the ones
                                        // cleared to false.
                                        rSettingModel.Add(IncomeCategoryCollection[i][j]);
                                    }
                                }
                                _DAL.AsynUpdateCategory(rSettingModel);
                            }
                            else
                            {
                                for (int i = 0; i < ExpendCategoryCollection.Count; i++)
                                {
                                    for (int j = 0; j < ExpendCategoryCollection[i].Count; j++)
                                    {
                                        if (ExpendCategoryCollection[i][j].Id == CategoryModel.Id)
                                        {
                                            ExpendCategoryCollection[i][j].IsDefault= true;
                                        }
                                        else
                                        {
                                            ExpendCategoryCollection[i][j].IsDefault = false;
                                        }
                                        rSettingModel.Add(ExpendCategoryCollection[i][j]);
                                    }
                                }
                                _DAL.AsynUpdateCategory(rSettingModel);
                            }
                        }
                    ));
            }
        }

        private RelayCommand<ListBox> _SubMouseLeftBtnUp;
        public RelayCommand<ListBox> SubMouseLeftBtnUp
        {
            get
            {
                return _SubMouseLeftBtnUp ??
                    (_SubMouseLeftBtnUp = new RelayCommand<ListBox>(
                        lstSubCate => {
                            // Does the same work as SetDefault, but the item the user tapped
                            // replaces CategoryModel, so tapping a subcategory makes it the single
                            // default for its Type. CategoryModel itself is left unchanged.
                            _ListBox = lstSubCate;
                            if (_ListBox.SelectedIndex > -1)
                            {
                                ObservableCollection<CategorySettingModel> rSettingModel = new ObservableCollection<CategorySettingModel>();
                                // The cast gives null if SelectedValue is not a
                                // CategorySettingModel; the Id comparisons below read selectItem
                                // without checking for that.
                                var selectItem = _ListBox.SelectedValue as CategorySettingModel;
                                for (int i = 0; i < SubCateCollection.Count; i++)
                                {
                                    if (SubCateCollection[i].Id == selectItem.Id)
                                    {
                                        SubCateCollection[i].IsDefault = true;
                                    }
                                    else
                                    {
                                        SubCateCollection[i].IsDefault = false;
                                    }
                                }
                                if (selectItem.Type == (int)EnumKindOfCategory.Income)
                                {
                                    for (int i = 0; i < IncomeCategoryCollection.Count; i++)
                                    {
                                        for (int j = 0; j < IncomeCategoryCollection[i].Count; j++)
                                        {
                                            if (IncomeCategoryCollection[i][j].Id == selectItem.Id)
                                            {
                                                IncomeCategoryCollection[i][j].IsDefault = true;
                                            }
                                            else
                                            {
                                                IncomeCategoryCollection[i][j].IsDefault = false;
                                            }
                                            rSettingModel.Add(IncomeCategoryCollection[i][j]);
                                        }
                                    }
                                    _DAL.AsynUpdateCategory(rSettingModel);
                                }
                                else 
                                {
                                    for (int i = 0; i < ExpendCategoryCollection.Count; i++)
                                    {
                                        for (int j = 0; j < ExpendCategoryCollection[i].Count; j++)
                                        {
                                            if (ExpendCategoryCollection[i][j].Id == selectItem.Id)
                                            {
                                                ExpendCategoryCollection[i][j].IsDefault = true;
                                            }
                                            else
                                            {
                                                ExpendCategoryCollection[i][j].IsDefault = false;
                                            }
                                            rSettingModel.Add(ExpendCategoryCollection[i][j]);
                                        }
                                    }
                                    _DAL.AsynUpdateCategory(rSettingModel);
                                }
                            }
                        }
                    ));
            }
            set { _SubMouseLeftBtnUp = value; }
        }

        #region Load setting the data
        /// <summary>
        /// Shows the progress bar and asks for the full category list; BindingCategoryData hides
        /// the bar when the result arrives.
        /// </summary>
        private ICommand _LoadSettingCommand;
        public ICommand LoadSettingCommand
        {
            get
            {
                return _LoadSettingCommand ??
                    (_LoadSettingCommand = new RelayCommand(
                        () =>
                        {
                            //show the ProgressBar
                            Messenger.Default.Send<bool>(true, "token_progressbar");
                            DoLoadedData();
                        }
                    ));
            }
        }
        #endregion

        //導頁
        private void NavigationTo(string sPagePath)
        {
            // Navigation is not done here. The Uri is sent on the token_navigation message token
            // to whichever receiver is registered for it.
            Messenger.Default.Send(new Uri(sPagePath, UriKind.RelativeOrAbsolute), "token_navigation");
        }

        //建構式
        public IncomeCateSettingViewModel()
        {
            // Registering with the DAL is what makes Notify receive the results of every
            // asynchronous call started through _DAL.
            _DAL.Register(this);
        }

        public void Notify(string callbackType, Object result)
        {
            // Fetch results change collections bound to the view, so they are queued onto the UI
            // thread with BeginInvoke. Write callbacks ignore result and start a reload. Keys not
            // listed here are ignored.
            switch (callbackType)
            {
                //取得Category
                case "CCategory":
                    Deployment.Current.Dispatcher.BeginInvoke(() => BindingCategoryData(result));
                    break;
                //取得依父類別回傳的Category
                case "CCategoryByPID":
                    Deployment.Current.Dispatcher.BeginInvoke(() => GetSubCateData(result));
                    break;
                //新增Category回傳值，則再更新一次前端
                case "CInsertCategory":
                    // With IsSub false the whole list is reloaded; with true, only the children of
                    // the parent in Id.
                    if (!IsSub)
                    {
                        _DAL.AsynGetCategory(true);
                    }
                    else
                    {
                        _DAL.AsynGetCategoryByPID(Id);
                    }
                    break;
                //修改Category回傳值
                case "CUpdateCategory":
                case "CUpdateCategorys":
                    // The single-update and batch-update callbacks both trigger the same reload
                    // rule.
                    if (!IsSub)
                    {
                        _DAL.AsynGetCategory(true);
                    }
                    else
                    {
                        _DAL.AsynGetCategoryByPID(Id);
                    }
                    break;
                //刪除Category回傳值，則再更新一次前端
                case "CDelCategory":
                    if (!IsSub)
                    {
                        _DAL.AsynGetCategory(true);
                    }
                    else
                    {
                        _DAL.AsynGetCategoryByPID(Id);
                    }
                    break;
                default:
                    break;
            }

        }

        //檢查輸入
        private bool CheckInput()
        {
            // Trim makes a name made only of spaces count as empty; for example "  " becomes ""
            // and is rejected with a message.
            if (CateName.Trim().Equals(string.Empty))
            {
                MessageBox.Show(I18N.MessageBox_Show_CateName);
                IsMessageBox = false;
                return false;
            }
            IsMessageBox = true;
            return true;
        }

        //將傳到Viewmodel中的Category取出清單
        private void BindingCategoryData(Object result)
        {
            // Both collections are cleared first, so a reload replaces the lists instead of adding
            // to them. Records are split by Type, and any record that is neither Income nor Expend
            // is dropped.
            try
            {
                //在重新讀取時清除已存在的list
                IncomeCategoryCollection.Clear();
                ExpendCategoryCollection.Clear();

                var exCategoryCollection = new ObservableCollection<CategorySettingModel>();
                // result must be an ObservableCollection<CategorySettingModel>; the empty
                // collection created just before is replaced by this cast. If the cast fails, the
                // exception is rethrown unchanged and the progress bar stays visible.
                exCategoryCollection = (ObservableCollection<CategorySettingModel>)result;

                for (int i = 0; i < exCategoryCollection.Count; i++)
                {
                    if (exCategoryCollection[i].Type == (int)EnumKindOfCategory.Income)
                    {
                        IncomeCategoryCollection.Add(exCategoryCollection[i]);
                    }
                    else if (exCategoryCollection[i].Type == (int)EnumKindOfCategory.Expend)
                    {
                        ExpendCategoryCollection.Add(exCategoryCollection[i]);
                    }
                }

                //hide the ProgressBar
                Messenger.Default.Send<bool>(false, "token_progressbar");
            }
            catch (Exception)
            {
                throw;
            }
        }

        //取得子類別的清單
        private void GetSubCateData(Object result)
        {
            // Clears the current children and then takes the returned collection as the new
            // instance. It then asks for the full list, which returns as CCategory and rebuilds
            // the top-level collections that hold these children.
            try
            {
                //將子類別的Category做繫結
                SubCateCollection.Clear();
                SubCateCollection = (ObservableCollection<CategorySettingModel>)result;
                _DAL.AsynGetCategory(true);//將類別列表資料更新
                //hide the ProgressBar
                Messenger.Default.Send<bool>(false, "token_progressbar");
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Asks for the full category list. The result arrives in Notify as CCategory and is
        /// handled by BindingCategoryData.
        /// </summary>
        private void DoLoadedData()
        {
            _DAL.AsynGetCategory(true);
        }
    }
}
