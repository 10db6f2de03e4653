/*
 * Exposes four bindable commands, each of which sends the path of a main page (turnover, report
 * forms, budgets or settings) as a Uri through the MvvmLight default Messenger under the
 * "token_navigation" token. Whatever is registered for Uri messages with that token carries out
 * the page change. Each command is created on the first read of its property and cached, so later
 * reads return the same instance.
 */
using System;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System.Windows.Input;

namespace MiniJi.ViewModels
{
    public class NavigationViewModel : ViewModelBase
    {
        #region Fileds

        const string TurnoverXamlPath = "/Views/TurnoverView/TurnoverView.xaml";
        const string ReportFormsXamlPath = "/Views/ReportView/ReportFormsView.xaml";
        const string BudgetsXamlPath = "/Views/BudgetView/BudgetsView.xaml";
        const string SettingXamlPath = "/Views/SettingView/SettingView.xaml";

        private ICommand _clickRunningAccount;
        private ICommand _clickReport;
        private ICommand _clickBudget;
        private ICommand _clickSetting;
        #endregion

        #region Constructors and Finalizer

        public NavigationViewModel()
        {
        }
        #endregion

        #region Navigation
        private void NavigationTo(string sPagePath)
        {
            // The paths start with '/', so RelativeOrAbsolute makes them relative Uris. The token
            // must match the receiver's registration, or the message reaches no one.
            Messenger.Default.Send<Uri>(new Uri(sPagePath, UriKind.RelativeOrAbsolute), "token_navigation");
        }
        #endregion

        public ICommand ClickRunningAccount
        {
            get { return _clickRunningAccount ?? (_clickRunningAccount = new RelayCommand(NavigateToRunningAccount)); }
        }
        private void NavigateToRunningAccount()
        {
            NavigationTo(TurnoverXamlPath);
        }
        public ICommand ClickReport
        {
            get { return _clickReport ?? (_clickReport = new RelayCommand(NavigateToReport)); }
        }
        private void NavigateToReport()
        {
            NavigationTo(ReportFormsXamlPath);
        }
        public ICommand ClickBudget
        {
            get { return _clickBudget ?? (_clickBudget = new RelayCommand(NavigateToBudget)); }
        }
        private void NavigateToBudget()
        {
            NavigationTo(BudgetsXamlPath);
        }
        public ICommand ClickSetting
        {
            get { return _clickSetting ?? (_clickSetting = new RelayCommand(NavigateToSetting)); }
        }
        private void NavigateToSetting()
        {
            NavigationTo(SettingXamlPath);
        }
    }
}
