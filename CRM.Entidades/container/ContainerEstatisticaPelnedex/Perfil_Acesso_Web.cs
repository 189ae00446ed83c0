namespace CRM.Entidades.container.ContainerEstatisticaPelnedex
{
    public class Perfil_Acesso_Web
    {
    }
}
