namespace CRM.Entidades.container
{
    public class ContainerConsultaOrdemServicoVeterinaria
    {
    }
}
