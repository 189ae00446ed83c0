namespace CRM.Entidades.container
{
    public class ContainerListaResponderAvaliacaoCampoDemonstrativo
    {
    }
}
