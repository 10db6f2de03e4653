/*
 * Display models for reports and pickers. ReportMessageModel and SubreportMessage turn a numeric
 * spend and rate into display strings when they are constructed, and SubreportMessage also wraps
 * its parent category in brackets. SubReportModel is a list of ReportingModel rows tagged with a
 * date string. CategoryMessage and AccountMessage pair a name with an ID. All state lives in plain
 * properties, and none of these classes calls another.
 */
using System;
using System.Collections.Generic;

namespace MiniJi.Models.ReportModel
{
    /// <summary>
    /// 报表情况
    /// </summary>
    public class ReportMessageModel
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="category"></param>
        /// <param name="spend"></param>
        /// <param name="rate"></param>
        public ReportMessageModel(string category, double spend, double rate)
        {
            Category = category;
            // Spend is stored already formatted, with a yen sign and two decimals rounded by F2:
            // 12.5 becomes "￥12.50" and 3.456 becomes "￥3.46". The numeric value itself is not
            // kept.
            Spend = "￥" + String.Format("{0:F2}", spend);
            // Rate keeps whatever Convert.ToString gives for the double under the current culture,
            // with no fixed number of decimals.
            Rate = Convert.ToString(rate);
        }
        /// <summary>
        /// Get/Set Category
        /// </summary>
        public string Category { get; set; }
   
         
        /// <summary>
        /// Get/Set Spend
        /// </summary>
        public string Spend {get;set; }
         
        /// <summary>
        /// Get/Set Rate
        /// </summary>
         
        public string Rate {get;set; }





    }
    /// <summary>
    /// 日期信息
    /// </summary>
    public class SubReportModel : List<ReportingModel>
    {
        /// <summary>
        /// Get/Set DataTime
        /// </summary> 
        public string DataTime { get; set; } 
    }

    public class SubreportMessage
    {
        private string _subcategory;
        private string _parentcategory;
        private string _spend;
        public SubreportMessage(string parentCategory, string subCategory, double spend, double rate)
        {
            // This goes through the ParentCategory setter, so the bracket wrapping applies and
            // parentCategory must not be null, because StartsWith is called on it.
            ParentCategory = parentCategory;
            SubCategory = subCategory;
            // This uses the same formatting as ReportMessageModel.Spend. Assigning Spend later
            // skips that formatting and stores the string as given.
            Spend = "￥" + String.Format("{0:F2}", spend);
            Rate = Convert.ToString(rate);

        }
        /// <summary>
        /// Get/Set SubCategory
        /// </summary>
        public string SubCategory 
        {
            get { return _subcategory; }
            set { _subcategory=value;}
        }
        /// <summary>
        /// Get/Set ParentCategory
        /// </summary>
        public string ParentCategory 
        {
            get { return _parentcategory; }
            set 
            {
                _parentcategory = value;
                // The value is wrapped unless it both starts with "[" and ends with "]". So "Food"
                // becomes "[Food]", "[Food]" is left alone, and "[Food" becomes "[[Food]".
                if (!_parentcategory.StartsWith("[") || !_parentcategory.EndsWith("]"))
                {
                    _parentcategory = "[" + _parentcategory + "]";
                }

            }
        }
        /// <summary>
        /// Get/Set Spend
        /// </summary>
        public string Spend 
        {
            get { return _spend; }
            set { _spend = value; }
        }
        /// <summary>
        /// 比率
        /// </summary> 
        public string Rate {get;set;}
    }

    /// <summary>
    /// 类型选项
    /// </summary>
    public class CategoryMessage
    {
        public CategoryMessage(string name, int id)
        {
            Name = name;
            ID = id;
        }
        /// <summary>
        /// 类型名
        /// </summary>
        public string Name
        {
            get;
            set;
        }
        /// <summary>
        /// 类型ID
        /// </summary>
        public int ID
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 账户选项
    /// </summary>
    public class AccountMessage
    {
        /// <summary>
        /// The parameterless constructor leaves Name null and ID at 0 until they are set.
        /// </summary>
        public AccountMessage()
        {
           
        }
        public AccountMessage(string name, int id)
        {
            Name = name;
            ID = id;
        }
        /// <summary>
        /// 账户名
        /// </summary>
        public string Name
        {
            get;
            set;
        }
        /// <summary>
        /// 账户ID
        /// </summary>
        public int ID
        {
            get;
            set;
        }
    }
}
