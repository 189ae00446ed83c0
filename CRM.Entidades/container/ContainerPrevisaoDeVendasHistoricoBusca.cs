namespace CRM.Entidades.container
{
    public class ContainerPrevisaoDeVendasHistoricoBusca
    {
    }
}
