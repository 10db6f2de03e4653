/*
 * Edits the budgets of one parent category and of its subcategories, keeping the sums consistent.
 * PageLoaded takes the parent from page state and asks the DAL asynchronously for its level-2
 * children. The DAL answers through Notify, which fills ItemData on the UI thread and stops the
 * progress bar the constructor started. Tapping a row edits one child (GetInfo), and the budget
 * button edits the parent (InputBudget). Both recompute the child and first-level sums and save
 * through the DAL, raising the overall total and pushing it to BudgetsVM when it is exceeded.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using MiniJi.Common.AsynDataObservable;
using MiniJi.DAL;
using MiniJi.Models.BudgetModel;
using System.Collections.ObjectModel;
using System.Windows;
using System;

using Microsoft.Phone.Controls;

using Microsoft.Phone.Shell;

using System.Windows.Controls;
using MiniJi.Common;
using MiniJi.Resources.Localization;
using System.Text.RegularExpressions;

using System.Windows.Threading;
using System.Windows.Input;
using MiniJi.Models.SettingModel;

namespace MiniJi.ViewModels
{
    /// <summary>
    /// Implements IObserver so the DAL can hand back asynchronous query results through Notify.
    /// </summary>
    public class BudgetViewModel : ViewModelBase, IObserver
    {
        #region 构造函数
        /// <summary>
        /// Initializes a new instance of the BudgetViewModel class.
        /// </summary>
        public BudgetViewModel()
        {
            //Observer
            _budgetDal.Register(this);
            // Turns the progress bar on; Notify sends false on the same token once the subcategory
            // list arrives.
            Messenger.Default.Send<bool>(true, "token_progressbar");
        }

        #endregion

        #region Properties
        public RelayCommand PageLoaded
        {
            get
            {
                return _PageLoaded ??
                    (_PageLoaded = new RelayCommand(() =>
                    {
                        // By the time this runs, a BudgetItemsModel must be stored under
                        // "ItemData" in page state, because InitData and the two lines after it
                        // read its members; the as-cast gives null for any other type.
                        if (PhoneApplicationService.Current.State.ContainsKey("ItemData"))
                        {
                            _Data = PhoneApplicationService.Current.State["ItemData"] as BudgetItemsModel;
                        }
                        // An empty collection gives the list something to bind to until Notify
                        // replaces it with the loaded children.
                        if (ItemData == null)
                        {
                            ItemData = new ObservableCollection<BudgetItemsModel>();
                        }
                        // Starts the asynchronous load and returns before the data arrives, so
                        // ItemData is set later by Notify.
                        InitData("CCategoryBudgetByLevelID");

                        // BudgetSecAll is the parent's budget as shown; both edit handlers compare
                        // against it and rewrite it.
                        BudgetSecName = _Data.MenuText;
                        BudgetSecAll = _Data.BudgetNum;
                    }));
            }
        }
        public ObservableCollection<BudgetItemsModel> ItemData
        {
            get { return _ItemData; }
            set
            {
                _ItemData = value;
                RaisePropertyChanged("ItemData");
            }
        }
        public string BudgetSecName
        {
            get { return _BudgetSecName; }
            set
            {
                _BudgetSecName = value;
                RaisePropertyChanged("BudgetSecName");
            }

        }
        public string BudgetSecAll
        {
            get { return _BudgetSecAll; }
            set
            {
                _BudgetSecAll = value;
                RaisePropertyChanged("BudgetSecAll");
            }

        }
        /// <summary>
        /// Tap handler for the subcategory list; the ListBox itself comes in as the command
        /// parameter.
        /// </summary>
        public RelayCommand<ListBox> MouseLeftBtnUp
        {
            get
            {
                return _MouseLeftBtnUp ??
                    (_MouseLeftBtnUp = new RelayCommand<ListBox>(budgetList =>
                    {
                        // Kept in a field because GetInfo reads SelectedIndex again when the input
                        // box reports back, after the dialog has closed.
                        _ListBox = budgetList;
                        /*整数输入 */
                        if (_ListBox.SelectedIndex > -1)
                        {
                            // A numeric input scope brings up a number keyboard; the text is still
                            // checked by regex afterwards.
                            InputScope scope = new InputScope();
                            InputScopeName name = new InputScopeName();
                            name.NameValue = InputScopeNameValue.Number;
                            scope.Names.Add(name);

                            // Uses the list's SelectedIndex as an index into _ItemData, so the two
                            // must hold the items in the same order.
                            string currentBudget = this._ItemData[_ListBox.SelectedIndex].BudgetNum;
                            InputBox.Show(I18N.BudgetModify,
                                I18N.btnConfirm, I18N.btnCancel, scope, currentBudget, (btnName, info) =>
                                {
                                    GetInfo(btnName, info);
                                });
                        }
                    }));
            }
        }
        /// <summary>
        /// Handles the result of editing one subcategory: info is the entered text and btnName the
        /// button pressed; null info does nothing.
        /// </summary>
        public void GetInfo(string btnName, string info)
        {
            if (info != null)
            {
                // Accepts unsigned digits with an optional fraction that has digits on both sides
                // of the point, e.g. 12, 0 or 12.50; rejects empty text, signs, "12." and ".5".
                // RegexValidate trims before matching.
                bool bResult = RegexValidate(@"^(([0-9]+\.[0-9]*[0-9][0-9]*)|([0-9]*[0-9][0-9]*\.[0-9]+)|([0-9]*[0-9][0-9]*))$", info);
                if (!bResult)
                {
                    MessageBox.Show("请输入正整数!");
                    return;
                }

                // Only the OK button commits; any other button name leaves every budget unchanged.
                if (_ListBox.SelectedIndex > -1 && btnName.CompareTo("OK") == 0)
                {
                    decimal decSencBudgetTotal = 0m;
                    decimal decFirBudgetTotal = 0m;
                    BudgetItemsModel model = new BudgetItemsModel();
                    // The overall budget total is read from the DAL on every edit.
                    model = _budgetDal.GetCategoryBudgetTotal();

                    ObservableCollection<BudgetItemsModel> ModelFir = new ObservableCollection<BudgetItemsModel>();
                    ModelFir = _budgetDal.GetCategoryBudgetByLevel((int)CategoryClass.FirstClassMenu);//大类别预算
                    // Child sum, with the edited row's old value replaced by the new one. E.g.
                    // children 100 and 200, editing 200 to 500: the sum is 600.
                    foreach (BudgetItemsModel cm in ItemData)//小类别预算
                    {
                        if (ItemData[_ListBox.SelectedIndex].Id == cm.Id)
                        {
                            decSencBudgetTotal += Convert.ToDecimal(info); //小类预算之和
                        }
                        else
                        {
                            decSencBudgetTotal += Convert.ToDecimal(cm.BudgetNum);
                        }
                    }
                    // First-level sum, with this parent replaced by the new child sum. E.g. this
                    // parent 300 and another category 400: 600 + 400 = 1000.
                    foreach (BudgetItemsModel cm in ModelFir)//大类别预算
                    {
                        if (cm.Id == _Data.Id)
                        {
                            decFirBudgetTotal += decSencBudgetTotal;//大类别预算之和

                        }
                        else
                        {
                            decFirBudgetTotal += Convert.ToDecimal(cm.BudgetNum);//大类别预算之和
                        }
                    }
                    // Three outcomes. If the first-level sum exceeds the overall total (1000 >
                    // 800), the total, the parent and the child are all rewritten. Otherwise, if
                    // the child sum exceeds the parent's shown budget (600 > 300 with a total of
                    // 1200), the parent is raised to the child sum. Otherwise (e.g. editing 200 to
                    // 150, sum 250 ≤ 300) only the child is saved.
                    if (decFirBudgetTotal > Convert.ToDecimal(model.BudgetNum))//大于总预算				
                    {
                        // Pushes the new overall total to the other view model so its display
                        // follows; UpdateBudgetTotal below stores it.
                        ViewModelLocator.Instance.BudgetsVM.BudgetAll = Convert.ToString(decFirBudgetTotal);
                        // In this branch the parent is set to the child sum even when that is
                        // lower than its previous budget.
                        BudgetSecAll = Convert.ToString(decSencBudgetTotal);//修改一级总预算
                        _Data.BudgetNum = BudgetSecAll;
                        _budgetDal.UpdateCategory(_Data);
                        //******保存总预算
                        _budgetDal.UpdateBudgetTotal(decFirBudgetTotal);

                        BudgetItemsModel modelItem = new BudgetItemsModel();
                        modelItem = _ItemData[_ListBox.SelectedIndex];
                        if ("" == info)
                        {
                            modelItem.BudgetNum = "0";
                        }
                        else
                        {
                            modelItem.BudgetNum = info;
                        }
                        _budgetDal.UpdateCategory(modelItem);
                        // Reloads the children from the DAL synchronously so the list shows the
                        // stored values; each of the three branches ends this way.
                        ItemData = _budgetDal.GetCategoryBudgetByLevel(2, _Data.Id);
                    }
                    else if (decFirBudgetTotal <= Convert.ToDecimal(model.BudgetNum) && decSencBudgetTotal > Convert.ToDecimal(_BudgetSecAll))
                    {
                        // The parent grows to exactly the child sum so it still covers its
                        // children; the overall total is left unchanged.
                        BudgetSecAll = Convert.ToString(decSencBudgetTotal);
                        _Data.BudgetNum = BudgetSecAll;
                        _budgetDal.UpdateCategory(_Data);

                        BudgetItemsModel modelItem = new BudgetItemsModel();
                        modelItem = _ItemData[_ListBox.SelectedIndex];
                        if ("" == info)
                        {
                            modelItem.BudgetNum = "0";
                        }
                        else
                        {
                            modelItem.BudgetNum = info;
                        }
                        _budgetDal.UpdateCategory(modelItem);
                        ItemData = _budgetDal.GetCategoryBudgetByLevel(2, _Data.Id);
                    }
                    else
                    {
                        // The sums fit within both the parent and the overall total, so only the
                        // edited child is saved.
                        BudgetItemsModel modelItem = new BudgetItemsModel();
                        modelItem = _ItemData[_ListBox.SelectedIndex];
                        if ("" == info)
                        {
                            modelItem.BudgetNum = "0";
                        }
                        else
                        {
                            modelItem.BudgetNum = info;
                        }
                        _budgetDal.UpdateCategory(modelItem);
                        ItemData = _budgetDal.GetCategoryBudgetByLevel(2, _Data.Id);
                    }
                }
            }
        }
        /// <summary>
        /// Opens an input box for the parent's own budget, prefilled with the displayed
        /// BudgetSecAll.
        /// </summary>
        public RelayCommand<Button> BudgetInput
        {
            get
            {
                return _BudgetInput ??
                    (_BudgetInput = new RelayCommand<Button>(inputBtn =>
                    {
                        //更改为整数输入
                        InputScope scope = new InputScope();
                        InputScopeName name = new InputScopeName();
                        name.NameValue = InputScopeNameValue.Number;
                        scope.Names.Add(name);
                        string currentBudget = BudgetSecAll;
                        InputBox.Show(I18N.BudgetModify,
                            I18N.btnConfirm, I18N.btnCancel, scope, currentBudget, (btnName, info) =>
                            {
                                InputBudget(btnName, info);
                            });
                    }));
            }
        }
        /// <summary>
        /// Handles the parent budget edit: the new value must cover the current children and may
        /// raise the overall total.
        /// </summary>
        private void InputBudget(string btnName, string info)
        {
            if (info != null)
            {
                bool bResult = RegexValidate(@"^(([0-9]+\.[0-9]*[0-9][0-9]*)|([0-9]*[0-9][0-9]*\.[0-9]+)|([0-9]*[0-9][0-9]*))$", info);
                if (!bResult)
                {
                    MessageBox.Show("请输入正整数!");
                    return;
                }
                // Needs the loaded children, because their sum is the lower bound for the new
                // parent value.
                if (null != _ItemData && btnName.CompareTo("OK") == 0)
                {
                    decimal decSencBudgetTotal = 0m;
                    decimal decFirBudgetTotal = 0m;
                    BudgetItemsModel model = new BudgetItemsModel();
                    model = _budgetDal.GetCategoryBudgetTotal();

                    ObservableCollection<BudgetItemsModel> ModelFir = new ObservableCollection<BudgetItemsModel>();
                    ModelFir = _budgetDal.GetCategoryBudgetByLevel((int)CategoryClass.FirstClassMenu);//大类别预算
                    // Children are summed unchanged, since only the parent is being edited.
                    foreach (BudgetItemsModel cm in ItemData)//小类别预算
                    {
                        decSencBudgetTotal += Convert.ToDecimal(cm.BudgetNum);
                    }
                    // First-level sum, with this parent replaced by the entered value.
                    foreach (BudgetItemsModel cm in ModelFir)//大类别预算
                    {
                        if (cm.Id == _Data.Id)
                        {
                            decFirBudgetTotal += Convert.ToDecimal(info);//大类别预算之和

                        }
                        else
                        {
                            decFirBudgetTotal += Convert.ToDecimal(cm.BudgetNum);//大类别预算之和
                        }
                    }
                    // Rejects a parent budget below its children: with children 100 and 200,
                    // entering 250 shows BudgetError and saves nothing.
                    if (Convert.ToDecimal(info) < decSencBudgetTotal)
                    {
                        MessageBox.Show(I18N.BudgetError);
                        return;
                    }
                    // E.g. entering 500 while another first-level category has 400 and the total
                    // is 800: 900 > 800, so the total becomes 900 and is saved along with the
                    // parent.
                    if (decFirBudgetTotal > Convert.ToDecimal(model.BudgetNum))//大于总预算
                    {
                        decimal budgetSecAdd = Convert.ToDecimal(info);
                        ViewModelLocator.Instance.BudgetsVM.BudgetAll = Convert.ToString(decFirBudgetTotal);
                        // The display uses two decimals, while _Data.BudgetNum stores the text as
                        // entered.
                        BudgetSecAll = budgetSecAdd.ToString("0.00");

                        _Data.BudgetNum = info;
                        _budgetDal.UpdateCategory(_Data);

                        //******保存总预算
                        _budgetDal.UpdateBudgetTotal(decFirBudgetTotal);
                    }
                    else
                    {
                        // The new value stays within the overall total, so only the parent is
                        // saved.
                        decimal BudgetSecAdd = Convert.ToDecimal(info);
                        BudgetSecAll = BudgetSecAdd.ToString("0.00");

                        _Data.BudgetNum = info;
                        _budgetDal.UpdateCategory(_Data);

                    }
                }
            }
        }
        #endregion

        #region 字段
        /// <summary>
        /// 数据表
        /// </summary>
        private ListBox _ListBox;
        /// <summary>
        /// Parent category taken from page state; its Id selects the children and is matched
        /// against the first-level list.
        /// </summary>
        private BudgetItemsModel _Data;
        private RelayCommand _PageLoaded;
        private ObservableCollection<BudgetItemsModel> _ItemData;
        private string _BudgetSecName;
        private string _BudgetSecAll;
        private RelayCommand<ListBox> _MouseLeftBtnUp;
        private RelayCommand<Button> _BudgetInput;

        /// <summary>
        /// Initialized before the constructor body runs, so the constructor can register this
        /// instance as an observer.
        /// </summary>
        private BudgetNewDAL _budgetDal = new BudgetNewDAL();

        #endregion

        #region Methods
        /// <summary>
        /// 初始化数据(主)
        /// </summary>
        public void Notify(string callbackType, object result)
        {
            // Callback from the DAL; only the key used by InitData's request is handled, and any
            // other key is ignored.
            switch (callbackType)
            {
                case "CCategoryBudgetByLevelID":
                    {
                        // BeginInvoke queues the assignment on the UI thread, so bound controls
                        // change there whichever thread the DAL calls back on; the as-cast gives
                        // null if result is another type.
                        Deployment.Current.Dispatcher.BeginInvoke(() =>
                        {
                            ItemData = result as ObservableCollection<BudgetItemsModel>;
                            //停止进度条
                            Messenger.Default.Send<bool>(false, "token_progressbar");
                        });
                    }
                    break;
            }
        }
        /// <summary>
        /// 初始化数据
        /// </summary>
        /// <param name="TypeName">标志变量</param>
        private void InitData(string TypeName)
        {
            switch (TypeName)
            {
                case "CCategoryBudgetByLevelID":
                    {
                        // Requests level 2 entries under _Data.Id, the same query the edit
                        // handlers later run synchronously; the result comes back through Notify.
                        _budgetDal.AsynGetCategoryBudgetByLevel(2, _Data.Id);
                    }
                    break;
            }
        }
        /// <summary>
        /// 正则表达式
        /// </summary>
        /// <param name="regexString"></param>
        /// <param name="validateString"></param>
        /// <returns></returns>
        private bool RegexValidate(string regexString, string validateString)
        {
            // Builds a new Regex on each call and matches the trimmed text; callers check for null
            // first, because Trim would throw on it.
            Regex myRegex = new Regex(regexString);
            return myRegex.IsMatch(validateString.Trim());
        }

        #endregion
    }
}
