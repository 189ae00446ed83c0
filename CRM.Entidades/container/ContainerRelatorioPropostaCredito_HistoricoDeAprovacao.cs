namespace CRM.Entidades.container
{
    public class ContainerRelatorioPropostaCredito_HistoricoDeAprovacao
    {
        public long IDPVPEDIDO { get; set; }
        public string APLICARDOCUMENTOCOBRANCAENUM { get; set; }
        public decimal? VALORPENHOR { get; set; }
    }
}
