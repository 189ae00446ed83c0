namespace CRM.Entidades.container
{
    public class ContainerFechamentoSafraPrePlantio
    {
    }
}
