/*
 * Shows a screen to view, create, edit or delete one image attachment of the order held in
 * PVPedidoController.pvPedido. OnCreate reads an optional attachment ID and image path from the
 * intent, then PreencheDados loads the stored attachment and shows its image. Tapping the image
 * picks or takes a photo, which is copied and previewed, and its path is kept in
 * caminhoDoArquivoDaImagem. Salvar calls AssociaValoresCampos to copy the fields and processed
 * image bytes, with the accumulated rotation, onto the attachment, then saves it and updates the
 * order's in-memory Anexos list. Delete removes the record and the list entry before closing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using CRM.DAO;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using CRM.Regras.utils;
using Xamarin.Essentials;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.activities.pvpedido;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.com.pelnedex.crm.interfaceUtils;
using com.pelnedex.crm.utils.componentes;
using FFImageLoading;
using Console = System.Console;
using Exception = System.Exception;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.pvpedido
{
    [Activity(
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize,
        Label = "PVPedidoAnexoActivity")]
    class PVPedidoAnexoActivity : CRMActivity
    {
        /// <summary>
        /// Stays at -1 for a new attachment; any other value means an existing record is loaded,
        /// and it also controls whether the delete item is shown.
        /// </summary>
        private long IDPVPedidoAnexo = -1;
        private PVPedidoAnexo PVPedidoAnexo;
        /// <summary>
        /// Each of these view properties calls FindViewById on every access, so they only work
        /// after SetContentView has run in OnCreate.
        /// </summary>
        private TableLayout ovTL_Parent => FindViewById<TableLayout>(Resource.Id.TL_Parent);
        private ImageView ovIV_Imagem => FindViewById<ImageView>(Resource.Id.IV_Imagem);
        private EditText ovTXT_Descricao => FindViewById<EditText>(Resource.Id.TXT_Descricao);
        private EditText ovTXT_DataRegistro => FindViewById<EditText>(Resource.Id.TXT_DataRegistro);
        
        private EditText ovTXT_TipoDocumento => FindViewById<EditText>(Resource.Id.TXT_TipoDocumento);
        private CategoriaDocumentos categoriaDocumentosSelecionada = null;
        /// <summary>
        /// When set, this path takes precedence over the stored Documento bytes, both for display
        /// in SetImagem and at save time.
        /// </summary>
        private string caminhoDoArquivoDaImagem = null;

        /// <summary>
        /// Total rotation in degrees applied to the image at save time; RotacionarImagem keeps it
        /// in the cycle 90, 180, 270, 360, 90 after the first tap.
        /// </summary>
        private int grauDeRotacaoImagem = 0;

        public List<ItemForm> formElements { get; set; } = new List<ItemForm>();

        private IMenu menu;
        /// <summary>
        /// Evaluated once when the activity is constructed, from the controller's static flags;
        /// view mode without permission to finalize makes the screen read-only.
        /// </summary>
        private bool BloqueiaEdicao = PVPedidoController.ModoVisualizacao && !PVPedidoController.LiberaFinalizar;

        public PVPedidoAnexoActivity() : base(Resource.String.Anexo, "", false, false)
        {
        }

        protected override async void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // If the activity is already closing, the layout and data are never set up.
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.PVPedidoAnexoActivity);

            IDPVPedidoAnexo = this.Intent.GetLongExtra("IDPVPedidoAnexo", -1);
            if (!string.IsNullOrEmpty(this.Intent.GetStringExtra("pathImagem")))
                caminhoDoArquivoDaImagem = this.Intent.GetStringExtra("pathImagem");

            ovIV_Imagem.Click += ovIV_Imagem_Click;
            ovTXT_TipoDocumento.Click += OvTXT_TipoDocumento_Click;

            // The form elements are gathered and validation is prepared only after the data has
            // been loaded into the fields.
            await PreencheDados();

            formElements = el.ItensMenu(ovTL_Parent, false, false, false);
            fv.PrepareValidation(formElements, BloqueiaEdicao, false, PVPedidoController.pvPedido.PVMoedaEntidade);
        }

        private async Task PreencheDados()
        {
            var tpd = new TransparentProgressDialog(this, Resource.Animation.progress_shape);
            try
            {
                tpd.Show();

                // Only an existing attachment is fetched; a new one just shows today's date from
                // Contexto.
                if (IDPVPedidoAnexo != -1)
                {
                    PVPedidoAnexo = await new PVPedidoAnexoBO().GetAsync(IDPVPedidoAnexo, true);
                    ovTXT_Descricao.Text = PVPedidoAnexo.Descricao;
                    ovTXT_DataRegistro.Text = PVPedidoAnexo.DataRegistro.ToShortDateString();
                    ovTXT_TipoDocumento.Text = PVPedidoAnexo.CategoriaDocumentosEntidade.Descricao;
                    categoriaDocumentosSelecionada = PVPedidoAnexo.CategoriaDocumentosEntidade;
                }
                else
                    ovTXT_DataRegistro.Text = Contexto.Instance.DataHoraAtual.Date.ToShortDateString();


                // With no path from the intent, SetImagem falls back to the loaded attachment's
                // Documento bytes.
                await SetImagem(
                    caminhoDoArquivoDaImagem);
            }
            catch (Exception ex)
            {
                // Load errors are shown as a message and the screen stays open; the finally block
                // always hides the progress dialog.
                DCUtils.MostraMensagem(ex.Message, DCMessagePosition.Bottom);
            }
            finally
            {
                tpd.Hide();
            }
        }

        private async void OvTXT_TipoDocumento_Click(object sender, EventArgs e)
        {
            
            // DroidUtils.EditText receives a loader for the category list and the tapped field,
            // and the result feeds the popup below.
            List<CategoriaDocumentos> localDestini =
                await DroidUtils.EditText(async () => await new CategoriaDocumentosBO().GetCategoriaDocumentosAsync(), sender, true);

            abreSeletorPopup(GetString(Resource.String.CategoriaDocumentos), localDestini, (View) sender,
                new EventHandler<AdapterView.ItemClickEventArgs>(async (s1, e1) =>
                {
                    // The chosen item is stored so that AssociaValoresCampos can copy both the
                    // entity and its ID onto the attachment.
                    categoriaDocumentosSelecionada =
                        ObjectTypeHelper.Cast<CategoriaDocumentos>(e1.Parent.GetItemAtPosition(e1.Position));
                    ((EditText) sender).Text = categoriaDocumentosSelecionada.Descricao;
                }), () => DBNull.Value);

        }

        #region set imagem

        private void ovIV_Imagem_Click(object sender, EventArgs e)
        {
            // Both options lead to CarregaImagemNaTela; when the picker or camera returns null,
            // for example because it was cancelled, nothing changes.
            abreSeletorPopupImagem("Alterar a Imagem",
                async (s1, e1) =>
                {
                    var fileResult = await DroidUtils.PickPhotoAsync();

                    if (fileResult != null)
                    {
                        await CarregaImagemNaTela(fileResult);
                    }
                }, async (s1, e1) =>
                {
                    var fileResult = await DroidUtils.TakePhotoFileResultAsync();

                    if (fileResult != null)
                    {
                        await CarregaImagemNaTela(fileResult);
                    }
                });
        }

        #endregion

        #region Menu



        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            
            if (FechandoActivity())
                return false;
            
            this.menu = menu;
            MenuInflater.Inflate(Resource.Menu.PVPedidoAnexoActivity, menu);

            menu.FindItem(Resource.Id.puMenuPVPedidoAnexoRotacionarImagem).SetVisible(true);
            // Delete is offered only for an attachment that already exists and when editing is
            // allowed; rotation is always available.
            menu.FindItem(Resource.Id.puMenuPVPedidoAnexoExcluir).SetVisible(IDPVPedidoAnexo != -1 && !BloqueiaEdicao);
            menu.FindItem(Resource.Id.puMenuPVPedidoAnexoSalvar).SetVisible(!BloqueiaEdicao);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.puMenuPVPedidoAnexoRotacionarImagem:
                    RotacionarImagem();
                    break;
                case Resource.Id.puMenuPVPedidoAnexoExcluir:
                    abreConfirmacao(Resource.String.Sim, Resource.String.ExcluirAnexo,
                        (s1, e1) =>
                        {
                            // After deletion, the order's list is replaced by a filtered copy
                            // without this ID, so the caller's in-memory order no longer shows it.
                            new PVPedidoAnexoBO().Excluir(IDPVPedidoAnexo);
                            PVPedidoController.pvPedido.Anexos = PVPedidoController.pvPedido.Anexos
                                .Where(x => x.IDPVPedidoAnexo != IDPVPedidoAnexo).ToList();
                            Finish();
                        }, (s1, e1) => { });
                    break;
                case Resource.Id.puMenuPVPedidoAnexoSalvar:
                    // Salvar is async void, so this returns before the save finishes; Salvar
                    // itself closes the screen on success.
                    Salvar();
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        private async Task<bool> AssociaValoresCampos()
        {
            // A new attachment starts with ID -1; fields are assigned to the same instance that
            // Salvar later stores.
            PVPedidoAnexo = PVPedidoAnexo ?? new PVPedidoAnexo() {IDPVPedidoAnexo = -1};

           
                // The owning order comes from the shared controller state, and the file name is
                // fixed regardless of where the image came from.
                PVPedidoAnexo.IDPVPedido = PVPedidoController.pvPedido.IDPVPedido;
                PVPedidoAnexo.NomeArquivo = "arquivo.jpg";
          
                
                // A picked file takes precedence over the bytes already on the attachment; Documento
                // is only used when there is no file path. The total rotation is applied at save
                // time, not on each tap.
                var documento =
                    await ImageUtils.ProcessaTratamentoImagemAsync((string.IsNullOrEmpty(caminhoDoArquivoDaImagem) ? PVPedidoAnexo.Documento : File.ReadAllBytes(caminhoDoArquivoDaImagem)), grauDeRotacaoImagem,true);
           
            
                PVPedidoAnexo.Descricao = ovTXT_Descricao.Text;
                if (categoriaDocumentosSelecionada != null)
                {
                    PVPedidoAnexo.CategoriaDocumentosEntidade = categoriaDocumentosSelecionada;
                    PVPedidoAnexo.IDCategoriaDocumento = categoriaDocumentosSelecionada.IDCategoriaDocumentos;
                }
                
            // Fields other than the image are copied onto the attachment before validation, so a
            // failed validation leaves them assigned but not saved.
            if (!fv.Validate(formElements))
                return false;

            // The processed bytes are assigned only after validation passes.
            PVPedidoAnexo.Documento = documento;
            return true;
        }

        #endregion

        private async void Salvar()
        {
            var tpd = new TransparentProgressDialog(this, Resource.Animation.progress_shape);
            try
            {
                tpd.Show();
                if (!await AssociaValoresCampos())
                    return;

                // After a successful save, the attachment is added to the order's Anexos only when
                // no entry with the same ID exists, so re-saving an edited attachment does not
                // duplicate it.
                new PVPedidoAnexoBO().Salvar(PVPedidoAnexo);

                if (!PVPedidoController.pvPedido.Anexos.Any(x =>
                    x.IDPVPedidoAnexo == PVPedidoAnexo.IDPVPedidoAnexo))
                    PVPedidoController.pvPedido.Anexos.Add(PVPedidoAnexo);
                Finish();
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(ex.Message, DCMessagePosition.Bottom);
            }
            finally
            {
                // The dialog is dismissed even when validation fails and the method returns early.
                tpd.Dismiss();
            }
        }

        private async Task CarregaImagemNaTela(FileResult fileResult)
        {
            var tpd = new TransparentProgressDialog(this, Resource.Animation.progress_shape);
            try
            {
                tpd.Show();


                // The photo is copied before use; a null copy is reported through EnviaInsights
                // and leaves the current image and path unchanged.
                var ArquivoDaImagem = await DroidUtils.LoadCopyPhotoAsync(fileResult);
                if (ArquivoDaImagem == null)
                    DCUtils.EnviaInsights(
                        new Exception("A imagem é nula e as coisas não funcionaram muito bem."),
                        "Após o uso da câmera, a variável ArquivoDaImagem ficou nula.");

                // The path is replaced only when the copied file actually exists, so a failed copy
                // keeps the previous selection for saving.
                if (ArquivoDaImagem != null &&
                    ArquivoDaImagem.Exists())
                {
                    caminhoDoArquivoDaImagem = ArquivoDaImagem.Path;
                    await SetImagem(caminhoDoArquivoDaImagem);
                }

            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(ex.Message, DCMessagePosition.Bottom);
            }
            finally
            {
                tpd.Dismiss();
            }
        }

        private async Task SetImagem(string _caminhoDoArquivoDaImagem)
        {
            try
            {
                // The file branch awaits IntoAsync, while the stored-bytes branch starts loading
                // with Into and returns without waiting.
                if (_caminhoDoArquivoDaImagem.IsNullOrEmpty())
                    ImageService.Instance.LoadStream(ct =>
                            Task.FromResult<Stream>(new MemoryStream(PVPedidoAnexo.Documento)))
                        .DownSample().Into(ovIV_Imagem);
                else
                    await ImageService.Instance.LoadFile(_caminhoDoArquivoDaImagem).DownSample().IntoAsync(ovIV_Imagem);

                GC.Collect();
            }
            catch (Exception ex)
            {
                // Image errors are shown with an empty title and are not passed on to the caller,
                // so PreencheDados and CarregaImagemNaTela continue.
                DCUtils.MostraMensagem(string.Empty, ex.Message, DCMessagePosition.Bottom);
            }
        }
        
        private void RotacionarImagem()
        {
            var tpd = new TransparentProgressDialog(this, Resource.Animation.progress_shape);
            try
            {
                tpd.Show();

                // Example: at 360 the next tap resets to 0 and then adds 90, storing 90, which is
                // one quarter turn past a full turn.
                if (grauDeRotacaoImagem == 360)
                    grauDeRotacaoImagem = 0;

                grauDeRotacaoImagem += 90;
                // Only the bitmap on screen is rotated, by one step; the stored bytes are rotated
                // by the total angle in AssociaValoresCampos. If the view holds no BitmapDrawable,
                // the cast throws after the counter has already been increased, and the message is
                // shown.
                ovIV_Imagem.SetImageBitmap(((BitmapDrawable) ovIV_Imagem.Drawable).Bitmap.RotateBitmap(90f));
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(ex.Message, DCMessagePosition.Bottom);
            }
            finally
            {
                tpd.Dismiss();
            }
        }
    }
}
