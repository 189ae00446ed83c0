namespace CRM.Entidades.container
{
    public class ContainerCampanhaMarketingEmail
    {
    }
}
