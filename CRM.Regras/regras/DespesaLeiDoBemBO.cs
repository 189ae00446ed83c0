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
    /// Rules over DespesaLeiDoBem: the reads and writes the screens make, through DespesaLeiDoBemDAO.
    /// </summary>
    public partial class DespesaLeiDoBemBO
    {
        private readonly DespesaLeiDoBemDAO DespesaLeiDoBemDAO;

        public DespesaLeiDoBemBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            DespesaLeiDoBemDAO = new DespesaLeiDoBemDAO(TransactionDB, Controller);
        }

        public void Excluir(long IDDespesaLeiDoBem)
        {
            DespesaLeiDoBemDAO.Excluir(IDDespesaLeiDoBem);
        }
    }
}
