/*
 * Edits an existing income or expense entry taken from a report and saves the changes back.
 * InitData copies a ReportingModel and the report screen's account list into bindable properties.
 * The WriteDatebase command then runs UpdateBase, which writes the changed record and an account
 * balance change through AddNewRecordDAL. The DAL reports back through Notify, and once both
 * writes have answered, the report screen is refreshed. InitData must run before UpdateBase,
 * because UpdateBase reads Detail and DetailBinding, which only InitData sets.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using MiniJi.DAL;
using MiniJi.DataBase;
using MiniJi.Models;
using MiniJi.Common.AsynDataObservable;
using MiniJi.Models.ReportModel;
using System.Windows;
using MiniJi.Models.SettingModel;

namespace MiniJi.ViewModels.ReportsViewModel
{
    /// <summary>
    /// Implements IObserver so the DAL can call Notify when its asynchronous writes finish.
    /// </summary>
    public class ReportEditViewModel : ViewModelBase, IObserver
    {
        public ReportingModel Detail { get; set; }
        ///<summary>
        /// 收入按钮选中状态
        /// </summary>
        private bool _incomeRadioCheckStatus;

        ///<summary>
        /// 支出按钮选中状态
        /// </summary>
        private bool _expendRadioCheckStatus;

        ///<summary>
        /// 转账按钮选中状态
        /// </summary>
        private bool _transRadioCheckStatus;


        ///<summary>
        /// 账户
        /// </summary>
        private ObservableCollection<AccountMessage> _accounts;

        ///<summary>
        /// 金额
        /// </summary>
        private string _amount;

        private AccountMessage _detailBinding;

        /// <summary>
        /// One DAL instance per view model; both writes in UpdateBase go through it, so its
        /// callbacks all reach this object's Notify.
        /// </summary>
        private MiniJi.DAL.AddNewRecordDAL AddNewRecordMethod = new DAL.AddNewRecordDAL();

        public ReportEditViewModel()
        {
            // Registering in the constructor means every DAL call made later by this instance
            // reports back to Notify.
            AddNewRecordMethod.Register(this);
        }

        ///<summary>
        /// 收入选项
        /// </summary>
        public bool IncomeRadioCheckStatus
        {
            get { return _incomeRadioCheckStatus; }
            set
            {
                _incomeRadioCheckStatus = value;
                RaisePropertyChanged("IncomeRadioCheckStatus");
            }
        }

        ///<summary>
        /// 支出选项
        /// </summary>
        public bool ExpendRadioCheckStatus
        {
            get { return _expendRadioCheckStatus; }
            set
            {
                _expendRadioCheckStatus = value;
                RaisePropertyChanged("ExpendRadioCheckStatus");
            }
        }

        /// <summary>
        /// 转账选项
        /// </summary>
        public bool TransRadioCheckStatus
        {
            get { return _transRadioCheckStatus; }
            set
            {
                _transRadioCheckStatus = value;
                RaisePropertyChanged("TransRadioCheckStatus");
            }
        }


        public ObservableCollection<AccountMessage> Accounts
        {
            get
            {
                if (_accounts == null)
                {
                    _accounts = new ObservableCollection<AccountMessage>();
                }

                return _accounts;
            }
        }

        /// <summary>
        /// Fills the edit form from a report row. Only the Income and Expend kinds set the radio
        /// buttons, account and category; for any other Type those properties keep their previous
        /// values.
        /// </summary>
        public void InitData(ReportingModel param)
        {
            Detail = param;
            this.Accounts.Clear();
            // Copies the report screen's accounts so the account picker offers the same choices as
            // the report.
            foreach (AccountMessage item in ViewModelLocator.Instance.ReportFormsVM.Accounts)
            {
                this.Accounts.Add(item);
            }
            if (Detail.Type == (int)EnumKindOfCategory.Income)//收入
            {
                TitleText = "编辑收入";
                IncomeRadioCheckStatus = true;
                ExpendRadioCheckStatus = false;
                TransRadioCheckStatus = false;
                // Single throws if no account, or more than one account, has the record's
                // AccountID, so the account must be present in ReportFormsVM.Accounts.
                DetailBinding = Accounts.Where(item => item.ID == Detail.AccountID).Single();
                // The category is shown as parent and child joined by an arrow; for parent "A" and
                // child "B" the text is "A->B". The separate ID is what gets saved.
                IncomeCategory = Detail.ParentCategoryName + "->" + Detail.CategoryName;
                IncomeCategoryID = Detail.CategoryId;
            }
            else if (Detail.Type == (int)EnumKindOfCategory.Expend)//支出
            {
                TitleText = "编辑支出";

                IncomeRadioCheckStatus = false;
                ExpendRadioCheckStatus = true;
                TransRadioCheckStatus = false;
                DetailBinding = Accounts.Where(item => item.ID == Detail.AccountID).Single();
                ExpenseCategory = Detail.ParentCategoryName + "->" + Detail.CategoryName;
                ExpenseCategoryID = Detail.CategoryId;
            }
            // Formats the stored amount with two decimals after converting it to double; for
            // example, 12.5 becomes "12.50".
            Amount = string.Format("{0:F2}", (double)Detail.Amount);

            CreateDateTime = Detail.CreateDate;
            // An empty description shows the placeholder text instead. A null description is not
            // equal to "", so it passes through as null.
            if (Detail.Desc == "")
            {
                KeyWord = "编辑备注";
            }
            else
            {
                KeyWord = Detail.Desc;
            }
        }


        ///<summary>
        /// 标题文字
        /// </summary>
        public string TitleText { get; set; }

        ///<summary>
        /// 金额
        /// </summary>
        public string Amount
        {
            get { return _amount; }
            set { _amount = value; }
        }
        ///<summary>
        /// 收入类别
        /// </summary>
        public string IncomeCategory { get; set; }
        ///<summary>
        /// 收入类别ID
        /// </summary>
        public int IncomeCategoryID { get; set; }
        ///<summary>
        /// 支出类别
        /// </summary>
        public string ExpenseCategory { get; set; }
        ///<summary>
        /// 支出类别ID
        /// </summary>
        public int ExpenseCategoryID { get; set; }
        /// <summary>
        /// 日期
        /// </summary>
        public DateTime CreateDateTime { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string KeyWord { get; set; }

        public AccountMessage DetailBinding
        {
            get { return _detailBinding; }
            set
            {
                _detailBinding = value;
                RaisePropertyChanged("DetailBinding");
            }
        }

        private ICommand _writeDatebase;
        public ICommand WriteDatebase
        {
            get
            {
                return _writeDatebase ?? (_writeDatebase = new RelayCommand(UpdateBase));
            }
        }
        
        /// <summary>
        /// Builds the updated record from the form fields. Convert.ToDecimal throws a
        /// FormatException if Amount is not numeric text, and this happens after the progress bar
        /// message has already been sent.
        /// </summary>
        public void UpdateBase()
        {
            // Asks listeners on this token to show the progress bar while the writes run.
            Messenger.Default.Send(true, "token_progressbar");//希望开启进度条
            //存数据库
            FinanceAccountingModel finance = new FinanceAccountingModel();
            finance.Amount = Convert.ToDecimal(Amount);
            finance.CreateTime = CreateDateTime;
            // If the placeholder is still showing, the original description is kept, so the
            // placeholder text is never stored.
            finance.Desc = KeyWord == "编辑备注" ? Detail.Desc : KeyWord;
            if (Detail.Type == (int)EnumKindOfCategory.Income)
            {
                finance.IncomeAccount = DetailBinding.ID;
                finance.CategoryID = IncomeCategoryID;
            }
            else if (Detail.Type == (int)EnumKindOfCategory.Expend)
            {
                finance.ExpenditureAccount = DetailBinding.ID;
                finance.CategoryID = ExpenseCategoryID;
            }
            // FinancialAccountingID from the report row identifies which stored record gets
            // modified.
            finance.Id = Detail.FinancialAccountingID;
            AddNewRecordMethod.ModifyFinancialAccounting(finance);      //编辑财务账目

            AccountModel account = new AccountModel();
            // The balance change is sent as the entered amount: positive for income and negated
            // for expense. For example, an expense of "30.00" sends -30. For any other Type no
            // balance call is made, so Notify never sees SetAccountBalance.
            if (Detail.Type == (int)EnumKindOfCategory.Income)
            {
                account.Id = DetailBinding.ID;
                account.AccountBalance = Convert.ToDecimal(Amount);
                AddNewRecordMethod.SetAccountBalance(account);
            }
            else if (Detail.Type == (int)EnumKindOfCategory.Expend)
            {
                account.Id = DetailBinding.ID;
                account.AccountBalance = (0 - Convert.ToDecimal(Amount));
                AddNewRecordMethod.SetAccountBalance(account);
            }
        }

        /// <summary>
        /// These flags record which of the two DAL callbacks has arrived; the refresh waits for
        /// both, in either order.
        /// </summary>
        private bool bSaveFinancial = false;
        private bool bSetAccount = false;
        /// <summary>
        /// Handles DAL callbacks. Unknown callback types change no flag but still trigger the
        /// both-done check.
        /// </summary>
        public void Notify(string callbackType, object result)
        {
            switch (callbackType)
            {
                case "ModifyFinancialAccounting":
                    bSaveFinancial = true;
                    break;
                case "SetAccountBalance":
                    bSetAccount = true;
                    break;
            }
            if (bSaveFinancial && bSetAccount)
            {
                // Clearing the flags before posting the refresh means the next save starts from a
                // clean state.
                bSaveFinancial = false;
                bSetAccount = false;
                //在UI线程进行以下操作
                Messenger.Default.Send<Action>(() =>
                {
                    ViewModelLocator.Instance.ReportFormsVM.bIsEdited = true;
                    ViewModelLocator.Instance.ReportFormsVM.ResetData();
                }, "token_uidispatcher");
            }
        }
    }
}
