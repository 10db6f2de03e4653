/*
 * Drives the budget page. The view model registers itself as an observer of BudgetNewDAL, starts
 * asynchronous queries through InitData, and receives their results in Notify, which applies them
 * on the UI dispatcher. PageLoaded requests the first-level category budgets and the overall
 * total, and Notify fills ItemData and BudgetAll from them and hides the progress bar. Tapping a
 * list entry stores the selected budget item in application state and asks for navigation to the
 * budget detail page. Editing the total opens an input box whose callback, InputBudget, checks the
 * number against the sum of category budgets before asking the DAL to save it.
 */
using System;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System.Windows.Controls;
using MiniJi.Common;
using MiniJi.DAL;
using MiniJi.DataBase;
using System.Windows.Input;
using Microsoft.Phone.Shell;
using MiniJi.Common.AsynDataObservable;
using System.Resources;
using MiniJi.Resources.Localization;
using System.Windows;
using System.Text.RegularExpressions;
using System.Windows.Threading;
using MiniJi.Models.BudgetModel;
using MiniJi.Models.SettingModel;

namespace MiniJi.ViewModels
{
    public class BudgetsViewModel : ViewModelBase, IObserver
    {
        BudgetNewDAL _budgetDal = new BudgetNewDAL();
        private const string BudgetXamlPath = "/Views/BudgetView/BudgetView.xaml";
        /// <summary>
        /// This holds the list box from the last tap so its SelectedIndex can pick the matching
        /// entry of ItemData.
        /// </summary>
        private ListBox _ListBox;
        /// <summary>
        /// 构造函数
        /// </summary>
        public BudgetsViewModel()
        {
            // Registering makes the DAL call Notify with each asynchronous result. Without it, the
            // queries started in InitData would never update this view model.
            _budgetDal.Register(this);
            // 显示ProgressBar
            Messenger.Default.Send<bool>(true, "token_progressbar");

        }

        RelayCommand _PageLoaded;
        public RelayCommand PageLoaded
        {
            get
            {
                return _PageLoaded
                       ?? (_PageLoaded = new RelayCommand(
                                             () =>
                                             {
                                                 // 设置ProgressBar的状态
                                                 Messenger.Default.Send<bool>(true, "token_progressbar");
                                                 // ItemData is made non-empty before the queries so
                                                 // bindings and the total check in InputBudget have a
                                                 // collection. Notify later replaces it with the
                                                 // query result.
                                                 if (ItemData == null)
                                                     ItemData = new ObservableCollection<BudgetItemsModel>();
                                                 //查询指定月份的数据,异步调用
                                                 InitData("CCategoryBudgetByLevel");
                                                 //查询预算数据并显示总预算,异步调用
                                                 InitData("CCategoryBudgetTotal");
                                             }));
            }
        }

        private ObservableCollection<BudgetItemsModel> _ItemData;
        /// <summary>
        /// 账目列表显示
        /// </summary>
        public ObservableCollection<BudgetItemsModel> ItemData
        {
            get { return _ItemData; }
            set
            {
                _ItemData = value;
                RaisePropertyChanged("ItemData");
            }
        }
        RelayCommand<ListBox> _MouseLeftBtnUp;
        public RelayCommand<ListBox> MouseLeftBtnUp
        {
            get
            {
                return _MouseLeftBtnUp
                       ?? (_MouseLeftBtnUp = new RelayCommand<ListBox>(
                                                 budgetList =>
                                                 {
                                                     _ListBox = budgetList;
                                                     // SelectedIndex is -1 when nothing is selected; in
                                                     // that case nothing is stored and there is no
                                                     // navigation. The index is used directly on
                                                     // _ItemData, so the list's item order must match
                                                     // ItemData.
                                                     if (_ListBox.SelectedIndex > -1)
                                                     {
                                                         // The selected item is stored under "ItemData",
                                                         // replacing any earlier value, so the budget detail
                                                         // page can read it from application state.
                                                         if (PhoneApplicationService.Current.State.ContainsKey("ItemData"))
                                                             PhoneApplicationService.Current.State["ItemData"] = _ItemData[
                                                                 _ListBox.SelectedIndex];
                                                         else
                                                             PhoneApplicationService.Current.State.Add("ItemData",
                                                                                                       _ItemData[
                                                                                                           _ListBox.
                                                                                                               SelectedIndex]);

                                                         // Navigation is requested through the
                                                         // "token_navigation" message and is not performed
                                                         // here.
                                                         Messenger.Default.Send<Uri>(new Uri(BudgetXamlPath, UriKind.Relative), "token_navigation");
                                                     }
                                                 }));
            }
        }

