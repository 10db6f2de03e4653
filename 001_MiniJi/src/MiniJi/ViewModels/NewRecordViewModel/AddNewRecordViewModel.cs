/*
 * Backs the add-record page: it holds the amount, categories, accounts, date and comment the user
 * enters, validates them, and saves an income, expense or transfer record through AddNewRecordDAL
 * before adjusting the affected account balances. The constructor registers the view model with
 * the DAL. loadData then asks for the accounts and for the category with id 3, and the results
 * come back through Notify, which hands them to AddAccount or GetCategoryTypeByIdCallback via the
 * "token_uidispatcher" message. Flag selects the record kind, and with it which fields Validate
 * checks and which save path runs. After a successful save, and on cancel, DoCancel resets the
 * inputs and signals the page to go back.
 */
using System;
using System.Collections.Generic;
using MiniJi.Models.NewRecordModel;
using MiniJi.Models;
using System.Collections.ObjectModel;
using MiniJi.DAL;
using GalaSoft.MvvmLight.Messaging;
using MiniJi.DataBase;
using System.Windows;
using MiniJi.Common.AsynDataObservable;
using MiniJi.Resources.Localization;

namespace MiniJi.ViewModels.NewRecordViewModel
{
    public class AddNewRecordViewModel: GalaSoft.MvvmLight.ViewModelBase, IObserver
    {
        #region Fileds
        private AddNewRecordDAL addnewrecordDal = new AddNewRecordDAL();

        //当前账户的ID
        public int AccountID = 0;
        //是否能够保存
        bool CanSave = false;
        /// <summary>
        /// Category id used for transfer records. It is set by GetCategoryTypeByIdCallback after
        /// loadData and stays 0 until that result arrives.
        /// </summary>
        public int CategoryTransID = 0;

        /// <summary>
        /// Record kind: OperateKind.Income, OperateKind.Expend, or 3 for a transfer between two
        /// accounts; it starts as income.
        /// </summary>
        private int _flag = (int)OperateKind.Income;
        /// <summary>
        /// Kept as text for the input box. "0.00" fails the amount pattern in Validate, so the user
        /// must type a real amount before saving.
        /// </summary>
        private string _amount = "0.00";
        private int _incomeCategoryID = 0;
        private int _expendCategoryID = 0;
        private ObservableCollection<KeyValueModel> _accounts = null;
        private KeyValueModel _selcetAccount = null;
        private KeyValueModel _selcetIncomeAccount = null;
        private KeyValueModel _selcetExpensAccount = null;

        private DateTime _createDateTime = DateTime.Now;

        private string _comment;
        #endregion
        
        #region Constructors and Finalizer
        public AddNewRecordViewModel()
        {
            // Lets the DAL deliver its query results to Notify below.
            addnewrecordDal.Register(this);
        }
        #endregion

        public int Flag
        {
            get { return _flag; }
            set { _flag = value; RaisePropertyChanged("Flag"); }
        }
        public string Amount
        {
            get { return _amount; }
            set { _amount = value; RaisePropertyChanged("Amount"); }
        }
        public int IncomeCategoryID
        {
            get { return _incomeCategoryID; }
            set { _incomeCategoryID = value; RaisePropertyChanged("IncomeCategoryID"); }
        }
        public int ExpendCategoryID
        {
            get { return _expendCategoryID; }
            set { _expendCategoryID = value; RaisePropertyChanged("ExpendCategoryID"); }
        }
        //账户列表
        public ObservableCollection<KeyValueModel> Accounts
        {
            get
            {
                if (_accounts == null)
                {
                    _accounts = new ObservableCollection<KeyValueModel>();
                }
                return _accounts;
            }
            set { _accounts = value; RaisePropertyChanged("Accounts"); }
        }
        public KeyValueModel SelcetAccount
        {
            get { return _selcetAccount; }
            set { 
                    // A null assignment is ignored and the previous selection is kept; the two
                    // setters below follow the same rule.
                    if(value != null)
                    {
                        _selcetAccount = value;
                        RaisePropertyChanged("SelcetAccount");
                    }
                }
        }
        public KeyValueModel SelcetIncomeAccount
        {
            get { return _selcetIncomeAccount; }
            set
            {
                if (value != null)
                {
                    _selcetIncomeAccount = value;
                    RaisePropertyChanged("SelcetIncomeAccount");
                }
            }
        }
        public KeyValueModel SelcetExpensAccount
        {
            get { return _selcetExpensAccount; }
            set
            {
                if (value != null)
                {
                    _selcetExpensAccount = value;
                    RaisePropertyChanged("SelcetExpensAccount");
                }
            }
        }
        public DateTime CreateDateTime
        {
            get { return _createDateTime; }
            set { _createDateTime = value; RaisePropertyChanged("CreateDateTime"); }
        }
        public string Comment
        {
            get { return _comment; }
            set { _comment = value; RaisePropertyChanged("Comment"); }
        }
        
