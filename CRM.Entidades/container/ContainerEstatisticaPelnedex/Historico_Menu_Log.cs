namespace CRM.Entidades.container.ContainerEstatisticaPelnedex
{
    public class Historico_Menu_Log
    {
    }
}
