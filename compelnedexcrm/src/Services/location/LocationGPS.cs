using Android.Locations;
using Android.OS;
using Android.Runtime;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.enuns;
using System;
using System.Linq;

namespace com.pelnedex.crm.services.location
{
    public class LocationGps : GnssStatus.Callback, ILocationListener, GpsStatus.IListener
    {
        #region Propriedades
        public LocationManager locationManager = Android.App.Application.Context.GetSystemService(Android.Content.Context.LocationService) as LocationManager;
        private bool gpsLocationUpdateAtivo = false;
        public int Satelites { get; private set; }

        #endregion
        #region Singleton
        private static LocationGps _Instance;
        public static LocationGps Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new LocationGps();
                }
                return LocationGps._Instance;
            }
        }
        #endregion

        public bool StartLocationUpdates()
        {
            // Without fine-location permission nothing is registered.
            if (Android.Support.V4.Content.ContextCompat.CheckSelfPermission(Android.App.Application.Context, Android.Manifest.Permission.AccessFineLocation) != Android.Content.PM.Permission.Granted)
            {
                return false;
            }

            var criteria = new Criteria();
            criteria.Accuracy = Accuracy.NoRequirement;
            criteria.PowerRequirement = Power.NoRequirement;

            if (Build.VERSION.SdkInt >= BuildVersionCodes.N)
            {
                this.locationManager.RegisterGnssStatusCallback(this);
            }
            else
            {
                this.locationManager.AddGpsStatusListener(this);
            }

            var availableProviders = locationManager.GetProviders(criteria, true);

            var gpsAtivo = locationManager.GetBestProvider(criteria, true);
            // When the best enabled provider is the network one, switch to the first other enabled
            // provider. This can be null if network is the only one, and the check below handles
            // that.
            if (gpsAtivo?.Equals(LocationManager.NetworkProvider) == true)
            {
                gpsAtivo = availableProviders?.Where(x => x != LocationManager.NetworkProvider).FirstOrDefault();
            }
            // An empty result or "fused" always falls back to the GPS provider, so a satellite
            // source is requested even if it is currently disabled.
            if (string.IsNullOrEmpty(gpsAtivo) || gpsAtivo == "fused")
            {
                gpsAtivo = LocationManager.GpsProvider;
            }

            Satelites = 0;
            // A minimum distance of 0 means updates arrive every 2 s even when the device is
            // still.
            StartLocationUpdates(gpsAtivo, 0f);
            // Updates have already been requested at this point. The result only reports whether
            // any enabled provider was listed.
            if (availableProviders?.Any() == true)
            {
                return true;
            }
            return false;
        }
        public void StopLocationUpdates()
        {
            locationManager.RemoveUpdates(this);
            gpsLocationUpdateAtivo = false;
        }
        private void StartLocationUpdates(string gpsAtivo, float minDistancia = 5.0f)
        {
            try
            {
                // Interval is in milliseconds. On failure the flag stays unchanged.
                locationManager.RequestLocationUpdates(gpsAtivo, 2000, minDistancia, this);
                gpsLocationUpdateAtivo = true;
            }
            catch
            {
            }
        }
        public event EventHandler<LocationChangedEventArgs> LocationChanged = delegate { };

        public event EventHandler<ProviderDisabledEventArgs> ProviderDisabled = delegate { };

        public event EventHandler<ProviderEnabledEventArgs> ProviderEnabled = delegate { };

        public event EventHandler<StatusChangedEventArgs> StatusChanged = delegate { };


        public void OnLocationChanged(Location location)
        {
            // Subscribers get every fix, network ones included, before any restart happens.
            LocationChanged(this, new LocationChangedEventArgs(location));
            try
            {
                if (location != null)
                {
                    // A network fix restarts the whole selection, so each network fix retries for
                    // a satellite-based provider.
                    if (location.Provider == LocationManager.NetworkProvider)
                    {
                        StopLocationUpdates();
                        StartLocationUpdates();
                    }
                }
            }
            catch (Exception e)
            {
                DroidUtils.EnviarNotificacao(DCNotificacao.erro, $"LocatioGps.OnLocationChanged: {e.Message}", e.StackTrace);
            }
        }

        public void OnProviderDisabled(string provider)
        {
            CRM_GPS.ultimaHora = string.Empty;
            CRM_GPS.ultimoStatus = Availability.OutOfService;
            CRM_GPS.AtualizaStatus();
            ProviderDisabled(this, new ProviderDisabledEventArgs(provider));
        }

        public void OnProviderEnabled(string provider)
        {
            CRM_GPS.ultimoStatus = Availability.Available;
            CRM_GPS.ultimaHora = string.Empty;
            CRM_GPS.AtualizaStatus();
            ProviderEnabled(this, new ProviderEnabledEventArgs(provider));
        }

        public void OnStatusChanged(string provider, Availability status, Bundle extras)
        {
            StatusChanged(this, new StatusChangedEventArgs(provider, status, extras));
            if (status == Availability.OutOfService || status == Availability.TemporarilyUnavailable)
            {
                gpsLocationUpdateAtivo = false;
                // Uses the default 5 m minimum distance, unlike the 0 m used for the chosen
                // provider. The same listener receives fixes from both.
                StartLocationUpdates(LocationManager.NetworkProvider);
            }
        }

        public void OnGpsStatusChanged([GeneratedEnum] GpsEvent e)
        {
            // Reset first, so an exception leaves the count at 0 rather than a partial count.
            Satelites = 0;
            try
            {
                if (locationManager != null)
                {
                    var nmea = locationManager.GetGpsStatus(null).Satellites.Iterator();
                    while (nmea.HasNext)
                    {
                        var gpsSatellite = (GpsSatellite)nmea.Next();
                        if (gpsSatellite.UsedInFix())
                        {
                            ++Satelites;

                        }
                    }
                }
            }
            catch
            {
            }
        }

        public override void OnSatelliteStatusChanged(GnssStatus status)
        {
            try
            {
                // On API 24 and later this counts every reported satellite, not only those used in
                // the fix.
                Satelites = status.SatelliteCount;
            }
            catch { }

            base.OnSatelliteStatusChanged(status);
        }
    }
}
