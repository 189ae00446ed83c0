/*
 * Shows one planting/harvest image with its note, lets the user replace the picture and edit the
 * note, and saves or deletes the record through PlantioColheitaImagemBO. An
 * IDPlantioColheitaImagem other than -1 in the intent loads a stored record, while a pathImagem
 * extra supplies the picture for a new one. Picks and captures arrive in OnActivityResult, which
 * clears bitmap, sets alterouBitmap and calls SetImagem to decode the file off the UI thread.
 * Salvar turns the picture into bytes, may resize them, checks them against the configured size
 * limit, writes through SalvarPlantioColheitaImagemImagem and closes the form. bitmap, pathImagem,
 * imageByte and alterouBitmap carry the picture between these steps.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.utils;

using CRM.DAO;
using CRM.Entidades.entidades;
using CRM.Regras.regras;

using Environment = Android.OS.Environment;
using File = Java.IO.File;

namespace com.pelnedex.crm.activities.plantio
{
    [Activity(
            Label = "PlantioColheitaImagemActivity",
            ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize
    )]
    public class PlantioColheitaImagemActivity : CRMActivity
    {
        /// <summary>
        /// Expression-bodied, so each access runs FindViewById again; the layout must be set before
        /// the first use.
        /// </summary>
        private ImageView ovIV_Imagem => FindViewById<ImageView>(Resource.Id.ovIV_Imagem);
        private EditText ovTXT_Observacao => FindViewById<EditText>(Resource.Id.ovTXT_Observacao);

        /// <summary>
        /// Evaluated once when the instance is created; it gates the image click and the save and
        /// remove menu items.
        /// </summary>
        bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);
        private PlantioColheitaImagem plantioColheitaImagem;

        private File dir;
        private File file;

        private long IDPlantioColheita;
        private long? IDPlantioColheitaImagem;

        private bool alterouBitmap;
        private string pathImagem;
        private Bitmap bitmap;

        /// <summary>
        /// Bytes that get stored: filled from the loaded record, or rebuilt from the path or the
        /// bitmap in Salvar.
        /// </summary>
        private byte[] imageByte;
        private Android.Net.Uri contentUri;

        /// <summary>
        /// Set from the per-branch parameter in OnCreate; it is true only when that parameter is
        /// "1".
        /// </summary>
        private bool removerImagensDaGaleria;
        /// <summary>
        /// Set while a save runs, so a second tap on save does nothing until the first one ends.
        /// </summary>
        private bool salvando;

        public PlantioColheitaImagemActivity() : base(Resource.Layout.CrmLayout, string.Empty)
        {

        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.form_plantiocolheitaimagem);

            IDPlantioColheita = Intent.GetLongExtra("IDPlantioColheita", -1);
            // GetLongExtra never returns null, so a missing extra arrives as -1, which means a new
            // image.
            IDPlantioColheitaImagem = Intent.GetLongExtra("IDPlantioColheitaImagem", -1);

            // Path of a picture chosen on the list screen; for a new record it is shown at once.
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("pathImagem")))
            {
                pathImagem = Intent.GetStringExtra("pathImagem");
                SetImagem();
            }

            try
            {
                // A failed read is swallowed and leaves the flag false.
                removerImagensDaGaleria = "1".Equals(DataUtils.GetParameterValue("SMART_REMOVER_IMAGENS_GALERIA", Contexto.Instance.IDFilial, true));
            }
            catch
            {

            }

            if (DroidUtils.DispositivoTiraFotos())
                dir = DroidUtils.CriarDiretorioDeFotos();

            ListaPlantioColheitaImagem();

            ovIV_Imagem.Click += ovIV_Imagem_Click;
        }

        /// <summary>
        /// Edit mode only: loads the record, its note and its picture, whereas with -1 the form
        /// stays empty for a new image.
        /// </summary>
        private void ListaPlantioColheitaImagem()
        {
            if (IDPlantioColheitaImagem != null && IDPlantioColheitaImagem != -1)
            {
                plantioColheitaImagem = new PlantioColheitaImagemBO().Get(IDPlantioColheitaImagem.Value, true);
                ovTXT_Observacao.Text = plantioColheitaImagem.Observacao;
                
                // The display bitmap is decoded down to 480x640, while imageByte keeps the stored
                // bytes, so an unchanged picture is saved as it was.
                bitmap = DroidUtils.LoadAndResizeBitmap(plantioColheitaImagem.Imagem, 480, 640);
                imageByte = plantioColheitaImagem.Imagem;
                ovIV_Imagem.SetImageBitmap(bitmap);
            }
        }

        /// <summary>
        /// Decodes only when bitmap is null, so callers clear it first to show a new file. The
        /// decode runs through ExecuteTask and the view is set back on the UI thread.
        /// RefreshGaleria is run for the path unless gallery images are to be removed.
        /// </summary>
        private async void SetImagem()
        {
            if (bitmap == null)
            {
                bitmap = await DroidUtils.ExecuteTask(() => { return DroidUtils.LoadAndResizeBitmap(pathImagem, 480, 640); });

                if (!removerImagensDaGaleria)
                    new RefreshGaleria(pathImagem);
            }

            RunOnUiThread(() =>
            {
                ovIV_Imagem.SetImageBitmap(bitmap);
            });
        }

        private void ovIV_Imagem_Click(object sender, EventArgs e)
        {
            // Without permission for the record the picture is read-only.
            if (!permiteEditarAtendimentoRetroativo)
                return;

            file = null;
            // Marked as changed only in OnActivityResult, once a picture is picked or captured.

            abreSeletorPopupImagem(GetString(Resource.String.banco_de_precos), (s1, e1) =>
            {
                DroidUtils.SelecionarImagem();
            },

            (s1, e1) =>
            {
                DroidUtils.CapturarImagem(this, dir, out file);
            });
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.form, menu);

            // Remove appears only for a stored record, one whose ID is not -1.
            menu.FindItem(Resource.Id.menu_remove).SetVisible(IDPlantioColheitaImagem != -1 && permiteEditarAtendimentoRetroativo);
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
                        // Deletes by the loaded entity's ID and closes; the list screen reloads on
                        // return.
                        new PlantioColheitaImagemBO().Excluir(plantioColheitaImagem.IDPlantioColheitaImagem, true);
                        Finish();
                    },

                    (s1, e1) =>
                    {
                        return;
                    });

                    break;

                case Resource.Id.menu_save:
                    Salvar();
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Does its work inside ExecuteTask. A stored record is saved only when AlterouRegistro is
        /// true, while a new one always reads its picture from pathImagem. Any exception clears
        /// salvando and shows a message, and the form stays open.
        /// </summary>
        private async void Salvar()
        {
            try
            {
                bool salvou = true;

                if (!salvando)
                {
                    await DroidUtils.ExecuteTask(async () =>
                    {
                        salvando = true;

                        if (IDPlantioColheitaImagem != null && IDPlantioColheitaImagem != -1)
                        {
                            if (AlterouRegistro())
                            {
                                if (alterouBitmap)
                                {
                                    // The file at pathImagem is read when a path is known;
                                    // otherwise the decoded bitmap is converted back to bytes.
                                    if (string.IsNullOrEmpty(pathImagem))
                                        imageByte = DroidUtils.BitmapToByteArray(bitmap);
                                    else
                                        imageByte = DroidUtils.PathToByte(pathImagem);

                                    // The TAMANHO_IMAGEM_PIXEL setting from the configuration
                                    // repository gives the size handed to ResizeImage before the
                                    // byte limit is checked.
                                    int? valorRedimensionar = Convert.ToInt32(ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.TAMANHO_IMAGEM_PIXEL)?.valor);

                                    if (valorRedimensionar != null)
                                        imageByte = DroidUtils.ResizeImage(imageByte, (int)valorRedimensionar);


                                    // The check runs on the resized bytes, so only the final size
                                    // counts against the limit.
                                    var result = await TamanhoImagemPermitido(imageByte.Length);
                                    var tamanhoImagemPermitido = result.Item1;
                                    var tamanhoImagemConfig = result.Item2;

                                    // Too large: a message is shown and the inner task returns
                                    // without saving, and the activity stays open.
                                    if (tamanhoImagemPermitido == false)
                                    {
                                        DCUtils.MostraMensagem(string.Empty, string.Format(GetString(Resource.String.imagem_tamanho_excedido), tamanhoImagemConfig));
                                        salvou = false;
                                        return;
                                    }
                                }
                                else
                                {
                                    alterouBitmap = false;
                                }

                                // Reuses the loaded entity, so an edit updates the existing
                                // record.
                                SalvarPlantioColheitaImagemImagem();
                            }
                        }
                        else
                        {
                            // A new record takes its bytes from pathImagem, which is the path sent
                            // by the list screen or one set by a later pick.
                            imageByte = DroidUtils.PathToByte(pathImagem);

                            int? valorRedimensionar = Convert.ToInt32(ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.TAMANHO_IMAGEM_PIXEL)?.valor);

                            if (valorRedimensionar != null)
                                imageByte = DroidUtils.ResizeImage(imageByte, (int)valorRedimensionar);

                            var result = await TamanhoImagemPermitido(imageByte.Length);
                            var tamanhoImagemPermitido = result.Item1;
                            var tamanhoImagemConfig = result.Item2;

                            if (tamanhoImagemPermitido == false)
                            {
                                DCUtils.MostraMensagem(string.Empty, string.Format(GetString(Resource.String.imagem_tamanho_excedido), tamanhoImagemConfig));
                                salvou = false;
                                return;
                            }

                            SalvarPlantioColheitaImagemImagem();
                        }
                    });
                }
                // Runs after the task whether it saved or skipped because a save was running; a
                // stop on the size limit keeps the activity open.
                salvando = false;
                if (salvou)
                    Finish();
            }
            catch (Exception ex)
            {
                salvando = false;
                DCUtils.MostraMensagem(string.Empty, string.Format("Problemas ao salvar a imagem:{0}", ex.Message));
                DCUtils.EnviaInsights(ex, string.Format("Problemas ao salvar a imagem:{0}", ex.Message));
            }
        }

        /// <summary>
        /// Reuses the loaded entity when editing, so the BO saves over the same record, and builds
        /// a new entity otherwise. The name is cleared and the bytes, note and parent ID are
        /// overwritten every time.
        /// </summary>
        private void SalvarPlantioColheitaImagemImagem()
        {
            if (plantioColheitaImagem == null)
                plantioColheitaImagem = new PlantioColheitaImagem();
            plantioColheitaImagem.IDPlantioColheita = IDPlantioColheita;
            plantioColheitaImagem.ImagemNome = null;
            plantioColheitaImagem.Imagem = imageByte;
            plantioColheitaImagem.Observacao = ovTXT_Observacao.Text;

            new PlantioColheitaImagemBO().Salvar(plantioColheitaImagem);
        }

        /// <summary>
        /// Returns whether the size fits, together with the configured TAMANHO_IMAGEM value, which
        /// is read as kilobytes since it is multiplied by 1024. When a path is given, the opened
        /// file's length replaces tamanhoImagem. Example: a value of 500 gives a limit of 500 *
        /// 1024 = 512000 bytes, so 600000 bytes returns (false, 500) and Salvar shows 500 in its
        /// message.
        /// </summary>
        public static async Task<Tuple<bool, int>> TamanhoImagemPermitido(long? tamanhoImagem, string pathImagem = null)
        {
            try
            {
                if (pathImagem != null)
                {
                    var file = await DCUtils.AbrirArquivo(pathImagem);
                    tamanhoImagem = file.Length;
                }

                if (tamanhoImagem > Convert.ToInt32(new ConfiguracoesBO().GetConfiguracao(DCConfiguracao.TAMANHO_IMAGEM).Valor) * 1024)
                    return new Tuple<bool, int>(false, Convert.ToInt32(new ConfiguracoesBO().GetConfiguracao(DCConfiguracao.TAMANHO_IMAGEM).Valor));
                else
                    return new Tuple<bool, int>(true, Convert.ToInt32(new ConfiguracoesBO().GetConfiguracao(DCConfiguracao.TAMANHO_IMAGEM).Valor));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// True only for a loaded record whose image was touched or whose note was changed.
        /// </summary>
        private bool AlterouRegistro()
        {
            if (plantioColheitaImagem == null)
                return false;

            if (alterouBitmap)
                return true;

            // Null and empty notes compare equal, so a record stored without a note does not look
            // changed while the field is empty.
            if ((ovTXT_Observacao.Text ?? string.Empty) != (plantioColheitaImagem.Observacao ?? string.Empty))
                return true;

            return false;
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            try
            {
                switch (requestCode)
                {
                    /* callback da imagem selecionada na área de arquivos do device. */
                    case DroidUtils.REQUEST_SELECIONAR_IMAGEM:
                        // bitmap is cleared so SetImagem decodes the new file, and alterouBitmap
                        // makes Salvar rebuild the bytes.
                        if (resultCode == Result.Ok && data != null)
                        {
                            bitmap = null;
                            alterouBitmap = true;

                            Android.Net.Uri selectedImage = data.Data;
                            pathImagem = DroidUtils.GetPathToImage(selectedImage);
                            SetImagem();
                        }
                        break;
                    case DroidUtils.REQUEST_CAPTURAR_IMAGEM:
                        Intent mediaScanIntent = new Intent(Android.Content.Intent.ActionMediaScannerScanFile);
                        mediaScanIntent.SetData(contentUri);
                        SendBroadcast(mediaScanIntent);

                        // As on the list screen, the result code is not checked; only an existing
                        // capture file replaces the picture.
                        if (file != null && file.Exists())
                        {
                            pathImagem = file.Path;
                            bitmap = null;
                            alterouBitmap = true;

                            SetImagem();
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Errors are reported and shown, and the form stays open with its previous
                // picture.
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, Resources.GetString(Resource.String.erro_geral) + System.Environment.NewLine + ex.Message);
            }
        }
    }
}
