// Stand-in for Xamarin.Essentials.Geolocation / Location / GeolocationRequest: the position is the
// one the runner sets on the Android stand-in's LocationManager (no GPS here); null when none.
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.Locations;

namespace Xamarin.Essentials
{
    public enum GeolocationAccuracy
    {
        Default = 0,
        Lowest = 1,
        Low = 2,
        Medium = 3,
        High = 4,
        Best = 5
    }

    public enum DistanceUnits
    {
        Kilometers = 0,
        Miles = 1
    }

    public class GeolocationRequest
    {
        public GeolocationRequest() { }
        public GeolocationRequest(GeolocationAccuracy accuracy) { DesiredAccuracy = accuracy; }
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout) { DesiredAccuracy = accuracy; Timeout = timeout; }
        public GeolocationAccuracy DesiredAccuracy { get; set; }
        public TimeSpan Timeout { get; set; }
    }

    public class Location
    {
        public Location() { }
        public Location(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; Timestamp = DateTimeOffset.UtcNow; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double? Altitude { get; set; }
        public double? Accuracy { get; set; }
        public DateTimeOffset Timestamp { get; set; }
        public bool IsFromMockProvider { get; set; }

        /// <summary>Great-circle distance between the two points in the unit asked for.</summary>
        public static double CalculateDistance(Location origem, Location destino, DistanceUnits unidade)
        {
            const double raioKm = 6371.0088;
            double dLat = (destino.Latitude - origem.Latitude) * Math.PI / 180;
            double dLon = (destino.Longitude - origem.Longitude) * Math.PI / 180;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(origem.Latitude * Math.PI / 180) * Math.Cos(destino.Latitude * Math.PI / 180) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            double km = 2 * raioKm * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
            return unidade == DistanceUnits.Miles ? km / 1.609344 : km;
        }

        public double CalculateDistance(Location destino, DistanceUnits unidade) => CalculateDistance(this, destino, unidade);
    }

    public static class Geolocation
    {
        static Location Atual()
        {
            var atual = LocationManager.Current;
            return atual == null ? null : new Location(atual.Latitude, atual.Longitude) { Accuracy = atual.Accuracy };
        }

        public static Task<Location> GetLastKnownLocationAsync() => Task.FromResult(Atual());

        public static Task<Location> GetLocationAsync() => Task.FromResult(Atual());

        public static Task<Location> GetLocationAsync(GeolocationRequest request) => Task.FromResult(Atual());

        public static Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken) => Task.FromResult(Atual());
    }
}
