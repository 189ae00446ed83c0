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
using com.pelnedex.crm.arquitetura.regras.maquinaimagem;
using com.pelnedex.crm.arquitetura.regras.parceiroimagem;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.domain.maquinaimagem;
using com.pelnedex.crm.utils;

using CRM.DAO;

using File = Java.IO.File;

namespace com.pelnedex.crm.activities.parceiro
{
    /// <summary>
    /// One image of a machine of the partner held by RegraParceiro (extras "idMaquina" and
    /// "idMaquinaImagem", empty for a new image taken from the file in "pathImagem"). Tapping the
    /// picture picks or captures another one. Saving and deleting change the machine's image list
    /// in memory through RegraMaquinaImagem; the partner's save writes it.
    /// </summary>
    [Activity(Label = "MaquinaImagemActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class MaquinaImagemActivity : CRMActivity
    {
        private ImageView ovIV_Imagem => FindViewById<ImageView>(Resource.Id.ovIV_Imagem);
        private EditText ovTXT_Observacao => FindViewById<EditText>(Resource.Id.ovTXT_Observacao);

        private MaquinaImagem maquinaImagem;
        private File dir;
        private File file;
        private string pathImagem;
        private Bitmap bitmap;
        private long idMaquina;
        private byte[] imageByte;
        private bool alterouBitmap;
        private bool salvando;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.form_maquinaimagem);

            idMaquina = Convert.ToInt64(Intent.GetStringExtra("idMaquina"));
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("idMaquinaImagem")))
            {
                var tuple = RegraMaquinaImagem.FindMaquinaImagem(Convert.ToInt64(Intent.GetStringExtra("idMaquinaImagem")), idMaquina, true);
                if (!tuple.Item2)
                {
                    DCUtils.MostraMensagem(string.Empty, tuple.Item3);
                    return;
                }
                maquinaImagem = tuple.Item1;
                ovTXT_Observacao.Text = maquinaImagem.observacao;
                imageByte = maquinaImagem.imagem;
                bitmap = DroidUtils.LoadAndResizeBitmap(maquinaImagem.imagem, 480, 640);
                ovIV_Imagem.SetImageBitmap(bitmap);
            }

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
            abreSeletorPopupImagem(GetString(Resource.String.maquina_imagem), (s1, e1) =>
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
            if (requestCode == 1 && data != null)
                pathImagem = DroidUtils.GetPathToImage(data.Data);
            else if (requestCode == 2 && file != null && file.Exists())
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
            menu.FindItem(Resource.Id.menu_remove).SetVisible(maquinaImagem != null && !RegraParceiro.parceiro.bloquearEdicao);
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
                        var tuple = RegraMaquinaImagem.Excluir(maquinaImagem.idMaquinaImagem, idMaquina, true);
                        DCUtils.MostraMensagem(string.Empty, tuple.Item2);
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

                if (maquinaImagem == null)
                    maquinaImagem = new MaquinaImagem { dataCadastro = Contexto.Instance.DataHoraAtual, imagemNome = System.IO.Path.GetFileName(pathImagem) };

                maquinaImagem.idMaquina = idMaquina;
                maquinaImagem.imagem = imageByte;
                maquinaImagem.observacao = ovTXT_Observacao.Text;

                var tuple = RegraMaquinaImagem.SalvarOuAtualizar(maquinaImagem, true);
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
