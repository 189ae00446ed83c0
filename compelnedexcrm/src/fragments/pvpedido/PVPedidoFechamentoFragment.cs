using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.pvpedido;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM;
using CRM.DAO;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Timers;

namespace com.pelnedex.crm.fragments.pvpedido
{
    public partial class PVPedidoFechamentoFragment : CRMFragment
    {
        /// <summary>
        /// Runs when the discount-amount field has changed and turns the amount into a percent,
        /// then spreads that percent over the items. If the percent field's focus handler has set
        /// EntrouCampoPercentualDesconto, one pass is skipped and the flag is cleared at the end.
        /// Requires pvPedido and its Itens to be non-null.
        /// </summary>
        private void CalculoPercentualDesconto()
        {
            int PercentualMaximo = 100;

            if (!EntrouCampoPercentualDesconto)
            {

                List<PVPedidoItem> Itens = PVPedidoController.pvPedido?.Itens;
                PVPedidoController.pvPedido.ReprocessaItens = true;

                decimal? valorDesconto;
                decimal? resultadoPercentual;
                decimal? resultadoSomaPercentual;
                string resultadoPercentualStr;



                decimal? valorTotal = ValorTotalPedido;
                // An empty or unparsable amount counts as zero discount. An amount above the order
                // total is capped at the total, so the percent can never pass 100.
                valorDesconto = ovTXT_ValorDeDesconto.Text.ToDecimal() ?? 0;

                if (valorDesconto > valorTotal)
                {
                    valorDesconto = valorTotal;
                    this.ovTXT_ValorDeDesconto.Text = ValorTotalPedido.ToString();
                }

                // A zero total gives 0 percent instead of dividing by zero. Example: total 1000
                // and discount 150 give 0.15, then 15, shown as "15,000" with three decimals.
                resultadoSomaPercentual = valorTotal == 0 ? 0 : valorDesconto / valorTotal;
                resultadoPercentual = resultadoSomaPercentual * PercentualMaximo;

                if (resultadoPercentual > PercentualMaximo)
                {
                    resultadoPercentual = PercentualMaximo;
                    this.ovTXT_PercentualDeDesconto.Text = PercentualMaximo.ToString();
                }

               
                resultadoPercentualStr = resultadoPercentual?.ToString("N3");

                if (ValorTotalPedido == 0)
                {
                    this.ovTXT_PercentualDeDesconto.Text = "0,00";
                }
                else
                {
                    this.ovTXT_PercentualDeDesconto.Text = resultadoPercentualStr;
                }


                // Each item gets the same percent. Its stored discount is per unit. Example: an
                // item totalling 400 with quantity 4 at 15 percent gets 60 in all, stored as 15.
                foreach (var item in Itens)
                {
                    decimal vlrtotalitem = item.ValorTotal;

                    decimal? resultadoDesconoto = (vlrtotalitem * resultadoPercentual) / PercentualMaximo;

                    if (resultadoDesconoto > item.ValorTotal)
                    {
                        resultadoDesconoto = ValorTotalPedido;
                        this.ovTXT_ValorDeDesconto.Text = ValorTotalPedido.ToString();
                    }

                    item.DescontoComercialPercentual = resultadoPercentual;
                    item.DescontoComercialValor = resultadoDesconoto / item.Quantidade;
                }

                 

                // The net and gross totals both become the order total minus the typed amount, not
                // the sum of the item discounts. Rounding in the per-item split does not change
                // them.
                var resultado = ValorTotalPedido - valorDesconto;

                this.ovTXT_ValorTotal.Text = this.ovTXT_ValorTotalLiquido.Text = resultado?.ToString("N2");
                PVPedidoController.pvPedido.PercentualDeDesconto = resultadoPercentual;
                PVPedidoController.pvPedido.ValorTotal = resultado.Value;
                PVPedidoController.pvPedido.ValorTotalLiquido = resultado.Value;
            }

            EntrouCampoPercentualDesconto = false;
        }
        /// <summary>
        /// Runs when the percent field has changed and turns the percent into per-item amounts.
        /// Their sum becomes the order discount. The flag works like the one in
        /// CalculoPercentualDesconto. Passing recalculo as true forces the pass whatever the flag
        /// holds.
        /// </summary>
        private void CalculoValorDesconto(bool recalculo = false)
        {
            int PercentualMaximo = 100;
            if (!EntrouCampoValorDesconto || recalculo)
            {

                PVPedidoController.pvPedido.ReprocessaItens = true;
                List<PVPedidoItem> Itens = PVPedidoController.pvPedido?.Itens;

                decimal? resultado = 0;
                decimal? totalItens = 0;
                decimal? percentual;


                // An empty percent counts as zero. Anything above 100 is clamped, and the field is
                // rewritten so it matches.
                percentual = ovTXT_PercentualDeDesconto.Text.ToDecimal() ?? 0;
                if (percentual > PercentualMaximo)
                {
                    percentual = PercentualMaximo;
                    this.ovTXT_PercentualDeDesconto.Text = "100";
                }

                foreach (var item in Itens)
                {
                    var TotalItem = item.ValorTotal;

                    resultado = (TotalItem * percentual) / PercentualMaximo;

                    // The item discount is added before the cap check below, so the order discount
                    // is always the plain sum of percent times item total. Example: items of 300
                    // and 700 at 10 percent add up to 30 + 70 = 100, leaving 900.
                    totalItens = totalItens + resultado;
                    if (resultado > item.ValorTotal)
                    {
                        resultado = ValorTotalPedido;
                        this.ovTXT_ValorDeDesconto.Text = ValorTotalPedido.ToString();
                    }

                    item.DescontoComercialValor = resultado / item.Quantidade;
                    item.DescontoComercialPercentual = percentual;


                }

                var valorNaMoedaExportacao = ValorTotalPedido;
                var resultadoFinal = valorNaMoedaExportacao - totalItens;

                this.ovTXT_ValorTotal.Text = this.ovTXT_ValorTotalLiquido.Text = resultadoFinal?.ToString("N2");

                // Writing the derived amount back keeps both fields consistent. The flag blocks
                // the reverse calculation on the next focus change.
                this.ovTXT_ValorDeDesconto.Text = totalItens?.ToString("N3");
                
                PVPedidoController.pvPedido.ValorDeDesconto = totalItens;
                PVPedidoController.pvPedido.ValorTotal = resultadoFinal.Value;
                PVPedidoController.pvPedido.ValorTotalLiquido = resultadoFinal.Value;
            }

            EntrouCampoValorDesconto = false;
        }
        private async void OvTXT_PercentualDeDesconto_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            // Setting the flag before the call makes the next CalculoPercentualDesconto pass skip
            // once. Without it, the amount just written would be converted back to a percent and
            // the rounding would drift.
            EntrouCampoPercentualDesconto = true;
            CalculoValorDesconto();
        }
        private async void OvTXT_ValorDeDesconto_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            EntrouCampoValorDesconto = true;
            CalculoPercentualDesconto();
        }
        private async void ovTXT_ValorBaseTonelada_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            // The text is captured on focus gain and compared on focus loss, so the freight is
            // only recalculated when the value actually changed. valorAtual is shared by all these
            // handlers, which works because only one field holds focus at a time.
            if (e.HasFocus)
            {
                valorAtual = ((EditText)sender).Text;
            }

            if (!valorAtual.Equals(((EditText)sender).Text) && !e.HasFocus)
            {
                // Unparsable text is stored as the default value rather than rejected.
                PVPedidoController.pvPedido.ValorBaseTonelada = ((EditText)sender).Text.ToDecimalOrDefault();
               
                await CalculaValorFreteAsync();
            }
        }
        private async void ovTXT_ValorDescargaTonelada_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
            {
                valorAtual = ((EditText)sender).Text;
            }

            if (!valorAtual.Equals(((EditText)sender).Text) && !e.HasFocus)
            {
                PVPedidoController.pvPedido.ValorDescargaTonelada = ((EditText)sender).Text.ToDecimalOrDefault();
                await CalculaValorFreteAsync();
            }
        }
        private async void ovTXT_ValorAdicionalEntregaTonelada_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
            {
                valorAtual = ((EditText)sender).Text;
            }

            if (!valorAtual.Equals(((EditText)sender).Text) && !e.HasFocus)
            {
                PVPedidoController.pvPedido.ValorAdicionalEntregaTonelada = ((EditText)sender).Text.ToDecimalOrDefault();
               
                await CalculaValorFreteAsync();
            }
        }
        private void OvBTN_Anexo_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(Activity, typeof(global::com.pelnedex.crm.com.pelnedex.crm.activities.pvpedido.ConsultaPVPedidoAnexoActivity));
            StartActivityForResult(intent, 0);
        }
        private void OvTXT_CargaPaletizada_Click(object sender, EventArgs e)
        {
            var simNaos = Enum.GetValues(typeof(PVPedidoCargaPaletizadaEnum)).Cast<PVPedidoCargaPaletizadaEnum>().ToList();
            
            activity.abreSeletorPopup(GetString(Resource.String.pvpedidofechamento_txtCargaPaletizada),
                simNaos.Select(s => s.GetEnumDescription()).ToList(),
                (View)sender,
                (sen, arg) =>
                {

                    // The picker id is parsed back into the enum, so the picker ids must match the
                    // enum values listed above.
                    switch ((PVPedidoCargaPaletizadaEnum)Enum.Parse(typeof(PVPedidoCargaPaletizadaEnum), arg.Id.ToString()))
                    {


                        case PVPedidoCargaPaletizadaEnum.Nao:
                            // The yes/no choice is stored as a bool through a second enum, not as
                            // the picker enum itself.
                            PVPedidoController.pvPedido.CargaPaletizada = (bool)PVPedidoCargaPaletizadaEnumBoolean.Nao;
                            break;
                        case PVPedidoCargaPaletizadaEnum.Sim:
                            PVPedidoController.pvPedido.CargaPaletizada = (bool)PVPedidoCargaPaletizadaEnumBoolean.Sim;
                            break;
                        
                    }
                },
                () => DBNull.Value);
        }

        #region Frete

        /// <summary>
        /// The total weight is the unit weight times the quantity, summed over all items. The
        /// vehicle list is filtered by that weight. It throws if an item has no ProdutoEntidade.
        /// </summary>
        private async Task<List<TipoVeiculo>> ListarTipoVeiculo(string busca = "")
        {
            var PesoTotal = PVPedidoController.pvPedido.Itens.Sum(x => x.ProdutoEntidade.Peso * x.Quantidade);

            decimal? DistanciaKm = null;
            // The distance only applies to the Paraguay and international land freight types. For
            // any other type it stays null, so the distance does not filter the list. An empty
            // distance field counts as 0 km.
            if (((TabelaPrecoTipoFrete?)tabelaPrecoFrete?.TipoFrete == TabelaPrecoTipoFrete.TERRESTRE_PARAGUAI) || ((TabelaPrecoTipoFrete?)tabelaPrecoFrete?.TipoFrete == TabelaPrecoTipoFrete.TERRESTRE_INTERNACIONAL))
            {
                DistanciaKm = string.IsNullOrEmpty(ovTXT_DistanciaKM.Text) ? 0 : ovTXT_DistanciaKM.Text.ToDecimal();
            }

            var DBO = new TipoVeiculoBO();
            return await DBO.GetListAtivoDoGrupoEmpresarialPorPesoAsync(busca, PesoTotal, DistanciaKm, (TabelaPrecoTipoFrete?)tabelaPrecoFrete?.TipoFrete, tabelaPrecoFrete?.IDTabelaPrecoFrete);
        }
        private async void OvTXT_TipoVeiculo_Click(object sender, EventArgs e)
        {
            var listTipoVeiculo = await DroidUtils.EditText(sender: sender, onlyOffLine: true, getDataSetOffLine: () => ListarTipoVeiculo(""));
            await activity.abreSeletorPopupLimitadoAsync(GetString(Resource.String.pvpedidofechamento_txtTipoVeiculo),
                listTipoVeiculo, (View)sender, async (s1, e1) =>
                {
                    tipoVeiculo = e1.Parent.GetItemAtPosition(e1.Position).Cast<TipoVeiculo>();
                    ((EditText)sender).Text = tipoVeiculo.DescricaoComCapacidade;
                    await CalculaValorFreteAsync();
                }, onSearchChanged: async (nome) =>
                {
                    try
                    {
                        listTipoVeiculo = await DroidUtils.EditText(sender: sender, onlyOffLine: true, getDataSetOffLine: () => ListarTipoVeiculo(nome));
                    }
                    catch (Exception ex)
                    {
                        DroidUtils.MostraMensagem(ex.Message);
                    }
                    return listTipoVeiculo;
                }, onDismiss: async (ev, ar) =>
                {
                    listTipoVeiculo = null;
                    await CalculaValorFreteAsync();
                });
        }
        private async void OvTXT_DistanciaKM_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
            {
                valorAtual = ((EditText)sender).Text;
            }

            // The distance is read from the field by ListarTipoVeiculo and by the freight
            // calculation, so it is not copied into the order here.
            if (!valorAtual.Equals(((EditText)sender).Text) && !e.HasFocus)
            {
                await CalculaValorFreteAsync();
            }
        }


        #endregion
        private void OvTXT_ValorDescontoBonus_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
            {
                valorAtual = ((EditText)sender).Text;
            }

            if (!valorAtual.Equals(((EditText)sender).Text) && !e.HasFocus)
            {
                var valor = GetRecalcularValorTotalLiquido(true);
                this.ovTXT_ValorTotalLiquido.Text = valor.ToNumero(2);
                // The converted total is the net total times the exchange rate. With no exchange
                // table the rate is 1, so it equals the net total.
                this.ovTXT_ValorTotalLiquidoCambio.Text = ((valor) * (PVPedidoController.pvPedido.TabelaDeCambioItemEntidade?.Cotacao ?? 1)).ToNumero(2);
                ValidaTipoNegociacaoMaquinario(valor);
            }
        }
        private async void OvTXT_ValorRecursoProprio_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
            {
                valorAtual = ((EditText)sender).Text;
            }

            if (!valorAtual.Equals(((EditText)sender).Text) && !e.HasFocus)
            {
                var valor = GetRecalcularValorTotalLiquido(true);
                this.ovTXT_ValorTotalLiquido.Text = valor.ToNumero(2);
                this.ovTXT_ValorTotalLiquidoCambio.Text = ((valor) * (PVPedidoController.pvPedido.TabelaDeCambioItemEntidade?.Cotacao ?? 1)).ToNumero(2);
                ValidaTipoNegociacaoMaquinario(valor);
                PVPedidoController.pvPedido.ValorTotalLiquido = valor;
                // Installments come from the payment condition only when a condition is set and it
                // is neither "days fixed from issue date" nor a fixed-installment condition.
                // Otherwise a single installment is built.
                await BuscarECarregarParcelas(true, (PVPedidoController.pvPedido.IDPVCondicaoPagamento.HasValue && !((PVPedidoController.pvPedido.PVCondicaoPagamentoEntidade.DataBaseModalidadeEnum == ModalidadeDataBase.CONDICAO_DIAS && PVPedidoController.pvPedido.PVCondicaoPagamentoEntidade.TipoCalculoDiasEnum == TipoCalculoDias.DATA_EMISSAO_DIAS_FIXADOS)
                 || PVPedidoController.pvPedido.PVCondicaoPagamentoEntidade.DataBaseModalidadeEnum == ModalidadeDataBase.PARCELA_FIXA) ));
            }
        }
        private async void OvTXT_ValorSinal_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
            {
                valorAtual = ((EditText)sender).Text;
            }

            if (!valorAtual.Equals(((EditText)sender).Text) && !e.HasFocus)
            {

                var valor = GetRecalcularValorTotalLiquido(true);
                this.ovTXT_ValorTotalLiquido.Text = valor.ToNumero(2);
                this.ovTXT_ValorTotalLiquidoCambio.Text = ((valor) * (PVPedidoController.pvPedido.TabelaDeCambioItemEntidade?.Cotacao ?? 1)).ToNumero(2);
                ValidaTipoNegociacaoMaquinario(valor);
                PVPedidoController.pvPedido.ValorTotalLiquido = valor;
                await BuscarECarregarParcelas(true, (PVPedidoController.pvPedido.IDPVCondicaoPagamento.HasValue && !((PVPedidoController.pvPedido.PVCondicaoPagamentoEntidade.DataBaseModalidadeEnum == ModalidadeDataBase.CONDICAO_DIAS && PVPedidoController.pvPedido.PVCondicaoPagamentoEntidade.TipoCalculoDiasEnum == TipoCalculoDias.DATA_EMISSAO_DIAS_FIXADOS)
                || PVPedidoController.pvPedido.PVCondicaoPagamentoEntidade.DataBaseModalidadeEnum == ModalidadeDataBase.PARCELA_FIXA) ));
            }
        }

        /// <summary>
        /// Replaces the order's installment list. The grace days default to 0 when not given.
        /// </summary>
        public async Task BuscarECarregarParcelas(bool Overwrite, bool PorCondicao = false, double? numeroDiasCarencia = null)
        {
            if (PVPedidoController.pvPedido.IDPVCondicaoPagamento != null && PorCondicao)
            {
                PVPedidoController.pvPedido.PVPedidoParcelaEntidadeLista = await BuscarParcelasPorCondicao(numeroDiasCarencia ?? 0);
            }
            else
            {
                // The flag is always false, so this path always builds the single installment from
                // BuscarECarregarParcelasSemTabela.
                bool buscaAPiTabela = false;
                if (buscaAPiTabela)
                {
                    PVPedidoController.pvPedido.PVPedidoParcelaEntidadeLista = await BuscarECarregarParcelasComTabela(numeroDiasCarencia ?? 0);
                }
                else
                {
                    PVPedidoController.pvPedido.PVPedidoParcelaEntidadeLista = await BuscarECarregarParcelasSemTabela(numeroDiasCarencia ?? 0);
                }
            }
        }

        // The installment lookups stand twice; the copies in PVPedidoFechamentoFragment.SalvarEParcelas.cs (through
        // BuscaCondicaoPagamentoBO, with the progress dialog) are built.
