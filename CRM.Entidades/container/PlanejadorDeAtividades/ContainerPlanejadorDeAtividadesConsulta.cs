namespace CRM.Entidades.container.PlanejadorDeAtividades
{
    public class ContainerPlanejadorDeAtividadesConsulta
    {
    }
}
