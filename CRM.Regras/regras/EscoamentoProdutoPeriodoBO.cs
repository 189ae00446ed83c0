using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over EscoamentoProdutoPeriodo: the reads and writes the screens make, through EscoamentoProdutoPeriodoDAO.
    /// </summary>
    public partial class EscoamentoProdutoPeriodoBO
    {
        private readonly EscoamentoProdutoPeriodoDAO EscoamentoProdutoPeriodoDAO;

        public EscoamentoProdutoPeriodoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
        {
            EscoamentoProdutoPeriodoDAO = new EscoamentoProdutoPeriodoDAO(TransactionDB, Controller, LimitResultados);
        }

        public List<EscoamentoProdutoPeriodo> GetListEscoamentoProdutoPeriodo(long IDEscoamentoProduto)
        {
            return EscoamentoProdutoPeriodoDAO.GetListEscoamentoProdutoPeriodos(IDEscoamentoProduto);
        }
    }
}
