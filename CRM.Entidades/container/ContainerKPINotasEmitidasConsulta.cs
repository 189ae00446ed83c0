namespace CRM.Entidades.container
{
    public class ContainerKPINotasEmitidasConsulta
    {
    }
}
