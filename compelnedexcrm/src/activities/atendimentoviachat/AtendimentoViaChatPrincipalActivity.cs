using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.atendimentoviachat;
using com.pelnedex.crm.utils;
using CRM.DAO.dao;
using CRM.Entidades.entidades;

namespace com.pelnedex.crm.activities.atendimentoviachat
{
    /// <summary>
    /// The open chat conversations with partners, the latest message first. A tap opens the
    /// conversation in ConversaAtendimentoViaChatActivity.
    /// </summary>
    [Activity(Label = "AtendimentoViaChatPrincipalActivity", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class AtendimentoViaChatPrincipalActivity : CRMActivity
    {
        private ListView ovLV_Conversas => FindViewById<ListView>(Resource.Id.ovLV_ConversasAtendimentoViaChat);
        private LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.ovLL_EmptyConversasAtendimentoViaChat);

        private List<AtendimentoViaChatConversa> conversas = new List<AtendimentoViaChatConversa>();

        public AtendimentoViaChatPrincipalActivity() : base(Resource.String.atendimento_via_chat_titulo, string.Empty, true, false) { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.atendimentoviachat_principal);
            ovLV_Conversas.ItemClick += (sender, e) =>
            {
                var intent = new Intent(this, typeof(ConversaAtendimentoViaChatActivity));
                intent.PutExtra("IDAtendimentoViaChatConversa", conversas[e.Position].IDAtendimentoViaChatConversa);
                DroidUtils.AbreActivity(intent, 0);
            };
        }

        protected override async void OnResume()
        {
            base.OnResume();
            if (FechandoActivity()) return;
            // Reading the conversation marks it read, so the badges are refreshed on return.
            await PreencheConversas();
        }

        private async Task PreencheConversas()
        {
            try
            {
                conversas = (await new AtendimentoViaChatConversaDAO().GetLisAsync() ?? new List<AtendimentoViaChatConversa>())
                    .OrderByDescending(c => c.DataUltimaMensagemRecebida ?? DateTime.MinValue).ToList();
                ovLV_Conversas.Adapter = new ConsultaConversasAtivasAdapter(this, conversas, false);
                ovEmpty.Visibility = conversas.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message);
            }
        }
    }
}
