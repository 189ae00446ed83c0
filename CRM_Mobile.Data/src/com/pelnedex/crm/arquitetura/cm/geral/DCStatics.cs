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

        /// <summary>
        /// True while the visit being edited is a new one (not yet saved).
        /// </summary>
        public static bool NovoAtendimento { get; set; }

        /// <summary>
        /// Screen to open when the current one is left (e.g. "LISTA_ATENDIMENTOS"); null for the
        /// usual way back.
        /// </summary>
        public static string telaParaAbrir { get; set; }
    }
}
