namespace CRM.Entidades.container
{
    public class ContainerKPIAtendimentoConsulta
    {
    }
}
