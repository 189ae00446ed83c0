namespace CRM.Entidades.container
{
    public class ContainerFechamentoSafraVistoria
    {
    }
}
