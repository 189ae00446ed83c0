using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.solicitacao;
using com.pelnedex.crm.arquitetura.repository.solicitacaostatus;
using com.pelnedex.crm.domain.solicitacaostatus;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.enuns;

namespace com.pelnedex.crm.activities.sincronizacao.solicitacao
{
    /// <summary>
    /// Cancels the current request (RegraSolicitacao.solicitacao) with the justification typed:
    /// the cancelled status is recorded, the request keeps the justification and is saved, and
    /// the request screen is told (Result.Ok) so it locks its fields.
    /// </summary>
    [Activity(Label = "SolicitacaoJustificativaCancelamentoActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class SolicitacaoJustificativaCancelamentoActivity : CRMActivity
    {
        private EditText ovTXT_Justificativa { get { return FindViewById<EditText>(Resource.Id.ovTXT_Justificativa); } }

        public SolicitacaoJustificativaCancelamentoActivity() : base(Resource.String.solicitacao_justificativa_cancelamento_titulo, "", true)
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;
            SetContentView(Resource.Layout.solicitacao_justificativa_cancelamento);
            ovTXT_Justificativa.Text = RegraSolicitacao.solicitacao?.JustificativaCancelamento ?? string.Empty;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;
            MenuInflater.Inflate(Resource.Menu.layout_confirm, menu);
            menu.FindItem(Resource.Id.ic_attachment).SetVisible(false);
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
                    Cancelar();
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        private async void Cancelar()
        {
            var justificativa = ovTXT_Justificativa.Text?.Trim();
            if (string.IsNullOrEmpty(justificativa))
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.msg_informe_justificativa_cancelamento));
                return;
            }

            var cancelada = DCStatusSolicitacao.Cancelada;
            var descricao = cancelada.GetAttribute<EnumStatusSolicitacao>().TagTraducao.Traduz();
            if (!SolicitacaoStatusRepository.Instance.Salvar(new SolicitacaoStatus
            {
                IDSolicitacao = RegraSolicitacao.solicitacao.IDSolicitacao,
                IDStatusSolicitacao = (long)cancelada,
                Descricao = descricao
            }))
                return;

            RegraSolicitacao.solicitacao.JustificativaCancelamento = justificativa;
            RegraSolicitacao.solicitacao.IDStatusSolicitacao = (long)cancelada;
            RegraSolicitacao.solicitacao.DescricaoSolicitacaoStatus = descricao;
            if (await RegraSolicitacao.SalvarSolicitacao(RegraSolicitacao.solicitacao, false))
            {
                SetResult(Result.Ok);
                Finish();
            }
        }
    }
}
