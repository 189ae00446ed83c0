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
    /// Rules over LeadLinhaDoTempo: the reads and writes the screens make, through LeadLinhaDoTempoDAO.
    /// </summary>
    public partial class LeadLinhaDoTempoBO
    {
        private readonly LeadLinhaDoTempoDAO LeadLinhaDoTempoDAO;

        public LeadLinhaDoTempoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
        {
            LeadLinhaDoTempoDAO = new LeadLinhaDoTempoDAO(TransactionDB, Controller, LimitResultados);
        }

        public List<LeadLinhaDoTempo> GetLeadsLinhaDoTempoPorIdLead(long IDLead)
        {
            return LeadLinhaDoTempoDAO.GetLeadsLinhaDoTempoPorIdLead(IDLead);
        }

        public Task SalvarAsync(LeadLinhaDoTempo _LeadLinhaDoTempo)
        {
            return LeadLinhaDoTempoDAO.SalvarAsync(_LeadLinhaDoTempo);
        }

        public void Excluir(long _IdLeadLinhaDoTempo)
        {
            LeadLinhaDoTempoDAO.Excluir(_IdLeadLinhaDoTempo);
        }
    }
}
