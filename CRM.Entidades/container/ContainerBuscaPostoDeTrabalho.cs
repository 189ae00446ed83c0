namespace CRM.Entidades.container
{
    public class ContainerBuscaPostoDeTrabalho
    {
    }
}
