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
    /// The attachments of one expense of the request (extra IDSolicitacaoReembolsoDespesas), as stored.
    /// </summary>
    [Activity(Label = "ReembolsoDespesasDespesasAnexoListagemActivity", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ReembolsoDespesasDespesasAnexoListagemActivity : CRMActivity
    {
        private ListView ovLV_Listagem => FindViewById<ListView>(Resource.Id.ovLV_Listagem);
        private LinearLayout ovLL_empty => FindViewById<LinearLayout>(Resource.Id.ovLL_empty);

        public ReembolsoDespesasDespesasAnexoListagemActivity() : base(Resource.String.reembolso_despesas_titulo, string.Empty, true, false) { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.reembolso_despesas_lista);
            IDSolicitacaoReembolsoDespesas = Intent.GetLongExtra("IDSolicitacaoReembolsoDespesas", -1);
            PreencherLista();
        }

        private void PreencherLista()
        {
            var lista = IDSolicitacaoReembolsoDespesas > 0 ? new SolicitacaoReembolsoDespesasAnexoDAO().GetListAnexoByIDSolicitacaoReembolsoDespesa(IDSolicitacaoReembolsoDespesas) : new List<SolicitacaoReembolsoDespesasAnexo>();
            ovLV_Listagem.Adapter = new ReembolsoDespesasDespesasAnexoListagemAdapter(this, lista);
            ovLL_empty.Visibility = lista.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
        }

        private long IDSolicitacaoReembolsoDespesas;
    }
}
