namespace CRM.Entidades.container
{
    public class ContainerBuscaRegra
    {
    }
}
