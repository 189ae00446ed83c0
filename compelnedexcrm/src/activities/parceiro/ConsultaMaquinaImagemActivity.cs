/*
 * Shows the non-deleted images of one machine of the current partner and lets the user open one or
 * add a new one from the gallery or the camera. OnCreate stores the machine id from the
 * "idMaquina" extra in a static field, prepares the photo folder and fills the list. The list is
 * built from the machine's entry in the shared partner object, and that entry's images are loaded
 * from the repository the first time. Both picking and capturing end in OnActivityResult, which
 * opens MaquinaImagemActivity with request code 0. When that activity returns, code 0 rebuilds the
 * list.
 */
using Android.App;
using Android.Views;
using System;
using System.Linq;

namespace com.pelnedex.crm.activities.parceiro
{
    [Activity(Label = "ConsultaMaquinaImagemActivity")]
    public class ConsultaMaquinaImagemActivity : CRMActivity
    {
        #region Layout

        /// <summary>
        /// Each access runs FindViewById again, so the view is never cached in a field.
        /// </summary>
        private Android.Widget.ListView ovLV_ImagensMaquina { get { return FindViewById<Android.Widget.ListView>(Resource.Id.ovLV_ImagensMaquina); } }
        private Android.Widget.LinearLayout ovEmpty => FindViewById<Android.Widget.LinearLayout>(Resource.Id.ovEmpty);

        #endregion Layout

        /// <summary>
        /// Static, so the id outlives this instance; when a later launch carries no "idMaquina"
        /// extra, the last id set here is reused.
        /// </summary>
        private static long _idMaquina { get; set; }
        /// <summary>
        /// Filled through the out parameter of CapturarImagem and checked once the camera result
        /// comes back.
        /// </summary>
        private Java.IO.File file;
        /// <summary>
        /// Stays null on devices where DispositivoTiraFotos is false, and is handed to
        /// CapturarImagem as it is.
        /// </summary>
        private Java.IO.File dir;
        private string pathImagem;
        private Android.Net.Uri contentUri;
        private global::com.pelnedex.crm.contracts.maquinaimagem.IMaquinaImagemRepository _repMaquinaImagem = global::com.pelnedex.crm.arquitetura.repository.maquinaimagem.MaquinaImagemRepository.Instance;

        #region CICLOS DE VIDA

        public ConsultaMaquinaImagemActivity() : base(2131560535, "", false, false) { }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            // When FechandoActivity reports true, setup stops here and no layout or list is built.
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.consultamquinaimagem);
            ovLV_ImagensMaquina.ItemClick += OvLV_ImagensMaquina_ItemClick;
            // Convert.ToInt64 throws a FormatException on a non-numeric extra such as "12a".
            if (!(String.IsNullOrEmpty(Intent.GetStringExtra("idMaquina")))) _idMaquina = Convert.ToInt64(Intent.GetStringExtra("idMaquina"));
            if (global::com.pelnedex.crm.utils.DroidUtils.DispositivoTiraFotos())
            {
                dir = global::com.pelnedex.crm.utils.DroidUtils.CriarDiretorioDeFotos();
            }
            if (!(String.IsNullOrEmpty(Intent.GetStringExtra("idMaquina")))) _idMaquina = Convert.ToInt64(Intent.GetStringExtra("idMaquina"));

            if (global::com.pelnedex.crm.utils.DroidUtils.DispositivoTiraFotos())
            {
                dir = global::com.pelnedex.crm.utils.DroidUtils.CriarDiretorioDeFotos();
            }

