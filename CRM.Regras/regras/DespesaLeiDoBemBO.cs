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

        /// <summary>
        /// Saves the share after checking that, with the other shares of the same expense in
        /// ListaDespesaLeiDoBem (when given), the shares do not pass 100 % of the expense.
        /// </summary>
        public void Salvar(DespesaLeiDoBem DespesaLeiDoBem, List<DespesaLeiDoBem> ListaDespesaLeiDoBem)
        {
            decimal Total = DespesaLeiDoBem.Percentual + (ListaDespesaLeiDoBem ?? new List<DespesaLeiDoBem>())
                .Where(x => x.IDDespesaViagem == DespesaLeiDoBem.IDDespesaViagem && x.IDDespesaLeiDoBem != DespesaLeiDoBem.IDDespesaLeiDoBem)
                .Sum(x => x.Percentual);
            if (Total > 100)
                throw new InvalidOperationException($"A soma dos percentuais da Lei do Bem desta despesa ({Total:N2} %) ultrapassa 100 %.");
            Salvar(DespesaLeiDoBem);
        }
    }
}
