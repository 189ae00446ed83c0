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
    /// Rules over Pivo: the irrigation pivots of a place, through PivoDAO.
    /// </summary>
    public class PivoBO
    {
        private readonly PivoDAO PivoDAO;
        private readonly PivotipoDAO PivotipoDAO;

        public PivoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            PivoDAO = new PivoDAO(TransactionDB, Controller);
            PivotipoDAO = new PivotipoDAO(TransactionDB, Controller);
        }

        /// <summary>
        /// The pivots of the place, each with its kind; with proprio only the owner's own ones.
        /// </summary>
        public Task<List<Pivo>> GetListPorLocalAsync(long IDLocal, bool proprio = false)
        {
            return Task.Run(() =>
            {
                var pivos = PivoDAO.GetPivos().Where(x => x.IDLocal == IDLocal && (!proprio || x.Proprio == true)).ToList();
                foreach (var pivo in pivos)
                    pivo.Pivotipo = pivo.IDPivotipo.HasValue ? PivotipoDAO.Get(pivo.IDPivotipo.Value) : null;
                return pivos;
            });
        }
    }
}
