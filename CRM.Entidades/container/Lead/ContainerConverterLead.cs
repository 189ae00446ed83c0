namespace CRM.Entidades.container.Lead
{
    public class ContainerConverterLead
    {
    }
}
