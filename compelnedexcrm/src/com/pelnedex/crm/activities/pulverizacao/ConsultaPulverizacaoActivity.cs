using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.adapters.pulverizacao;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.utils;
using CRM.Entidades.entidades;
using CRM.Regras.regras;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.pulverizacao
{
    /// <summary>
    /// The sprayings recorded in the current visit (RegraAtendimento.atendimento), listed with
    /// PulverizacaoAdapter. Tapping one makes it the spraying being edited
    /// (PulverizacaoController) and opens the spraying screen; the list reloads on return.
    /// </summary>
    [Activity(Label = "ConsultaPulverizacaoActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ConsultaPulverizacaoActivity : CRMActivity
    {
        ListView ovLV_Listagem => FindViewById<ListView>(Resource.Id.ovLV_Listagem);
        LinearLayout ovLV_empty => FindViewById<LinearLayout>(Resource.Id.ovLV_empty);

        private List<PulverizacaoNova> listPulverizacao = new List<PulverizacaoNova>();

        public ConsultaPulverizacaoActivity() : base(Resource.String.PulverizacaoPadraoActivity, "", true) { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;
            SetContentView(Resource.Layout.generic_listview);

            ovLV_Listagem.ItemClick += ovLV_Listagem_ItemClick;
            PreencheTela();
        }

        private void PreencheTela()
        {
            long idAtendimento = RegraAtendimento.atendimento?.idAtendimento ?? -1;
            listPulverizacao = new PulverizacaoNovaBO().GetListPorAtendimento(idAtendimento);
            ovLV_Listagem.Adapter = new PulverizacaoAdapter(this, listPulverizacao);
            ovLV_Listagem.EmptyView = ovLV_empty;
        }

        private void ovLV_Listagem_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            PulverizacaoController.PulverizacaoNovaEntidade = listPulverizacao[e.Position];
            StartActivityForResult(new Intent(this, typeof(ConsultaAssinaturaActivity)), 0);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            PreencheTela();
        }
    }
}
