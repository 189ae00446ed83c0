namespace CRM.Entidades.container
{
    public class ContainerChavePlantio
    {
    }
}
