namespace CRM.Entidades.container
{
    public class ContainerFiltroResponderAvaliacaoCampoDemonstrativo
    {
    }
}
