/*
 * Tests the settings view models: the menu and reset, accounts, and income and expense categories.
 * The static Setting class holds three shared helpers. After waits until a given number of
 * progress-bar hides, which the page treats as bindings, have followed an action. Says runs a
 * command, expects exactly one message box, and can first queue a non-OK answer. Record inserts a
 * spending record so that rules about an account or category being in use can be hit. Each test
 * follows the page steps named in its comments, for example adding, editing, making default and
 * deleting, and checks the database, the bound collections or both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using MiniJi.Common.AsynDataObservable;
using MiniJi.DAL;
using MiniJi.DataBase;
using MiniJi.DataBase.DBContext;
using MiniJi.Models.SettingModel;
using MiniJi.Resources.Localization;
using Stubs;
using Xunit;

namespace MiniJi.Tests
{
    /// <summary>What the setting tests share: waiting for the DAL, the message boxes, a record for the "used by records" rules.</summary>
    internal static class Setting
    {
        /// <summary>
        /// Number of progress-bar hides seen so far. Each one marks a finished binding.
        /// </summary>
        private static int _bound;
        // the setting pages hide their progress bar each time the view model has bound what the DAL read
        static Setting() => Messenger.Default.Register<bool>(typeof(Setting), "token_progressbar", shown => { if (!shown) Interlocked.Increment(ref _bound); });

        /// <summary>
        /// The target is fixed before the action runs, so only hides caused by the action count
        /// toward it. Extra hides still satisfy the wait.
        /// </summary>
        public static void After(int bindings, Action action)
        {
            int target = Volatile.Read(ref _bound) + bindings;
            action();
            AppHost.WaitFor(() => Volatile.Read(ref _bound) >= target, bindings + " bindings");
        }

        /// <summary>
        /// Only answers other than OK are queued, so an OK answer leaves the queue untouched.
        /// </summary>
        public static void Says(string message, ICommand command, MessageBoxResult answer = MessageBoxResult.OK)
        {
            if (answer != MessageBoxResult.OK)
                PhoneHost.MessageBoxAnswers.Enqueue(answer);
            // Exactly one message box must appear during the command, and its text must equal
            // message.
            Assert.Equal(new[] { message }, AppHost.MessagesDuring(() => command.Execute(null)));
        }

        /// <summary>
        /// Records 1 spent on the given category from the given account, leaving the income account
        /// at its default. Passing 0 for one argument ties the record to the other only.
        /// </summary>
        public static void Record(int category, int account)
        {
            using (var db = new DBContext())
            {
                db.FinanceAccountingModels.InsertOnSubmit(new FinanceAccountingModel { CategoryID = category, ExpenditureAccount = account, Amount = 1m, CreateTime = DateTime.Now });
                db.SubmitChanges();
            }
        }
    }

    /// <summary>The settings menu and reset. The reset rebuilds the database: this class has its own.</summary>
    public class SettingTests : IClassFixture<AppHost>
    {
        /// <summary>
        /// Builds one string from every account (id, name, default flag, balance), every category
        /// (id, name, parent, default flag) and the record count, so any change to these alters it.
        /// </summary>
        private static string Data()
        {
            using (var db = new DBContext())
                return string.Join(";", db.AccountModels.ToList().Select(a => a.Id + a.Name + a.IsDefault + a.AccountBalance)
                    .Concat(db.CategoryModels.ToList().Select(c => c.Id + c.Name + c.ParentCategoryID + c.IsDefault))) + db.FinanceAccountingModels.Count();
        }

        [Fact]
        public void MenuNavigatesAndResetRestoresTheSeedAfterOK()
        {
            var vm = AppHost.Locator.SettingVM;
            string[] pages = { "Account", "Income", "Expend" };
            for (int i = 0; i < 3; i++)
            {
                AppHost.Navigations.Clear();
                // The list box carries the selection the menu page would pass. Items 0–2 open the
                // account, income and expense pages.
                vm.MouseLeftBtnUp.Execute(new ListBox { SelectedIndex = i, SelectedItem = vm.SettingCollection[i] });
                Assert.Equal("/Views/SettingView/" + pages[i] + "SettingView.xaml", Assert.Single(AppHost.Navigations).OriginalString);
            }
            string seed = Data();
            // The data is changed three ways: a record is added, an extra account is added, and
            // the default category is deleted.
            Setting.Record(1, 1);
            using (var db = new DBContext())
            {
                db.AccountModels.InsertOnSubmit(new AccountModel { Name = "x", CreateTime = DateTime.Now });
                db.CategoryModels.DeleteOnSubmit(db.CategoryModels.First(c => c.IsDefault));
                db.SubmitChanges();
            }
            string changed = Data();
            // Answering Cancel leaves the changed data in place.
            Setting.Says(I18N.MessageBox_Show_Setting, vm.SetDefaultCommand, MessageBoxResult.Cancel);
            Assert.Equal(changed, Data());
            // With no answer queued, the reset goes ahead and brings back the seed exactly,
            // including the record count.
            vm.SetDefaultCommand.Execute(null);
            Assert.Equal(seed, Data());
        }
    }

    /// <summary>Account settings.</summary>
    public class AccountSettingTests : IClassFixture<AppHost>, IObserver
    {
        /// <summary>
        /// Set by Notify when the DAL reports CAccountByID.
        /// </summary>
        private AccountSettingModel _byId;

        void IObserver.Notify(string callbackType, object result)
        {
            if (callbackType == SettingDAL.CAccountByID) _byId = (AccountSettingModel)result;
        }

        private static List<AccountModel> Accounts()
        {
            using (var db = new DBContext())
                return db.AccountModels.ToList();
        }

        [Fact]
        public void AccountsAreAddedEditedMadeDefaultAndDeleted()
        {
            var vm = AppHost.Locator.AccountSettingVM;
            Setting.After(1, () => vm.LoadSettingCommand.Execute(null));
            // add: btnAppBarAdd_Click, the boxes bound to Name, AccountBalance and Desc, the OK button
            vm.BooAddOrEdit = true;
            vm.Desc = "";
            // A name of only a space is refused like an empty one, and the message box flag is
            // cleared afterwards.
            vm.Name = " ";
            vm.AccountBalance = 50m;
            Setting.Says(I18N.MessageBox_Show_AccountName, vm.EditCommand);
            Assert.False(vm.IsMessageBox);
            vm.Name = "工资卡";
            vm.AccountBalance = 0m;
            // Adding with a zero balance is allowed. Each add, edit or delete rebinds the
            // collection once.
            Setting.After(1, () => vm.EditCommand.Execute(null));
            // edit: itemEdit_Click; an overdrawn balance is kept
            vm.AccountModel = vm.AccountCollection.Single(a => a.Name == "工资卡" && a.AccountBalance == 0m);
            int id = vm.AccountModel.Id;
            vm.BooAddOrEdit = false;
            vm.Name = "工资卡2";
            // A negative balance is stored as given.
            vm.AccountBalance = -80.5m;
            Setting.After(1, () => vm.EditCommand.Execute(null));
            Assert.Contains(Accounts(), a => a.Id == id && a.Name == "工资卡2" && a.AccountBalance == -80.5m);
            // default: menuDefault_Click
            vm.AccountModel = vm.AccountCollection.Single(a => a.Id == id && a.Name == "工资卡2");
            vm.SetDefault.Execute(null);
            // The wait checks that the new account is the only default.
            AppHost.WaitFor(() => Accounts().Where(a => a.IsDefault).Select(a => a.Id).SequenceEqual(new[] { id }), "the new default");
            // delete: DeleteCommand
            Setting.Record(0, 1);
            vm.AccountModel = vm.AccountCollection.Single(a => a.Id == id);
            // The new default account cannot be deleted.
            Setting.Says(I18N.MessageBox_AccountDeleteDefault, vm.DeleteCommand);
            vm.AccountModel = vm.AccountCollection.Single(a => a.Id == 1);
            // Account 1 is refused because a record uses it.
            Setting.Says(I18N.MessageBox_AccountDeleteTurnOver, vm.DeleteCommand);
            vm.AccountModel = vm.AccountCollection.Single(a => a.Id == 2);
            // Account 2 is neither default nor used, so the caution is asked. Cancel keeps all
            // three accounts.
            Setting.Says(I18N.MessageBox_Show_DeleteCaution, vm.DeleteCommand, MessageBoxResult.Cancel);
            Assert.Equal(3, Accounts().Count);
            Setting.After(1, () => vm.DeleteCommand.Execute(null));
            // After the delete, account 1 and the new account remain, in id order, in both the
            // database and the collection.
            Assert.Equal(new[] { 1, id }, Accounts().Select(a => a.Id));
            Assert.Equal(new[] { 1, id }, vm.AccountCollection.Select(a => a.Id));

            // SettingDAL's list insert keeps each balance; the account read by its id comes back as such
            var dal = new SettingDAL();
            // Inserts through the DAL's list method, bypassing the view model.
            dal.InsertAccount(new List<AccountSettingModel> { new AccountSettingModel { Name = "储蓄卡", AccountBalance = 12.5m, Desc = "" } });
            var saved = Accounts().Single(a => a.Name == "储蓄卡");
            Assert.Equal(12.5m, saved.AccountBalance);
            dal.Register(this);
            // The read completes asynchronously and reports through Notify, so the wait watches
            // _byId.
            dal.AsynGetAccountByID(saved.Id);
            AppHost.WaitFor(() => _byId != null, "the account read by its id");
            Assert.Equal(("储蓄卡", 12.5m), (_byId.Name, _byId.AccountBalance));
        }
    }

    /// <summary>Category settings.</summary>
    public class CategorySettingTests : IClassFixture<AppHost>
    {
        private static List<CategoryModel> Categories()
        {
            using (var db = new DBContext())
                return db.CategoryModels.ToList();
        }

        [Fact]
        public void IncomeAndExpendCategoriesAreAddedEditedMadeDefaultAndDeleted()
        {
            // One load binds both the income and expense lists.
            Setting.After(1, () => AppHost.Locator.IncomeCateSettingVM.LoadSettingCommand.Execute(null));
            Kind(1);
            Kind(2);
        }

        /// <summary>
        /// Runs the same steps for income (1) or expense (2), using that kind's collection,
        /// commands and default.
        /// </summary>
        private static void Kind(int kind)
        {
            var vm = AppHost.Locator.IncomeCateSettingVM;
            var list = kind == 1 ? vm.IncomeCategoryCollection : vm.ExpendCategoryCollection;
            ICommand edit = kind == 1 ? vm.IncomeCateEditCommand : vm.ExpendCateEditCommand;
            ICommand delete = kind == 1 ? vm.IncomeCateDeleteCommand : vm.ExpendCateDeleteCommand;
            Func<int[]> defaults = () => Categories().Where(c => c.Type == kind && c.IsDefault).Select(c => c.Id).ToArray();
            // Searches the top-level items and their children, since each item enumerates its
            // sub-categories.
            Func<int, CategorySettingModel> item = id => list.Concat(list.SelectMany(c => c)).Single(c => c.Id == id);
            // Before anything changes, this kind has exactly one default category.
            int old = defaults().Single();
            // first level (Income/ExpendSettingView): add, edit
            vm.BooAddOrEdit = true;
            vm.Classification = (int)CategoryClass.FirstClassMenu;
            vm.IsSub = false;
            vm.CateName = "";
            Setting.Says(I18N.MessageBox_Show_CateName, edit);
            Assert.False(vm.IsMessageBox);
            vm.CateName = "A";
            Setting.After(1, () => edit.Execute(null));
            var top = vm.CategoryModel = list.Single(c => c.CateName == "A");
            vm.BooAddOrEdit = false;
            vm.CateName = "B";
            // This edit is not awaited, and the rename is checked in the database instead.
            edit.Execute(null);
            Assert.Contains(Categories(), c => c.Id == top.Id && c.Name == "B" && c.Type == kind && c.Classification == 1);
            // its SubCategorySettingView (MouseLeftBtnUp): add, edit
            Setting.After(2, () => vm.MouseLeftBtnUp.Execute(new ListBox { SelectedIndex = list.IndexOf(top), SelectedItem = top }));
            vm.BooAddOrEdit = vm.IsSub = true;
            vm.Classification = 2;
            vm.CateName = "";
            Setting.Says(I18N.MessageBox_Show_CateName, vm.SubCateEditCommand);
            vm.CateName = "S";
            Setting.After(2, () => vm.SubCateEditCommand.Execute(null));
            // The new sub-category is the only one under top.
            var s = vm.CategoryModel = Assert.Single(vm.SubCateCollection);
            vm.BooAddOrEdit = false;
            vm.CateName = "T";
            Setting.After(1, () => vm.SubCateEditCommand.Execute(null));
            Assert.Contains(Categories(), c => c.Id == s.Id && c.Name == "T" && c.Type == kind && c.Classification == 2 && c.ParentCategoryID == top.Id);
            // default (menuDefault_Click)
            Setting.After(2, () => vm.SetDefault.Execute(null));
            // The new sub-category replaces the old default as the only default of this kind.
            Assert.Equal(new[] { s.Id }, defaults());
            // delete refused: sub-categories, default, records
            vm.CategoryModel = item(top.Id);
            // A parent that still has a sub-category cannot be deleted.
            Setting.Says(I18N.MessageBox_CateDeleteSubCate, delete);
            vm.CategoryModel = item(s.Id);
            Setting.Says(I18N.MessageBox_CateDeleteDefault, vm.SubCateDeleteCommand);
            // Uses the old default category in a record, so deleting it is refused as in use.
            Setting.Record(old, 0);
            vm.CategoryModel = item(old);
            Setting.Says(I18N.MessageBox_CateDeleteTurnOver, vm.SubCateDeleteCommand);
            // the old default back; the sub-category, then its parent, deleted after OK
            Setting.After(2, () => vm.SetDefault.Execute(null));
            Assert.Equal(new[] { old }, defaults());
            vm.CategoryModel = vm.SubCateCollection.Single(c => c.Id == s.Id);
            Setting.Says(I18N.MessageBox_Show_DeleteCaution, vm.SubCateDeleteCommand, MessageBoxResult.Cancel);
            Assert.Contains(Categories(), c => c.Id == s.Id);
            Setting.After(2, () => vm.SubCateDeleteCommand.Execute(null));
            vm.CategoryModel = item(top.Id);
            // With its sub-category gone, the parent can now be deleted.
            Setting.After(2, () => delete.Execute(null));
            Assert.DoesNotContain(Categories(), c => c.Id == s.Id || c.Id == top.Id);
        }
    }
}
