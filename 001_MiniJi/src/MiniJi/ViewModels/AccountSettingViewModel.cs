/*
 * Drives the account settings screen: it loads accounts through a SettingDAL, shows them in
 * AccountCollection, and adds, edits, deletes or marks one account as default. Every DAL request
 * is asynchronous, and the DAL reports back through Notify, which is why the constructor registers
 * this object with the DAL. After an insert, update or delete, Notify clears the list on the UI
 * dispatcher and requests the accounts again. That reply arrives as "CAccount" and is rebuilt by
 * BindingAccountData. AccountModel is shared state: a load leaves it pointing at the last account
 * added, and the edit, delete and SetDefault paths act on whatever it holds at that moment.
 */
using System;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using MiniJi.DAL;
using System.Windows;
using System.Windows.Controls;
using MiniJi.Models.SettingModel;
using GalaSoft.MvvmLight.Command;
using System.Windows.Input;
using MiniJi.Resources.Localization;
using MiniJi.Common.AsynDataObservable;

namespace MiniJi.ViewModels
{
    public class AccountSettingViewModel : ViewModelBase, IObserver
    {
        #region Members

        /// <summary>
        /// Last ListBox passed to MouseLeftBtnUp; the handler reads the selection from it.
        /// </summary>
        ListBox _ListBox;
        bool _booAddOrEdit;        //仅用于判定是添加还是编辑记录
        bool _IsMessageBox;        //提示框  false:不可点  true:可点击（添加）
        Visibility _IsVisiable;		//MessageBox是否显示
        int _AccountId;                 // 账户id
        string _Desc;                 //简介
        bool _isDefault;              //是否为默认账户
        decimal _AccountBalance;             //账户余额
        /// <summary>
        /// Backing list for AccountCollection, created lazily by the getter. The setter raises no
        /// change notification, so bindings only see changes made inside the existing collection.
        /// </summary>
        ObservableCollection<AccountSettingModel> _AccountCollection;
        /// <summary>
        /// Current account for the edit, delete and SetDefault paths. BindingAccountData reassigns
        /// it for each loaded row, so after a load it refers to the last account in the list.
        /// </summary>
        AccountSettingModel _accountModel;
        ICommand _EditCommand;
        ICommand _DeleteCommand;
        RelayCommand<ListBox> _MouseLeftBtnUp;
        ICommand _SetDefault;
        ICommand _LoadSettingCommand;

        #endregion

        #region Properties
        
        public bool BooAddOrEdit
        {
            get
            {
                return _booAddOrEdit;
            }
            set
            {
                _booAddOrEdit = value;
                this.RaisePropertyChanged("BooAddOrEdit");

            }
        }

        public bool IsMessageBox
        {
            get
            {
                return _IsMessageBox;
            }
            set
            {
                _IsMessageBox = value;
                this.RaisePropertyChanged("IsMessageBox");
            }
        }

        public Visibility IsVisiable
        {
            get
            {
                return _IsVisiable;
            }
            set
            {
                _IsVisiable = value;
                this.RaisePropertyChanged("IsVisiable");
            }
        }

        public int AccountId
        {
            get { return _AccountId; }
            set
            {
                _AccountId = value;
                this.RaisePropertyChanged("AccountId");
            }
        }

        public string Name
        {
            get { return _Name; }
            set
            {
                _Name = value;
                this.RaisePropertyChanged("Name");
            }
        }

        public string Desc
        {
            get { return _Desc; }
            set
            {
                _Desc = value;
                this.RaisePropertyChanged("Desc");
            }
        }

        public bool IsDefault
        {
            get { return _isDefault; }
            set
            {
                _isDefault = value;
                this.RaisePropertyChanged("IsDefault");
            }
        }

        public decimal AccountBalance
        {
            get { return _AccountBalance; }
            set
            {
                _AccountBalance = value;
                this.RaisePropertyChanged("AccountBalance");
            }
        }

        public ObservableCollection<AccountSettingModel> AccountCollection
        {
            get
            {
                if (_AccountCollection == null)
                {
                    _AccountCollection = new ObservableCollection<AccountSettingModel>();
                }
                return _AccountCollection;
            }
            set
            {
                _AccountCollection = value;
            }
        }

