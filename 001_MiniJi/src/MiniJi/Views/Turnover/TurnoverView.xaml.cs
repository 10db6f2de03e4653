/*
 * Income and expense detail page code-behind. It labels its application bar button once the page
 * loads, asks TurnoverVM to load the current month's records only on a fresh forward navigation,
 * and sends a navigation message to open the filter page when the button is pressed.
 */
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using GalaSoft.MvvmLight.Messaging;
using MiniJi.Resources.Localization;
using MiniJi.ViewModels;

namespace MiniJi.Views.Turnover
{
    public partial class TurnoverView : PhoneApplicationPage
    {
        /// <summary>
        /// 收支明细页
        /// </summary>
        public TurnoverView()
        {
            InitializeComponent();
            // The button label is set in the Loaded handler, after the page has loaded.
            this.Loaded += new RoutedEventHandler(TurnoverView_Loaded);
        }

        /// <summary>
        /// 收支明细页面加载的时候
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void TurnoverView_Loaded(object sender, RoutedEventArgs e)
        {
            (ApplicationBar.Buttons[0] as ApplicationBarIconButton).Text = I18N.Turnoverset;
        }


        /// <summary>
        /// 当前检索账目数据
        /// </summary>
        /// <param name="e"></param>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // Records load only on a new navigation, so coming back from the filter page through
            // the Back key does not reload them here.
            if (e.NavigationMode == NavigationMode.New)
            {
                //// 显示当前月份的账目数据
                ViewModelLocator.Instance.TurnoverVM.TurnoverLoading.Execute(true);
            }
            
            base.OnNavigatedTo(e);
        }
        /// <summary>
        /// 跳转筛选页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            // The filter page is opened by sending its relative URI with the "token_navigation"
            // message, and this page does not navigate directly.
            string TurnoverFilter = "/Views/TurnoverView/TurnoverFilterView.xaml";
            Messenger.Default.Send<Uri>(new Uri(TurnoverFilter, UriKind.Relative), "token_navigation");
        }

    }


}
