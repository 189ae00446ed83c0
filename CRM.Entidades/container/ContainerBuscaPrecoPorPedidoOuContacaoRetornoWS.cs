using System.Collections.Generic;
using CRM.Entidades.entidades;

namespace CRM.Entidades.container
{
    public class ContainerBuscaPrecoPorPedidoOuContacaoRetornoWS
    {
        public Filial Filial { get; set; }
        /// <summary>The price requests sent, each answered with its linked commercial conditions.</summary>
        public List<ContainerBuscaPrecoPorPedidoOuContacaoPreco> ListConteiner { get; set; }
    }
}
