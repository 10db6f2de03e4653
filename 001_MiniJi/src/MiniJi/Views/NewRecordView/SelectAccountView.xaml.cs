/*
 * Phone page that navigates back when a true bool arrives on the messenger token
 * IsAccountSelectionCompleted. A false value is ignored, and nothing happens when there is no back
 * entry.
 */
using Microsoft.Phone.Controls;
using GalaSoft.MvvmLight.Messaging;

namespace MiniJi.Views.NewRecordView
{
    public partial class SelectAccountView : PhoneApplicationPage
    {
        public SelectAccountView()
        {
            InitializeComponent();
            Messenger.Default.Register<bool>(this, "IsAccountSelectionCompleted", (IsGoback) =>
            {
                if (IsGoback)
                    AccountSelected();
            });
        }



        public void AccountSelected()
        {
            if (NavigationService.CanGoBack)
                NavigationService.GoBack();
        }
    }
}