            // Needs _idMaquina to be set first, because the list is looked up by that id.
            ListarImagens();
        }

        private void OvLV_ImagensMaquina_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            // The clicked row is cast back to MaquinaImagem so its id can be passed on as a string
            // extra together with the machine id.
            var quest = global::com.pelnedex.crm.utils.ObjectTypeHelper.Cast<domain.maquinaimagem.MaquinaImagem>(e.Parent.GetItemAtPosition(e.Position));
            var intent = new Android.Content.Intent(this, typeof(MaquinaImagemActivity));
            intent.PutExtra("idMaquinaImagem", quest.idMaquinaImagem.ToString());
            intent.PutExtra("idMaquina", _idMaquina.ToString());
            global::com.pelnedex.crm.utils.DroidUtils.AbreActivity(intent);
        }

        #endregion CICLOS DE VIDA

        #region MENU

        public override bool OnCreateOptionsMenu(Android.Views.IMenu menu)
        {
            if (FechandoActivity()) return false;

            MenuInflater.Inflate(Resource.Menu.menu, menu);
            // The add item is shown only while the partner is not blocked for editing.
            menu.FindItem(2131300885).SetVisible(!arquitetura.regras.parceiro.RegraParceiro.parceiro.bloquearEdicao);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            if (item.ItemId == 2131300885)
            {
                // Cleared so that a file from an earlier capture is not taken as the result of
                // this one.
                file = null;
                // The popup gets two handlers: one opens the gallery picker, the other launches
                // the camera and writes the target file into the file field.
                abreSeletorPopupImagem(GetString(Resource.String.JaExisteFotoMaquina), (s1, e1) => { global::com.pelnedex.crm.utils.DroidUtils.SelecionarImagem(); }, (s1, e1) => { global::com.pelnedex.crm.utils.DroidUtils.CapturarImagem(this, dir, out file); });
            }

            return base.OnOptionsItemSelected(item);
        }

        #endregion MENU

        #region METODOS

        private void ListarImagens()
        {
            // The images are loaded lazily, so the repository is queried only while the machine's
            // list is null; after that the in-memory list is reused. Precondition: the partner's
            // machine list must contain an entry with _idMaquina.
            if (arquitetura.regras.parceiro.RegraParceiro.parceiro.listMaquina.Where(s => s.idMaquina == _idMaquina).FirstOrDefault().listImagensMaquina == null) arquitetura.regras.parceiro.RegraParceiro.parceiro.listMaquina.Where(s => s.idMaquina == _idMaquina).FirstOrDefault().listImagensMaquina = _repMaquinaImagem.GetMaquinaImagemsPorID(_idMaquina);
            // Images flagged excluido remain in the in-memory list but are left out of the
            // adapter.
            var listMaqImg = new adapters.parceiro.ImagemMaquinaAdapter(this, arquitetura.regras.parceiro.RegraParceiro.parceiro.listMaquina.Where(s => s.idMaquina == _idMaquina).FirstOrDefault().listImagensMaquina.Where(s => !s.excluido).ToList());
            ovLV_ImagensMaquina.Adapter = listMaqImg;
            // ListView.Count reflects the adapter's items, so the placeholder shows only when no
            // visible image is left.
            if (ovLV_ImagensMaquina.Count > 0)
            {
                ovEmpty.Visibility = ViewStates.Gone;
            }
            else
            {
                ovEmpty.Visibility = ViewStates.Visible;
            }

            GC.Collect();
        }

        protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Android.Content.Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Rotation is unlocked for every result before the request code is checked.
            global::com.pelnedex.crm.utils.DroidUtils.DesbloquearRotacao();
            try
            {
                switch (requestCode)
                {
                    // Code 0 is the one this activity passes when it opens MaquinaImagemActivity,
                    // so that screen's return refreshes the list.
                    case 0:
                        ListarImagens();
                        break;
                    case global::com.pelnedex.crm.utils.DroidUtils.REQUEST_SELECIONAR_IMAGEM:
                        // A cancelled pick or one with no data leaves the screen unchanged.
                        if (resultCode == Android.App.Result.Ok && data != null)
                        {
                            Android.Net.Uri uri = data.Data;
                            // The content Uri from the picker is turned into a file path before it
                            // is passed on.
                            pathImagem = global::com.pelnedex.crm.utils.DroidUtils.GetPathToImage(uri);
                            var intent3 = new Android.Content.Intent(this, typeof(MaquinaImagemActivity));
                            // An empty image id goes out together with the new path, whereas a row
                            // click passes an existing id.
                            intent3.PutExtra("idMaquinaImagem", "");
                            intent3.PutExtra("idMaquina", _idMaquina.ToString());
                            intent3.PutExtra("pathImagem", pathImagem);
                            StartActivityForResult(intent3, 0);
                        }
                        break;
                    case global::com.pelnedex.crm.utils.DroidUtils.REQUEST_CAPTURAR_IMAGEM:
                        // A media-scanner broadcast is sent for contentUri on every capture
                        // result, before the file is checked.
                        Android.Content.Intent mediaScanIntent = new Android.Content.Intent(Android.Content.Intent.ActionMediaScannerScanFile);
                        mediaScanIntent.SetData(contentUri);
                        SendBroadcast(mediaScanIntent);
                        // The editor opens only when a capture file was set and exists on disk.
                        if (file != null && file.Exists())
                        {
                            pathImagem = file.Path;
                            var intent3 = new Android.Content.Intent(this, typeof(MaquinaImagemActivity));
                            intent3.PutExtra("idMaquinaImagem", "");
                            intent3.PutExtra("idMaquina", _idMaquina.ToString());
                            intent3.PutExtra("pathImagem", pathImagem);
                            StartActivityForResult(intent3, 0);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                // Every failure is reported through EnviaInsights and then shown to the user with
                // the exception message appended.
                global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils.EnviaInsights(e); global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils.MostraMensagem(string.Empty, "Não foi possivel inserir a imagem, tente novamente." + System.Environment.NewLine + e.Message);
            }
        }

        #endregion METODOS
    }
}
