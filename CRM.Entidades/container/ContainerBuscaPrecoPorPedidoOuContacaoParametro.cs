using System.Collections.Generic;

namespace CRM.Entidades.container
{
    public class ContainerBuscaPrecoPorPedidoOuContacaoParametro
    {
        public List<ContainerBuscaPrecoPorPedidoOuContacaoPreco> ListConteiner { get; set; }
        public long IDIdentificadorUnico { get; set; }
        public bool preenchedados { get; set; }
    }
}
