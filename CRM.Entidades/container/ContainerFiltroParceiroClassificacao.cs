namespace CRM.Entidades.container
{
    public class ContainerFiltroParceiroClassificacao
    {
    }
}
