using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over SetorLead (the sectors a lead can be in), through SetorLeadDAO.
    /// </summary>
    public partial class SetorLeadBO
    {
        private readonly SetorLeadDAO SetorLeadDAO;

        public SetorLeadBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            SetorLeadDAO = new SetorLeadDAO(TransactionDB, Controller);
        }

        public List<SetorLead> GetAll()
        {
            return SetorLeadDAO.GetAll();
        }
    }
}
