namespace CRM.Entidades.container
{
    public class ContainerExportaLocalizacao
    {
    }
}
