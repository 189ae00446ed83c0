using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using System.Linq;

namespace CRM.Regras.regras
{
    /// <summary>
    /// The simplified financial summary of a partner, from its RESUMOFINANCEIRO row.
    /// </summary>
    public class ResumoFinanceiroSimplificadoBO
    {
        private readonly ResumoFinanceiroDAO ResumoFinanceiroDAO;

        public ResumoFinanceiroSimplificadoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ResumoFinanceiroDAO = new ResumoFinanceiroDAO(TransactionDB, Controller);
        }

        /// <summary>
        /// Number of purchases, first and last purchase dates, the average of the purchase values
        /// on record (first, last but two, last but one, last), the amount still available for
        /// sale as the credit limit, and the receivables to fall due and overdue. Null when the
        /// partner has no summary.
        /// </summary>
        public ContainerResumoFianceiroSimplificado GetResumoFianceiroSimplificado(long IDParceiro)
        {
            var resumo = ResumoFinanceiroDAO.GetResumoFinanceiroPorIDParceiro(IDParceiro);
            if (resumo == null)
                return null;
            var compras = new[] { resumo.ValorPrimeiraCompra, resumo.Valorantepenultimacompra, resumo.ValorPenultimaCompra, resumo.Valorultimacompra }
                .Where(v => v.HasValue).Select(v => v.Value).ToList();
            return new ContainerResumoFianceiroSimplificado
            {
                QuantidadeCompras = resumo.Numerodecompras,
                PrimeiraCompraFormat = resumo.Dataprimeiracompra?.ToString("dd/MM/yyyy"),
                UltimaCompraFormat = resumo.Dataultimacompra?.ToString("dd/MM/yyyy"),
                ValorMedioCompras = compras.Count > 0 ? compras.Average() : 0M,
                LimiteCredito = resumo.ValorDisponivelVenda ?? 0M,
                ValorTotalAVencer = resumo.SaldoDeTitulosAReceber ?? 0M,
                ValorTotalVencido = resumo.SaldoDeTitulosVencidos ?? 0M
            };
        }
    }
}
