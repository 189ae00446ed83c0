/*
 * Builds installment forecasts for the order held in PVPedidoController.pvPedido by asking
 * BuscaParcelaBO for installments, either from the escoamento plan seeded with the order's
 * existing Parcelas or from its payment condition. Both methods choose the total the same way and
 * copy each result into a new PVPedidoParcela holding only Numero, Vencimento and Valor. The
 * escoamento path also falls back to one installment due on DataVencimento, or else
 * DataBaseCondicao, when no installments come back.
 */
using Android.OS;
using Android.Views;
using com.pelnedex.crm.fragments;
using System;
using System.Linq;
using System.Threading.Tasks;
using CRM.Regras.regras;
using com.pelnedex.crm.activities.pvpedido;
using CRM.Entidades.enums;
using CRM.Entidades.entidades;
using Android.Widget;
using System.Collections.Generic;
using Android.App;
using CRM.Entidades.container;
using com.pelnedex.crm.utils.componentes;

namespace com.pelnedex.crm.fragments.pvpedido
{

    public partial class PVPedidoFechamentoFragment : CRMFragment
    {

        /// <summary>
        /// Returns one of three results: a single synthetic installment when the order has no
        /// Parcelas but has a date, the order's own empty Parcelas list when it has neither, or the
        /// service result sorted by Numero.
        /// </summary>
        public async Task<List<PVPedidoParcela>> CalculaPrevisaoParcelaLogisticaEValorUsado(double numeroDiasCarencia)
        {

            // If DataVencimento is null but DataBaseCondicao is set, the single installment falls
            // due on DataBaseCondicao; DataVencimento wins when both are set.
            if (PVPedidoController.pvPedido.Parcelas.Count == 0 && (PVPedidoController.pvPedido.DataVencimento != null || PVPedidoController.pvPedido.DataBaseCondicao != null)) // Cria parcela unica caso nao carregue parcelas de Escoamento
            {

                // Valor here follows only the freight rule and skips the machinery override
                // applied to valorTotal below, so a machinery order with general freight gets the
                // freight-inclusive total in this case.
                List<PVPedidoParcela> parcelaUnica = new List<PVPedidoParcela>() { new PVPedidoParcela() {
                    Numero = 1,
                    Vencimento = PVPedidoController.pvPedido.DataVencimento == null ? PVPedidoController.pvPedido.DataBaseCondicao.Value : PVPedidoController.pvPedido.DataVencimento.Value,
                    Valor = PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.UtilizaFreteTipo == PVUtilizaFreteTipo.UtilizaFreteGeral ? PVPedidoController.pvPedido.ValorTotalComFrete ?? PVPedidoController.pvPedido.ValorTotalLiquido : PVPedidoController.pvPedido.ValorTotalLiquido,
                    IDPVPedido = PVPedidoController.pvPedido.IDPVPedido,
                    PVPedidoEntidade = PVPedidoController.pvPedido,
                    RecalculaParcela = true
                    }
                };

                return parcelaUnica;

            }

            // Reached only with no Parcelas and both dates null; the order's own list instance is
            // returned, not a copy.
            if (PVPedidoController.pvPedido.Parcelas.Count <= 0)
            {
                return PVPedidoController.pvPedido.Parcelas;
            }

            // Example: with UtilizaFreteGeral, ValorTotalComFrete 1100 and ValorTotalLiquido 1000
            // give 1100; a null ValorTotalComFrete falls back to 1000; any other freight type
            // gives 1000.
            decimal valorTotal = PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.UtilizaFreteTipo == PVUtilizaFreteTipo.UtilizaFreteGeral ? PVPedidoController.pvPedido.ValorTotalComFrete ?? PVPedidoController.pvPedido.ValorTotalLiquido : PVPedidoController.pvPedido.ValorTotalLiquido;
            // A negotiation type that both recalculates installments and is in the machinery
            // category forces the net total, even under general freight.
            if (PVPedidoController.pvPedido.PVTipoDeNegociacaoEntidade != null && PVPedidoController.pvPedido.PVTipoDeNegociacaoEntidade.RecalculaParcela && PVPedidoController.pvPedido.PVTipoDeNegociacaoEntidade.CategoriaMaquinarios)
            {
                valorTotal = PVPedidoController.pvPedido.ValorTotalLiquido;
            }

            // PermiteRecalcular is true only when the negotiation type is present and both flags
            // are set. The projection drops IDPVPedido, the order link and RecalculaParcela, so
            // callers must set those if they need them.
            List<PVPedidoParcela> retorno = (await new BuscaParcelaBO().BuscaParcelasAsync(new ContainerBuscaParcelaParam()
            {
                DataBase = PVPedidoController.pvPedido.DataMovimento,
                TipoBusca = ContainerBuscaParcelaTipoBusca.BuscaPlanoEscoamento,
                ValorTotal = valorTotal,
                PermiteRecalcular = PVPedidoController.pvPedido.PVTipoDeNegociacaoEntidade == null ? false : PVPedidoController.pvPedido.PVTipoDeNegociacaoEntidade.CategoriaMaquinarios && PVPedidoController.pvPedido.PVTipoDeNegociacaoEntidade.RecalculaParcela ? true : false,
                SolicitouGeracaoParcelas = false,
                Parcelas = PVPedidoController.pvPedido.Parcelas,
                SafraEntidade = PVPedidoController.pvPedido.SafraEntidade,
                PVCondicaoPagamentoEntidade = PVPedidoController.pvPedido.PVCondicaoPagamentoEntidade
            })).Select(p => new PVPedidoParcela()
            {
                Numero = p.Numero,
                Vencimento = p.Vencimento,
                Valor = p.Valor
            }).ToList();

            // Sorting by Numero gives a stable order to whatever the service returns.
            List<PVPedidoParcela> parcelasRetorno = retorno.OrderBy(z => z.Numero).ToList();
            // Same single-installment fallback as above, used when the plan yields nothing; with
            // neither date set, an empty list is returned.
            if (parcelasRetorno.Count == 0 && (PVPedidoController.pvPedido.DataVencimento != null || PVPedidoController.pvPedido.DataBaseCondicao != null)) // Cria parcela unica caso nao consiga efetuar calculo de parcelas baseado em data de vencimento
            {

                parcelasRetorno.Add(new PVPedidoParcela()
                {
                    Numero = 1,
                    Vencimento = PVPedidoController.pvPedido.DataVencimento == null ? PVPedidoController.pvPedido.DataBaseCondicao.Value : PVPedidoController.pvPedido.DataVencimento.Value,
                    Valor = PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.UtilizaFreteTipo == PVUtilizaFreteTipo.UtilizaFreteGeral ? PVPedidoController.pvPedido.ValorTotalComFrete ?? PVPedidoController.pvPedido.ValorTotalLiquido : PVPedidoController.pvPedido.ValorTotalLiquido,
                    IDPVPedido = PVPedidoController.pvPedido.IDPVPedido,
                    PVPedidoEntidade = PVPedidoController.pvPedido,
                    RecalculaParcela = true
                });

            }

            return parcelasRetorno;
        }