#if PVPEDIDOFECHAMENTO_PARCELAS_OUTRA_VERSAO
        private async Task<List<PVPedidoParcela>> BuscarParcelasPorCondicao(double numeroDiasCarencia)
        {
            var DBO = new PVPedidoParcelaBO();

            // The installments are based on the total with freight when it is present, and on the
            // net total otherwise.
            List<CRM.Entidades.entidades.PVPedidoParcela> result = await DBO.GetListByPVPedidoParcelaPorCondicaoAsync(PVPedidoController.pvPedido.IDPVCondicaoPagamento.Value,
            PVPedidoController.pvPedido.DataBaseCondicao, PVPedidoController.pvPedido.DataVencimento, PVPedidoController.pvPedido.ValorTotalComFrete ?? PVPedidoController.pvPedido.ValorTotalLiquido);
            return result;
        }

        private async Task<List<PVPedidoParcela>> BuscarECarregarParcelasComTabela(double numeroDiasCarencia)
        {

            var listaPvPedidoParcela = new List<PVPedidoParcela>();

            listaPvPedidoParcela.Add(new PVPedidoParcela()
            {
                Numero = 1,
                Vencimento = PVPedidoController.pvPedido.DataVencimento != null
                    ? PVPedidoController.pvPedido.DataVencimento.Value.AddDays(numeroDiasCarencia)
                    : PVPedidoController.pvPedido.DataBaseCondicao.Value.AddDays(numeroDiasCarencia),
                Valor = PVPedidoController.pvPedido.ValorTotalComFrete ??
                        PVPedidoController.pvPedido.ValorTotalLiquido,
                IDPVPedido = PVPedidoController.pvPedido.IDPVPedido,
                PVPedidoEntidade = PVPedidoController.pvPedido,
                RecalculaParcela = true,
            });

            return listaPvPedidoParcela;
        }

        /// <summary>
        /// Builds one installment for the whole amount. It falls due on DataVencimento plus the
        /// grace days, or on DataBaseCondicao plus the grace days when there is no due date. One of
        /// the two dates must be set, or .Value throws.
        /// </summary>
        private async Task<List<PVPedidoParcela>> BuscarECarregarParcelasSemTabela(double numeroDiasCarencia)
        {
            var result = new List<PVPedidoParcela>();

            result.Add(new PVPedidoParcela()
            {
                Numero = 1,
                Vencimento = PVPedidoController.pvPedido.DataVencimento != null
                    ? PVPedidoController.pvPedido.DataVencimento.Value.AddDays(numeroDiasCarencia)
                    : PVPedidoController.pvPedido.DataBaseCondicao.Value.AddDays(numeroDiasCarencia),
                Valor = PVPedidoController.pvPedido.ValorTotalComFrete ??
                        PVPedidoController.pvPedido.ValorTotalLiquido,
                IDPVPedido = PVPedidoController.pvPedido.IDPVPedido,
                PVPedidoEntidade = PVPedidoController.pvPedido,
                RecalculaParcela = true,
            });

            return result;

        }
#endif




    }
}
