/*
 * Reads accounts and categories for the record page and writes records and account balances. Every
 * public method returns at once: it starts a new thread that passes one of the operation keys
 * below, with the matching private method, to the base class's ReadFromDataBase or
 * WriteInDatabase, so no result comes back through the call itself. Each private method opens and
 * disposes its own DBContext. Editing a record takes two calls: ModifyFinancialAccounting undoes
 * the old amount and a separate SetAccountBalance applies the new one, and since each runs on its
 * own thread, this class does not order them against each other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using MiniJi.Common.AsynDataObservable;
using MiniJi.DataBase;
using MiniJi.DataBase.DBContext;
using MiniJi.Models;
using MiniJi.Models.SettingModel;

namespace MiniJi.DAL
{
    /// <summary>
    /// 记账（新纪录、修改纪录）数据对象
    /// </summary>
    public class AddNewRecordDAL : DataBaseOperater
    {
        #region 操作标识
        /// <summary>
        /// Each key names one operation when it is handed to ReadFromDataBase or WriteInDatabase;
        /// each public method below uses a different key.
        /// </summary>
        public const string GetAccountString = "GetAccount";
        public const string GetCategoryTypeString = "GetCategoryType";
        public const string GetCategoryTypeByIdString = "GetCategoryTypeById";
        public const string SaveFinancialAccountingString = "SaveFinancialAccounting";
        public const string ModifyFinancialAccountingString = "ModifyFinancialAccounting";
        public const string SetAccountBalanceString = "SetAccountBalance";
        #endregion

        #region 账户
        /// <summary>
        /// 获取所有账户
        /// </summary>
        public void GetAccount()
        {
            Thread thread = new Thread(() =>
            {
                ReadFromDataBase<List<KeyValueModel>>(GetAccountString, GetAccountFromDB);
            });
            thread.Start();
        }

        private List<KeyValueModel> GetAccountFromDB()
        {
            using (var db = new DBContext())
            {
                // Every account becomes one entry, with Key the account Id, Value its name and
                // IsDefault copied; no order is imposed, so entries come in whatever order the
                // table returns.
                return (from a in db.AccountModels
                        select new KeyValueModel()
                        {
                            Key = a.Id,
                            Value = a.Name,
                            IsDefault = a.IsDefault
                        }).ToList();
            }
        }

        /// <summary>
        /// 修改账户余额：在原余额上加上模型的AccountBalance（支出为负数）
        /// </summary>
        public void SetAccountBalance(AccountModel model)
        {
            //调用者可能连续复用同一个模型，此处先取值
            AccountModel change = new AccountModel() { Id = model.Id, AccountBalance = model.AccountBalance };
            Thread thread = new Thread(() =>
            {
                WriteInDatabase<AccountModel>(SetAccountBalanceString, SetAccountBalanceInDB, change);
            });
            thread.Start();
        }

        private void SetAccountBalanceInDB(AccountModel change)
        {
            using (var db = new DBContext())
            {
                AccountModel account = db.AccountModels.Where(a => a.Id == change.Id).FirstOrDefault();
                if (account != null)
                {
                    // The change is added, not assigned: a balance of 100 with a change of -25.50
                    // becomes 74.50. An Id that matches no account writes nothing and raises no
                    // error.
                    account.AccountBalance += change.AccountBalance;
                    db.SubmitChanges();
                }
            }
        }
        #endregion

        #region 分类
        /// <summary>
        /// 获取一级分类及其二级分类
        /// </summary>
        public void GetCategoryType()
        {
            Thread thread = new Thread(() =>
            {
                ReadFromDataBase<List<KeyValueModel>>(GetCategoryTypeString, GetCategoryTypeFromDB);
            });
            thread.Start();
        }

        private List<KeyValueModel> GetCategoryTypeFromDB()
        {
            using (var db = new DBContext())
            {
                // All categories are loaded once, so the parent list and every child list are
                // built in memory instead of by one query per parent.
                List<CategoryModel> all = db.CategoryModels.ToList();
                //预算总金额(Classification 0)不是分类
                return (from c in all
                        where c.Classification == (int)CategoryClass.FirstClassMenu
                        select new KeyValueModel()
                        {
                            // A child is any category with Classification 2 whose ParentCategoryID
                            // equals this entry's Id: first-level category 5 with sub-categories
                            // 12 and 13 (parent 5) gets both in ChildrenList, while a
                            // Classification 2 category whose parent is not first-level appears in
                            // no list.
                            Key = c.Id,
                            Value = c.Name,
                            Level = c.Classification,
                            Type = c.Type,
                            ImageUrl = c.ImageUrl,
                            IsDefault = c.IsDefault,
                            ChildrenList = (from s in all
                                            where s.Classification == 2 && s.ParentCategoryID == c.Id
                                            select new KeyValueModel()
                                            {
                                                Key = s.Id,
                                                Value = s.Name,
                                                Level = s.Classification,
                                                Type = s.Type,
                                                ParentID = s.ParentCategoryID,
                                                ImageUrl = s.ImageUrl,
                                                IsDefault = s.IsDefault
                                            }).ToList()
                        }).ToList();
            }
        }

        /// <summary>
        /// 按类型（1-收入，2-支出，3-转账）获取一级分类
        /// </summary>
        public void GetCategoryTypeById(int type)
        {
            Thread thread = new Thread(() =>
            {
                ReadFromDataBase<int, KeyValueModel>(GetCategoryTypeByIdString, GetCategoryTypeByIdFromDB, type);
            });
            thread.Start();
        }

        private KeyValueModel GetCategoryTypeByIdFromDB(int type)
        {
            // Matches on Type: it rebuilds the whole first-level list, children included, and
            // returns the first entry of that Type in load order, or null when none has it.
            return GetCategoryTypeFromDB().FirstOrDefault(c => c.Type == type);
        }
        #endregion

        #region 账目
        /// <summary>
        /// 保存一条账目
        /// </summary>
        public void SaveFinancialAccounting(FinanceAccountingModel model)
        {
            Thread thread = new Thread(() =>
            {
                // The model itself goes to the thread, not a copy as in SetAccountBalance, so
                // changes the caller makes before the insert runs end up in the saved row.
                WriteInDatabase<FinanceAccountingModel>(SaveFinancialAccountingString, SaveFinancialAccountingInDB, model);
            });
            thread.Start();
        }

        private void SaveFinancialAccountingInDB(FinanceAccountingModel model)
        {
            using (var db = new DBContext())
            {
                db.FinanceAccountingModels.InsertOnSubmit(model);
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// 修改一条账目：先从原账户中撤销原账目的金额，调用者再按新金额修改账户余额
        /// </summary>
        public void ModifyFinancialAccounting(FinanceAccountingModel model)
        {
            Thread thread = new Thread(() =>
            {
                WriteInDatabase<FinanceAccountingModel>(ModifyFinancialAccountingString, ModifyFinancialAccountingInDB, model);
            });
            thread.Start();
        }

        private void ModifyFinancialAccountingInDB(FinanceAccountingModel model)
        {
            using (var db = new DBContext())
            {
                FinanceAccountingModel record = db.FinanceAccountingModels.Where(f => f.Id == model.Id).FirstOrDefault();
                // An Id that matches no record leaves both the balances and the record untouched.
                if (record == null)
                {
                    return;
                }
                //撤销原账目对账户余额的影响
                foreach (AccountModel account in db.AccountModels.Where(a => a.Id == record.IncomeAccount || a.Id == record.ExpenditureAccount))
                {
                    // Both checks run on each account, so a record whose income and expenditure
                    // account are the same gets -Amount and +Amount, netting to zero. Example: an
                    // old Amount of 30 with ExpenditureAccount 2 raises account 2 from 70 back to
                    // 100.
                    if (account.Id == record.IncomeAccount)
                    {
                        account.AccountBalance -= record.Amount;
                    }
                    if (account.Id == record.ExpenditureAccount)
                    {
                        account.AccountBalance += record.Amount;
                    }
                }
                // The reversal above must read Amount before it is overwritten here, or the new
                // amount would be reversed instead. Only these six fields are copied, and the new
                // amount is not applied to any balance in this method.
                record.IncomeAccount = model.IncomeAccount;
                record.ExpenditureAccount = model.ExpenditureAccount;
                record.CategoryID = model.CategoryID;
                record.Amount = model.Amount;
                record.Desc = model.Desc;
                record.CreateTime = model.CreateTime;
                // One SubmitChanges saves the reversals and the edited record together.
                db.SubmitChanges();
            }
        }
        #endregion
    }
}
