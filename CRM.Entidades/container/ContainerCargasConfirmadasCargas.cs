namespace CRM.Entidades.container
{
    public class ContainerCargasConfirmadasCargas
    {
    }
}
