namespace com.pelnedex.crm.arquitetura.cm.geral
{
    /// <summary>
    /// Values the settings (CONFIGURACAO.VALOR) are compared with.
    /// </summary>
    public static class DCConstantes
    {
        /// <summary>
        /// A yes/no setting that is on.
        /// </summary>
        public const string PARAMETRO_SIM = "1";
    }
}
