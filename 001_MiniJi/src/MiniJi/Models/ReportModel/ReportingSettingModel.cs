using System;
using System.Collections.Generic;

namespace MiniJi.Models.ReportModel
{
    /// <summary>
    /// 账户管理页面的统计设置数据模型
    /// </summary>
    public class ReportingSettingModel
    {
        /// <summary>
        /// 获取或设置时间段范围起始时间
        /// </summary>
        public DateTime BeginTime { get; set; }
        /// <summary>
        /// 获取或设置时间段范围结束时间
        /// </summary>
        public DateTime EndTime { get; set; }
        /// <summary>
        /// 获取或设置参与统计的分类列表
        /// </summary>
        public List<int> CategoryList { get; set; }
        /// <summary>
        /// 获取或设置参与账户统计的账户列表
        /// </summary>
        public List<int> AccountList { get; set; }
        /// <summary>
        /// 获取或设置描述信息
        /// </summary>
        public string Desc { get; set; }
    }
}