        /// <summary>
        /// Looks installments up by the order's payment condition instead of the escoamento plan.
        /// IDPVCondicaoPagamento must be set, since .Value on a null Nullable throws
        /// InvalidOperationException. No fallback installment is added.
        /// </summary>
        public async Task<List<PVPedidoParcela>> CalculaPrevisaoPVPedidoParcelaLogistica(double numeroDiasCarencia)
        {

            // Same total selection as the escoamento path: freight-inclusive under general
            // freight, net otherwise, and net for recalculating machinery types.
            decimal valorTotal = PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.UtilizaFreteTipo == PVUtilizaFreteTipo.UtilizaFreteGeral ? PVPedidoController.pvPedido.ValorTotalComFrete ?? PVPedidoController.pvPedido.ValorTotalLiquido : PVPedidoController.pvPedido.ValorTotalLiquido;
            if (PVPedidoController.pvPedido.PVTipoDeNegociacaoEntidade != null && PVPedidoController.pvPedido.PVTipoDeNegociacaoEntidade.RecalculaParcela && PVPedidoController.pvPedido.PVTipoDeNegociacaoEntidade.CategoriaMaquinarios)
            {
                valorTotal = PVPedidoController.pvPedido.ValorTotalLiquido;
            }

            List<PVPedidoParcela> retorno = (await new BuscaParcelaBO().BuscaParcelasAsync(new ContainerBuscaParcelaParam()
            {
                DataBase = PVPedidoController.pvPedido.DataMovimento,
                IDPVCondicaoPagamento = PVPedidoController.pvPedido.IDPVCondicaoPagamento.Value,
                TipoBusca = ContainerBuscaParcelaTipoBusca.BuscaPorCondicaoDePagamento,
                ValorTotal = valorTotal,
                PermiteRecalcular = PVPedidoController.pvPedido.PVTipoDeNegociacaoEntidade == null ? false : PVPedidoController.pvPedido.PVTipoDeNegociacaoEntidade.CategoriaMaquinarios && PVPedidoController.pvPedido.PVTipoDeNegociacaoEntidade.RecalculaParcela ? true : false,
                SolicitouGeracaoParcelas = false,
                Parcelas = PVPedidoController.pvPedido.Parcelas,
                SafraEntidade = PVPedidoController.pvPedido.SafraEntidade,
                PVCondicaoPagamentoEntidade = PVPedidoController.pvPedido.PVCondicaoPagamentoEntidade
            })).Select(p => new PVPedidoParcela()
            {
                Numero = p.Numero,
                Vencimento = p.Vencimento,
                Valor = p.Valor
            }).ToList();

            // Returned in the order the service gives, without sorting by Numero; may be empty.
            return retorno;
        }
    }
}
