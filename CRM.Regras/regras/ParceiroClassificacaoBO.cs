using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using Microsoft.Extensions.Caching.Memory;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over ParceiroClassificacao: the reads and writes the screens make, through ParceiroClassificacaoDAO.
    /// </summary>
    public partial class ParceiroClassificacaoBO
    {
        private readonly ParceiroClassificacaoDAO ParceiroClassificacaoDAO;

        public ParceiroClassificacaoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ParceiroClassificacaoDAO = new ParceiroClassificacaoDAO(TransactionDB, Controller);
        }

        public Task SalvarAsync(ParceiroClassificacao ParceiroClassificacao)
        {
            return ParceiroClassificacaoDAO.SalvarAsync(ParceiroClassificacao);
        }

        public Task<ParceiroClassificacao> GetAsync(long ID, Expression<Func<ParceiroClassificacao, object>>[] CamposConsulta = null, Expression<Func<ParceiroClassificacao, object>> CondicaoConsulta = null)
        {
            return ParceiroClassificacaoDAO.GetGenericAsync(ID, CamposConsulta, CondicaoConsulta);
        }
    }
}
