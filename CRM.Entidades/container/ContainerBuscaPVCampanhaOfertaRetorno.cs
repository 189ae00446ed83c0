namespace CRM.Entidades.container
{
    public class ContainerBuscaPVCampanhaOfertaRetorno
    {
    }
}
