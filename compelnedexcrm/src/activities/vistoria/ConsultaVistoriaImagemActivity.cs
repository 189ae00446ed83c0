/*
 * Shows the non-deleted images of one inspection in a grid, ordered by ordem, and lets the user
 * open an image or add one from the gallery or the camera. OnCreate reads the intent extras,
 * prepares the photo directory when the device takes photos, and fills the grid. Tapping an image
 * or finishing a gallery or camera action launches VistoriaImagemActivity with request code 0.
 * OnActivityResult routes on the request code: code 0 refreshes the grid, and the selection and
 * capture codes pass the image path on. The fields file, dir and pathImagem carry state from the
 * menu action to the result callback.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.vistoria;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.ocorrenciavistoria;
using com.pelnedex.crm.contracts.ocorrenciavistoria;
using com.pelnedex.crm.domain.ocorrenciavistoria;
using com.pelnedex.crm.domain.ocorrenciavistoriaimagem;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.enuns;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Drarator.Commom;

namespace com.pelnedex.crm.activities.vistoria
{
    [Activity(Label = "ConsultaVistoriaImagemActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden
        | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ConsultaVistoriaImagemActivity : CRMActivity
    {
        VistoriaImagemAdapter adapter;
        long idVistoria;
        long? idVistoriaImagem;
        global::Java.IO.File file;
        global::Java.IO.File dir;
        string pathImagem;
        global::Android.Net.Uri contentUri;
        GridView ovGV_Imagens { get => FindViewById<GridView>(Resource.Id.ovGV_Imagens); }
        LinearLayout ovEmptyMessage { get => FindViewById<LinearLayout>(Resource.Id.ovEmptyMessage); }        
        bool bloqueado;
        bool EmFluxo;
        private IOcorrenciaVistoriaRepository ocorrenciaVistoriaRep = OcorrenciaVistoriaRepository.Instance;
        private bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);
        public ConsultaVistoriaImagemActivity() : base(Resource.Layout.consulta_vistoria_xml, "", false, false)
        {

        }
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.consulta_vistoria_imagem);

            // bloqueado and EmFluxo default to false when absent and are passed on to the detail
            // screen.
            bloqueado = Intent.GetBooleanExtra("bloqueado", false);
            // The image id arrives as a string extra; it is converted with Convert.ToInt64 only
            // when present and non-empty, otherwise it stays null.
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("idVistoriaImagem")))
                idVistoriaImagem = Convert.ToInt64(Intent.GetStringExtra("idVistoriaImagem"));
            EmFluxo = Intent.GetBooleanExtra("EmFluxo", false);

            // Defaults to -1 when the caller sends no inspection id.
            idVistoria = Intent.GetLongExtra("idVistoria", (long)-1);           
            ovGV_Imagens.ItemClick += ovLV_Imagens_ItemClick;


            // dir stays null on devices where DispositivoTiraFotos is false, and that null is what
            // the camera action later receives.
            if (DroidUtils.DispositivoTiraFotos())
                dir = DroidUtils.CriarDiretorioDeFotos();

            ListarImagens();
        }

        private void ListarImagens()
        {
            var lista = new List<OcorrenciaVistoriaImagem>();
            lista = ocorrenciaVistoriaRep.GetImagensSafra(DCEnums.TipoEventoOcorrenciaVistoria.Vistoria, idVistoria);
            
            // Deleted images are dropped and the rest are sorted ascending by ordem, so ordem
            // values 3, 1, 2 display as 1, 2, 3.
            adapter = new VistoriaImagemAdapter(this, lista.Where(s => s.excluido == false).OrderBy(o=>o.ordem).ToList());
            ovGV_Imagens.Adapter = adapter;
            if (ovGV_Imagens.Count > 0)            
                ovEmptyMessage.Visibility = ViewStates.Gone;                        
            else
                ovEmptyMessage.Visibility = ViewStates.Visible;
        }

        private void ovLV_Imagens_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var item = e.Parent.GetItemAtPosition(e.Position);
            OcorrenciaVistoriaImagem imagem = ObjectTypeHelper.Cast<OcorrenciaVistoriaImagem>(item);
            // An image whose bytes are not loaded cannot be opened; a toast is shown and no screen
            // is launched.
            if (imagem.imagem == null)
            {
                Toast.MakeText(this, TZ.MSG_IMAGEM_IMAGEMNAODISPONIVELOFFLINE(), ToastLength.Short).Show();
                return;
            }

            // Request code 0 makes OnActivityResult refresh the grid when the detail screen
            // returns.
            Intent intent = new Intent(this, typeof(VistoriaImagemActivity));
            intent.PutExtra("idVistoriaImagem", imagem.idVistoriaImagem.Value);
            intent.PutExtra("bloqueado", bloqueado);
            intent.PutExtra("EmFluxo", EmFluxo);
            intent.PutExtra("idVistoria", idVistoria);
            this.StartActivityForResult(intent, 0);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.novo_consulta_menu, menu);
            menu.FindItem(Resource.Id.ovMenuConsultaNovo).SetVisible(permiteEditarAtendimentoRetroativo);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.ovMenuConsultaNovo)
            {
                // When bloqueado is set, adding is refused with a message and no picker is opened.
                if (bloqueado)
                    DCUtils.MostraMensagem(string.Empty, Resource.String.label_FotoRetroativa_NaoPermitido_Atendimento);
                else
                {
                    // Cleared so the capture result only sees a file that the camera callback set
                    // for this action through its out parameter.
                    file = null;
                    // The first callback opens the gallery picker and the second starts the camera
                    // into dir.
                    abreSeletorPopupImagem(GetString(Resource.String.label_seleImg), delegate (object s1, EventArgs e1)
                    {
                        DroidUtils.SelecionarImagem();
                    }, delegate (object s1, EventArgs e1)
                    {
                        DroidUtils.CapturarImagem(this, dir, out file);
                    });
                }
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>

        /// Método para receber os parâmetros provindos das ações de seleção de imagem e captura de foto. Após abre a tela
        /// de detalhes da foto.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // The base handler runs before the request code is inspected.
            base.OnActivityResult(requestCode, resultCode, data);

            try
            {
                switch (requestCode)
                {
                    // Refreshes the grid whatever result the detail screen returned.
                    case 0: //Retorna do detalhe da foto
                        ListarImagens();
                        break;
                    case DroidUtils.REQUEST_SELECIONAR_IMAGEM: //Retorna do componente de seleção de foto
                        // A cancelled pick or a missing result intent leaves the screen unchanged.
                        if (((int)resultCode) == ((int)Result.Ok) && data != null)
                        {
                            var picture_uri = data.Data;
                            // The content URI from the picker is turned into a path, which the
                            // detail screen receives as pathImagem without an image id.
                            pathImagem = DroidUtils.GetPathToImage(picture_uri);

                            Intent intent = new Intent(this, typeof(VistoriaImagemActivity));
                            intent.PutExtra("idVistoria", idVistoria);
                            intent.PutExtra("pathImagem", pathImagem);
                            intent.PutExtra("EmFluxo", EmFluxo);
                            this.StartActivityForResult(intent, 0);
                        }
                        break;
                    case DroidUtils.REQUEST_CAPTURAR_IMAGEM: // Retorna do componente da camera
                        Intent mediaScanIntent = new Intent(Intent.ActionMediaScannerScanFile);
                        mediaScanIntent.SetData(contentUri);
                        this.SendBroadcast(mediaScanIntent);

                        // The detail screen is opened only when a capture file was set and exists
                        // on disk; otherwise nothing is launched.
                        if (file != null)
                            if (file.Exists())
                            {
                                pathImagem = file.Path;

                                Intent intent = new Intent(this, typeof(VistoriaImagemActivity));
                                intent.PutExtra("idVistoria", idVistoria);
                                intent.PutExtra("pathImagem", pathImagem);
                                intent.PutExtra("EmFluxo", EmFluxo);
                                this.StartActivityForResult(intent, 0);
                            }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any failure while handling a result is reported through EnviaInsights and shown
                // to the user with the exception message on a new line.
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, $"{Resources.GetString(Resource.String.label_FotoRetroativa_FalhaAoAbrirCamera)}{System.Environment.NewLine}{ex.Message}");
            }
        }
    }
}
