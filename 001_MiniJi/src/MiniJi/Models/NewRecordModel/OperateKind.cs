namespace MiniJi.Models.NewRecordModel
{
    /// <summary>
    /// 操作类型  1:收入  2:支出
    /// </summary>
    public enum OperateKind
    {
        /// <summary>
        /// 收入
        /// </summary>
        Income = 1,

        /// <summary>
        /// 支出
        /// </summary>
        Expend = 2
    }
}
