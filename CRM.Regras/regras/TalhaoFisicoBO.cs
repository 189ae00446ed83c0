using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over Talhaofisico: the reads and writes the screens make, through TalhaoFisicoDAO.
    /// </summary>
    public partial class TalhaoFisicoBO
    {
        private readonly TalhaoFisicoDAO TalhaoFisicoDAO;

        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public TalhaoFisicoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            TalhaoFisicoDAO = new TalhaoFisicoDAO(TransactionDB, Controller);
        }

        public Talhaofisico Get(long IDTalhaoFisico)
        {
            return TalhaoFisicoDAO.Get(IDTalhaoFisico);
        }

        public Task<Talhaofisico> GetAsync(long IDTalhaoFisico)
        {
            return TalhaoFisicoDAO.GetAsync(IDTalhaoFisico);
        }

        public Task<Talhaofisico> GetAsync(long ID, Expression<Func<Talhaofisico, object>>[] CamposConsulta = null, Expression<Func<Talhaofisico, object>> CondicaoConsulta = null)
        {
            return TalhaoFisicoDAO.GetGenericAsync(ID, CamposConsulta, CondicaoConsulta);
        }
    }
}
