using System;
using System.IO;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.solicitacao;
using com.pelnedex.crm.arquitetura.repository.solicitacaonotaanexo;
using com.pelnedex.crm.domain.solicitacaonota;

namespace com.pelnedex.crm.activities.sincronizacao.solicitacao
{
    /// <summary>
    /// One attachment of a request note: an image picked or photographed (pathImagem) becomes a
    /// new attachment of the note (IDSolicitacaoNota); an existing one (IDSolicitacaoNotaAnexo) is
    /// shown with its name and remark. Confirming saves it; that is
    /// locked when the note can no longer be edited (another user's note, another day, or a
    /// closed request).
    /// </summary>
    [Activity(Label = "SolicitacaoNotaAnexoActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class SolicitacaoNotaAnexoActivity : CRMActivity
    {
        private ImageView ovIV_Anexo { get { return FindViewById<ImageView>(Resource.Id.ovIV_Anexo); } }
        private EditText ovTXT_AnexoNome { get { return FindViewById<EditText>(Resource.Id.ovTXT_AnexoNome); } }
        private EditText ovTXT_Observacao { get { return FindViewById<EditText>(Resource.Id.ovTXT_Observacao); } }

        private long IDSolicitacaoNota { get { return Convert.ToInt64(Intent.GetStringExtra("IDSolicitacaoNota")); } }
        private long IDSolicitacaoNotaAnexo { get { return Convert.ToInt64(Intent.GetStringExtra("IDSolicitacaoNotaAnexo") ?? "-1"); } }

        private SolicitacaoNotaAnexo anexo;
        private bool bloqueado;

        public SolicitacaoNotaAnexoActivity() : base(Resource.String.solicitacao_nota_anexo_titulo, "", true)
        {
        }

        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.layout_solicitacao_nota_anexo);

            var nota = new SolicitacaoNota
            {
                IDSolicitacaoNota = IDSolicitacaoNota,
                IDUsuario = string.IsNullOrEmpty(Intent.GetStringExtra("IDUsuario")) ? (long?)null : Convert.ToInt64(Intent.GetStringExtra("IDUsuario")),
                IDUsuarioCriador = Convert.ToInt64(Intent.GetStringExtra("IDUsuarioCriador")),
                DataHoraCadastro = DCExtension.ParseDateTime(Intent.GetStringExtra("DataHoraCadastro")).GetValueOrDefault()
            };
            bloqueado = RegraSolicitacao.solicitacao != null && RegraSolicitacao.DeveBloquearEdicaoNotas(RegraSolicitacao.solicitacao, nota);

            if (IDSolicitacaoNotaAnexo > 0)
                anexo = await SolicitacaoNotaAnexoRepository.Instance.GetSolicitacaoNotaAnexoAsync(IDSolicitacaoNotaAnexo);
            if (anexo == null)
            {
                anexo = new SolicitacaoNotaAnexo { IDSolicitacaoNota = IDSolicitacaoNota };
                string pathImagem = Intent.GetStringExtra("pathImagem");
                if (!string.IsNullOrEmpty(pathImagem) && File.Exists(pathImagem))
                {
                    anexo.Anexo = File.ReadAllBytes(pathImagem);
                    anexo.AnexoNome = System.IO.Path.GetFileName(pathImagem);
                }
            }

            RunOnUiThread(() =>
            {
                if (anexo.Anexo != null && anexo.Anexo.Length > 0)
                    ovIV_Anexo.SetImageBitmap(BitmapFactory.DecodeByteArray(anexo.Anexo, 0, anexo.Anexo.Length));
                ovTXT_AnexoNome.Text = anexo.AnexoNome;
                ovTXT_Observacao.Text = anexo.Observacao;
                ovTXT_AnexoNome.Enabled = ovTXT_Observacao.Enabled = !bloqueado;
                InvalidateOptionsMenu();
            });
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
            if (anexo.Anexo == null || anexo.Anexo.Length == 0)
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.msg_solicitacao_nota_anexo_sem_imagem));
                return;
            }

            anexo.AnexoNome = ovTXT_AnexoNome.Text?.Trim();
            anexo.Observacao = ovTXT_Observacao.Text?.Trim();
            if (SolicitacaoNotaAnexoRepository.Instance.Salvar(anexo))
            {
                RegraSolicitacaoNotaAnexo.alterouBitmap = false;
                SetResult(Result.Ok);
                Finish();
            }
        }
    }
}
