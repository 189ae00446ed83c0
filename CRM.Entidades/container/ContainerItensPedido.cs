namespace CRM.Entidades.container
{
    public class ContainerItensPedido
    {
        public string DESCRICAO { get; set; }
        public string NUMERONOTAFISCAL { get; set; }
        public decimal VALORUNITARIO { get; set; }
        public decimal? QUANTIDADE { get; set; }
        public decimal? VALORTOTAL { get; set; }
    }
}
