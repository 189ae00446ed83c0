using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over EscoamentoParceiro: the reads and writes the screens make, through EscoamentoParceiroDAO.
    /// </summary>
    public partial class EscoamentoParceiroBO
    {
        private readonly EscoamentoParceiroDAO EscoamentoParceiroDAO;

        public EscoamentoParceiroBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            EscoamentoParceiroDAO = new EscoamentoParceiroDAO(TransactionDB, Controller);
        }

        public EscoamentoParceiro Get(long? IDEscoamentoParceiro = null)
        {
            return EscoamentoParceiroDAO.Get(IDEscoamentoParceiro);
        }

        public System.Threading.Tasks.Task<EscoamentoParceiro> GetAsync(long? IDEscoamentoParceiro = null)
        {
            return EscoamentoParceiroDAO.GetAsync(IDEscoamentoParceiro);
        }

        public Task Excluir(long IDEscoamentoParceiro)
        {
            return EscoamentoParceiroDAO.Excluir(IDEscoamentoParceiro);
        }
    }
}
