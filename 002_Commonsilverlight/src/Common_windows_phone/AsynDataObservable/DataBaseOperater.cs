/*
 * Runs reads and writes, supplied as delegates, one at a time under a static lock shared by every
 * instance, then reports each outcome to the observers registered on the base class. Reads pass
 * the delegate's result to NotifyObservers with the caller's callbackType, and writes pass null.
 * Writers first take a second static lock, so only one writer at a time competes with readers for
 * the shared lock. Observers are notified on the calling thread while the shared lock is still
 * held.
 */
using System;
using System.Windows;
using System.Threading;

namespace MiniJi.Common.AsynDataObservable
{
    public class DataBaseOperater : IDataBaseOperater
    {
        public void ReadFromDataBase<T>(string callbackType, Func<object[], T> ObservableGetData, params object[] param)
        {
            // The params array is passed as one object[] argument to the two-type-parameter
            // overload, whose delegate receives it whole.
            this.ReadFromDataBase<object[], T>(callbackType, ObservableGetData, param);
        }
        public void ReadFromDataBase<TParam, TResult>(string callbackType, Func<TParam, TResult> ObservableGetData, TParam param)
        {
            try
            {
                Monitor.Enter(_readAndWriteLock);
            }
            catch (ArgumentNullException)
            {
                new ArgumentNullException();
            }
            try
            {
                // Only an ArgumentNullException from the delegate or from an observer shows a
                // message box before being rethrown. Other exceptions propagate without one, and
                // the finally block releases the lock in both cases.
                TResult result = ObservableGetData(param);
                NotifyObservers(callbackType, result);
            }
            catch (ArgumentNullException)
            {
                MessageBox.Show("Read DataBase Error:callbackType");
                throw;
            }
            finally
            {
                try
                {
                    Monitor.Exit(_readAndWriteLock);
                }
                catch (ArgumentNullException)
                {
                    new ArgumentNullException();
                }
            }
        }

        public void ReadFromDataBase<T>(string callbackType, Func<T> ObservableGetData)
        {
            try
            {
                Monitor.Enter(_readAndWriteLock);
            }
            catch (ArgumentNullException)
            {
                new ArgumentNullException();
            }
            try
            {
                T result = ObservableGetData();
                NotifyObservers(callbackType, result);
            }
            catch (ArgumentNullException)
            {
                MessageBox.Show("Read DataBase Error:callbackType");
                throw;
            }
            finally
            {
                try
                {
                    Monitor.Exit(_readAndWriteLock);
                }
                catch (ArgumentNullException)
                {
                    new ArgumentNullException();
                }
            }
        }

        public void WriteInDatabase<T>(string callbackType, Action<T> SetData, T data)
        {
            // _writeLock is taken before the shared lock and released after it, so within this
            // class the two locks are acquired in one fixed order.
            lock (_writeLock)
            {
                try
                {
                    Monitor.Enter(_readAndWriteLock);
                }
                catch (ArgumentNullException)
                {
                    new ArgumentNullException();
                }
                try
                {
                    SetData(data);
                    // Write observers get a null result and can tell operations apart only by
                    // callbackType.
                    NotifyObservers(callbackType, null);
                }
                catch (ArgumentNullException)
                {
                    MessageBox.Show("Write DataBase Error:callbackType");
                    throw;
                }
                finally
                {
                    try
                    {
                        Monitor.Exit(_readAndWriteLock);
                    }
                    catch (ArgumentNullException)
                    {
                        new ArgumentNullException();
                    }
                }
            }
        }
        /// <summary>
        /// Static, so all instances share these locks even though each instance has its own
        /// observer list.
        /// </summary>
        private static readonly object _readAndWriteLock = new object();
        private static readonly object _writeLock = new object();
    }
}
