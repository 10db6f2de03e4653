/*
 * Tells whether a category counts as Income (1) or Expend (2).
 */
namespace MiniJi.Models.SettingModel
{
    /// <summary>
    /// 分类的收支类型，即分类的Type
    /// </summary>
    public enum EnumKindOfCategory
    {
        Income = 1,
        Expend = 2
    }
}
