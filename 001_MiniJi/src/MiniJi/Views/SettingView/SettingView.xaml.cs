/*
 * Settings page that fills its titles and menu text from localized resources once it has loaded.
 * Its app bar button forwards to the shared settings view model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using MiniJi.ViewModels;
using MiniJi.Resources.Localization;

namespace MiniJi.Views
{
    public partial class SettingView : PhoneApplicationPage
    {
        public SettingView()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(SettingView_Loaded);
        }

        private void SettingView_Loaded(object sender, RoutedEventArgs e)
        {
            // The texts are assigned in code, and MenuItems[0] must be an ApplicationBarMenuItem
            // or the cast fails.
            this.ApplicationTitle.Text = I18N.ApplicationTitle;
            this.PageTitle.Text = I18N.NavigationView_Setting;
            ((ApplicationBarMenuItem)this.ApplicationBar.MenuItems[0]).Text = I18N.SettingAppBar_ItemName;
        }

        private void btnAppbarSetDefault_Click(object sender, EventArgs e)
        {
            // The command runs with a null parameter via the locator's singleton view model.
            ViewModelLocator.Instance.SettingVM.SetDefaultCommand.Execute(null);
        }
    }
}
