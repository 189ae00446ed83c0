namespace CRM.Entidades.container
{
    public class ContainerBuscaCampoDemonstrativoParam
    {
    }
}
