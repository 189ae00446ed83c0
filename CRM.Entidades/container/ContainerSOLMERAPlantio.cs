namespace CRM.Entidades.container
{
    public class ContainerSOLMERAPlantio
    {
    }
}
