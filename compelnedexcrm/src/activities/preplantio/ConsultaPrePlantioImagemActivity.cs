/*
 * Shows the images of one pre-planting record in a grid and starts adding one from the gallery or
 * the camera. The record ID arrives as an intent extra. Each path ends in PrePlantioImagemActivity
 * started with request code 0, carrying the record ID plus either an existing image ID or the path
 * of a new image file; when that activity returns, ListarImagens rebuilds the grid. The camera
 * path depends on the file field, which DroidUtils.CapturarImagem fills before the result comes
 * back to OnActivityResult.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using CRM.DAO;
using CRM.Entidades;
using CRM.Entidades.entidades;
using CRM.Regras;
using CRM.Regras.regras;
using com.pelnedex.crm.adapters.preplantio;
using com.pelnedex.crm.arquitetura.cm.geral;
using DCUtils = global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.utils;
using Java.IO;

namespace com.pelnedex.crm.activities.preplantio
{
    [Activity(Label = "ConsultaPrePlantioImagemActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ConsultaPrePlantioImagemActivity : CRMActivity
    {
        private GridView ovGV_Imagens { get { return this.FindViewById<GridView>(Resource.Id.ovGV_Imagens); } }
        private LinearLayout ovEmptyMessage { get { return this.FindViewById<LinearLayout>(Resource.Id.ovEmptyMessage); } }
        private PrePlantioImagemAdapter adapter;
        private long IDPrePlantio;
        private long? IDPrePlantioImagem;
        /// <summary>
        /// Filled through the out parameter of CapturarImagem and read when the camera result
        /// arrives; it is set to null each time the add item is chosen.
        /// </summary>
        private Java.IO.File file;
        /// <summary>
        /// Only created when the device can take photos; otherwise it stays null and is passed
        /// as-is to CapturarImagem.
        /// </summary>
        private Java.IO.File dir;
        private string pathImagem;
        private global::Android.Net.Uri contentUri;

        private bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);

        public ConsultaPrePlantioImagemActivity() : base(Resource.Layout.Activity_ConsultaPrePlantio_Imagem, "", false, false)
        {

        }
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.Activity_Layout_Grid_ConsultaPrePlantio_Imagem);

            // GetLongExtra returns -1 when the extra is missing, and ListarImagens then queries
            // with -1.
            this.IDPrePlantio = this.Intent.GetLongExtra("IDPrePlantio", -1);
            this.IDPrePlantioImagem = this.Intent.GetLongExtra("IDPrePlantioImagem", -1);

            ovGV_Imagens.ItemClick += ovLV_Imagens_ItemClick;

            if (DroidUtils.DispositivoTiraFotos())
                dir = DroidUtils.CriarDiretorioDeFotos();

            ListarImagens();
        }

        /// <summary>
        /// Loads synchronously and builds a new adapter on each call, so it runs on creation and
        /// after every return with request code 0.
        /// </summary>
        private void ListarImagens()
        {
            List<PrePlantioImagem> listaPrePlantioImagem;

            listaPrePlantioImagem = new PrePlantioImagemBO().GetListPorPrePlantio(IDPrePlantio);

            adapter = new PrePlantioImagemAdapter(this, listaPrePlantioImagem);
            ovGV_Imagens.Adapter = adapter;

            // The empty message is shown only when the grid has no items after rebinding.
            if (ovGV_Imagens.Count > 0)
                ovEmptyMessage.Visibility = ViewStates.Gone;
            else
                ovEmptyMessage.Visibility = ViewStates.Visible;

        }

        private void ovLV_Imagens_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            Java.Lang.Object obj = e.Parent.GetItemAtPosition(e.Position);

            PrePlantioImagem prePlantioImagem = obj.Cast<PrePlantioImagem>();

            Intent intent = new Intent(this, typeof(PrePlantioImagemActivity));
            intent.PutExtra("IDPrePlantio", IDPrePlantio);
            // Sending the image ID with no path makes PrePlantioImagemActivity work on that
            // existing image.
            intent.PutExtra("IDPrePlantioImagem", prePlantioImagem.IDPrePlantioImagem);
            StartActivityForResult(intent, 0);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.menu_add, menu);

            menu.FindItem(Resource.Id.menu_add_registro).SetVisible(permiteEditarAtendimentoRetroativo);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var id = item.ItemId;
            if (id == Resource.Id.menu_add_registro)
            {
                // Clearing the file here keeps a capture from an earlier add from being taken as
                // the result of this one.
                file = null;

                // The first callback picks from the gallery and the second captures with the
                // camera; their results come back to OnActivityResult under the DroidUtils request
                // codes.
                abreSeletorPopupImagem(GetString(Resource.String.selecione_origem_imagem),
                    (object s1, EventArgs e1) =>
                    {
                        DroidUtils.SelecionarImagem();
                    },
                    (object s1, EventArgs e1) =>
                    {
                        DroidUtils.CapturarImagem(this, dir, out file);
                    }, null);

            }

            return base.OnOptionsItemSelected(item);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Here the base handler runs before the reload, the reverse of the list activity.
            base.OnActivityResult(requestCode, resultCode, data);
            try
            {
                switch (requestCode)
                {
                    // Code 0 means PrePlantioImagemActivity returned; the grid reloads whatever
                    // its result code.
                    case 0:
                        ListarImagens();
                        break;
                    case DroidUtils.REQUEST_SELECIONAR_IMAGEM:
                        // A cancelled pick or one with no data opens nothing.
                        if (resultCode == Result.Ok && data != null)
                        {
                            global::Android.Net.Uri uri = data.Data;
                            // The resolved path is sent as "pathImagem" with no image ID, so
                            // PrePlantioImagemActivity receives a new image.
                            pathImagem = DroidUtils.GetPathToImage(uri);

                            Intent intent = new Intent(this, typeof(PrePlantioImagemActivity));
                            intent.PutExtra("IDPrePlantio", IDPrePlantio);
                            intent.PutExtra("pathImagem", pathImagem);

                            StartActivityForResult(intent, 0);
                        }
                        break;
                    case DroidUtils.REQUEST_CAPTURAR_IMAGEM:
                        Intent mediaScanIntent = new Intent(Intent.ActionMediaScannerScanFile);
                        mediaScanIntent.SetData(contentUri);
                        SendBroadcast(mediaScanIntent);

                        // The camera result code is not read; whether the captured file exists
                        // decides whether the image activity opens, and a null or missing file
                        // opens nothing.
                        if (file != null && file.Exists())
                        {
                            pathImagem = file.Path;

                            Intent intent = new Intent(this, typeof(PrePlantioImagemActivity));
                            intent.PutExtra("IDPrePlantio", IDPrePlantio);
                            intent.PutExtra("pathImagem", pathImagem);

                            StartActivityForResult(intent, 0);
                        }
                        break;
                }
            }
            catch (Exception EXCP)
            {
                // Any exception in this handler is reported and shown as an unexpected-error
                // message followed by its text, and the activity stays open.
                DCUtils.EnviaInsights(EXCP);
                DCUtils.MostraMensagem(string.Empty, Resources.GetString(Resource.String.app_erro_inesperado) + System.Environment.NewLine + EXCP.Message, DCMessagePosition.Bottom);
            }
        }

    }
}
