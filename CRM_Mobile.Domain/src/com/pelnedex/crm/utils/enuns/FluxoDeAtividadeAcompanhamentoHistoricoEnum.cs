namespace com.pelnedex.crm.utils.enuns
{
    /// <summary>
    /// Codes of the activity-flow history: what kind of record the history entry is tied to.
    /// </summary>
    public static class FluxoDeAtividadeAcompanhamentoHistoricoEnum
    {
        public enum TipoVinculoEnum
        {
            ServicoAtendimento
        }
    }
}
