using System;
using System.Collections.Generic;
using Microsoft.Phone.Shell;
using MiniJi.Common;
using MiniJi.DAL;
using MiniJi.DataBase;
namespace MiniJi.Models.ReportModel
{
    /// <summary>
    /// 报表信息
    /// </summary>
    public class ReportingModel
    {
        /// <summary>
        /// 类型Id
        /// </summary>
        public int CategoryId { get; set; } 
        /// <summary>
        /// 类型
        /// </summary>
        public string CategoryName { get; set; }
        /// <summary>
        /// 金额
        /// </summary>
        public decimal Amount { get; set; } 
        /// <summary>
        /// 占总额的百分比
        /// </summary>
        public decimal Percent { get; set; }
        /// <summary>
        /// 父Id
        /// </summary>
        public int ParentCategoryID { get; set; }
        /// <summary>
        /// 父类型
        /// </summary>
        public string ParentCategoryName { get; set; }
        /// <summary>
        /// 账目日期
        /// </summary>
        public DateTime CreateDate { get; set; }
        /// <summary>
        /// 子类型
        /// </summary>
        public IList<ReportingModel> Children { get; set; }
        /// <summary>
        /// 获取或设置Key
        /// </summary>
        public string Key { get; set; } 

        /// <summary>
        /// 获取或设置主类型图片
        /// </summary>
        public string ImageUrl { get; set; } 

        /// <summary>
        ///与主类型对应的交易类型：支出 收入
        /// </summary>
        public int Type { get; set; }
        
        /// <summary>
        /// 备注
        /// </summary>
        public string Desc { get; set; }
        
        /// <summary>
        /// 账户ID
        /// </summary>
        public int FinancialAccountingID { get; set; }
        /// <summary>
        /// 帐号ID
        /// </summary>
        public int AccountID { get; set; } 
        /// <summary>
        /// 账号名
        /// </summary>
         public string AccountName{get; set; }

      
    }


}
