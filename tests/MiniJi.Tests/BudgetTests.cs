/*
 * Drives the budget screens the way a user would. Each test loads the budgets page and taps a
 * top-level category to open its page. It then opens the input box through a view-model command,
 * types into the box's template text box and taps a button. Finally it checks both the view-model
 * strings and the amounts saved in the database. The view models come from the shared locator and
 * the database from the class fixture's folder, so the tests in this class see one another's saved
 * budgets. Loads finish on other threads, so each step waits for a fresh list before reading it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using MiniJi.Common;
using MiniJi.DataBase;
using MiniJi.DataBase.DBContext;
using MiniJi.Models.BudgetModel;
using MiniJi.Resources.Localization;
using MiniJi.ViewModels;
using Stubs;
using Xunit;

namespace MiniJi.Tests
{
    /// <summary>Budgets: BudgetsVM and BudgetVM through the input box.</summary>
    public class BudgetTests : IClassFixture<AppHost>
    {
        /// <summary>
        /// The first category with Type 2 and Classification 1, by id; the tests spend and budget
        /// under it.
        /// </summary>
        private readonly CategoryModel _parent;
        private readonly CategoryModel _child;

        public BudgetTests(AppHost host)
        {
            using (var db = new DBContext())
            {
                _parent = db.CategoryModels.Where(c => c.Type == 2 && c.Classification == 1).OrderBy(c => c.Id).First();
                int parentId = _parent.Id;
                // Skip(1) takes the parent's second sub-category by id; with fewer than two, First
                // throws and every test in the class fails at construction.
                _child = db.CategoryModels.Where(c => c.ParentCategoryID == parentId).OrderBy(c => c.Id).Skip(1).First();
            }
        }

        /// <summary>Types the text into the open input box and taps the button; the message boxes it showed.</summary>
        private static List<string> Type(string text, string button = "OK") => AppHost.MessagesDuring(() =>
        {
            // The open box lives in InputBox.popup and its text box and buttons are found by
            // template name, so a command must have opened it first.
            var c = (Control)InputBox.popup.Child;
            PhoneHost.TemplateChild<TextBox>(c, "InputText").Text = text;
            PhoneHost.Tap(PhoneHost.TemplateChild<Button>(c, button));
            // OK and Cancel both close the box, even when the amount is refused, so the next
            // command can open it again.
            Assert.False(InputBox.IsOpen());
        });

        /// <summary>The saved budget of a category; without an id, the month total.</summary>
        private static decimal Budget(int? id = null)
        {
            // Without an id this reads the first row with Classification 0, which the tests treat
            // as the month total; a fresh context each call sees what the DAL threads have saved.
            using (var db = new DBContext())
                return db.CategoryModels.First(c => id == null ? c.Classification == 0 : c.Id == id).BudgetAmount;
        }

        /// <summary>The budgets page loaded, as the page does.</summary>
        private static BudgetsViewModel LoadBudgets()
        {
            var all = AppHost.Locator.BudgetsVM;
            var before = all.ItemData;
            // Clearing BudgetAll and keeping the old ItemData reference let the wait below tell a
            // finished reload from the values of an earlier load.
            all.BudgetAll = null;
            all.PageLoaded.Execute(null);
            AppHost.WaitFor(() => all.ItemData != before && all.ItemData.Count > 0 && all.BudgetAll != null, "the budgets list");
            return all;
        }

        /// <summary>The parent category tapped on the budgets page, the category page loaded.</summary>
        private BudgetItemsModel OpenParent()
        {
            var all = LoadBudgets();
            // The parent's index, passed with its item as a ListBox selection, the way the page's
            // tap hands the row over.
            int i = all.ItemData.ToList().FindIndex(b => b.Id == _parent.Id);
            AppHost.Navigations.Clear();
            all.MouseLeftBtnUp.Execute(new ListBox { SelectedIndex = i, SelectedItem = all.ItemData[i] });
            // Exactly one navigation, to the category page; Single fails on none or several.
            Assert.Equal("/Views/BudgetView/BudgetView.xaml", Assert.Single(AppHost.Navigations).OriginalString);

            var one = AppHost.Locator.BudgetVM;
            // As in LoadBudgets, the wait needs a new list instance, not the one left from an
            // earlier open.
            var children = one.ItemData;
            one.PageLoaded.Execute(null);
            AppHost.WaitFor(() => one.ItemData != children && one.ItemData.Count > 0, "the sub-categories");
            // Taken from BudgetsVM's list, so its Cost and SurplusNum are the parent's figures on
            // the budgets page.
            return all.ItemData[i];
        }

        /// <summary>
        /// Single throws if the child's row is missing from the category page or appears twice.
        /// </summary>
        private BudgetItemsModel Child() => AppHost.Locator.BudgetVM.ItemData.Single(b => b.Id == _child.Id);

        /// <summary>The sub-category's row tapped on the category page.</summary>
        private ListBox Row() => new ListBox { SelectedIndex = AppHost.Locator.BudgetVM.ItemData.IndexOf(Child()), SelectedItem = Child() };

        [Fact]
        public void BudgetsAreTypedIntoTheInputBoxAndFollowTheRules()
        {
            DateTime now = DateTime.Now;
            using (var db = new DBContext())
            {
                // A 40 expense today and a 999 one on the last day of last month; only the 40
                // should count, so every surplus below is the budget less 40.
                foreach (var (when, amount) in new[] { (now, 40m), (new DateTime(now.Year, now.Month, 1).AddDays(-1), 999m) })
                    db.FinanceAccountingModels.InsertOnSubmit(new FinanceAccountingModel { CategoryID = _child.Id, Amount = amount, CreateTime = when, ExpenditureAccount = 1 });
                db.SubmitChanges();
            }
            var all = AppHost.Locator.BudgetsVM;
            var one = AppHost.Locator.BudgetVM;
            var parent = OpenParent();

            using (var db = new DBContext())
            {
                Assert.Equal(db.CategoryModels.Where(c => c.Type == 2 && c.Classification == 1).Select(c => c.Name).ToList(), all.ItemData.Select(b => b.MenuText).ToList());
                Assert.Equal(db.CategoryModels.Where(c => c.ParentCategoryID == _parent.Id).Select(c => c.Id).ToList(), one.ItemData.Select(b => b.Id).ToList());
            }
            // No budget is set yet, so the surplus is 0 − 40 = −40.00.
            Assert.Equal(("40.00", "-40.00"), (parent.Cost, parent.SurplusNum));
            Assert.All(all.ItemData.Where(b => b != parent), b => Assert.Equal("0.00", b.Cost));
            Assert.Equal(("40.00", "-40.00"), (Child().Cost, Child().SurplusNum));
            Assert.Equal(_parent.Name, one.BudgetSecName);

            // 总预算
            all.BudgetsInput.Execute(new Button());
            // No message box means the amount was accepted.
            Assert.Empty(Type("500"));
            Assert.Equal("500.00", all.BudgetAll);
            AppHost.WaitFor(() => Budget() == 500m, "the month total saved");

            // 一级类别预算, 不超过总预算
            one.BudgetInput.Execute(new Button());
            Assert.Empty(Type("200"));
            Assert.Equal(("200.00", 200m, 500m), (one.BudgetSecAll, Budget(_parent.Id), Budget()));

            // 子类别之和不超过一级预算: 只改子类别
            one.MouseLeftBtnUp.Execute(Row());
            Assert.Empty(Type("150"));
            // Surplus is budget less this month's spending: 150 − 40 = 110.00.
            Assert.Equal(("150.00", "110.00"), (Child().BudgetNum, Child().SurplusNum));
            Assert.Equal((150m, 200m, 500m), (Budget(_child.Id), Budget(_parent.Id), Budget()));

            // 子类别之和超过一级预算: 一级预算随之提高
            one.MouseLeftBtnUp.Execute(Row());
            Assert.Empty(Type("300"));
            // 300 for the child alone passes the parent's 200, so the parent rises to 300 while
            // the total stays 500.
            Assert.Equal((300m, 300m, 300m, 500m), (Budget(_child.Id), decimal.Parse(one.BudgetSecAll), Budget(_parent.Id), Budget()));

            // 超过总预算: 总预算随之提高
            one.MouseLeftBtnUp.Execute(Row());
            Assert.Empty(Type("600"));
            // 600 passes the 500 total as well, so child, parent and total all become 600.
            Assert.Equal((600m, 600m, 600m, 600m), (Budget(_child.Id), Budget(_parent.Id), decimal.Parse(all.BudgetAll), Budget()));

            // 一级预算超过总预算: 总预算随之提高
            one.BudgetInput.Execute(new Button());
            Assert.Empty(Type("700"));
            Assert.Equal((700m, 700m, 700m), (decimal.Parse(all.BudgetAll), Budget(_parent.Id), Budget()));

            // 一级预算小于子类别之和, 总预算小于一级预算之和: 拒绝
            one.BudgetInput.Execute(new Button());
            // 100 is below the child's 600, and for the total below the parent's 700; each refusal
            // shows one BudgetError box and saves nothing.
            Assert.Equal(new[] { I18N.BudgetError }, Type("100"));
            all.BudgetsInput.Execute(new Button());
            Assert.Equal(new[] { I18N.BudgetError }, Type("100"));
            Assert.Equal((700m, 700m), (Budget(_parent.Id), Budget()));
            parent = LoadBudgets().ItemData.Single(b => b.Id == _parent.Id);
            // Reloaded from the database: 700 − 40 = 660.00 left for the parent.
            Assert.Equal(("700.00", "660.00"), (parent.BudgetNum, parent.SurplusNum));

            var home = AppHost.Locator.HomeVM;
            home.homePageProperty.sBudgetMoney = null;
            home.LoadedPage.Execute(null);
            AppHost.WaitFor(() => home.homePageProperty.sBudgetMoney != null, "the budget left");
            // Budget left on the home page is the 700 total less this month's 40; last month's 999
            // is not counted.
            Assert.Equal(I18N.MoneyMark + "660.00", home.homePageProperty.sBudgetMoney);
        }

        [Fact]
        public void TextThatIsNotANumberIsRefusedAndCancelChangesNothing()
        {
            OpenParent();
            var all = AppHost.Locator.BudgetsVM;
            var one = AppHost.Locator.BudgetVM;
            var inputs = new Action[]
            {
                () => all.BudgetsInput.Execute(new Button()),
                () => one.BudgetInput.Execute(new Button()),
                () => one.MouseLeftBtnUp.Execute(Row()),
            };
            // Every saved budget and both shown totals, taken before any input, as one tuple
            // compared at the end.
            var before = (Budget(), Budget(_parent.Id), Budget(_child.Id), all.BudgetAll, one.BudgetSecAll);
            foreach (Action open in inputs)
            {
                open();
                // Text that is not a number gives exactly one message box with this literal text
                // and still closes the box, as Type asserts.
                Assert.Equal(new[] { "请输入正整数!" }, Type("12a"));
                open();
                // Cancel with a valid amount shows nothing and saves nothing.
                Assert.Empty(Type("7", "Cancel"));
            }
            Assert.Equal(before, (Budget(), Budget(_parent.Id), Budget(_child.Id), all.BudgetAll, one.BudgetSecAll));
        }

        [Fact]
        public void TheInputBoxLimitsTheAmountButBackspaceStillEdits()
        {
            OpenParent();
            AppHost.Locator.BudgetsVM.BudgetsInput.Execute(new Button());
            // The box opened by BudgetsInput stays open through every key press; only the Cancel
            // at the end closes it.
            var box = PhoneHost.TemplateChild<TextBox>((Control)InputBox.popup.Child, "InputText");
            // the box's text, the cursor at its end, and a key: whether the key was kept out, and the text after
            (bool, string) Press(string text, Key key)
            {
                (box.Text, box.SelectionStart) = (text, text.Length);
                // PhoneHost.Press reports whether the key was kept out; the text returned shows
                // only what the key handler itself wrote, since an allowed Back leaves it as set.
                return (PhoneHost.Press(box, key), box.Text);
            }
            Assert.Equal((true, "12345678"), Press("12345678", Key.D1)); // eight digits at most
            Assert.Equal((false, "12345678"), Press("12345678", Key.Back));
            Assert.Equal((true, "1.25"), Press("1.25", Key.D3)); // two decimals at most
            Assert.Equal((false, "1.25"), Press("1.25", Key.Back));
            // The 5 is kept out, yet the handler writes it in place of the 0 itself, so the text
            // still changes.
            Assert.Equal((true, "5"), Press("0", Key.D5)); // a digit replaces a lone zero
            Assert.Equal((false, "0"), Press("0", Key.Back));
            // Closes the box so later tests in the class start with none open.
            Assert.Empty(Type("7", "Cancel"));
        }
    }
}
