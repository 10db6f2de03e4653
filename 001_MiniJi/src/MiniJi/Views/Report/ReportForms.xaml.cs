/*
 * Wires the report forms page to the shared ReportForms view model: navigating in resets its data,
 * loading runs its loading command, leaving stores the list selection, and the app bar button runs
 * the settings navigation command.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using MiniJi.Resources.Localization;
using MiniJi.ViewModels;
using MiniJi.Models;

namespace MiniJi.Views.Report
{
    public partial class ReportForms : PhoneApplicationPage
    {
        // Constructor
        public ReportForms()
        {
            InitializeComponent();
            ((ApplicationBarIconButton)ApplicationBar.Buttons[0]).Text = I18N.Report_SetButton;
            this.Loaded += new RoutedEventHandler(ReportForms_Loaded);
        }

        void ReportForms_Loaded(object sender, RoutedEventArgs e)
        {
            ViewModelLocator.Instance.ReportFormsVM.ReportFormsLoading.Execute(null);
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // This runs on every navigation to this page.
            ViewModelLocator.Instance.ReportFormsVM.ResetData();
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            // This copies the list's selected index into the shared view model before leaving; it
            // is -1 when no item is selected.
            ViewModelLocator.Instance.ReportFormsVM.ChosenIndex = this.listbox.SelectedIndex;
        }

        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            ViewModelLocator.Instance.ReportFormsVM.NavigateToSettingCommand.Execute(null);
        }
    }
}
