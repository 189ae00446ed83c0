namespace CRM.Entidades.container
{
    public class ContainerContratoListagem
    {
    }
}
