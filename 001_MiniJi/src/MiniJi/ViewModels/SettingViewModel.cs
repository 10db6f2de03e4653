/*
 * Backs the settings list. The constructor fills SettingCollection with three entries (account,
 * income category and expend category), each with a localized title, a description and an icon
 * path. MouseLeftBtnUp receives the ListBox, and its selected index picks the settings page to
 * open. The navigation is sent as a Messenger Uri on "token_navigation", which MainPage handles.
 * SetDefaultCommand asks for confirmation and then has SettingDAL reset the data. Notify, required
 * by IObserver, has an empty body.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using MiniJi.Common.AsynDataObservable;
using MiniJi.DAL;
using MiniJi.Models.SettingModel;
using MiniJi.Resources.Localization;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Phone.Controls;
using System.Windows.Controls;


namespace MiniJi.ViewModels
{
    public class SettingViewModel : ViewModelBase, IObserver
    {
        #region path
        /// <summary>
        /// These pages match collection order: index 0 opens account, 1 income and 2 expend.
        /// </summary>
        private const string AccountSettingXamlPath = "/Views/SettingView/AccountSettingView.xaml";//账户设定Xaml
        private const string IncomeSettingXamlPath = "/Views/SettingView/IncomeSettingView.xaml";//收入科目设定Xaml
        private const string ExpendSettingXamlPath = "/Views/SettingView/ExpendSettingView.xaml";//支出科目设定Xaml
        #endregion

        #region 变量
        /// <summary>
        /// Holds the ListBox from the latest MouseLeftBtnUp call.
        /// </summary>
        private ListBox _ListBox;
        private string _ImgUrl;
        private string _SettingName;
        private ObservableCollection<SettingModel> _SettingCollection;
        private SettingModel _SettingModel;
        private RelayCommand<ListBox> _MouseLeftBtnUp = null;
        private ICommand _SetDefaultCommand = null;
        #endregion

        #region 属性
        public string ImgUrl
        {
            get { return _ImgUrl; }
            set
            {
                _ImgUrl = value;
                this.RaisePropertyChanged("ImgUrl");
            }
        }
        public string SettingName
        {
            get { return _SettingName; }
            set
            {
                _SettingName = value;
                this.RaisePropertyChanged("SettingName");
            }
        }
        /// <summary>
        /// Created on first read so the constructor can Add without assigning first; the setter
        /// raises no change notification.
        /// </summary>
        public ObservableCollection<SettingModel> SettingCollection
        {
            get
            {
                if (_SettingCollection == null)
                {
                    _SettingCollection = new ObservableCollection<SettingModel>();
                }
                return _SettingCollection;

            }
            set { _SettingCollection = value; }
        }
        /// <summary>
        /// Created on first read; the constructor reassigns it for each entry, so afterwards it
        /// refers to the third (expend) entry.
        /// </summary>
        public SettingModel SettingModel
        {
            get
            {
                if (_SettingModel == null)
                {
                    _SettingModel = new SettingModel();
                }
                return _SettingModel;

            }
            set
            {
                _SettingModel = value;
                this.RaisePropertyChanged("SettingModel");
            }
        }
        public RelayCommand<ListBox> MouseLeftBtnUp
        {
            get
            {
                // Built on first read and reused afterwards; the setter can replace it.
                return _MouseLeftBtnUp ?? (_MouseLeftBtnUp = new RelayCommand<ListBox>((ListBox SettingList) =>
                {
                    _ListBox = SettingList;
                    // SelectedIndex is -1 when nothing is selected; indexes above 2 fall through
                    // without navigating.
                    if (_ListBox.SelectedIndex > -1)//选择某一项
                    {
                        switch (_ListBox.SelectedIndex)
                        {
                            case 0://账户设定
                                NavigationTo(AccountSettingXamlPath);
                                break;
                            case 1://收入科目设定
                                NavigationTo(IncomeSettingXamlPath);
                                break;
                            case 2://支出科目设定
                                NavigationTo(ExpendSettingXamlPath);
                                break;
                            default:
                                break;
                        }
                    }
                }));
            }
            set { _MouseLeftBtnUp = value; }
        }
        public ICommand SetDefaultCommand
        {
            get
            {
                return _SetDefaultCommand ?? (_SetDefaultCommand = new RelayCommand(() =>
                {
                    // Only OK triggers the reset; Cancel leaves the data as it is.
                    if (MessageBox.Show(I18N.MessageBox_Show_Setting, I18N.MessageBox_Caution, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    {
                        _DAL.ResetData();
                    }
                }));
            }
        }
        #endregion

        #region 缓存
         /// <summary>
         /// One DAL per view model, used by SetDefaultCommand.
         /// </summary>
         private SettingDAL _DAL = new SettingDAL();
        #endregion

        #region 基础事件
        public SettingViewModel()
        {
            try
            {
                // Each block assigns a fresh SettingModel before filling it, so the three entries
                // are distinct objects; each assignment also raises PropertyChanged for
                // SettingModel.
                SettingModel = new SettingModel();
                SettingModel.SettingName = I18N.AccountSetting_Title;
                SettingModel.Desc = I18N.Setting_AccountDesc;
                SettingModel.ImgUrl = "/MiniJi;component/Resources/Icons/account_icon.jpg";
                SettingCollection.Add(SettingModel);

                SettingModel = new SettingModel();
                SettingModel.SettingName = I18N.CategorySetting_IncomeTitle;
                SettingModel.Desc = I18N.Setting_IncomeCategoryDesc;
                SettingModel.ImgUrl = "/MiniJi;component/Resources/Icons/IncomeCategoryIcon.jpg";
                SettingCollection.Add(SettingModel);

                SettingModel = new SettingModel();
                SettingModel.SettingName = I18N.CategorySetting_ExpendTitle;
                SettingModel.Desc = I18N.Setting_ExpendCategoryDesc;
                SettingModel.ImgUrl = "/MiniJi;component/Resources/Icons/ExpendCategoryIcon.jpg";
                SettingCollection.Add(SettingModel);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region 功能实现
        //页面跳转
        private void NavigationTo(string sPagePath)
        {
            // Paths are app-relative; MainPage's "token_navigation" registration performs the
            // navigation.
            Messenger.Default.Send<Uri>(new Uri(sPagePath, UriKind.RelativeOrAbsolute), "token_navigation");
        }
        #endregion

        #region 通知方法

        /// <summary>
        /// Left empty, so no callbacks are handled.
        /// </summary>
        public void Notify(string callbackType, object result)
        {
        }
        #endregion
    }

}
