/*
 * Lets the user pick an income or expense subcategory and passes the choice back to the previous
 * page through application state. On arrival, the operateKind query value chooses which category
 * list to read from state and which localized title to show. Tapping a subcategory button stores a
 * combined "category->subcategory" name and the subcategory ID under fixed keys, then goes back.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using MiniJi.Models.NewRecordModel;

namespace MiniJi.Views.AddNewRecordView
{
    /// <summary>
    /// 支出或收入选择分类界面
    /// </summary>
    public partial class SelectCategoryView : PhoneApplicationPage
    {
              /// <summary>
        /// 上次页面传来的收入分类参数名称键值
        /// </summary>
        private const string IncomeCategoryKey = "IncomeCategoryKey";

        /// <summary>
        /// 上次页面传来的支出分类参数名称键值
        /// </summary>
        private const string ExpendCategoryKey = "ExpendCategoryKey";

        /// <summary>
        /// This key and the one below hold the result that the calling page reads after GoBack.
        /// </summary>
        private const string SelectedCategoryNameKey = "SelectedCategoryNameKey";

        private const string SelectedCategoryIdKey = "SelectedCategoryIdKey";

        /// <summary>
        /// 操作类型：1-收入，2-支出
        /// </summary>
        private int iOperateKind = 0;


        /// <summary>
        /// 构造函数
        /// </summary>
        public SelectCategoryView()
        {
            InitializeComponent();
        }


        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            IDictionary<string, string> param = this.NavigationContext.QueryString;

            // The query string must contain operateKind; the indexer throws KeyNotFoundException
            // when it is absent.
            string strOperateKind = param["operateKind"];

            // int.Parse throws FormatException for text that is not a number.
            this.iOperateKind = int.Parse(strOperateKind);

            // Any value other than Income or Expend leaves the list and the title unchanged.
            switch (iOperateKind)
            {
                case (int)OperateKind.Income:
                    if (PhoneApplicationService.Current.State.ContainsKey(IncomeCategoryKey))
                    {
                        // If the state entry is missing, the list keeps whatever ItemsSource it
                        // already had.
                        this.listBox.ItemsSource = PhoneApplicationService.Current.State[IncomeCategoryKey] as System.Collections.IEnumerable;
                    }
                    this.ApplicationTitle.Text = MiniJi.Resources.Localization.I18N.RecordControl_IncomeCategory;
                    break;
                case (int)OperateKind.Expend:
                    if (PhoneApplicationService.Current.State.ContainsKey(ExpendCategoryKey))
                    {
                        this.listBox.ItemsSource = PhoneApplicationService.Current.State[ExpendCategoryKey] as System.Collections.IEnumerable;
                    }
                    this.ApplicationTitle.Text = MiniJi.Resources.Localization.I18N.RecordControl_ExpendCategory;
                    break;
            }

            base.OnNavigatedTo(e);
        }


        /// <summary>
        /// 点击了某个次级分类
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button selectedButton = sender as Button;

            // Each button's DataContext is the SecCategory it was created for.
            SecCategory selectedSecCategory = selectedButton.DataContext as SecCategory;

            // The first-level name comes from the list's selected item. For category "A" and
            // subcategory "B", the stored text is "A->B".
            string strCategoryName = (this.listBox.SelectedItem as Category).CategoryName + "->" + selectedSecCategory.SecCategoryName;
            int iCategoryId=selectedSecCategory.SecCategoryID;

            // Both keys are fixed, so a new selection overwrites the earlier one.
            PhoneApplicationService.Current.State[SelectedCategoryNameKey] = strCategoryName;
            PhoneApplicationService.Current.State[SelectedCategoryIdKey] = iCategoryId;
            //返回到上一界面
            if (this.NavigationService.CanGoBack)
            {
                // With no back entry, the choice is still stored but the page stays open.
                this.NavigationService.GoBack();
            }

        }
    }
}
