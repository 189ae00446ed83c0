namespace CRM.Entidades.container
{
    public class ContainerCargasConfirmadasParceiro
    {
    }
}
