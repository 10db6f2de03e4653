/*
 * Backs the page that edits one existing turnover record, which may be income, expense or a
 * transfer between accounts. InitData copies a PerTurnoverDetails record and the category list
 * into bindable properties and picks the matching accounts from TurnoverVM's account list.
 * UpdateBase, reached through the WriteDatebase command, builds a FinanceAccountingModel and one
 * or two AccountModel balance entries and hands them to AddNewRecordDAL. The DAL reports back
 * through Notify, and once the record save and every balance callback have arrived, TurnoverVM
 * reloads its query data and the go-back message is sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight.Command;
using MiniJi.Models;
using GalaSoft.MvvmLight.Messaging;
using MiniJi.DAL;
using MiniJi.DataBase;
using MiniJi.Common.AsynDataObservable;
using MiniJi.Resources.Localization;
using MiniJi.Models.SettingModel;

namespace MiniJi.ViewModels.TurnoverFloder
{
    public class TurnoverDetailVM : ViewModelBase, IObserver
    {
        private bool _incomeRadioCheckStatus;
        private bool _expendRadioCheckStatus;
        private bool _transRadioCheckStatus;

        private ObservableCollection<KeyValueModel> _detailSource;
        private KeyValueModel _incomedetail;
        private KeyValueModel _expensedetail;
        private string _keyWord;
        private KeyValueModel _detailBinding;
        private ICommand _writeDatebase;

        /// <summary>
        /// Completion state for one save: Notify sets the flag and counts the balance callbacks,
        /// and resets them to false and 0 once all expected callbacks have arrived.
        /// </summary>
        private bool bSaveFinancial = false;
        private int iSetAccount = 0;


        public bool bTransAccountDisable { get; set; }
        public PerTurnoverDetails Detail { get; set; }
       

        AddNewRecordDAL AddNewRecordMethod = new AddNewRecordDAL();
        /// <summary>
        /// Registers this instance with the DAL as an IObserver so that the DAL's callbacks can
        /// reach Notify.
        /// </summary>
        public TurnoverDetailVM()
        {
            AddNewRecordMethod.Register(this);
        }

        public Boolean IncomeRadioCheckStatus
        {
            get { return _incomeRadioCheckStatus; }
            set
            {
                _incomeRadioCheckStatus = value;
                RaisePropertyChanged("IncomeRadioCheckStatus");
            }
        }
        public Boolean ExpendRadioCheckStatus
        {
            get { return _expendRadioCheckStatus; }
            set
            {
                _expendRadioCheckStatus = value;
                RaisePropertyChanged("ExpendRadioCheckStatus");
            }
        }
        public Boolean TransRadioCheckStatus
        {
            get { return _transRadioCheckStatus; }
            set
            {
                _transRadioCheckStatus = value;
                RaisePropertyChanged("TransRadioCheckStatus");
            }
        }

        /// <summary>
        /// Preconditions: list must hold exactly one entry of Type 3, whose key becomes CategoryId
        /// for transfers, and for income or expense an entry whose key equals the record's
        /// ParentID. The account list must contain each account the record names exactly once,
        /// because Single throws on zero or several matches and First throws on none.
        /// </summary>
        public void InitData(PerTurnoverDetails param, List<KeyValueModel> list)
        {
            var cateModel = list.Where(n => n.Type == 3).Single();
            CategoryId = cateModel.Key;
            Detail = param;
            // The account list is rebuilt on every call, so editing several records in turn does
            // not pile up duplicate accounts.
            DetailSource.Clear();

            //添加账户名称
            foreach (KeyValueModel item in ViewModelLocator.Instance.TurnoverVM.AllAccountItems)
            {
                DetailSource.Add(item);
            }



            if ((int)EnumKindOfCategory.Income == Detail.Type)
            {
                TitleText = I18N.Turnover_EditIncome;
                IncomeRadioCheckStatus = true;
                ExpendRadioCheckStatus = false;
                TransRadioCheckStatus = false;
                DetailBinding = DetailSource.Where(d => d.Key == Detail.IncomeUID).Single();

                // The category label joins the parent category's name to the record's description;
                // for example, a parent named Salary and a description Bonus show as
                // Salary->Bonus.
                IncomeCategory = list.Where(n => n.Key == Detail.ParentID).First().Value + "->" + Detail.DetailsDescription;
                IncomeCategoryID = Detail.TypeId;   
            }
            else if ((int)EnumKindOfCategory.Expend == Detail.Type)
            {
                TitleText = I18N.Turnover_EditExpense;
                IncomeRadioCheckStatus = false;
                ExpendRadioCheckStatus = true;
                TransRadioCheckStatus = false;
                DetailBinding = DetailSource.Where(d => d.Key == Detail.ExpendUID).Single();

                ExpenseCategory = list.Where(n => n.Key == Detail.ParentID).First().Value + "->" + Detail.DetailsDescription;
                ExpenseCategoryID = Detail.TypeId;   
            }
            else
            {
                // Any Type other than income or expense is treated as a transfer: DetailBinding is
                // set to the expense account, and IncomeDetail and ExpenseDetail hold the two
                // sides.
                DetailBinding = DetailSource.Where(d => d.Key == Detail.ExpendUID).Single();
                TitleText = I18N.Turnover_Transfer;
                IncomeRadioCheckStatus = false;
                ExpendRadioCheckStatus = false;
                TransRadioCheckStatus = true;
                bTransAccountDisable = false;
                IncomeDetail = DetailSource.Where(d => d.Key == Detail.IncomeUID).Single();
                ExpenseDetail = DetailSource.Where(d => d.Key == Detail.ExpendUID).Single();
            }

            // Amount is held as a string for editing; UpdateBase turns it back into a decimal with
            // Convert.ToDecimal.
            Amount = Detail.DetailsAmount.ToString();
            CreateDateTime = Detail.DetailsDataTime;
            KeyWord = Detail.Comments;
        }

        /// <summary>
        /// Source of account data
        /// </summary>
        public ObservableCollection<KeyValueModel> DetailSource
        {
            get
            {
                if (_detailSource == null)
                    _detailSource = new ObservableCollection<KeyValueModel>();
                return _detailSource;
            }
        }

        public KeyValueModel IncomeDetail
        {
            get { return _incomedetail; }
            set
            {
                _incomedetail = value;
                RaisePropertyChanged("IncomeDetail");
            }
        }

        public KeyValueModel ExpenseDetail
        {
            get { return _expensedetail; }
            set
            {
                _expensedetail = value;
                RaisePropertyChanged("ExpenseDetail");
            }
        }

        /// <summary>
        /// Title Text
        /// </summary>
        public String TitleText { get; set; }

        /// <summary>
        /// Amount
        /// </summary>
        public String Amount { get; set; }

        /// <summary>
        /// Income Category String
        /// </summary>
        public String IncomeCategory { get; set; }

        /// <summary>
        /// Income Category ID
        /// </summary>
        public int IncomeCategoryID { get; set; }

        /// <summary>
        /// Expend Category String
        /// </summary>
        public String ExpenseCategory { get; set; }

        /// <summary>
        /// Expend Category ID
        /// </summary>
        public int ExpenseCategoryID { get; set; }

        /// <summary>
        /// Date time for this record
        /// </summary>
        public DateTime CreateDateTime { get; set; }

        /// <summary>
        /// Key word
        /// </summary>
        public string KeyWord
        {
            get { return _keyWord; }
            set { _keyWord = value; }
        }

        public KeyValueModel DetailBinding
        {
            get { return _detailBinding; }
            set
            {
                // A null selection is ignored, so the account chosen earlier stays in place.
                if (value != null)
                {
                    _detailBinding = value;
                    RaisePropertyChanged("DetailBinding");
                }
            }
        }

        public ICommand WriteDatebase
        {
            get
            {
                // The command is created on first read and cached, so every later read returns the
                // same instance.
                if (_writeDatebase == null)
                    _writeDatebase = new RelayCommand(UpdateBase);
                return _writeDatebase;
            }
        }

        /// <summary>
        /// Works in two stages: first the record is rewritten under its own DetailsID, then the
        /// account balance entries are sent, and Notify waits for callbacks from both stages. A
        /// non-numeric Amount makes Convert.ToDecimal throw before anything is sent.
        /// </summary>
        public void UpdateBase()
        {
            FinanceAccountingModel financeModel = new FinanceAccountingModel();
            financeModel.Amount = Convert.ToDecimal(Amount);
            financeModel.CreateTime = CreateDateTime;
            financeModel.Desc = KeyWord;
            if ((int)EnumKindOfCategory.Income == Detail.Type)
            {
                financeModel.IncomeAccount = DetailBinding.Key;
                financeModel.CategoryID = IncomeCategoryID;
            }
            else if ((int)EnumKindOfCategory.Expend == Detail.Type)
            {
                financeModel.ExpenditureAccount = DetailBinding.Key;
                financeModel.CategoryID = ExpenseCategoryID;
            }
            else
            {
                // For a transfer both account keys are set, and the category is the transfer
                // category that InitData found.
                financeModel.IncomeAccount = IncomeDetail.Key;
                financeModel.ExpenditureAccount = ExpenseDetail.Key;
                financeModel.CategoryID = CategoryId;
            }
            financeModel.Id = Detail.DetailsID;
            AddNewRecordMethod.ModifyFinancialAccounting(financeModel);

            AccountModel accountModel = new AccountModel();
            if ((int)EnumKindOfCategory.Income == Detail.Type)
            {
                accountModel.Id = DetailBinding.Key;
                // The income account gets the amount as a positive AccountBalance and the expense
                // account gets it as a negative one; for example an Amount of "50" gives 50 for
                // income and -50 for expense.
                accountModel.AccountBalance = Convert.ToDecimal(Amount);
                AddNewRecordMethod.SetAccountBalance(accountModel);
            }
            else if ((int)EnumKindOfCategory.Expend == Detail.Type)
            {
                accountModel.Id = DetailBinding.Key;
                accountModel.AccountBalance = -Convert.ToDecimal(Amount);
                AddNewRecordMethod.SetAccountBalance(accountModel);
            }
            else
            {
                // A transfer makes two SetAccountBalance calls with the same AccountModel object:
                // first the income account with +amount, then the expense account with -amount.
                accountModel.Id = IncomeDetail.Key;
                accountModel.AccountBalance = Convert.ToDecimal(Amount);
                AddNewRecordMethod.SetAccountBalance(accountModel);

                accountModel.Id = ExpenseDetail.Key;
                accountModel.AccountBalance = -Convert.ToDecimal(Amount);
                AddNewRecordMethod.SetAccountBalance(accountModel);
            }
        }
        public int CategoryId { get; set; }

        /// <summary>
        /// Callbacks may arrive in any order, because the completion test runs after each one. For
        /// a transfer, ModifyFinancialAccounting sets the flag and two SetAccountBalance callbacks
        /// bring the counter to 2. On the last of the three callbacks the state resets, TurnoverVM
        /// reloads its query data, and false is sent on "token_goback". Other callback names change
        /// nothing but still rerun the test.
        /// </summary>
        public void Notify(string callbackType, object result)
        {
            switch (callbackType)
            {
                case "ModifyFinancialAccounting":
                    {
                        bSaveFinancial = true;
                    } break;
                case "SetAccountBalance":
                    {
                        iSetAccount++;
                    } break;
            }
            //转账修改两个账户的余额，两次回调后才算完成
            if (bSaveFinancial && iSetAccount == (3 == Detail.Type ? 2 : 1))
            {
                bSaveFinancial = false;
                iSetAccount = 0;
                ViewModelLocator.Instance.TurnoverVM.ResetQueryData();

                Messenger.Default.Send(false, "token_goback");
            }
        }
    }
}
