using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over TabelaDeCambio: the reads and writes the screens make, through TabelaDeCambioDAO.
    /// </summary>
    public partial class TabelaDeCambioBO
    {
        private readonly TabelaDeCambioDAO TabelaDeCambioDAO;

        public TabelaDeCambioBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            TabelaDeCambioDAO = new TabelaDeCambioDAO(TransactionDB, Controller);
        }

        public List<TabelaDeCambio> GetListVigentesByParametros(long IDPVMoeda)
        {
            return TabelaDeCambioDAO.GetListVigentesByParametros(IDPVMoeda);
        }

        public List<TabelaDeCambio> GetListVigentesByParametros(long IDPVTipoDeNegociacao, long IDPVMoeda)
        {
            return TabelaDeCambioDAO.GetListVigentesByParametros(IDPVTipoDeNegociacao, IDPVMoeda);
        }
    }
}
