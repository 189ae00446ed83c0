/*
 * Ties a cancellation token source to an observable: the constructor subscribes, and the first
 * value emitted cancels the source. Dispose drops the subscription before disposing the base
 * source.
 */
using System;
using System.Reactive.Linq;
using System.Threading;
using Microsoft.Extensions.Logging;

namespace CRMSync.Client.Services
{
    public class ObservableCancellationTokenSource<T> : CancellationTokenSource, IDisposable
    {
        private readonly IDisposable _subscription;

        public ObservableCancellationTokenSource(IObservable<T> observable)
        {
            _subscription = observable.Subscribe(token => Cancel());
        }

        public new void Dispose()
        {
            _subscription.Dispose();
            base.Dispose();
        }
    }
}
