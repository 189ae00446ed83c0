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
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public DespesaLeiDoBemBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            DespesaLeiDoBemDAO = new DespesaLeiDoBemDAO(TransactionDB, Controller);
        }

        public void Excluir(long IDDespesaLeiDoBem)
        {
            DespesaLeiDoBemDAO.Excluir(IDDespesaLeiDoBem);
        }

        /// <summary>
        /// Saves the expense's share for the Lei do Bem; a new share (no id yet) takes the next
        /// id first.
        /// </summary>
        public void Salvar(DespesaLeiDoBem DespesaLeiDoBem)
        {
            if (DespesaLeiDoBem.IDDespesaLeiDoBem <= 0)
                DespesaLeiDoBem.IDDespesaLeiDoBem = (Controller ?? DralaTraController.Instance).GetNextID("DESPESALEIDOBEM", "", null, TransactionDB);
            DespesaLeiDoBemDAO.SaveChanges(DespesaLeiDoBem);
        }
    }
}
