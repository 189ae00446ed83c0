using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net.Wifi;
using Android.OS;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.services.location;
using CRMSync.Common.Models;

namespace com.pelnedex.crm.utils
{
    public static partial class DroidUtils
    {
        /// <summary>
        /// What the sync tells the server of this device: time, last GPS position, app version,
        /// device model and network (as the log-sending screen gives them).
        /// </summary>
        public static HostInfo GetHostInfoNewSync(Context context)
        {
            var manager = (Android.Net.ConnectivityManager)context.GetSystemService(Context.ConnectivityService);
            var info = manager.ActiveNetworkInfo;

            string wifiLevel;
            try
            {
                wifiLevel = string.Format(@"{0}/10", WifiManager.CalculateSignalLevel(((WifiManager)Application.Context.GetSystemService(Context.WifiService)).ConnectionInfo.Rssi, 10));
            }
            catch (Exception)
            {
                wifiLevel = @"?/?";
            }

            var pacote = context.PackageManager.GetPackageInfo(context.PackageName, PackageInfoFlags.MetaData);
            return new HostInfo
            {
                HostTime = CRM.DAO.Contexto.Instance.DataHoraAtual,
                Latitude = CRM_GPS.coordenadas != null ? CRM_GPS.coordenadas.Latitude.ToString() : "0",
                Longitude = CRM_GPS.coordenadas != null ? CRM_GPS.coordenadas.Longitude.ToString() : "0",
                Altitude = "0",
                App = new AppInfo
                {
                    PackageName = context.PackageName,
                    VersionCode = pacote.VersionCode.ToString(),
                    VersionName = pacote.VersionName,
                    Plataforma = "Android"
                },
                Device = new DeviceInfo
                {
                    Brand = Build.Brand,
                    Manufacturer = Build.Manufacturer,
                    Model = Build.Model,
                    VersionRelease = Build.VERSION.Release,
                    VersionSdk = Build.VERSION.Sdk
                },
                NetworkInfo = new NetworkInfo
                {
                    TypeName = string.IsNullOrEmpty(info?.TypeName) ? "MOBILE" : info.TypeName,
                    ExtraInfo = string.IsNullOrEmpty(info?.ExtraInfo) ? "\"DC-Interno\"" : info.ExtraInfo,
                    WiFiLevel = string.IsNullOrEmpty(wifiLevel) ? "0/10" : wifiLevel
                }
            };
        }
    }
}
