namespace CRM.Entidades.container
{
    public class ContainerBuscaCampanhaOfertaParam
    {
    }
}
