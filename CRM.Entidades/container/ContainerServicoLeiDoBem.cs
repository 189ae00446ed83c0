namespace CRM.Entidades.container
{
    public class ContainerServicoLeiDoBem
    {
    }
}
