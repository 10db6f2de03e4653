/*
 * Runs the expense category settings page. A panel, gridShow, slides in to add a first-level
 * category or edit an existing one, and it closes on confirm, on cancel or on the back key. Each
 * action writes to the shared IncomeCateSettingVM from ViewModelLocator, setting the chosen
 * CategorySettingModel and the add-or-edit flag, then runs its expense commands. A hidden
 * application bar marks edit mode, and EditData uses it to choose the closing animation.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using MiniJi.ViewModels;
namespace MiniJi.Views
{
    /// <summary>
    /// 支出分类设置
    /// </summary>
    public partial class ExpendSettingView : PhoneApplicationPage
    {
        public ExpendSettingView()
        {
            InitializeComponent();
            // Localized text is applied in Loaded so that the application bar exists when it is
            // set.
            Loaded += new RoutedEventHandler(ExpendSettingView_Loaded);
        }
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // While the panel is open, the back key closes it and cancels the navigation, so the
            // page stays.
            if (gridShow.Visibility == Visibility.Visible)
            {
                EditData();
                e.Cancel = true;
            }
            base.OnBackKeyPress(e);
        }
        void ExpendSettingView_Loaded(object sender, RoutedEventArgs e)
        {
            //初始化多语言显示文件
            (ApplicationBar.Buttons[0] as ApplicationBarIconButton).Text = MiniJi.Resources.Localization.I18N.btnAdd;
            this.ApplicationTitle.Text = MiniJi.Resources.Localization.I18N.NavigationView_Setting;

        }
        /// <summary>
        /// 修改菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditItem_Click(object sender, RoutedEventArgs e)
        {
            //清除数据
            ClearCategoryData();
            MenuItem selectedItem = new MenuItem();
            selectedItem = sender as MenuItem;
            // Each menu item's Tag carries the CategorySettingModel of its row, and the panel's
            // text boxes are filled from it.
            ViewModelLocator.Instance.IncomeCateSettingVM.CategoryModel = selectedItem.Tag as Models.SettingModel.CategorySettingModel;
            this.txtCateName.Text = ViewModelLocator.Instance.IncomeCateSettingVM.CategoryModel.CateName;
            this.txtMemo.Text = ViewModelLocator.Instance.IncomeCateSettingVM.CategoryModel.Desc;
            this.gridShow.Visibility = Visibility.Visible;
            // Hiding the application bar marks edit mode; EditData reads this to pick
            // EditStoryboardHide.
            ApplicationBar.IsVisible = false;
            CateStoryboardShow.Begin();
            ViewModelLocator.Instance.IncomeCateSettingVM.BooAddOrEdit = false;//修改数据

        }
        /// <summary>
        /// 次级菜单删除点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteItem_Click(object sender, RoutedEventArgs e)
        {
            //临时使用变量
            MenuItem selectedItem = sender as MenuItem;
            ViewModelLocator.Instance.IncomeCateSettingVM.CategoryModel = selectedItem.Tag as Models.SettingModel.CategorySettingModel;
            // Delete uses the tagged model at once, without opening the panel.
            ViewModelLocator.Instance.IncomeCateSettingVM.ExpendCateDeleteCommand.Execute(null);
        }
        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {   //添加分类
            // IsSub false marks the entry as a first-level category before the edit command runs.
            ViewModelLocator.Instance.IncomeCateSettingVM.IsSub = false;
            ViewModelLocator.Instance.IncomeCateSettingVM.ExpendCateEditCommand.Execute(null);
            // The panel closes only when the view model sets IsMessageBox after the command;
            // otherwise it stays open with the entered text.
            if (ViewModelLocator.Instance.IncomeCateSettingVM.IsMessageBox)
            {
                EditData();
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            EditData();
        }
        /// <summary>
        /// 点击取消和确认按钮的相关操作判断
        /// </summary>
        private void EditData()
        {
            // The application bar is hidden only in edit mode, so the hidden state selects the
            // edit animation and the visible state selects the add animation.
            if (ApplicationBar.IsVisible == false)
            {
                EditStoryboardHide.Begin();
            }
            else
            {
                CateStoryboardHide.Begin();
            }
            gridShow.Visibility = System.Windows.Visibility.Collapsed;
            ApplicationBar.IsVisible = true;
            // The text boxes are cleared on every close, so a later add starts empty.
            ClearCategoryData();
        }
        //清除数据
        private void ClearCategoryData()
        {
            this.txtCateName.Text = string.Empty;
            this.txtMemo.Text = string.Empty;
        }
        /// <summary>
        /// 添加一级菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAppBarAdd_Click(object sender, EventArgs e)
        {   //清除数据
            ClearCategoryData();
            #region  判断
            // Both hide animations are stopped first, so one still running cannot collapse the
            // panel that is about to open.
            CateStoryboardHide.Stop();
            EditStoryboardHide.Stop();
            //判断是否需要最右边对话框出现,判断控件是否显示
            if (gridShow.Visibility == Visibility.Collapsed)
            {
                // The panel opens only when it is collapsed. A second tap while it is open only
                // clears the text and resets the flags.
                CateEditShow.Visibility = Visibility.Visible;
                gridShow.Visibility = System.Windows.Visibility.Visible;
                CateStoryboardMove.Begin();
                //焦点自动到取消按钮上
                this.btnCateCancel.Focus();
            }
            #endregion
            //用于分类名在一级菜单还是二级菜单
            ViewModelLocator.Instance.IncomeCateSettingVM.BooAddOrEdit = true;  //用于添加
            // A new entry is added as a first-level category, together with BooAddOrEdit set to
            // true above.
            ViewModelLocator.Instance.IncomeCateSettingVM.Classification = (int)Models.SettingModel.CategoryClass.FirstClassMenu;  //分类菜单

        }
    }
}
