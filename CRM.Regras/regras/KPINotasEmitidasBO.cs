using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using System;
using System.Linq;

namespace CRM.Regras.regras
{
    /// <summary>
    /// The invoiced-sales KPI (LOCALNOTAFISCAL through KPINotasEmitidasDAO) of the logged-in
    /// user.
    /// </summary>
    public class KPINotasEmitidasBO
    {
        private readonly KPINotasEmitidasDAO KPINotasEmitidasDAO;

        public KPINotasEmitidasBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            KPINotasEmitidasDAO = new KPINotasEmitidasDAO(TransactionDB, Controller);
        }

        /// <summary>
        /// The user's invoiced value of the current month (Item1), of the month before (Item2)
        /// and of two months before (Item3); zeros where nothing is read.
        /// </summary>
        public Tuple<decimal, decimal, decimal> GetValoresUltimosTresMesesByUsuario()
        {
            DateTime hoje = DateTime.Today;
            DateTime inicioMesAtual = new DateTime(hoje.Year, hoje.Month, 1);
            DateTime inicio = inicioMesAtual.AddMonths(-2);
            DateTime fim = inicioMesAtual.AddMonths(1).AddTicks(-1);
            long IDUsuario = Contexto.Instance.IDUsuario;

            var dados = (KPINotasEmitidasDAO.GetDados(inicio, fim).GetAwaiter().GetResult()
                         ?? new System.Collections.Generic.List<CRM.Entidades.container.ContainerKPINotasEmitidasConsulta>())
                        .Where(d => d.IDUSUARIO == IDUsuario && d.DATA != null)
                        .ToList();

            decimal DoMes(DateTime mes) => dados.Where(d => d.DATA.Value.Year == mes.Year && d.DATA.Value.Month == mes.Month).Sum(d => d.VALOR ?? 0);

            return Tuple.Create(DoMes(inicioMesAtual), DoMes(inicioMesAtual.AddMonths(-1)), DoMes(inicio));
        }
    }
}
