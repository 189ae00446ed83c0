using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container.MultiClassificacaoParceiro;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Linq;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over ItemClassificacaoParceiro (the items a partner is classified by), through
    /// ItemClassificacaoParceiroDAO.
    /// </summary>
    public partial class ItemClassificacaoParceiroBO
    {
        private readonly ItemClassificacaoParceiroDAO ItemClassificacaoParceiroDAO;

        public ItemClassificacaoParceiroBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ItemClassificacaoParceiroDAO = new ItemClassificacaoParceiroDAO(TransactionDB, Controller);
        }

        /// <summary>
        /// The items of classification that can still be picked: every item but those already
        /// taken in ItensJaUtilizados, ordered by description.
        /// </summary>
        public List<ItemClassificacaoParceiro> GetItemClassificacaoParceiroAtivas(List<ConteinerItemEVigenciaClassificao> ItensJaUtilizados)
        {
            var usados = new HashSet<long>((ItensJaUtilizados ?? new List<ConteinerItemEVigenciaClassificao>()).Select(i => i.IDItemClassificacaoParceiro));
            return ItemClassificacaoParceiroDAO.GetList()
                .Where(i => !usados.Contains(i.IDItemClassificacaoParceiro))
                .OrderBy(i => i.Descricao)
                .ToList();
        }
    }
}
