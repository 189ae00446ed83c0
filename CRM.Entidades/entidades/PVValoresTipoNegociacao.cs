namespace CRM.Entidades.entidades
{
    /// <summary>How a negotiation-type configurator applies the billing document for one deal type.</summary>
    public class PVValoresTipoNegociacao
    {
        public long? IDPVTipoNegociacao { get; set; }
        public int? IDPVTipoAplicacaoDocCobranca { get; set; }
    }
}
