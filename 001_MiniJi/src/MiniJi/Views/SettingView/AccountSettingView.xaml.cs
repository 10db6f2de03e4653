/*
 * Code-behind for the account settings page: a context menu on each account passes its bound
 * AccountSettingModel to the shared AccountSettingVM from ViewModelLocator, which then runs the
 * edit, delete or set-default command. Adding and editing share one slide-in panel (gridShow),
 * whose text boxes are filled or cleared here. Editing hides the application bar and adding leaves
 * it visible, and the closing code reads that to choose which storyboard to play. The VM's
 * BooAddOrEdit flag records which mode the panel is in, and the money box is filtered on each
 * keystroke and text change.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using MiniJi.ViewModels;
using MiniJi.Resources.Localization;
using MiniJi.Models.SettingModel;
using System.Text.RegularExpressions;

namespace MiniJi.Views
{
    /// <summary>
    /// 账户管理界面
    /// </summary>
    public partial class AccountSettingView : PhoneApplicationPage
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public AccountSettingView()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(AccountSettingView_Loaded);
        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // While the add/edit panel is open, Back closes the panel instead of leaving the page;
            // setting Cancel stops the navigation.
            if (gridShow.Visibility == Visibility.Visible)
            {
                EditData();
                e.Cancel = true;
            }

            base.OnBackKeyPress(e);
        }

        /// <summary>
        /// 加载完成时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void AccountSettingView_Loaded(object sender, RoutedEventArgs e)
        {
            ((ApplicationBarIconButton)ApplicationBar.Buttons[0]).Text = I18N.btnAdd;

            MiniSetting.Title = I18N.NavigationView_Setting;
           
        }

        /// <summary>
        /// 单个账户设置中的修改按钮－触发滑块的显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void itemEdit_Click(object sender, System.EventArgs e)
        {
            // Clearing first keeps values from an earlier add or edit out of the boxes. The menu
            // item's Tag carries the account it belongs to, and that model becomes the VM's
            // current account, so the edit command acts on it.
            this.ClearAccountData();

            MenuItem menu = sender as MenuItem;
            ViewModelLocator.Instance.AccountSettingVM.AccountModel = menu.Tag as AccountSettingModel;
            txtName.Text = ViewModelLocator.Instance.AccountSettingVM.AccountModel.Name;
            txtMoney.Text = ViewModelLocator.Instance.AccountSettingVM.AccountModel.AccountBalance.ToString();
            txtDesc.Text = ViewModelLocator.Instance.AccountSettingVM.AccountModel.Desc.ToString();

            //触发滑块
            gridShow.Visibility = Visibility.Visible;
            // EditData later reads this hidden bar to choose EditStoryboardHide over
            // MoveStoryboardHide.
            ApplicationBar.IsVisible = false;
            this.EditStoryboardShow.Begin();

            //点击编辑按钮，设置无论确定、取消按钮都执行修改方法。
            ViewModelLocator.Instance.AccountSettingVM.BooAddOrEdit = false;

        }

        /// <summary>
        /// 编辑账户数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void EditCommand(object sender, System.EventArgs e)
        {
            // The panel closes only when the VM sets IsMessageBox after the command; otherwise it
            // stays open with the entered values.
            ViewModelLocator.Instance.AccountSettingVM.EditCommand.Execute(null);

            //移动滑块
            if (ViewModelLocator.Instance.AccountSettingVM.IsMessageBox == true)
            {
                EditData();
            }
        }

        /// <summary>
        /// 删除账户数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void DeleteCommand(object sender, System.EventArgs e)
        {
            MenuItem menu = sender as MenuItem;
            ViewModelLocator.Instance.AccountSettingVM.AccountModel = menu.Tag as AccountSettingModel;
            // This uses the same Tag-to-AccountModel handoff as editing, so DeleteCommand removes
            // the account whose menu was used.
            ViewModelLocator.Instance.AccountSettingVM.DeleteCommand.Execute(null);
        }

        /// <summary>
        /// 添加数据按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAppBarAdd_Click(object sender, EventArgs e)
        {
            // Only a closed panel is reopened, so pressing Add while the panel is open keeps its
            // contents. Stopping the hide storyboards first keeps a close animation that is still
            // running from clashing with the show animation.
            if (gridShow.Visibility == Visibility.Collapsed)
            {
                //停止滑块动作
                this.MoveStoryboardHide.Stop();
                this.EditStoryboardHide.Stop();

                //清空ViewModel中的数据
                ClearAccountData();

                //触发滑块动作
                gridShow.Visibility = Visibility.Visible;
                EditShow.Visibility = Visibility.Visible;
                this.MoveStoryboardShow.Begin();
                btnCancel.Focus();
            }

            // This runs even when the panel was already open, so Add always switches the VM to add
            // mode.
            ViewModelLocator.Instance.AccountSettingVM.BooAddOrEdit= true;
        }

        /// <summary>
        /// 清空账户数据
        /// </summary>
        private void ClearAccountData()
        {
            txtMoney.Text = string.Empty;
            txtName.Text = string.Empty;
            txtDesc.Text = string.Empty;
        }

        /// <summary>
        /// 取消按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {

            EditData();
        }

        /// <summary>
        /// 取消或添加账户
        /// </summary>
        private void EditData()
        {

            // A hidden application bar means itemEdit_Click opened the panel, so the edit
            // animation is reversed; otherwise the add animation is.
            if (ApplicationBar.IsVisible == false)
            {
                //修改账户
                this.EditStoryboardHide.Begin();
            }
            else
            {
                //添加账户
                this.MoveStoryboardHide.Begin();
            }
            gridShow.Visibility = Visibility.Collapsed;
            ApplicationBar.IsVisible = true;

            // Resetting here leaves the boxes blank for the next open, whether the panel was
            // closed by confirming, cancelling or pressing Back.
            ClearAccountData();
        }

        private void menuDefault_Click(object sender, RoutedEventArgs e)
        {
            MenuItem menu = sender as MenuItem;
            ViewModelLocator.Instance.AccountSettingVM.AccountModel = menu.Tag as AccountSettingModel;
            ViewModelLocator.Instance.AccountSettingVM.SetDefault.Execute(null);
        }

        private void txtMoney_KeyDown(object sender, KeyEventArgs e)
        {
            // The checks run in order, and each handled case keeps the key out of the box. A key
            // whose name is Unknown is treated as the decimal point.
            TextBox txt = sender as TextBox;
            //1.如果文本框中存到小数点，那么如果再次输入小数点，设置键盘输入值为无效的，即该输入点的字母不被输入
            //2、如果文本框中存0，那么如果再次输入0，设置键盘输入值为无效的，即该输入点的字母不被输入
            //3、如果文本框为空，那么输入.，在txt.Text前加0
            //4、如果文本框中存0，那么输入其他数字，则用该数字替换0

            if (txt.Text.Contains(".") && e.Key.ToString().CompareTo("Unknown") == 0)//1
            {
                e.Handled = true;
                return;
            }
            if ("0" == txt.Text && e.Key.ToString().CompareTo("D0") == 0)//2
            {
                e.Handled = true;
                return;
            }

            // With an empty box the point key only produces 0, because the key is swallowed; a
            // second press then passes every check and gives 0.
            if ("" == txt.Text && e.Key.ToString().CompareTo("Unknown") == 0)//3
            {
                txt.Text = "0";
                txt.SelectionStart = txt.Text.Length;
                e.Handled = true;
                return;
            }
            //4
            if ("0" == txt.Text && e.Key.ToString().CompareTo("D0") != 0
                && e.Key >= Key.D0 && e.Key <= Key.D9)
            {
                // Example: with text 0 and Key.D7, the key name is D7, whose second character 7
                // replaces the 0. The caret is then moved to the end.
                txt.Text = e.Key.ToString().Substring(1, 1);
                txt.SelectionStart = txt.Text.Length;
                e.Handled = true;
            }


        }

        private void txtMoney_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The pattern checks only the first character, which must be a digit or a point.
            // Anything else, including an empty box, resets the text to 0, and later characters
            // are not checked here.
            Regex regex = new Regex("^(\\d|\\.)");
            if (!regex.IsMatch(txtMoney.Text))
            {
                txtMoney.Text = "0";
            }
        }
    }
}
