using System.Collections.Generic;
using CRM.Entidades.entidades;

namespace CRM.Entidades.container
{
    public class ContainerBuscaPrecoPorPedidoOuContacaoRetornoWS
    {
        public Filial Filial { get; set; }
        /// <summary>The price requests sent, each answered with its linked commercial conditions.</summary>
        public List<ContainerBuscaPrecoPorPedidoOuContacaoPreco> ListConteiner { get; set; }
        /// <summary>The company's parameters of the lookup (the seller's region).</summary>
        public EmpresaSistemaParametro EmpresaSistemaParametro { get; set; } = new EmpresaSistemaParametro();
    }

    /// <summary>The company's parameters a price lookup answers with.</summary>
    public class EmpresaSistemaParametro
    {
        public RegionalidadeVendedor RegionalidadeVendedor { get; set; }
    }

    /// <summary>The seller's region: the state (UF) of the seller's branch.</summary>
    public class RegionalidadeVendedor
    {
        public string UF { get; set; }
    }
}
