/*
 * Checks DataBaseOperater's locking and error handling directly, with no view model. A read holds
 * a lock that a writer on another thread, with its own DataBaseOperater, must wait for. A failing
 * callback's exception reaches the caller with a message box and no observer notification. A
 * failure also leaves the lock free. The class is its own observer and records each callback type
 * it is told of.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using MiniJi.Common.AsynDataObservable;
using Xunit;

namespace MiniJi.Tests
{
    /// <summary>The DAL base every DAL reads and writes through: one lock for reads and writes, errors not lost.</summary>
    public class DataBaseOperaterTests : IObserver
    {
        private readonly List<string> _notified = new List<string>();

        void IObserver.Notify(string callbackType, object result)
        {
            lock (_notified) _notified.Add(callbackType);
        }

        private DataBaseOperater Operater()
        {
            var operater = new DataBaseOperater();
            operater.Register(this);
            return operater;
        }

        private static Thread Write(Action done)
        {
            // A fresh DataBaseOperater per writer, so any blocking seen comes from a lock shared
            // across instances.
            var writer = new Thread(() => new DataBaseOperater().WriteInDatabase<int>("w", x => done(), 1));
            writer.Start();
            return writer;
        }

        [Fact]
        public void AReadWithAParameterKeepsWritesOutUntilItIsDone()
        {
            bool written = false;
            Thread writer = null;
            Operater().ReadFromDataBase<int, int>("r", x =>
            {
                writer = Write(() => written = true);
                // Waits until the writer is blocked or finished; had it written meanwhile, the
                // next assert fails.
                AppHost.WaitFor(() => (writer.ThreadState & (ThreadState.WaitSleepJoin | ThreadState.Stopped)) != 0, "the writer to wait or end");
                Assert.False(written);
                return x;
            }, 1);
            // Once the read returns, the writer must get the lock and finish within five seconds.
            Assert.True(writer.Join(5000));
            Assert.True(written);
        }

        [Fact]
        public void AnArgumentErrorReachesTheCallerAndNoObserver()
        {
            var operater = Operater();
            var shown = AppHost.MessagesDuring(() =>
            {
                Assert.Throws<ArgumentNullException>(() => operater.ReadFromDataBase<int, int>("r", x => throw new ArgumentNullException(), 1));
                Assert.Throws<ArgumentNullException>(() => operater.ReadFromDataBase<int>("r", () => throw new ArgumentNullException()));
                Assert.Throws<ArgumentNullException>(() => operater.WriteInDatabase<int>("w", x => throw new ArgumentNullException(), 1));
            });
            // Each failure shows one box with a fixed text, in call order.
            Assert.Equal(new[] { "Read DataBase Error:callbackType", "Read DataBase Error:callbackType", "Write DataBase Error:callbackType" }, shown);
            Assert.Empty(_notified);
        }

        [Fact]
        public void AFailedReadOrWriteReleasesTheLock()
        {
            var operater = Operater();
            Assert.Throws<InvalidOperationException>(() => operater.ReadFromDataBase<int, int>("r", x => throw new InvalidOperationException(), 1));
            Assert.Throws<InvalidOperationException>(() => operater.ReadFromDataBase<int>("r", () => throw new InvalidOperationException()));
            Assert.Throws<InvalidOperationException>(() => operater.WriteInDatabase<int>("w", x => throw new InvalidOperationException(), 1));
            bool written = false;
            // A write on another thread finishing within five seconds shows that none of the three
            // failures left the lock held.
            Assert.True(Write(() => written = true).Join(5000));
            Assert.True(written);
        }
    }
}
