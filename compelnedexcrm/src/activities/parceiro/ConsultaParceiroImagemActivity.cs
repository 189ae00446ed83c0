/*
 * Lists the images attached to the current partner and lets the user open one or add a new one
 * from the gallery or the camera. Images are loaded once from the repository into
 * RegraParceiro.parceiro.listImagem; any entry still carrying image data is written to a file in
 * the photo folder, gets a file reference, and has its in-memory data dropped. Tapping an item,
 * picking a gallery image or taking a photo each start ParceiroImagemActivity with request code 0,
 * and its return with code 0 rebuilds the list. The file field is filled by the camera helper and
 * read back when the capture result arrives.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.parceiro;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.contracts.parceiro;
using com.pelnedex.crm.domain.parceiroimagem;
using com.pelnedex.crm.utils;
using System;
using System.Linq;

namespace com.pelnedex.crm.activities.parceiro
{
    [Activity(Label = "ConsultaParceiroImagemActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ConsultaParceiroImagemActivity : CRMActivity
    {
        /// <summary>
        /// Camera target file, kept between CapturarImagem and the REQUEST_CAPTURAR_IMAGEM result;
        /// it is reset to null before each add so an earlier capture is not picked up again.
        /// </summary>
        private global::Java.IO.File file;
        /// <summary>
        /// Stays null when the device cannot take photos, and is then passed as null to
        /// CapturarImagem.
        /// </summary>
        private global::Java.IO.File dir;
        private string pathImagem;
        private Android.Net.Uri contentUri;

        private IParceiroRepository parceiroRep = ParceiroRepository.Instance;

        private ListView ovLV_Imagens => FindViewById<ListView>(Resource.Id.lv_imagens);
        private LinearLayout ovEmptyMessage => FindViewById<LinearLayout>(Resource.Id.v_empty);

        public ConsultaParceiroImagemActivity() : base(Resource.Layout.activity_consultaparceiroimagem) 
        {
        }
        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.consulta_parceiro_imagem);

            ovLV_Imagens.ItemClick += ovLV_Imagens_ItemClick;

            if (DroidUtils.DispositivoTiraFotos())
                dir = DroidUtils.CriarDiretorioDeFotos();

            ListarImagens();
        }
        private void ovLV_Imagens_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Existing images are opened by id, sent as a string; new images below send an empty
            // id together with pathImagem.
            var itemSelecionado = ObjectTypeHelper.Cast<ParceiroImagem>(e.Parent.GetItemAtPosition(e.Position));

            var intent = new Intent(this, typeof(ParceiroImagemActivity));
            intent.PutExtra("idParceiroImagem", itemSelecionado.idParceiroImagem.ToString());
            // Request code 0 brings the return through case 0 of OnActivityResult, which rebuilds
            // the list.
            StartActivityForResult(intent, 0);
        }
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;
            this.MenuInflater.Inflate(Resource.Menu.MenuDefault, menu);

            // Adding is hidden while the partner is locked for editing.
            menu.FindItem(Resource.Id.action_menu_adicionar).SetVisible(!RegraParceiro.parceiro.bloquearEdicao);

            return base.OnCreateOptionsMenu(menu);
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_menu_adicionar)
            {
                file = null;
                // The first handler picks from the gallery and the second captures with the camera
                // into dir.
                abreSeletorPopupImagem(GetString(Resource.String.lbl_anexar), (s1, e1) =>
                {
                    DroidUtils.SelecionarImagem();
                }, (s1, e1) =>
                {
                    DroidUtils.CapturarImagem(this, dir, out file);
                });
            }
            return base.OnOptionsItemSelected(item);
        }

        private void ListarImagens()
        {
            // Fetched only when null, so after the first load the in-memory list, with its
            // excluido flags, is reused instead of asking the repository again.
            if (RegraParceiro.parceiro.listImagem == null)
                RegraParceiro.parceiro.listImagem = this.parceiroRep.GetParceiroImagem(RegraParceiro.parceiro.idParceiro);

            if (RegraParceiro.parceiro.listImagem != null)
            {
                // Only entries still holding image data are written; setting imagem to null
                // afterwards makes later calls skip them. Example: the image with id 12 gets the
                // reference "<photo folder>/is_12".
                foreach (var imagem in RegraParceiro.parceiro.listImagem.Where(s => s.imagem != null))
                {
                    try
                    {
                        imagem.imagemReferencia = string.Format("{0}/is_{1}", DroidUtils.CaminhoDiretorioDeFotos(), imagem.idParceiroImagem);

                        imagem.imagem.SalvarNaPastaDoCRMParceiroImagem(imagem.imagemReferencia);
                        imagem.imagem = null;
                    }
                    catch (Exception ex)
                    {
                        DCUtils.EnviaInsights(ex);
                        // After reporting, the exception is rethrown: from OnActivityResult it is
                        // caught and shown as a message, while from OnCreate nothing here catches
                        // it.
                        throw;
                    }
                }
            }            
            // A null list becomes empty, and entries marked excluido are hidden from the adapter
            // but stay in the list.
            var adapterImagens = new ParceiroImagemAdapter(this, (RegraParceiro.parceiro.listImagem ?? Enumerable.Empty<ParceiroImagem>()).Where(s => !s.excluido).ToList());
            ovLV_Imagens.Adapter = adapterImagens;

            // Decided from the adapter's count, so a list holding only excluded images still shows
            // the empty message.
            if (ovLV_Imagens.Count > 0)
                ovEmptyMessage.Visibility = ViewStates.Gone;
            else
                ovEmptyMessage.Visibility = ViewStates.Visible;

            // Forces a collection after the image data references were dropped above.
            System.GC.Collect();
        }
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            try
            {
                switch (requestCode)
                {
                    case 0: // Consulta Parceiro Imagem
                        ListarImagens();
                        break;

                    case DroidUtils.REQUEST_SELECIONAR_IMAGEM: // Resultado da Galeria de Fotos
                        // A cancelled pick or missing data does nothing.
                        if (resultCode == Result.Ok && data != null)
                        {
                            var uri = data.Data;
                            this.pathImagem = DroidUtils.GetPathToImage(uri);

                            var intent = new Intent(this, typeof(ParceiroImagemActivity));
                            intent.PutExtra("idParceiroImagem", "");
                            intent.PutExtra("pathImagem", pathImagem);
                            StartActivityForResult(intent, 0);
                        }
                        break;

                    case DroidUtils.REQUEST_CAPTURAR_IMAGEM: // Foto da Câmera
                        Intent mediaScanIntent = new Intent(Intent.ActionMediaScannerScanFile);
                        mediaScanIntent.SetData(contentUri);
                        SendBroadcast(mediaScanIntent);

                        // Continues only when the capture left a file on disk, so a cancelled
                        // capture opens nothing.
                        if (file != null && file.Exists())
                        {
                            this.pathImagem = file.Path;

                            var intent = new Intent(this, typeof(ParceiroImagemActivity));
                            intent.PutExtra("idParceiroImagem", "");
                            intent.PutExtra("pathImagem", pathImagem);
                            StartActivityForResult(intent, 0);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                // The message joins a fixed text and the exception's own message on separate
                // lines.
                DCUtils.MostraMensagem(string.Empty, "Não foi possivel inserir a imagem, tente novamente." + System.Environment.NewLine + ex.Message);
            }
        }
    }
}
