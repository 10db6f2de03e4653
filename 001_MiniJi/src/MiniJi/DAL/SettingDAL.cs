/*
 * Reads and writes category and account settings, counts finance records that use a given category
 * or account, and can wipe and rebuild the whole database. Most operations come in two forms: an
 * immediate method that opens its own DBContext, maps between the setting models and the stored
 * CategoryModel or AccountModel rows, and submits; and an Asyn wrapper that starts a new thread
 * and hands the immediate method, its argument and a string key to the base class's
 * WriteInDatabase or ReadFromDataBase helper. No context is kept between calls, since each method
 * creates and disposes its own. Category trees are built in memory by GenerTreeData from one flat
 * query result.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using MiniJi.Common;
using MiniJi.Common.AsynDataObservable;
using MiniJi.DataBase;
using MiniJi.DataBase.DBContext;
using MiniJi.Models.SettingModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;

namespace MiniJi.DAL
{
    public partial class SettingDAL : DataBaseOperater
    {
        #region 常量

        /// <summary>
        /// These constants are the keys passed to the base class's WriteInDatabase and
        /// ReadFromDataBase helpers. Each value equals its own name, and each Asyn method uses a
        /// different one, so changing a value changes the key that method hands over.
        /// </summary>
        public const string CInsertCategory = "CInsertCategory";
        public const string CInsertCategorys = "CInsertCategorys";
        public const string CUpdateCategory = "CUpdateCategory";
        public const string CUpdateCategorys = "CUpdateCategorys";
        public const string CDelCategory = "CDelCategory";
        public const string CDelCategorys = "CDelCategorys";
        public const string CCategoryByLevel = "CCategoryByLevel";
        public const string CCategoryByPID = "CCategoryByPID";
        public const string CCategory = "CCategory";

        public const string CInsertAccount = "CInsertAccount";
        public const string CInsertAccounts = "CInsertAccounts";
        public const string CUpdateAccount = "CUpdateAccount";
        public const string CUpdateAccounts = "CUpdateAccounts";
        public const string CDelAccount = "CDelAccount";
        public const string CDelAccounts = "CDelAccounts";
        public const string CAccountByID = "CAccountByID";
        public const string CAccount = "CAccount";

        /// <summary>
        /// Keys for the two usage counts that report whether finance records still reference a
        /// category or an account.
        /// </summary>
        public const string CFinanceAccountingCountByCategoryID = "CFinanceAccountingCountByCategoryID";
        public const string CFinanceAccountingCountByAccountID = "CFinanceAccountingCountByAccountID";
        #endregion

        #region 品类

        /// <summary>
        /// 异步添加分类
        /// </summary>
        /// <param name="item"></param>
        public void AsynInsertCategory(CategorySettingModel item)
        {
            // A new thread is created for every call and is never joined, so the method returns
            // before the insert runs. Two calls started back to back may finish in either order.
            Thread thread = new Thread(() =>
            {
                // The type argument is the single item type, so the InsertCategory method group
                // binds to the single-item overload, not the list overload.
                WriteInDatabase<CategorySettingModel>(CInsertCategory, InsertCategory, item);
            });

            thread.Start();
        }

        /// <summary>
        /// 异步添加分类
        /// </summary>
        /// <param name="items"></param>
        public void AsynInsertCategory(IList<CategorySettingModel> items)
        {
            Thread thread = new Thread(() =>
            {
                // With IList as the type argument, the list overload is chosen, and the whole list
                // is written through one context.
                WriteInDatabase<IList<CategorySettingModel>>(CInsertCategorys, InsertCategory, items);
            });

            thread.Start();
        }

        /// <summary>
        /// 立即添加分类
        /// </summary>
        /// <param name="item"></param>
        public void InsertCategory(CategorySettingModel item)
        {
            using (var dbCtx = new DBContext())
            {
                // Only the descriptive fields are copied. No Id is taken from the item, and
                // CreateTime is set to the current time, so item.CreateTime is ignored on insert
                // and the stored Id is not written back to item.
                var newCategory = new CategoryModel()
                {
                    Name = item.CateName,
                    Type = item.Type,
                    ParentCategoryID = item.ParentCategoryID,
                    Classification = item.Classification,
                    ImageUrl = item.ImageUrl,
                    BudgetAmount = item.BudgetAmount,
                    BudgetTime = item.BudgetTime,
                    Desc = item.Desc,
                    IsDefault = item.IsDefault,
                    CreateTime = DateTime.Now,
                };

                // InsertOnSubmit only stages the row; nothing reaches the database until
                // SubmitChanges on the next line.
                dbCtx.CategoryModels.InsertOnSubmit(newCategory);
                dbCtx.SubmitChanges();
            }
        }

        /// <summary>
        /// 立即添加分类
        /// </summary>
        /// <param name="items"></param>
        public void InsertCategory(IList<CategorySettingModel> items)
        {
            using (var dbCtx = new DBContext())
            {
                // Every item is staged on the same context and sent by the single SubmitChanges
                // after the loop. An empty list stages nothing, so that call submits no rows.
                foreach (var item in items)
                {
                    // DateTime.Now is read once per item, so items inserted in one batch can get
                    // slightly different CreateTime values.
                    var newCategory = new CategoryModel()
                    {
                        Name = item.CateName,
                        Type = item.Type,
                        ParentCategoryID = item.ParentCategoryID,
                        Classification = item.Classification,
                        ImageUrl = item.ImageUrl,
                        BudgetAmount = item.BudgetAmount,
                        BudgetTime = item.BudgetTime,
                        Desc = item.Desc,
                        IsDefault = item.IsDefault,
                        CreateTime = DateTime.Now,
                    };

                    dbCtx.CategoryModels.InsertOnSubmit(newCategory);
                }

                dbCtx.SubmitChanges();
            }
        }

        /// <summary>
        /// 异步更新分类
        /// </summary>
        /// <param name="item"></param>
        public void AsynUpdateCategory(CategorySettingModel item)
        {
            // Same threading pattern as the inserts: a fresh unjoined thread, with the single-item
            // UpdateCategory chosen through the type argument.
            Thread thread = new Thread(() =>
            {
                WriteInDatabase<CategorySettingModel>(CUpdateCategory, UpdateCategory, item);
            });

            thread.Start();
        }

        /// <summary>
        /// 异步更新分类
        /// </summary>
        /// <param name="items"></param>
        public void AsynUpdateCategory(IList<CategorySettingModel> items)
        {
            Thread thread = new Thread(() =>
            {
                WriteInDatabase<IList<CategorySettingModel>>(CUpdateCategorys, UpdateCategory, items);
            });

            thread.Start();
        }

        /// <summary>
        /// 立即更新分类
        /// </summary>
        /// <param name="item"></param>
        public void UpdateCategory(CategorySettingModel item)
        {
            using (var dbCtx = new DBContext())
            {
                // The row is fetched by Id and is tracked by this context, so the property
                // assignments below become an UPDATE when SubmitChanges runs.
                var category = (from p in dbCtx.CategoryModels
                               where p.Id == item.Id
                               select p).FirstOrDefault();

                category.Name = item.CateName;
                category.Type = item.Type;
                category.ParentCategoryID = item.ParentCategoryID;
                category.Classification = item.Classification;
                category.ImageUrl = item.ImageUrl;
                category.BudgetAmount = item.BudgetAmount;
                category.BudgetTime = item.BudgetTime;
                category.Desc = item.Desc;
                category.IsDefault = item.IsDefault;
                // Unlike insert, CreateTime is copied from the item, so the caller's value
                // replaces the stored creation time.
                category.CreateTime = item.CreateTime;

                dbCtx.SubmitChanges();
            }
        }

        /// <summary>
        /// 立即更新分类
        /// </summary>
        /// <param name="items"></param>
        public void UpdateCategory(IList<CategorySettingModel> items)
        {
            using (var dbCtx = new DBContext())
            {
                foreach (var item in items)
                {
                    // Each item costs its own lookup query, so a list of 5 items runs 5 selects
                    // before the one SubmitChanges.
                    var category = (from p in dbCtx.CategoryModels
                                   where p.Id == item.Id
                                   select p).FirstOrDefault();

                    category.Name = item.CateName;
                    category.Type = item.Type;
                    category.ParentCategoryID = item.ParentCategoryID;
                    category.Classification = item.Classification;
                    category.ImageUrl = item.ImageUrl;
                    category.BudgetAmount = item.BudgetAmount;
                    category.BudgetTime = item.BudgetTime;
                    category.Desc = item.Desc;
                    category.IsDefault = item.IsDefault;
                    category.CreateTime = item.CreateTime;
                }

                // All modified rows go to the database together in this one call.
                dbCtx.SubmitChanges();
            }
        }

        /// <summary>
        /// 异步删除分类
        /// </summary>
        /// <param name="item"></param>
        public void AsynDelCategory(CategorySettingModel item)
        {
            // Same threading pattern; the delete runs later on its own thread, keyed by
            // CDelCategory.
            Thread thread = new Thread(() =>
            {
                WriteInDatabase<CategorySettingModel>(CDelCategory, DelCategory, item);
            });

            thread.Start();
        }

        /// <summary>
        /// 异步删除分类
        /// </summary>
        /// <param name="items"></param>
        public void AsynDelCategory(IList<CategorySettingModel> items)
        {
            Thread thread = new Thread(() =>
            {
                WriteInDatabase<IList<CategorySettingModel>>(CDelCategorys, DelCategory, items);
            });

            thread.Start();
        }

        /// <summary>
        /// 立即删除分类
        /// </summary>
        /// <param name="item"></param>
        public void DelCategory(CategorySettingModel item)
        {
            using (var dbCtx = new DBContext())
            {
                // DeleteOnSubmit works on an entity attached to this context, so the row is first
                // loaded by Id, even though the caller already holds a model with that Id.
                var deleter = (from p in dbCtx.CategoryModels
                               where p.Id == item.Id
                               select p).FirstOrDefault();

                // Staging and submitting happen together here, so one call removes one row.
                dbCtx.CategoryModels.DeleteOnSubmit(deleter);
                dbCtx.SubmitChanges();
            }
        }

        /// <summary>
        /// 立即删除分类
        /// </summary>
        /// <param name="items"></param>
        public void DelCategory(IList<CategorySettingModel> items)
        {
            using (var dbCtx = new DBContext())
            {
                foreach (var item in items)
                {
                    // Every row in the list is looked up and staged for deletion before the single
                    // SubmitChanges after the loop.
                    var deleter = (from p in dbCtx.CategoryModels
                                   where p.Id == item.Id
                                   select p).FirstOrDefault();

                    dbCtx.CategoryModels.DeleteOnSubmit(deleter);
                }

                dbCtx.SubmitChanges();
            }
        }

        /// <summary>
        /// 异步按级别获取资金分类集
        /// </summary>
        /// <param name="level"></param>
        public void AsynGetCategoryByLevel(int level)
        {
            // Start(level) passes level into the delegate's object parameter, but that parameter
            // is never read; the delegate uses the captured level variable instead.
            Thread thread = new Thread(delegate(object tmp)
            {
                // Both type arguments are given so that the helper receives an int argument and an
                // ObservableCollection result from GetCategoryByLevel.
                ReadFromDataBase<int, ObservableCollection<CategorySettingModel>>(CCategoryByLevel, GetCategoryByLevel, level);
            });

            thread.Start(level);
        }

        /// <summary>
        /// 按级别获取资金分类集 立即获取
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        public ObservableCollection<CategorySettingModel> GetCategoryByLevel(int level)
        {
            var ret = new ObservableCollection<CategorySettingModel>();
            using (var dbCtx = new DBContext())
            {
                // Filters on Classification, not on any tree position. The projection into
                // CategorySettingModel is written inside the query, so only mapped fields come
                // back.
                var tempdata = from c in dbCtx.CategoryModels
                               where c.Classification == level
                               select new CategorySettingModel
                               {
                                   Id = c.Id,
                                   CateName = c.Name,
                                   Type = c.Type,
                                   ParentCategoryID = c.ParentCategoryID,
                                   Classification = c.Classification,
                                   ImageUrl = c.ImageUrl,
                                   BudgetAmount = c.BudgetAmount,
                                   BudgetTime = c.BudgetTime,
                                   Desc = c.Desc,
                                   IsDefault = c.IsDefault,
                                   CreateTime = c.CreateTime
                               };

                // ToList runs the query while the context is still open. With no matching rows,
                // the result is an empty collection, not null.
                ret = new ObservableCollection<CategorySettingModel>(tempdata.ToList());
            }
            return ret;
        }

        /// <summary>
        /// 异步按父分类获取资金分类集
        /// </summary>
        /// <param name="PID"></param>
        public void AsynGetCategoryByPID(int PID)
        {
            // The try block covers only creating and starting the thread. The query itself runs
            // later on the new thread, outside this block.
            try
            {
                Thread thread = new Thread(delegate(object tmp)
                {
                    // Direct children of the category whose Id is PID are read through
                    // GetCategoryByPID under key CCategoryByPID.
                    ReadFromDataBase<int, ObservableCollection<CategorySettingModel>>(CCategoryByPID, GetCategoryByPID, PID);
                });

                thread.Start(PID);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 按父分类获取资金分类集 立即获取
        /// </summary>
        /// <param name="PID"></param>
        /// <returns></returns>
        public ObservableCollection<CategorySettingModel> GetCategoryByPID(int PID)
        {
            var ret = new ObservableCollection<CategorySettingModel>();
            try
            {
                using (var dbCtx = new DBContext())
                {
                    // Matches rows whose ParentCategoryID equals PID, so only one level below that
                    // parent is returned, not deeper descendants.
                    var tempdata = from c in dbCtx.CategoryModels
                                   where c.ParentCategoryID == PID
                                   select new CategorySettingModel
                                   {
                                       Id = c.Id,
                                       CateName = c.Name,
                                       Type = c.Type,
                                       ParentCategoryID = c.ParentCategoryID,
                                       Classification = c.Classification,
                                       ImageUrl = c.ImageUrl,
                                       BudgetAmount = c.BudgetAmount,
                                       BudgetTime = c.BudgetTime,
                                       Desc = c.Desc,
                                       IsDefault = c.IsDefault,
                                       CreateTime = c.CreateTime
                                   };

                    // The list is materialized inside the using block; no matches gives an empty
                    // collection.
                    ret = new ObservableCollection<CategorySettingModel>(tempdata.ToList());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return ret;
        }

        /// <summary>
        /// 异步获取资金分类集 树状
        /// </summary>
        /// <param name="isTree"></param>
        public void AsynGetCategory(bool isTree)
        {
            // Start() is called with no argument, so tmp is null; isTree reaches the query through
            // the lambda's capture.
            Thread thread = new Thread(delegate(object tmp)
            {
                ReadFromDataBase<bool, ObservableCollection<CategorySettingModel>>(CCategory, GetCategory, isTree);
            });

            thread.Start();
        }

        /// <summary>
        /// 获取资金分类集 树状 立即获取
        /// </summary>
        /// <param name="isTree"></param>
        /// <returns></returns>
        public ObservableCollection<CategorySettingModel> GetCategory(bool isTree)
        {
            var ret = new ObservableCollection<CategorySettingModel>();
            using (var dbCtx = new DBContext())
            {
                // Every category row is selected, with no filter, and projected into
                // CategorySettingModel.
                var tempdata = from c in dbCtx.CategoryModels
                               select new CategorySettingModel
                               {
                                   Id = c.Id,
                                   CateName = c.Name,
                                   Type = c.Type,
                                   ParentCategoryID = c.ParentCategoryID,
                                   Classification = c.Classification,
                                   ImageUrl = c.ImageUrl,
                                   BudgetAmount = c.BudgetAmount,
                                   BudgetTime = c.BudgetTime,
                                   Desc = c.Desc,
                                   IsDefault = c.IsDefault,
                                   CreateTime = c.CreateTime
                               };
                // tempList keeps the flat result for building the tree; the next line runs the
                // query a second time to fill the flat collection.
                var tempList = tempdata.ToList();
                ret = new ObservableCollection<CategorySettingModel>(tempdata.ToList());
                // When isTree is false, the caller gets the flat list in query order. When it is
                // true, the flat collection is discarded and replaced by a tree built from
                // tempList.
                if (isTree)
                {
                    ret = new ObservableCollection<CategorySettingModel>();
                    // Parent id 0 marks a top-level category. Example: A(Id 1, parent 0), B(Id 2,
                    // parent 1), C(Id 3, parent 0) gives ret = [A, C], with B placed under A. A
                    // category whose parent id is neither 0 nor an existing Id is never reached
                    // and is left out.
                    GenerTreeData(0, tempList, ret);
                }
            }
            return ret;
        }



        #endregion

        #region 账户

        /// <summary>
        /// 异步添加账户
        /// </summary>
        /// <param name="item"></param>
        public void AsynInsertAccount(AccountSettingModel item)
        {
            // Unjoined worker thread writing one account under key CInsertAccount.
            Thread thread = new Thread(() =>
            {
                WriteInDatabase<AccountSettingModel>(CInsertAccount, InsertAccount, item);
            });

            thread.Start();
        }

        /// <summary>
        /// 异步添加账户
        /// </summary>
        /// <param name="items"></param>
        public void AsynInsertAccount(IList<AccountSettingModel> items)
        {
            Thread thread = new Thread(() =>
            {
                WriteInDatabase<IList<AccountSettingModel>>(CInsertAccounts, InsertAccount, items);
            });

            thread.Start();
        }

        /// <summary>
        /// 立即添加账户
        /// </summary>
        /// <param name="item"></param>
        public void InsertAccount(AccountSettingModel item)
        {
            using (var dbCtx = new DBContext())
            {
                // As with categories, the Id is not copied and CreateTime is set to the current
                // time, so the item's own CreateTime is ignored.
                var newAccount = new AccountModel()
                {
                    Name = item.Name,
                    AccountBalance = item.AccountBalance,
                    Desc = item.Desc,
                    IsDefault = item.IsDefault,
                    CreateTime = DateTime.Now,
                };

                // Staged here and written by the following SubmitChanges.
                dbCtx.AccountModels.InsertOnSubmit(newAccount);
                dbCtx.SubmitChanges();
            }
        }

        /// <summary>
        /// 立即添加账户
        /// </summary>
        /// <param name="items"></param>
        public void InsertAccount(IList<AccountSettingModel> items)
        {
            using (var dbCtx = new DBContext())
            {
                foreach (var item in items)
                {
                    // Each account's CreateTime is read separately, so a batch may carry slightly
                    // different timestamps.
                    var newAccount = new AccountModel()
                    {
                        Name = item.Name,
                        AccountBalance = item.AccountBalance,
                        Desc = item.Desc,
                        IsDefault = item.IsDefault,
                        CreateTime = DateTime.Now,
                    };

                    dbCtx.AccountModels.InsertOnSubmit(newAccount);
                }

                // One SubmitChanges sends every staged account; an empty list sends none.
                dbCtx.SubmitChanges();
            }
        }

        /// <summary>
        /// 异步更新账户
        /// </summary>
        /// <param name="item"></param>
        public void AsynUpdateAccount(AccountSettingModel item)
        {
            Thread thread = new Thread(() =>
            {
                WriteInDatabase<AccountSettingModel>(CUpdateAccount, UpdateAccount, item);
            });

            thread.Start();
        }

        /// <summary>
        /// 异步更新账户
        /// </summary>
        /// <param name="items"></param>
        public void AsynUpdateAccount(IList<AccountSettingModel> items)
        {
            Thread thread = new Thread(() =>
            {
                WriteInDatabase<IList<AccountSettingModel>>(CUpdateAccounts, UpdateAccount, items);
            });

            thread.Start();
        }

        /// <summary>
        /// 立即更新账户
        /// </summary>
        /// <param name="item"></param>
        public void UpdateAccount(AccountSettingModel item)
        {
            using (var dbCtx = new DBContext())
            {
                // The fetched row is tracked, so the assignments below are saved as an update on
                // submit.
                var account = (from p in dbCtx.AccountModels
                               where p.Id == item.Id
                               select p).FirstOrDefault();

                account.Name = item.Name;
                // The stored balance is overwritten with the caller's value, not adjusted by a
                // difference.
                account.AccountBalance = item.AccountBalance;
                account.Desc = item.Desc;
                account.IsDefault = item.IsDefault;
                // CreateTime is taken from the item, so the caller must carry the original value
                // to keep it.
                account.CreateTime = item.CreateTime;

                dbCtx.SubmitChanges();
            }
        }

        /// <summary>
        /// 立即更新账户
        /// </summary>
        /// <param name="items"></param>
        public void UpdateAccount(IList<AccountSettingModel> items)
        {
            using (var dbCtx = new DBContext())
            {
                foreach (var item in items)
                {
                    // One lookup query per account, then one SubmitChanges for the whole list.
                    var account = (from p in dbCtx.AccountModels
                                   where p.Id == item.Id
                                   select p).FirstOrDefault();

                    account.Name = item.Name;
                    account.AccountBalance = item.AccountBalance;
                    account.Desc = item.Desc;
                    account.IsDefault = item.IsDefault;
                    account.CreateTime = item.CreateTime;
                }

                dbCtx.SubmitChanges();
            }
        }

        /// <summary>
        /// 异步删除账户
        /// </summary>
        /// <param name="item"></param>
        public void AsynDelAccount(AccountSettingModel item)
        {
            Thread thread = new Thread(() =>
            {
                WriteInDatabase<AccountSettingModel>(CDelAccount, DelAccount, item);
            });

            thread.Start();
        }

        /// <summary>
        /// 异步删除账户
        /// </summary>
        /// <param name="items"></param>
        public void AsynDelAccount(IList<AccountSettingModel> items)
        {
            Thread thread = new Thread(() =>
            {
                WriteInDatabase<IList<AccountSettingModel>>(CDelAccounts, DelAccount, items);
            });

            thread.Start();
        }

        /// <summary>
        /// 立即删除账户
        /// </summary>
        /// <param name="item"></param>
        public void DelAccount(AccountSettingModel item)
        {
            using (var dbCtx = new DBContext())
            {
                // The tracked entity is loaded by Id because DeleteOnSubmit needs an object
                // attached to this context.
                var deleter = (from p in dbCtx.AccountModels
                               where p.Id == item.Id
                               select p).FirstOrDefault();

                dbCtx.AccountModels.DeleteOnSubmit(deleter);
                dbCtx.SubmitChanges();
            }
        }

        /// <summary>
        /// 立即删除账户
        /// </summary>
        /// <param name="items"></param>
        public void DelAccount(IList<AccountSettingModel> items)
        {
            using (var dbCtx = new DBContext())
            {
                foreach (var item in items)
                {
                    // Every account in the list is staged for deletion, then all are removed by
                    // the SubmitChanges after the loop.
                    var deleter = (from p in dbCtx.AccountModels
                                   where p.Id == item.Id
                                   select p).FirstOrDefault();

                    dbCtx.AccountModels.DeleteOnSubmit(deleter);
                }

                dbCtx.SubmitChanges();
            }
        }

        /// <summary>
        /// Starts a thread that reads one account through ReadFromDataBase under key CAccountByID.
        /// The value passed to Start is ignored, and ID is captured instead.
        /// </summary>
        public void AsynGetAccountByID(int ID)
        {
            Thread thread = new Thread(delegate(object tmp)
            {
                ReadFromDataBase<int, AccountSettingModel>(CAccountByID, GetAccountByID, ID);
            });

            thread.Start(ID);
        }

        /// <summary>
        /// Returns the account whose Id equals ID, or null when none matches: the empty model
        /// created first is replaced by the result of FirstOrDefault.
        /// </summary>
        public AccountSettingModel GetAccountByID(int ID)
        {
            AccountSettingModel ret = new AccountSettingModel();
            using (var dbCtx = new DBContext())
            {
                var tempdata = from c in dbCtx.AccountModels
                               where c.Id == ID
                               select new AccountSettingModel
                               {
                                   Id = c.Id,
                                   Name = c.Name,
                                   Desc = c.Desc,
                                   AccountBalance = c.AccountBalance,
                                   IsDefault = c.IsDefault,
                                   CreateTime = c.CreateTime
                               };

                // FirstOrDefault runs the query inside the using block; Id is unique per row, so
                // at most one account is expected.
                ret = tempdata.FirstOrDefault();
            }
            return ret;
        }

        /// <summary>
        /// 异步获取资金账户
        /// </summary>
        public void AsynGetAccount()
        {
            // This ReadFromDataBase call has only a result type argument because GetAccount takes
            // no parameter.
            Thread thread = new Thread(delegate(object tmp)
            {
                ReadFromDataBase<ObservableCollection<AccountSettingModel>>(CAccount, GetAccount);
            });

            thread.Start();
        }

        /// <summary>
        /// 获取资金账户 立即获取
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<AccountSettingModel> GetAccount()
        {
            var ret = new ObservableCollection<AccountSettingModel>();
            using (var dbCtx = new DBContext())
            {
                // Every account is read, with no filter or ordering, and mapped field by field
                // into AccountSettingModel.
                var tempdata = from c in dbCtx.AccountModels
                               select new AccountSettingModel
                               {
                                   Id = c.Id,
                                   Name = c.Name,
                                   Desc = c.Desc,
                                   AccountBalance = c.AccountBalance,
                                   IsDefault = c.IsDefault,
                                   CreateTime = c.CreateTime
                               };

                // The list is materialized before the context is disposed; with no accounts, the
                // result is an empty collection.
                ret = new ObservableCollection<AccountSettingModel>(tempdata.ToList());
            }
            return ret;
        }

        #endregion

        /// <summary>
        /// 异步获取收支或转账记录中是否已存在这个品类
        /// 0-不存在 >0-存在
        /// </summary>
        /// <param name="CategoryID"></param>
        public void AsynGetFinanceCountByCategoryID(int CategoryID)
        {
            try
            {
                // The try block spans only thread creation and start; a failure inside the count
                // runs on the new thread.
                Thread thread = new Thread(delegate(object tmp)
                {
                    ReadFromDataBase<int, int>(CFinanceAccountingCountByCategoryID, GetFinanceCountByCategoryID, CategoryID);
                });

                // Start() passes no argument; CategoryID reaches the count through the delegate's
                // capture.
                thread.Start();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 获取收支或转账记录中是否已存在这个品类
        /// 0-不存在 >0-存在
        /// </summary>
        /// <param name="CategoryID"></param>
        public int GetFinanceCountByCategoryID(int CategoryID)
        {
            int ret;
            try
            {
                using (var dbCtx = new DBContext())
                {
                    // Counts finance records whose CategoryID equals the given id. A result of 0
                    // means no record uses the category, and any positive number is how many do.
                    var tempdata = from c in dbCtx.FinanceAccountingModels
                                   where c.CategoryID == CategoryID
                                   select c;

                    ret = tempdata.Count();
                }
            }
            catch (Exception ex)
            {
                // The caught exception is thrown again, so a database failure reaches the caller
                // instead of producing a count.
                throw ex;
            }

            return ret;
        }

        /// <summary>
        /// 异步获取收支或转账记录中是否已存在这个账户的数据
        /// 0-不存在 >0-存在
        /// </summary>
        /// <param name="AccountID"></param>
        public void AsynGetFinanceCountByAccountID(int AccountID)
        {
            try
            {
                Thread thread = new Thread(delegate(object tmp)
                {
                    // The int, int type arguments give the helper an int argument and an int
                    // result from GetFinanceCountByAccountID.
                    ReadFromDataBase<int, int>(CFinanceAccountingCountByAccountID, GetFinanceCountByAccountID, AccountID);
                });

                thread.Start();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 获取收支或转账记录中是否已存在这个账户的数据
        /// 0-不存在 >0-存在
        /// </summary>
        /// <param name="AccountID"></param>
        public int GetFinanceCountByAccountID(int AccountID)
        {
            int ret;
            try
            {
                using (var dbCtx = new DBContext())
                {
                    // An account is in use if it appears on either side of a record. Example: a
                    // record with IncomeAccount 3 and ExpenditureAccount 5 counts once for ID 3
                    // and once for ID 5, and a record with 3 on both sides still counts once for
                    // ID 3, because the count is per row.
                    var tempdata = from c in dbCtx.FinanceAccountingModels
                                   where c.IncomeAccount == AccountID || c.ExpenditureAccount == AccountID
                                   select c;

                    ret = tempdata.Count();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return ret;
        }

        #region misc

        /// <summary>
        /// Builds the tree by depth-first recursion. Each call selects the entries of tempData
        /// whose parent is ParentCategoryID, appends them to ret in their original order, and then
        /// fills each one with its own children.
        /// </summary>
        private void GenerTreeData(int ParentCategoryID, IList<CategorySettingModel> tempData, IList<CategorySettingModel> ret)
        {
            // Each level rescans the whole flat list, so n categories cost on the order of n
            // squared comparisons.
            var tempList = tempData.Where(p => p.ParentCategoryID == ParentCategoryID).ToList();
            if (tempList != null)
            {
                foreach (var cate in tempList)
                {
                    ret.Add(cate);

                    // The category itself is passed as the target list, so its children are added
                    // to it; this compiles only because a CategorySettingModel can be used as an
                    // IList<CategorySettingModel>. Recursion depth equals the depth of the
                    // category tree.
                    GenerTreeData(cate.Id, tempData, cate);
                }
            }
        }

        /// <summary>
        /// 清除数据库
        /// </summary>
        public void ResetData()
        {
            using (var dbCtx = new DBContext())
            {
                // An existing database is deleted first, so every stored category, account and
                // finance record is lost.
                if (dbCtx.DatabaseExists())
                {
                    dbCtx.DeleteDatabase();
                }

                // A new, empty schema is created from the context's mappings.
                dbCtx.CreateDatabase();

                // Init runs only after CreateDatabase, while the fresh database exists; which rows
                // it seeds is decided in DBMetadataInitializer.
                MiniJi.InitData.DBMetadataInitializer.Init();
            }
        }

        #endregion
    }
}
