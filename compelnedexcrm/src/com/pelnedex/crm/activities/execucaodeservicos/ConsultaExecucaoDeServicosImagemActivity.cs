/*
 * Lists the images attached to one service in a grid and lets the user open one or add a new one
 * from the gallery or the camera. OnCreate reads the service id and situation from string extras
 * and fills the grid through ListarImagens, which OnRestart runs again when the user comes back.
 * Tapping a grid item or loading a new photo puts the image in the static
 * SSSolicitacaoImagemController.SSServicoImagem slot on SolicitacaoDeServicosPrincipalActivity. It
 * then starts ExecucaoDeServicosImagemActivity, passing the situation as an extra.
 * OnActivityResult handles request codes 1 and 2 differently: it writes into this class's own
 * static _SSServicoImagem field.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.activities.execucaodeservicos;
using com.pelnedex.crm.adapters.ExecucaoDeServicos;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.utils;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using Drarator.Commom;
using Java.IO;
using Android.Graphics;
using Uri = Android.Net.Uri;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.execucaodeservicos
{
    [Activity(Label = "ConsultaExecucaoDeServicosImagemActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ConsultaExecucaoDeServicosImagemActivity : CRMActivity
    {
        /// <summary>
        /// Both situation values arrive as string extras and are parsed in OnCreate; Situacao is
        /// forwarded to the edit screen on every navigation.
        /// </summary>
        public SSSolicitacao_Situacao? Situacao = null;
        public SSSolicitacao_Situacao_Servico? SituacaoServico = null;

        #region UIControls
        private GridView ovGV_Imagens
        {
            get { return FindViewById<GridView>(Resource.Id.activityConsultaServicoImagem_ovGVImagens); }
        }

        private LinearLayout ovEmptyMessage
        {
            get { return FindViewById<LinearLayout>(Resource.Id.activityConsultaServicoImagem_ovLLEmptyMessage); }
        }
        #endregion

        /// <summary>
        /// Created only when DroidUtils.DispositivoTiraFotos reports that the device can take
        /// photos; otherwise it stays null.
        /// </summary>
        private Java.IO.File dir;

        // Variable to receive the image from the camera
        private Java.IO.File file;
        /// <summary>
        /// Path and bytes of the last image loaded; each gallery, camera or activity-result load
        /// overwrites both before the bytes are copied into an SSServicoImagem.
        /// </summary>
        private string pathImagem;
        private byte[] imageByte;
        /// <summary>
        /// Set from the gallery result under request code 1 and reused as the data of the
        /// media-scan broadcast under request code 2.
        /// </summary>
        private Uri uri;

        /// <summary>
        /// -1 until OnCreate parses the IDSSServico extra; ListarImagens and both image-building
        /// helpers use this value as the owning service id.
        /// </summary>
        long IDSSServico = -1;
        /// <summary>
        /// Static slot filled only by Imagem; it is separate from the controller slot that
        /// ExecucaoDeServicosImagemActivity reads.
        /// </summary>
        public static SSServicoImagem _SSServicoImagem;

        public ConsultaExecucaoDeServicosImagemActivity()
            : base(TZ.TXT_IMAGENS(), "", true)
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // When FechandoActivity returns true, the rest of setup is skipped, so no extras are
            // read and the grid is never filled.
            if (FechandoActivity())
                return;

            // Convert.ToInt64 turns a missing extra (null) into 0 and throws FormatException on
            // non-numeric text, so callers must pass numeric strings.
            IDSSServico = Convert.ToInt64(Intent.GetStringExtra("IDSSServico"));
            Situacao = (SSSolicitacao_Situacao)Convert.ToInt64(Intent.GetStringExtra("Situacao"));
            SituacaoServico = (SSSolicitacao_Situacao_Servico)Convert.ToInt64(Intent.GetStringExtra("SituacaoServico"));
            SetContentView(Resource.Layout.consultaExecucaoServicoImagem);

            if (DroidUtils.DispositivoTiraFotos())
                dir = DroidUtils.CriarDiretorioDeFotos();

            ovGV_Imagens.ItemClick += OvGV_Imagens_ItemClick;

            // Listing runs after SetContentView because ListarImagens finds the grid and
            // empty-message views through FindViewById.
            ListarImagens();
        }

        private void OvGV_Imagens_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The adapter holds SSServicoImagem items, so the tapped one goes into the shared
            // slot; the edit screen compares its IDSSServicoImagem with -1 to decide whether to
            // load the stored name and note.
            SolicitacaoDeServicosPrincipalActivity.SSSolicitacaoImagemController.SSServicoImagem = ObjectTypeHelper.Cast<SSServicoImagem>(e.Parent.GetItemAtPosition(e.Position));

            Intent intent = new Intent(this, typeof(ExecucaoDeServicosImagemActivity));
            // Only the situation travels in the intent; the image itself travels through the
            // controller slot set above.
            intent.PutExtra("Situacao", Convert.ToString((int)Situacao));
            DroidUtils.AbreActivity(intent);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {

            if (item.ItemId == Resource.Id.mExecucaoServico_Adicionar)
            {
                // Cleared so that a file from an earlier capture is not picked up by the request
                // code 2 branch of OnActivityResult.
                file = null;

                // The first delegate serves the gallery choice and the second the camera; each
                // result is checked for null before the image is loaded.
                abreSeletorPopupImagem(GetString(Resource.String.TZ_ANEXAR_FOTO), async delegate
                {
                    // Open gallery to select an image;
                    var result = await DroidUtils.PickPhotoAsync();
                    if (result != null)
                    {
                        await CarregaImagemNaTela(result);
                    }
                }, async delegate
                {
                    // Open camera to take a photo
                    var result = await DroidUtils.TakePhotoFileResultAsync();
                    if (result != null)
                    {
                        await CarregaImagemNaTela(result);
                    }
                });
            }

            // Reached for every item, including the add item, so the base class still handles the
            // rest of the menu.
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Copies the chosen photo, reads its bytes, stores them in the controller slot and opens
        /// the edit screen; the progress dialog is dismissed in finally whether the copy succeeds,
        /// returns null or throws.
        /// </summary>
        private async Task CarregaImagemNaTela(Xamarin.Essentials.FileResult fileResult)
        {
            var tpd = new TransparentProgressDialog(this, Resource.Drawable.loader);
            try
            {
                tpd.Show();

                var copiedFile = await DroidUtils.LoadCopyPhotoAsync(fileResult);
                // A null copy is only reported to insights; the Exists check below then skips
                // saving and navigation, so nothing changes on screen.
                if (copiedFile == null)
                    DCUtils.EnviaInsights(new Exception("A imagem é nula e as coisas não funcionaram muito bem."), "Após o uso da câmera, a variável ArquivoDaImagem ficou nula.");
                if (copiedFile != null && copiedFile.Exists())
                {
                    pathImagem = copiedFile.Path;

                    imageByte = DroidUtils.PathToByte(pathImagem);
                    // Must run before the edit screen opens, because that screen reads the
                    // controller slot in its OnCreate.
                    SalvarImagem(IDSSServico);

                    Intent intent = new Intent(this, typeof(ExecucaoDeServicosImagemActivity));
                    intent.PutExtra("Situacao", Convert.ToString((int)this.Situacao));

                    DroidUtils.AbreActivity(intent);
                }
            }
            catch (Exception e)
            {
                // Exceptions from copying or reading are shown as a message instead of escaping
                // the async delegate.
                DCUtils.MostraMensagem(e.Message);
            }
            finally
            { tpd.Dismiss(); }
        }

        /// <summary>
        /// Builds a fresh object holding only the service id and bytes;
        /// ExecucaoDeServicosImagemActivity fills the name and note later, before saving.
        /// </summary>
        private void SalvarImagem(long IDSSServico)
        {
            SolicitacaoDeServicosPrincipalActivity.SSSolicitacaoImagemController.SSServicoImagem = new SSServicoImagem
            {
                IDSSServico = IDSSServico,
                Imagem = imageByte
            };
        }

        /// <summary>
        /// Request code 1 takes a gallery URI and code 2 a camera file; both store the bytes
        /// through Imagem and open the edit screen with IDSSImagem "-1". Other codes only show and
        /// dismiss the progress dialog.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            var tpd = new TransparentProgressDialog(this, Resource.Drawable.loader);
            tpd.Show();

            try
            {
                switch (requestCode)
                {
                    // Obtém imagem do rolo de fotos
                    case 1:
                        // A cancelled pick or an empty intent leaves every field unchanged and
                        // opens nothing.
                        if (resultCode == Result.Ok && data != null)
                        {
                            uri = data.Data;
                            pathImagem = DroidUtils.GetPathToImage(uri);

                            imageByte = DroidUtils.PathToByte(pathImagem);
                            Imagem();

                            Intent intent = new Intent(this, typeof(ExecucaoDeServicosImagemActivity));
                            intent.PutExtra("IDSSImagem", "-1");
                            intent.PutExtra("Situacao", Convert.ToString((int)this.Situacao));

                            DroidUtils.AbreActivity(intent);
                        }
                        break;

                    // Obtém imagem vinda da câmera
                    case 2:
                        // Asks the media scanner to index the content at uri; this broadcast is
                        // sent even when the file check below fails.
                        Intent mediaScanIntent = new Intent(Intent.ActionMediaScannerScanFile);
                        mediaScanIntent.SetData(uri);

                        this.SendBroadcast(mediaScanIntent);

                        // The add menu sets file to null, so this branch runs only when a capture
                        // has stored a file in it since then.
                        if (file != null && file.Exists())
                        {
                            pathImagem = file.Path;

                            imageByte = DroidUtils.PathToByte(pathImagem);
                            Imagem();

                            Intent intent = new Intent(this, typeof(ExecucaoDeServicosImagemActivity));
                            intent.PutExtra("IDSSImagem", "-1");
                            intent.PutExtra("Situacao", Convert.ToString((int)this.Situacao));

                            DroidUtils.AbreActivity(intent);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                // Errors go both to insights and to a message prefixed with the localized error
                // title.
                DCUtils.MostraMensagem(string.Empty, Resources.GetString(Resource.String.TZ_ERRO) + System.Environment.NewLine + ex.Message);
            }
            finally
            {
                tpd.Dismiss();
            }
        }

        /// <summary>
        /// async void: OnCreate and OnRestart do not wait for it, so the grid fills only after the
        /// list query completes.
        /// </summary>
        private async void ListarImagens()
        {
            var _ssServicoImagemRegras = new SSServicoImagemBO();
            var lista = await _ssServicoImagemRegras.GetListByIDSServicoAsync(IDSSServico);

            // Only images with bytes are written to disk, each under its ImagemNome; a null list
            // skips the loop but is still handed to the adapter.
            if (lista != null)
                foreach (var imagem in lista.Where(s => s.Imagem != null))
                    imagem.Imagem.SalvarNaPastaDoCRMServicos(imagem.ImagemNome);

            SSServicoImagemAdapter adapter = new SSServicoImagemAdapter(this, lista);
            ovGV_Imagens.Adapter = adapter;

            // The empty message is visible only while the grid reports no items, for example after
            // an empty list.
            ovEmptyMessage.Visibility = ovGV_Imagens.Count > 0 ? Android.Views.ViewStates.Gone : Android.Views.ViewStates.Visible;
            GC.Collect();
        }

        /// <summary>
        /// Same as SalvarImagem, except that it also stamps DataHoraCadastro with local time and
        /// writes to the static _SSServicoImagem field.
        /// </summary>
        private void Imagem()
        {
            _SSServicoImagem = new SSServicoImagem
            {
                IDSSServico = IDSSServico,
                Imagem = imageByte,
                DataHoraCadastro = DateTime.Now
            };
        }

        /// <summary>
        /// Runs when the user returns from the edit screen, so saves and deletes made there show up
        /// in the grid.
        /// </summary>
        protected override void OnRestart()
        {
            base.OnRestart();
            ListarImagens();
        }
    }
}
