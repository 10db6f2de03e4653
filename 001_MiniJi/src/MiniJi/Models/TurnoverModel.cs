using System;
using System.Collections.Generic;

namespace MiniJi.Models
{
    /// <summary>
    /// 流水账数据Model类
    /// </summary>
    public class TurnoverModel : List<PerTurnoverDetails>
    {
        /// <summary>
        /// 每个Item的头部显示的日期
        /// </summary>
        public string DataTime { get; set; }
        /// <summary>
        /// 每个Item的收入总和
        /// </summary>
        public decimal IncomeAmount { get; set; }
        /// <summary>
        /// 每个Item的支出总和
        /// </summary>
        public decimal ExpensesAmount { get; set; }
    }

    /// <summary>
    /// 流水账，每个账目的详细
    /// </summary>
    public class PerTurnoverDetails
    {
        /// <summary>
        /// Leaves every property at its default: null strings, zero ids and amounts, and
        /// DateTime.MinValue for DetailsDataTime. Each field must be set after construction.
        /// </summary>
        public PerTurnoverDetails()
        {

        }
        /// <summary>
        /// 每个Iterm中的详细中的详细的日期和时间
        /// </summary>
        public DateTime DetailsDataTime { get; set; }
        /// <summary>
        /// 详细账目描述
        /// </summary>
        public string DetailsDescription { get; set; }
        /// <summary>
        /// 账目金额
        /// </summary>
        public decimal DetailsAmount { get; set; }
        /// <summary>
        /// 账目类别
        /// </summary>
        public string ImagePath { get; set; }
        /// <summary>
        /// 类别的ID
        /// </summary>
        public int Type { get; set; }
        /// <summary>
        /// 账目的ID
        /// </summary>
        public int DetailsID { get; set; }
        /// <summary>
        /// KeyWord
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Nothing in this class links these account names to the UID fields below.
        /// </summary>
        public string Income_Account { get; set; }

        public string Expend_Account { get; set; }

        public int IncomeUID { get; set; }

        public int ExpendUID { get; set; }

        /// <summary>
        /// TypeId and Type are independent properties, so setting one does not change the other.
        /// </summary>
        public int TypeId { get; set; }
        public int ParentID { get; set; }

        public string Comments { get; set; }
    
    }

    /// <summary>
    /// 进入流水账之时的参数
    /// </summary>
    public class TurnoverParam
    {
        //构造方法。初始化类型和账户列表
        public TurnoverParam()
        {
            // Both filter lists start empty rather than null, so callers can add ids directly.
            // IsTypeAll and IsAccountAll are separate flags that nothing here keeps in step with
            // these lists.
            Account = new List<int>();
            Type = new List<int>();
        }
        /// <summary>
        /// 筛选账目的开始日期
        /// </summary>
        public DateTime StartDate { get; set; }
        /// <summary>
        /// 筛选账目的结束日期
        /// </summary>
        public DateTime EndDate { get; set; }
        /// <summary>
        /// 筛选账目的账目类别
        /// </summary>
        public List<int> Type { get; set; }
        /// <summary>
        /// 筛选账目的账户
        /// </summary>
        public List<int> Account { get; set; }
        /// <summary>
        /// 是否为全部选择
        /// </summary>
        public bool IsTypeAll { set; get; }
        /// <summary>
        /// 是否为全部账户类型
        /// </summary>
        public bool IsAccountAll { set; get; }
        /// <summary>
        /// 筛选账目的关键词
        /// </summary>
        public string Keyword { get; set; }
    }
}
