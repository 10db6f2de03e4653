using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using MiniJi.Resources.Localization;
using Microsoft.Phone.Shell;
using MiniJi.Common;
using GalaSoft.MvvmLight.Messaging;
using MiniJi.ViewModels;
using MiniJi.Models;

namespace MiniJi.Views.Report
{
    public partial class ReportDetail : PhoneApplicationPage
    {
        public ReportDetail()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handles navigating to this page by resetting the sub report.
        /// </summary>
        /// <param name="e">event data</param>
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            // Runs on every arrival at the page, including a return by Back, so the sub report is
            // reset each time the page is shown.
            ViewModelLocator.Instance.ReportDetailVM.ResetSubReport();
        }

        /// <summary>
        /// Handle the back key being pressed.
        /// </summary>
        /// <param name="e">event data</param>
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // Back navigation here is left to the base page.
            base.OnBackKeyPress(e);
        }
    }
}
