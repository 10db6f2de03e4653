/*
 * Report edit page code-behind. It localizes the application bar button labels, has Save run the
 * edit view model's WriteDatebase command and has Cancel go back when there is a previous page,
 * and it clears the report view model's bIsEdited flag whenever the user leaves the page.
 */
using System;
using System.Windows;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using MiniJi.Models.ReportModel;
using MiniJi.ViewModels;
using MiniJi.Resources.Localization;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;

namespace MiniJi.Views.ReportView
{
    public partial class ReportEditView : PhoneApplicationPage
    {
        public ReportEditView()
        {
            InitializeComponent();
            (ApplicationBar.Buttons[0] as ApplicationBarIconButton).Text = I18N.NewRecord_Save;
            (ApplicationBar.Buttons[1] as ApplicationBarIconButton).Text = I18N.NewRecord_Cancel;
        }

        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            ViewModelLocator.Instance.ReportEditVM.WriteDatebase.Execute(null);

        }

        private void ApplicationBarIconButton_Click_1(object sender, EventArgs e)
        {
            // Going back is tried only when the navigation history has an entry to return to.
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            //重置修改页的状态
            ViewModelLocator.Instance.ReportFormsVM.bIsEdited = false;
        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            base.OnBackKeyPress(e);
        }

      
    }

   
}
