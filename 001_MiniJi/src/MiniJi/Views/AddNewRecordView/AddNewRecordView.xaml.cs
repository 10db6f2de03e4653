/*
 * Code-behind for the add-record page, which forwards app-bar clicks and the back key to the
 * shared AddNewRecordViewModel from ViewModelLocator. It listens for the "IsCancelAddNewRecord"
 * message that DoCancel sends and then leaves the page, so both saving and cancelling end by going
 * back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using MiniJi.ViewModels;
using MiniJi.Resources.Localization;
using GalaSoft.MvvmLight.Messaging;

namespace MiniJi.Views.AddNewRecordView
{
    public partial class AddNewRecordView : PhoneApplicationPage
    {
        public AddNewRecordView()
        {
            // This must run first, because the ApplicationBar buttons used below come from the
            // loaded XAML. Their texts are set by index, so button 0 must be the save button and
            // button 1 the cancel button.
            InitializeComponent();

            ((Microsoft.Phone.Shell.ApplicationBarIconButton)ApplicationBar.Buttons[0]).Text = I18N.NewRecord_Save;
            ((Microsoft.Phone.Shell.ApplicationBarIconButton)ApplicationBar.Buttons[1]).Text = I18N.NewRecord_Cancel;

            Messenger.Default.Register<bool>(this, "IsCancelAddNewRecord", (CanGoBack) => 
            {
                if (CanGoBack == true)
                    GoBackTo();
            });
        }

        private void GoBackTo()
        {
            // Guards against an empty back stack, where GoBack would throw.
            if (NavigationService.CanGoBack)
                NavigationService.GoBack();
        }
        private void SaveButtonClicked(object sender, EventArgs e)
        {
            ViewModelLocator.Instance.AddNewRecordVM.DoSaveData();
        }
        private void CancelButtonClicked(object sender, EventArgs e)
        {
            ViewModelLocator.Instance.AddNewRecordVM.DoCancel();
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            // Loads accounts only on a fresh navigation, not when the user returns to this page
            // from another one.
            if (e.NavigationMode == System.Windows.Navigation.NavigationMode.New)
            {
                ViewModelLocator.Instance.AddNewRecordVM.loadData();
            }
            base.OnNavigatedTo(e);
        }
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // Resets the view model and sends the go-back message before the default back-key
            // handling runs.
            ViewModelLocator.Instance.AddNewRecordVM.DoCancel();
            base.OnBackKeyPress(e);
        }
    }
}
