namespace CRM.Entidades.container.VisualizarOportunidade
{
    public class ContainerDadosProdutosProduto
    {
    }
}
