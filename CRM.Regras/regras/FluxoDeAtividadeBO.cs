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
    /// Rules over FluxoDeAtividade: the reads and writes the screens make, through FluxoDeAtividadeDAO.
    /// </summary>
    public partial class FluxoDeAtividadeBO
    {
        private readonly FluxoDeAtividadeDAO FluxoDeAtividadeDAO;

        public FluxoDeAtividadeBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            FluxoDeAtividadeDAO = new FluxoDeAtividadeDAO(TransactionDB, Controller);
        }

        public Task<FluxoDeAtividade> GetAsync(Int64 IDFluxoDeAtividade, bool somenteVigentes = false)
        {
            return FluxoDeAtividadeDAO.GetAsync(IDFluxoDeAtividade, somenteVigentes);
        }
    }
}
