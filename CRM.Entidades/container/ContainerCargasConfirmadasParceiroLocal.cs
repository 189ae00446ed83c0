namespace CRM.Entidades.container
{
    public class ContainerCargasConfirmadasParceiroLocal
    {
    }
}
