// Stand-in for Xamarin.Essentials.Connectivity (the served package throws on net10.0): answers
// from this host's network interfaces.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown = 0,
        None = 1,
        Local = 2,
        ConstrainedInternet = 3,
        Internet = 4
    }

    public enum ConnectionProfile
    {
        Unknown = 0,
        Bluetooth = 1,
        Cellular = 2,
        Ethernet = 3,
        WiFi = 4
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access, IEnumerable<ConnectionProfile> connectionProfiles)
        {
            NetworkAccess = access;
            ConnectionProfiles = connectionProfiles;
        }

        public NetworkAccess NetworkAccess { get; }

        public IEnumerable<ConnectionProfile> ConnectionProfiles { get; }
    }

    public static class Connectivity
    {
        private static EventHandler<ConnectivityChangedEventArgs> connectivityChanged;

        /// <summary>
        /// Internet when any interface other than loopback is up, else None.
        /// </summary>
        public static NetworkAccess NetworkAccess =>
            NetworkInterface.GetIsNetworkAvailable() && UpInterfaces().Any() ? NetworkAccess.Internet : NetworkAccess.None;

        public static IEnumerable<ConnectionProfile> ConnectionProfiles =>
            UpInterfaces().Select(ToProfile).Distinct().ToList();

        /// <summary>
        /// Raised when the host reports a change of network availability.
        /// </summary>
        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged
        {
            add
            {
                if (connectivityChanged == null)
                    NetworkChange.NetworkAvailabilityChanged += OnNetworkAvailabilityChanged;
                connectivityChanged += value;
            }
            remove
            {
                connectivityChanged -= value;
                if (connectivityChanged == null)
                    NetworkChange.NetworkAvailabilityChanged -= OnNetworkAvailabilityChanged;
            }
        }

        private static void OnNetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            connectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(NetworkAccess, ConnectionProfiles));
        }

        private static IEnumerable<NetworkInterface> UpInterfaces()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
        }

        private static ConnectionProfile ToProfile(NetworkInterface networkInterface)
        {
            switch (networkInterface.NetworkInterfaceType)
            {
                case NetworkInterfaceType.Wireless80211:
                    return ConnectionProfile.WiFi;
                case NetworkInterfaceType.Ethernet:
                case NetworkInterfaceType.GigabitEthernet:
                case NetworkInterfaceType.FastEthernetT:
                case NetworkInterfaceType.FastEthernetFx:
                case NetworkInterfaceType.Ethernet3Megabit:
                    return ConnectionProfile.Ethernet;
                case NetworkInterfaceType.Ppp:
                case NetworkInterfaceType.Wwanpp:
                case NetworkInterfaceType.Wwanpp2:
                    return ConnectionProfile.Cellular;
                default:
                    return ConnectionProfile.Unknown;
            }
        }
    }
}
