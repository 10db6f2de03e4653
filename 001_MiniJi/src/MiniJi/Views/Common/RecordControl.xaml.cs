/*
 * Drives a page for entering an income, expense or transfer record: it exposes the form fields as
 * dependency properties, loads the category tree on first display and keeps the amount box in a
 * money format while the user types. On the first Loaded it turns on the progress bar through the
 * Messenger and calls GetCategoryType on the AddNewRecordDAL it registered with as an observer.
 * Notify reacts to the GetCategoryType callback by sending SiftCategories, wrapped in an Action,
 * on the token_uidispatcher channel. SiftCategories splits the tree into income and expense
 * collections, takes the default sub-categories as the starting selection and its backup, and
 * stores both collections in PhoneApplicationService state. Tapping the category field publishes a
 * navigation Uri that carries operateKind. On a later Loaded, the chosen name and ID are read back
 * from application state and written to the income or expense fields, depending on operateKind.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using MiniJi.DAL;
using MiniJi.Models.NewRecordModel;
using MiniJi.Common.AsynDataObservable;
using MiniJi.Models;
using GalaSoft.MvvmLight.Messaging;
using MiniJi.Resources.Localization;
using Microsoft.Phone.Shell;
using MiniJi.Models.SettingModel;

namespace MiniJi.Views.Common
{
    public partial class RecordControl : PhoneApplicationPage, IObserver
    {
        #region 各种依赖属性
        /// <summary>
        /// Identifies the Amount dependency property.
        /// </summary>
        public static readonly DependencyProperty AmountProperty =
            DependencyProperty.Register(
                "Amount",
                typeof(string),
                typeof(RecordControl),
                new PropertyMetadata(null)
            );

        /// <summary>
        /// Identifies the AccountSource dependency property.
        /// </summary>
        public static readonly DependencyProperty AccountSourceProperty =
            DependencyProperty.Register(
                "AccountSource",
                typeof(System.Collections.IEnumerable),
                typeof(RecordControl),
                new PropertyMetadata(null)
            );

        /// <summary>
        /// Identifies the AccountSelectedItem dependency property.
        /// </summary>
        public static readonly DependencyProperty AccountSelectedItemProperty =
            DependencyProperty.Register(
                "AccountSelectedItem",
                typeof(object),
                typeof(RecordControl),
                new PropertyMetadata(null)
            );

        /// <summary>
        /// Identifies the AccountDisplayMember dependency property.
        /// </summary>
        public static readonly DependencyProperty AccountDisplayMemberProperty =
            DependencyProperty.Register(
                "AccountDisplayMember",
                typeof(string),
                typeof(RecordControl),
                new PropertyMetadata(null)
            );

        /// <summary>
        /// Identifies the AccountTemplate dependency property.
        /// </summary>
        public static readonly DependencyProperty AccountTemplateProperty =
            DependencyProperty.Register(
                "AccountTemplate",
                typeof(DataTemplate),
                typeof(RecordControl),
                new PropertyMetadata(null)
            );

        /// <summary>
        /// Identifies the TransOutAccountSource dependency property.
        /// </summary>
        public static readonly DependencyProperty TransOutAccountSourceProperty =
            DependencyProperty.Register(
                "TransOutAccountSource",
                typeof(System.Collections.IEnumerable),
                typeof(RecordControl),
                new PropertyMetadata(null)
            );

        /// <summary>
        /// Identifies the TransOutAccountSelectedItem dependency property.
        /// </summary>
        public static readonly DependencyProperty TransOutAccountSelectedItemProperty =
            DependencyProperty.Register(
                "TransOutAccountSelectedItem",
                typeof(object),
                typeof(RecordControl),
                new PropertyMetadata(null)
            );

        /// <summary>
        /// Identifies the TransOutAccountDisplayMember dependency property.
        /// </summary>
        public static readonly DependencyProperty TransOutAccountDisplayMemberProperty =
            DependencyProperty.Register(
                "TransOutAccountDisplayMember",
                typeof(string),
                typeof(RecordControl),
                new PropertyMetadata(null)
            );

        /// <summary>
        /// Identifies the TransOutTemplate dependency property.
        /// </summary>
        public static readonly DependencyProperty TransOutTemplateProperty =
            DependencyProperty.Register(
                "TransOutTemplate",
                typeof(DataTemplate),
                typeof(RecordControl),
                new PropertyMetadata(null)
            );

        /// <summary>
        /// Identifies the TransInAccountSource dependency property.
        /// </summary>
        public static readonly DependencyProperty TransInAccountSourceProperty =
            DependencyProperty.Register(
                "TransInAccountSource",
                typeof(System.Collections.IEnumerable),
                typeof(RecordControl),
                new PropertyMetadata(null)
            );

        /// <summary>
        /// Identifies the TransInAccountSelectedItem dependency property.
        /// </summary>
        public static readonly DependencyProperty TransInAccountSelectedItemProperty =
            DependencyProperty.Register(
                "TransInAccountSelectedItem",
                typeof(object),
                typeof(RecordControl),
                new PropertyMetadata(null)
            );

        /// <summary>
        /// Identifies the TransInAccountDisplayMember dependency property.
        /// </summary>
        public static readonly DependencyProperty TransInAccountDisplayMemberProperty =
            DependencyProperty.Register(
                "TransInAccountDisplayMember",
                typeof(string),
                typeof(RecordControl),
                new PropertyMetadata(null)
            );

        /// <summary>
        /// Identifies the TransInTemplate dependency property.
        /// </summary>
        public static readonly DependencyProperty TransInTemplateProperty =
            DependencyProperty.Register(
                "TransInTemplate",
                typeof(DataTemplate),
                typeof(RecordControl),
                new PropertyMetadata(null)
            );

        /// <summary>
        /// Identifies the DateValue dependency property.
        /// </summary>
        public static readonly DependencyProperty DateValueProperty =
            DependencyProperty.Register(
                "DateValue",
                typeof(DateTime),
                typeof(RecordControl),
                new PropertyMetadata(DateTime.Now)
            );

        /// <summary>
        /// Identifies the Remark dependency property.
        /// </summary>
        public static readonly DependencyProperty RemarkProperty =
            DependencyProperty.Register(
                "Remark",
                typeof(string),
                typeof(RecordControl),
                new PropertyMetadata(null)
            );

        /// <summary>
        /// Identifies the operateKind dependency property.
        /// </summary>
        public static readonly DependencyProperty operateKindProperty =
            DependencyProperty.Register(
                "operateKind",
                typeof(int),
                typeof(RecordControl),
                new PropertyMetadata((int)OperateKind.Income)
            );

        /// <summary>
        /// Identifies the OperateBarVisibility dependency property.
        /// </summary>
        public static readonly DependencyProperty OperateBarVisibilityProperty =
            DependencyProperty.Register(
                "OperateBarVisibility",
                typeof(Visibility),
                typeof(RecordControl),
                new PropertyMetadata(Visibility.Visible)
            );

        /// <summary>
        /// Identifies the IncomeCategoryName dependency property.
        /// </summary>
        public static readonly DependencyProperty IncomeCategoryNameProperty =
            DependencyProperty.Register(
                "IncomeCategoryName",
                typeof(string),
                typeof(RecordControl),
                new PropertyMetadata(null)
            );

        /// <summary>
        /// Identifies the IncomeSecCategoryID dependency property.
        /// </summary>
        public static readonly DependencyProperty IncomeSecCategoryIDProperty =
            DependencyProperty.Register(
                "IncomeSecCategoryID",
                typeof(int),
                typeof(RecordControl),
                new PropertyMetadata(0)
            );

        /// <summary>
        /// Identifies the ExpendCategoryName dependency property.
        /// </summary>
        public static readonly DependencyProperty ExpendCategoryNameProperty =
            DependencyProperty.Register(
                "ExpendCategoryName",
                typeof(string),
                typeof(RecordControl),
                new PropertyMetadata(null)
            );

        /// <summary>
        /// Identifies the ExpendSecCategoryID dependency property.
        /// </summary>
        public static readonly DependencyProperty ExpendSecCategoryIDProperty =
            DependencyProperty.Register(
                "ExpendSecCategoryID",
                typeof(int),
                typeof(RecordControl),
                new PropertyMetadata(0)
            );

        /// <summary>
        /// Identifies the IncomeEnabled dependency property.
        /// </summary>
        public static readonly DependencyProperty IncomeEnabledProperty =
            DependencyProperty.Register(
                "IncomeEnabled",
                typeof(bool),
                typeof(RecordControl),
                new PropertyMetadata(true)
            );

        /// <summary>
        /// Identifies the ExpendEnabled dependency property.
        /// </summary>
        public static readonly DependencyProperty ExpendEnabledProperty =
            DependencyProperty.Register(
                "ExpendEnabled",
                typeof(bool),
                typeof(RecordControl),
                new PropertyMetadata(true)
            );

        /// <summary>
        /// Identifies the IncomeRadioCheckStatus dependency property.
        /// </summary>
        public static readonly DependencyProperty IncomeRadioCheckStatusProperty =
            DependencyProperty.Register(
                "IncomeRadioCheckStatus",
                typeof(bool),
                typeof(RecordControl),
                new PropertyMetadata(true)
            );


        /// <summary>
        /// Identifies the ExpendRadioCheckStatus dependency property.
        /// </summary>
        public static readonly DependencyProperty ExpendRadioCheckStatusProperty =
            DependencyProperty.Register(
                "ExpendRadioCheckStatus",
                typeof(bool),
                typeof(RecordControl),
                new PropertyMetadata(false)
            );

        /// <summary>
        /// Identifies the TransRadioCheckStatus dependency property.
        /// </summary>
        public static readonly DependencyProperty TransRadioCheckStatusProperty =
            DependencyProperty.Register(
                "TransRadioCheckStatus",
                typeof(bool),
                typeof(RecordControl),
                new PropertyMetadata(false)
            );


        #endregion

        #region 依赖属性包装

        /// <summary>
        /// 金额
        /// </summary>
        public string Amount
        {
            // Held as text. Nothing in this class parses it into a number.
            get { return (string)GetValue(AmountProperty); }
            set { SetValue(AmountProperty, value); }
        }

        /// <summary>
        /// 账户数据源
        /// </summary>
        public System.Collections.IEnumerable AccountSource
        {
            // Accounts offered for income and expense records. The TransOut and TransIn groups
            // below give the outgoing and incoming sides of a transfer their own source,
            // selection, display member and template.
            get { return (System.Collections.IEnumerable)GetValue(AccountSourceProperty); }
            set { SetValue(AccountSourceProperty, value); }
        }

        /// <summary>
        /// 选中的账户
        /// </summary>
        public object AccountSelectedItem
        {
            // Typed as object so that any item from AccountSource can be stored here. Callers must
            // cast it back to their own account type.
            get { return GetValue(AccountSelectedItemProperty); }
            set { SetValue(AccountSelectedItemProperty, value); }
        }

        /// <summary>
        /// 账户显示成员
        /// </summary>
        public string AccountDisplayMember
        {
            get { return (string)GetValue(AccountDisplayMemberProperty); }
            set { SetValue(AccountDisplayMemberProperty, value); }
        }

        /// <summary>
        /// 账户模板
        /// </summary>
        public DataTemplate AccountTemplate
        {
            get { return (DataTemplate)GetValue(AccountTemplateProperty); }
            set { SetValue(AccountTemplateProperty, value); }
        }

        /// <summary>
        /// 转出账户数据源
        /// </summary>
        public System.Collections.IEnumerable TransOutAccountSource
        {
            get { return (System.Collections.IEnumerable)GetValue(TransOutAccountSourceProperty); }
            set { SetValue(TransOutAccountSourceProperty, value); }
        }

        /// <summary>
        /// 选中的转出账户
        /// </summary>
        public object TransOutAccountSelectedItem
        {
            get { return GetValue(TransOutAccountSelectedItemProperty); }
            set { SetValue(TransOutAccountSelectedItemProperty, value); }
        }

        /// <summary>
        /// 转出账户显示成员
        /// </summary>
        public string TransOutAccountDisplayMember
        {
            get { return (string)GetValue(TransOutAccountDisplayMemberProperty); }
            set { SetValue(TransOutAccountDisplayMemberProperty, value); }
        }

        /// <summary>
        /// 转出账户模板
        /// </summary>
        public DataTemplate TransOutTemplate
        {
            get { return (DataTemplate)GetValue(TransOutTemplateProperty); }
            set { SetValue(TransOutTemplateProperty, value); }
        }

        /// <summary>
        /// 转入账户数据源
        /// </summary>
        public System.Collections.IEnumerable TransInAccountSource
        {
            get { return (System.Collections.IEnumerable)GetValue(TransInAccountSourceProperty); }
            set { SetValue(TransInAccountSourceProperty, value); }
        }

        /// <summary>
        /// 选中的转入账户
        /// </summary>
        public object TransInAccountSelectedItem
        {
            get { return GetValue(TransInAccountSelectedItemProperty); }
            set { SetValue(TransInAccountSelectedItemProperty, value); }
        }

        /// <summary>
        /// 转入账户显示成员
        /// </summary>
        public string TransInAccountDisplayMember
        {
            get { return (string)GetValue(TransInAccountDisplayMemberProperty); }
            set { SetValue(TransInAccountDisplayMemberProperty, value); }
        }

        /// <summary>
        /// 转入账户模板
        /// </summary>
        public DataTemplate TransInTemplate
        {
            get { return (DataTemplate)GetValue(TransInTemplateProperty); }
            set { SetValue(TransInTemplateProperty, value); }
        }

        /// <summary>
        /// 日期
        /// </summary>
        public DateTime DateValue
        {
            // The DateValueProperty metadata default is DateTime.Now, evaluated once when the
            // static field is initialized. Every instance that never sets DateValue therefore
            // starts with that same moment, not the time its page opened.
            get { return (DateTime)GetValue(DateValueProperty); }
            set { SetValue(DateValueProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return (string)GetValue(RemarkProperty); }
            set { SetValue(RemarkProperty, value); }
        }

        /// <summary>
        /// 操作类型：1收入，2支出，3转账
        /// </summary>
        public int operateKind
        {
            // Record type stored as an int. It starts as OperateKind.Income, which matches
            // IncomeRadioCheckStatus defaulting to true while the other two radio flags default to
            // false. Loaded, ClickIntoCategoryPage and RadioElementChecked all branch on this
            // value or embed it.
            get { return (int)GetValue(operateKindProperty); }
            set { SetValue(operateKindProperty, value); }
        }

        /// <summary>
        /// 操作栏是否可见
        /// </summary>
        public Visibility OperateBarVisibility
        {
            // While this is Visible, SiftCategories fills in default categories and
            // RadioElementChecked restores the backups. While it is anything else, both skip that
            // step and leave the category fields as they are.
            get { return (Visibility)GetValue(OperateBarVisibilityProperty); }
            set { SetValue(OperateBarVisibilityProperty, value); }
        }

        /// <summary>
        /// 收入分类名称
        /// </summary>
        public string IncomeCategoryName
        {
            // Display text of the income category. SiftCategories sets it in parent->child form.
            // Loaded sets it to whatever string application state held under
            // SelectedCategoryNameKey.
            get { return (string)GetValue(IncomeCategoryNameProperty); }
            set { SetValue(IncomeCategoryNameProperty, value); }
        }

        /// <summary>
        /// 收入子分类ID
        /// </summary>
        public int IncomeSecCategoryID
        {
            // ID of the chosen income sub-category. It stays 0, the metadata default, until a
            // default or a selection is applied.
            get { return (int)GetValue(IncomeSecCategoryIDProperty); }
            set { SetValue(IncomeSecCategoryIDProperty, value); }
        }

        /// <summary>
        /// 支出分类名称
        /// </summary>
        public string ExpendCategoryName
        {
            get { return (string)GetValue(ExpendCategoryNameProperty); }
            set { SetValue(ExpendCategoryNameProperty, value); }
        }

        /// <summary>
        /// 支出子分类ID
        /// </summary>
        public int ExpendSecCategoryID
        {
            get { return (int)GetValue(ExpendSecCategoryIDProperty); }
            set { SetValue(ExpendSecCategoryIDProperty, value); }
        }

        /// <summary>
        /// 收入是否可用
        /// </summary>
        public bool IncomeEnabled
        {
            // IncomeEnabled and ExpendEnabled both default to true, and no code in this class
            // assigns either one.
            get { return (bool)GetValue(IncomeEnabledProperty); }
            set { SetValue(IncomeEnabledProperty, value); }
        }

        /// <summary>
        /// 支出是否可用
        /// </summary>
        public bool ExpendEnabled
        {
            get { return (bool)GetValue(ExpendEnabledProperty); }
            set { SetValue(ExpendEnabledProperty, value); }
        }

        /// <summary>
        /// 收入单选栏选中状态
        /// </summary>
        public bool IncomeRadioCheckStatus
        {
            get { return (bool)GetValue(IncomeRadioCheckStatusProperty); }
            set
            {
                // Only a true value changes operateKind; unchecking leaves it as it was. Bindings
                // and XAML write through SetValue directly and bypass this wrapper, so the side
                // effect runs only when code assigns the property.
                if (value)
                {
                    operateKind = (int)OperateKind.Income;
                }
                SetValue(IncomeRadioCheckStatusProperty, value);
            }
        }

        /// <summary>
        /// 支出单选栏选中状态
        /// </summary>
        public bool ExpendRadioCheckStatus
        {
            get { return (bool)GetValue(ExpendRadioCheckStatusProperty); }
            set
            {
                // Follows the income setter: a true value sets operateKind to OperateKind.Expend
                // before the flag is stored.
                if (value)
                {
                    operateKind = (int)OperateKind.Expend;
                }
                SetValue(ExpendRadioCheckStatusProperty, value);
            }
        }

        /// <summary>
        /// 转账单选栏选中状态
        /// </summary>
        public bool TransRadioCheckStatus
        {
            get { return (bool)GetValue(TransRadioCheckStatusProperty); }
            set
            {
                if (value)
                {
                    // Transfer is written as the literal 3 instead of an OperateKind member.
                    // RadioElementChecked writes the same number, so the two places must change
                    // together.
                    operateKind = 3;
                }
                SetValue(TransRadioCheckStatusProperty, value);
            }
        }

        #endregion

        /// <summary>
        /// 无分类选中项占位提示
        /// </summary>
        private string DefaultCategory = I18N.RecordControl_CategoryTip;
        /// <summary>
        /// operateKind is appended to this path. For example, a transfer opens
        /// /Views/Common/SelectCategoryView.xaml?operateKind=3.
        /// </summary>
        private const string CategoryPagePath = "/Views/Common/SelectCategoryView.xaml?operateKind=";
        /// <summary>
        /// Registered with this page as its observer in the constructor. Notify handles the
        /// GetCategoryType callback that follows.
        /// </summary>
        AddNewRecordDAL addnewrecordDal = new AddNewRecordDAL();

        /// <summary>
        /// Keys into PhoneApplicationService.Current.State. The first two hold the category
        /// collections written by SiftCategories. The last two hold the selected name and ID, which
        /// Loaded reads and then removes.
        /// </summary>
        private const string IncomeCategoryKey = "IncomeCategoryKey";
        private const string ExpendCategoryKey = "ExpendCategoryKey";
        private const string SelectedCategoryNameKey = "SelectedCategoryNameKey";
        private const string SelectedCategoryIdKey = "SelectedCategoryIdKey";

        /// <summary>
        /// 收入大类集合
        /// </summary>
        private ObservableCollection<Category> IncomeCategories;

        /// <summary>
        /// 支出大类集合
        /// </summary>
        private ObservableCollection<Category> ExpendCategories;

        /// <summary>
        /// 是否需要读DAL
        /// </summary>
        private bool IsNeedReadDAL;

        /// <summary>
        /// 内存备份的所有类行收入分类
        /// </summary>
        private string IncomeCategoryNameBackup;

        /// <summary>
        /// 内存备份的所有类型收入分类ID
        /// </summary>
        private int IncomeCategoryIdBackup;

        /// <summary>
        /// 内存备份的所有类行支出分类
        /// </summary>
        private string ExpendCategoryNameBackup;

        /// <summary>
        /// 内存备份的所有类型支出分类ID
        /// </summary>
        private int ExpendCategoryIdBackup;
        

        /// <summary>
        /// Registers the page with the DAL here, ahead of the first Loaded, where GetCategoryType
        /// is called.
        /// </summary>
        public RecordControl()
        {
            InitializeComponent();
            addnewrecordDal.Register(this);

            // Both collections exist before any category result can arrive, so SiftCategories can
            // clear and refill them without null checks.
            this.IncomeCategories = new ObservableCollection<Category>();
            this.ExpendCategories = new ObservableCollection<Category>();

            // Loaded runs on first display and again whenever the page is shown after navigating
            // back to it. IsNeedReadDAL tells those two cases apart.
            this.Loaded += RecordControl_Loaded;
            IsNeedReadDAL = true;
        }

        /// <summary>
        /// 当控件以它在逻辑树上的根目录加载
        /// 这时，写入IncomeCategories，ExpendCategories
        /// 如果页面再回调需要写这两个属性，则会出现线程异常，导致最终写入失败
        /// </summary>
        void RecordControl_Loaded(object sender, RoutedEventArgs e)
        {
            //转换到列表选择分类页面之后，不需要再去DAL读了
            if (IsNeedReadDAL)
            {
                //操作进度条，显示加载中
                OperateProgressBar(true);

                // The return value is not used. The category list is handled when Notify receives
                // the GetCategoryType callback, and SiftCategories is what turns the progress bar
                // off again.
                addnewrecordDal.GetCategoryType();

                // Cleared right away rather than when the result arrives. A Loaded that fires
                // while the request is still pending therefore takes the else branch instead of
                // fetching again.
                IsNeedReadDAL = false;
            }
            else
            {
                //将选择分类页面选中的值写入
                if (PhoneApplicationService.Current.State.ContainsKey(SelectedCategoryNameKey) &&
                    PhoneApplicationService.Current.State.ContainsKey(SelectedCategoryIdKey))
                {
                    // Runs only when both keys are present. The ID is unboxed with a direct int
                    // cast, which throws InvalidCastException if the stored value is not a boxed
                    // int.
                    string SelectedCategoryName = PhoneApplicationService.Current.State[SelectedCategoryNameKey].ToString();
                    int SelectedCategoryId = (int)PhoneApplicationService.Current.State[SelectedCategoryIdKey];
                    // For a transfer (3) neither case matches, so the selection is dropped when
                    // the keys are removed below.
                    switch (operateKind)
                    {
                        case (int)OperateKind.Income:
                            // Name and ID are written as a pair so the shown text and the stored
                            // ID describe the same sub-category.
                            this.IncomeCategoryName = SelectedCategoryName;
                            this.IncomeSecCategoryID = SelectedCategoryId;
                            break;
                        case (int)OperateKind.Expend:
                            this.ExpendCategoryName = SelectedCategoryName;
                            this.ExpendSecCategoryID = SelectedCategoryId;
                            break;
                    }

                    // Removing the keys means a later Loaded with no fresh selection does not
                    // apply an old one again.
                    PhoneApplicationService.Current.State.Remove(SelectedCategoryNameKey);
                    PhoneApplicationService.Current.State.Remove(SelectedCategoryIdKey);
                }
            }
        }

        /// <summary>
        /// 跳转到分类列表选择页面
        /// </summary>
        private void ClickIntoCategoryPage(object sender, RoutedEventArgs e)
        {
            // The page does not navigate by itself. It publishes the relative Uri on the
            // token_navigation Messenger channel and relies on whatever is registered for that
            // token to act on it.
            string NavigationPath = CategoryPagePath + operateKind;

            //跳转页面
            Messenger.Default.Send<Uri>(new Uri(NavigationPath, UriKind.Relative), "token_navigation");
        }

        /// <summary>
        /// 进度条操作
        /// </summary>
        /// <param name="status">是否显示</param>
        private void OperateProgressBar(bool status)
        {
            // true asks for the indicator to be shown and false for it to be hidden. The page only
            // sends the flag on the token_progressbar channel.
            Messenger.Default.Send<bool>(status, "token_progressbar");
        }

        #region 单/复/转分类选择，包括逻辑计算绑定

        /// <summary>
        /// RadioButton被选中时
        /// 设置操作类型，并在操作栏可见时恢复备份的分类
        /// </summary>
        private void RadioElementChecked(object sender, RoutedEventArgs e)
        {
            //收入单选栏
            if (null != IncomeRadioElement && true == IncomeRadioElement.IsChecked)
            {
                // The handler tests each element's IsChecked rather than the event sender. Each
                // element is null-checked first, so any element that is not yet assigned is simply
                // skipped.
                operateKind = (int)OperateKind.Income;
                if (this.OperateBarVisibility == Visibility.Visible)
                {
                    // Writes back the default captured by SiftCategories. Switching back to income
                    // therefore replaces any income category picked earlier with that default.
                    IncomeCategoryName = IncomeCategoryNameBackup;
                    IncomeSecCategoryID = IncomeCategoryIdBackup;
                }
            }
            //支出单选栏
            if (null != ExpansesRadioElement && true == ExpansesRadioElement.IsChecked)
            {
                operateKind = (int)OperateKind.Expend;
                if (this.OperateBarVisibility == Visibility.Visible)
                {
                    // As with income: whenever the expense radio is checked while the bar is
                    // visible, the expense default from SiftCategories is written back.
                    ExpendCategoryName = ExpendCategoryNameBackup;
                    ExpendSecCategoryID = ExpendCategoryIdBackup;
                }
            }
            //转账单选栏
            if (null != TransferRadioElement && true == TransferRadioElement.IsChecked)
            {
                // Transfer only sets operateKind, since no category backup applies to it.
                operateKind = 3;
            }
        }




        #endregion

        #region 金额输入

        /// <summary>
        /// 限制金额输入值,金额长度最大为8位并且小数点后面最多只能有2位
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            //金额文本框长度小于8位
            if ((AmountTextBox.Text.Contains(".") && AmountTextBox.Text.Length < 9) ||
                (!AmountTextBox.Text.Contains(".") && AmountTextBox.Text.Length < 8))
            {
                // Keys are accepted only while the text is under 8 characters without a point, or
                // under 9 with one. For example, 1234567 and 1234567.8 still accept keys, but
                // 12345678 does not. DecimalTest runs first and may already set Handled or rewrite
                // the text; its bool result is ignored, and the checks below run on the possibly
                // rewritten text.
                DecimalTest(e);
                // The key named Unknown is handled as the decimal point. A second point is refused
                // once the text already contains one.
                if (AmountTextBox.Text.Contains(".") && e.Key.ToString().CompareTo("Unknown") == 0)
                {
                    e.Handled = true;
                }
                else if ("0" == AmountTextBox.Text && e.Key.ToString().CompareTo("D0") == 0)
                {
                    // Refuses a second leading zero, so 0 cannot become 00.
                    e.Handled = true;
                }
                else if ("" == AmountTextBox.Text && e.Key.ToString().CompareTo("Unknown") == 0)
                {
                    // A point typed into an empty box becomes 0., with the caret moved to the end
                    // so the next digit lands after the point.
                    AmountTextBox.Text = "0.";
                    AmountTextBox.SelectionStart = AmountTextBox.Text.Length;
                    e.Handled = true;
                }
                else if ("0" == AmountTextBox.Text && e.Key.ToString().CompareTo("D0") != 0
                    && e.Key >= Key.D0 && e.Key <= Key.D9)
                {
                    // A non-zero digit replaces a lone 0, using the character after the D in the
                    // key name. For example, 0 followed by D5 gives 5.
                    AmountTextBox.Text = e.Key.ToString().Substring(1, 1);
                    AmountTextBox.SelectionStart = AmountTextBox.Text.Length;
                    e.Handled = true;
                }
            }
            else if (e.Key != Key.Back)
            {
                // Once the length limit is reached, every key except Back is swallowed, so the
                // text can only be shortened.
                e.Handled = true;
            }
        }

        /// <summary>
        /// 检查小数点后数字是否小于等于2位
        /// </summary>
        /// <param name="e">按键参数</param>
        /// <returns>小数位数已满时返回false</returns>
        private bool DecimalTest(KeyEventArgs e)
        {
            //判断输入的光标在金额文本框的位置
            int location = AmountTextBox.SelectionStart;
            //获取光标左侧的文字
            string leftValue = AmountTextBox.Text.Substring(0, location);

            //小数点后面的值
            if (leftValue.Contains("."))
            {
                // The caret is to the right of the point here. The decimal part is measured from
                // the first point to the end of the text, no matter where the caret sits inside
                // it.
                int locationB = AmountTextBox.Text.IndexOf('.');
                //取得小数点后面的值
                string TempValue = AmountTextBox.Text.Substring(locationB + 1);
                // Example: 12.34 with the caret after the point and key D5 gives a decimal part of
                // length 2, so the key is refused. Back is always let through.
                if (TempValue.Length >= 2 && e.Key != Key.Back)
                {
                    e.Handled = true;
                    return false;
                }
            }
            else if (leftValue.CompareTo("0") == 0
                && e.Key >= Key.D0 && e.Key <= Key.D9)//整数位数为0并且当前输入值为数字
            {
                //取左侧的无效的"0"之后的值
                string tempValue = AmountTextBox.Text.Substring(1, AmountTextBox.Text.Length - 1);
                //当前输入的数字值
                string currentValue = e.Key.ToString().Substring(1, 1);
                // A lone 0 left of the caret counts as a meaningless leading zero. Typing D3 into
                // 0.5 with the caret after the 0 gives 3.5 with the caret at 1, while D0 changes
                // nothing. Handled is set in both cases, so the pressed key itself is never
                // inserted.
                if (currentValue.CompareTo("0") != 0)
                {
                    AmountTextBox.Text = currentValue + tempValue;
                    AmountTextBox.SelectionStart = 1;
                }
                e.Handled = true;
            }
            else if (location == 0 && AmountTextBox.Text.IndexOf('.') > 1)
            {
                // Applies when typing at the start of a number whose point sits at index 2 or
                // later, meaning at least two integer digits. A 0 key there is refused, so 12.5
                // cannot become 012.5. Text with no point, or with a single integer digit, does
                // not go through this check.
                string value = e.Key.ToString().Substring(1, 1);
                if (value.CompareTo("0") == 0)
                {
                    e.Handled = true;
                }
            }

            // Reached for every case not refused above, including those where the text was
            // rewritten and Handled was set.
            return true;
        }


        /// <summary>
        /// 获取焦点是光标位置特定
        /// </summary>
        private void AmountTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Moves the caret to the end on focus, so the caret-based checks in DecimalTest start
            // from the end of the text.
            AmountTextBox.SelectionStart = AmountTextBox.Text.Length;
        }

        #endregion

        #region Private methods


        /// <summary>
        /// 筛选收入分类、支出分类
        /// </summary>
        /// <param name="result">分类结果</param>
        private void SiftCategories(object result)
        {
            // A null result changes nothing, and the progress bar is then not switched off here.
            if (null != result)
            {
                // The result must be a List<KeyValueModel>; any other type makes this cast throw
                // InvalidCastException.
                List<KeyValueModel> Categories = (List<KeyValueModel>)result;
                //清空收入与支出大类参考分类
                IncomeCategories.Clear();
                // Both collections are emptied before refilling, so each new result replaces the
                // old one rather than adding to it.
                ExpendCategories.Clear();

                //读取分类结果
                foreach (KeyValueModel cateogry in Categories)
                {
                    // Each top-level KeyValueModel becomes a Category whose sub-categories come
                    // from ChildrenList. Key maps to the ID and Value to the name at both levels.
                    Category TempCategory = new Category();
                    TempCategory.CategoryID = cateogry.Key;
                    TempCategory.CategoryName = cateogry.Value;
                    TempCategory.SecondCategories = new List<SecCategory>();

                    foreach (KeyValueModel seccateogry in cateogry.ChildrenList)
                    {
                        // A default is taken only while the operate bar is visible. If several
                        // children of one type are marked IsDefault, the last one processed wins,
                        // because each one overwrites the previous.
                        if (this.OperateBarVisibility == Visibility.Visible && seccateogry.IsDefault)
                        {
                            switch (cateogry.Type)
                            {
                                case (int)EnumKindOfCategory.Income:
                                    // Builds the name as parent->child, for example Salary->Bonus.
                                    // The chained assignment sets both the bound property and the
                                    // backup that RadioElementChecked restores later.
                                    IncomeCategoryNameBackup = IncomeCategoryName = cateogry.Value + "->" + seccateogry.Value;
                                    IncomeCategoryIdBackup = IncomeSecCategoryID = seccateogry.Key;
                                    break;
                                case (int)EnumKindOfCategory.Expend:
                                    ExpendCategoryNameBackup = ExpendCategoryName = cateogry.Value + "->" + seccateogry.Value;
                                    ExpendCategoryIdBackup = ExpendSecCategoryID = seccateogry.Key;
                                    break;
                            }
                        }

                        SecCategory TempSeccateogry = new SecCategory();
                        TempSeccateogry.SecCategoryID = seccateogry.Key;
                        TempSeccateogry.SecCategoryName = seccateogry.Value;

                        TempCategory.SecondCategories.Add(TempSeccateogry);
                    }

                    // Categories whose Type is neither income nor expense are built but added to
                    // neither collection, and their defaults are ignored by the switch above.
                    switch (cateogry.Type)
                    {
                        case (int)EnumKindOfCategory.Income:
                            IncomeCategories.Add(TempCategory);
                            break;
                        case (int)EnumKindOfCategory.Expend:
                            ExpendCategories.Add(TempCategory);
                            break;
                    }
                }

                //将分类集合存入内存
                PhoneApplicationService.Current.State[IncomeCategoryKey] = this.IncomeCategories;
                // Stores references to these two collections, not copies. A later SiftCategories
                // call clears and refills the same objects that state holds.
                PhoneApplicationService.Current.State[ExpendCategoryKey] = this.ExpendCategories;

                // The bar is turned off only after both collections and the defaults are in place.
                OperateProgressBar(false);
            }
        }

        #endregion

        #region protected Methods
        /// <summary>
        /// 观察者接收的结果
        /// </summary>
        /// <param name="callbackType">回调类型</param>
        /// <param name="result">结果</param>
        public void Notify(string callbackType, object result)
        {
            // Only the GetCategoryType callback is handled; any other callbackType is ignored.
            switch (callbackType)
            {
                case "GetCategoryType":
                    // SiftCategories does not run here. It is wrapped in an Action and sent on the
                    // token_uidispatcher channel, and the lambda captures result so the receiver
                    // later runs it with the same list.
                    Messenger.Default.Send<Action>(() => { SiftCategories(result); }, "token_uidispatcher");
                    break;
            }
        }

        #endregion
    }
}
