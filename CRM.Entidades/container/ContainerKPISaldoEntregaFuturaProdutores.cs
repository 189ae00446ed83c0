namespace CRM.Entidades.container
{
    public class ContainerKPISaldoEntregaFuturaProdutores
    {
        public decimal? TOTALSALDOMESATUAL { get; set; }
        public decimal? TOTALSALDOMESANTERIOR { get; set; }
        public decimal SALDOMESATUAL { get; set; }
        public decimal? SALDOMESANTERIOR { get; set; }
        public long? IDPARCEIRO { get; set; }
    }
}
