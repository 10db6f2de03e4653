/*
 * Receiver of notifications that carry a callback type string and an untyped result.
 */
using System;

namespace MiniJi.Common.AsynDataObservable
{
    public interface IObserver
    {
        void Notify(string callbackType, object result);
    }
}
