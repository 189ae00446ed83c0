namespace com.pelnedex.crm.utils
{
    /// <summary>Where the app keeps its files, under the app's storage root.</summary>
    public static class Preferencias
    {
        /// <summary>The folder the new sync writes its run logs to.</summary>
        public const string LOGSFilename = "/logs";
    }
}
