using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// The price tables (PVTABELAPRECO) an order item may take.
    /// </summary>
    public class PVTabelaPrecoBO
    {
        private readonly PVTabelaPrecoDAO PVTabelaPrecoDAO;

        public PVTabelaPrecoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            PVTabelaPrecoDAO = new PVTabelaPrecoDAO(TransactionDB, Controller);
        }

        /// <summary>
        /// The tables in force today.
        /// </summary>
        public Task<List<PVTabelaPreco>> GetPVTabelaPrecoAtivasAsync()
        {
            return PVTabelaPrecoDAO.GetListVigentesAsync(null);
        }

        /// <summary>
        /// The tables in force that the payment condition may use (those tied to it, or tied to
        /// no condition) and that the logged-in seller may use (those tied to the seller, or tied
        /// to no seller). Without a condition only the seller filter applies.
        /// </summary>
        public async Task<List<PVTabelaPreco>> GetListByIDPVCondicaoPagamentoEUsuarioLogadoAsyncLint(long? IDPVCondicaoPagamento)
        {
            var Vigentes = await PVTabelaPrecoDAO.GetListVigentesAsync(null);
            if (Vigentes.Count == 0)
                return Vigentes;

            List<long> IDs = Vigentes.Select(t => t.IDPVTabelaPreco).ToList();
            if (IDPVCondicaoPagamento != null)
            {
                IDs = await PVTabelaPrecoDAO.GetListIDsComCondicaoVigenteAsync(IDs, IDPVCondicaoPagamento.Value);
                if (IDs.Count == 0)
                    return new List<PVTabelaPreco>();
            }

            var Permitidas = new HashSet<long>(await PVTabelaPrecoDAO.GetListIDsSemVendedorVigenteAsync(IDs));
            Permitidas.UnionWith(await PVTabelaPrecoDAO.GetListIDsComVendedorVigenteAsync(IDs, Contexto.Instance.IDUsuario));
            return Vigentes.Where(t => Permitidas.Contains(t.IDPVTabelaPreco)).ToList();
        }
    }
}
