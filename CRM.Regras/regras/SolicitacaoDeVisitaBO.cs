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
    /// Rules over SolicitacaoDeVisita: the reads and writes the screens make, through SolicitacaoDeVisitaDAO.
    /// </summary>
    public partial class SolicitacaoDeVisitaBO
    {
        private readonly SolicitacaoDeVisitaDAO SolicitacaoDeVisitaDAO;

        public SolicitacaoDeVisitaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            SolicitacaoDeVisitaDAO = new SolicitacaoDeVisitaDAO(TransactionDB, Controller);
        }

        public SolicitacaoDeVisita Get(long IDSolicitacaoDeVisita)
        {
            return SolicitacaoDeVisitaDAO.Get(IDSolicitacaoDeVisita);
        }

        public void SalvarJustificativa(long IDsolicitacaoDeVisita, string justificativa)
        {
            SolicitacaoDeVisitaDAO.SalvarJustificativa(IDsolicitacaoDeVisita, justificativa);
        }

        /// <summary>
        /// The professional's visit requests made in the period (whole days), not cancelled, of
        /// the partner (-1: every partner).
        /// </summary>
        public List<SolicitacaoDeVisita> ConsultaVisita(long IDProfissional, long? IDParceiro, DateTime? DataInicio, DateTime? DataTermino)
        {
            return SolicitacaoDeVisitaDAO.GetSolicitacaoVisita(IDProfissional, IDParceiro ?? -1, DataInicio, DataTermino) ?? new List<SolicitacaoDeVisita>();
        }
    }
}
