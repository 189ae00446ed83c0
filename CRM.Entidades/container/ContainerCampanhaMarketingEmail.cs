namespace CRM.Entidades.container
{
    public class ContainerCampanhaMarketingEmail
    {
        public long? IDPARCEIRO { get; set; }
        public long? IDUSUARIO { get; set; }
    }
}
