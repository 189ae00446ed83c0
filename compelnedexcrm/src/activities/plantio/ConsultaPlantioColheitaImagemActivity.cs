/*
 * Lists the images attached to one planting/harvest record in a grid and hands every view, edit or
 * add to PlantioColheitaImagemActivity. OnCreate reads IDPlantioColheita from the intent and
 * prepares the photo folder when the device takes photos. ListarImagens then loads the records
 * through PlantioColheitaImagemBO and binds them to the adapter. A grid tap sends the chosen
 * image's ID to the form, while the add menu offers a gallery pick or a camera capture whose
 * result opens the form with the image path instead. Every form launch uses request code 0, so
 * each return rebuilds the list.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.adapters.plantio;
using com.pelnedex.crm.arquitetura.regras.atendimento;

using com.pelnedex.crm.utils;

using CRM.Entidades.entidades;

using CRM.Regras.regras;

using Java.IO;

using Android.Net;

using com.pelnedex.crm.arquitetura.cm.geral;


namespace com.pelnedex.crm.activities.plantio
{
    [Activity(
        Label = "ConsultaPlantioColheitaImagemActivity",
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize
    )]
    public class ConsultaPlantioColheitaImagemActivity : CRMActivity
    {
        private GridView ovGV_Imagens => FindViewById<GridView>(Resource.Id.ovGV_Imagens);
        private LinearLayout ovEmptyMessage => FindViewById<LinearLayout>(Resource.Id.layoutEmpty);

        PlantioColheitaImagemAdapter adapter;
        private long IDPlantioColheita;
        private long? IDPlantioColheitaImagem;
        private File file;
        private File dir;
        private string pathImagem;
        private Android.Net.Uri contentUri;
        /// <summary>
        /// Read once when the activity instance is built; it decides whether the add item appears
        /// in the menu.
        /// </summary>
        bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);

        public ConsultaPlantioColheitaImagemActivity() : base(Resource.Layout.CrmLayout, string.Empty)
        {

        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.consulta_plantio_colheita_imagem);

            // -1 stands in when the extra is missing; the value is passed on to every form this
            // screen opens.
            IDPlantioColheita = Intent.GetLongExtra("IDPlantioColheita", -1);
            IDPlantioColheitaImagem = Intent.GetLongExtra("IDPlantioColheitaImagem", -1);

            ovGV_Imagens.ItemClick += ovLV_Imagens_ItemClick;

            // On a device without a camera dir stays null and is still handed to CapturarImagem.
            if(DroidUtils.DispositivoTiraFotos())
                dir = DroidUtils.CriarDiretorioDeFotos();

            ListarImagens();
        }

        /// <summary>
        /// Builds a new adapter from a fresh query each time, so it serves both the first load and
        /// every refresh after the form closes.
        /// </summary>
        private void ListarImagens()
        {
            var lista = new PlantioColheitaImagemBO().GetListPorPlantioColheita(IDPlantioColheita, true);

            adapter = new PlantioColheitaImagemAdapter(this, lista);
            ovGV_Imagens.Adapter = adapter;

            // The count comes from the adapter just set, so zero records show the empty-state
            // layout instead of a blank grid.
            if (ovGV_Imagens.Count > 0)
            {
                ovEmptyMessage.Visibility = ViewStates.Gone;
            }
            else
            {
                ovEmptyMessage.Visibility = ViewStates.Visible;
            }
        }

        private void ovLV_Imagens_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The clicked item comes back from the adapter as a Java object and is cast to the
            // entity so its ID can be read.
            PlantioColheitaImagem plantioColheitaImagem = ObjectTypeHelper.Cast<PlantioColheitaImagem>(e.Parent.GetItemAtPosition(e.Position));

            Intent intent = new Intent(this, typeof(PlantioColheitaImagemActivity));
            intent.PutExtra("IDPlantioColheita", IDPlantioColheita);
            intent.PutExtra("IDPlantioColheitaImagem", plantioColheitaImagem.IDPlantioColheitaImagem);
            // Request code 0 makes OnActivityResult reload the list when the form closes, whether
            // it saved, deleted or was backed out of.
            StartActivityForResult(intent, 0);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.form, menu);

            menu.FindItem(Resource.Id.menu_add).SetVisible(permiteEditarAtendimentoRetroativo);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.menu_add)
            {
                // Clears the previous capture so a gallery pick or an abandoned capture cannot
                // reuse an older file in OnActivityResult.
                file = null;

                abreSeletorPopupImagem(GetString(Resource.String.banco_de_imagens), (s1, e1) =>
                {
                    DroidUtils.SelecionarImagem();
                },

                (s1, e1) =>
                {
                    // CapturarImagem fills file through out with the file the camera should write;
                    // OnActivityResult checks that this file exists.
                    DroidUtils.CapturarImagem(this, dir, out file);
                });
            }

            return base.OnOptionsItemSelected(item);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            try
            {
                switch (requestCode)
                {
                    /* Atualiza informações */
                    case 0:
                        // resultCode is not checked here, so the grid refreshes even after the
                        // form is cancelled.
                        ListarImagens();
                        break;
                    /* callback da imagem selecionada na área de arquivos do device. */
                    case DroidUtils.REQUEST_SELECIONAR_IMAGEM:
                        // A cancelled pick or a result without data opens nothing.
                        if (resultCode == Result.Ok && data != null)
                        {
                            Android.Net.Uri selectedImage = data.Data;
                            // The content Uri is turned into a file path, which the form uses to
                            // show the picture and later read its bytes.
                            pathImagem = DroidUtils.GetPathToImage(selectedImage);

                            Intent intent = new Intent(this, typeof(PlantioColheitaImagemActivity));
                            intent.PutExtra("IDPlantioColheita", IDPlantioColheita);
                            intent.PutExtra("pathImagem", pathImagem);
                            StartActivityForResult(intent, 0);
                        }
                        break;
                    case DroidUtils.REQUEST_CAPTURAR_IMAGEM:
                        Intent mediaScanIntent = new Intent(Android.Content.Intent.ActionMediaScannerScanFile);
                        mediaScanIntent.SetData(contentUri);
                        SendBroadcast(mediaScanIntent);

                        // The capture's result code is not checked; only a file that exists on
                        // disk opens the form, so a shot whose file was never written does
                        // nothing.
                        if (file != null && file.Exists())
                        {
                            pathImagem = file.Path;

                            Intent intent = new Intent(this, typeof(PlantioColheitaImagemActivity));
                            intent.PutExtra("IDPlantioColheita", IDPlantioColheita);
                            intent.PutExtra("pathImagem", pathImagem);
                            StartActivityForResult(intent, 0);
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Failures in any branch are reported and shown as a message instead of closing
                // the activity.
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, Resources.GetString(Resource.String.erro_geral) + System.Environment.NewLine + ex.Message);
            }
        }
    }
}
