namespace com.pelnedex.crm.domain.fluxodeatividadeetapacampoinformado
{
    /// <summary>
    /// Codes of the fields filled in a step of an activity flow: the operation that recorded them.
    /// </summary>
    public static class FluxoDeAtividadeEtapaCampoInformadoEnum
    {
        public enum OperacaoEnum
        {
            Inicio
        }
    }
}
