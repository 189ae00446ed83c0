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
    /// Rules over Receita: the reads and writes the screens make, through ReceitaDAO.
    /// </summary>
    public partial class ReceitaBO
    {
        private readonly ReceitaDAO ReceitaDAO;
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public ReceitaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            ReceitaDAO = new ReceitaDAO(TransactionDB, Controller, LimitResultados);
        }

        public List<Receita> GetListByParceiro(long IDParceiro)
        {
            return ReceitaDAO.GetListByParceiro(IDParceiro);
        }

        public void Remover(long IDReceita)
        {
            ReceitaDAO.Remover(IDReceita);
        }

        public void Salvar(Receita entity)
        {
            ReceitaDAO.SaveChanges(entity);
        }

        /// <summary>
        /// Saves each of the partner's incomes (the partner's id is already set on them).
        /// </summary>
        public void SaveChangesRange(IEnumerable<Receita> Receitas)
        {
            if (Receitas == null)
                return;
            foreach (var Receita in Receitas)
                ReceitaDAO.SaveChanges(Receita);
        }

        /// <summary>
        /// The income with its economic activity.
        /// </summary>
        public Receita GetComDependencia(long IDReceita)
        {
            var Receita = ReceitaDAO.GetGeneric(IDReceita);
            if (Receita != null)
                Receita.atividadeEconomica = new AtividadeEconomicaDAO(TransactionDB, Controller).GetGeneric(Receita.idAtividadeEconomica);
            return Receita;
        }
    }
}
