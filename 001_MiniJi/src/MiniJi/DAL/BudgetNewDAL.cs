/*
 * Reads and writes budget amounts stored on category rows through a LINQ to SQL context, where the
 * row with Classification 0 holds the overall budget total. Each Asyn method starts a new thread
 * that hands one of the key strings and the matching synchronous method to the inherited
 * WriteInDatabase or ReadFromDataBase. Each synchronous method opens its own context and submits
 * its changes before that context is disposed. Amounts are rounded to two decimal places through
 * MathScale, and empty budget text is stored as zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MiniJi.Common.AsynDataObservable;
using MiniJi.DataBase;
using MiniJi.Models.BudgetModel;
using System.IO.IsolatedStorage;
using System.Data.Linq;

namespace MiniJi.DAL
{
    public partial class BudgetNewDAL : DataBaseOperater
    {
        /// <summary>
        /// Key strings for the inherited database helpers, one per background operation; the
        /// single-item and list category updates use different keys.
        /// </summary>
        public const string CUpdateBudgetTotal = "CUpdateBudgetTotal";
        public const string CUpdateCategory = "CUpdateCategory";
        public const string CUpdateCategorys = "CUpdateCategorys";
        public const string CCategoryBudgetTotal = "CCategoryBudgetTotal";
        public const string CCategoryBudgetByLevel = "CCategoryBudgetByLevel";
        public const string CCategoryBudgetByLevelID = "CCategoryBudgetByLevelID";

        /// <summary>
        /// Creates the Classification 0 row that holds the overall budget in a context of its own;
        /// callers use it only after finding no such row.
        /// </summary>
        private void InsertBudgetTotal(decimal BudgetAmount)
        {
            using (var context = new DataBase.DBContext.DBContext())
            {
                CategoryModel BudgetTotal = new CategoryModel()
                {
                    Name = "预算总金额",
                    Classification = 0,
                    BudgetAmount = BudgetAmount,
                    Desc = "预算总金额",
                    CreateTime = DateTime.Now
                };
                context.CategoryModels.InsertOnSubmit(BudgetTotal);
                context.SubmitChanges();
            }
        }

        /// <summary>
        /// Returns at once without waiting for the write, and no result or error comes back to the
        /// caller here.
        /// </summary>
        public void AsynUpdateBudgetTotal(decimal BudgetAmount)
        {
            var t = new System.Threading.Thread(() =>
                {
                    WriteInDatabase(CUpdateBudgetTotal, this.UpdateBudgetTotal, BudgetAmount);
                }
            );
            t.Start();
        }

        public void UpdateBudgetTotal(decimal BudgetAmount)
        {
            using (var context = new DataBase.DBContext.DBContext())
            {
                // Only the first Classification 0 row counts as the total; when none exists, a new
                // row is inserted with the given amount instead.
                var result = context.CategoryModels.Where(c => c.Classification == 0).FirstOrDefault();
                if (result != null)
                {
                    result.BudgetAmount = BudgetAmount;
                    context.SubmitChanges();
                }
                else
                {
                    InsertBudgetTotal(BudgetAmount);
                }
            }
        }

        public void AsynUpdateCategory(BudgetItemsModel item)
        {
            var t = new System.Threading.Thread(() =>
            {
                WriteInDatabase(CUpdateCategory, this.UpdateCategory, item);
            }
            );
            t.Start();
        }

        public void AsynUpdateCategory(IList<BudgetItemsModel> items)
        {
            var t = new System.Threading.Thread(() =>
            {
                WriteInDatabase(CUpdateCategorys, this.UpdateCategory, items);
            }
            );
            t.Start();
        }

        public void UpdateCategory(BudgetItemsModel item)
        {
            using (var context = new DataBase.DBContext.DBContext())
            {
                // The item's Id must match an existing row, because FirstOrDefault yields null
                // otherwise and the assignment below throws.
                var result = context.CategoryModels.Where(p => p.Id == item.Id).FirstOrDefault();
                // BudgetNum must not be null, since Equals is called on it first; empty text
                // stores 0, and otherwise "12.345" parses and rounds to 12.34.
                result.BudgetAmount = item.BudgetNum.Equals(string.Empty) ? 0 : MathScale(item.BudgetNum);
                context.SubmitChanges();
            }
        }

        public void UpdateCategory(IList<BudgetItemsModel> items)
        {
            using (var context = new DataBase.DBContext.DBContext())
            {
                // Loads every matching row in one query, then pairs items with rows by Id in
                // memory; items with no row are skipped, and when two items share an Id the later
                // one wins.
                IList<int> ids = items.Select(u => u.Id).ToList();
                var result = context.CategoryModels.Where(u => ids.Contains(u.Id)).ToList();
                foreach (var item in items)
                {
                    foreach (var r in result)
                    {
                        if (item.Id == r.Id)
                        {
                            r.BudgetAmount = item.BudgetNum.Equals(string.Empty) ? 0 : MathScale(item.BudgetNum);
                        }
                    }
                }
                // A single SubmitChanges writes every modified row together.
                context.SubmitChanges();
            }
        }

        public void AsynGetCategoryBudgetByLevel(int level)
        {
            // This try covers only creating and starting the thread; exceptions thrown inside the
            // thread are not caught here.
            try
            {
                var t = new System.Threading.Thread((e) =>
                {
                    this.ReadFromDataBase(CCategoryBudgetByLevel, this.GetCategoryBudgetByLevel, level);
                }
                );
                // The argument given to Start is ignored, because the lambda uses the captured
                // level.
                t.Start(level);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 带上级ID的
        /// </summary>
        public void AsynGetCategoryBudgetByLevel(int level, int ID)
        {
            try
            {
                var t = new System.Threading.Thread((e) =>
                {
                    // Level and parent ID are packed into an object array in that order, and the
                    // receiving method must unpack them in the same order.
                    this.ReadFromDataBase(CCategoryBudgetByLevelID, this.GetCategoryBudgetByLevel, new object[]{level,ID});
                }
                );
                t.Start(level);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void AsynGetCategoryBudgetTotal()
        {
            try
            {
                var t = new System.Threading.Thread((e) =>
                {
                    // Start without an argument passes null to the lambda, which does not use it.
                    base.ReadFromDataBase(CCategoryBudgetTotal, this.GetCategoryBudgetTotal);
                }
                );
                t.Start();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Makes sure the total row exists by inserting a zero budget when it is missing, then
        /// queries the row again and returns its amount as text rounded to two places.
        /// </summary>
        public BudgetItemsModel GetCategoryBudgetTotal()
        {
            BudgetItemsModel result;
            try
            {
                using (var context = new DataBase.DBContext.DBContext())
                {
                    var category = context.CategoryModels.Where(c => c.Classification == 0).FirstOrDefault();

                    if (category == null)
                    {
                        // The insert commits through its own context, so the query below reads the
                        // new row from the database.
                        InsertBudgetTotal(0);
                    }

                    result = context.CategoryModels.Where(c => c.Classification == 0)
                        .Select(c => new BudgetItemsModel()
                        {
                            Id = c.Id,
                            MenuText = c.Name,
                            BudgetNum = MathScale(c.BudgetAmount).ToString(),
                            Classification = c.Classification
                        }).FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Parses with Convert.ToDecimal in the current culture and rounds to even at two places,
        /// so "2.005" gives 2.00 and "2.015" gives 2.02; text that is not a number throws
        /// FormatException.
        /// </summary>
        private decimal MathScale(string data)
        {
            if (data == null)
                return 0.00M;
            return Math.Round(Convert.ToDecimal(data), 2);
        }

        /// <summary>
        /// A missing amount reads as 0.00; any other value gets the same two-place rounding.
        /// </summary>
        private decimal MathScale(decimal? data)
        {
            if (data == null)
                return 0.00M;
            return Math.Round(data.Value, 2);
        }
    }
}