        public AccountSettingModel AccountModel
        {
            get
            {
                if (_accountModel == null)
                {
                    _accountModel = new AccountSettingModel();
                }
                return _accountModel;
            }
            set
            {
                _accountModel = value;
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// 保存按钮指令
        /// </summary>
        public ICommand EditCommand
        {
            get
            {
                if (_EditCommand == null)
                {
                    // Save button: BooAddOrEdit true means the form describes a new account, and
                    // false means the form values are written onto AccountModel.
                    _EditCommand = new RelayCommand(() =>
                    {
                        if (BooAddOrEdit == true)
                        {
                            AddSettingData();

                        }
                        else
                        {
                            EditSettingData();
                        }
                    });
                }
                return _EditCommand;
            }
        }

        public ICommand DeleteCommand
        {
            get
            {
                if (_DeleteCommand == null)
                    _DeleteCommand = new RelayCommand(() => this.DeleteSettingData());
                return _DeleteCommand;
            }
        }

        public RelayCommand<ListBox> MouseLeftBtnUp
        {
            get
            {
                if (_MouseLeftBtnUp == null)
                    _MouseLeftBtnUp = new RelayCommand<ListBox>(lstMain =>
                    {
                        _ListBox = lstMain;
                        // SelectedIndex -1 means nothing is selected, and then nothing is changed
                        // or sent. Otherwise the row whose Id matches the selected item becomes
                        // the default and every other row is set to false.
                        if (_ListBox.SelectedIndex > -1)
                        {
                            AccountSettingModel temp = _ListBox.SelectedValue as AccountSettingModel;
                            for (int i = 0; i < AccountCollection.Count; i++)
                            {
                                if (AccountCollection[i].Id == temp.Id)
                                {
                                    AccountCollection[i].IsDefault = true;
                                }
                                else
                                {
                                    AccountCollection[i].IsDefault = false;
                                }
                            }
                            // The whole collection goes to the DAL in one update. Its
                            // CUpdateAccount reply then clears and reloads the list.
                            _DAL.AsynUpdateAccount(this.AccountCollection);
                        }
                    }
                    );
                return _MouseLeftBtnUp;
            }
            set
            {
                _MouseLeftBtnUp = value;
            }
        }

        public ICommand SetDefault
        {
            get
            {
                if (_SetDefault == null)
                    _SetDefault = new RelayCommand(() =>
                    {
                        // Same default-switching loop as MouseLeftBtnUp, but keyed on
                        // AccountModel.Id instead of a list selection.
                        for (int i = 0; i < AccountCollection.Count; i++)
                        {
                            if (AccountCollection[i].Id == AccountModel.Id)
                            {
                                AccountCollection[i].IsDefault = true;
                            }
                            else
                            {
                                AccountCollection[i].IsDefault = false;
                            }
                        }
                        _DAL.AsynUpdateAccount(this.AccountCollection);
                    });
                return _SetDefault;
            }
        }

       

        #endregion

        #region Methods

        private void EditSettingData()
        {
            // Form values are written onto the existing AccountModel object rather than onto a new
            // one. The list is refreshed only when the CUpdateAccount reply triggers a reload.
            if (this.CheckInput())
            {
                AccountModel.AccountBalance = AccountBalance;
                AccountModel.Name = Name;
                // A null description is stored as an empty string; an empty one passes through
                // unchanged.
                if ((Desc == null) || (Desc.Equals(string.Empty)))
                {
                    Desc = "";
                }
                AccountModel.Desc = Desc;
                _DAL.AsynUpdateAccount(this.AccountModel);
            }
        }

        private void AddSettingData()
        {
            if (this.CheckInput())
            {
                try
                {
                    // A fresh model is built so the insert does not carry over the Id or
                    // CreateTime of the account AccountModel last held. New accounts start as
                    // non-default.
                    AccountModel = new AccountSettingModel();
                    AccountModel.IsDefault = false;
                    AccountModel.Name = Name;
                    AccountModel.AccountBalance = AccountBalance;
                    if ((Desc == null) || (Desc.Equals(string.Empty)))
                    {
                        Desc = "";
                    }
                    AccountModel.Desc = Desc;
                    // The list is not touched here; the CInsertAccount reply clears and reloads
                    // it.
                    _DAL.AsynInsertAccount(this.AccountModel);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

        }

        private void DeleteSettingData()
        {
            // Deletion is refused for the default account first, then for an account that still
            // has finance records. GetFinanceCountByAccountID returns its count directly rather
            // than through Notify. Only after both checks does the user get an OK/Cancel prompt,
            // with the account name as the caption.
            if (AccountModel.IsDefault == true)
            {
                System.Windows.MessageBox.Show(I18N.MessageBox_AccountDeleteDefault);
            }
            else if (_DAL.GetFinanceCountByAccountID(AccountModel.Id) > 0)
            {
                System.Windows.MessageBox.Show(I18N.MessageBox_AccountDeleteTurnOver);

            }
            else
            {
                if (MessageBox.Show(I18N.MessageBox_Show_DeleteCaution, this.AccountModel.Name, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    _DAL.AsynDelAccount(this.AccountModel);
                }
            }
        }

        /// <summary>
        /// 加载数据界面命令
        /// </summary>
        public ICommand LoadSettingCommand
        {
            get
            {
                if (_LoadSettingCommand == null)
                    _LoadSettingCommand = new RelayCommand(() =>
                    {
                        // The progress bar is shown before the asynchronous load.
                        // BindingAccountData sends false on the same token once the reply is
                        // handled, even when the result is null.
                        Messenger.Default.Send<bool>(true, "token_progressbar");
                        DoLoadedData();
                    });
                return _LoadSettingCommand;
            }
        }

        /// <summary>
        /// 界面加载执行，初始化数据
        /// </summary>
        private void DoLoadedData()
        {

            _DAL.AsynGetAccount();
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        /// <param name="result"></param>
        private void BindingAccountData(Object result)
        {
            try
            {
                // A null result leaves the current list untouched; only the progress bar is turned
                // off.
                if (result != null)
                {
                    AccountCollection.Clear();
                    ObservableCollection<AccountSettingModel> _tempAccountCollection = new ObservableCollection<AccountSettingModel>();
                    _tempAccountCollection = (ObservableCollection<AccountSettingModel>)result;
                    // Each row is copied field by field into a new AccountSettingModel, so the
                    // displayed items are separate objects from the ones in the DAL result.
                    for (int i = 0; i < _tempAccountCollection.Count; i++)
                    {
                        AccountModel = new AccountSettingModel();

                        AccountModel.Id = _tempAccountCollection[i].Id;
                        AccountModel.Name = _tempAccountCollection[i].Name;
                        AccountModel.AccountBalance = _tempAccountCollection[i].AccountBalance;
                        AccountModel.Desc = _tempAccountCollection[i].Desc;
                        AccountModel.IsDefault = _tempAccountCollection[i].IsDefault;
                        AccountModel.CreateTime = _tempAccountCollection[i].CreateTime;

                        this.AccountCollection.Add(AccountModel);
                    }
                }
                Messenger.Default.Send<bool>(false, "token_progressbar");

            }
            catch (Exception ex)
            {
                throw ex;

            }

        }

        #endregion
        #region 观察者模式 方法
        /// <summary>
        /// 实现接口方法
        /// </summary>
        /// <param name="callbackType">不同的请求方法返回值标示</param>
        /// <param name="result">请求返回结果</param>
        public void Notify(string callbackType, object result)
        {

            // Callback types come from the DAL. Only the query reply binds data. The insert,
            // update and delete replies queue a clear on the UI dispatcher and start a new query,
            // so fresh accounts always arrive through the CAccount case.
            switch (callbackType)
            {
                //处理账户查询请求返回值
                case "CAccount":
                    // Binding is queued on the UI dispatcher instead of running on the thread that
                    // called Notify.
                    Deployment.Current.Dispatcher.BeginInvoke(() => this.BindingAccountData(result));
                    break;

                //处理账户插入请求返回值
                case "CInsertAccount":
                    Deployment.Current.Dispatcher.BeginInvoke(() => this.AccountCollection.Clear());
                    _DAL.AsynGetAccount();
                    break;
                //处理账户更新请求返回值
                case "CUpdateAccount":
                    Deployment.Current.Dispatcher.BeginInvoke(() => this.AccountCollection.Clear());
                    _DAL.AsynGetAccount();
                    break;
                //处理账户移除请求返回值
                case "CDelAccount":
                    Deployment.Current.Dispatcher.BeginInvoke(() => AccountCollection.Clear());
                    _DAL.AsynGetAccount();
                    break;
                default:
                    break;
            }
        }
        #endregion
        /// <summary>
        /// The field initializer runs before the constructor body, so the DAL already exists when
        /// Register is called.
        /// </summary>
        private SettingDAL _DAL = new SettingDAL();
       

       

        /// <summary>
        /// Starts as an empty string rather than null, so CheckInput's Trim has a value before
        /// anything is typed.
        /// </summary>
        private string _Name = string.Empty;

        public AccountSettingViewModel()
        {
           
            // Registration makes every reply from this DAL arrive through Notify.
            _DAL.Register(this);
            
        }

        

        private bool CheckInput()
        {
            // Name must contain something besides whitespace. On failure a message is shown and
            // IsMessageBox is set false through its field, which raises no change notification.
            if (this.Name.Trim().Equals(string.Empty))
            {
                System.Windows.MessageBox.Show(I18N.MessageBox_Show_AccountName);
                this._IsMessageBox = false;
                
                return false;
                
            }

            // The balance text must be an optional minus sign, digits, and an optional dot
            // followed by digits. For example, "12.50" and "-3" match, while "12." and ".5" do
            // not.
            if (!this.RegexValidate("^-?[0-9]+(\\.[0-9]+)?$", this.AccountBalance.ToString()))
            {
                System.Windows.MessageBox.Show(I18N.MessageBox_Show_AccountAmount);
                this._IsMessageBox = false;
                return false;
                
            }
            this._IsMessageBox = true;
            return true;
            
        }

        private bool RegexValidate(string regexString, string validateString)
        {
            System.Text.RegularExpressions.Regex oRegex = new System.Text.RegularExpressions.Regex(regexString);
            // Input is trimmed before matching, and the anchored pattern must cover the whole
            // string.
            return oRegex.IsMatch(validateString.Trim());
        }



    }
}
