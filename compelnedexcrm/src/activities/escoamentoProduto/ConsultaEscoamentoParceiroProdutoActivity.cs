/*
 * Shows the product records of the current partner outflow and lets the user add a product or open
 * one to edit it. All data comes from static members of EscoamentoParceiroController, so this
 * screen and EscoamentoParceiroProdutoActivity work on the same EscoamentoParceiro object. When
 * there are no products yet, the list is filled from the planned inputs of a crop plan lookup.
 * Otherwise it reloads the stored records and keeps the unsaved ones held in memory. The list is
 * rebuilt when a started activity returns a result and when the adapter raises its event.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using com.pelnedex.crm.adapters.escoamentoProdutos;
using com.pelnedex.crm.adapters.endless;
using com.pelnedex.crm.fragments;
using com.pelnedex.crm.utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace com.pelnedex.crm.activities.escoamentoProduto
{
    [Android.App.ActivityAttribute(Label = "ConsultaEscoamentoParceiroProdutoActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation |
                                                                                                                Android.Content.PM.ConfigChanges.KeyboardHidden |
                                                                                                                Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ConsultaEscoamentoParceiroProdutoActivity : CRMActivity, EscoamentoDeProdutoAdapter.EventListener
    {
        /// <summary>
        /// Each access runs FindViewById again, so these properties only resolve after
        /// SetContentView in OnCreate.
        /// </summary>
        private ListView ovLV_Listagem => FindViewById<ListView>(Resource.Id.ovLV_Listagem_ConsultaEscoamentoProduto);
        private LinearLayout empty => FindViewById<LinearLayout>(Resource.Id.ovLL_empty_ConsultaEscoamentoProduto);
        private Button ovBTN_AdicionarProduto => FindViewById<Button>(Resource.Id.ovBTN_AdicionarProduto_ConsultaEscoamentoProduto);

        public IMenu iMenu;
        /// <summary>
        /// When true, an empty product list is not filled again from the crop plan, so the screen
        /// stays empty.
        /// </summary>
        public bool ExcluiuTodos { get; set; } = false;

        public ConsultaEscoamentoParceiroProdutoActivity() : base(Resource.Layout.activity_Form, "", true, false) { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // When FechandoActivity reports that the activity is closing, no layout is set and no
            // handlers are attached.
            if (FechandoActivity()) { return; }

            SetContentView(Resource.Layout.activity_ConsultaEscoamentoProduto);
            SetProgressBarIndeterminateVisibility(true);

            // The returned task is not awaited. OnCreate goes on as soon as the load reaches its
            // first await, and the progress indicator is turned off before the list is filled.
            PreencheListaProdutosAsync();
            ControlaComponentes();

            SetProgressBarIndeterminateVisibility(false);


            ovLV_Listagem.ItemClick += ovLV_Listagem_ItemClick;
            ovBTN_AdicionarProduto.Click += OvBTN_AdicionarProduto_Click;
        }

        private void ControlaComponentes()
        {
            // In view-only mode the add button is hidden. OnCreateOptionsMenu hides the menu entry
            // in the same way.
            if (EscoamentoParceiroController.ModoVisualizacao)
            {
                ovBTN_AdicionarProduto.Visibility = Android.Views.ViewStates.Gone;
            }
        }

        private async Task PreencheListaProdutosAsync()
        {
            List<EscoamentoProduto> items = new List<EscoamentoProduto>();
            // Filling from the crop plan needs three things: no products, ExcluiuTodos false, and
            // a non-null IDPropriedade. For example, if Produtos is null and IDPropriedade is 7,
            // this branch runs. If Produtos has 3 items, the reload branch runs instead.
            if ((EscoamentoParceiroController.EscoamentoParceiro.Produtos is null || EscoamentoParceiroController.EscoamentoParceiro.Produtos.Count == 0) && !ExcluiuTodos && EscoamentoParceiroController.EscoamentoParceiro.IDPropriedade != null)
            {
                var retorno = await new PlanoSafraBO().GetListaPlanoSafraParaEscoamentoAsync(EscoamentoParceiroController.EscoamentoParceiro.IDParceiro,
                                                                                            EscoamentoParceiroController.EscoamentoParceiro.IDSafra,
                                                                                            EscoamentoParceiroController.EscoamentoParceiro.IDPropriedade,
                                                                                            true);
                if (retorno != null)
                {
                    // The potential totals are copied onto the partner record unless the
                    // configuration dispenses with customer share information.
                    if (EscoamentoParceiroController.ConfiguradorEscoamentoDeProduto.InformaCostumerShare != ConfiguradorEscoamentoCostumerShare.DispensaInformacao)
                    {
                        EscoamentoParceiroController.EscoamentoParceiro.Potencial = (decimal)retorno.PotencialDeCompraTotal;
                        EscoamentoParceiroController.EscoamentoParceiro.QuantidadePotencial = (decimal)retorno.QuantidadePotencial;
                    }

                    List<long> idprodutos = new List<long>();
                    foreach (var item in retorno.ListInsumoPlanejado)
                    {
                        idprodutos.Add(item.IDProduto);
                    }
                    // New records are built from the product IDs gathered above and the partner's
                    // IDSafra. They are appended to Produtos, and the list is created first if it
                    // is null.
                    items = await new EscoamentoProdutoBO().CriarEscoamentoProdutoAsync(idprodutos, EscoamentoParceiroController.EscoamentoParceiro.IDSafra);
                    if (EscoamentoParceiroController.EscoamentoParceiro.Produtos is null)
                    {
                        EscoamentoParceiroController.EscoamentoParceiro.Produtos = new List<EscoamentoProduto>();
                    }
                    EscoamentoParceiroController.EscoamentoParceiro.Produtos.AddRange(items);
                }
            }
            else
            {
                // This replaces the Produtos list with what is stored, keeping in-memory records
                // that were never saved and whose product is not already stored.
                var salvos = await new EscoamentoProdutoBO().GetListEscoamentoProdutoAsync(EscoamentoParceiroController.EscoamentoParceiro.IDEscoamentoParceiro);
                // A record counts as pending when its IDEscoamentoProduto is not greater than zero
                // and its IDProduto is not among the stored ones. For example, if products 10 and
                // 11 are stored and products 11 and 12 are unsaved in memory, only 12 is kept.
                var pendentes = EscoamentoParceiroController.EscoamentoParceiro.Produtos?
                    .Where(p => !(p.IDEscoamentoProduto > 0) && (salvos is null || !salvos.Any(s => s.IDProduto == p.IDProduto)))
                    .ToList();
                // If the stored query returns null, Produtos becomes null below, items is null,
                // and the list view keeps its previous adapter.
                if (salvos is not null && pendentes is not null)
                {
                    salvos.AddRange(pendentes);
                }
                EscoamentoParceiroController.EscoamentoParceiro.Produtos = salvos;
                items = EscoamentoParceiroController.EscoamentoParceiro.Produtos;
            }
            if (items is not null)
            {
                IListAdapter adapter = new EscoamentoDeProdutoAdapter(this, items, this);
                // Lists of more than 40 items are wrapped in InfinitoAdapterAsync, which is given
                // 50.
                if (items.Count > 40)
                {
                    adapter = new InfinitoAdapterAsync<EscoamentoProduto>(adapter, 50);
                }
                // The method can resume after its awaits on another thread, so the adapter and the
                // empty view are set on the UI thread.
                RunOnUiThread(() =>
                {
                    ovLV_Listagem.Adapter = adapter;
                    // The empty layout is shown only when the adapter has no rows.
                    if (ovLV_Listagem.Adapter.Count > 0)
                    {
                        empty.Visibility = Android.Views.ViewStates.Gone;
                    }
                    else
                    {
                        empty.Visibility = Android.Views.ViewStates.Visible;
                    }
                });
            }
        }

        /// <summary>
        /// Opens the product screen with no extras, so it starts without a selected product. Its
        /// result triggers a reload in OnActivityResult.
        /// </summary>
        private void OvBTN_AdicionarProduto_Click(object? sender, EventArgs e)
        {
            var intent = new Android.Content.Intent(this, typeof(EscoamentoParceiroProdutoActivity));
            StartActivityForResult(intent, 0);
        }

        public override bool OnCreateOptionsMenu(IMenu? menu)
        {
            if (FechandoActivity()) { return false; }
            iMenu = menu;
            this.MenuInflater.Inflate(Resource.Menu.menAdiconarEscoamentoProdtuo, menu);
            // Hidden in view-only mode, like the add button.
            menu.FindItem(Resource.Id.menAdicionarEscoamentoProduto).SetVisible(!EscoamentoParceiroController.ModoVisualizacao);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menAdicionarEscoamentoProduto:
                    var intent = new Android.Content.Intent(this, typeof(EscoamentoParceiroProdutoActivity));
                    StartActivityForResult(intent, 0);
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        protected override void OnActivityResult(int requestCode, [Android.Runtime.GeneratedEnum] Android.App.Result resultCode, Android.Content.Intent? data)
        {
            // Every result reloads the list, whatever the request or result code. The task is not
            // awaited.
            PreencheListaProdutosAsync();
            base.OnActivityResult(requestCode, resultCode, data);
        }

        /// <summary>
        /// Called by EscoamentoDeProdutoAdapter. The value passed in is ignored, and the whole list
        /// is reloaded.
        /// </summary>
        public async Task onEvent(int data)
        {
            await PreencheListaProdutosAsync();
        }

        private void ovLV_Listagem_ItemClick(object? sender, AdapterView.ItemClickEventArgs e)
        {
            // Opens the tapped record with its IDs passed as extras. IDClasseDeProduto.Value
            // throws if the record has no product class.
            var item = ObjectTypeHelper.Cast<EscoamentoProduto>(e.Parent.GetItemAtPosition(e.Position));

            var intent = new Android.Content.Intent(this, typeof(EscoamentoParceiroProdutoActivity));
            intent.PutExtra("IDEscoamentoProduto", item.IDEscoamentoProduto);
            intent.PutExtra("IDProduto", item.IDProduto);
            intent.PutExtra("IDClasseProduto", item.IDClasseDeProduto.Value);
            DroidUtils.AbreActivity(intent, 2, null);
        }
    }
}
