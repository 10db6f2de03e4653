/*
 * Gives BudgetDAL its budget queries by handing each to a new BudgetNewDAL, so every call opens
 * its own database context and reads spending as it stands at the time of the call.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MiniJi.Models.BudgetModel;
using MiniJi.Models.SettingModel;

namespace MiniJi.DAL
{
    public partial class BudgetDAL
    {
        /// <summary>
        /// 按级别获取支出类别的预算
        /// </summary>
        public ObservableCollection<BudgetItemsModel> GetCategoryBudgetByLevel(int level)
        {
            return new BudgetNewDAL().GetCategoryBudgetByLevel(level);
        }

        /// <summary>
        /// 按{级别, 上级ID}获取支出类别的预算
        /// </summary>
        public ObservableCollection<BudgetItemsModel> GetCategoryBudgetByLevel(object[] param)
        {
            return new BudgetNewDAL().GetCategoryBudgetByLevel(param);
        }

        /// <summary>
        /// 获取所有支出类别的预算，isTree 时按上下级生成树
        /// </summary>
        public ObservableCollection<BudgetItemsModel> GetCategoryBudget(bool isTree)
        {
            BudgetNewDAL budgetNewDAL = new BudgetNewDAL();
            // First-level categories come first, then those with Classification 2; with isTree
            // false that flat order is returned, otherwise GenerTreeData gets 0 as its starting
            // key and fills ret.
            List<BudgetItemsModel> tempData = budgetNewDAL.GetCategoryBudgetByLevel((int)CategoryClass.FirstClassMenu).Concat(budgetNewDAL.GetCategoryBudgetByLevel(2)).ToList();
            if (!isTree)
            {
                return new ObservableCollection<BudgetItemsModel>(tempData);
            }
            ObservableCollection<BudgetItemsModel> ret = new ObservableCollection<BudgetItemsModel>();
            GenerTreeData(0, tempData, ret);
            return ret;
        }
    }
}
