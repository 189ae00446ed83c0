/*
 * Shows the billing requests of the plan held in RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro,
 * with value and quantity totals above a list. OnCreate calls preencheTela, which first writes the
 * totals through preencheResumo and then loads the request list, caching it on the shared plan
 * object so later refills reuse it. Field labels then get the currency symbol put in place of a
 * placeholder. Tapping a row or the create menu item opens SolicitacaoFaturamentoActivity, and
 * when a child screen returns, the totals and the list are rebuilt from the same cached plan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.planoinsumos;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.regras.planoinsumos;
using com.pelnedex.crm.arquitetura.repository.planoinsumos;
using com.pelnedex.crm.domain.planoinsumos;
using com.pelnedex.crm.utils;
using System.Globalization;

namespace com.pelnedex.crm.activities.planoinsumos
{
    /// <summary>
    /// Like the plan list, this activity handles rotation itself, so OnCreate does not rebuild the
    /// totals on rotation.
    /// </summary>
    [Activity(Label = "ConsultaSolicitacaoFaturamentoActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class ConsultaSolicitacaoFaturamentoActivity : CRMActivity
    {
        /// <summary>
        /// Holds only the requests not marked excluido from the last fill; the list adapter is
        /// built on this copy, not on the cached list.
        /// </summary>
        private List<SolicitacaoFaturamento> listaSolicitacaoFaturamento;
        /// <summary>
        /// Views are looked up on each access, so these properties only work after SetContentView
        /// in OnCreate; this table is the root passed in to build FormElements.
        /// </summary>
        private TableLayout ovTL_Parent => FindViewById<TableLayout>(Resource.Id.ovTL_Parent);
        private ListView ovLV_SolicitacaoFaturamento => FindViewById<ListView>(Resource.Id.ovLV_SolicitacaoFaturamento);
        private LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.ovEmpty);
        /// <summary>
        /// These six fields are written only by preencheResumo, with the values as currency and the
        /// quantities as plain two-decimal numbers.
        /// </summary>
        private EditText ovTXT_ValorPlano => FindViewById<EditText>(Resource.Id.ovTXT_ValorPlano);
        private EditText ovTXT_QuantidadePlano => FindViewById<EditText>(Resource.Id.ovTXT_QuantidadePlano);
        private EditText ovTXT_ValorEmPedido => FindViewById<EditText>(Resource.Id.ovTXT_ValorEmPedido);
        private EditText ovTXT_QuantidadeEmPedido => FindViewById<EditText>(Resource.Id.ovTXT_QuantidadeEmPedido);
        private EditText ovTXT_ValorPendente => FindViewById<EditText>(Resource.Id.ovTXT_ValorPendente);
        private EditText ovTXT_QuantidadePendente => FindViewById<EditText>(Resource.Id.ovTXT_QuantidadePendente);
        SolicitacaoFaturamentoRepository solicitacaoFaturamentoDAO = SolicitacaoFaturamentoRepository.Instance;
        /// <summary>
        /// Read once at construction, before OnCreate, from RegraAtendimento.atendimento, and used
        /// only to show or hide the create menu item.
        /// </summary>
        bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);

        /// <summary>
        /// One formatter includes the currency prefix and one leaves it out; the labels below take
        /// the symbol from the prefixed one, trimmed of spaces.
        /// </summary>
        private NumberFormatInfo formatacaoPedidoComPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(), TipoMonetario.Atendimento);
        private NumberFormatInfo formatacaoPedidoSemPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(), TipoMonetario.Atendimento);

        /// <summary>
        /// Recomputed from the prefixed formatter on each access; only the label loop in OnCreate
        /// uses it.
        /// </summary>
        private string simboloMonetario => formatacaoPedidoComPrefixo.CurrencySymbol.Trim();

        public ConsultaSolicitacaoFaturamentoActivity()
            : base(Resource.String.titulo_consulta_solicitacao_faturamento, string.Empty, true, false)
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // When the base class is closing the activity, nothing below runs, so no view is
            // looked up before the layout exists.
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.ConsultaSolicitacaoFaturamento);

            // The screen is filled before FormElements is built from ovTL_Parent; the label
            // placeholder is then replaced once.
            preencheTela();

            // FormElements must be assigned here, before the loop below walks it.
            FormElements = el.ItensMenu(ovTL_Parent, true, false, false);

            #region Ajusta label dos campos
            // Runs only in OnCreate, so refills from OnActivityResult never touch the labels; a
            // label without the placeholder keeps its text unchanged.
            foreach (ItemForm itemLabel in FormElements)
            {
                //Coloca Simbolo Monetario na label
                if (itemLabel.Label.Text.Contains("SIMBOLO_MONETARIO"))
                    itemLabel.Label.Text = itemLabel.Label.Text.ReplaceDC("SIMBOLO_MONETARIO", simboloMonetario);
            }
            #endregion

            // The click handler is attached after the first fill, and the fill does not depend on
            // it.
            ovLV_SolicitacaoFaturamento.ItemClick += ovLV_SolicitacaoFaturamento_ItemClick;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.opt_planoinsumo, menu);
            // As on the plan screen, the create item follows the retroactive-edit rule.
            menu.FindItem(Resource.Id.optCriarNovaSolicitacaoFaturamento).SetVisible(permiteEditarAtendimentoRetroativo);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            Intent newActivity = null;

            switch (item.ItemId)
            {
                // Unlike the plan screen, no rule is checked at click time; hiding the menu item
                // is the only gate.
                case Resource.Id.optCriarNovaSolicitacaoFaturamento:
                    newActivity = new Intent(this, typeof(SolicitacaoFaturamentoActivity));
                    StartActivityForResult(newActivity, 0);

                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        private void ovLV_SolicitacaoFaturamento_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The ID travels as a string extra under "IDSolicitacaoFaturamento", and the edit
            // screen reads it there.
            SolicitacaoFaturamento solicitacaoFaturamento = ObjectTypeHelper.Cast<SolicitacaoFaturamento>(e.Parent.GetItemAtPosition(e.Position));
            var editSolicitacaoFaturamento = new Intent(this, typeof(SolicitacaoFaturamentoActivity));
            editSolicitacaoFaturamento.PutExtra("IDSolicitacaoFaturamento", solicitacaoFaturamento.IDSolicitacaoFaturamento.ToString());
            DroidUtils.AbreActivity(editSolicitacaoFaturamento);
        }

        private void preencheTela()
        {
            preencheResumo();

            // Requests are loaded once per plan held in
            // RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro, which must be set before this
            // screen opens.
            if (RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.ListSolicitacaoFaturamento == null)
                RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.ListSolicitacaoFaturamento = solicitacaoFaturamentoDAO.GetPorIDPlanoDeInsumoParceiro(RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.IDPlanoDeInsumoParceiro);

            // Items marked excluido stay in the cache and are only hidden here.
            listaSolicitacaoFaturamento = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.ListSolicitacaoFaturamento.Where(x => !x.excluido).ToList();
            // With no remaining requests, the placeholder view is shown in place of the list.
            if (listaSolicitacaoFaturamento != null && listaSolicitacaoFaturamento.Count > 0)
            {
                ovEmpty.Visibility = ViewStates.Gone;
                ovLV_SolicitacaoFaturamento.Adapter = new SolicitacaoFaturamentoAdapter(this, listaSolicitacaoFaturamento);
            }
            else
                ovEmpty.Visibility = ViewStates.Visible;
        }

        private void preencheResumo()
        {
            // The totals come from the rule for the shared plan; when it returns null, a message
            // is shown and the six fields keep their previous text.
            ResumoSolicitacaoFaturamento resumo = RegraSolicitacaoFaturamento.GetResumoSolicitacaoFaturamento(RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro);

            if (resumo != null)
            {
                // Formatting with "{0:C}" through the prefixed formatter makes the currency symbol
                // and decimal settings follow the default currency configuration, not the device
                // culture.
                ovTXT_ValorPlano.Text = string.Format(formatacaoPedidoComPrefixo, "{0:C}", resumo.ValorPlano);
                // Quantities use the current culture with two decimals, for example 1234.5 becomes
                // "1,234.50" in an en-US style culture; only the values use the currency
                // formatter.
                ovTXT_QuantidadePlano.Text = string.Format("{0:N2}", resumo.QuantidadePlano);

                ovTXT_ValorEmPedido.Text = string.Format(formatacaoPedidoComPrefixo, "{0:C}", resumo.ValorEmPedido);
                ovTXT_QuantidadeEmPedido.Text = string.Format("{0:N2}", resumo.QuantidadeEmPedido);

                ovTXT_ValorPendente.Text = string.Format(formatacaoPedidoComPrefixo, "{0:C}", resumo.ValorPendente);
                ovTXT_QuantidadePendente.Text = string.Format("{0:N2}", resumo.QuantidadePendente);
            }
            else
                DCUtils.MostraMensagem(string.Empty, "Não foi possível recuperar os dados do Plano de Insumo Parceiro.");
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // The request and result codes are ignored, so even a cancelled child screen triggers
            // a full refill of the totals and the list.
            base.OnActivityResult(requestCode, resultCode, data);

            // Reloads both the totals and the list after any child screen returns, so new or
            // edited requests are shown.
            preencheTela();
        }
    }
}