        /// <summary>
        /// Neither call returns data here; the accounts and the transfer category reach this object
        /// later through Notify.
        /// </summary>
        public void loadData()
        {
            addnewrecordDal.GetAccount();
            addnewrecordDal.GetCategoryTypeById(3);
        }

        #region Saving data

        /// <summary>
        /// Does nothing when Validate fails, which leaves the inputs in place for the user to
        /// correct. Otherwise it saves according to Flag and resets through DoCancel, which also
        /// sends the go-back message. A Flag value that matches no case saves nothing but still
        /// resets.
        /// </summary>
        public void DoSaveData()
        {
            if (Validate())
            {
                switch (Flag)
                {
                    case (int)OperateKind.Income:
                        RestoreIncomeData();
                        break;
                    case (int)OperateKind.Expend:
                        RestoreExpendData();
                        break;
                    // Literal 3 is the transfer kind. Because case labels must all differ, neither
                    // OperateKind.Income nor OperateKind.Expend can equal 3.
                    case 3:
                        RestoreTransData();
                        break;
                }
                DoCancel();
            }
        }
        public void DoCancel()
        {
            // Puts the fields back to their start values so the view model starts empty on the
            // page's next visit.
            Amount = "0.00";
            IncomeCategoryID = 0;
            ExpendCategoryID = 0;
            SelcetAccount = null;
            SelcetIncomeAccount = null;
            SelcetExpensAccount = null;
            CreateDateTime = DateTime.Now;
            Comment = null;

            //不管取消，还是保存，都跳转回交易记录的页面
            Messenger.Default.Send<bool>(true, "IsCancelAddNewRecord");
        }

        /// <summary>
        /// Requires SelcetAccount to be set, which Validate checks before DoSaveData reaches this
        /// call. The record names the selected account as its income account. The balance update
        /// then passes the positive amount for that account id, whereas RestoreExpendData passes
        /// the amount negated.
        /// </summary>
        public void RestoreIncomeData()
        {
            FinanceAccountingModel modelFA = new FinanceAccountingModel();

            modelFA.IncomeAccount = SelcetAccount.Key;
            modelFA.CategoryID = IncomeCategoryID;
            modelFA.Amount = Convert.ToDecimal(Amount);
            modelFA.CreateTime = CreateDateTime;
            modelFA.Desc = Comment;

            //保存账单
            addnewrecordDal.SaveFinancialAccounting(modelFA);
            //统计账本信息
            AccountModel modelAccount = new AccountModel();
            modelAccount.Id = SelcetAccount.Key;
            modelAccount.AccountBalance = Convert.ToDecimal(Amount);
            addnewrecordDal.SetAccountBalance(modelAccount);
        }

        public void RestoreExpendData()
        {
            FinanceAccountingModel modelFA = new FinanceAccountingModel();

            modelFA.ExpenditureAccount = SelcetAccount.Key;
            modelFA.CategoryID = ExpendCategoryID;
            modelFA.Amount = Convert.ToDecimal(Amount);
            modelFA.CreateTime = CreateDateTime;
            modelFA.Desc = Comment;

            //保存账单
            addnewrecordDal.SaveFinancialAccounting(modelFA);
            //统计账本信息
            AccountModel modelAccount = new AccountModel();
            modelAccount.Id = SelcetAccount.Key;
            modelAccount.AccountBalance = (-1) * (Convert.ToDecimal(Amount));
            addnewrecordDal.SetAccountBalance(modelAccount);
        }

