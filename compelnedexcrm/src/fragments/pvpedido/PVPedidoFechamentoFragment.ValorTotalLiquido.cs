/*
 * Computes the order closing screen's totals and chooses which freight price tables apply to the
 * current order, reading and writing the shared PVPedidoController.pvPedido. BuscaTabelaFrete
 * narrows the freight tables either by product freight type or to the tables common to every item.
 * It then narrows them by the items' price tables and by whether the partner is an associate. The
 * net-total methods start from the item totals, take off the bonus discount, add freight according
 * to the negotiation configurator, and deduct own funds, the down payment and, in one variant,
 * used machinery. The cheque, bank and guarantor buttons save a new order before opening their
 * screen, and otherwise only bind the form fields first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras;
using CRM.Regras.regras;

using com.pelnedex.crm.activities.pvpedido;
using com.pelnedex.crm.arquitetura.cm.geral;
using DCUtils = global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;

using Drarator.Commom;

using static Android.Views.View;
using static CRM.Entidades.container.ContainerAcompanhamentoDeSaldoDeCotas;

namespace com.pelnedex.crm.fragments.pvpedido
{
    public partial class PVPedidoFechamentoFragment : CRMFragment
    {

        /// <summary>
        /// Returns the freight price tables valid for the order in its currency. The product path
        /// reads Itens[0], so it needs at least one item.
        /// </summary>
        private async Task<List<TabelaPrecoFrete>> BuscaTabelaFrete()
        {
            var listTabelaPrecoFrete = new List<TabelaPrecoFrete>();

            // When the general configurator sets freight by product, one query by the first item's
            // product freight type stands for the whole order.
            if (configuradorGeral.UtilizarTipoFretePor == ConfiguradorGeralDePedidoTipoFreteEnum.Produto)
            {
                listTabelaPrecoFrete = await new TabelaPrecoFreteBO(null)
                .GetVigentesByTipoFreteAsync(PVPedidoController.pvPedido.Itens[0].ProdutoEntidade.TipoFrete, PVPedidoController.pvPedido.IDPVMoeda).ConfigureAwait(true);
            }
            else
            {
                // The progress dialog covers the per-item queries, which are awaited one at a
                // time. ConfigureAwait(true) resumes on the captured context, so Dismiss runs on
                // the same context as Show.
                var TPD = new TransparentProgressDialog(activity, Resource.Style.TransparentDialogTheme);
                TPD.Show();

                var TabelaPrecoFreteBO = new TabelaPrecoFreteBO(null);

                var ListasDeTabelasDePrecoDeTodosOsItens = new List<List<TabelaPrecoFrete>>();

                foreach (var item in PVPedidoController.pvPedido.Itens)
                {
                    ListasDeTabelasDePrecoDeTodosOsItens.Add(await TabelaPrecoFreteBO
                        .GetVigentesByProdutoOuClasseAsync(item.IDProduto, item.IDClasseDeProduto, PVPedidoController.pvPedido.IDPVMoeda).ConfigureAwait(true));
                }

                // Intersects the per-item lists by IDTabelaPrecoFrete, seeded with the first list;
                // the flag skips that first list in the loop. Example: lists {1,2,3}, {2,3} and
                // {3,4} leave {3}.
                listTabelaPrecoFrete = ListasDeTabelasDePrecoDeTodosOsItens.FirstOrDefault();
                var primeiraVez = false;

                foreach (var ListaTabelasFreteDoItem in ListasDeTabelasDePrecoDeTodosOsItens)
                {
                    if (!primeiraVez) { primeiraVez = true; continue; }

                    listTabelaPrecoFrete = listTabelaPrecoFrete.Where(x => ListaTabelasFreteDoItem.Any(y => x.IDTabelaPrecoFrete == y.IDTabelaPrecoFrete)).ToList();
                    // Once the list is empty, further intersection cannot add rows, so the loop
                    // stops early.
                    if (listTabelaPrecoFrete.Count == 0)
                    {
                        break;
                    }
                }

                TPD.Dismiss();
            }

            // Collects the price tables of items that are not deleted and have one; with no such
            // item the filter below is skipped and the list passes unchanged.
            long[] IDsDaTabelaPrecoDoPedido = PVPedidoController.pvPedido.Itens
                .Where(x => !x.Excluido && x.IDPVTabelaPreco != null)
                .Select(x => x.IDPVTabelaPreco.Value).ToArray();

            if (IDsDaTabelaPrecoDoPedido.Any())
            {
                listTabelaPrecoFrete = await new TabelaPrecoFreteBO(null)
                    .FiltrarByMultiplasTabelasPrecoAsync(listTabelaPrecoFrete, IDsDaTabelaPrecoDoPedido, PVPedidoController.pvPedido.IDPVMoeda, PVPedidoController.pvPedido.Itens[0].ProdutoEntidade.TipoFrete).ConfigureAwait(true);
            }

            // For a partner with an associate record, tables restricted to Nao are dropped;
            // otherwise tables restricted to Sim are dropped. Tables marked for both survive
            // either way.
            var parceiroassociado = await new ParceiroAssociadoBO(null).GetByParceiroAsync(PVPedidoController.pvPedido.IDParceiro).ConfigureAwait(true);

            listTabelaPrecoFrete = (parceiroassociado != null)
                ? listTabelaPrecoFrete.Where(x => x.SomenteClientesAssociados != SimNaoAmbosEnum.Nao).ToList()
                : listTabelaPrecoFrete.Where(x => x.SomenteClientesAssociados != SimNaoAmbosEnum.Sim).ToList();

            return listTabelaPrecoFrete;
        }


        /// <summary>
        /// Makes the per-ton row visible only when a table is selected and that table asks for it,
        /// then refreshes the value shown.
        /// </summary>
        private void ControlaCampoValorPorTonelada()
        {
            if (tabelaPrecoFrete == null) return;
            if (!tabelaPrecoFrete.ExibirValorPorTonelada) return;

            ovLL_ValorPorTonelada.Visibility = ViewStates.Visible;
            ovTXT_ValorPorTonelada.Visibility = ViewStates.Visible;

            CalculaValorPorTonelada();

        }


        /// <summary>
        /// An IDPVPedido of -1 sends the order through Salvar first, and the cheque screen opens
        /// only if the save succeeded. An order that already has an ID only needs its form fields
        /// bound without error. The button stays disabled with a progress label until the callback
        /// restores both, so taps during the save do nothing.
        /// </summary>
        private void OvBTN_DadosCheques_Click(Object sender, EventArgs e)
        {
            if (PVPedidoController.pvPedido.IDPVPedido == -1)
            {
                ovBTN_DadosCheques.Enabled = false;
                ovBTN_DadosCheques.Text = activity.GetString(Resource.String.GenericProgress);
                Salvar((salvou) =>
                {
                    if (salvou)
                    {
                        DroidUtils.AbreActivity(new Intent(Activity, typeof(ConsultaPVPedidoDadoChequeActivity)));
                    }

                    ovBTN_DadosCheques.Text = activity.GetString(Resource.String.GenericDadosCheque);
                    ovBTN_DadosCheques.Enabled = true;
                    return;
                }, false, false, false);
            }
            else if (AssociaValoresCampos(false))
            {
                DroidUtils.AbreActivity(new Intent(Activity, typeof(ConsultaPVPedidoDadoChequeActivity)));
            }
        }

        /// <summary>
        /// Same save-then-open flow as the cheque button, for the bank data screen.
        /// </summary>
        private void OvBTN_DadosBancarios_Click(Object sender, EventArgs e)
        {
            if (PVPedidoController.pvPedido.IDPVPedido == -1)
            {
                ovBTN_DadosBancarios.Enabled = false;
                ovBTN_DadosBancarios.Text = activity.GetString(Resource.String.GenericProgress);
                Salvar((salvou) =>
                {
                    if (salvou)
                    {
                        DroidUtils.AbreActivity(new Intent(Activity, typeof(ConsultaPVPedidoDadoBancarioActivity)));
                    }

                    ovBTN_DadosBancarios.Text = activity.GetString(Resource.String.GenericDadosBancarios);
                    ovBTN_DadosBancarios.Enabled = true;
                    return;
                }, false, false, false);
            }
            else if (AssociaValoresCampos(false))
            {
                DroidUtils.AbreActivity(new Intent(Activity, typeof(ConsultaPVPedidoDadoBancarioActivity)));
            }
        }

        /// <summary>
        /// Same save-then-open flow, for the guarantor screen.
        /// </summary>
        private void OvBTN_Avalistas_Click(Object sender, EventArgs e)
        {
            if (PVPedidoController.pvPedido.IDPVPedido == -1)
            {
                ovBTN_Avalistas.Enabled = false;
                ovBTN_Avalistas.Text = activity.GetString(Resource.String.GenericProgress);
                Salvar((salvou) =>
                {
                    if (salvou)
                    {
                        DroidUtils.AbreActivity(new Intent(Activity, typeof(ConsultaPVPedidoAvalistaActivity)));
                    }

                    ovBTN_Avalistas.Text = activity.GetString(Resource.String.GenericAvalistas);
                    ovBTN_Avalistas.Enabled = true;
                    return;
                }, false, false, false);
            }
            else if (AssociaValoresCampos(false))
            {
                DroidUtils.AbreActivity(new Intent(Activity, typeof(ConsultaPVPedidoAvalistaActivity)));
            }
        }

        /// <summary>
        /// No save happens here; once the fields bind, the trade screen opens for result with
        /// request code 0.
        /// </summary>
        private void OvBTN_NegociacaoTroca_Click(Object sender, EventArgs e)
        {
            if (AssociaValoresCampos(false))
            {
                var it = new Intent(activity, typeof(PVPedidoTrocaActivity));
                StartActivityForResult(it, 0);
            }
        }

        /// <summary>
        /// Unlike the three buttons above, this one saves on every tap whatever the ID, and passes
        /// true as Salvar's last flag. The installment screen receives mudouTipoDocumento as an
        /// extra.
        /// </summary>
        private void OvBTN_Vencimentos_Click(Object sender, EventArgs e)
        {
            ovBTN_Vencimentos.Enabled = false;
            ovBTN_Vencimentos.Text = activity.GetString(Resource.String.GenericProgress);
            Salvar((salvou) =>
            {
                if (salvou)
                {
                    var it = new Intent(Activity, typeof(ConsultaPVPedidoParcelaGerarActivity));
                    it.PutExtra("mudouTipoDocumento", mudouTipoDocumento);
                    StartActivityForResult(it, 0);
                }

                ovBTN_Vencimentos.Text = activity.GetString(Resource.String.GenericPlanoPagamento);
                ovBTN_Vencimentos.Enabled = true;
                return;
            }, false, false, true); 
        }

        /// <summary>
        /// Net payable total. Example: item totals 1000, bonus 100, product freight in Unidade mode
        /// with negotiated freight 50, and a requested down payment of 200 give 1000 - 100 + 50 -
        /// 200 = 750. Passing false for CalculaDesconto skips the bonus step.
        /// </summary>
        public decimal GetRecalcularValorTotalLiquido(bool CalculaDesconto = true, bool isTotal = false)
        {
            // A sum over nullable decimals ignores null entries and yields 0 when there are no
            // items.
            decimal? totalItens = PVPedidoController.pvPedido.Itens.Sum(x => x.ValorTotalLiquido);
            decimal? ValorTotalLiquido = totalItens.Value;

            // A nonzero resultado replaces the item sum as the base, but the bonus check below
            // still compares against the item sum.
            if (resultado != 0)
            {
                ValorTotalLiquido = resultado;
            }

            if (totalItens == null)
                return 0;

            if (CalculaDesconto)
            {
                var ValorDescontoBonus = ovTXT_ValorDescontoBonus.Text.ToDecimal().GetValueOrDefault();
                // A bonus larger than the items total is reported to the user and treated as 0
                // instead of being subtracted.
                if (totalItens.Value < ValorDescontoBonus)
                {
                    DCUtils.MostraMensagem(TZ.MSG_PVPEDIDO_VALORDESCBONUSMAIORQUETOTALPEDIDO());
                    ValorDescontoBonus = 0;
                }
                ValorTotalLiquido = ValorTotalLiquido - ValorDescontoBonus;
            }

            // Order-level freight is added only when the configurator uses product freight and the
            // order's modality is Unidade. The negotiated field wins, and the calculated field is
            // the fallback when the negotiated one yields no value.
            if (PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.UtilizaFreteTipo == PVUtilizaFreteTipo.Produto)
            {
                if (PVPedidoController.pvPedido.PVFreteModalidade == PVFreteModalidade.Unidade)
                {
                    ValorTotalLiquido = ValorTotalLiquido + (ovTXT_ValorFreteNegociado.Text.ToDecimal() ?? ovTXT_ValorFreteCalculado.Text.ToDecimal().GetValueOrDefault());
                }
            }
            else
            {
                // Item-level freight is added for items charged per Unidade: under PorUnidade the
                // unit freight is multiplied by quantity, otherwise it is added once. Example:
                // negotiated null, calculated 2.50 and Quantidade 4 add 10.00 under PorUnidade and
                // 2.50 otherwise.
                ValorTotalLiquido = ValorTotalLiquido + PVPedidoController.pvPedido.Itens
                        .Where(x => x.FreteModalidadeCobranca == PVFreteModalidade.Unidade).Sum(x =>
                        {

                            var itensValorNegociado = (PVPedidoController.pvPedido?.PVConfiguradorTipoNegociacaoEntidade?.ValorUnitarioFreteNegociado == PVValorUnitárioFreteNegociado.PorUnidade)
                            ? (x.FreteValorUnitarioNegociado ?? x.FreteValorUnitarioCalculado.GetValueOrDefault()) * x.Quantidade
                            : x.FreteValorUnitarioNegociado ?? x.FreteValorUnitarioCalculado.GetValueOrDefault();
                            return itensValorNegociado;

                        });
                       
            }


            // A field that yields no value counts as 0.
            decimal ValorRecursoProprio = ovTXT_ValorRecursoProprio.Text.ToDecimal().GetValueOrDefault();
            decimal ValorSinal = ovTXT_ValorSinal.Text.ToDecimal().GetValueOrDefault();

            // Each deduction applies only when the configurator asks for that field; otherwise
            // values typed in these fields do not affect the total.
            if (PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.SolicitarValorRecursoProprio == PVSolicitaValorRecursoProprio.Sim)
            {
                ValorTotalLiquido = ValorTotalLiquido - ValorRecursoProprio;
            }

            if (PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.SolicitarValorSinal == PVSolicitarValorSinal.Sim)
            {
                ValorTotalLiquido = ValorTotalLiquido - ValorSinal; 
            }

            // Used machinery is deducted at order level and again for the MaquinariosUsado of each
            // installment. This happens only when machinery data is collected and its value is set
            // to count.
            if (PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.InformaDadosMaquinarioUsado != PVInformaMaquinarioUsado.Nao
                && PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.ValorMaquinaUsada == PVValorDaMaquinaUsada.Sim)
            {
                ValorTotalLiquido = ValorTotalLiquido - PVPedidoController.pvPedido.MaquinariosUsado.Sum(x => x.Valor).GetValueOrDefault();

                PVPedidoController.pvPedido.Parcelas.ForEach(x =>
                {
                    ValorTotalLiquido = ValorTotalLiquido - x.MaquinariosUsado.Sum(y => y.Valor.GetValueOrDefault());
                });
            }

            // The result is neither rounded nor clamped, so deductions larger than the total give
            // a negative value.
            return ValorTotalLiquido.Value;
        }

        /// <summary>
        /// Same as GetRecalcularValorTotalLiquido without the resultado base and without the
        /// machinery deduction. Per-item freight follows the same PorUnidade rule.
        /// </summary>
        public decimal GetRecalcularValorTotalLiquidoSemMaquina()
        {
            // Here the bonus check compares against this item sum, and the discount is always
            // applied because there is no flag.
            decimal? ValorTotalLiquido = PVPedidoController.pvPedido.Itens.Sum(x => x.ValorTotalLiquido);

            var ValorDescontoBonus = ovTXT_ValorDescontoBonus.Text.ToDecimal().GetValueOrDefault();
            // A field that yields no value gives a bonus of 0.
            if (ValorTotalLiquido == null) return 0;

            if (ValorTotalLiquido.Value < ValorDescontoBonus)
            {
                DCUtils.MostraMensagem(TZ.MSG_PVPEDIDO_VALORDESCBONUSMAIORQUETOTALPEDIDO());
                ValorDescontoBonus = 0;
            }
            ValorTotalLiquido = ValorTotalLiquido.Value - ValorDescontoBonus;

            if (PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.UtilizaFreteTipo == PVUtilizaFreteTipo.Produto)
            {
                if (PVPedidoController.pvPedido.PVFreteModalidade == PVFreteModalidade.Unidade)
                {
                    // The negotiated freight field wins, and the calculated field is the fallback.
                    ValorTotalLiquido += (ovTXT_ValorFreteNegociado.Text.ToDecimal() ?? ovTXT_ValorFreteCalculado.Text.ToDecimal().GetValueOrDefault());
                }
            }
            else
            {
                // Example: calculated 3.00, no negotiated value and Quantidade 5 add 15.00 under
                // PorUnidade and 3.00 otherwise.
                ValorTotalLiquido = ValorTotalLiquido + PVPedidoController.pvPedido.Itens
                    .Where(x => x.FreteModalidadeCobranca == PVFreteModalidade.Unidade).Sum(x => (PVPedidoController.pvPedido?.PVConfiguradorTipoNegociacaoEntidade?.ValorUnitarioFreteNegociado == PVValorUnitárioFreteNegociado.PorUnidade)
                        ? (x.FreteValorUnitarioNegociado ?? x.FreteValorUnitarioCalculado.GetValueOrDefault()) * x.Quantidade
                        : (x.FreteValorUnitarioNegociado ?? x.FreteValorUnitarioCalculado.GetValueOrDefault()));
            }

            // The own-funds and down payment deductions each depend on their own configurator
            // flag, as in the full variant.
            decimal ValorRecursoProprio = ovTXT_ValorRecursoProprio.Text.ToDecimal().GetValueOrDefault();
            decimal ValorSinal = ovTXT_ValorSinal.Text.ToDecimal().GetValueOrDefault();

            if (PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.SolicitarValorRecursoProprio == PVSolicitaValorRecursoProprio.Sim)
            {
                ValorTotalLiquido = ValorTotalLiquido - ValorRecursoProprio;
            }

            if (PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.SolicitarValorSinal == PVSolicitarValorSinal.Sim)
            {
                ValorTotalLiquido = ValorTotalLiquido - ValorSinal;
            }

            return ValorTotalLiquido.Value;
        }

        /// <summary>
        /// Fills the source total field. In replacement mode the value is rebuilt from the items
        /// selected for replacement; otherwise the stored ValorTotalLiquidoOrigem of the
        /// substitution entity is shown.
        /// </summary>
        private void CalcularValorTotalLiquidoOrigem()
        {
            if (PVPedidoController.pvPedido.ModoSubstituicao)
            {
                // Rounded to two places before any freight is added.
                var ValorTotalLiquidoOrigemSubstituicao = Math.Round(PVPedidoController.pvPedido.ItensSelecionadosSubstituicao.Sum(x => x.ValorTotalLiquido), 2);

                if (PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.UtilizaFreteTipo == PVUtilizaFreteTipo.Produto)
                {
                    if (PVPedidoController.pvPedido.PVFreteModalidade == PVFreteModalidade.Unidade)
                    {
                        // Order-level freight follows the same negotiated-then-calculated fallback
                        // as the net totals.
                        ValorTotalLiquidoOrigemSubstituicao += (ovTXT_ValorFreteNegociado.Text.ToDecimal() ?? ovTXT_ValorFreteCalculado.Text.ToDecimal().GetValueOrDefault());
                    }

                }
                else
                {
                    // Unlike the net totals, per-item freight here is never multiplied by
                    // quantity, whatever the PorUnidade setting. Example: calculated 2.50 and
                    // Quantidade 4 add 2.50.
                    ValorTotalLiquidoOrigemSubstituicao = ValorTotalLiquidoOrigemSubstituicao + PVPedidoController.pvPedido.ItensSelecionadosSubstituicao
                        .Where(x => x.FreteModalidadeCobranca == PVFreteModalidade.Unidade).Sum(x => (x.FreteValorUnitarioNegociado ?? x.FreteValorUnitarioCalculado.GetValueOrDefault()));

                }
                // Displayed with two decimals.
                ovTXT_ValorTotalLiquidoOrigem.Text = ValorTotalLiquidoOrigemSubstituicao.ToNumero(2);
            }
            else
            {
                ovTXT_ValorTotalLiquidoOrigem.Text = PVPedidoController.pvPedido.PVPedidoSubstituicaoEntidade.ValorTotalLiquidoOrigem.ToNumero(2);
            }
        }
    }
}
