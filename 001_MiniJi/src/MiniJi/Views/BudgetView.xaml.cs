/*
 * Budget page code-behind, whose Back key handling closes an open budget input box instead of
 * leaving the page.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using MiniJi.Common;

namespace MiniJi.Views
{
    public partial class BudgetView : PhoneApplicationPage
    {
        public BudgetView()
        {
            InitializeComponent();
        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // 预算输入框状态
            if (InputBox.IsOpen())
            {
                InputBox.Hide();
                e.Cancel = true;
            }
        }
    }
}
