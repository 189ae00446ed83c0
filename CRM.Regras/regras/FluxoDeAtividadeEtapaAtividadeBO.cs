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
    /// Rules over FluxoDeAtividadeEtapaAtividade: the reads and writes the screens make, through FluxoDeAtividadeEtapaAtividadeDAO.
    /// </summary>
    public partial class FluxoDeAtividadeEtapaAtividadeBO
    {
        private readonly FluxoDeAtividadeEtapaAtividadeDAO FluxoDeAtividadeEtapaAtividadeDAO;

        public FluxoDeAtividadeEtapaAtividadeBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            FluxoDeAtividadeEtapaAtividadeDAO = new FluxoDeAtividadeEtapaAtividadeDAO(TransactionDB, Controller);
        }

        public List<FluxoDeAtividadeEtapaAtividade> GetListaAtividadesPorFluxoDeAtividade(Int64 IDFluxoDeAtividade)
        {
            return FluxoDeAtividadeEtapaAtividadeDAO.GetListaAtividadesPorFluxoDeAtividade(IDFluxoDeAtividade);
        }
    
        /// <summary>
        /// The flow's activities of one kind, named as the screens name it ("COLHEITA", ...;
        /// the case of the name does not matter).
        /// </summary>
        public List<FluxoDeAtividadeEtapaAtividade> GetListaAtividadesPorFluxoDeAtividade(Int64 IDFluxoDeAtividade, string Atividade)
        {
            return FluxoDeAtividadeEtapaAtividadeDAO.GetListaAtividadesPorFluxoDeAtividade(IDFluxoDeAtividade)
                .FindAll(a => string.Equals(a.Atividade.ToString(), Atividade, StringComparison.OrdinalIgnoreCase));
        }
    }
}
