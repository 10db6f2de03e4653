/*
 * Turns income or expense records into report lines. Each private method fixes the kind and a
 * projection that decides which line a record belongs to (its first-level category, its own
 * category, its account or its month). GetReportFromDB filters the records by the report settings,
 * groups them by the projected CategoryId, totals each group and keeps the group's records under
 * its line.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MiniJi.DataBase;
using MiniJi.DataBase.DBContext;
using MiniJi.Models.ReportModel;
using MiniJi.Models.SettingModel;

namespace MiniJi.DAL
{
	/// <summary>
	/// 报表数据对象 数据库查询
	/// </summary>
	public partial class ReportingDAL
	{
		#region 分析类别
		/// <summary>
		/// 按大类统计支出
		/// </summary>
		private ObservableCollection<ReportingModel> GetReportByCategoryPaymentFromDB(ReportingSettingModel setting)
		{
			// A record is grouped under its first-level category; for a record on a first-level
			// category that is the category itself.
			return GetReportFromDB(setting, (int)EnumKindOfCategory.Expend, r => new ReportingModel() { CategoryId = r.ParentCategoryID, CategoryName = r.ParentCategoryName, ImageUrl = r.ImageUrl });
		}

		/// <summary>
		/// 按大类统计收入
		/// </summary>
		private ObservableCollection<ReportingModel> GetReportByCategoryIncomeFromDB(ReportingSettingModel setting)
		{
			return GetReportFromDB(setting, (int)EnumKindOfCategory.Income, r => new ReportingModel() { CategoryId = r.ParentCategoryID, CategoryName = r.ParentCategoryName, ImageUrl = r.ImageUrl });
		}
		#endregion

		#region 分析二级类别
		/// <summary>
		/// 按二级类别统计支出
		/// </summary>
		private ObservableCollection<ReportingModel> GetReportBySecondCategoryPaymentFromDB(ReportingSettingModel setting)
		{
			return GetReportFromDB(setting, (int)EnumKindOfCategory.Expend, r => new ReportingModel() { CategoryId = r.CategoryId, CategoryName = r.CategoryName, ParentCategoryID = r.ParentCategoryID, ParentCategoryName = r.ParentCategoryName, ImageUrl = r.ImageUrl });
		}

		/// <summary>
		/// 按二级类别统计收入
		/// </summary>
		private ObservableCollection<ReportingModel> GetReportBySecondCategoryIncomeFromDB(ReportingSettingModel setting)
		{
			return GetReportFromDB(setting, (int)EnumKindOfCategory.Income, r => new ReportingModel() { CategoryId = r.CategoryId, CategoryName = r.CategoryName, ParentCategoryID = r.ParentCategoryID, ParentCategoryName = r.ParentCategoryName, ImageUrl = r.ImageUrl });
		}
		#endregion

		#region 分析账户
		/// <summary>
		/// 按账户统计支出
		/// </summary>
		private ObservableCollection<ReportingModel> GetReporyByAccountExpenditureFromDB(ReportingSettingModel setting)
		{
			// Account lines put the account Id in CategoryId so that the grouping key works
			// unchanged.
			return GetReportFromDB(setting, (int)EnumKindOfCategory.Expend, r => new ReportingModel() { CategoryId = r.AccountID, CategoryName = r.AccountName, AccountID = r.AccountID, AccountName = r.AccountName });
		}

		/// <summary>
		/// 按账户统计收入
		/// </summary>
		private ObservableCollection<ReportingModel> GetReportByAccountIncomeFromDB(ReportingSettingModel setting)
		{
			return GetReportFromDB(setting, (int)EnumKindOfCategory.Income, r => new ReportingModel() { CategoryId = r.AccountID, CategoryName = r.AccountName, AccountID = r.AccountID, AccountName = r.AccountName });
		}
		#endregion

		#region 收支
		/// <summary>
		/// 按月统计收入
		/// </summary>
		private ObservableCollection<ReportingModel> GetReportByIncomeFromDB(ReportingSettingModel setting)
		{
			// The key is year times 100 plus month, so month 9 gives a smaller key than month 10
			// of the same year and every month of a later year a larger one; the lines therefore
			// sort by time.
			return GetReportFromDB(setting, (int)EnumKindOfCategory.Income, r => new ReportingModel() { CategoryId = r.CreateDate.Year * 100 + r.CreateDate.Month, CategoryName = r.CreateDate.Year + "年" + r.CreateDate.Month + "月" });
		}

		/// <summary>
		/// 按月统计支出
		/// </summary>
		private ObservableCollection<ReportingModel> GetReportByPaymentFromDB(ReportingSettingModel setting)
		{
			return GetReportFromDB(setting, (int)EnumKindOfCategory.Expend, r => new ReportingModel() { CategoryId = r.CreateDate.Year * 100 + r.CreateDate.Month, CategoryName = r.CreateDate.Year + "年" + r.CreateDate.Month + "月" });
		}
		#endregion

		#region 统计
		/// <summary>
		/// 按配置读取收入或支出账目（转账不计），按报表条目分组统计
		/// </summary>
		/// <param name="setting">配置：时间段、一级类别、账户、关键词</param>
		/// <param name="type">1-收入，2-支出</param>
		/// <param name="lineOf">账目所属的报表条目（CategoryId 为分组键）</param>
		/// <returns></returns>
		private ObservableCollection<ReportingModel> GetReportFromDB(ReportingSettingModel setting, int type, Func<ReportingModel, ReportingModel> lineOf)
		{
			ObservableCollection<ReportingModel> all = new ObservableCollection<ReportingModel>();
			using (DBContext context = new DBContext())
			{
				// Categories and account names go into dictionaries and all records are read with
				// ToList, so the filtering below runs in memory.
				Dictionary<int, CategoryModel> categories = context.CategoryModels.ToDictionary(c => c.Id);
				Dictionary<int, string> accounts = context.AccountModels.ToDictionary(a => a.Id, a => a.Name);
				// Records whose category is missing or of another type than type are dropped, so
				// transfers never appear. The parent falls back to the category itself when
				// ParentCategoryID matches no category. The window covers all of BeginTime's day
				// through all of EndTime's day. CategoryList and AccountList must both be
				// non-null, and a record counts only if its first-level category and its account
				// (income account for income, expenditure account otherwise) are both listed. Desc
				// matching is a case-sensitive substring test.
				var records = from f in context.FinanceAccountingModels.ToList()
							  where categories.ContainsKey(f.CategoryID) && categories[f.CategoryID].Type == type
							  let category = categories[f.CategoryID]
							  let parent = categories.ContainsKey(category.ParentCategoryID) ? categories[category.ParentCategoryID] : category
							  let accountId = type == (int)EnumKindOfCategory.Income ? f.IncomeAccount : f.ExpenditureAccount
							  where f.CreateTime >= setting.BeginTime.Date && f.CreateTime < setting.EndTime.Date.AddDays(1)
							  && setting.CategoryList.Contains(parent.Id)
							  && setting.AccountList.Contains(accountId)
							  && (string.IsNullOrEmpty(setting.Desc) || (f.Desc != null && f.Desc.Contains(setting.Desc)))
							  orderby f.CreateTime descending
							  select new ReportingModel()
							  {
								  FinancialAccountingID = f.Id,
								  CategoryId = category.Id,
								  CategoryName = category.Name,
								  ParentCategoryID = parent.Id,
								  ParentCategoryName = parent.Name,
								  ImageUrl = parent.ImageUrl,
								  Amount = f.Amount,
								  CreateDate = f.CreateTime,
								  Desc = f.Desc,
								  AccountID = accountId,
								  AccountName = accounts.ContainsKey(accountId) ? accounts[accountId] : null,
								  Type = type
							  };

				List<ReportingModel> lines = new List<ReportingModel>();
				// lineOf runs once per record for the key and once per group on its first record,
				// which is the newest because records are ordered newest first; that line gets the
				// group's total Amount and its records, newest first, as Children.
				foreach (var g in records.GroupBy(r => lineOf(r).CategoryId))
				{
					ReportingModel line = lineOf(g.First());
					line.Type = type;
					line.Amount = g.Sum(r => r.Amount);
					line.Children = g.ToList();
					lines.Add(line);
				}
				//条目按分组键排列（类别、账户按编号，月份按先后）：修改金额后条目位置不变，报表页按 ChosenIndex 重新取条目
				all = new ObservableCollection<ReportingModel>(lines.OrderBy(l => l.CategoryId));
				// GetProgress takes the collection by ref and so may replace it; all is returned
				// after the call.
				GetProgress(ref all);
			}
			return all;
		}
		#endregion
	}
}
