/*
 * Filter page for the turnover list. Two multi-select pickers get summary delegates that produce
 * display text and also copy the picked items into TurnoverVM's selection collections, or copy
 * every item when the selection is null. Done and the back key both reject a start time later than
 * the end time, then run TurnoverVM.TurnoverLoading with false. Cancel goes back and runs it with
 * true. On a new navigation, TurnoverFilterVM.Loading fills the filter data.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using MiniJi.ViewModels;
using MiniJi.Resources.Localization;

namespace MiniJi.Views.Turnover
{
    public partial class TurnoverFilterView : PhoneApplicationPage
    {
        public TurnoverFilterView()
        {
            InitializeComponent();
            // The picker calls these delegates whenever it needs summary text, so syncing the
            // selections happens as a side effect of that call.
            this.AccountName.SummaryForSelectedItemsDelegate = SummarizeAccount;
            this.CategoryName.SummaryForSelectedItemsDelegate = SummarizeCategory;
        }
        
        //帐户摘要
        private string SummarizeAccount(IList items)
        {
            // Example: null refills AccountSelelctItems with every AllAccountItems entry and
            // returns the "all" text; a list of two leaves exactly those two and returns the
            // "selected" text, even for an empty list.
            string sSummary = "";

            sSummary = I18N.TurnoverAll;
            if (items != null)
            {
                ViewModelLocator.Instance.TurnoverVM.AccountSelelctItems.Clear();
                sSummary = I18N.TurnoverSelect;
                //自定义
                foreach (var item in items)
                {
                    // The cast requires the picker's items to be KeyValueModel.
                    var kv = (Models.KeyValueModel)item;
                    ViewModelLocator.Instance.TurnoverVM.AccountSelelctItems.Add(kv);     
                }
            }
            else
            {
                ViewModelLocator.Instance.TurnoverVM.AccountSelelctItems.Clear();
                foreach (var item in ViewModelLocator.Instance.TurnoverVM.AllAccountItems)
                {
                    ViewModelLocator.Instance.TurnoverVM.AccountSelelctItems.Add(item);
                }
            }
            return sSummary;
        }

        //科目摘要
        private string SummarizeCategory(IList items)
        {
            // Same rule as SummarizeAccount, applied to CategorySelectItems and AllCategoryItems.
            string sSummary = "";
            sSummary = I18N.TurnoverAll;
            if (items!=null)
	         {
                ViewModelLocator.Instance.TurnoverVM.CategorySelectItems.Clear();
                sSummary = I18N.TurnoverSelect;
                //自定义
                foreach (var item in items)
                {
                    var kv = (Models.KeyValueModel)item;
                    ViewModelLocator.Instance.TurnoverVM.CategorySelectItems.Add(kv);     
                }    
	        }
            else
            {
                ViewModelLocator.Instance.TurnoverVM.CategorySelectItems.Clear();
                foreach (var item in ViewModelLocator.Instance.TurnoverVM.AllCategoryItems)
                {
                    ViewModelLocator.Instance.TurnoverVM.CategorySelectItems.Add(item);
                }
            }
          return sSummary;
        }

        //完成
        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            DateTime startTime = ViewModelLocator.Instance.TurnoverFilterVM.StartDateTime;
            DateTime endTime = ViewModelLocator.Instance.TurnoverFilterVM.EndDateTime;
            // Equal times pass; only a start after the end is rejected, and the user stays on the
            // page.
            if (startTime > endTime)
            {
                MessageBox.Show(I18N.TurnoverTime_Error);
                return;
            }
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
            // Done passes false to TurnoverLoading and Cancel passes true.
            ViewModelLocator.Instance.TurnoverVM.TurnoverLoading.Execute(false);
        }

        //取消
        private void ApplicationBarIconButton_Click_1(object sender, EventArgs e)
        {
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
            ViewModelLocator.Instance.TurnoverVM.TurnoverLoading.Execute(true);
        }

        //返回键事件
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            DateTime startTime = ViewModelLocator.Instance.TurnoverFilterVM.StartDateTime;
            DateTime endTime = ViewModelLocator.Instance.TurnoverFilterVM.EndDateTime;
            if (startTime > endTime)
            {
                MessageBox.Show(I18N.TurnoverTime_Error);
                // Cancelling the back key keeps the page open so the dates can be corrected.
                e.Cancel = true;
                return;
            }
            // With valid dates, the back key behaves like Done.
            ViewModelLocator.Instance.TurnoverVM.TurnoverLoading.Execute(false);
            base.OnBackKeyPress(e);
        }

        //首次加载时指向绑定
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // Returning to this page by Back keeps the current filter values instead of reloading
            // them.
            if (e.NavigationMode == System.Windows.Navigation.NavigationMode.New)
            {
                ViewModelLocator.Instance.TurnoverFilterVM.Loading.Execute(null);
            }

            base.OnNavigatedTo(e);
        }
    }
}
