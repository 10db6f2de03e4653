/*
 * Keeps an instance list of observers and calls Notify on each in registration order. A duplicate
 * registration is notified once per entry, and UnRegister removes only the first matching entry.
 */
using System;
using System.Collections.Generic;

namespace MiniJi.Common.AsynDataObservable
{
    public class IDataBaseOperater
    {
        public void Register(IObserver observer)
        {
            _observerContainer.Add(observer);
        }

        public void UnRegister(IObserver observer)
        {
            _observerContainer.Remove(observer);
        }  

        public void NotifyObservers(string callbackType, object result)
        {
            foreach (IObserver observer in _observerContainer)
            {
                observer.Notify(callbackType, result);
            }
        }
        private List<IObserver> _observerContainer = new List<IObserver>();
    }
}
