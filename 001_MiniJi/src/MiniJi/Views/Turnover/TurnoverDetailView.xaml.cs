/*
 * Page for a single turnover record. On load it sets the two application bar button labels from
 * localized strings. The first button runs the shared TurnoverDetailVM's WriteDatebase command,
 * and the second goes back when the back stack allows.
 */
using System;
using System.Windows;
using Microsoft.Phone.Controls;
using MiniJi.ViewModels;
using MiniJi.Resources.Localization;

namespace MiniJi.Views.Turnover
{
    public partial class TurnoverDetailView : PhoneApplicationPage
    {
        public TurnoverDetailView()
        {
            InitializeComponent();
            this.Loaded += TurnoverDetailView_Loaded;
        }

        /// <summary>
        /// Index 0 is save and 1 is cancel; this order must match the page's application bar.
        /// </summary>
        private void TurnoverDetailView_Loaded(object sender, RoutedEventArgs e)
        {
            (ApplicationBar.Buttons[0] as Microsoft.Phone.Shell.ApplicationBarIconButton).Text = I18N.NewRecord_Save;
            (ApplicationBar.Buttons[1] as Microsoft.Phone.Shell.ApplicationBarIconButton).Text = I18N.NewRecord_Cancel;
        }

        //保存按钮
        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            // The view model comes from ViewModelLocator, so this page and its bindings act on the
            // same instance.
            ViewModelLocator.Instance.TurnoverDetailVM.WriteDatebase.Execute(null);
        }

        //取消按钮
        private void ApplicationBarIconButton_Click_1(object sender, EventArgs e)
        {
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
        }

        //返回键事件
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // Only calls the base, so the back key keeps its default behaviour.
            base.OnBackKeyPress(e);

        }
    }
}
