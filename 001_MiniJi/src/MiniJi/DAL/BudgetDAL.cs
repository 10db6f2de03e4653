/*
 * Reads and writes category budget amounts in the DBContext store. The Asyn methods each start a
 * new thread that hands a string key and a worker method to the base class's WriteInDatabase or
 * ReadFromDataBase. The caller returns at once, and results are identified by these constant keys.
 * Budget strings become decimals rounded to two places, and an empty string becomes zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using MiniJi.Common.AsynDataObservable;
using MiniJi.DataBase.DBContext;
using MiniJi.DataBase;
using System.Threading;
using MiniJi.Models.BudgetModel;

namespace MiniJi.DAL
{
    public partial class BudgetDAL:DataBaseOperater
    {
        public const string CUpdateCategory = "CUpdateCategory";
        public const string CUpdateCategorys = "CUpdateCategorys";
        public const string CCategoryByLevel = "CCategoryByLevel";
        public const string CCategory = "CGetCategory";
        public const string CCategoryBudgetByLevel = "CCategoryBudgetByLevel";
        public const string CGetCategoryBudget = "CGetCategoryBudget";

        public void AsynUpdateCategory(BudgetItemsModel item)
        {  
            // The thread is started and never joined, so the update finishes some time after this
            // method returns.
            Thread asynThread = new Thread(delegate() { WriteInDatabase<BudgetItemsModel>(CUpdateCategory, UpdateCategory, item); });
            asynThread.Start();
        }

        public void AsynUpdateCategory(IList<BudgetItemsModel> items)
        {
            Thread asynThread = new Thread(delegate() { WriteInDatabase<IList<BudgetItemsModel>>(CUpdateCategorys, UpdateCategory, items); });
            asynThread.Start();
        }

        public void UpdateCategory(BudgetItemsModel item)
        {
            using (DBContext dbContext = new DBContext())
            {
                // FirstOrDefault yields null when no category has this Id.
                CategoryModel catgory = dbContext.CategoryModels.Where(p => p.Id == item.Id).FirstOrDefault();
                // An empty BudgetNum clears the budget to 0. Otherwise MathScale rounds it, so
                // "12.345" becomes 12.34 under banker's rounding.
                catgory.BudgetAmount = item.BudgetNum.Equals(string.Empty)
                        ? 0m
                        : MathScale(item.BudgetNum);
                dbContext.SubmitChanges();
            }
        }

        public void UpdateCategory(IList<BudgetItemsModel> items)
        {
            using (DBContext dbContext = new DBContext())
            {
                // The ids are gathered first so a single Contains query loads every needed
                // category, rather than one query per item.
                IList<int> ids = items.Select(u => u.Id).ToList();
                IList<CategoryModel> catgorys = dbContext.CategoryModels
                                                .Where(u => ids.Contains(u.Id))
                                                .ToList();
                // Each item is matched to its category by Id. If the list holds duplicate Ids, the
                // last one in the list sets the amount.
                foreach (BudgetItemsModel item in items)
                {
                    foreach (CategoryModel catgory in catgorys)
                    {
                        if (item.Id == catgory.Id)
                        {
                            catgory.BudgetAmount = item.BudgetNum.Equals(string.Empty)
                                ? 0m
                                : MathScale(item.BudgetNum);
                        }
                    }
                }
                // One SubmitChanges writes all matched categories together.
                dbContext.SubmitChanges();
            }
        }

        public void AsynGetCategoryBudgetByLevel(int level)
        {
            try
            {
                Thread asynThread = new Thread(delegate(object e) { ReadFromDataBase<int, ObservableCollection<BudgetItemsModel>>(CCategoryBudgetByLevel, GetCategoryBudgetByLevel, level); });
                asynThread.Start(level);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void AsynGetCategoryBudgetByLevel(int level,int ID)
        {
            try
            {
                // This overload packs level and ID into an object array for the untyped
                // ReadFromDataBase call.
                Thread asynThread = new Thread(delegate(object e) { ReadFromDataBase<ObservableCollection<BudgetItemsModel>>(CCategoryBudgetByLevel, GetCategoryBudgetByLevel, new object[]{level,ID}); });
                asynThread.Start();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void AsynGetCategoryBudget(bool isTree)
        {
            try
            {
                Thread asynThread = new Thread(delegate(object e) { ReadFromDataBase<bool, ObservableCollection<BudgetItemsModel>>(CGetCategoryBudget, GetCategoryBudget, isTree); });
                asynThread.Start();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Builds a tree depth-first. It adds every item whose ParentCategoryID equals the given id
        /// to ret, then recurses with that item as the next collection, so each BudgetItemsModel
        /// collects its own children. Starting from a root id, the top-level items go into ret and
        /// their descendants nest below them.
        /// </summary>
        private void GenerTreeData(int ParentCategoryID, IList<BudgetItemsModel> tempData, IList<BudgetItemsModel> ret)
        {
            IList<BudgetItemsModel> temp = tempData.Where(p => p.ParentCategoryID == ParentCategoryID).ToList();
            if (temp != null)
            {
                foreach (BudgetItemsModel item in temp)
                {
                    ret.Add(item);
                    GenerTreeData(item.Id, tempData, item);
                }
            }
        }
        
        /// <summary>
        /// Null yields 0.00. Otherwise Convert.ToDecimal parses using the current culture and
        /// throws on text that is not numeric, and the value is rounded to two decimal places.
        /// </summary>
        private decimal MathScale(string data)
        {
            if (data == null)
            {
                return 0.00m;
            }
            return Math.Round(Convert.ToDecimal(data), 2);
        }

        private decimal MathScale(decimal? data)
        {
            if (data == null)
            {
                return 0.00m;
            }
            return Math.Round(data.Value, 2);
        }
    }
}
