using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.bempatrimonial;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.arquitetura.repository.situacaobem;
using com.pelnedex.crm.arquitetura.repository.tipobempatrimonial;
using com.pelnedex.crm.domain.bempatrimonial;
using com.pelnedex.crm.domain.situacaobem;
using com.pelnedex.crm.domain.tipobempatrimonial;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.activities.parceiro
{
    /// <summary>
    /// One asset of the partner held by RegraParceiro (extras "idBemPatrimonial", "novo" and
    /// "alterado" as text; no id means a new asset). The asset is saved to or deleted from the
    /// partner's asset list in memory through RegraBemPatrimonial; the partner's save writes it.
    /// </summary>
    [Activity(Label = "BensActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class BensActivity : CRMActivity
    {
        private AlertDialog.Builder builder;
        private TableLayout ovParent => FindViewById<TableLayout>(Resource.Id.ovParent);
        private EditText TXT_BemDescricao => FindViewById<EditText>(Resource.Id.TXT_BemDescricao);
        private EditText TXT_BemTipo => FindViewById<EditText>(Resource.Id.TXT_BemTipo);
        private EditText TXT_BemSituacao => FindViewById<EditText>(Resource.Id.TXT_BemSituacao);
        private EditText TXT_BemValor => FindViewById<EditText>(Resource.Id.TXT_BemValor);
        private EditText TXT_BemAno => FindViewById<EditText>(Resource.Id.TXT_BemAno);
        private EditText TXT_BemChassi => FindViewById<EditText>(Resource.Id.TXT_BemChassi);
        private EditText TXT_BemPercentual => FindViewById<EditText>(Resource.Id.TXT_BemPercentual);
        private EditText TXT_BemHorasUso => FindViewById<EditText>(Resource.Id.TXT_BemHorasUso);
        private EditText TXT_BemObservacao => FindViewById<EditText>(Resource.Id.TXT_BemObservacao);

        private BemPatrimonial bemPatrimonial = new BemPatrimonial();

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.activity_bem_incluir);
            FormElements = el.ItensMenu(ovParent, false, false, false);

            if (!string.IsNullOrEmpty(Intent.GetStringExtra("idBemPatrimonial")))
            {
                var tuple = RegraBemPatrimonial.FindBemPatrimonial(Convert.ToInt64(Intent.GetStringExtra("idBemPatrimonial")),
                    Convert.ToBoolean(Intent.GetStringExtra("novo") ?? "False"), Convert.ToBoolean(Intent.GetStringExtra("alterado") ?? "False"));
                if (!tuple.Item2)
                {
                    DCUtils.MostraMensagem(string.Empty, tuple.Item3);
                    return;
                }

                bemPatrimonial = tuple.Item1;
                TXT_BemDescricao.Text = bemPatrimonial.descricao;
                TXT_BemTipo.Text = bemPatrimonial.tipo_descricao;
                TXT_BemSituacao.Text = bemPatrimonial.situacao_descricao;
                TXT_BemValor.Text = bemPatrimonial.valor?.ToString();
                TXT_BemAno.Text = bemPatrimonial.ano?.ToString();
                TXT_BemChassi.Text = bemPatrimonial.chassi;
                TXT_BemPercentual.Text = bemPatrimonial.percentual.ToString();
                TXT_BemHorasUso.Text = bemPatrimonial.horasUso.ToString();
                TXT_BemObservacao.Text = bemPatrimonial.observacao;
            }

            TXT_BemTipo.Click += TXT_BemTipo_Click;
            TXT_BemSituacao.Click += TXT_BemSituacao_Click;

            fv.PrepareValidation(FormElements, RegraParceiro.parceiro.bloquearEdicao);
        }

        private void TXT_BemTipo_Click(object sender, EventArgs e)
        {
            List<TipoBemPatrimonial> tipos = TipoBemPatrimonialRepository.Instance.findTipoBemPatrimonial();
            abreSeletorPopup(GetString(Resource.String.bem_tipo), tipos, (View)sender, (s1, e1) =>
            {
                var tipo = e1.Parent.GetItemAtPosition(e1.Position).Cast<TipoBemPatrimonial>();
                bemPatrimonial.idTipoBemPatrimonial = tipo.idTipoBemPatrimonial;
                bemPatrimonial.tipo_descricao = tipo.descricao;
                TXT_BemTipo.Text = tipo.descricao;
            }, () => DBNull.Value);
        }

        private void TXT_BemSituacao_Click(object sender, EventArgs e)
        {
            List<SituacaoBem> situacoes = SituacaoBemRepository.Instance.Select();
            abreSeletorPopup(GetString(Resource.String.bem_situacao), situacoes, (View)sender, (s1, e1) =>
            {
                var situacao = e1.Parent.GetItemAtPosition(e1.Position).Cast<SituacaoBem>();
                bemPatrimonial.idSituacaoBem = situacao.idSituacaoBem;
                bemPatrimonial.situacao_descricao = situacao.descricao;
                TXT_BemSituacao.Text = situacao.descricao;
            }, () => DBNull.Value);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.menu_tela_cadastro, menu);
            menu.FindItem(Resource.Id.btnSalvar).SetVisible(!RegraParceiro.parceiro.bloquearEdicao);
            menu.FindItem(Resource.Id.btnApagar).SetVisible(bemPatrimonial.idBemPatrimonial != 0 && !RegraParceiro.parceiro.bloquearEdicao);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.btnApagar:
                    abreConfirmacao(ref builder, Resource.String.confirmacao_apagar, Resource.String.confirmacao_msg_apagar, delegate (object s1, DialogClickEventArgs e1)
                    {
                        var tuple = RegraBemPatrimonial.Excluir(bemPatrimonial.idBemPatrimonial, true);
                        DCUtils.MostraMensagem(string.Empty, tuple.Item2);
                        SetResult(Result.Ok);
                        Finish();
                    }, delegate (object s1, DialogClickEventArgs e1) { });
                    break;
                case Resource.Id.btnSalvar:
                    if (SalvarOuAtualizar())
                    {
                        SetResult(Result.Ok);
                        Finish();
                    }
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        public bool SalvarOuAtualizar()
        {
            if (!fv.Validate(FormElements))
                return false;

            bemPatrimonial.idParceiro = RegraParceiro.parceiro.idParceiro;
            bemPatrimonial.descricao = TXT_BemDescricao.Text;
            bemPatrimonial.valor = string.IsNullOrEmpty(TXT_BemValor.Text) ? (decimal?)null : TXT_BemValor.Text.ToDecimalOrDefault();
            bemPatrimonial.ano = int.TryParse(TXT_BemAno.Text, out var ano) ? ano : (int?)null;
            bemPatrimonial.chassi = TXT_BemChassi.Text;
            bemPatrimonial.percentual = TXT_BemPercentual.Text.ToDecimalOrDefault();
            bemPatrimonial.horasUso = TXT_BemHorasUso.Text.ToDecimalOrDefault();
            bemPatrimonial.observacao = TXT_BemObservacao.Text;

            var tuple = RegraBemPatrimonial.SalvarOuAtualizar(bemPatrimonial, true);
            DCUtils.MostraMensagem(string.Empty, tuple.Item2);
            return tuple.Item1;
        }
    }
}
