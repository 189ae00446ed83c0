namespace CRM.Entidades.container
{
    public class ContainerBuscaProdutoAvaliacaoTecnicaItem
    {
    }
}
