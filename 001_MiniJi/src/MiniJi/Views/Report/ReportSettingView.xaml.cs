/*
 * Code-behind for the report settings page. It supplies summary callbacks for the category and
 * account pickers, and it blocks the back key while the chosen end date is before the start date.
 * The summary callbacks also copy the selected IDs into ReportFormsVM, so storing the selection
 * happens as a side effect of producing the picker's summary text.
 */
using System.Collections;
using System.ComponentModel;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Phone.Controls;
using MiniJi.Models.ReportModel;
using MiniJi.Resources.Localization;
using MiniJi.ViewModels;

namespace MiniJi.Views.Report
{
    public partial class ReportSetting : PhoneApplicationPage
    {
        public ReportSetting()
        {
            this.InitializeComponent();

            // Each picker calls its delegate with the selected items to get the text it displays.
            this.CategoryList1.SummaryForSelectedItemsDelegate = SummarizeCategory;
            this.AccountList1.SummaryForSelectedItemsDelegate = SummarizeAccount;
        }

        protected override void  OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
        }

        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            // Cancelling the back key keeps the user on the page until the date range is valid.
            if (ViewModelLocator.Instance.ReportSettingVM.EndDateTime < ViewModelLocator.Instance.ReportSettingVM.StartDateTime)
            {
                MessageBox.Show(I18N.Report_MessageBoxText, I18N.Report_MessageBoxTitle, MessageBoxButton.OK);
                e.Cancel = true;
            }


        }

        //选择的账户条件
        private string SummarizeAccount(IList items)
        {
            var text = I18N.Report_All;
            // A null list returns the "all" text and leaves the stored IDs as they were. Otherwise
            // the stored IDs are replaced by the IDs of the current selection.
            if (items != null)
            {
                text = I18N.Report_Chosen;
                ViewModelLocator.Instance.ReportFormsVM.AccountSelelctItems.Clear();
                foreach (var item in items)
                {
                    int value = (item as AccountMessage).ID;
                    ViewModelLocator.Instance.ReportFormsVM.AccountSelelctItems.Add(value);
                }
            }
            return text;
        }

        //选择的分类条件
        private string SummarizeCategory(IList items)
        {
            var text = I18N.Report_All;
            // Same as SummarizeAccount, but fills CategorySelectItems from CategoryMessage IDs.
            if (items != null)
            {
                text = I18N.Report_Chosen;
                ViewModelLocator.Instance.ReportFormsVM.CategorySelectItems.Clear();
                foreach (var item in items)
                {
                    int value = (item as CategoryMessage).ID;
                    ViewModelLocator.Instance.ReportFormsVM.CategorySelectItems.Add(value);
                }
            }
            return text;
        }

    }
}
