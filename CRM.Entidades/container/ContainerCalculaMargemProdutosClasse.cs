using System.Collections.Generic;
using CRM.Entidades.entidades;

namespace CRM.Entidades.container
{
    /// <summary>A class of a barter campaign with the ids of its products.</summary>
    public class ContainerCalculaMargemProdutosClasse
    {
        public ClasseDeProduto ClasseDeProdutoEntidade { get; set; }
        public List<long> ListProduto { get; set; }
    }
}
