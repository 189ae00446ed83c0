using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over LeadAnexo (a lead's attachments), through LeadAnexoDAO.
    /// </summary>
    public partial class LeadAnexoBO
    {
        private readonly LeadAnexoDAO LeadAnexoDAO;
        private readonly ITransactionDB TransactionDB;

        public LeadAnexoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            LeadAnexoDAO = new LeadAnexoDAO(TransactionDB, Controller);
        }

        /// <summary>The next id of the LEADANEXO sequence, for an attachment added on the screen.</summary>
        public long GetNextID()
        {
            return DralaTraController.Instance.GetNextID("LEADANEXO", "", null, TransactionDB);
        }

        public List<LeadAnexo> GetListByIDLead(long IDLead)
        {
            return LeadAnexoDAO.GetListByIDLead(IDLead);
        }
    }
}
