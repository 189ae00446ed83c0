namespace CRM.Entidades.container
{
    public class ContainerResumoFinanceiro
    {
        public long? IDPARCEIRO { get; set; }
        public decimal? VALORAPAGAR { get; set; }
        public decimal? VALORARECEBER { get; set; }
        public decimal? VALORDISPONIVELPARAVENDA { get; set; }
        public decimal? AREANEGOCIO { get; set; }
    }
}
