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
    /// Rules over ParceiroClassificacaoParceiro: the reads and writes the screens make, through ParceiroClassificacaoParceiroDAO.
    /// </summary>
    public partial class ParceiroClassificacaoParceiroBO
    {
        private readonly ParceiroClassificacaoParceiroDAO ParceiroClassificacaoParceiroDAO;

        public ParceiroClassificacaoParceiroBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ParceiroClassificacaoParceiroDAO = new ParceiroClassificacaoParceiroDAO(TransactionDB, Controller);
        }

        public Task SalvarAsync(ParceiroClassificacaoParceiro ParceiroClassificacaoParceiro)
        {
            return ParceiroClassificacaoParceiroDAO.SalvarAsync(ParceiroClassificacaoParceiro);
        }

        public ParceiroClassificacaoParceiro GetPorParceiro(long IDParceiro)
        {
            return ParceiroClassificacaoParceiroDAO.GetPorParceiro(IDParceiro);
        }
    }
}
