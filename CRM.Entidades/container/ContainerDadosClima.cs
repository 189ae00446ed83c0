namespace CRM.Entidades.container
{
    public class ContainerDadosClima
    {
    }
}
