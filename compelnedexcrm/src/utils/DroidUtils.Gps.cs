namespace com.pelnedex.crm.utils
{
    public static partial class DroidUtils
    {
        /// <summary>The GPS reader the screens share, started by the first screen that needs it.</summary>
        public static services.location.CRM_GPS crm_Gps;
    }
}
