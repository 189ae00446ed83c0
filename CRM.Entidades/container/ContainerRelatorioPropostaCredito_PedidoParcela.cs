namespace CRM.Entidades.container
{
    public class ContainerRelatorioPropostaCredito_PedidoParcela
    {
        public long IDPLANOSAFRA { get; set; }
        public string DESCRICAO { get; set; }
        public decimal? DOSE { get; set; }
        public decimal AREA { get; set; }
        public decimal? QUANTIDADE { get; set; }
        public decimal? VALOR { get; set; }
        public decimal? VALORTOTALINSUMOPLANEJADO { get; set; }
    }
}
