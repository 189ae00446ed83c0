using Android.App;
using Android.Content;
using Android.OS;
using com.pelnedex.crm.services.location;

namespace com.pelnedex.crm.services
{
    /// <summary>
    /// Keeps the point capture of the visits running: while the service runs, the GPS updates
    /// reach LocationGpsColetaPonto (inside the working hours it sets).
    /// </summary>
    [Service]
    public class LocationService : Service
    {
        private LocationGpsColetaPonto coletaPonto;

        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        public override StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId)
        {
            if (coletaPonto == null)
            {
                coletaPonto = new LocationGpsColetaPonto();
                coletaPonto.StartLocationUpdates();
            }
            return StartCommandResult.Sticky;
        }

        public override void OnDestroy()
        {
            LocationGps.Instance.StopLocationUpdates();
            coletaPonto = null;
            base.OnDestroy();
        }
    }
}
