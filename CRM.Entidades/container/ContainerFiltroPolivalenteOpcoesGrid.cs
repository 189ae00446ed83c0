namespace CRM.Entidades.container
{
    public class ContainerFiltroPolivalenteOpcoesGrid
    {
    }
}
