using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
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

        public KPISaldoEntregaFuturaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
        {
            KPISaldoEntregaFuturaDAO = new KPISaldoEntregaFuturaDAO(TransactionDB, Controller, LimitResultados);
        }

        public List<KPISaldoEntregaFutura> GetListSaldoEmAbertoByIDParceiro(List<long> IDsParceiro)
        {
            return KPISaldoEntregaFuturaDAO.GetListSaldoEmAbertoByIDParceiro(IDsParceiro);
        }
    }
}
