namespace CRM.Entidades.container
{
    public class ContainerKPISaldoEntregaFuturaProdutores
    {
        public string TOTALSALDOMESATUAL { get; set; }
        public string TOTALSALDOMESANTERIOR { get; set; }
        public decimal SALDOMESATUAL { get; set; }
        public string SALDOMESANTERIOR { get; set; }
        public long? IDPARCEIRO { get; set; }
    }
}
