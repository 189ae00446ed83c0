namespace CRM.Entidades.container
{
    public class ContainerConsultaOrdemServicoVeterinariaItem
    {
    }
}
