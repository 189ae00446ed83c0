using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.solicitacao;
using com.pelnedex.crm.arquitetura.repository.solicitacaofeedback;
using com.pelnedex.crm.domain.solicitacaofeedback;

namespace com.pelnedex.crm.activities.sincronizacao.solicitacao
{
    /// <summary>
    /// The customer's feedback on the current request: the date the customer answered, the rating
    /// (0 to 5) and the text. It opens on the feedback already recorded, read-only when the
    /// request's rules lock it; confirming saves it and tells the request screen (Result.Ok).
    /// </summary>
    [Activity(Label = "SolicitacaoFeedbackClienteActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class SolicitacaoFeedbackClienteActivity : CRMActivity
    {
        private EditText ovTXT_DataRetornoCliente { get { return FindViewById<EditText>(Resource.Id.ovTXT_DataRetornoCliente); } }
        private EditText ovTXT_Avaliacao { get { return FindViewById<EditText>(Resource.Id.ovTXT_Avaliacao); } }
        private EditText ovTXT_Descricao { get { return FindViewById<EditText>(Resource.Id.ovTXT_Descricao); } }

        private SolicitacaoFeedback feedback;
        private bool bloqueado;

        public SolicitacaoFeedbackClienteActivity() : base(Resource.String.solicitacao_feedback_cliente_titulo, "", true)
        {
        }

        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.layout_solicitacao_feedback_cliente);
            ovTXT_DataRetornoCliente.Click += OvTXT_DataRetornoCliente_Click;

            feedback = await SolicitacaoFeedbackRepository.Instance.GetSolicitacaoFeedbackAsync(RegraSolicitacao.solicitacao.IDSolicitacao)
                       ?? new SolicitacaoFeedback { IDSolicitacao = RegraSolicitacao.solicitacao.IDSolicitacao };
            bloqueado = await RegraSolicitacao.DeveBloquearEdicaoFeedbackAsync(RegraSolicitacao.solicitacao);
            RunOnUiThread(() =>
            {
                if (feedback.IDSolicitacaoFeedback > 0)
                {
                    ovTXT_DataRetornoCliente.Text = feedback.DataRetornoCliente.ToShortDateString();
                    ovTXT_Avaliacao.Text = feedback.Avaliacao.ToString();
                    ovTXT_Descricao.Text = feedback.Descricao;
                }
                ovTXT_DataRetornoCliente.Enabled = ovTXT_Avaliacao.Enabled = ovTXT_Descricao.Enabled = !bloqueado;
                InvalidateOptionsMenu();
            });
        }

        private void OvTXT_DataRetornoCliente_Click(object sender, EventArgs e)
        {
            var data = ovTXT_DataRetornoCliente.Text.ParseDateTime() ?? CRM.DAO.Contexto.Instance.DataHoraAtual;
            new DatePickerDialog(this, (s, a) => ovTXT_DataRetornoCliente.Text = a.Date.ToShortDateString(), data.Year, data.Month - 1, data.Day).Show();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;
            MenuInflater.Inflate(Resource.Menu.layout_confirm, menu);
            menu.FindItem(Resource.Id.ic_attachment).SetVisible(false);
            menu.FindItem(Resource.Id.ic_confirm).SetVisible(!bloqueado);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.ic_discard:
                    Finish();
                    break;
                case Resource.Id.ic_confirm:
                    Salvar();
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        private void Salvar()
        {
            var data = ovTXT_DataRetornoCliente.Text.ParseDateTime();
            if (data == null || !int.TryParse(ovTXT_Avaliacao.Text?.Trim(), out int avaliacao) || avaliacao < 0 || avaliacao > 5)
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.msg_solicitacao_feedback_informe_avaliacao));
                return;
            }

            feedback.DataRetornoCliente = data.Value;
            feedback.Avaliacao = avaliacao;
            feedback.Descricao = ovTXT_Descricao.Text?.Trim();
            if (SolicitacaoFeedbackRepository.Instance.Salvar(feedback))
            {
                SetResult(Result.Ok);
                Finish();
            }
        }
    }
}
