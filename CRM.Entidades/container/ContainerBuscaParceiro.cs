namespace CRM.Entidades.container
{
    public class ContainerBuscaParceiro
    {
    }
}
