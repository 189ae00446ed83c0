using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.escoamentoProduto
{
    /// <summary>
    /// Purchase potential of the partner's outflow record (EscoamentoParceiroController): the user
    /// types the potential value and/or quantity (as the configurator's entry form asks) and the
    /// customer share is the outflow over the potential, in percent. The record is saved with the
    /// outflow screen; OK keeps the values on it.
    /// </summary>
    [Activity(Label = "EscoamentoParceiroCustomerShareActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class EscoamentoParceiroCustomerShareActivity : CRMActivity
    {
        private ConfiguradorEscoamentoDeProduto configurador;

        private EditText ovTXT_Potencial => FindViewById<EditText>(Resource.Id.customershare_TXT_Potencial);
        private EditText ovTXT_QuantidadePotencial => FindViewById<EditText>(Resource.Id.customershare_TXT_QuantidadePotencial);
        private TextView ovTXT_ValorEscoado => FindViewById<TextView>(Resource.Id.customershare_TXT_ValorEscoado);
        private TextView ovTXT_QuantidadeEscoada => FindViewById<TextView>(Resource.Id.customershare_TXT_QuantidadeEscoada);
        private TextView ovTXT_CustomerShare => FindViewById<TextView>(Resource.Id.customershare_TXT_CustomerShare);
        private TextView ovTXT_QuantidadeCustomerShare => FindViewById<TextView>(Resource.Id.customershare_TXT_QuantidadeCustomerShare);
        private LinearLayout ovLL_Valor => FindViewById<LinearLayout>(Resource.Id.customershare_LL_Valor);

        public EscoamentoParceiroCustomerShareActivity() : base(Resource.String.activity_customer_share) { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.activity_escoamento_customer_share);
            configurador = new ConfiguradorEscoamentoDeProdutoBO().GetFirst();

            var escoamento = EscoamentoParceiroController.EscoamentoParceiro;
            bool informaValor = configurador == null || configurador.FormaDeLancamento != ConfiguradorEscoamentoFormaDeLancamento.Quantidade;
            ovLL_Valor.Visibility = informaValor ? ViewStates.Visible : ViewStates.Gone;

            ovTXT_Potencial.Text = escoamento.Potencial?.ToString("N2");
            ovTXT_QuantidadePotencial.Text = escoamento.QuantidadePotencial.ToString();
            ovTXT_Potencial.Enabled = ovTXT_QuantidadePotencial.Enabled = !EscoamentoParceiroController.ModoVisualizacao;
            ovTXT_Potencial.FocusChange += (s, e) => { if (!e.HasFocus) Calcula(); };
            ovTXT_QuantidadePotencial.FocusChange += (s, e) => { if (!e.HasFocus) Calcula(); };

            Calcula();
        }

        /// <summary>
        /// Outflow totals are the sums of the products' periods; each share is the outflow over
        /// its potential times 100, left as it was while the potential is 0.
        /// </summary>
        private void Calcula()
        {
            var escoamento = EscoamentoParceiroController.EscoamentoParceiro;
            escoamento.Potencial = ovTXT_Potencial.Text.ToDecimal();
            escoamento.QuantidadePotencial = ovTXT_QuantidadePotencial.Text.ToDecimal().GetValueOrDefault();

            decimal valorEscoado = 0, quantidadeEscoada = 0;
            foreach (var produto in escoamento.Produtos ?? new System.Collections.Generic.List<EscoamentoProduto>())
            {
                foreach (var periodo in produto.Periodos ?? new System.Collections.Generic.List<EscoamentoProdutoPeriodo>())
                {
                    valorEscoado += periodo.Valor;
                    quantidadeEscoada += periodo.Quantidade;
                }
            }
            escoamento.ValorEscoado = valorEscoado;
            escoamento.QuantidadeEscoada = quantidadeEscoada;

            if (escoamento.Potencial.GetValueOrDefault() != 0)
                escoamento.CustomerShare = valorEscoado / escoamento.Potencial.Value * 100;
            if (escoamento.QuantidadePotencial != 0)
                escoamento.QuantidadeCustomerShare = quantidadeEscoada / escoamento.QuantidadePotencial * 100;

            ovTXT_ValorEscoado.Text = valorEscoado.ToString("N2");
            ovTXT_QuantidadeEscoada.Text = quantidadeEscoada.ToString();
            ovTXT_CustomerShare.Text = escoamento.CustomerShare.GetValueOrDefault().ToString("N2");
            ovTXT_QuantidadeCustomerShare.Text = escoamento.QuantidadeCustomerShare.GetValueOrDefault().ToString("N2");
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;
            MenuInflater.Inflate(Resource.Menu.menu_salvar, menu);
            foreach (var id in new[] { Resource.Id.m_Salvar, Resource.Id.m_Excluir, Resource.Id.m_Relatorio, Resource.Id.m_Assinatura, Resource.Id.m_Imagem, Resource.Id.action_salvar, Resource.Id.menu_cancelar })
                menu.FindItem(id)?.SetVisible(false);
            menu.FindItem(Resource.Id.menu_salvar)?.SetVisible(!EscoamentoParceiroController.ModoVisualizacao);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.menu_salvar)
            {
                Calcula();
                SetResult(Result.Ok);
                Finish();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
