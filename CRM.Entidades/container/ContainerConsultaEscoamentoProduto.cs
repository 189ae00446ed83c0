namespace CRM.Entidades.container
{
    public class ContainerConsultaEscoamentoProduto
    {
        public string PRODUTODESCRICAO { get; set; }
        public string PVTABELAPRECODESCRICAO { get; set; }
        public decimal VALORUNITARIO { get; set; }
        public decimal? VALORTOTAL { get; set; }
        public decimal? QUANTIDADE { get; set; }
    }
}
