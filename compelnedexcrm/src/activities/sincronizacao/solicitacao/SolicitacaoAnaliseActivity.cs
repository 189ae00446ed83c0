using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.solicitacao;
using com.pelnedex.crm.arquitetura.repository.solicitacaoanalise;
using com.pelnedex.crm.domain.solicitacao;

namespace com.pelnedex.crm.activities.sincronizacao.solicitacao
{
    /// <summary>
    /// The analysis of the current request: whether it is well-founded (procedente) or not, with
    /// its text. It opens on the analysis already recorded; confirming saves it by the user in
    /// session, keeps it as RegraSolicitacao.solicitacaoAnalise and tells the request screen.
    /// </summary>
    [Activity(Label = "SolicitacaoAnaliseActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class SolicitacaoAnaliseActivity : CRMActivity
    {
        private RadioButton ovRB_Procedente { get { return FindViewById<RadioButton>(Resource.Id.ovRB_Procedente); } }
        private RadioButton ovRB_Improcedente { get { return FindViewById<RadioButton>(Resource.Id.ovRB_Improcedente); } }
        private EditText ovTXT_Descricao { get { return FindViewById<EditText>(Resource.Id.ovTXT_Descricao); } }

        private SolicitacaoAnalise analise;

        public SolicitacaoAnaliseActivity() : base(Resource.String.solicitacao_analise_titulo, "", true)
        {
        }

        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.layout_solicitacao_analise);
            analise = await SolicitacaoAnaliseRepository.Instance.GetSolicitacaoAnaliseAsync(RegraSolicitacao.solicitacao.IDSolicitacao)
                      ?? new SolicitacaoAnalise { IDSolicitacao = RegraSolicitacao.solicitacao.IDSolicitacao };
            RunOnUiThread(() =>
            {
                ovRB_Procedente.Checked = analise.Procedente == true;
                ovRB_Improcedente.Checked = analise.Improcedente == true;
                ovTXT_Descricao.Text = analise.Descricao;
                bool bloqueado = RegraSolicitacao.DeveBloquearEdicao(RegraSolicitacao.solicitacao);
                ovRB_Procedente.Enabled = ovRB_Improcedente.Enabled = ovTXT_Descricao.Enabled = !bloqueado;
            });
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;
            MenuInflater.Inflate(Resource.Menu.layout_confirm, menu);
            menu.FindItem(Resource.Id.ic_attachment).SetVisible(false);
            menu.FindItem(Resource.Id.ic_confirm).SetVisible(!RegraSolicitacao.DeveBloquearEdicao(RegraSolicitacao.solicitacao));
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
            if (!ovRB_Procedente.Checked && !ovRB_Improcedente.Checked)
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.msg_solicitacao_analise_informe_resultado));
                return;
            }

            analise.Procedente = ovRB_Procedente.Checked;
            analise.Improcedente = ovRB_Improcedente.Checked;
            analise.Descricao = ovTXT_Descricao.Text?.Trim();
            analise.IDUsuario = MobileContext.Instance.getIdUsuario();
            if (analise.IDSolicitacaoAnalise == -1)
                analise.DataHoraCadastro = CRM.DAO.Contexto.Instance.DataHoraAtual;
            if (SolicitacaoAnaliseRepository.Instance.SalvarOuAtualizar(analise))
            {
                RegraSolicitacao.solicitacaoAnalise = analise;
                SetResult(Result.Ok);
                Finish();
            }
        }
    }
}
