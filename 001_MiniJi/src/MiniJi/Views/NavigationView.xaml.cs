/*
 * Page that only builds the user interface declared in its XAML; it keeps no state and handles no
 * events in code.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using MiniJi.ViewModels;
using MiniJi.ViewModels.ReportsViewModel;

namespace MiniJi.Views
{
    /// <summary>
    /// 按分类形显示的页面
    /// </summary>
    public partial class NavigationView : PhoneApplicationPage
    {
        /// <summary>
        /// 构造一个页面
        /// </summary>
        public NavigationView()
        {
            InitializeComponent();
            
        }
    }
}
