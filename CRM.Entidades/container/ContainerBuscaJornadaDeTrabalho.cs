namespace CRM.Entidades.container
{
    public class ContainerBuscaJornadaDeTrabalho
    {
    }
}
