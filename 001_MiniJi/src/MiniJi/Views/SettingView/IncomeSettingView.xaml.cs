/*
 * Code-behind for a page that lists income categories and shows an overlay panel, gridShow, for
 * adding or editing one. Each context menu item carries its CategorySettingModel in its Tag, and
 * that model is stored in IncomeCateSettingVM.CategoryModel before the view model's edit, delete
 * or set-default command runs. The add button and the edit menu open the panel in different ways.
 * EditData closes the panel with the matching storyboard, restores the application bar and empties
 * the text boxes.
 */
using Microsoft.Phone.Controls;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using MiniJi.Resources.Localization;
using MiniJi.ViewModels;

namespace MiniJi.Views
{
    public partial class IncomeSettingView : PhoneApplicationPage
    {
        public IncomeSettingView()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(IncomeSettingView_Loaded);
        }

        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            // While the panel is open, Back closes the panel and cancels the navigation, so the
            // user stays on the page.
            if (this.gridShow.Visibility == Visibility.Visible)
            {
                EditData();
                e.Cancel = true;
            }
            base.OnBackKeyPress(e);
        }

        /// <summary>
        /// The application bar's button text is set here from localized resources because the bar's
        /// buttons cannot take data bindings.
        /// </summary>
        private void IncomeSettingView_Loaded(object sender, RoutedEventArgs e)
        {
            (this.ApplicationBar.Buttons[0] as ApplicationBarIconButton).Text = I18N.btnAdd;
            ApplicationTitle.Text = I18N.NavigationView_Setting;
        }


        /// <summary>
        /// Edit item data
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditItem_Click(object sender, RoutedEventArgs e)
        {
            ClearCategoryData();

            MenuItem menuItem = new MenuItem();

            menuItem = sender as MenuItem;

            // The menu item's Tag must hold a CategorySettingModel; otherwise CategoryModel
            // becomes null and reading CateName throws.
            ViewModelLocator.Instance.IncomeCateSettingVM.CategoryModel = menuItem.Tag as Models.SettingModel.CategorySettingModel;
            txtCateName.Text = ViewModelLocator.Instance.IncomeCateSettingVM.CategoryModel.CateName;
            txtMemo.Text = ViewModelLocator.Instance.IncomeCateSettingVM.CategoryModel.Desc;

            this.gridShow.Visibility = Visibility.Visible;

            // Hiding the application bar here is what EditData reads as the edit case;
            // BooAddOrEdit false marks editing, while the add button sets it to true.
            this.ApplicationBar.IsVisible = false;
            CateStoryboardShow.Begin();
            ViewModelLocator.Instance.IncomeCateSettingVM.BooAddOrEdit = false;
        }

        /// <summary>
        /// Delete item and confirm 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteItem_Click(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;
            ViewModelLocator.Instance.IncomeCateSettingVM.CategoryModel = menuItem.Tag as Models.SettingModel.CategorySettingModel;
            ViewModelLocator.Instance.IncomeCateSettingVM.IncomeCateDeleteCommand.Execute(null);
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            ViewModelLocator.Instance.IncomeCateSettingVM.IsSub = false;
            ViewModelLocator.Instance.IncomeCateSettingVM.IncomeCateEditCommand.Execute(null);
            // The panel closes only when IsMessageBox is true after the edit command has run;
            // otherwise it stays open with its text.
            if (ViewModelLocator.Instance.IncomeCateSettingVM.IsMessageBox)
            {
                EditData();
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            EditData();
        }

        private void EditData()
        {
            // A hidden application bar means the edit path opened the panel, so EditStoryboardHide
            // runs; otherwise the add path opened it and CateStoryboardHide runs.
            if (!this.ApplicationBar.IsVisible)
            {
                EditStoryboardHide.Begin();
            }
            else
            {
                CateStoryboardHide.Begin();
            }

            this.gridShow.Visibility = Visibility.Collapsed;
            this.ApplicationBar.IsVisible = true;
            ClearCategoryData();

        }

        private void ClearCategoryData()
        {
            txtCateName.Text = string.Empty;
            txtMemo.Text = string.Empty;
        }



        private void btnAppBarAdd_Click(object sender, EventArgs e)
        {
            ClearCategoryData();
            // Stopping both hide storyboards keeps a close animation that is still running from
            // acting on the panel as it opens. The panel opens only if it is collapsed, but add
            // mode and the first-level classification are set either way.
            CateStoryboardHide.Stop();
            EditStoryboardHide.Stop();

            if (gridShow.Visibility == Visibility.Collapsed)
            {
                CateEditShow.Visibility = Visibility.Visible;
                gridShow.Visibility = Visibility.Visible;
                CateStoryboardMove.Begin();
                btnCateCancel.Focus();
            }

            ViewModelLocator.Instance.IncomeCateSettingVM.BooAddOrEdit = true;
            ViewModelLocator.Instance.IncomeCateSettingVM.Classification = (int)Models.SettingModel.CategoryClass.FirstClassMenu;
        }

        private void menuDefault_Click(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;
            ViewModelLocator.Instance.IncomeCateSettingVM.CategoryModel = menuItem.Tag as Models.SettingModel.CategorySettingModel;
            ViewModelLocator.Instance.IncomeCateSettingVM.SetDefault.Execute(null);
        }
    }
}
