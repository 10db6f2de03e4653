/*
 * Builds the daily turnover list: records in the date range that pass the category, account and
 * keyword filters are joined with their categories, then grouped into one TurnoverModel per day
 * holding that day's entries and its income and expense totals.
 */
using System.Collections.Generic;
using System.Linq;
using MiniJi.DataBase.DBContext;
using MiniJi.Models;
using MiniJi.Models.SettingModel;

namespace MiniJi.DAL
{
    public partial class TurnoverDAL
    {
        /// <summary>
        /// 按查询参数读取流水账，按日分组，最近的日期在前
        /// </summary>
        /// <param name="param">查询参数</param>
        /// <returns>每日一个TurnoverModel</returns>
        private List<TurnoverModel> GetFinancialAccountFromDB(TurnoverParam param)
        {
            using (var db = new DBContext())
            {
                // Names are loaded up front and looked up per record; an account Id with no name
                // gives null.
                Dictionary<int, string> accounts = db.AccountModels.ToDictionary(a => a.Id, a => a.Name);

                // The join drops records whose category no longer exists. All of EndDate's day is
                // included. Type holds category Ids, and a record passes the account filter if
                // either of its two accounts is listed.
                var records = from f in db.FinanceAccountingModels
                              join category in db.CategoryModels on
                              f.CategoryID equals category.Id
                              where f.CreateTime >= param.StartDate.Date
                              && f.CreateTime < param.EndDate.Date.AddDays(1)
                              && (param.IsTypeAll || param.Type.Contains(f.CategoryID))
                              && (param.IsAccountAll || param.Account.Contains(f.IncomeAccount) || param.Account.Contains(f.ExpenditureAccount))
                              && (string.IsNullOrEmpty(param.Keyword) || (f.Desc != null && f.Desc.Contains(param.Keyword)))
                              orderby f.CreateTime descending
                              select new PerTurnoverDetails()
                              {
                                  DetailsDataTime = f.CreateTime,
                                  DetailsDescription = category.Name,
                                  DetailsAmount = f.Amount,
                                  ImagePath = category.ImageUrl,
                                  Type = category.Type,
                                  DetailsID = f.Id,
                                  Income_Account = accounts.ContainsKey(f.IncomeAccount) ? accounts[f.IncomeAccount] : null,
                                  Expend_Account = accounts.ContainsKey(f.ExpenditureAccount) ? accounts[f.ExpenditureAccount] : null,
                                  IncomeUID = f.IncomeAccount,
                                  ExpendUID = f.ExpenditureAccount,
                                  TypeId = f.CategoryID,
                                  ParentID = category.ParentCategoryID,
                                  Comments = f.Desc
                              };

                List<TurnoverModel> result = new List<TurnoverModel>();
                // GroupBy keeps the order in which days first appear, so with records newest first
                // the days come newest first, and so do each day's entries.
                foreach (var day in records.ToList().GroupBy(d => d.DetailsDataTime.Date))
                {
                    TurnoverModel model = new TurnoverModel();
                    model.DataTime = day.Key.ToString("yyyy-MM-dd");
                    model.AddRange(day);
                    // Only income and expense kinds are summed, so a transfer is listed but
                    // counted in neither total; a day with a 25.50 expense and a 100 income gives
                    // 100 and 25.50.
                    model.IncomeAmount = day.Where(d => d.Type == (int)EnumKindOfCategory.Income).Sum(d => d.DetailsAmount);
                    model.ExpensesAmount = day.Where(d => d.Type == (int)EnumKindOfCategory.Expend).Sum(d => d.DetailsAmount);
                    result.Add(model);
                }
                return result;
            }
        }
    }
}
