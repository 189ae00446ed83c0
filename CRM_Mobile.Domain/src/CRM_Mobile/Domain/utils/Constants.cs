namespace CRM_Mobile.Domain.utils
{
    /// <summary>
    /// Fixed identifiers of the app's local (device-only) parameter values and of the screens'
    /// request codes.
    /// </summary>
    public static class Constants
    {
        /// <summary>Group of the parameter values kept only in the device's SQLite database.</summary>
        public const long GRUPO_PARAMETRO_VALOR_SQLITE_ESPECIFICO = 1;

        /// <summary>Parameter of the palletized-load choice stored per negotiation type.</summary>
        public const long SQLITE_PVPEDIDO_CARGAPALETIZADA = 1;
    }
}
