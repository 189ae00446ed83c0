using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Regras.exception;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Builds and recalculates an order's instalments (PVPedidoParcela) over its total.
    /// </summary>
    public class BuscaParcelaBO
    {
        private const int CasasDecimais = 2;

        private readonly PVCondicaoPagamentoParcelaDAO PVCondicaoPagamentoParcelaDAO;

        public BuscaParcelaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            PVCondicaoPagamentoParcelaDAO = new PVCondicaoPagamentoParcelaDAO(TransactionDB, Controller);
        }

        /// <summary>
        /// The instalments for the order's total. By payment condition: one instalment for each of
        /// the condition's instalments, due on its fixed date (UtilizaVencimentoFixo) or
        /// DiasVencimento days after the base date, the total split evenly. When recalculation is
        /// allowed and the order already holds instalments that the user did not ask to generate
        /// again, and always for the flow plan, the order's own instalments are kept and their
        /// values redistributed over the total.
        /// </summary>
        public async Task<List<PVPedidoParcela>> BuscaParcelasAsync(ContainerBuscaParcelaParam Param)
        {
            bool TemParcelas = Param.Parcelas != null && Param.Parcelas.Count > 0;
            if (Param.TipoBusca == ContainerBuscaParcelaTipoBusca.BuscaPlanoEscoamento
                || (Param.PermiteRecalcular && TemParcelas && !Param.SolicitouGeracaoParcelas))
                return RecalculaValorParcelas(Param.ValorTotal, Param.Parcelas ?? new List<PVPedidoParcela>(), Param.PermiteRecalcular);

            long IDCondicao = Param.IDPVCondicaoPagamento != 0 ? Param.IDPVCondicaoPagamento : (Param.PVCondicaoPagamentoEntidade?.IDPVCondicaoPagamento ?? 0);
            var ParcelasCondicao = (await PVCondicaoPagamentoParcelaDAO.GetPVCondicaoPagamentoParcelaAsync(IDCondicao))
                ?.OrderBy(p => p.DiasVencimento).ThenBy(p => p.DataVencimento).ToList();
            if (ParcelasCondicao == null || ParcelasCondicao.Count == 0)
                throw new RegraNegocioException("A condição de pagamento não possui parcelas cadastradas.");

            bool VencimentoFixo = Param.PVCondicaoPagamentoEntidade?.UtilizaVencimentoFixo ?? false;
            var Parcelas = ParcelasCondicao.Select((p, i) => new PVPedidoParcela
            {
                Numero = i + 1,
                Vencimento = VencimentoFixo ? p.DataVencimento : Param.DataBase.Date.AddDays(p.DiasVencimento),
                TaxaDeJuros = Param.PVCondicaoPagamentoEntidade?.TaxaDeJuros,
                RecalculaParcela = true
            }).ToList();
            return Distribui(Param.ValorTotal, Parcelas);
        }

        /// <summary>
        /// Redistributes ValorTotal over the instalments, each keeping its share of the current
        /// values (evenly when they hold no value), rounded to cents with the difference on the
        /// last one. With SomenteRecalculaveis, instalments not marked RecalculaParcela keep
        /// their value and only the rest of the total is spread over the marked ones.
        /// </summary>
        public List<PVPedidoParcela> RecalculaValorParcelas(decimal ValorTotal, List<PVPedidoParcela> Parcelas, bool SomenteRecalculaveis)
        {
            if (Parcelas == null || Parcelas.Count == 0)
                return Parcelas ?? new List<PVPedidoParcela>();

            var Recalcular = SomenteRecalculaveis ? Parcelas.Where(p => p.RecalculaParcela).ToList() : Parcelas.ToList();
            if (Recalcular.Count == 0)
                return Parcelas;
            decimal Fixo = Parcelas.Except(Recalcular).Sum(p => p.Valor);
            Distribui(ValorTotal - Fixo, Recalcular);
            return Parcelas;
        }

        private static List<PVPedidoParcela> Distribui(decimal Valor, List<PVPedidoParcela> Parcelas)
        {
            decimal Base = Parcelas.Sum(p => p.Valor);
            decimal Distribuido = 0m;
            for (int i = 0; i < Parcelas.Count; i++)
            {
                if (i == Parcelas.Count - 1)
                {
                    Parcelas[i].Valor = Valor - Distribuido;
                    break;
                }
                decimal Parte = Base > 0 ? Valor * Parcelas[i].Valor / Base : Valor / Parcelas.Count;
                Parcelas[i].Valor = Math.Round(Parte, CasasDecimais, MidpointRounding.AwayFromZero);
                Distribuido += Parcelas[i].Valor;
            }
            return Parcelas;
        }
    }
}
