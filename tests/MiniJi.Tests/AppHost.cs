using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using GalaSoft.MvvmLight.Messaging;
using MiniJi.ViewModels;
using Stubs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MiniJi.Tests
{
    /// <summary>
    /// Does the phone's part of the start: a new App on a fresh isolated-storage folder,
    /// Launching, the frame navigating to the main page, and what MainPage's constructor registers.
    /// A test class takes it as IClassFixture, so each class starts on its own empty folder.
    /// </summary>
    public class AppHost : IDisposable
    {
        public static readonly List<Uri> Navigations = new List<Uri>();
        public static int GoBacks;
        /// <summary>
        /// Messenger.Default lives for the whole test run. Registering again for each class would
        /// add a second handler per token, so every navigation and go-back would be counted twice.
        /// </summary>
        private static bool _registered;

        public App App { get; }
        public string Folder { get; }
        public static ViewModelLocator Locator => ViewModelLocator.Instance;

        public AppHost()
        {
            Folder = Path.Combine(Path.GetTempPath(), "miniji-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            PhoneHost.IsolatedStorageFolder = Folder;
            App = new App();
            if (!_registered)
            {
                _registered = true;
                // MainPage.xaml.cs is not compiled: the host registers what its constructor registers.
                object page = new object();
                Messenger.Default.Register<Action>(page, "token_uidispatcher", action => action());
                // Reads the current App rather than capturing one, because these handlers outlive
                // the App of the class that registered them.
                Messenger.Default.Register<Uri>(page, "token_navigation", uri => { lock (Navigations) Navigations.Add(uri); ((App)System.Windows.Application.Current).RootFrame.Navigate(uri); });
                Messenger.Default.Register<bool>(page, "token_progressbar", isShow => { });
                Messenger.Default.Register<bool>(page, "token_goback", goBack =>
                {
                    Interlocked.Increment(ref GoBacks);
                    var frame = ((App)System.Windows.Application.Current).RootFrame;
                    if (frame.CanGoBack) frame.GoBack();
                });
            }
            // Answers left queued by an earlier class would otherwise be given to this class's
            // message boxes.
            PhoneHost.MessageBoxAnswers.Clear();
            PhoneHost.RaiseLaunching();
            App.RootFrame.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
        }

        /// <summary>Waits, at most ten seconds, for what the DAL threads report back.</summary>
        public static void WaitFor(Func<bool> condition, string what = "the condition")
        {
            DateTime end = DateTime.UtcNow.AddSeconds(10);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < end, "timed out waiting for " + what);
                Thread.Sleep(20);
            }
        }

        /// <summary>The message boxes shown while the action ran.</summary>
        public static List<string> MessagesDuring(Action action)
        {
            int before;
            // Message boxes can be shown from other threads, and Show adds to the list under this
            // same lock.
            lock (PhoneHost.MessagesShown) before = PhoneHost.MessagesShown.Count;
            action();
            lock (PhoneHost.MessagesShown) return PhoneHost.MessagesShown.Skip(before).ToList();
        }

        public void Dispose()
        {
            // Pooled SQLite connections are closed so that none stays open on this class's
            // database.
            Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
        }
    }
}
