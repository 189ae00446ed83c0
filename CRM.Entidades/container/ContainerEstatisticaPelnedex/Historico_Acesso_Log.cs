namespace CRM.Entidades.container.ContainerEstatisticaPelnedex
{
    public class Historico_Acesso_Log
    {
    }
}
