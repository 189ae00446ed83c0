using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over Lead: the reads and writes the screens make, through LeadDAO.
    /// </summary>
    public partial class LeadBO
    {
        private readonly LeadDAO LeadDAO;

        public LeadBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
        {
            LeadDAO = new LeadDAO(TransactionDB, Controller, LimitResultados);
        }

        public System.Threading.Tasks.Task<List<Lead>> GetLeadsAsync(TipocCadastroLeadEnum tipoCadastro, long? IdUsuario, long? IdUnidadeFederativa, long? IDCidade, long? IDEtapa, List<long> ListIDsUsuarios)
        {
            return LeadDAO.GetLeadsAsync(tipoCadastro, IdUsuario, IdUnidadeFederativa, IDCidade, IDEtapa, ListIDsUsuarios);
        }

        public Lead GetLead(long IdLead)
        {
            return LeadDAO.GetLead(IdLead);
        }

        public System.Threading.Tasks.Task<Lead> GetLeadAsync(long IdLead)
        {
            return LeadDAO.GetLeadAsync(IdLead);
        }

        public System.Threading.Tasks.Task SalvarAsync(Lead _Lead)
        {
            return LeadDAO.SalvarAsync(_Lead);
        }
    }
}
