/*
 * Tests saving new records through the shared new-record view model and checks the database
 * afterwards. Each test first calls OpenPage. OpenPage reloads the view model's accounts and
 * transfer category, then sets the default income and expense sub-categories, which it reads
 * through this class's observer callback. The first test saves an income, an expense and a
 * transfer, then checks the stored records and both balances. The second test sends bad input and
 * expects exactly one warning for each case, with no records or balances changed. Records and
 * Balances query the database again on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight.Messaging;
using MiniJi.Common.AsynDataObservable;
using MiniJi.DAL;
using MiniJi.DataBase;
using MiniJi.DataBase.DBContext;
using MiniJi.Models;
using MiniJi.Resources.Localization;
using MiniJi.ViewModels.NewRecordViewModel;
using Xunit;

namespace MiniJi.Tests
{
    /// <summary>New record: AddNewRecordVM over AddNewRecordDAL, as AddNewRecordView and its RecordControl drive it.</summary>
    public class NewRecordTests : IClassFixture<AppHost>, IObserver
    {
        /// <summary>
        /// Set by Notify when the DAL reports "GetCategoryType". OpenPage waits until this is
        /// non-null before it reads the defaults.
        /// </summary>
        private List<KeyValueModel> _categoryTypes;
        /// <summary>
        /// Counts "IsCancelAddNewRecord" messages. The first test expects one for each of its three
        /// saves, and the second test expects none.
        /// </summary>
        private int _goBacks;

        public NewRecordTests(AppHost host)
        {
            Messenger.Default.Register<bool>(this, "IsCancelAddNewRecord", b => _goBacks++);
        }

        /// <summary>
        /// Callback types other than "GetCategoryType" are ignored.
        /// </summary>
        void IObserver.Notify(string callbackType, object result)
        {
            if (callbackType == "GetCategoryType") _categoryTypes = (List<KeyValueModel>)result;
        }

        /// <summary>The page's navigation (loadData) and what RecordControl picks: the default second-level categories.</summary>
        private AddNewRecordViewModel OpenPage(out int income, out int expend)
        {
            // The view model comes from the locator, so it keeps state between tests. Clearing
            // Accounts and zeroing CategoryTransID before loadData lets the wait below detect the
            // fresh load rather than an earlier one.
            var vm = AppHost.Locator.AddNewRecordVM;
            vm.Accounts.Clear();
            vm.SelcetAccount = new KeyValueModel();
            vm.CategoryTransID = 0;
            vm.loadData();
            // The seed has two accounts, and the transfer category id becomes nonzero once it has
            // been read.
            AppHost.WaitFor(() => vm.Accounts.Count == 2 && vm.CategoryTransID != 0, "the accounts and the transfer category");

            var dal = new AddNewRecordDAL();
            dal.Register(this);
            dal.GetCategoryType();
            AppHost.WaitFor(() => _categoryTypes != null, "the categories");
            // Looks among the top-level categories of the given type (1 income, 2 expense) and
            // takes the one child flagged as default. Single throws if there is no such child or
            // more than one.
            KeyValueModel Default(int type) => _categoryTypes.Where(c => c.Type == type).SelectMany(c => c.ChildrenList).Single(s => s.IsDefault);
            // The ids also go out to the test, because a save clears both categories and the test
            // has to set them again.
            income = vm.IncomeCategoryID = Default(1).Key;
            expend = vm.ExpendCategoryID = Default(2).Key;
            return vm;
        }

        /// <summary>
        /// Projects to tuples after ToList, then sorts by amount, so the comparison does not depend
        /// on insertion order.
        /// </summary>
        private static (int Category, int In, int Out, decimal Amount)[] Records()
        {
            using (var db = new DBContext())
                return db.FinanceAccountingModels.ToList().Select(f => (f.CategoryID, f.IncomeAccount, f.ExpenditureAccount, f.Amount)).OrderBy(r => r.Amount).ToArray();
        }

        /// <summary>
        /// Ordered by id, so index 0 is the account with the lower id.
        /// </summary>
        private static decimal[] Balances()
        {
            using (var db = new DBContext())
                return db.AccountModels.ToList().OrderBy(a => a.Id).Select(a => a.AccountBalance).ToArray();
        }

        /// <summary>
        /// Income 12.5 into cash, expense 3.25 from card, and transfer 40 into card out of cash.
        /// The expected balances assume cash has the lower id.
        /// </summary>
        [Fact]
        public void IncomeExpenseAndTransferAreSavedAndChangeTheBalances()
        {
            var vm = OpenPage(out int income, out int expend);
            int cash, card, trans;
            using (var db = new DBContext())
            {
                // The seed's default account is named cash here and the other account card.
                cash = db.AccountModels.Single(a => a.IsDefault).Id;
                card = db.AccountModels.Single(a => !a.IsDefault).Id;
                trans = db.CategoryModels.Single(c => c.Type == 3).Id;
            }
            // Both sides are sorted, because the view model's account order is not asserted.
            Assert.Equal(new[] { cash, card }.OrderBy(k => k), vm.Accounts.Select(a => a.Key).OrderBy(k => k));
            Assert.Equal(cash, vm.SelcetAccount.Key);
            Assert.Equal(trans, vm.CategoryTransID);
            var before = Records();
            var balances = Balances();

            // As the expected records show, Flag 1 (income) credits SelcetAccount as the income
            // account and leaves the expenditure account 0.
            vm.Flag = 1;
            vm.Amount = "12.5";
            vm.DoSaveData();
            // after a save both categories are cleared: an expense needs only its own
            vm.ExpendCategoryID = expend;
            vm.Flag = 2;
            vm.Amount = "3.25";
            // Flag 2 (expense) records the chosen account as the expenditure account.
            vm.SelcetAccount = vm.Accounts.Single(a => a.Key == card);
            vm.DoSaveData();
            vm.Flag = 3;
            vm.Amount = "40";
            // The transfer uses its own two account choices, not SelcetAccount.
            vm.SelcetIncomeAccount = vm.Accounts.Single(a => a.Key == card);
            vm.SelcetExpensAccount = vm.Accounts.Single(a => a.Key == cash);
            vm.DoSaveData();

            Assert.Equal(3, _goBacks);
            // After the last save the amount is reset to "0.00".
            Assert.Equal("0.00", vm.Amount);
            // The three new rows are merged with the earlier ones and sorted by amount again, so
            // the result can be compared with Records() directly.
            var expected = before.Concat(new (int Category, int In, int Out, decimal Amount)[] { (expend, 0, card, 3.25m), (income, cash, 0, 12.5m), (trans, card, cash, 40m) }).OrderBy(r => r.Amount).ToArray();
            // The wait covers the save landing after DoSaveData returns. Starting from balances b0
            // and b1, cash should end at b0 + 12.5 − 40 = b0 − 27.5 and card at b1 − 3.25 + 40 =
            // b1 + 36.75.
            AppHost.WaitFor(() => Records().Length == expected.Length && Balances().SequenceEqual(new[] { balances[0] + 12.5m - 40m, balances[1] - 3.25m + 40m }), "the records and the balances");
            Assert.Equal(expected, Records());
        }

        [Fact]
        public void ZeroOrNonNumberAmountMissingCategoryOrAccountAreRefused()
        {
            var vm = OpenPage(out int income, out int expend);
            var before = Records();
            var balances = Balances();
            // Applies one bad setting and expects exactly the given warning from that view model's
            // save. Afterwards it restores a valid amount and both categories on the page's view
            // model vm, not on on.
            void Refused(string warning, AddNewRecordViewModel on, Action set)
            {
                set();
                Assert.Equal(new[] { warning }, AppHost.MessagesDuring(on.DoSaveData));
                vm.Amount = "5";
                vm.IncomeCategoryID = income;
                vm.ExpendCategoryID = expend;
            }

            // Income and transfer both refuse an amount of "0" and a non-number amount with the
            // same warning.
            foreach (int flag in new[] { 1, 3 })
            {
                vm.Flag = flag;
                foreach (string amount in new[] { "0", "abc" })
                    Refused(I18N.Newrecord_Tips_Number, vm, () => vm.Amount = amount);
            }
            vm.Flag = 1;
            Refused(I18N.Newrecord_Tips_ChooseCategory, vm, () => vm.IncomeCategoryID = 0);
            vm.Flag = 2;
            // An expense checks only its own expense category.
            Refused(I18N.Newrecord_Tips_ChooseCategory, vm, () => vm.ExpendCategoryID = 0);

            // before the accounts are loaded no account is chosen
            var fresh = new AddNewRecordViewModel { Amount = "5", IncomeCategoryID = income, ExpendCategoryID = expend };
            // The three calls build on one another: with no account at all, Flag 1 asks for an
            // account. Flag 3 then asks for the transfer-in account. Setting only the in-account
            // leaves the out-account to be asked for.
            Refused(I18N.Newrecord_Tips_ChooseAccount, fresh, () => fresh.Flag = 1);
            Refused(I18N.Newrecord_Tips_ChooseTransInAccount, fresh, () => fresh.Flag = 3);
            Refused(I18N.Newrecord_Tips_ChooseTransOutAccount, fresh, () => fresh.SelcetIncomeAccount = vm.SelcetAccount);

            // Nothing that was refused navigated back, stored a record or moved a balance.
            Assert.Equal(0, _goBacks);
            Assert.Equal(before, Records());
            Assert.Equal(balances, Balances());
        }
    }
}
