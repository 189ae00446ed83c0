namespace CRM.Entidades.container
{
    public class ContainerMigracaoERP
    {
    }
}
