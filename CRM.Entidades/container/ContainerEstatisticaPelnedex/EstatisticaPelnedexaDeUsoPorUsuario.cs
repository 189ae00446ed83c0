namespace CRM.Entidades.container.ContainerEstatisticaPelnedex
{
    public class EstatisticaPelnedexaDeUsoPorUsuario
    {
    }
}
