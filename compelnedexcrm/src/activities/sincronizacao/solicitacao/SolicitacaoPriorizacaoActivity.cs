using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.solicitacao;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.solicitacao;
using com.pelnedex.crm.arquitetura.repository.itemquestionariosolicitacao;
using com.pelnedex.crm.arquitetura.repository.itemquestionariosolicitacaoaplicado;
using com.pelnedex.crm.domain.itemquestionariosolicitacao;
using com.pelnedex.crm.domain.itemquestionariosolicitacaoaplicado;

namespace com.pelnedex.crm.activities.sincronizacao.solicitacao
{
    /// <summary>
    /// The prioritisation questionnaire of the current request's type: each question is answered
    /// with a value (1 to 10) and the level the weighted sum falls in is shown as answers change.
    /// Confirming stores every answer of the request; the request screen then reads its level.
    /// </summary>
    [Activity(Label = "SolicitacaoPriorizacaoActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class SolicitacaoPriorizacaoActivity : CRMActivity
    {
        private ListView ovLV_Priorizacao { get { return FindViewById<ListView>(Resource.Id.LV_SolicitacaoPriorizacao); } }
        private LinearLayout empty { get { return FindViewById<LinearLayout>(Resource.Id.empty); } }
        private EditText ovETX_DescricaoTEMP { get { return FindViewById<EditText>(Resource.Id.ovETX_DescricaoTEMP); } }

        private List<ItemQuestionarioSolicitacao> itens = new List<ItemQuestionarioSolicitacao>();

        public SolicitacaoPriorizacaoActivity() : base(Resource.String.solicitacao_priorizacao_titulo, "", true)
        {
        }

        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.layout_solicitacao_priorizacao);
            var solicitacao = RegraSolicitacao.solicitacao;
            itens = await ItemQuestionarioSolicitacaoRepository.Instance.GetItemQuestionarioSolicitacao(solicitacao.IDTipoSolicitacao, solicitacao.IDSolicitacao) ?? new List<ItemQuestionarioSolicitacao>();
            // Answers already stored count toward the level from the start.
            foreach (var item in itens.Where(i => i.ValorInformado != 0M))
            {
                item.ValorMarcado = item.ValorInformado;
                item.Valor = item.Peso * item.ValorInformado;
            }
            var nivel = await ItemQuestionarioSolicitacaoRepository.Instance.GetNivelPriorizacaoSolicitacao(solicitacao.IDSolicitacao, solicitacao.IDTipoSolicitacao);
            RunOnUiThread(() =>
            {
                ovETX_DescricaoTEMP.Text = nivel?.Descricao ?? string.Empty;
                ovLV_Priorizacao.Adapter = new SolicitacaoPriorizacaoAdapter(this, itens);
                empty.Visibility = itens.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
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
            if (itens.Any(i => i.ValorMarcado == 0M))
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.msg_solicitacao_priorizacao_responda_questoes));
                return;
            }

            foreach (var item in itens)
            {
                var aplicado = new ItemQuestionarioSolicitacaoAplicado
                {
                    IdItemQuestionarioSolicitacaoAplicado = item.IdItemQuestionarioSolicitacaoAplicado > 0 ? item.IdItemQuestionarioSolicitacaoAplicado : -1,
                    IdItemQuestionarioSolicitacao = item.IdItemQuestionarioSolicitacao,
                    IdSolicitacao = RegraSolicitacao.solicitacao.IDSolicitacao,
                    Valor = Convert.ToInt32(item.ValorMarcado),
                    DataHoraAlteracao = CRM.DAO.Contexto.Instance.DataHoraAtual
                };
                if (!ItemQuestionarioSolicitacaoAplicadoRepository.Instance.Salvar(aplicado))
                    return;
                item.IdItemQuestionarioSolicitacaoAplicado = aplicado.IdItemQuestionarioSolicitacaoAplicado;
            }

            SetResult(Result.Ok);
            Finish();
        }
    }
}
