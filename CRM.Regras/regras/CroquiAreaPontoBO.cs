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
    /// Rules over Croquiareaponto: the reads and writes the screens make, through CroquiAreaPontoDAO.
    /// </summary>
    public partial class CroquiAreaPontoBO
    {
        private readonly CroquiAreaPontoDAO CroquiAreaPontoDAO;

        public CroquiAreaPontoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            CroquiAreaPontoDAO = new CroquiAreaPontoDAO(TransactionDB, Controller);
        }

        public Task<List<Croquiareaponto>> GetListAsync(bool SomenteAreasSemPropriedade)
        {
            return CroquiAreaPontoDAO.GetListAsync(SomenteAreasSemPropriedade);
        }

        public bool Remover(long ID)
        {
            return CroquiAreaPontoDAO.Remove(ID);
        }
    }
}
