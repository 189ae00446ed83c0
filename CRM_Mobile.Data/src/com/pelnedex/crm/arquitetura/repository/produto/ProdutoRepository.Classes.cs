using System.Collections.Generic;
using com.pelnedex.crm.domain.ClasseDeProduto;

namespace com.pelnedex.crm.arquitetura.repository.produto
{
    public partial class ProdutoRepository
    {
        /// <summary>
        /// Adds the class and, going up, each of its active ancestors to the seller's classes,
        /// once each; the walk stops at a class already there or without an active parent.
        /// </summary>
        private static void AdicionarPai(ClasseDeProduto pai, List<ClasseDeProduto> todasAsClassesAtivas, List<ClasseDeProduto> classesVendedor)
        {
            while (pai != null && !classesVendedor.Exists(c => c.idClasseDeProduto == pai.idClasseDeProduto))
            {
                classesVendedor.Add(pai);
                var atual = pai;
                pai = todasAsClassesAtivas.Find(c => c.idClasseDeProduto == atual.idClasseDeProdutoSuperior);
            }
        }
    }
}
