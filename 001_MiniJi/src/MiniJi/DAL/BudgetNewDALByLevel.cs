/*
 * Builds budget rows for expense categories, each carrying the category's budget, what was spent
 * on it during the current calendar month and what remains. Every overload goes through
 * GetCategoryBudget with a filter that picks which expense categories become rows; the category
 * table and the month's spending totals are loaded once per call and combined in memory.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MiniJi.DataBase;
using MiniJi.Models.BudgetModel;
using MiniJi.Models.SettingModel;

namespace MiniJi.DAL
{
    public partial class BudgetNewDAL
    {
        /// <summary>
        /// 按级别获取支出类别的预算及本月消费
        /// </summary>
        public ObservableCollection<BudgetItemsModel> GetCategoryBudgetByLevel(int level)
        {
            return GetCategoryBudget(c => c.Classification == level);
        }

        /// <summary>
        /// 按级别和上级ID获取支出类别的预算及本月消费
        /// </summary>
        public ObservableCollection<BudgetItemsModel> GetCategoryBudgetByLevel(int level, int ID)
        {
            return GetCategoryBudget(c => c.Classification == level && c.ParentCategoryID == ID);
        }

        /// <summary>
        /// 异步调用的形式：{级别, 上级ID}
        /// </summary>
        public ObservableCollection<BudgetItemsModel> GetCategoryBudgetByLevel(object[] param)
        {
            // param[0] is the level and param[1] the parent Id, both boxed ints; an array shorter
            // than two or another element type throws.
            return GetCategoryBudgetByLevel((int)param[0], (int)param[1]);
        }

        /// <summary>
        /// 支出类别的预算、本月消费（一级类别含其子类别的消费）与剩余
        /// </summary>
        private ObservableCollection<BudgetItemsModel> GetCategoryBudget(Func<CategoryModel, bool> where)
        {
            ObservableCollection<BudgetItemsModel> result = new ObservableCollection<BudgetItemsModel>();
            using (var context = new DataBase.DBContext.DBContext())
            {
                // The month runs from midnight on its first day, local time, up to but not
                // including the first day of the next month.
                DateTime monthStart = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                List<CategoryModel> categories = context.CategoryModels.Where(c => c.Type == (int)EnumKindOfCategory.Expend).ToList();
                // Totals are summed per CategoryID over every record in the month, whatever its
                // kind; only ids of loaded expense categories are ever looked up, and costOf gives
                // 0 for a category with no records.
                Dictionary<int, decimal> spent = (from f in context.FinanceAccountingModels
                                                  where f.CreateTime >= monthStart && f.CreateTime < monthStart.AddMonths(1)
                                                  group f by f.CategoryID into g
                                                  select g).ToDictionary(g => g.Key, g => g.Sum(f => f.Amount));
                Func<int, decimal> costOf = id => spent.ContainsKey(id) ? spent[id] : 0;

                foreach (CategoryModel c in categories.Where(where))
                {
                    // Own spending plus that of direct children: parent 5 with 10 spent and
                    // children 12 and 13 with 20 and 5 gives 35; grandchildren are not added.
                    decimal cost = costOf(c.Id) + categories.Where(s => s.ParentCategoryID == c.Id).Sum(s => costOf(s.Id));
                    decimal budget = MathScale(c.BudgetAmount);
                    // ProgressValue is cost as a percentage of budget, so 35 of 200 gives 17.5; a
                    // budget of 0 or less gives 0 rather than dividing by zero.
                    result.Add(new BudgetItemsModel()
                    {
                        Id = c.Id,
                        MenuText = c.Name,
                        BudgetNum = budget.ToString(),
                        Cost = MathScale(cost).ToString("0.00"),
                        SurplusNum = MathScale(budget - cost).ToString("0.00"),
                        ProgressValue = budget > 0 ? MathScale(cost / budget * 100) : 0,
                        ImageIcon = c.ImageUrl,
                        Classification = c.Classification,
                        Type = c.Type,
                        ParentCategoryID = c.ParentCategoryID
                    });
                }
            }
            return result;
        }
    }
}
