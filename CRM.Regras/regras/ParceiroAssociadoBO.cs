using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using Microsoft.Extensions.Caching.Memory;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over Parceiroassociado: the reads and writes the screens make, through ParceiroAssociadoDAO.
    /// </summary>
    public partial class ParceiroAssociadoBO
    {
        private readonly ParceiroAssociadoDAO ParceiroAssociadoDAO;

        public ParceiroAssociadoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ParceiroAssociadoDAO = new ParceiroAssociadoDAO(TransactionDB, Controller);
        }

        public Task<Parceiroassociado> GetByParceiroAsync(long IDParceiro)
        {
            return ParceiroAssociadoDAO.GetByParceiroAsync(IDParceiro);
        }
    }
}
