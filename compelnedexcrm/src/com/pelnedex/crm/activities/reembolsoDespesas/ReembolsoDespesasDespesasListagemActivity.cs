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
    /// The expenses of the request being edited (ReembolsoDespesasController.ContainerReembolsoDespesas); the adapter removes rows and calls onEvent, which refills the list. A tap opens the expense's attachments; the add action opens a new expense (ReembolsoDespesasDespesaActivity).
    /// </summary>
    [Activity(Label = "ReembolsoDespesasDespesasListagemActivity", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ReembolsoDespesasDespesasListagemActivity : CRMActivity, ReembolsoDespesasDespesasListagemAdapter.EventListener
    {
        private ListView ovLV_Listagem => FindViewById<ListView>(Resource.Id.ovLV_Listagem);
        private LinearLayout ovLL_empty => FindViewById<LinearLayout>(Resource.Id.ovLL_empty);

        public ReembolsoDespesasDespesasListagemActivity() : base(Resource.String.reembolso_despesas_titulo, string.Empty, true, false) { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.reembolso_despesas_lista);
            ovLV_Listagem.ItemClick += (s, e) =>
            {
                var despesa = ReembolsoDespesasController.ContainerReembolsoDespesas.Geral.Despesas[e.Position];
                Intent intent = new Intent(this, typeof(ReembolsoDespesasDespesasAnexoListagemActivity));
                intent.PutExtra("IDSolicitacaoReembolsoDespesas", despesa.IDSolicitacaoReembolsoDespesas);
                DroidUtils.AbreActivity(intent, 0);
            };
            PreencherLista();
        }

        private void PreencherLista()
        {
            var lista = ReembolsoDespesasController.ContainerReembolsoDespesas.Geral.Despesas;
            ovLV_Listagem.Adapter = new ReembolsoDespesasDespesasListagemAdapter(this, lista, this);
            ovLL_empty.Visibility = lista.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
        }

        public Task onEvent(int data)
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
                StartActivityForResult(new Intent(this, typeof(ReembolsoDespesasDespesaActivity)), 0);
            return base.OnOptionsItemSelected(item);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            PreencherLista();
        }
    }
}
