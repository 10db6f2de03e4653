/*
 * Lazily creates one I18N instance on the first read of Messages and returns that same instance on
 * every later read.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace MiniJi.Resources.Localization
{
    /// <summary>
    /// Consts 管理类
    /// </summary>
    public class I18NManager
    {
        #region 私有成员
        private I18N _I18NResources;
        #endregion

        public I18N Messages
        {
            get { return _I18NResources ?? (_I18NResources = new I18N()); }
        }

    }
}
