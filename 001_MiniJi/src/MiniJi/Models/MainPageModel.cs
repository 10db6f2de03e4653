
namespace MiniJi.Models
{
    /// <summary>
    /// 主界面显示流水数据
    /// </summary>
    public class MainPageModel
    {
        /// <summary>
        /// 总收入
        /// </summary>
        public decimal IncomeAmount { get; set; }
        /// <summary>
        /// 总支出
        /// </summary>
        public decimal OutcomeAmount { get; set; }
        /// <summary>
        /// 选择的时间模型
        /// </summary>
        public FlagsDateType DateType { get; set; }
    }
}
