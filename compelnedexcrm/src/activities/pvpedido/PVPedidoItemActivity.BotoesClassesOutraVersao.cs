/*
 * Works out the unit price of an order item and lets the user pick product classes through
 * cascading selection popups. The price comes from a lazily fetched price lookup that is kept in a
 * field and reused until a reload is requested, then adjusted by surcharge, discount and quantity
 * from the on-screen fields. Each class handler filters its list by the most specific class
 * already chosen above it. It opens a popup whose pick or clear callbacks update both the class
 * field and its text box.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using Microcharts;
using Microcharts.Droid;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static Android.App.DatePickerDialog;
using static Android.Views.View;
using static Android.Widget.AdapterView;
using static Android.Widget.CompoundButton;
using CRM.Entidades.container;
using com.pelnedex.crm.utils;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using com.pelnedex.crm.adapters;
using static CRM.Entidades.entidades.Maquina;

namespace com.pelnedex.crm.activities.pvpedido
{
    public partial class PVPedidoItemActivity : CRMActivity
    {
        /// <summary>
        /// Loads the configuration once and caches it in nivelMaquinario, so later calls skip the
        /// fetch unless the field is null.
        /// </summary>
        async Task<NivelMaquinario> GetNivelMaquinarioAsync()
        {
            if (nivelMaquinario == null)
                nivelMaquinario = await ConfiguracoesBO.GetConfiguracaoNivelMaquinarioAsync();

            return nivelMaquinario;
        }

        async Task<decimal> GetValorUnitarioAsync(bool CarregaPrecoTabela, bool cortaValor)
        {
            // With no price table, or when selling without a price is allowed, the typed value at
            // the bottom is returned instead of a computed one.
            if (pvTabelaPreco != null && !await PodeVenderProdutoSemPreco())
            {
                // A fresh lookup runs when the caller asks for it or nothing has been cached yet;
                // otherwise the previous result is reused.
                if (CarregaPrecoTabela || containerBuscaPrecoPorPedidoOuContacaoRetorno == null)
                {
                    // A null result leaves any earlier cached lookup in place.
                    var retorno = await DroidUtils.EditText(() => BuscaPreco(pvTabelaPreco.IDPVTabelaPreco, null), new object[] { ovTXT_ValorUnitarioLiquidoItem, ovTXT_ValorUnitarioItem }, true);

                    if (retorno != null)
                        containerBuscaPrecoPorPedidoOuContacaoRetorno = retorno.PrecoPedidoCotacao;
                }

                // When BuscaPreco returns null on the first load, the field stays null and 0 is
                // returned.
                if (containerBuscaPrecoPorPedidoOuContacaoRetorno == null)
                    return 0;

                decimal precoBase = containerBuscaPrecoPorPedidoOuContacaoRetorno.PrecoBase;
                decimal valor = precoBase;
                decimal acrescimo = ovTXT_AcrescimoValor.Text.ToDecimal().GetValueOrDefault();
                decimal desconto = 0;

                // For an item that already exists (ID other than -1), a zero cost from the lookup
                // is replaced by the item's stored cost, but only when both refer to the same
                // price table item.
                if (pvPedidoItem.IDPVPedidoItem != -1 && containerBuscaPrecoPorPedidoOuContacaoRetorno.CustoUnitario == 0)
                {
                    if (pvPedidoItem.CustoUnitario.HasValue
                        && containerBuscaPrecoPorPedidoOuContacaoRetorno.IDPVTabelaPrecoItem == pvPedidoItem.IDPVTabelaPrecoItem)
                        containerBuscaPrecoPorPedidoOuContacaoRetorno.CustoUnitario = pvPedidoItem.CustoUnitario.Value;
                }

                if (containerBuscaPrecoPorPedidoOuContacaoRetorno?.TipoDescontoPadrao == TipoDescontoPadrao.Unitario)
                {
                    // Discount stays 0 here, and the scaling by 100 and then 10000 cancels out, so
                    // this is base plus surcharge per unit. Example: base 10, surcharge 2 gives
                    // (1000 + 200) * 100 / 10000 = 12.
                    valor = (precoBase * 100 + acrescimo * 100 - desconto * 100) * 100 / 10000;
                }
                else if (containerBuscaPrecoPorPedidoOuContacaoRetorno?.TipoDescontoPadrao == TipoDescontoPadrao.Total)
                {
                    // Only the Total discount type reads the percentage field, so the Unitario
                    // branch never applies a discount.
                    desconto = GetDescontoIncondicionalValor(ovTXT_DescontoIncondicionalPercentual.Text.ToDecimal());
                    // Total discount is spread over the whole line and then divided by quantity to
                    // get a unit value. Example: base 10, quantity 4, surcharge 2, discount 6
                    // gives (40 + 2 - 6) / 4 = 9. A zero or blank quantity makes GetValueOrDefault
                    // return 0, and the base price is then kept.
                    decimal quantidade = ovTXT_Quantidade.Text.ToDecimal().GetValueOrDefault();
                    if (quantidade != 0)
                        valor = (precoBase * quantidade * 100 + acrescimo * 100 - desconto * 100) * 100 / 10000
                            / quantidade;
                }

                // When asked, the value is passed through ToNumero with casasDecimais and
                // converted back to decimal.
                if (cortaValor)
                    valor = Convert.ToDecimal(valor.ToNumero(casasDecimais));

                // A discount larger than price plus surcharge would give a negative value, so it
                // is clamped to 0.
                return valor >= 0 ? valor : 0;
            }

            // Blank or unparsable text yields 0.
            return ovTXT_ValorUnitarioItem.Text.ToDecimal().GetValueOrDefault();
        }

        async void onClick_ovBT_Classificacao(object sender, EventArgs e)
        {
            // Stays null when no parent class is chosen, so the list is requested without a
            // filter.
            long? IDClasseProduto = null;

            // The filter uses the most specific chosen parent: line first, then brand, then group.
            if (classeDeProdutoLinha != null)
                IDClasseProduto = classeDeProdutoLinha.IDClasseDeProduto;
            else if (classeDeProdutoMarca != null)
                IDClasseProduto = classeDeProdutoMarca.IDClasseDeProduto;
            else if (classeDeProdutoGrupo != null)
                IDClasseProduto = classeDeProdutoGrupo.IDClasseDeProduto;

            // The list is loaded before the popup opens, and the popup's search callback replaces
            // the same field. The pick handler indexes that field, so positions always match the
            // list that is currently shown.
            listClasseDeProdutoFamilia = await DroidUtils.EditText(() => MobilePVPedidoBusiness.GetListClasseDeProdutoFamilia(IDClasseProduto), sender, true);

            abreSeletorPopupLimitadoAsync(
                GetString(Resource.String.espantalho_classficacao_secao),
                listClasseDeProdutoFamilia,
                (View)sender,
                new EventHandler<ItemClickEventArgs>((o, s) =>
                {
                    classeDeProdutoFamilia = (ClasseDeProduto)listClasseDeProdutoFamilia[s.Position];
                    ovTXT_Classificacao.Text = classeDeProdutoFamilia.Nome;
                    // Besides the selection itself, the pick is copied into
                    // classeDeProdutoFamiliaChangeClasse. The clear handler below does not reset
                    // that copy.
                    classeDeProdutoFamiliaChangeClasse = classeDeProdutoFamilia;
                }),
                 async (s) => listClasseDeProdutoFamilia = await MobilePVPedidoBusiness.GetListClasseDeProdutoFamilia(IDClasseProduto, s),
                null,
                new EventHandler<DialogClickEventArgs>((o, s) =>
                {
                    classeDeProdutoFamilia = null;
                    ovTXT_Classificacao.Text = "";
                }), null, true, null);
        }
        async void onClick_ovBT_LinhaDeProduto(object sender, EventArgs e)
        {
            long? IDClasseProduto = null;

            // Only brand or group can filter product lines; a chosen classification is not used.
            if (classeDeProdutoMarca != null)
                IDClasseProduto = classeDeProdutoMarca.IDClasseDeProduto;
            else if (classeDeProdutoGrupo != null)
                IDClasseProduto = classeDeProdutoGrupo.IDClasseDeProduto;

            listClasseDeProdutoLinha = await DroidUtils.EditText(() => MobilePVPedidoBusiness.GetListClasseDeProdutoLinhaProduto(IDClasseProduto), sender, true);

            abreSeletorPopupLimitadoAsync(
                GetString(Resource.String.espantalho_linha_de_produto),
                listClasseDeProdutoLinha,
                (View)sender,
                new EventHandler<ItemClickEventArgs>((o, s) =>
                {
                    classeDeProdutoLinha = (ClasseDeProduto)listClasseDeProdutoLinha[s.Position];
                    ovTXT_LinhaDeProduto.Text = classeDeProdutoLinha.Nome;
                }),
                 async (s) => listClasseDeProdutoLinha = await MobilePVPedidoBusiness.GetListClasseDeProdutoLinhaProduto(IDClasseProduto, s),
                null,
                new EventHandler<DialogClickEventArgs>((o, s) =>
                {
                    classeDeProdutoLinha = null;
                    ovTXT_LinhaDeProduto.Text = "";
                }), null, true, null);
        }

        async void onClick_ovBT_Familia(object sender, EventArgs e)
        {
            long? IDClasseProduto = null;

            // Only the chosen group filters this list.
            if (classeDeProdutoGrupo != null)
                IDClasseProduto = classeDeProdutoGrupo.IDClasseDeProduto;

            // Despite the handler's name, this loads and sets the brand class
            // (classeDeProdutoMarca) and writes to ovTXT_Marca.
            listClasseDeProdutoMarca = await DroidUtils.EditText(() => MobilePVPedidoBusiness.GetListClasseDeProdutoMarca(IDClasseProduto), sender, true);

            abreSeletorPopupLimitadoAsync(
                GetString(Resource.String.espantalho_marca),
                listClasseDeProdutoMarca,
                (View)sender,
                new EventHandler<ItemClickEventArgs>((o, s) =>
                {
                    classeDeProdutoMarca = (ClasseDeProduto)listClasseDeProdutoMarca[s.Position];
                    ovTXT_Marca.Text = classeDeProdutoMarca.Nome;
                }),
                async (s) => listClasseDeProdutoMarca = await MobilePVPedidoBusiness.GetListClasseDeProdutoMarca(IDClasseProduto, s),
                null,
                new EventHandler<DialogClickEventArgs>((o, s) =>
                {
                    // Clearing resets only the brand and its text; any line or classification
                    // picked under it stays set.
                    classeDeProdutoMarca = null;
                    ovTXT_Marca.Text = "";
                }), null, true, null);
        }
    }
}
