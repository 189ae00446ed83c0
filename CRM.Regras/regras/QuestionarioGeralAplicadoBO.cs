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
    /// Rules over QuestionarioGeralAplicado: the reads and writes the screens make, through QuestionarioGeralAplicadoDAO.
    /// </summary>
    public partial class QuestionarioGeralAplicadoBO
    {
        private readonly QuestionarioGeralAplicadoDAO QuestionarioGeralAplicadoDAO;

        public QuestionarioGeralAplicadoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            QuestionarioGeralAplicadoDAO = new QuestionarioGeralAplicadoDAO(TransactionDB, Controller);
        }

        public Task<QuestionarioGeralAplicado> GetAsync(Int64 IDQuestionarioGeralAplicado)
        {
            return QuestionarioGeralAplicadoDAO.GetAsync(IDQuestionarioGeralAplicado);
        }

        public Task SalvarAsync(QuestionarioGeralAplicado QuestionarioGeralAplicado)
        {
            return QuestionarioGeralAplicadoDAO.SalvarAsync(QuestionarioGeralAplicado);
        }
    }
}