        /// <summary>
        /// A transfer is saved as one record carrying both accounts and CategoryTransID, followed
        /// by two balance updates. For example, with Amount "25.5" the income-side account gets
        /// 25.5 and the expense-side account gets -25.5.
        /// </summary>
        public void RestoreTransData()
        {
            FinanceAccountingModel modelFA = new FinanceAccountingModel();

            modelFA.CategoryID = CategoryTransID;
            modelFA.IncomeAccount = SelcetIncomeAccount.Key;
            modelFA.ExpenditureAccount = SelcetExpensAccount.Key;
            modelFA.Amount = Convert.ToDecimal(Amount);
            modelFA.CreateTime = CreateDateTime;
            modelFA.Desc = Comment;

            addnewrecordDal.SaveFinancialAccounting(modelFA);

            AccountModel modelAccountIncome = new AccountModel();
            modelAccountIncome.Id = SelcetIncomeAccount.Key;
            modelAccountIncome.AccountBalance = Convert.ToDecimal(Amount);
            addnewrecordDal.SetAccountBalance(modelAccountIncome);

            AccountModel modelAccountExpen = new AccountModel();
            modelAccountExpen.Id = SelcetExpensAccount.Key;
            modelAccountExpen.AccountBalance = (-1) * (Convert.ToDecimal(Amount));
            addnewrecordDal.SetAccountBalance(modelAccountExpen);
        }
        #endregion


        /// <summary>
        /// 验证输入
        /// </summary>
        /// <returns></returns>
        public bool Validate()
        {
            // The amount must be a positive number with at least one non-zero digit, and if it
            // contains a dot there must be digits on both sides. So "12", "007", "0.5" and "3.0"
            // pass, while "0.00", "3.", ".5" and "-5" fail. The result is computed first but only
            // checked after the account and category checks.
            CanSave = RegexValidate(@"^(([0-9]+\.[0-9]*[1-9][0-9]*)|([0-9]*[1-9][0-9]*\.[0-9]+)|([0-9]*[1-9][0-9]*))$", Amount);
            // Income and expense records need one account plus the category that matches Flag.
            // Transfers need both accounts instead and have no category check. Each failed check
            // shows its localized tip and returns false immediately.
            if (Flag != 3)
            {
                if (SelcetAccount == null)
                {
                    MessageBox.Show(I18N.Newrecord_Tips_ChooseAccount);
                    return false;
                }
                else if ((Flag == (int)OperateKind.Income ? IncomeCategoryID : ExpendCategoryID) == 0)
                {
                    MessageBox.Show(I18N.Newrecord_Tips_ChooseCategory);
                    return false;
                }
                else if (!CanSave)
                {
                    MessageBox.Show(I18N.Newrecord_Tips_Number);
                    return false;
                }
                else
                    return true;
            }
            else
            {
                if (SelcetIncomeAccount == null)
                {
                    MessageBox.Show(I18N.Newrecord_Tips_ChooseTransInAccount);
                    return false;
                }
                else if(SelcetExpensAccount == null)
                {
                    MessageBox.Show(I18N.Newrecord_Tips_ChooseTransOutAccount);
                    return false;
                }
                else if (!CanSave)
                {
                    MessageBox.Show(I18N.Newrecord_Tips_Number);
                    return false;
                }
                else
                    return true;
            }
        }

        private bool RegexValidate(string regexString, string validateString)
        {
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(regexString);
            // Surrounding spaces are ignored. A null string would throw here, so Amount must not
            // be null when Validate runs.
            return regex.IsMatch(validateString.Trim());
        }

        #region Notify callback
        public void AddAccount(object result)
        {
            if (result != null)
            {
                
                // A non-null result must be a List<KeyValueModel>. The collection is refilled in
                // place, so bound controls keep the same instance.
                List<KeyValueModel> accounts = (List<KeyValueModel>)result;
                Accounts.Clear();
                foreach (KeyValueModel account in accounts)
                {
                    Accounts.Add(account);
                    //设置默认账户
                    if(account.IsDefault)
                    {
                        // Every account marked as default becomes the selection for all three
                        // pickers, so with several defaults the last one wins. With no default,
                        // the earlier selections remain.
                        SelcetAccount = account;
                        SelcetIncomeAccount = account;
                        SelcetExpensAccount = account;
                    }
                }
             }
        }
        public void GetCategoryTypeByIdCallback(object result)
        {
            // The result must be a non-null KeyValueModel; its Key becomes the category that
            // transfers use.
            KeyValueModel category = (KeyValueModel)result;
            CategoryTransID = category.Key;
        }
        #endregion

        #region Implements IObserver
        public void Notify(string callbackType, object result)
        {
            // Each known result is wrapped in an Action and sent under "token_uidispatcher", so
            // the listener registered for that token runs the update rather than this call.
            // Unknown callback types are ignored.
            switch (callbackType)
            {
                case "GetAccount":
                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<Action>(() => { AddAccount(result); }, "token_uidispatcher");
                    break;
                case "GetCategoryTypeById":
                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<Action>(() => { GetCategoryTypeByIdCallback(result); }, "token_uidispatcher");
                    break;
            }
        }
        #endregion
    }
}
