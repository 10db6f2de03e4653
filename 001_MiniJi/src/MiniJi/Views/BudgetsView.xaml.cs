/*
 * Hosts the budgets page and makes the hardware Back key close an open InputBox instead of leaving
 * the page.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using MiniJi.Common;
using System.ComponentModel;

namespace MiniJi.Views
{
    public partial class BudgetsView : PhoneApplicationPage
    {
        public BudgetsView()
        {
            InitializeComponent();
        }

        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            if (InputBox.IsOpen())
            {
                InputBox.Hide();
                // Cancelling only in this case keeps normal back navigation when no input box is
                // showing.
                e.Cancel = true;
            }
        }
    }
}
