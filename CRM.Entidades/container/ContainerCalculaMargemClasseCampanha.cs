using System.Collections.Generic;

namespace CRM.Entidades.container
{
    /// <summary>
    /// A product class as a barter campaign sets it: the quantity it asks for and the products
    /// of each of its classes.
    /// </summary>
    public class ContainerCalculaMargemClasseCampanha
    {
        public decimal? Quantidade { get; set; }
        public List<ContainerCalculaMargemProdutosClasse> ProdutosClasse { get; set; }
    }
}
