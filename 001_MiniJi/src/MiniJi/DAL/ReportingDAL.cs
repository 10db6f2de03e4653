/*
 * Loads reporting data off the calling thread: first-level categories, all accounts, account
 * balances as assets, and several income and payment breakdowns. Each public Get… method starts a
 * new Thread and returns at once with no value. That thread calls the inherited ReadFromDataBase
 * with one of the string keys declared below and a loader delegate, plus the ReportingSettingModel
 * where one is given. The loaders open a fresh DBContext per call and fill an ObservableCollection
 * before the context is disposed. The asset loader then runs GetProgress to turn amounts into
 * Percent values.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading;
using MiniJi.Common.AsynDataObservable;
using MiniJi.DataBase.DBContext;
using MiniJi.DataBase;
using MiniJi.Models;
using MiniJi.Models.ReportModel;
using MiniJi.Models.SettingModel;

namespace MiniJi.DAL
{
	/// <summary>
	/// 报表数据对象
	/// </summary>
	public partial class ReportingDAL : DataBaseOperater
	{
		#region 操作标识
		/// <summary>
		/// 类型
		/// </summary>
		const string GetCategory = "GetAllCategory";
		/// <summary>
		/// 账户
		/// </summary>
		const string GetAccount = "GetALlAccount";
		/// <summary>
		/// 分析类别 支出
		/// </summary>
		const string ReportByCategoryPayment = "ReportByReportCategoryPayment";
		/// <summary>
		/// 分析二级类别 支出
		/// </summary>
		const string ReportBySecondCategoryPayment = "ReportBySecondCategoryPayment";
		/// <summary>
		/// 账户 支出
		/// </summary>
		const string ReportByAccountExpenditure = "ReportByAccountExpenditure";
		/// <summary>
		/// 分析类别 收入
		/// </summary>
		const string ReportByCategoryIncome = "ReportByCategoryIncome";
        /// <summary>
        /// 分析二级类别 收入
        /// </summary>
        const string ReportBySecondCategoryIncome = "ReportBySecondCategoryIncome";
		/// <summary>
		/// 账户 收入
		/// </summary>
		const string ReportByAccountIncome = "ReportByAccountIncome";
		/// <summary>
		/// 资产
		/// </summary>
		const string ReportByAssets = "ReportByAssets";
        /// <summary>
        /// 收入
        /// </summary>
        const string ReportByIncome = "ReportByIncome";
        /// <summary>
        /// 支出
        /// </summary>
        const string ReportByPayment = "ReportByPayment";
		#endregion

		#region 获取报表配置信息 获取类别
		/// <summary>
		/// 获取报表配置信息 获取类别
		/// </summary>
		public  void GetReportSettingCategory()
		{
			// A new Thread is a foreground thread by default, so a read still running keeps the
			// process alive until it finishes; each call starts its own thread, and repeated calls
			// are not serialized.
			Thread readThread = new Thread(() =>
			{
				// The string key tells ReadFromDataBase which operation this is;
				// GetAllCategoryFromDB is passed as a delegate and runs on this worker thread.
				ReadFromDataBase<ObservableCollection<CategoryModel>>(GetCategory,
				   GetAllCategoryFromDB);
			});
			readThread.Start();
		}

		/// <summary>
		/// 获取所有类别
		/// 默认获取一级类别 
		/// </summary>
		/// <returns></returns>
		private ObservableCollection<CategoryModel> GetAllCategoryFromDB()
		{
			ObservableCollection<CategoryModel> all = new ObservableCollection<CategoryModel>();
			try
			{
				using (DBContext context = new DBContext())
				{
					// Only rows whose Classification equals CategoryClass.FirstClassMenu are
					// returned, so second-level categories never reach the report settings list.
					var cate = from c in context.CategoryModels
							   where c.Classification == (int)CategoryClass.FirstClassMenu//一级类别
							   select c;
					// Building the collection enumerates the query here, inside the using block,
					// so rows are read while the context is still open.
					all = new ObservableCollection<CategoryModel>(cate);
				}
			}
			catch (Exception) { throw; }
			return all;
		}
		#endregion

		#region 获取报表配置信息 获取账户
		/// <summary>
		/// 获取报表配置信息 获取账户
		/// </summary>
		public  void GetReportSettingAccount()
		{
			Thread readThread = new Thread(() =>
			{
				// Same pattern as the category read, keyed by GetAccount, with no filter argument.
				ReadFromDataBase<ObservableCollection<AccountModel>>(GetAccount,
				   GetReportSettingAccountFromDB);
			});
			readThread.Start();
		}

		/// <summary>
		/// 获取所有账户
		/// </summary>
		/// <returns></returns>
		private ObservableCollection<AccountModel> GetReportSettingAccountFromDB()
		{
			ObservableCollection<AccountModel> all = new ObservableCollection<AccountModel>();
			try
			{
				using (DBContext context = new DBContext())
				{
					// No filter: every account row is returned.
					var acc = from c in context.AccountModels
							  select c;
					all = new ObservableCollection<AccountModel>(acc);
				}
			}
			catch (Exception) { throw; }
			return all;
		}
		#endregion

		#region 分析类别 支出
		/// <summary>
		/// 分析类别 支出
		/// </summary>
		public void GetReportByCategoryPayment(ReportingSettingModel setting)
		{
			Thread readThread = new Thread(() =>
			{
				// This overload also takes the setting, which is handed through to the loader
				// delegate together with the ReportByCategoryPayment key.
				ReadFromDataBase<ReportingSettingModel, ObservableCollection<ReportingModel>>(ReportByCategoryPayment,
				   GetReportByCategoryPaymentFromDB, setting);
			});
			readThread.Start();
		}
		#endregion

		#region 分析二级类别 支出
		/// <summary>
		/// 分析二级类别 支出
		/// </summary>
		public void GetReportBySecondCategoryPayment(ReportingSettingModel setting)
		{
			Thread readThread = new Thread(() =>
			{
				ReadFromDataBase<ReportingSettingModel, ObservableCollection<ReportingModel>>(ReportBySecondCategoryPayment,
				   GetReportBySecondCategoryPaymentFromDB, setting);
			});
			readThread.Start();
		}
		#endregion

		#region 账户 支出
		/// <summary>
		/// 账户 支出
		/// </summary>
		public void GetReporyByAccountExpenditure(ReportingSettingModel setting)
		{
			Thread readThread = new Thread(() =>
			{
				ReadFromDataBase<ReportingSettingModel, ObservableCollection<ReportingModel>>(ReportByAccountExpenditure,
				   GetReporyByAccountExpenditureFromDB, setting);
			});
			readThread.Start();
		}
		#endregion

		#region 分析类别 收入
		/// <summary>
		/// 分析类别 收入
		/// </summary>
		public void GetReportByCategoryIncome(ReportingSettingModel setting)
		{
			Thread readThread = new Thread(() =>
			{
				ReadFromDataBase<ReportingSettingModel, ObservableCollection<ReportingModel>>(ReportByCategoryIncome,
				   GetReportByCategoryIncomeFromDB, setting);
			});
			readThread.Start();
		}
		#endregion

        #region 分析二级类别 收入
        /// <summary>
        /// 分析二级类别 收入
        /// </summary>
        public void GetReportBySecondCategoryIncome(ReportingSettingModel setting)
        {
            Thread readThread = new Thread(() =>
            {
                ReadFromDataBase<ReportingSettingModel, ObservableCollection<ReportingModel>>(ReportBySecondCategoryIncome,
                   GetReportBySecondCategoryIncomeFromDB, setting);
            });
            readThread.Start();
        }
        #endregion

		#region 账户 收入
		/// <summary>
		/// 账户 收入
		/// </summary>
		public void GetReportByAccountIncome(ReportingSettingModel setting)
		{
			Thread readThread = new Thread(() =>
			{
				ReadFromDataBase<ReportingSettingModel, ObservableCollection<ReportingModel>>(ReportByAccountIncome,
				   GetReportByAccountIncomeFromDB, setting);
			});
			readThread.Start();
		}
		#endregion

		#region 资产
		/// <summary>
		/// 资产
		/// </summary>
		public void GetReportByAssets(ReportingSettingModel setting)
		{
			Thread readThread = new Thread(() =>
			{
				// The setting is handed to ReadFromDataBase along with GetReportByAssetsFromDB
				// under the ReportByAssets key.
				ReadFromDataBase<ReportingSettingModel, ObservableCollection<ReportingModel>>(ReportByAssets,
				   GetReportByAssetsFromDB, setting);
			});
			readThread.Start();
		}

		/// <summary>
		/// 获取资产数据
		/// </summary>
		/// <param name="setting">配置</param>
		/// <returns></returns>
		private ObservableCollection<ReportingModel> GetReportByAssetsFromDB(ReportingSettingModel setting)
		{
			ObservableCollection<ReportingModel> all = new ObservableCollection<ReportingModel>();
			try
			{
				using (DBContext context = new DBContext())
				{
					// Each account becomes one report row, with its name shown as CategoryName and
					// its current AccountBalance as Amount; no date range is applied.
					var acc = from a in context.AccountModels
							  select new ReportingModel()
							  {
								  CategoryName =a.Name,
								  Amount = a.AccountBalance
							  };
					all = new ObservableCollection<ReportingModel>(acc);
					// Percent is filled in after the rows are materialized, so the items passed in
					// already hold their final amounts.
					GetProgress(ref all);
				}
			}
			catch (Exception) { throw; }
			return all;
		}
		#endregion

        #region 收入
        /// <summary>
        /// 收入
        /// </summary>
        public void GetReportByIncome(ReportingSettingModel setting)
        {
            Thread readThread = new Thread(() =>
            {
                ReadFromDataBase<ReportingSettingModel, ObservableCollection<ReportingModel>>(ReportByIncome,
                   GetReportByIncomeFromDB, setting);
            });
            readThread.Start();
        }
        #endregion 

		#region 支出
        /// <summary>
        /// 支出
        /// </summary>
        public void GetReportByPayment(ReportingSettingModel setting)
        {
            Thread readThread = new Thread(() =>
            {
                ReadFromDataBase<ReportingSettingModel, ObservableCollection<ReportingModel>>(ReportByPayment,
                   GetReportByPaymentFromDB, setting);
            });
            readThread.Start();
        }
        #endregion

		#region 计算进度
		/// <summary>
		/// 计算进度
		/// 子类按所有子类中的最大金额计算
		/// </summary>
		/// <param name="items"></param>
		private void GetProgress(ref ObservableCollection<ReportingModel> items)
		{
			// Holds the largest child Amount across all parents, not per parent, so every child
			// bar is scaled against the same value.
			decimal subMaxAmount = 0;
			// An empty list leaves nothing to scale and the method returns without changes.
			if (items.Any())//存在
			{
				// Top-level rows are scaled against their own largest Amount. Example: amounts 50
				// and 200 give a max of 200, so the percents are 25 and 100.
				decimal maxAmount = items.Max(p => p.Amount);

				foreach (ReportingModel item in items)
				{
					// When the top amount is zero or negative, every top-level Percent is set to
					// 0, which also avoids dividing by that value.
					if (maxAmount > 0)
					{
						// A row equal to the max is set to exactly 100 instead of going through
						// the division.
						item.Percent = maxAmount == item.Amount ? 100 : item.Amount / maxAmount * 100;
					}
					else
					{
						item.Percent = 0;
					}

					// Rows whose Children are null or empty are skipped; they add nothing to the
					// shared child maximum.
					if (item.Children != null && item.Children.Any())//存在子类
					{
						decimal subAmount = item.Children.Max(p => p.Amount);
						if (subMaxAmount < subAmount)
						{
							subMaxAmount = subAmount;
						}
					}
				}

				// A second pass is needed because the shared child maximum is known only after the
				// first loop has seen every parent.
				foreach (ReportingModel item in items)
				{
					if (item.Children != null && item.Children.Any())//存在子类
					{
						foreach (ReportingModel subItem in item.Children)
						{
							// Example: children 30 and 60 under one parent and 120 under another
							// give subMaxAmount 120, so the percents are 25, 50 and 100.
							subItem.Percent = subItem.Amount == subMaxAmount ? 100 : subItem.Amount / subMaxAmount * 100;
						}
					}
				}
			}
		}
		#endregion
	}
}
