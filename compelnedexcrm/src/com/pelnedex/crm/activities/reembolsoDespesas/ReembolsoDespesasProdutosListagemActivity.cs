using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.adapters.ReembolsoDespesas;
using com.pelnedex.crm.utils;
using CRM.DAO.dao;
using CRM.Entidades.entidades;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.reembolsoDespesas
{
    /// <summary>
    /// The products of the request being edited; rows are chosen and removed in the adapter, and the add action appends an empty row to fill in.
    /// </summary>
    [Activity(Label = "ReembolsoDespesasProdutosListagemActivity", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ReembolsoDespesasProdutosListagemActivity : CRMActivity, ReembolsoDespesasProdutosListagemAdapter.EventListener
    {
        private ListView ovLV_Listagem => FindViewById<ListView>(Resource.Id.ovLV_Listagem);
        private LinearLayout ovLL_empty => FindViewById<LinearLayout>(Resource.Id.ovLL_empty);

        public ReembolsoDespesasProdutosListagemActivity() : base(Resource.String.reembolso_despesas_titulo, string.Empty, true, false) { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.reembolso_despesas_lista);

            PreencherLista();
        }

        private void PreencherLista()
        {
            var lista = ReembolsoDespesasController.ContainerReembolsoDespesas.Geral.Produtos;
            ovLV_Listagem.Adapter = new ReembolsoDespesasProdutosListagemAdapter(this, lista, this);
            ovLL_empty.Visibility = lista.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
        }

        public Task onEvent(int data = 0)
        {
            PreencherLista();
            return Task.CompletedTask;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;
            MenuInflater.Inflate(Resource.Menu.reembolso_despesas_lista_menu, menu);
            menu.FindItem(Resource.Id.menu_add_registro).SetVisible(!ReembolsoDespesasController.IsVisualizando);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.menu_add_registro)
            {
                ReembolsoDespesasController.ContainerReembolsoDespesas.Geral.Produtos.Add(new SolicitacaoReembolsoProdutos());
                PreencherLista();
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
