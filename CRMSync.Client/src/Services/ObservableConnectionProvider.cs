/*
 * Gives callers a cancellation source linked to their own token and, on mobile platforms, also to
 * loss of connectivity.
 */
using System.Threading;
using CRMSync.Client.Configurations;
using CRMSync.Client.Services;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Xamarin.Essentials;

namespace CRMSync.Client.Services
{
    public class ObservableConnectionProvider
    {
        public static CancellationTokenSource GetNewCancellationTokenSource(CancellationToken token = default(CancellationToken))
        {
            // Desktop and unknown platforms skip connectivity tracking, so only the caller's token
            // can cancel the result; the default token never cancels.
            if (EnvironmentUtil.IsDesktop() || DeviceInfo.Platform == DevicePlatform.Unknown)
            {
                return CancellationTokenSource.CreateLinkedTokenSource(token);
            }

            return CancellationTokenSource.CreateLinkedTokenSource(
                ObservableConnection.GetNewCancellationTokenSourceClient().Token,
                token);
        }
    }
}
