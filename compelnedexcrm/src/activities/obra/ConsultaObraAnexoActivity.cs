/*
 * Lists the ObraAnexo records of the obra held in RegraObra.obra and lets the user add one from
 * the gallery or the camera. PreencheListObraAnexos loads rows through SelecionaRegistrosAsync and
 * wraps them in InfinitoAdapterAsync above 40 rows. It also prepares the photo directory and
 * resets RegraObraAnexo.alterouBitmap. The add action opens a popup whose handlers start image
 * selection or capture. OnActivityResult receives the image, sets alterouBitmap and opens
 * ObraAnexoActivity with the image path, while request code 0 only reloads the list.
 */
using System;
using System.Threading.Tasks;
using System.IO;

using Android;
using Android.OS;
using Android.App;
using Android.Net;
using Android.Views;
using Android.Content;
using Android.Widget;


using Java.IO;
using Java.Interop;

using com.pelnedex.crm.adapters.endless;
using com.pelnedex.crm.adapters.obra;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.obra;
using com.pelnedex.crm.arquitetura.repository.obra;
using com.pelnedex.crm.domain.obra;
using com.pelnedex.crm.utils;
using ClientRocket = com.pelnedex.crm;

namespace com.pelnedex.crm.activities.obra
{
    [Activity(Label = "ObraActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ConsultaObraAnexoActivity : CRMActivity
    {
        public ConsultaObraAnexoActivity() : base(
            _layout: ClientRocket.Resource.String.ObraAnexos,
            _titulo: string.Empty,
            _habilitaMenu: false,
            _habilitaFotos: false)
        { }

        #region Object[]   
        /// <summary>
        /// Last arguments of SelecionaRegistrosAsync. It is { 0 } when none are given, and it is
        /// handed to the endless adapter when that adapter is built.
        /// </summary>
        object[] parametros;
        #endregion

        #region Java.IO.File
        /// <summary>
        /// Target of a camera capture. DroidUtils.CapturarImagem fills it through its out
        /// parameter, and OnActivityResult reads it back.
        /// </summary>
        private Java.IO.File file;
        /// <summary>
        /// Photo directory, set during each list load only when the device can take photos; the
        /// capture handler passes it to CapturarImagem.
        /// </summary>
        private Java.IO.File dir;
        /// <summary>
        /// Path of the chosen or captured image, sent to ObraAnexoActivity as the pathImagem extra.
        /// </summary>
        private string pathImagem;

        /// <summary>
        /// File URI sent with the media scanner broadcast after a capture.
        /// </summary>
        private Android.Net.Uri contentUri;
        #endregion

        #region Android.Widget        
        private LinearLayout ovLL_Parent { get { return FindViewById<LinearLayout>(ClientRocket.Resource.Id.linearLayoutPrincipal); } }
        private ListView ovLV_Anexos { get { return FindViewById<ListView>(ClientRocket.Resource.Id.listViewObraAnexo); } }
        private LinearLayout empty { get { return FindViewById<LinearLayout>(ClientRocket.Resource.Id.emptyListView); } }
        #endregion

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (FechandoActivity())
                return;

            SetContentView(ClientRocket.Resource.Layout.ObraAnexoLista);
            SetProgressBarIndeterminateVisibility(true);

            await PreencheListObraAnexos();

            SetProgressBarIndeterminateVisibility(false);

            // The row click handler is attached only after the first load finishes.
            ovLV_Anexos.ItemClick += OvLV_Anexos_ItemClick;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(ClientRocket.Resource.Menu.PadraoMenu, menu);
            menu.FindItem(ClientRocket.Resource.Id.action_adicionar).SetVisible(true);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case ClientRocket.Resource.Id.action_adicionar:

                    // Cleared before the popup so the file checked after capture comes only from
                    // this capture.
                    file = null;

                    // The first handler selects a gallery image and the second captures into dir.
                    // Their request codes are handled in OnActivityResult.
                    abreSeletorPopupImagem(
                        GetString(ClientRocket.Resource.String.PopupFotosMensagem),
                        (s1, e1) =>
                        {
                            DroidUtils.SelecionarImagem();
                        },
                        (s1, e1) =>
                        {
                            DroidUtils.CapturarImagem(this, dir, out file);
                        });

                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        private void OvLV_Anexos_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Row is cast back to ObraAnexo, and its id is sent as the string extra idObraAnexo.
            ObraAnexo mov = e.Parent.GetItemAtPosition(e.Position).Cast<ObraAnexo>();

            Intent intent = new Intent(this, typeof(ObraAnexoActivity));
            intent.PutExtra("idObraAnexo", mov.idObraAnexo.ToString());

            DroidUtils.AbreActivity(intent);
        }

        private async Task PreencheListObraAnexos()
        { 
            Android.Widget.IListAdapter adapter;

            var lista = await SelecionaRegistrosAsync();

            // A null result leaves the list as it was, but the directory and flag below are still
            // updated.
            if (lista != null)
            {
                adapter = new ObraAnexoAdapter(this, lista);
                // More than 40 rows switches to InfinitoAdapterAsync with batch size 50 and this
                // query method; 41 rows are wrapped, 40 are not.
                if (lista.Count > 40)
                {
                    adapter = new InfinitoAdapterAsync<ObraAnexo>(
                        actualAdapter: adapter,
                        batchSize: 50,
                        selectionAction: SelecionaRegistrosAsync,
                        parametros: parametros);
                }

                // Adapter and empty placeholder are set on the UI thread; the placeholder shows
                // only when there are no rows.
                RunOnUiThread(() =>
                {
                    ovLV_Anexos.Adapter = adapter;
                    if (ovLV_Anexos.Adapter.Count > 0)
                        empty.Visibility = ViewStates.Gone;
                    else
                        empty.Visibility = ViewStates.Visible;
                });
            }

            // Preparing the directory here lets it exist before the add action hands it to a
            // camera capture.
            if (DroidUtils.DispositivoTiraFotos())
                dir = DroidUtils.CriarDiretorioDeFotos();

            // Each reload resets the flag that the gallery and camera results set to true.
            RegraObraAnexo.alterouBitmap = false;
        }

        async Task<System.Collections.Generic.List<ObraAnexo>> SelecionaRegistrosAsync(params object[] param)
        {
            if(param == null || param.Length ==0)
                parametros = new object[] { 0 };  
            else
                parametros = param;

            // Reads the current obra from RegraObra.obra, so that must be set before this screen
            // loads; parametros[0] as int and a fixed 50 follow.
            return await ObraAnexoRepository.Instance.GetObraAnexos(
                RegraObra.obra.idObra,
                Convert.ToInt32(parametros[0]),
                50
                );
        }

        protected override async void OnActivityResult(int requestCode, [Android.Runtime.GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            try
            {
                // Code 0 only reloads the list. The gallery and camera codes open
                // ObraAnexoActivity for the new image.
                switch (requestCode)
                {
                    case 0:
                        await PreencheListObraAnexos();
                        break;

                    case (int)RequestCodeCamera.REQUEST_CODE_GALLERY_IMAGE:
                        // A gallery result is used only when the user confirmed and an Intent came
                        // back.
                        if (resultCode == Result.Ok && data != null)
                        {
                            RegraObraAnexo.alterouBitmap = true;

                            Android.Net.Uri selectedImage = data.Data;

                            // The content URI returned by the picker is turned into a file path
                            // for the detail screen.
                            pathImagem = DroidUtils.GetPathToImage(selectedImage);

                            Intent intent = new Intent(this, typeof(ObraAnexoActivity));
                            intent.PutExtra("pathImagem", pathImagem);

                            DroidUtils.AbreActivity(intent);
                        }

                        // A collection is forced after each gallery result, whether or not an
                        // image was used.
                        GC.Collect();

                        break;

                    case (int)RequestCodeCamera.REQUEST_CODE_CAMERA_IMAGE:

                        // Set before the file is checked, so the flag stays true even when no
                        // photo was saved.
                        RegraObraAnexo.alterouBitmap = true;

                        // Broadcasts a media scan of the captured file so the device's media store
                        // indexes it.
                        Intent i = new Intent(Android.Content.Intent.ActionMediaScannerScanFile);
                        contentUri = Android.Net.Uri.FromFile(file);
                        i.SetData(contentUri);
                        this.SendBroadcast(i);

                        // The detail screen opens only when the capture left an existing file.
                        if (file != null && file.Exists())
                        {
                            pathImagem = file.Path;

                            Intent intentCamera = new Intent(this, typeof(ObraAnexoActivity));
                            intentCamera.PutExtra("pathImagem", pathImagem);

                            DroidUtils.AbreActivity(intentCamera);
                        }

                        GC.Collect();

                        break;
                }
            }
            catch (Exception ex)
            {
                // Any failure in the result handling is reported through EnviaInsights and shown
                // as a bottom message prefixed with the Atencao string.
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, Resources.GetString(ClientRocket.Resource.String.Atencao) + System.Environment.NewLine + ex.Message, DCMessagePosition.Bottom);
            }
        }

        [Export("OnTipoMapaGroupItemClick")]
        public void OnTipoMapaGroupItemClick(IMenuItem item)
        {
        }
    }
}
