/*
 * Shows one billing-request item of a partner's input plan and lets the user choose how much of it
 * to bill, then saves that choice. The screen shares state through static fields. The item being
 * edited and its parent request are read from RegraSolicitacaoFaturamento. The plan summary is
 * built from RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro. On save, the screen validates the
 * form, then writes the requested and pending figures straight into the shared item before asking
 * the rule to persist it.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.planoinsumos;
using com.pelnedex.crm.utils;
using System.Globalization;
using com.pelnedex.crm.arquitetura.repository.planoinsumos;
using com.pelnedex.crm.domain.planoinsumos;

namespace com.pelnedex.crm.activities.planoinsumos
{
    /// <summary>
    /// Because keyboard and orientation changes are declared here, Android does not recreate the
    /// activity on rotation, so OnCreate does not run again and the values already typed stay on
    /// screen.
    /// </summary>
    [Activity(Label = "ItemSolicitacaoFaturamentoActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden| Android.Content.PM.ConfigChanges.Orientation)]
    public class ItemSolicitacaoFaturamentoActivity : CRMActivity
    {
        /// <summary>
        /// Each of these properties calls FindViewById on every access, so they only return views
        /// after SetContentView has run in OnCreate.
        /// </summary>
        private TableLayout ovTL_Parent => FindViewById<TableLayout>(Resource.Id.ovTL_Parent);
        private EditText ovTXT_ValorPlano => FindViewById<EditText>(Resource.Id.ovTXT_ValorPlano);
        private EditText ovTXT_QuantidadePlano => FindViewById<EditText>(Resource.Id.ovTXT_QuantidadePlano);
        private EditText ovTXT_ValorEmPedido => FindViewById<EditText>(Resource.Id.ovTXT_ValorEmPedido);
        private EditText ovTXT_QuantidadeEmPedido => FindViewById<EditText>(Resource.Id.ovTXT_QuantidadeEmPedido);
        private EditText ovTXT_ValorPendente => FindViewById<EditText>(Resource.Id.ovTXT_ValorPendente);
        private EditText ovTXT_QuantidadePendente => FindViewById<EditText>(Resource.Id.ovTXT_QuantidadePendente);
        private EditText ovTXT_Produto => FindViewById<EditText>(Resource.Id.ovTXT_Produto);
        private EditText ovTXT_Situacao => FindViewById<EditText>(Resource.Id.ovTXT_Situacao);
        private EditText ovTXT_QuantidadeAFaturar => FindViewById<EditText>(Resource.Id.ovTXT_QuantidadeAFaturar);
        SolicitacaoFaturamentoRepository solicitacaoFaturamentoDAO = SolicitacaoFaturamentoRepository.Instance;
        /// <summary>
        /// The symbol comes from the prefixed formatter and is trimmed, so any spacing the
        /// formatter adds around it does not end up in the label text.
        /// </summary>
        private string simboloMonetario => formatacaoPedidoComPrefixo.CurrencySymbol.Trim();
        public ItemSolicitacaoFaturamentoActivity() : base(Resource.String.ItemSolicitacaoFaturamento, string.Empty, true, false)
        {
        }



        /// <summary>
        /// This formatter is passed to every currency format string in preencheResumo, so money
        /// fields show the currency symbol.
        /// </summary>
        private NumberFormatInfo formatacaoPedidoComPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.International), TipoMonetario.Formulario);
        private NumberFormatInfo formatacaoPedidoSemPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.International), TipoMonetario.Formulario);

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // When the activity is already closing, OnCreate stops here, before the layout is
            // loaded or any shared item is read.
            if (FechandoActivity()) return;
            SetContentView(Resource.Layout.ItemSolicitacaoFaturamentoForm0);

            // The form elements are stored in a static field, and associaValoresCampos later
            // validates that same list.
            CRMActivity.FormElements = CRMActivity.el.ItensMenu(ovTL_Parent, true, false, false);

            foreach (ItemForm item in CRMActivity.FormElements)
            {
                // Labels are rewritten in place. For example, a label reading "Valor
                // SIMBOLO_MONETARIO" becomes "Valor" followed by the trimmed currency symbol.
                if (item.Label.Text.Contains("SIMBOLO_MONETARIO"))
                {
                    item.Label.Text = item.Label.Text.ReplaceDC("SIMBOLO_MONETARIO", simboloMonetario);
                }
            }

            // The layout and labels are set up before this check, but when no item is selected the
            // user only sees the message and the screen closes without being filled.
            if (RegraSolicitacaoFaturamento.itemSolicitacaoFaturamento == null)
            {
                DCUtils.MostraMensagem(string.Empty, "Ocorreu um erro inesperado ao recuperar os dados do Item Solicitação de Faturamento selecionado.");
                Finish();
                return;
            }
            preencheTela();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Returning false here means no menu is shown for an activity that is closing.
            if (FechandoActivity()) return false;
            MenuInflater.Inflate(Resource.Menu.mnu_salvar, menu);
            menu.FindItem(Resource.Id.mnuSalvar).SetVisible(true);
            return base.OnCreateOptionsMenu(menu);
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The screen closes only when Salvar reports success. On failure it stays open so the
            // user can correct the value, and in both cases the base handler still runs.
            if (item.ItemId == Resource.Id.mnuSalvar)
                if (Salvar())
                    Finish();
            return base.OnOptionsItemSelected(item);
        }

        private void preencheTela()
        {
            preencheResumo();
            ovTXT_Produto.Text = RegraSolicitacaoFaturamento.itemSolicitacaoFaturamento.Produto;
            ovTXT_Situacao.Text = RegraSolicitacaoFaturamento.itemSolicitacaoFaturamento.Situacao;
            // The quantity to bill starts at the item's full pending quantity, so saving without
            // editing bills everything still pending.
            ovTXT_QuantidadeAFaturar.Text = RegraSolicitacaoFaturamento.itemSolicitacaoFaturamento.QuantidadePendente.ToString();
        }

        private void preencheResumo()
        {
            // The summary covers the whole partner plan, not just this item. A null result leaves
            // the six fields empty and shows a message, but the item fields are still filled.
            var resumoSolicitacaoFaturamento = RegraSolicitacaoFaturamento.GetResumoSolicitacaoFaturamento(RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro);

            if (resumoSolicitacaoFaturamento != null)
            {
                ovTXT_ValorPlano.Text = String.Format(formatacaoPedidoComPrefixo, "{0:C}", resumoSolicitacaoFaturamento.ValorPlano);
                // Quantities use "N2" with the current culture rather than the monetary formatter,
                // so they show two decimals and no symbol.
                ovTXT_QuantidadePlano.Text = String.Format("{0:N2}", resumoSolicitacaoFaturamento.QuantidadePlano);

                ovTXT_ValorEmPedido.Text = String.Format(formatacaoPedidoComPrefixo, "{0:C}", resumoSolicitacaoFaturamento.ValorEmPedido);
                ovTXT_QuantidadeEmPedido.Text = String.Format("{0:N2}", resumoSolicitacaoFaturamento.QuantidadeEmPedido);

                ovTXT_ValorPendente.Text = String.Format(formatacaoPedidoComPrefixo, "{0:C}", resumoSolicitacaoFaturamento.ValorPendente);
                ovTXT_QuantidadePendente.Text = String.Format("{0:N2}", resumoSolicitacaoFaturamento.QuantidadePendente);
            }
            else
            {
                DCUtils.MostraMensagem(string.Empty, "Não foi possível recuperar os dados do Plano de Insumo Parceiro.");
            }
        }

        private bool associaValoresCampos()
        {
            ovTL_Parent.RequestFocus();
            if (!fv.Validate(FormElements))
                return false;


            // ToDecimal yields a nullable value. A null result counts as zero in the check below
            // and is rejected.
            var quantidadeSolicitada = ovTXT_QuantidadeAFaturar.Text.ToDecimal();

            if (quantidadeSolicitada.GetValueOrDefault() <= 0)
            {
                DCUtils.MostraMensagem(string.Empty, "Preencha o campo Quantidade Solicitada com um valor válido.");
                return false;
            }

            // The requested quantity may equal but not exceed the pending one. For example, with
            // 10 pending, 10 is accepted and 12 is rejected.
            if (quantidadeSolicitada > RegraSolicitacaoFaturamento.itemSolicitacaoFaturamento.QuantidadePendente)
            {
                DCUtils.MostraMensagem(string.Empty, "A Quantidade Solicitada não pode ser maior que a Quantidade Pendente.");
                return false;
            }

            // Every return false happens above this point, so a rejected input leaves the shared
            // item unchanged.
            if (string.IsNullOrEmpty(RegraSolicitacaoFaturamento.itemSolicitacaoFaturamento.Situacao))
            {
                RegraSolicitacaoFaturamento.itemSolicitacaoFaturamento.Situacao = "APROVADO";
            }


            // An ID of -1 marks an item that has not been saved yet. It receives the next ID for
            // the item table, and an existing ID is kept.
            if (RegraSolicitacaoFaturamento.itemSolicitacaoFaturamento.IDItemSolicitacaoFaturamento == -1)
                RegraSolicitacaoFaturamento.itemSolicitacaoFaturamento.IDItemSolicitacaoFaturamento = DralaTra.getInstance().getNextID("ITEMSOLICITACAOFATURAMENTO");

            RegraSolicitacaoFaturamento.itemSolicitacaoFaturamento.IDSolicitacaoFaturamento = RegraSolicitacaoFaturamento.solicitacaoFaturamento.IDSolicitacaoFaturamento;
            RegraSolicitacaoFaturamento.itemSolicitacaoFaturamento.QuantidadeSolicitada = quantidadeSolicitada;
            // The requested value is quantity times the net unit value. For example, 4 × 2.50
            // gives 10.00, and the attended figures are set equal to the requested ones.
            RegraSolicitacaoFaturamento.itemSolicitacaoFaturamento.ValorSolicitado = RegraSolicitacaoFaturamento.itemSolicitacaoFaturamento.QuantidadeSolicitada * RegraSolicitacaoFaturamento.itemSolicitacaoFaturamento.ValorUnitarioLiquido;
            RegraSolicitacaoFaturamento.itemSolicitacaoFaturamento.QuantidadeAtendida = RegraSolicitacaoFaturamento.itemSolicitacaoFaturamento.QuantidadeSolicitada;
            RegraSolicitacaoFaturamento.itemSolicitacaoFaturamento.ValorAtendido = RegraSolicitacaoFaturamento.itemSolicitacaoFaturamento.ValorSolicitado;
            // Pending is reduced by the request and its value is recomputed. For example, 10
            // pending minus 4 requested leaves 6, worth 6 × 2.50 = 15.00.
            RegraSolicitacaoFaturamento.itemSolicitacaoFaturamento.QuantidadePendente -= RegraSolicitacaoFaturamento.itemSolicitacaoFaturamento.QuantidadeSolicitada.Value;
            RegraSolicitacaoFaturamento.itemSolicitacaoFaturamento.ValorPendente = RegraSolicitacaoFaturamento.itemSolicitacaoFaturamento.QuantidadePendente*RegraSolicitacaoFaturamento.itemSolicitacaoFaturamento.ValorUnitarioLiquido;
                        
            
            return true;
        }

        private bool Salvar()
        {
            // These snapshots are taken before associaValoresCampos lowers the pending figures, so
            // a failed persist can put them back. The other fields it set, such as the new ID and
            // requested quantity, are not rolled back.
            var quantidadePendenteAnterior = RegraSolicitacaoFaturamento.itemSolicitacaoFaturamento.QuantidadePendente;
            var valorPendenteAnterior = RegraSolicitacaoFaturamento.itemSolicitacaoFaturamento.ValorPendente;
            if (!associaValoresCampos())
                return false;

            // When the item cannot be saved, the rule's messages are shown and the screen stays
            // open, with the pending quantity and value put back as they were before saving.
            if (!RegraSolicitacaoFaturamento.SalvarOuAtualizarItem())
            {
                RegraSolicitacaoFaturamento.itemSolicitacaoFaturamento.QuantidadePendente = quantidadePendenteAnterior;
                RegraSolicitacaoFaturamento.itemSolicitacaoFaturamento.ValorPendente = valorPendenteAnterior;
                MostrarMensagens(GravityFlags.Center);
                return false;
            }
            return true;
        }
    }
}
