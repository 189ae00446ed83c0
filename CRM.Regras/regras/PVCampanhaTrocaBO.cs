using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.Regras.regras
{
    /// <summary>The trade-in campaigns an order may take.</summary>
    public class PVCampanhaTrocaBO
    {
        private readonly PVCampanhaTrocaDAO PVCampanhaTrocaDAO;

        public PVCampanhaTrocaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            PVCampanhaTrocaDAO = new PVCampanhaTrocaDAO(TransactionDB, Controller);
        }

        /// <summary>
        /// The campaigns in force in the business group for the logged-in branch and those with no
        /// branch, without repeats; with ComProdutoAgricolaVigente only those with an agricultural
        /// product in force. With no season chosen there is none to offer.
        /// </summary>
        public async Task<List<PVCampanhaTroca>> GetCampanhasDisponiveis(Safra Safra, bool ComProdutoAgricolaVigente)
        {
            if (Safra == null)
                return new List<PVCampanhaTroca>();
            var Campanhas = await PVCampanhaTrocaDAO.GetListVigentesByGEContextoFilialAsync(Contexto.Instance.IDFilial, ComProdutoAgricolaVigente);
            Campanhas.AddRange(await PVCampanhaTrocaDAO.GetListVigentesSemFilialByGEContextoAsync(ComProdutoAgricolaVigente));
            return Campanhas.GroupBy(c => c.IDPVCampanhaTroca).Select(g => g.First()).ToList();
        }
    }
}
