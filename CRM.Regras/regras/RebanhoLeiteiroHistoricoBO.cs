using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over RebanhoLeiteiroHistorico: the reads and writes the screens make, through RebanhoLeiteiroHistoricoDAO.
    /// </summary>
    public partial class RebanhoLeiteiroHistoricoBO
    {
        private readonly RebanhoLeiteiroHistoricoDAO RebanhoLeiteiroHistoricoDAO;

        public RebanhoLeiteiroHistoricoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            RebanhoLeiteiroHistoricoDAO = new RebanhoLeiteiroHistoricoDAO(TransactionDB, Controller);
        }

        public bool Salvar(RebanhoLeiteiroHistorico RebanhoLeiteiroHistorico, DCOperacao Operacao = DCOperacao.INSERT)
        {
            return RebanhoLeiteiroHistoricoDAO.Salvar(RebanhoLeiteiroHistorico, Operacao);
        }

        public bool Excluir(long IdRebanhoLeiteiroHistorico)
        {
            return RebanhoLeiteiroHistoricoDAO.Excluir(IdRebanhoLeiteiroHistorico);
        }

        public List<RebanhoLeiteiroHistorico> GetHistoricosPorIdVistoria(long IDVistoria)
        {
            return RebanhoLeiteiroHistoricoDAO.GetHistoricosPorVistoria(IDVistoria);
        }

        public Task<List<RebanhoLeiteiroHistorico>> GetHistoricosPorIdVistoriaAsync(long IDVistoria)
        {
            return RebanhoLeiteiroHistoricoDAO.GetHistoricosPorVistoriaAsync(IDVistoria);
        }
    }
}
