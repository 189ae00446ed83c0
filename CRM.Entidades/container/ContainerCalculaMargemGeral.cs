using System.Collections.Generic;

namespace CRM.Entidades.container
{
    public class ContainerCalculaMargemGeral
    {
        public decimal? ValorTotal { get; set; }
        public decimal CalculoDaMargem { get; set; }
        /// <summary>The margin of each order item.</summary>
        public List<ContainerCalculaMargemItem> ListaItens { get; set; }
        /// <summary>The margin of each product class of the order.</summary>
        public List<ContainerCalculaMargemClasse> ListaClasseDeProduto { get; set; }
    }
}
