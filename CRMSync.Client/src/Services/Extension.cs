/*
 * Adds an extension that turns any observable into a cancellation source that cancels when the
 * observable emits.
 */
using System;

namespace CRMSync.Client.Services
{
    public static class Extension
    {
        public static ObservableCancellationTokenSource<T> ToCancellationTokenSource<T>(this IObservable<T> source)
        {
            return new ObservableCancellationTokenSource<T>(source);
        }
    }
}
