using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using System;
using System.Linq;

namespace CRM.Regras.regras
{
    /// <summary>
    /// The invoices-issued indicator of the dashboard: the user's invoiced value in the current
    /// month and in each of the two before it, from the daily totals of KPINOTASEMITIDAS.
    /// </summary>
    public class KPINotasEmitidasBO
    {
        private readonly KPINotasEmitidasDAO KPINotasEmitidasDAO;

        public KPINotasEmitidasBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            KPINotasEmitidasDAO = new KPINotasEmitidasDAO(TransactionDB, Controller);
        }

        /// <summary>(current month, previous month, two months before) of the user (the context's when none is given).</summary>
        public Tuple<decimal, decimal, decimal> GetValoresUltimosTresMesesByUsuario(long? IDUsuario = null)
        {
            var Registros = KPINotasEmitidasDAO.GetByUsuario(IDUsuario ?? Contexto.Instance.IDUsuario).Where(x => x.Data.HasValue).ToList();
            var MesAtual = new DateTime(Contexto.Instance.DataHoraAtual.Year, Contexto.Instance.DataHoraAtual.Month, 1);
            decimal DoMes(DateTime Inicio) => Registros.Where(x => x.Data.Value >= Inicio && x.Data.Value < Inicio.AddMonths(1)).Sum(x => x.Valor ?? 0);
            return Tuple.Create(DoMes(MesAtual), DoMes(MesAtual.AddMonths(-1)), DoMes(MesAtual.AddMonths(-2)));
        }
    }
}
