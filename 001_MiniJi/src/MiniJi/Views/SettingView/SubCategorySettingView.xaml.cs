/*
 * Code-behind for the subcategory settings page. It shows and hides an inline edit panel
 * (gridShow) with storyboards and passes the chosen CategorySettingModel to IncomeCateSettingVM,
 * whose commands do the add, edit, delete and set-default work. Add and edit share the panel:
 * BooAddOrEdit tells the view model which one it is, and whether the app bar is visible decides
 * which hide animation closes it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using MiniJi.ViewModels;
using MiniJi.Models.SettingModel;
using MiniJi.Resources.Localization;

namespace MiniJi.Views
{
    public partial class SubCategorySettingView : PhoneApplicationPage
    {
        public SubCategorySettingView()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(SubCategorySettingView_Loaded);
        }

        /// <summary>
        /// While the edit panel is open, Back closes the panel and cancels navigation, so the page
        /// stays.
        /// </summary>
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            if (gridShow.Visibility == Visibility.Visible)
            {
                EditData();
                e.Cancel = true;
            }

           base.OnBackKeyPress(e);
        }

        private void SubCategorySettingView_Loaded(object sender, RoutedEventArgs e)
        {
            (this.ApplicationBar.Buttons[0] as ApplicationBarIconButton).Text=I18N.btnAdd;

            // The title depends on the shared view model's Type. Any value other than Income or
            // Expend leaves the title unchanged.
            if (ViewModelLocator.Instance.IncomeCateSettingVM.Type == (int)EnumKindOfCategory.Income)
            {
                ApplicationTitle.Text =I18N.CategorySetting_IncomeTitle ;
            }
            else if (ViewModelLocator.Instance.IncomeCateSettingVM.Type == (int)EnumKindOfCategory.Expend)
            {
                ApplicationTitle.Text = I18N.CategorySetting_ExpendTitle;
            }
        }

        private void EditItem_Click(object sender, RoutedEventArgs e)
        {
            ClearCategoryData();

            MenuItem item = new MenuItem();
            // The as cast gives null for a sender that is not a MenuItem, and the following Tag
            // access would then throw.
            item = sender as MenuItem;

            ViewModelLocator.Instance.IncomeCateSettingVM.CategoryModel = item.Tag as CategorySettingModel;

            txtCateName.Text = ViewModelLocator.Instance.IncomeCateSettingVM.CategoryModel.CateName;
            txtMemo.Text = ViewModelLocator.Instance.IncomeCateSettingVM.CategoryModel.Desc;

            gridShow.Visibility = Visibility.Visible;
            // Hiding the app bar is also the marker EditData uses later to pick EditStoryboardHide
            // for closing this edit panel.
            this.ApplicationBar.IsVisible = false;

            this.CateStoryboardShow.Begin();

            // False tells the view model that the confirm command updates an existing category
            // instead of adding one.
            ViewModelLocator.Instance.IncomeCateSettingVM.BooAddOrEdit = false;
        }

        private void DeleteItem_Click(object sender, RoutedEventArgs e)
        {
            MenuItem item = sender as MenuItem;
            ViewModelLocator.Instance.IncomeCateSettingVM.CategoryModel = item.Tag as CategorySettingModel;

            ViewModelLocator.Instance.IncomeCateSettingVM.SubCateDeleteCommand.Execute(null);
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            // IsSub is set before the command runs so the view model treats this as a subcategory
            // edit.
            ViewModelLocator.Instance.IncomeCateSettingVM.IsSub = true;
            ViewModelLocator.Instance.IncomeCateSettingVM.SubCateEditCommand.Execute(null);

            // The panel closes only when the command leaves IsMessageBox true; otherwise it stays
            // open with the typed values.
            if (ViewModelLocator.Instance.IncomeCateSettingVM.IsMessageBox)
            {
                this.EditData();
            }

            lstSubCate.Focus();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.EditData();
        }

        private void EditData()
        {
            // The hidden app bar means the panel was opened for editing, so the edit hide
            // animation runs; otherwise the add animation is reversed with CateStoryboardHide.
            if (!this.ApplicationBar.IsVisible)
            {
                this.EditStoryboardHide.Begin();
            }
            else
            {
                this.CateStoryboardHide.Begin();
            }

            this.gridShow.Visibility = Visibility.Collapsed;
            this.ApplicationBar.IsVisible = true;

            this.ClearCategoryData();
        }

        private void ClearCategoryData()
        {
            this.txtCateName.Text = string.Empty;
            this.txtMemo.Text = string.Empty;
        }

        private void btnAppBarAdd_Click(object sender, EventArgs e)
        {
            this.ClearCategoryData();


            // Stopping both hide storyboards first keeps an unfinished hide animation from running
            // alongside the move animation that follows.
            this.CateStoryboardHide.Stop();
            this.EditStoryboardHide.Stop();


            // If the panel is already open, it is not re-shown or re-animated. The add flags below
            // are still set.
            if (this.gridShow.Visibility == Visibility.Collapsed)
            {
                this.CateEditShow.Visibility = Visibility.Visible;
                this.gridShow.Visibility = Visibility.Visible;

                this.CateStoryboardMove.Begin();

                btnCateCancel.Focus();
            }

            // True marks the next confirm as an add. The app bar stays visible on this path, which
            // is how EditData later selects CateStoryboardHide.
            ViewModelLocator.Instance.IncomeCateSettingVM.BooAddOrEdit = true;
            ViewModelLocator.Instance.IncomeCateSettingVM.Classification = 2;
        }

        private void menuDefault_Click(object sender, RoutedEventArgs e)
        {
            MenuItem item = sender as MenuItem;
            ViewModelLocator.Instance.IncomeCateSettingVM.CategoryModel = item.Tag as CategorySettingModel;
            ViewModelLocator.Instance.IncomeCateSettingVM.SetDefault.Execute(null);
        }

        /// <summary>
        /// Focus on the list collapses the edit panel at once, without an animation.
        /// btnConfirm_Click moves focus to lstSubCate after confirming.
        /// </summary>
        private void lstSubCate_GetFocus(object sender, RoutedEventArgs e)
        {
            this.CateStoryboardHide.Stop();
            this.EditStoryboardHide.Stop();

            this.CateEditShow.Visibility = Visibility.Collapsed;
            this.gridShow.Visibility = Visibility.Collapsed;
        }
    }
}
