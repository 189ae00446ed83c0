/*
 * Android screen that shows, adds, edits or deletes one inspection image and its observation text.
 * OnCreate reads the intent extras, then either decodes a given file path into the preview through
 * SetImagem or loads a stored record through ListaVistoriaImagem. Tapping the image offers gallery
 * or camera, and OnActivityResult stores the new path, clears the preview bitmap, sets
 * alterouBitmap and calls SetImagem again. Salvar turns the picture into bytes, may resize them,
 * checks the size limit, fills the record and sends it to RegraVistoriaImagem.SalvarOuAtualizar,
 * closing on success. The fields bitmap, pathImagem, imageByte and alterouBitmap carry state
 * between these steps.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Views;
using Android.Widget;
using CRM.DAO;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.regras.servicoatendimento;
using com.pelnedex.crm.arquitetura.regras.vistoria;
using com.pelnedex.crm.domain;
using com.pelnedex.crm.domain.ocorrenciavistoriaimagem;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using Java.IO;
using System;
using System.Data;
using System.IO;
using System.Runtime.CompilerServices;

namespace com.pelnedex.crm.activities.vistoria
{
    /// <summary>
    /// Rotation and screen-size changes do not recreate the activity, so the loaded bitmap, path
    /// and flags survive them.
    /// </summary>
    [Activity(Label = "VistoriaImagemActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class VistoriaImagemActivity : CRMActivity
    {
        /// <summary>
        /// The record being edited. It stays null for a new image until Salvar creates one, and
        /// AlterouRegistro returns false while it is null.
        /// </summary>
        OcorrenciaVistoriaImagem ocorrenciaVistoriaImagem;

        /// <summary>
        /// dir is set only when the device takes photos. file is the camera output, cleared on each
        /// image tap and filled by CapturarImagem.
        /// </summary>
        Java.IO.File dir, file;
        long idVistoria;
        /// <summary>
        /// Holds -1 when the intent has no id, which the code treats as a new image. Any other
        /// value selects an existing record.
        /// </summary>
        long? idVistoriaImagem;
        /// <summary>
        /// Set in OnActivityResult when a new picture arrives. For an existing record, Salvar
        /// re-encodes the image only while this is true.
        /// </summary>
        bool alterouBitmap;
        String pathImagem;
        /// <summary>
        /// The downscaled preview. SetImagem decodes pathImagem only while this is null, so callers
        /// clear it before pointing to a new picture.
        /// </summary>
        Bitmap bitmap;
        /// <summary>
        /// For an existing record this starts as the stored bytes, so saving only a new observation
        /// writes the same image back.
        /// </summary>
        byte[] imageByte;
        Android.Net.Uri contentUri;

        /// <summary>
        /// When true, the delete item shows a message instead of asking for confirmation.
        /// </summary>
        bool bloqueado;
        bool removerImagensDaGaleria;
        bool EmFluxo;
        bool salvando;
        /// <summary>
        /// Evaluated once per instance from the current atendimento. When false, image taps are
        /// ignored and the save and delete items are hidden.
        /// </summary>
        bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);

        /// <summary>
        /// Each access looks the view up again, so these work only after SetContentView in
        /// OnCreate.
        /// </summary>
        private ImageView ovIV_Imagem => FindViewById<ImageView>(Resource.Id.ivImagem);
        private EditText ovTXT_Observacao => FindViewById<EditText>(Resource.Id.txtObservacao);
        private CustomFormEditText ovTXT_NomeArquivo => FindViewById<CustomFormEditText>(Resource.Id.txtNomeArquivo);

        /// <summary>
        /// Last path segment of the path from the intent. It is used as the record name only when
        /// the record has no name yet.
        /// </summary>
        private string nomeImagem = "";

        public VistoriaImagemActivity() : base(Resource.Layout.vistoriaImagemActivity, "", false, false)
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // When the base class reports that the activity is closing, setup stops before any
            // view is touched.
            if (FechandoActivity())
            {
                return;
            }

            SetContentView(Resource.Layout.vistoriaImagemActivityLayout);

            bloqueado = Intent.GetBooleanExtra("bloqueado", false);

            idVistoriaImagem = Intent.GetLongExtra("idVistoriaImagem", -1);

            // A path is present when the screen opens with a new picture. For example,
            // "/fotos/IMG_1.jpg" splits on "/" and leaves "IMG_1.jpg" as nomeImagem.
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("pathImagem")))
            {
                pathImagem = Intent.GetStringExtra("pathImagem");
                var nomeImagemArray = pathImagem.Split("/");
                nomeImagem = nomeImagemArray[nomeImagemArray.Length - 1];
                // SetImagem is async, so its decoding may still be running when the code below
                // reads the other extras.
                SetImagem();
            }

            EmFluxo = Intent.GetBooleanExtra("EmFluxo", false);
            idVistoria = Intent.GetLongExtra("idVistoria", -1);

            try
            {
                // Only the value "1" turns removal on. Any exception leaves it false, and
                // SetImagem then refreshes the gallery.
                removerImagensDaGaleria = DataUtils.GetParameterValue("SMART_REMOVER_IMAGENS_GALERIA", Contexto.Instance.IDFilial, true) == "1";
            }
            catch { };

            if (DroidUtils.DispositivoTiraFotos())
                dir = DroidUtils.CriarDiretorioDeFotos();

            // Loads only when an image id was given. On failure the returned message is shown and
            // the fields stay empty.
            ListaVistoriaImagem();

            ovIV_Imagem.Click += ovIV_Imagem_Click;
        }

        void ListaVistoriaImagem()
        {
            Tuple<OcorrenciaVistoriaImagem, bool, String> result = null;
            if (idVistoriaImagem != -1)
            {
                result = RegraVistoriaImagem.FindOcorrenciaVistoriaImagem(idVistoria, (long)idVistoriaImagem, false);
                // The message is shown whether or not the lookup succeeded.
                DCUtils.MostraMensagem(String.Empty, result.Item3);

                if (!result.Item2)
                    return;

                ocorrenciaVistoriaImagem = result.Item1;
                // The preview is decoded within a 480 by 640 bound, while imageByte keeps the full
                // stored bytes.
                bitmap = DroidUtils.LoadAndResizeBitmap(ocorrenciaVistoriaImagem.imagem, 480, 640);
                imageByte = ocorrenciaVistoriaImagem.imagem;
                ovIV_Imagem.SetImageBitmap(bitmap);
                ovTXT_NomeArquivo.Text = ocorrenciaVistoriaImagem.imagemNome;
                ovTXT_Observacao.Text = ocorrenciaVistoriaImagem.observacao;
            }
        }

        /// <summary>
        /// Decodes pathImagem through ExecuteTask, then sets the preview on the UI thread. When
        /// bitmap is already set, it only shows it again, and the file name is filled in only after
        /// decoding.
        /// </summary>
        private async void SetImagem()
        {
            if (bitmap == null)
            {
                bitmap = await DroidUtils.ExecuteTask(() =>
                {
                    return DroidUtils.LoadAndResizeBitmap(pathImagem, 480, 640);
                });
                ovTXT_NomeArquivo.Text = nomeImagem;

                // The gallery refresh is started only when the parameter does not ask for images
                // to be removed from the gallery.
                if (!removerImagensDaGaleria)
                    new RefreshGaleria(pathImagem);
            }

            // View updates must run on the UI thread, and the code may resume here after a
            // background task.
            RunOnUiThread(() =>
            {
                ovIV_Imagem.SetImageBitmap(bitmap);
            });
        }

        void ovIV_Imagem_Click(object sender, EventArgs e)
        {
            if (!permiteEditarAtendimentoRetroativo)
                return;

            // Clearing file means OnActivityResult accepts a capture only when this tap's camera
            // call sets it again.
            file = null;
            // Marked as changed only in OnActivityResult, once a picture is picked or captured.
            abreSeletorPopupImagem(GetString(Resource.String.popup_imagens), (s1, e1) =>
            {
                // Both choices return through OnActivityResult, which tells them apart by request
                // code.
                DroidUtils.SelecionarImagem();
            }, (s1, e1) =>
            {
                DroidUtils.CapturarImagem(this, dir, out file);
            }
                );
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
            {
                return false;
            }

            MenuInflater.Inflate(Resource.Menu.ovMenuEditar, menu);
            // Delete needs a record id and edit permission. Save needs only the permission.
            menu.FindItem(Resource.Id.ovMenuItemCancelar).SetVisible(idVistoriaImagem.HasValue && permiteEditarAtendimentoRetroativo);
            menu.FindItem(Resource.Id.ovMenuItemSalvar).SetVisible(permiteEditarAtendimentoRetroativo);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.ovMenuItemCancelar:
                    if (bloqueado)
                    {
                        DCUtils.MostraMensagem(String.Empty, Resource.String.vistoria_imagem_processada);
                    }
                    else
                    {
                        // On confirmation the record is deleted. On success the screen closes, and
                        // on failure it stays open showing the message.
                        this.abreConfirmacao(Resource.String.excluir_imagem, Resource.String.excluir,
                            (s1, e1) =>
                            {
                                var resultExcluir = RegraVistoriaImagem.Excluir((long)idVistoriaImagem);
                                DCUtils.MostraMensagem(String.Empty, resultExcluir.Item2);
                                if (!resultExcluir.Item1)
                                    return;
                                this.Finish();
                            }
                            , (s1, e1) => { }
                            );
                    }
                    break;

                case Resource.Id.ovMenuItemSalvar:
                    Salvar();
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// This is async void, so every exception must be caught here. The catch reports the error
        /// and resets salvando so that a new save can be tried.
        /// </summary>
        async void Salvar()
        {
            try
            {
                #region salvar
                bool falhou = false;
                if (!salvando)
                    await DroidUtils.ExecuteTask(async () =>
                    {
                        // Set inside the task, so a repeated tap finds it true and starts no
                        // second save task.
                        salvando = true;
                        //Atualizar Imagem
                        if (idVistoriaImagem != -1)
                        {
                            if (AlterouRegistro())
                            {
                                if (alterouBitmap)
                                {
                                    // An empty path means the image exists only as the bitmap.
                                    // Otherwise the file bytes are read at full size.
                                    if (pathImagem.IsNullOrEmpty())
                                    {
                                        imageByte = DroidUtils.BitmapToByteArray(bitmap);
                                    }
                                    else
                                    {
                                        imageByte = DroidUtils.PathToByte(pathImagem);
                                    }

                                    // The limit can be null. In that case the bytes keep their
                                    // size.
                                    var tamanhoMaximoPixels = RegraServicoAtendimentoImagem.TAMANHO_MAXIMO_EM_PIXELS;

                                    if (tamanhoMaximoPixels != null)
                                    {
                                        imageByte = DroidUtils.ResizeImage(imageByte, (int)tamanhoMaximoPixels);
                                    }

                                    // The check runs after resizing, so the limit applies to the
                                    // bytes that are actually stored. Item2 holds the value placed
                                    // into the warning text.
                                    var resultTamanho = await RegraServicoAtendimentoImagem.TamanhoImagemPermitido(imageByte.Length);
                                    if (!resultTamanho.Item1)
                                    {
                                        DCUtils.MostraMensagem(String.Empty, String.Format(GetString(Resource.String.aviso_imagem_limite_tamanho), resultTamanho.Item2));
                                        // Returning here marks the save as failed, so the code
                                        // after the await resets salvando and keeps the screen open.
                                        falhou = true;
                                        return;
                                    }
                                }
                                else
                                {
                                    // Only the observation changed, so imageByte still holds the
                                    // loaded bytes.
                                    alterouBitmap = false;
                                }
                                ocorrenciaVistoriaImagem = ocorrenciaVistoriaImagem ?? new OcorrenciaVistoriaImagem();
                                ocorrenciaVistoriaImagem.idVistoria = idVistoria;
                                // Keeping the id here makes SalvarOuAtualizar update the existing
                                // record.
                                ocorrenciaVistoriaImagem.idVistoriaImagem = idVistoriaImagem;
                                ocorrenciaVistoriaImagem.imagem = imageByte;
                                if (String.IsNullOrEmpty(ocorrenciaVistoriaImagem.imagemNome))
                                {
                                    ocorrenciaVistoriaImagem.imagemNome = nomeImagem;
                                }
                                ocorrenciaVistoriaImagem.observacao = ovTXT_Observacao.Text;
                                var result = RegraVistoriaImagem.SalvarOuAtualizar(ocorrenciaVistoriaImagem);
                                DCUtils.MostraMensagem(String.Empty, result.Item2);
                                if (!result.Item1)
                                {
                                    falhou = true;
                                    return;
                                }
                            }
                        }
                        else
                        {
                            // A new image is always read from pathImagem, whether or not
                            // alterouBitmap is set.
                            imageByte = DroidUtils.PathToByte(pathImagem);

                            var tamanhoMaximoPixels = RegraServicoAtendimentoImagem.TAMANHO_MAXIMO_EM_PIXELS;

                            if (tamanhoMaximoPixels != null)
                            {
                                imageByte = DroidUtils.ResizeImage(imageByte, (int)tamanhoMaximoPixels);
                            }

                            var resultTamanho = await RegraServicoAtendimentoImagem.TamanhoImagemPermitido(imageByte.Length);
                            if (!resultTamanho.Item1)
                            {
                                DCUtils.MostraMensagem(String.Empty, String.Format(GetString(Resource.String.aviso_imagem_limite_tamanho), resultTamanho.Item2));
                                falhou = true;
                                return;
                            }
                            // No idVistoriaImagem is assigned here, so the record is saved as a
                            // new one.
                            ocorrenciaVistoriaImagem = ocorrenciaVistoriaImagem ?? new OcorrenciaVistoriaImagem();
                            ocorrenciaVistoriaImagem.idVistoria = idVistoria;
                            ocorrenciaVistoriaImagem.imagem = imageByte;
                            if (String.IsNullOrEmpty(ocorrenciaVistoriaImagem.imagemNome))
                            {
                                ocorrenciaVistoriaImagem.imagemNome = nomeImagem;
                            }
                            ocorrenciaVistoriaImagem.observacao = ovTXT_Observacao.Text;
                            var result = RegraVistoriaImagem.SalvarOuAtualizar(ocorrenciaVistoriaImagem);
                            DCUtils.MostraMensagem(String.Empty, result.Item2);
                            if (!result.Item1)
                            {
                                falhou = true;
                                return;
                            }
                        }
                        #endregion
                    });
                // This runs after every return inside the task; the screen stays open after a
                // failed save and closes otherwise.
                salvando = false;
                if (falhou)
                    return;
                //Finaliza a Activity
                this.Finish();
            }
            catch (Exception e)
            {
                salvando = false;
                DCUtils.MostraMensagem(String.Empty, String.Format("Problemas ao salvar a imagem:{0}", e.Message));
                DCUtils.EnviaInsights(e, String.Format("Problemas ao salvar a imagem:{0}", e.Message));
            }
        }

        /// <summary>
        /// For example, with a stored observation of "ok", the same text in the field and no new
        /// picture, this returns false.
        /// </summary>
        private bool AlterouRegistro()
        {
            if (ocorrenciaVistoriaImagem == null)
                return false;

            var alterouObservacao = ocorrenciaVistoriaImagem.observacao != ovTXT_Observacao.Text;
            return alterouBitmap || alterouObservacao;
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            try
            {
                switch (requestCode)
                {
                    case DroidUtils.REQUEST_SELECIONAR_IMAGEM:
                        if (resultCode == Result.Ok && data != null)
                        {
                            // Clearing the bitmap makes SetImagem decode the chosen picture
                            // instead of showing the old one again.
                            bitmap = null;
                            alterouBitmap = true;
                            Android.Net.Uri uri = data.Data;
                            pathImagem = DroidUtils.GetPathToImage(uri);
                            SetImagem();
                        }
                        break;
                    case DroidUtils.REQUEST_CAPTURAR_IMAGEM:
                        // The scan broadcast is sent before the file check, so it goes out on
                        // every capture result.
                        var mediaScanIntent = new Intent(Intent.ActionMediaScannerScanFile);
                        mediaScanIntent.SetData(contentUri);
                        this.SendBroadcast(mediaScanIntent);
                        // resultCode is not checked here. Whether the capture file exists decides
                        // if a photo was taken.
                        if (file != null && file.Exists())
                        {
                            pathImagem = file.Path;
                            bitmap = null;
                            alterouBitmap = true;
                            SetImagem();
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                // Errors are reported and shown, and the screen stays open with its previous
                // state.
                DCUtils.EnviaInsights(e);
                DCUtils.MostraMensagem(String.Empty, Resources.GetString(Resource.String.excep_imagem) + System.Environment.NewLine + e.Message);
            }
        }
    }
}
