/*
 * Contract for objects that let observers register and unregister for notifications.
 */
using System;

namespace MiniJi.Common.AsynDataObservable
{
    public interface IObservable
    {
        void Register(IObserver observer);
        void UnRegister(IObserver observer);
    }
}
