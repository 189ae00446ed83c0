using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over Croquiarea: the reads and writes the screens make, through CroquiAreaDAO.
    /// </summary>
    public partial class CroquiAreaBO
    {
        private readonly CroquiAreaDAO CroquiAreaDAO;

        public CroquiAreaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            CroquiAreaDAO = new CroquiAreaDAO(TransactionDB, Controller);
        }

        public Task<List<Croquiarea>> GetListAsync(bool SomenteAreasSemPropriedade)
        {
            return CroquiAreaDAO.GetListAsync(SomenteAreasSemPropriedade);
        }

        /// <summary>
        /// Deletes the sketch; with RemoverPontos its points first (false when the caller has
        /// already deleted them).
        /// </summary>
        public bool Remover(long IDCroquiArea, bool RemoverPontos)
        {
            if (RemoverPontos)
            {
                var pontoDAO = new CroquiAreaPontoDAO(CroquiAreaDAO.TransactionDB);
                foreach (var ponto in pontoDAO.GetListPontosPorIDCroquiAreaSincrono(IDCroquiArea))
                    pontoDAO.Remove(ponto.idcroquiareaponto);
            }
            return CroquiAreaDAO.Remove(IDCroquiArea);
        }
    }
}
