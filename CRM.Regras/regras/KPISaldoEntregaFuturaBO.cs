using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over KPISaldoEntregaFutura: the reads and writes the screens make, through KPISaldoEntregaFuturaDAO.
    /// </summary>
    public partial class KPISaldoEntregaFuturaBO
    {
        private readonly KPISaldoEntregaFuturaDAO KPISaldoEntregaFuturaDAO;
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public KPISaldoEntregaFuturaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            KPISaldoEntregaFuturaDAO = new KPISaldoEntregaFuturaDAO(TransactionDB, Controller, LimitResultados);
        }

        public List<KPISaldoEntregaFutura> GetListSaldoEmAbertoByIDParceiro(List<long> IDsParceiro)
        {
            return KPISaldoEntregaFuturaDAO.GetListSaldoEmAbertoByIDParceiro(IDsParceiro);
        }
        /// <summary>
        /// The open balances of the partners of the user's portfolio.
        /// </summary>
        public List<KPISaldoEntregaFutura> GetListSaldoEmAbertoByIDParceiro()
        {
            var carteira = IDsCarteira();
            return carteira.Count == 0 ? new List<KPISaldoEntregaFutura>() : KPISaldoEntregaFuturaDAO.GetListSaldoEmAbertoByIDParceiro(carteira);
        }

        /// <summary>
        /// The open balance of one partner.
        /// </summary>
        public List<KPISaldoEntregaFutura> GetListSaldoEmAbertoByIDParceiro(long IDParceiro)
        {
            return KPISaldoEntregaFuturaDAO.GetListSaldoEmAbertoByIDParceiro(new List<long> { IDParceiro });
        }

        /// <summary>
        /// The future-delivery balance of the user's portfolio this month and the month before
        /// (zeros for an empty portfolio).
        /// </summary>
        public ContainerKPISaldoEntregaFuturaProdutores GetTotalSaldoPorCarteira()
        {
            var carteira = IDsCarteira();
            if (carteira.Count == 0)
                return new ContainerKPISaldoEntregaFuturaProdutores();
            return KPISaldoEntregaFuturaDAO.GetTotalSaldo(carteira) ?? new ContainerKPISaldoEntregaFuturaProdutores();
        }

        private List<long> IDsCarteira()
        {
            return (new ParceiroDAO(TransactionDB, Controller).GetParceiroCarteiraUsuario(Contexto.Instance.IDUsuario) ?? new List<Parceiro>())
                   .Select(p => p.IDParceiro).Distinct().ToList();
        }
    }
}
