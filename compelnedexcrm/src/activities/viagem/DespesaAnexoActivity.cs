/*
 * Shows one image attachment of a travel expense with an observation text, and lets the user
 * replace the image from the gallery or camera, rotate it, and save or delete it. OnCreate reads
 * ids and an optional image path from the intent extras, then loads any existing record through
 * RegraDespesaAnexo. Picking, capturing and rotating set the shared image path, rotation angle and
 * alterouBitmap flag. Salvar reads that state to build the stored bytes, inserting when no
 * attachment id came in and otherwise updating only when AlterouRegistro reports a change.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.viagem;
using com.pelnedex.crm.domain.despesaanexo;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.com.pelnedex.crm.interfaceUtils;
using CRM.Regras.utils;
using FFImageLoading;
using System;
using System.IO;
using System.Threading.Tasks;
using com.pelnedex.crm.com.pelnedex.crm.interfaceUtils;

namespace com.pelnedex.crm.activities.viagem
{
    /// <summary>
    /// Orientation and screen size changes do not recreate the activity, so the chosen image path,
    /// capture file and rotation angle survive a device rotation.
    /// </summary>
    [Activity(Label = "DespesaAnexoActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class DespesaAnexoActivity : CRMActivity
    {
        private long IDDespesaViagem { get; set; }
        /// <summary>
        /// Null means a new attachment; having a value decides insert versus update in Salvar and
        /// shows the delete menu item.
        /// </summary>
        private long? IDDespesaAnexo { get; set; }

        private DespesaAnexo despesaAnexo { get; set; }
        /// <summary>
        /// Set by an image tap, a gallery pick, a camera capture and a rotation, and read by
        /// AlterouRegistro; only the update branch of Salvar clears it.
        /// </summary>
        private bool alterouBitmap { get; set; }
        private byte[] imagemEmBytes { get; set; }
        /// <summary>
        /// Path of a newly chosen image file; when empty, Salvar falls back to the bytes already
        /// stored in despesaAnexo.
        /// </summary>
        private string caminhoDoArquivoDaImagem { get; set; }
        private Java.IO.File DiretorioDeFotos;
        /// <summary>
        /// Filled through the out parameter of DroidUtils.CapturarImagem and read when the camera
        /// returns, in CarregaImagemNaTela.
        /// </summary>
        private Java.IO.File ArquivoDaImagem;
        private Android.Net.Uri ContentUri { get; set; }
        /// <summary>
        /// Total rotation in degrees that Salvar applies to the image bytes, kept in step with each
        /// 90 degree turn shown on screen.
        /// </summary>
        private float grauDeRotacaoImagem;
        /// <summary>
        /// Guards Salvar so a second save does not run while one is already in progress.
        /// </summary>
        private bool salvando = false;

        /// <summary>
        /// Expression-bodied, so each access performs a new FindViewById lookup.
        /// </summary>
        private ImageView ovIV_Imagem => FindViewById<ImageView>(Resource.Id.ovIV_Imagem);
        private EditText ovTXT_Observacao => FindViewById<EditText>(Resource.Id.ovTXT_Observacao);

        public DespesaAnexoActivity()
            : base(2131559390,
                   "",
                   false,
                   false)
        { }

        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Xamarin.Essentials.Platform.Init(this, savedInstanceState);

            SetContentView(Resource.Layout.despesa);

            // Convert.ToInt64 throws on a non-numeric extra; missing extras leave IDDespesaViagem
            // at 0 and IDDespesaAnexo null.
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("idDespesaViagem")))
                IDDespesaViagem = Convert.ToInt64(Intent.GetStringExtra("idDespesaViagem"));

            if (!string.IsNullOrEmpty(Intent.GetStringExtra("idDespesaAnexo")))
                IDDespesaAnexo = Convert.ToInt64(Intent.GetStringExtra("idDespesaAnexo"));

            // Because OnCreate is async void, the rest of the setup (tap handler, PreencheDados)
            // runs only after this image has loaded. The progress dialog is dismissed even if
            // loading fails.
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("pathImagem")))
            {
                caminhoDoArquivoDaImagem = Intent.GetStringExtra("pathImagem");
                var loading = new utils.componentes.TransparentProgressDialog(this, Resource.Drawable.icone_busca);
                try
                {
                    loading.Show();
                    await SetImagem();
                }
                finally
                {
                    loading.Dismiss();
                }
            }

            // With no current trip the image is not tappable, yet OnCreateOptionsMenu still shows
            // the edit items for that case.
            if (RegraViagem.viagem != null && RegraViagem.viagem.permitirAlteracao)
                ovIV_Imagem.Click += ovIV_Imagem_Click;

            // On devices that cannot take photos, DiretorioDeFotos stays null and is passed as
            // null to CapturarImagem.
            if (DroidUtils.DispositivoTiraFotos())
                DiretorioDeFotos = DroidUtils.CriarDiretorioDeFotos();

            PreencheDados();

            if (RegraViagem.viagem != null && !RegraViagem.viagem.permitirAlteracao)
                ovTXT_Observacao.Enabled = false;
        }


        void ovIV_Imagem_Click(object sender, EventArgs e)
        {
            // The old capture file is cleared so CarregaImagemNaTela does not reuse it. The change
            // flag is set even if the user then dismisses the popup.
            ArquivoDaImagem = null;
            alterouBitmap = true;

            // The gallery and camera results come back through OnActivityResult under
            // REQUEST_SELECIONAR_IMAGEM and REQUEST_CAPTURAR_IMAGEM.
            abreSeletorPopupImagem("Alterar a Imagem", 
                (s1, e1) => { DroidUtils.SelecionarImagem(); }, 
                (s1, e1) => { DroidUtils.CapturarImagem(this, DiretorioDeFotos, out ArquivoDaImagem); },
                null
                );
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.menu_cadastro, menu);

            if (RegraViagem.viagem != null && !RegraViagem.viagem.permitirAlteracao)
            {
                menu.FindItem(Resource.Id.menu_acao_alterar_imagem).SetVisible(false);
                menu.FindItem(Resource.Id.menu_acao_excluir_imagem).SetVisible(false);
                menu.FindItem(Resource.Id.menu_acao_salvar_imagem).SetVisible(false);
            }
            else
            {
                menu.FindItem(Resource.Id.menu_acao_alterar_imagem).SetVisible(true);
                // Delete is offered only for a stored attachment, since the handler reads
                // IDDespesaAnexo.Value.
                menu.FindItem(Resource.Id.menu_acao_excluir_imagem).SetVisible(IDDespesaAnexo.HasValue);
                menu.FindItem(Resource.Id.menu_acao_salvar_imagem).SetVisible(true);
            }

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menu_acao_excluir_imagem:
                    abreConfirmacao(2131558446, Resource.String.excluir_item_carrinho,
                        (s1,e1) => {
                            // The returned message is shown whether or not the delete succeeded;
                            // the activity closes only on success.
                            var (sucesso, msg) = RegraDespesaAnexo.Excluir(IDDespesaViagem, IDDespesaAnexo.Value, false);
                            DCUtils.MostraMensagem(string.Empty, msg);
                            if (!sucesso) return;

                            Finish();
                        },
                        (s1, e1) => {
                            return;
                        },
                        false,
                        false);
                    break;

                case Resource.Id.menu_acao_salvar_imagem:
                    Salvar();
                    break;

                // This item rotates the current image by 90 degrees instead of replacing it.
                case Resource.Id.menu_acao_alterar_imagem:
                    RotacionarImagem();
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        private async Task SetImagem()
        {
            try
            {
                // DownSample(480, 0) limits the displayed width to 480 pixels and keeps the aspect
                // ratio. Only the preview is reduced; Salvar reads the original file.
                await FFImageLoading.TaskParameterPlatformExtensions.IntoAsync<Android.Widget.ImageView>(ImageService.Instance.LoadFile(caminhoDoArquivoDaImagem).DownSample(480, 0, null), ovIV_Imagem);
                GC.Collect();
            }
            catch (System.Exception ex)
            {
                // Errors are shown rather than rethrown, so OnCreate and OnActivityResult carry on
                // after a failed load.
                DCUtils.MostraMensagem(string.Empty, ex.Message);
            }
        }

        private void PreencheDados()
        {
            if (!IDDespesaAnexo.HasValue)
                return;

            // The message is shown even on success. The local despesaAnexo shadows the property,
            // which is why the lines below use this.
            var (despesaAnexo, sucesso, msg) = RegraDespesaAnexo.FindDespesaAnexo(IDDespesaViagem, IDDespesaAnexo.Value, false);
            DCUtils.MostraMensagem(string.Empty, msg);
            if (!sucesso) return;

            this.despesaAnexo = despesaAnexo;

            // Se a blob despesaAnexo é vazia, vai mostrar a imagem da referencia
            if (this.despesaAnexo.imagem == null)
            {
                // The reference path is used only when that file still exists; otherwise the
                // ImageView keeps whatever it already shows.
                if (this.despesaAnexo.imagemReferencia != null && File.Exists(this.despesaAnexo.imagemReferencia))
                {
                    ImageService.Instance.LoadFile(this.despesaAnexo.imagemReferencia).DownSample(0, 0, null).Into(ovIV_Imagem);
                }
            }
            else
            {
                // The stored bytes are wrapped in an already completed task because the loader
                // expects a Task of Stream.
                ImageService.Instance.LoadStream((ct) =>
                {
                    var tcs = new TaskCompletionSource<Stream>();
                    tcs.TrySetResult(new MemoryStream(this.despesaAnexo.imagem));
                    return tcs.Task;
                }).DownSample(480, 0, null).Into(ovIV_Imagem);
            }
            // Only existing records fill the observation; a new attachment starts with an empty
            // field.
            ovTXT_Observacao.Text = this.despesaAnexo.observacao;
            GC.Collect();
        }

        private async void Salvar()
        {
            var loading = new utils.componentes.TransparentProgressDialog(this, Resource.Drawable.icone_busca);
            try
            {
                loading.Show();

                if (!salvando)
                {
                    salvando = true;
                    string imagemNome = string.Empty;
                    if (!string.IsNullOrEmpty(caminhoDoArquivoDaImagem))
                    {
                        // Keeps the last path segment as the file name, e.g.
                        // "/storage/fotos/img_01.jpg" gives "img_01.jpg".
                        var nomeImagem = caminhoDoArquivoDaImagem.Split('/');
                        imagemNome = nomeImagem[nomeImagem.Length - 1].ToString();
                    }

                    imagemEmBytes = caminhoDoArquivoDaImagem.IsNullOrEmpty()
                        ? despesaAnexo.imagem : File.ReadAllBytes(caminhoDoArquivoDaImagem);

                    if (IDDespesaAnexo.HasValue)
                    {
                        // An existing record is saved only when the observation or the image
                        // changed; otherwise control goes straight to Finish.
                        if (AlterouRegistro())
                        {
                            // The rotation is applied to the bytes here. A null result stops the
                            // save and clears the guard so the user can try again.
                            imagemEmBytes = await ImageUtils.ProcessaTratamentoImagemAsync(imagemEmBytes, grauDeRotacaoImagem, true);
                            if (imagemEmBytes == null) { salvando = false; return; }

                            despesaAnexo = despesaAnexo ?? new DespesaAnexo();
                            despesaAnexo.idDespesaAnexo = IDDespesaAnexo.Value;
                            despesaAnexo.idDespesaViagem = IDDespesaViagem;
                            despesaAnexo.imagem = imagemEmBytes;
                            // When no new file was chosen, the stored name is kept.
                            despesaAnexo.imagemNome = !string.IsNullOrEmpty(imagemNome) ? imagemNome : despesaAnexo.imagemNome;
                            despesaAnexo.observacao = ovTXT_Observacao.Text.Trim();
                            alterouBitmap = false;

                            var (sucesso, msg) = RegraDespesaAnexo.SalvarOuAtualizar(despesaAnexo, false);
                            DCUtils.MostraMensagem(string.Empty, msg);
                            if (!sucesso) { salvando = false; return; }
                        }
                    }
                    else
                    {
                        // A new attachment is always processed and inserted, with no change check.
                        imagemEmBytes = await ImageUtils.ProcessaTratamentoImagemAsync(imagemEmBytes, grauDeRotacaoImagem, true);
                        if (imagemEmBytes == null) { salvando = false; return; }

                        despesaAnexo = despesaAnexo ?? new DespesaAnexo();
                        despesaAnexo.idDespesaViagem = IDDespesaViagem;
                        despesaAnexo.imagem = imagemEmBytes;
                        despesaAnexo.observacao = ovTXT_Observacao.Text.Trim();
                        despesaAnexo.imagemNome = imagemNome;
                        // The reference points to the photos directory path from DroidUtils, not
                        // to the chosen file.
                        despesaAnexo.imagemReferencia = DroidUtils.CaminhoDiretorioDeFotos();
                        despesaAnexo.dataCadastro = DateTime.Now;

                        var (sucesso, msg) = RegraDespesaAnexo.SalvarOuAtualizar(despesaAnexo, false);
                        DCUtils.MostraMensagem(string.Empty, msg);
                        if (!sucesso) { salvando = false; return; }
                    }
                    salvando = false;
                }
                // Reached after a successful save, and after an update with nothing to change.
                Finish();
            }
            catch (Exception e)
            {
                // The guard is cleared so the save can be retried. The error is shown to the user
                // and also sent to insights.
                salvando = false;
                DCUtils.MostraMensagem(string.Empty, string.Format("Problemas ao salvar a imagem:{0}", e.Message));
                DCUtils.EnviaInsights(e, string.Format("Problemas ao salvar a imagem:{0}", e.Message));
            }
            finally
            {
                loading.Dismiss();
            }
        }

        private bool AlterouRegistro()
        {
            if (despesaAnexo == null) return false;
            // A null observation counts as empty, so an untouched empty field does not count as a
            // change. The text is trimmed here, just as Salvar trims it.
            if ((despesaAnexo.observacao ?? string.Empty) != ovTXT_Observacao.Text.Trim())
                return true;

            return alterouBitmap;
        }

        protected override async void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            try
            {
                switch (requestCode)
                {
                    case DroidUtils.REQUEST_SELECIONAR_IMAGEM:
                        // A cancelled pick or missing data leaves the current image and flags
                        // unchanged.
                        if (resultCode != Result.Ok || data == null) break;
                        alterouBitmap = true;
                        Android.Net.Uri InternalContentUri = data.Data;
                        // The content URI becomes a file path because SetImagem and Salvar read
                        // images by path.
                        caminhoDoArquivoDaImagem = DroidUtils.GetPathToImage(InternalContentUri);
                        await SetImagem();
                        break;
                    case DroidUtils.REQUEST_CAPTURAR_IMAGEM:
                        // The camera result code is not checked here; CarregaImagemNaTela instead
                        // checks that the capture file exists.
                        await CarregaImagemNaTela();
                        break;
                }
            }
            catch (Exception e)
            {
                DCUtils.EnviaInsights(e);
                DCUtils.MostraMensagem(string.Empty, "Não foi possivel inserir a imagem, por favor tente novamente." + System.Environment.NewLine + e.Message);
            }
        }

        private async Task CarregaImagemNaTela()
        {
            Intent mediaScanIntent = new Intent(Intent.ActionMediaScannerScanFile);
            mediaScanIntent.SetData(ContentUri);
            this.SendBroadcast(mediaScanIntent);

            // A missing capture file is only reported; the image on screen stays as it was.
            if (ArquivoDaImagem == null)
            {
                DCUtils.EnviaInsights(new Exception("A imagem é nula e as coisas não funcionaram muito bem."), "Após o uso da câmera, a variável ArquivoDaImagem ficou nula.");
            }

            // Only an existing capture file becomes the new image path and marks the image as
            // changed.
            if (ArquivoDaImagem != null && ArquivoDaImagem.Exists())
            {
                caminhoDoArquivoDaImagem = ArquivoDaImagem.Path;
                alterouBitmap = true;
                await SetImagem();
            }
        }

        private void RotacionarImagem()
        {
            var loading = new utils.componentes.TransparentProgressDialog(this, Resource.Drawable.icone_busca);
            try
            {
                loading.Show();
                // The angle resets before adding, so repeated taps give 90, 180, 270, 360, then 90
                // again.
                if (grauDeRotacaoImagem == 360)
                    grauDeRotacaoImagem = 0;

                grauDeRotacaoImagem += 90;
                // The displayed bitmap is rotated another 90 degrees on each tap. If the ImageView
                // holds no BitmapDrawable, the cast or the bitmap access throws and the catch
                // shows the message.
                ovIV_Imagem.SetImageBitmap(DroidUtils.RotateBitmap(((Android.Graphics.Drawables.BitmapDrawable)ovIV_Imagem.Drawable).Bitmap, 90f));
                alterouBitmap = true;
            }
            catch (Exception e)
            {
                DCUtils.MostraMensagem(e.Message);
            }
            finally
            {
                loading.Dismiss();
            }
        }
    }
}
