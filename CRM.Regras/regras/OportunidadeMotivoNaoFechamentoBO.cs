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
    /// Rules over OportunidadeMotivoNaoFechamento: the reads and writes the screens make, through OportunidadeMotivoNaoFechamentoDAO.
    /// </summary>
    public partial class OportunidadeMotivoNaoFechamentoBO
    {
        private readonly OportunidadeMotivoNaoFechamentoDAO OportunidadeMotivoNaoFechamentoDAO;

        public OportunidadeMotivoNaoFechamentoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            OportunidadeMotivoNaoFechamentoDAO = new OportunidadeMotivoNaoFechamentoDAO(TransactionDB, Controller);
        }

        public Task SalvarAsync(OportunidadeMotivoNaoFechamento OportunidadeMotivoNaoFechamento)
        {
            return OportunidadeMotivoNaoFechamentoDAO.SalvarAsync(OportunidadeMotivoNaoFechamento);
        }

        public OportunidadeMotivoNaoFechamento GetPorIDOportunidade(long IDOportunidade)
        {
            return OportunidadeMotivoNaoFechamentoDAO.GetPorIdOportunidade(IDOportunidade);
        }
    }
}
