namespace CRM.Entidades.container
{
    public class ContainerSOLMERAPrePlantio
    {
    }
}
