namespace com.pelnedex.crm.arquitetura.cm.geral
{
    /// <summary>
    /// Process-wide flags of the data stack.
    /// </summary>
    public static class DCStatics
    {
        /// <summary>
        /// Set when a write changed at least one row; the screens read it to know there is
        /// something new to sync or reload.
        /// </summary>
        public static bool salvouRegistro { get; set; }
    }
}
