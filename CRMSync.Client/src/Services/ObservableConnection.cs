/*
 * Builds cancellation token sources that cancel when the device loses usable internet access.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using Xamarin.Essentials;

namespace CRMSync.Client.Services
{
    public class ObservableConnection
    {
        /// <summary>
        /// Created once and shared. Each subscription attaches its own ConnectivityChanged handler,
        /// and FirstAsync ends that subscription after its first matching event.
        /// </summary>
        private static IObservable<System.Reactive.EventPattern<ConnectivityChangedEventArgs>> observableCancellationTokenSource;

        public static ObservableCancellationTokenSource<System.Reactive.EventPattern<ConnectivityChangedEventArgs>> GetNewCancellationTokenSourceClient()
        {
            if (observableCancellationTokenSource == null)
            {
                observableCancellationTokenSource =
                    Observable.FromEventPattern<ConnectivityChangedEventArgs>(
                            ev => Connectivity.ConnectivityChanged += ev,
                            ev => Connectivity.ConnectivityChanged -= ev)
                        .Where(x => x.EventArgs.NetworkAccess != NetworkAccess.Internet || x.EventArgs.NetworkAccess == NetworkAccess.None
                                    || Connectivity.ConnectionProfiles.All(connectionProfile => connectionProfile != ConnectionProfile.WiFi && connectionProfile != ConnectionProfile.Cellular))
                        .FirstAsync();
            }
            // Subscribing here makes this source cancel on the first loss event after it is
            // created.
            var observableTokenSource = observableCancellationTokenSource.ToCancellationTokenSource();

            // The event reports only changes, so the current state is checked too. The source also
            // cancels when no profile is WiFi or Cellular, including an empty profile list, since
            // All is true for an empty sequence.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet || Connectivity.NetworkAccess == NetworkAccess.None
                || Connectivity.ConnectionProfiles.All(connectionProfile => connectionProfile != ConnectionProfile.WiFi && connectionProfile != ConnectionProfile.Cellular))
                observableTokenSource.Cancel();

            return observableTokenSource;
        }

    }
}
