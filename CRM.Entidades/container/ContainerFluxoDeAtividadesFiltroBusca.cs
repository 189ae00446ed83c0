namespace CRM.Entidades.container
{
    public class ContainerFluxoDeAtividadesFiltroBusca
    {
    }
}
