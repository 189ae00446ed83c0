using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using com.pelnedex.crm.adapters.atendimentoviachat;
using com.pelnedex.crm.utils;
using CRM.DAO;
using CRM.DAO.dao;
using CRM.Entidades.entidades;
using CRM.Entidades.enums.AtendimentoViaChat;

namespace com.pelnedex.crm.activities.atendimentoviachat
{
    /// <summary>
    /// One chat conversation (extra "IDAtendimentoViaChatConversa"): its messages in order and a
    /// box to write a new one, which is stored as sent by the user. Opening it marks the
    /// conversation read.
    /// </summary>
    [Activity(Label = "ConversaAtendimentoViaChatActivity", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ConversaAtendimentoViaChatActivity : CRMActivity
    {
        private ListView ovLV_Mensagens => FindViewById<ListView>(Resource.Id.ovLV_MensagensAtendimentoViaChat);
        private EditText ovTXT_Mensagem => FindViewById<EditText>(Resource.Id.ovTXT_MensagemAtendimentoViaChat);
        private Button ovBTN_Enviar => FindViewById<Button>(Resource.Id.ovBTN_EnviarAtendimentoViaChat);

        private AtendimentoViaChatConversa conversa;

        public ConversaAtendimentoViaChatActivity() : base(Resource.String.atendimento_via_chat_titulo, string.Empty, true, false) { }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.atendimentoviachat_conversa);

            long IDConversa = Intent.GetLongExtra("IDAtendimentoViaChatConversa", -1);
            conversa = await new AtendimentoViaChatConversaDAO().GetAsync(IDConversa);
            if (conversa == null)
            {
                Finish();
                return;
            }
            Title = conversa.ParceiroNome;

            if (conversa.MsgNaoLidas != 0)
            {
                conversa.MsgNaoLidas = 0;
                await new AtendimentoViaChatConversaDAO().SalvarConversaAsync(conversa);
            }

            ovBTN_Enviar.Click += async (sender, e) => await Enviar();
            await PreencheMensagens();
        }

        private async Task PreencheMensagens()
        {
            var mensagens = await new AtendimentoViaChatMensagemDAO().GetListByConversaAsync(conversa.IDAtendimentoViaChatConversa) ?? new List<AtendimentoViaChatMensagem>();
            ovLV_Mensagens.Adapter = new MensagensAtendimentoViaChatAdapter(this, mensagens);
            if (mensagens.Count > 0)
                ovLV_Mensagens.SetSelection(mensagens.Count - 1);
        }

        private async Task Enviar()
        {
            if (string.IsNullOrWhiteSpace(ovTXT_Mensagem.Text)) return;
            try
            {
                var mensagem = new AtendimentoViaChatMensagem
                {
                    IDAtendimentoViaChatMensagem = DralaTraController.Instance.GetNextID("ATENDIMENTOVIACHATMENSAGEM", "", null, null),
                    IDAtendimentoViaChatConversa = conversa.IDAtendimentoViaChatConversa,
                    IDParceiro = conversa.IDParceiro,
                    DataMensagem = Contexto.Instance.DataHoraAtual,
                    Email = conversa.Email,
                    EmailUsuario = Contexto.Instance.Usuario?.Email ?? string.Empty,
                    IDUsuario = Contexto.Instance.IDUsuario,
                    Mensagem = ovTXT_Mensagem.Text.Trim(),
                    Origem = EOrigemMensagemAtendimentoViaChat.ENVIADA
                };
                await new AtendimentoViaChatMensagemDAO().SalvarConversaAsync(mensagem);
                ovTXT_Mensagem.Text = string.Empty;
                await PreencheMensagens();
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message);
            }
        }
    }
}
