using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.activities.plantio;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.utils;

using CRM.Entidades.entidades;
using CRM.Regras.regras;

using File = Java.IO.File;

namespace com.pelnedex.crm.activities.preplantio
{
    /// <summary>
    /// One image of a pre-planting: shows a stored image (extra IDPrePlantioImagem) or the picked
    /// file (extra pathImagem) with its note, and saves or removes it for the pre-planting
    /// (extra IDPrePlantio). Opened by ConsultaPrePlantioImagemActivity, as
    /// PlantioColheitaImagemActivity is for plantings.
    /// </summary>
    [Activity(Label = "PrePlantioImagemActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class PrePlantioImagemActivity : CRMActivity
    {
        private ImageView ovIV_Imagem => FindViewById<ImageView>(Resource.Id.ovIV_Imagem);
        private EditText ovTXT_Observacao => FindViewById<EditText>(Resource.Id.ovTXT_Observacao);

        bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);
        private PrePlantioImagem prePlantioImagem;

        private File dir;
        private File file;

        private long IDPrePlantio;
        private long IDPrePlantioImagem;

        private bool alterouBitmap;
        private string pathImagem;
        private Bitmap bitmap;
        private bool salvando;

        public PrePlantioImagemActivity() : base(Resource.Layout.CrmLayout, string.Empty)
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.form_plantiocolheitaimagem);

            IDPrePlantio = Intent.GetLongExtra("IDPrePlantio", -1);
            IDPrePlantioImagem = Intent.GetLongExtra("IDPrePlantioImagem", -1);

            if (DroidUtils.DispositivoTiraFotos())
                dir = DroidUtils.CriarDiretorioDeFotos();

            if (IDPrePlantioImagem != -1)
            {
                prePlantioImagem = new PrePlantioImagemBO().Get(IDPrePlantioImagem);
                ovTXT_Observacao.Text = prePlantioImagem.Observacao;
                bitmap = DroidUtils.LoadAndResizeBitmap(prePlantioImagem.Imagem, 480, 640);
                ovIV_Imagem.SetImageBitmap(bitmap);
            }
            else if (!string.IsNullOrEmpty(Intent.GetStringExtra("pathImagem")))
            {
                pathImagem = Intent.GetStringExtra("pathImagem");
                alterouBitmap = true;
                SetImagem();
            }

            ovIV_Imagem.Click += ovIV_Imagem_Click;
        }

        private async void SetImagem()
        {
            bitmap = await DroidUtils.ExecuteTask(() => { return DroidUtils.LoadAndResizeBitmap(pathImagem, 480, 640); });
            RunOnUiThread(() => ovIV_Imagem.SetImageBitmap(bitmap));
        }

        private void ovIV_Imagem_Click(object sender, EventArgs e)
        {
            if (!permiteEditarAtendimentoRetroativo)
                return;

            file = null;
            abreSeletorPopupImagem(GetString(Resource.String.selecione_origem_imagem),
                (s1, e1) => { DroidUtils.SelecionarImagem(); },
                (s1, e1) => { DroidUtils.CapturarImagem(this, dir, out file); });
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.form, menu);
            menu.FindItem(Resource.Id.menu_remove).SetVisible(IDPrePlantioImagem != -1 && permiteEditarAtendimentoRetroativo);
            menu.FindItem(Resource.Id.menu_save).SetVisible(permiteEditarAtendimentoRetroativo);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menu_remove:
                    abreConfirmacao(Resource.String.titulo_confirmacao, Resource.String.certeza_que_deseja_excluir, (s1, e1) =>
                    {
                        new PrePlantioImagemBO().Excluir(prePlantioImagem.IDPrePlantioImagem);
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

        /// <summary>
        /// A new image, or a stored one whose picture was replaced, is read from its file, resized
        /// to the configured pixel size and checked against the configured maximum size before
        /// saving; a stored image with only its note changed keeps its picture.
        /// </summary>
        private async void Salvar()
        {
            if (salvando)
                return;
            salvando = true;
            try
            {
                if (prePlantioImagem == null)
                    prePlantioImagem = new PrePlantioImagem() { IDPrePlantio = IDPrePlantio };

                if (alterouBitmap)
                {
                    byte[] imageByte = DroidUtils.PathToByte(pathImagem);
                    int? valorRedimensionar = Convert.ToInt32(ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.TAMANHO_IMAGEM_PIXEL)?.valor);
                    if (valorRedimensionar != null)
                        imageByte = DroidUtils.ResizeImage(imageByte, (int)valorRedimensionar);

                    var result = await PlantioColheitaImagemActivity.TamanhoImagemPermitido(imageByte.Length);
                    if (result.Item1 == false)
                    {
                        DCUtils.MostraMensagem(string.Empty, string.Format(GetString(Resource.String.imagem_tamanho_excedido), result.Item2));
                        return;
                    }
                    prePlantioImagem.Imagem = imageByte;
                    prePlantioImagem.ImagemNome = null;
                }
                prePlantioImagem.Observacao = ovTXT_Observacao.Text;

                new PrePlantioImagemBO().Salvar(prePlantioImagem);
                SetResult(Result.Ok);
                Finish();
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(string.Empty, string.Format("Problemas ao salvar a imagem:{0}", ex.Message));
                DCUtils.EnviaInsights(ex, string.Format("Problemas ao salvar a imagem:{0}", ex.Message));
            }
            finally
            {
                salvando = false;
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            switch (requestCode)
            {
                case DroidUtils.REQUEST_SELECIONAR_IMAGEM:
                    if (resultCode == Result.Ok && data != null)
                    {
                        alterouBitmap = true;
                        pathImagem = DroidUtils.GetPathToImage(data.Data);
                        SetImagem();
                    }
                    break;
                case DroidUtils.REQUEST_CAPTURAR_IMAGEM:
                    if (file != null && file.Exists())
                    {
                        alterouBitmap = true;
                        pathImagem = file.Path;
                        SetImagem();
                    }
                    break;
            }
        }
    }
}
