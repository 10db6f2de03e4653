// Starts MiniJi as the phone would (App, Launching, the main page), adds one expense and one income
// through the new-record view model, and prints the home page's figures.
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using GalaSoft.MvvmLight.Messaging;
using MiniJi;
using MiniJi.DataBase.DBContext;
using MiniJi.ViewModels;
using Stubs;

class Program
{
    /// <summary>
    /// Polls every 20 ms and throws TimeoutException once 10 seconds pass without the condition
    /// holding; the loads and saves waited on run on their own threads.
    /// </summary>
    static void WaitFor(Func<bool> condition)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!condition())
        {
            if (watch.Elapsed > TimeSpan.FromSeconds(10))
                throw new TimeoutException();
            Thread.Sleep(20);
        }
    }

    static void Main()
    {
        App app = new App();
        // PhoneApplicationService.Current is set only when a service is constructed, so App must
        // exist before Launching is raised.
        PhoneHost.RaiseLaunching();

        // What MainPage's constructor registers.
        Messenger.Default.Register<Action>(app, "token_uidispatcher", action => action());
        Messenger.Default.Register<Uri>(app, "token_navigation", uri => app.RootFrame.Navigate(uri));
        Messenger.Default.Register<bool>(app, "token_progressbar", isShow => { });
        Messenger.Default.Register<bool>(app, "token_goback", goBack => { if (app.RootFrame.CanGoBack) app.RootFrame.GoBack(); });
        app.RootFrame.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));

        int records;
        int incomeCategory, expendCategory;
        using (var db = new DBContext())
        {
            // The count taken here lets the wait below tell when both new rows exist.
            records = db.FinanceAccountingModels.Count();
            // The default sub-categories, as the record control chooses them.
            incomeCategory = db.CategoryModels.First(c => c.IsDefault && c.Type == 1).Id;
            expendCategory = db.CategoryModels.First(c => c.IsDefault && c.Type == 2).Id;
        }

        var addNewRecord = ViewModelLocator.Instance.AddNewRecordVM;
        addNewRecord.loadData();
        WaitFor(() => addNewRecord.SelcetAccount != null);
        // Flag 2 saves an expense of 25.50 and flag 1 an income of 100, the values OperateKind
        // gives Expend and Income.
        foreach (var (flag, amount) in new[] { (2, "25.50"), (1, "100") })
        {
            addNewRecord.Flag = flag;
            addNewRecord.Amount = amount;
            addNewRecord.IncomeCategoryID = incomeCategory;
            addNewRecord.ExpendCategoryID = expendCategory;
            addNewRecord.Comment = "MiniJi example";
            addNewRecord.DoSaveData();
        }
        WaitFor(() => { using (var db = new DBContext()) return db.FinanceAccountingModels.Count() == records + 2; });

        var home = ViewModelLocator.Instance.HomeVM;
        // Clearing sBudgetMoney first lets the wait below tell a freshly loaded value from one
        // left by an earlier load.
        home.homePageProperty.sBudgetMoney = null;
        home.LoadedPage.Execute(null);
        WaitFor(() => home.homePageProperty.sBudgetMoney != null);

        var p = home.homePageProperty;
        Console.WriteLine($"Today ({p.sTodayFullDate}):   income {p.sDayIncomeMoney}, expense {p.sDayExpendMoney}");
        Console.WriteLine($"This week ({p.sDateAreaOfWeek}): income {p.sWeekIncomeMoney}, expense {p.sWeekExpendMoney}");
        Console.WriteLine($"This month ({p.sDateAreaOfMonth}): income {p.sMonthIncomeMoney}, expense {p.sMonthExpendMoney}");
        Console.WriteLine($"Budget left this month: {p.sBudgetMoney}");
    }
}
