namespace CRM.Entidades.container
{
    public class ContainerCargasConfirmadasResumo
    {
    }
}
