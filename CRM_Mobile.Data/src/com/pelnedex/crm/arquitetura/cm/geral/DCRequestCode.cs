namespace com.pelnedex.crm.arquitetura.cm.geral
{
    /// <summary>
    /// Request codes the screens start others with, so OnActivityResult knows which screen
    /// answered. Each differs from the small literal codes (0-3, 33, 201) the screens use.
    /// </summary>
    public static class DCRequestCode
    {
        /// <summary>The purchase visit opened from the producer visit.</summary>
        public const int REQUEST_ATENDIMENTO_COMPRA = 1001;

        /// <summary>The screen that adds a service (activity) to the visit.</summary>
        public const int ACTIVITY_INSERIR_SERVICO_ATENDIMENTO = 1002;
    }
}
