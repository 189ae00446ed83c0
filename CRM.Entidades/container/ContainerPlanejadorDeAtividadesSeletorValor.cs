namespace CRM.Entidades.container
{
    public class ContainerPlanejadorDeAtividadesSeletorValor
    {
    }
}
