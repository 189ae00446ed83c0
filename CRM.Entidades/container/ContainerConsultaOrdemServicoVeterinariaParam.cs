namespace CRM.Entidades.container
{
    public class ContainerConsultaOrdemServicoVeterinariaParam
    {
    }
}
