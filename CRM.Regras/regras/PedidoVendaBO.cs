using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using System;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Sales-order pricing rules over the payment conditions (through CondicaoDePagamentoDAO).
    /// </summary>
    public class PedidoVendaBO
    {
        private readonly CondicaoDePagamentoDAO CondicaoDePagamentoDAO;

        public PedidoVendaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            CondicaoDePagamentoDAO = new CondicaoDePagamentoDAO(TransactionDB, Controller);
        }

        /// <summary>
        /// The list price rounded to CasasDecimais, adjusted by the months (days / 30, fraction
        /// kept) between the due date and the condition's first term: paying later adds the
        /// condition's postponement rate, paying earlier takes its early-payment rate, both per
        /// month, simple or (CalculoComposto) compound. Example: 45 days early at 2% a month on
        /// 100 gives 97 (simple). Without a condition, a first-term date or a due date the
        /// rounded price is returned.
        /// </summary>
        public decimal CalculaValorUnitario(ContainerPedidoVendaParametroCalculoValorUnitario Parametros, bool CalculoComposto)
        {
            decimal valorProduto = Math.Round(Parametros.ValorUnitario, Parametros.CasasDecimais);
            var condicao = CondicaoDePagamentoDAO.GetCondicaoDePagamento(Parametros.IDCondicaoDePagamento);
            if (condicao == null || Parametros.DataVencimento == null)
                return valorProduto;
            var prazoInicial = CondicaoDePagamentoDAO.GetPrazoCondicaoDePagamento(Parametros.IDCondicaoDePagamento);
            if (prazoInicial?.DataVencimento == null)
                return valorProduto;

            int dias = (Parametros.DataVencimento.Value.Date - prazoInicial.DataVencimento.Value.Date).Days;
            if (dias == 0)
                return valorProduto;

            decimal taxa = (dias > 0 ? condicao.Acrescimodepostergacao : condicao.Descontodeantecipacao).GetValueOrDefault() / 100;
            if (taxa == 0)
                return valorProduto;

            decimal meses = (decimal)Math.Abs(dias) / 30;
            decimal fator = CalculoComposto
                ? (decimal)(Math.Pow((double)(1 + taxa), (double)meses) - 1)
                : meses * taxa;
            decimal ajuste = Math.Round(valorProduto * fator, Parametros.CasasDecimais);
            return dias > 0 ? valorProduto + ajuste : valorProduto - ajuste;
        }
    }
}
