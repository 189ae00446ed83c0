namespace CRM.Entidades.container
{
    public class ContainerConsultaForecastFilialGeral
    {
    }
}
