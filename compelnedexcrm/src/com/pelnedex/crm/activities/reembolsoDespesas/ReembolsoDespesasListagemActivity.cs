using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.View;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.adapters.ReembolsoDespesas;
using com.pelnedex.crm.utils;
using CRM.DAO;
using CRM.DAO.dao;
using CRM.Entidades.container.SolicitacaoReembolsoDespesa;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.reembolsoDespesas
{
    /// <summary>
    /// The user's reimbursable field activities and their reimbursement requests, one page for
    /// each request situation (all first). A tap opens the request (ReembolsoDespesasListagemPrincipalAdapter).
    /// </summary>
    [Activity(Label = "ReembolsoDespesasListagemActivity", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ReembolsoDespesasListagemActivity : CRMActivity
    {
        private ViewPager ovVP_Listagem => FindViewById<ViewPager>(Resource.Id.ovVP_ReembolsoDespesasListagem);

        public ReembolsoDespesasListagemActivity() : base(Resource.String.reembolso_despesas_titulo, string.Empty, true, false) { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.reembolso_despesas_listagem);
        }

        protected override async void OnResume()
        {
            base.OnResume();
            if (FechandoActivity()) return;
            try
            {
                // A request may have been saved or sent on the request screen, so the list is
                // read again whenever this screen comes back. On the device the user's own id
                // stands for the server's user hierarchy.
                var lista = await new SolicitacaoReembolsoDAO().GetContainerListagemComFiltrosAsync(null, null, Contexto.Instance.IDUsuario, null, null, null, null, new[] { Contexto.Instance.IDUsuario })
                            ?? new List<ContainerListagemSolicitacaoReembolso>();
                ovVP_Listagem.Adapter = new ReembolsoDespesasListagemPrincipalAdapter(this, lista);
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message);
            }
        }
    }
}
