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

        public List<FluxoDeAtividadeEtapaAtividade> GetListaAtividadesPorFluxoDeAtividade(Int64 IDFluxoDeAtividade, string DescricaoDaEtapa)
        {
            return FluxoDeAtividadeEtapaAtividadeDAO.GetListaAtividadesPorFluxoDeAtividade(IDFluxoDeAtividade, DescricaoDaEtapa);
        }
    }
}