        private RelayCommand<Button> _BudgetsInput;
        public RelayCommand<Button> BudgetsInput
        {
            get
            {
                return _BudgetsInput
                       ?? (_BudgetsInput = new RelayCommand<Button>(
                                               inputBtn =>
                                               {
                                                   if (ItemData == null)
                                                       ItemData = new ObservableCollection<BudgetItemsModel>();

                                                   // A Number input scope makes the input box offer the
                                                   // numeric keyboard.
                                                   var scope = new InputScope();
                                                   scope.Names.Add(new InputScopeName() { NameValue = InputScopeNameValue.Number });

                                                   // The current total is passed in as the starting
                                                   // text, and InputBudget receives the result.
                                                   string strTmp = BudgetAll;
                                                   InputBox.Show(MiniJi.Resources.Localization.I18N.BudgetModify,
                                                                          MiniJi.Resources.Localization.I18N.btnConfirm,
                                                                          MiniJi.Resources.Localization.I18N.btnCancel, scope,strTmp, InputBudget);
                                               }));
            }
        }
        private void InputBudget(String btnName, String info)
        {
            // A null info makes the callback do nothing.
            if (info != null)
            {
                // The pattern accepts only digits with an optional fractional part that has digits
                // on both sides of the dot. "12" and "12.5" pass, while "12.", ".5", "-3" and
                // "1e3" fail. The input is trimmed before matching.
                bool vaild = RegexValidate("^(([0-9]+\\.[0-9]*[0-9][0-9]*)|([0-9]*[0-9][0-9]*\\.[0-9]+)|([0-9]*[0-9][0-9]*))$", info);
                if (!vaild)
                {
                    MessageBox.Show("请输入正整数!");
                    return;
                }
                // A new total is accepted only when the button name is exactly "OK".
                if ((ItemData != null) && btnName.CompareTo("OK") == 0)
                {
                    ////验证 总预算 是否小于 分预算的总和
                    
                    Decimal val = 0m;
                    // This adds up every category budget currently in ItemData.
                    foreach (BudgetItemsModel budgetItem in _ItemData)
                    {
                        val = val + Convert.ToDecimal(budgetItem.BudgetNum);
                    }
                    // The total may not be less than that sum. With category budgets of 300 and
                    // 200, the sum is 500, so "450" shows the error while "500" or "600" is
                    // accepted.
                    if (Convert.ToDecimal(info) < val)
                    {
                        MessageBox.Show(MiniJi.Resources.Localization.I18N.BudgetError);
                    }
                    else
                    {
                        
                            // The value is stored as a two-decimal string first, because the
                            // update in InitData reads BudgetAll; "600" is saved as "600.00".
                            BudgetAll = Convert.ToDecimal(info).ToString("0.00");
                            InitData("CUpdateBudgetTotal");
                        
                    }
                    
                }
            }
        }

        private string _BudgetAll;
        /// <summary>
        /// 总预算
        /// </summary>
        public string BudgetAll
        {
            get { return _BudgetAll; }
            set
            {
                _BudgetAll = value;
                RaisePropertyChanged("BudgetAll");
            }
        }

        #region 异步查询数据库事件的回调
        /// <summary>
        /// 异步数据库调用后的callback
        /// </summary>
        /// <param name="callbackType">回调类型</param>
        /// <param name="result">异步数据库调用后的返回值</param>
        public void Notify(string callbackType, object result)
        {
            // Only the two query types are handled here. Any other callback type, including the
            // one for the total update, changes nothing.
            switch (callbackType)
            {
                case "CCategoryBudgetByLevel":
                    // BeginInvoke applies the result on the UI thread so that bound properties
                    // change there.
                    Deployment.Current.Dispatcher.BeginInvoke(() =>
                    {

                        ItemData = result as ObservableCollection<BudgetItemsModel>;
                        // 设置ProgressBar的状态
                        Messenger.Default.Send<bool>(false, "token_progressbar");
                    });
                    break;
                case "CCategoryBudgetTotal":
                    Deployment.Current.Dispatcher.BeginInvoke(() =>
                    {
                        BudgetItemsModel item = new BudgetItemsModel();
                        item = result as BudgetItemsModel;
                        // The displayed total is taken from BudgetNum of the single item the total
                        // query returns.
                        BudgetAll = item.BudgetNum;
                    });
                    break;
            }

        }
        #endregion

        /// <summary>
        /// 数据库查询
        /// </summary>
        /// <param name="TypeName">查询种类</param>
        private void InitData(string TypeName)
        {
            // Each type name maps to one asynchronous DAL call, and its result comes back through
            // Notify under the same name.
            switch (TypeName)
            {
                case "CCategoryBudgetByLevel":
                    // Only first-level categories are queried, and these rows become ItemData.
                    _budgetDal.AsynGetCategoryBudgetByLevel((int)CategoryClass.FirstClassMenu);
                    break;
                case "CCategoryBudgetTotal":
                    _budgetDal.AsynGetCategoryBudgetTotal();
                    break;
                case "CUpdateBudgetTotal":
                    // BudgetAll must already hold the new value, since it is converted back to
                    // decimal and sent to the DAL.
                    _budgetDal.AsynUpdateBudgetTotal(Convert.ToDecimal(BudgetAll));
                    break;
            }
        }

        /// <summary>
        /// 验证方法
        /// </summary>
        /// <param name="regexString">验证规则</param>
        /// <param name="validateString">验证字符</param>
        /// <returns></returns>
        private bool RegexValidate(string regexString, string validateString)
        {
            Regex regex = new Regex(regexString);
            return regex.IsMatch(validateString.Trim());
        }
    }
}
