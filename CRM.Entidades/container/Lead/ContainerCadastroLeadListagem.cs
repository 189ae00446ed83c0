namespace CRM.Entidades.container.Lead
{
    public class ContainerCadastroLeadListagem
    {
    }
}
