namespace CRM.Entidades.container
{
    public class ContainerRelatorioPedidos
    {
        public long? IDPVPEDIDOITEM { get; set; }
        public long IDPVPEDIDO { get; set; }
        public string PRODUTO { get; set; }
        public decimal? QUANTIDADE { get; set; }
        public decimal? VALORUNITARIOITEM { get; set; }
        public decimal? MARGEMITEM { get; set; }
        public decimal? FATOR { get; set; }
        public string COMISSAO { get; set; }
        public string CHASSI { get; set; }
    }
}
