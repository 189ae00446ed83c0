using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over Recomendacao: the reads and writes the screens make, through RecomendacaoDAO.
    /// </summary>
    public partial class RecomendacaoBO
    {
        private readonly RecomendacaoDAO RecomendacaoDAO;

        public RecomendacaoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            RecomendacaoDAO = new RecomendacaoDAO(TransactionDB, Controller);
        }

        public List<ContainerSOLMERARecomendacao> GetRecomendacoesPorIDAtendimento(long IDAtendimento)
        {
            return RecomendacaoDAO.GetRecomendacoesPorIDAtendimento(IDAtendimento);
        }

        public ContainerSOLMERAProdutosRecomendacao GetCamposDeTanqueDaRecomendacaoPorIDAtendimento(long IDAtendimento)
        {
            return RecomendacaoDAO.GetCamposDeTanqueDaRecomendacaoPorIDAtendimento(IDAtendimento);
        }

        public List<ContainerSOLMERAProdutosRecomendacao> GetProdutosRecomendacaoPorIDAtendimento(long IDAtendimento)
        {
            return RecomendacaoDAO.GetProdutosRecomendacaoPorIDAtendimento(IDAtendimento);
        }
    }
}
