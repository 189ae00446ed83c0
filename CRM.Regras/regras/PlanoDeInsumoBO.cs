using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.enums;
using CRM.Entidades.wrappers;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// The partner's input plans as the origin of an order item.
    /// </summary>
    public class PlanoDeInsumoBO
    {
        private readonly PlanoDeInsumoDAO PlanoDeInsumoDAO;

        public PlanoDeInsumoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            PlanoDeInsumoDAO = new PlanoDeInsumoDAO(TransactionDB, Controller);
        }

        /// <summary>
        /// The seasons the partner planned the product for (one origin per plan in force on the
        /// branch, by season). The price table, product layout and campaign product group are
        /// the item's context; the plans are matched by partner, branch and product.
        /// </summary>
        public async Task<List<PlanoDeInsumo>> GetOrigemPlanDeInsumo(long IDTabelaPreco, long IDFilial, long IDProduto, long IDParceiro, bool VersaoLayoutSimplificado, string GrupoProduto)
        {
            var Planos = await PlanoDeInsumoDAO.GetListComProdutoPorParceiroAsync(IDParceiro, IDProduto, IDFilial);
            return Planos.Where(p => p.IDSafra != null)
                         .GroupBy(p => p.IDSafra)
                         .Select(g => new PlanoDeInsumo
                         {
                             IDPlanoDeInsumo = g.First().IDPlanoDeInsumo,
                             Tipo = PlanoDeInsumoTipo.Safra,
                             IDSafra = g.Key,
                             Descricao = g.First().Codigo
                         }).ToList();
        }
    }
}
