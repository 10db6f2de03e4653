/*
 * Names the levels a category can sit at; only the first-class menu level, valued 1, is defined.
 */
namespace MiniJi.Models.SettingModel
{
    /// <summary>
    /// 分类的级别，即分类的Classification
    /// </summary>
    public enum CategoryClass
    {
        FirstClassMenu = 1
    }
}
