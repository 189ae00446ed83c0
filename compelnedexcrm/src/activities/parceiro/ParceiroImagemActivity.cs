using System;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.arquitetura.regras.parceiroimagem;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.domain.parceiroimagem;
using com.pelnedex.crm.utils;

using CRM.DAO;

using File = Java.IO.File;

namespace com.pelnedex.crm.activities.parceiro
{
    /// <summary>
    /// One image of the partner held by RegraParceiro (extra "idParceiroImagem"; empty for a new
    /// image taken from the file in "pathImagem"). Tapping the picture picks or captures another
    /// one. Saving and deleting change the partner's image list in memory through
    /// RegraParceiroImagem; the partner's save writes it. The images of other records of the partner
    /// derive from it and override the layout, the picker's title and the image's load, save and delete.
    /// </summary>
    [Activity(Label = "ParceiroImagemActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ParceiroImagemActivity : CRMActivity
    {
        private ImageView ovIV_Imagem => FindViewById<ImageView>(Resource.Id.ovIV_Imagem);
        private EditText ovTXT_Observacao => FindViewById<EditText>(Resource.Id.ovTXT_Observacao);

        private ParceiroImagem parceiroImagem;
        private File dir;
        private File file;
        protected string pathImagem;
        private Bitmap bitmap;
        private byte[] imageByte;
        private bool alterouBitmap;
        private bool salvando;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity())
                return;

            SetContentView(Formulario);

            if (!CarregaImagem())
                return;

            if (!string.IsNullOrEmpty(Intent.GetStringExtra("pathImagem")))
            {
                pathImagem = Intent.GetStringExtra("pathImagem");
                alterouBitmap = true;
                SetImagem();
            }

            if (DroidUtils.DispositivoTiraFotos())
                dir = DroidUtils.CriarDiretorioDeFotos();

            ovIV_Imagem.Click += ovIV_Imagem_Click;
        }

        protected virtual int Formulario => Resource.Layout.form_parceiroimagem;

        protected virtual int TituloSeletor => Resource.String.parceiro_imagem;

        protected virtual bool TemImagem => parceiroImagem != null;

        /// <summary>Shows the image of the extras; false when it is not found (the message is shown).</summary>
        protected virtual bool CarregaImagem()
        {
            if (string.IsNullOrEmpty(Intent.GetStringExtra("idParceiroImagem")))
                return true;
            var tuple = RegraParceiroImagem.FindParceiroImagem(Convert.ToInt64(Intent.GetStringExtra("idParceiroImagem")), true);
            if (!tuple.Item2)
            {
                DCUtils.MostraMensagem(string.Empty, tuple.Item3);
                return false;
            }
            parceiroImagem = tuple.Item1;
            MostraImagem(parceiroImagem.imagem, parceiroImagem.observacao);
            return true;
        }

        protected void MostraImagem(byte[] imagem, string observacao)
        {
            ovTXT_Observacao.Text = observacao;
            imageByte = imagem;
            bitmap = DroidUtils.LoadAndResizeBitmap(imagem, 480, 640);
            ovIV_Imagem.SetImageBitmap(bitmap);
        }

        /// <summary>Deletes the image shown; answers the message to show.</summary>
        protected virtual string ExcluiImagem() => RegraParceiroImagem.Excluir(parceiroImagem.idParceiroImagem, true).Item2;

        /// <summary>Saves the image shown (new or changed) with its note.</summary>
        protected virtual Tuple<bool, string> GravaImagem(byte[] imagem, string observacao)
        {
            if (parceiroImagem == null)
                parceiroImagem = new ParceiroImagem { dataCadastro = Contexto.Instance.DataHoraAtual, imagemNome = System.IO.Path.GetFileName(pathImagem) };
            else
                parceiroImagem.DataModificacao = Contexto.Instance.DataHoraAtual;

            parceiroImagem.idParceiro = RegraParceiro.parceiro.idParceiro;
            parceiroImagem.imagem = imagem;
            parceiroImagem.observacao = observacao;
            return RegraParceiroImagem.SalvarOuAtualizar(parceiroImagem, true);
        }

        private async void SetImagem()
        {
            bitmap = await DroidUtils.ExecuteTask(() => { return DroidUtils.LoadAndResizeBitmap(pathImagem, 480, 640); });
            RunOnUiThread(() => ovIV_Imagem.SetImageBitmap(bitmap));
        }

        private void ovIV_Imagem_Click(object sender, EventArgs e)
        {
            if (RegraParceiro.parceiro.bloquearEdicao)
                return;

            file = null;
            abreSeletorPopupImagem(GetString(TituloSeletor), (s1, e1) =>
            {
                DroidUtils.SelecionarImagem();
            },
            (s1, e1) =>
            {
                DroidUtils.CapturarImagem(this, dir, out file);
            });
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (resultCode != Result.Ok)
                return;

            // 1: gallery pick, 2: camera capture (the codes DroidUtils opens them with).
            if (requestCode == DroidUtils.REQUEST_SELECIONAR_IMAGEM && data != null)
                pathImagem = DroidUtils.GetPathToImage(data.Data);
            else if (requestCode == DroidUtils.REQUEST_CAPTURAR_IMAGEM && file != null && file.Exists())
                pathImagem = file.Path;
            else
                return;

            alterouBitmap = true;
            SetImagem();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.form, menu);
            menu.FindItem(Resource.Id.menu_remove).SetVisible(TemImagem && !RegraParceiro.parceiro.bloquearEdicao);
            menu.FindItem(Resource.Id.menu_save).SetVisible(!RegraParceiro.parceiro.bloquearEdicao);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menu_remove:
                    abreConfirmacao(Resource.String.titulo_confirmacao, Resource.String.certeza_que_deseja_excluir, (s1, e1) =>
                    {
                        DCUtils.MostraMensagem(string.Empty, ExcluiImagem());
                        SetResult(Result.Ok);
                        Finish();
                    }, (s1, e1) => { });
                    break;

                case Resource.Id.menu_save:
                    Salvar();
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        private async void Salvar()
        {
            if (salvando)
                return;
            salvando = true;
            try
            {
                if (alterouBitmap)
                {
                    imageByte = DroidUtils.PathToByte(pathImagem);

                    int? valorRedimensionar = Convert.ToInt32(ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.TAMANHO_IMAGEM_PIXEL)?.valor);
                    if (valorRedimensionar != null)
                        imageByte = DroidUtils.ResizeImage(imageByte, (int)valorRedimensionar);

                    var result = await RegraParceiroImagem.TamanhoImagemPermitido(imageByte.Length);
                    if (!result.Item1)
                    {
                        DCUtils.MostraMensagem(string.Empty, string.Format(GetString(Resource.String.imagem_tamanho_excedido), result.Item2));
                        return;
                    }
                }

                if (imageByte == null)
                    return;

                var tuple = GravaImagem(imageByte, ovTXT_Observacao.Text);
                DCUtils.MostraMensagem(string.Empty, tuple.Item2);
                if (tuple.Item1)
                {
                    SetResult(Result.Ok);
                    Finish();
                }
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(string.Empty, string.Format("Problemas ao salvar a imagem:{0}", ex.Message));
            }
            finally
            {
                salvando = false;
            }
        }
    }
}
