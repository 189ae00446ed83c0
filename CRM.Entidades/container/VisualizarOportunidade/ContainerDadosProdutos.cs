using System.Collections.Generic;

namespace CRM.Entidades.container.VisualizarOportunidade
{
    public class ContainerDadosProdutos
    {
        public List<ContainerDadosProdutosProduto> ListaProdutos { get; set; }
        public decimal? QuantidadeTotal { get; set; }
    }
}
