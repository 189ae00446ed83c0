namespace CRM.Entidades.container
{
    public class ContainerPedidoVendaCotaConsulta
    {
        public decimal QuantidadeRestante { get; set; }
        public bool BloqueiaDescontos { get; set; }
        public bool BloqueiaValorUnitario { get; set; }
        public long? IDPRODUTO { get; set; }
        public long IDPEDIDOVENDACOTAPRODUTO { get; set; }
        public decimal? QUANTIDADEAPROCESSAR { get; set; }
    }
}
