/*
 * Recomputes the totals and customer share of the shared
 * EscoamentoParceiroController.EscoamentoParceiro from the periods of its products, then shows
 * that one object as the only row of a list. The totals are computed before the list is filled, so
 * the adapter reads the fresh values. The "novo" menu action and a tap on the row both open
 * EscoamentoParceiroCustomerShareActivity. When a started screen returns a result, the list is
 * rebuilt from the same shared object.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.escoamentoProdutos;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.activities.escoamentoProduto
{
    [Activity(Label = "ConsultaEscoamentoParceiroCustomerShareActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ConsultaEscoamentoParceiroCustomerShareActivity : CRMActivity
    {
        /// <summary>
        /// Loaded once in OnCreate with GetFirst and handed to the adapter each time the list is
        /// rebuilt.
        /// </summary>
        private ConfiguradorEscoamentoDeProduto configurador;

        /// <summary>
        /// Each access calls FindViewById again, so these properties only find the view after
        /// SetContentView has run.
        /// </summary>
        private ListView ovLV_Listagem { get { return FindViewById<ListView>(Resource.Id.ovLV_EscoamentoProduto); } }
        private LinearLayout empty { get { return FindViewById<LinearLayout>(Resource.Id.empty); } }

        public IMenu iMenu = null;

        public ConsultaEscoamentoParceiroCustomerShareActivity() : base(Resource.String.activity_customer_share)
        { }
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            configurador = new ConfiguradorEscoamentoDeProdutoBO().GetFirst();

            // While the activity is closing, this returns before the layout is set, so nothing
            // below may touch the view properties.
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.activity_escoamentoLista);

            // The indicator wraps the work that follows, which runs synchronously on this thread.
            SetProgressBarIndeterminateVisibility(true);

            AtualizaValoresCustomerShare();

            PreencheListaCustomerShare();

            SetProgressBarIndeterminateVisibility(false);

            ovLV_Listagem.ItemClick += ovLV_Listagem_ItemClick;
        }

        private void AtualizaValoresCustomerShare()
        {
            var CS = 100;

            // Sums Valor and Quantidade over every period of every product; with no products or no
            // periods both totals become 0.
            EscoamentoParceiroController.EscoamentoParceiro.ValorEscoado = EscoamentoParceiroController.EscoamentoParceiro.Produtos.SelectMany(x => x.Periodos).Sum(y => y.Valor);
            EscoamentoParceiroController.EscoamentoParceiro.QuantidadeEscoada = EscoamentoParceiroController.EscoamentoParceiro.Produtos.SelectMany(x => x.Periodos).Sum(y => y.Quantidade);

            // Share is escoado divided by potencial, times 100. With decimal values, 250 escoado
            // over a 1000 potencial gives 0.25 * 100 = 25. When the potencial is 0, the previous
            // share is left unchanged.
            if (EscoamentoParceiroController.EscoamentoParceiro.Potencial != 0)
                EscoamentoParceiroController.EscoamentoParceiro.CustomerShare = ((EscoamentoParceiroController.EscoamentoParceiro.ValorEscoado / EscoamentoParceiroController.EscoamentoParceiro.Potencial) * CS);

            if (EscoamentoParceiroController.EscoamentoParceiro.QuantidadePotencial != 0)
                EscoamentoParceiroController.EscoamentoParceiro.QuantidadeCustomerShare = ((EscoamentoParceiroController.EscoamentoParceiro.QuantidadeEscoada / EscoamentoParceiroController.EscoamentoParceiro.QuantidadePotencial) * CS);
        }

        private void PreencheListaCustomerShare()
        {
            IListAdapter adapter = null;
            // The list always holds exactly one element, the shared object.
            List<EscoamentoParceiro> listEscoamentoProduto = new List<EscoamentoParceiro>() { EscoamentoParceiroController.EscoamentoParceiro };

            if (listEscoamentoProduto != null)
            {
                adapter = new EscoamentoDeProdutoCustomerShareAdapter(this, listEscoamentoProduto, configurador);

                // The adapter is attached and the empty view toggled through RunOnUiThread.
                RunOnUiThread(() =>
                {
                    ovLV_Listagem.Adapter = adapter;
                    if (ovLV_Listagem.Adapter.Count > 0)
                    {
                        empty.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        empty.Visibility = ViewStates.Visible;
                    }
                });
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Returning false while closing stops the menu from being shown.
            if (FechandoActivity())
                return false;

            iMenu = menu;
            MenuInflater.Inflate(Resource.Menu.menu_escoamentodeprodutoconsulta, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_novo)
            {
                // Started for a result with request code 0, so OnActivityResult rebuilds the list
                // on return.
                Intent intent = new Intent(this, typeof(EscoamentoParceiroCustomerShareActivity));
                StartActivityForResult(intent, 0);
            }

            return base.OnOptionsItemSelected(item);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // Runs for every request and result code, rebuilding the adapter from the current
            // state of the shared object.
            PreencheListaCustomerShare();

            base.OnActivityResult(requestCode, resultCode, data);
        }

        private void ovLV_Listagem_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            utils.ObjectTypeHelper.Cast<EscoamentoParceiro>(e.Parent.GetItemAtPosition(e.Position));

            Intent intent = new Intent(this, typeof(EscoamentoParceiroCustomerShareActivity));
            // Opens the same screen as the "novo" action, through DroidUtils.AbreActivity with 2.
            utils.DroidUtils.AbreActivity(intent, 2);
        }
    }
}
