namespace CRM.Entidades.container
{
    public class ContainerWidgetResumoNegocios
    {
    }
}
