namespace CRM.Entidades.container.POMarketing
{
    public class ContainerPOMarketingListagem
    {
        public long IDPOMarketing { get; set; }
        public int Ano { get; set; }
        public string CODIGO { get; set; }
        public long? IDUSUARIO { get; set; }
        public long? IDREGIAO { get; set; }
        public CRM.Entidades.enums.MarketingSituacao? Situacao { get; set; }
    }
}
