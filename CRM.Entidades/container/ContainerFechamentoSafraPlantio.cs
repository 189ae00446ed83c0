namespace CRM.Entidades.container
{
    public class ContainerFechamentoSafraPlantio
    {
    }
}
