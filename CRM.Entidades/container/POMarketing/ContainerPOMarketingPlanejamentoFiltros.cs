namespace CRM.Entidades.container.POMarketing
{
    public class ContainerPOMarketingPlanejamentoFiltros
    {
    }
}
