/*
 * Shows one image attached to a quotation and lets the user edit its name and note, swap the
 * picture and save. OnCreate reads the intent extras: a missing idCotacaoImagem becomes -1, which
 * marks a new record. PreencheTela then either loads the stored record from the repository or
 * previews the file at pathImagem. The save menu item runs Salvar, then AssociaValoresCampos, then
 * TrataImagem, which validate the form, copy the fields into cotacaoImagem and load, resize and
 * size-check the image. ControlesDaTela locks and unlocks the menu around that work, through the
 * iMenu captured when the menu is built.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.cotacaoimagem;
using com.pelnedex.crm.domain.cotacaoimagem;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.Regras.regras;
using System;
using System.Threading.Tasks;

namespace com.pelnedex.crm.activities.cotacao
{
    [Activity(Label = "CotacaoArquivosActivity")]
    public class CotacaoImagemActivity : CRMActivity
    {
        /// <summary>
        /// The record being edited. It starts holding only the id from the intent, and PreencheTela
        /// replaces it with the repository result for existing records.
        /// </summary>
        private CotacaoImagem cotacaoImagem;
        /// <summary>
        /// Path of a picked image file. When it is set, TrataImagem rereads the bytes from it on
        /// save, and they replace any bytes loaded from the repository.
        /// </summary>
        private string pathImagem;
        private Java.IO.File file;
        /// <summary>
        /// Created only on devices that take photos, so CapturarImagem can receive null here.
        /// </summary>
        private Java.IO.File dir;
        private Android.Graphics.Bitmap bitmap;
        /// <summary>
        /// Null until OnCreateOptionsMenu runs, which is why ControlesDaTela uses null-conditional
        /// calls.
        /// </summary>
        private IMenu iMenu;
        /// <summary>
        /// These properties call FindViewById on every access rather than caching the view.
        /// </summary>
        private TableLayout ovTL_Parent => FindViewById<TableLayout>(Resource.Id.ovTL_Parent);
        private EditText ovTXT_Nome => FindViewById<EditText>(Resource.Id.ovTXT_Nome);
        private CustomFormEditText ovTXT_Observacao => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Observacao);
        private ImageView ovIV_Imagem => FindViewById<ImageView>(Resource.Id.ovIV_Imagem);

        /// <summary>
        /// The base class gets this layout, but OnCreate later sets the container layout as the
        /// content view.
        /// </summary>
        public CotacaoImagemActivity() : base(Resource.Layout.crm_cotacaoarquivo_activity)
        {

        }

        protected override async void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // When FechandoActivity reports true, setup stops before any layout or intent data is
            // touched.
            if (FechandoActivity()){
                return;
            }

            SetContentView(Resource.Layout.crm_cotacaoimagem_activity_container);

            // The extra arrives as a string, for example "42" becomes 42, and Convert.ToInt64
            // throws on text that is not numeric.
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("idCotacaoImagem"))){
                this.cotacaoImagem = new CotacaoImagem
                {
                    idCotacaoImagem = Convert.ToInt64(Intent.GetStringExtra("idCotacaoImagem")),
                };
            }else{
                this.cotacaoImagem = new CotacaoImagem
                {
                    idCotacaoImagem = -1,
                };
            }

            if (!string.IsNullOrEmpty(Intent.GetStringExtra("pathImagem"))){
                pathImagem = Intent.GetStringExtra("pathImagem");
            }

            // OnCreate is async void, so the screen is shown before PreencheTela finishes loading.
            await PreencheTela();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()){
                return false;
            }

            this.iMenu = menu;

            MenuInflater.Inflate(Resource.Menu.crm_menu_actionbar_remover, menu);

            menu.FindItem(Resource.Id.crm_menu_actionbar_salvar).SetVisible(true);
            menu.FindItem(Resource.Id.crm_menu_actionbar_imagem).SetVisible(true);
            menu.FindItem(Resource.Id.crm_menu_actionbar_excluir).SetVisible(true);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId){
                case Resource.Id.crm_menu_actionbar_salvar:
                    // The activity closes only when the callback reports success, and on failure
                    // the user stays on the form.
                    Salvar((bool salvou) =>{
                        if (salvou){
                            Finish();
                        }
                    });
                    break;

                case Resource.Id.crm_menu_actionbar_imagem:
                    // Cleared before the chooser opens, so file holds only what this capture
                    // writes through the out parameter.
                    file = null;

                    abreSeletorPopupImagem(
                            GetString(Resource.String.crm_label_imagem),
                            (object s1,EventArgs e1) =>{
                                global::com.pelnedex.crm.utils.DroidUtils.SelecionarImagem();
                            },
                            (object s1,EventArgs e1) =>{
                                global::com.pelnedex.crm.utils.DroidUtils.CapturarImagem(this,dir,out file);
                            });
                    break;

                case Resource.Id.crm_menu_actionbar_excluir:
                    abreConfirmacao(
                            Resource.String.crm_message_confirmarexclusao_titulo,
                            Resource.String.crm_message_confirmardelete_text,
                            (object s1,DialogClickEventArgs e1) =>{
                            },
                            (object s1,DialogClickEventArgs e1) =>{
                            });
                    break;
            }

            // The base handler runs for every item, including the ones handled above.
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Because this method is async void, the caller learns the outcome only through the
        /// callback. salvou is true whenever AssociaValoresCampos succeeds.
        /// </summary>
        private async void Salvar(Action<bool> callback = null)
        {
            if (await AssociaValoresCampos()){
                ControlesDaTela(false);
                bool salvou = true;

                ControlesDaTela(true);
                callback?.Invoke(salvou);
            }else{
                callback?.Invoke(false);
            }
        }

        /// <summary>
        /// Passing false shows the progress indicator and disables the menu. The image item is
        /// hidden rather than disabled.
        /// </summary>
        private void ControlesDaTela(bool liberarControles)
        {
            SetProgressBarIndeterminateVisibility(!liberarControles);
            iMenu?.FindItem(Resource.Id.crm_menu_actionbar_salvar).SetEnabled(liberarControles);
            iMenu?.FindItem(Resource.Id.crm_menu_actionbar_imagem).SetVisible(liberarControles);
            iMenu?.FindItem(Resource.Id.crm_menu_actionbar_excluir).SetEnabled(liberarControles);
        }

        /// <summary>
        /// With no pathImagem the input bytes come back unchanged, such as the ones loaded for an
        /// existing record. With a path, the file is read and resized when a maximum pixel size is
        /// configured. Its length is then checked, and if it is too large a message with the
        /// allowed size (Item2) is shown and null is returned. The finally block unlocks the
        /// controls on every path, including exceptions.
        /// </summary>
        private async Task<byte[]> TrataImagem(byte[] imagem)
        {
            try{
                if (!pathImagem.IsNullOrEmpty()){
                    ControlesDaTela(false);

                    imagem = await DroidUtils.PathToByteAsync(pathImagem);

                    var tamanhoIdealCacheImg = DCUtils.TAMANHO_MAXIMO_EM_PIXELS;
                    if (tamanhoIdealCacheImg != null){
                        imagem = await DroidUtils.ResizeImageAsync(imagem, (int)tamanhoIdealCacheImg);
                    }

                    var imagemValida = await DCUtils.TamanhoImagemPermitido(imagem.LongLength);
                    if (!imagemValida.Item1){
                        DCUtils.MostraMensagem(string.Empty,string.Format(GetString(Resource.String.crm_message_tamanhodaimagemevento),imagemValida.Item2),DCMessagePosition.Bottom);
                        return null;
                    }
                }
            }
            finally{
                ControlesDaTela(true);
            }

            return imagem;
        }

        private async Task<bool> AssociaValoresCampos()
        {
            // Validation runs before any field is copied, so a failed check leaves cotacaoImagem
            // untouched.
            ovTL_Parent.RequestFocus();

            if (!fv.Validate(FormElements)){
                return false;
            }

            try{
                cotacaoImagem.idCotacao = CotacaoBO.DBCotacao.IDCotacao;
                cotacaoImagem.imagemNome = ovTXT_Nome.Text?.Trim();
                cotacaoImagem.observacao = ovTXT_Observacao.Text?.Trim();
                // A null result means the image was rejected or never existed, so a new record
                // saved without a picked path fails here.
                cotacaoImagem.imagem = await TrataImagem(cotacaoImagem.imagem);

                if (cotacaoImagem.imagem == null){
                    return false;
                }
            }catch(Exception){
                return false;
            }

            return true;
        }

        private async System.Threading.Tasks.Task PreencheTela()
        {
            try{
                if (cotacaoImagem.idCotacaoImagem != -1)
                {
                    // The lookup result replaces the whole object. When it is null, a message is
                    // shown and dir is not created.
                    cotacaoImagem = await CotacaoImagemRepository.Instance.GetCotacaoImagem(cotacaoImagem.idCotacaoImagem);
                    if (cotacaoImagem == null){
                        DCUtils.MostraMensagem(GetString(Resource.String.crm_message_erro_recuperararquivo), DCMessagePosition.Bottom);
                        return;
                    }

                    ovTXT_Nome.Text = cotacaoImagem.imagemNome;
                    ovTXT_Observacao.Text = cotacaoImagem.observacao;

                    SetImagem(null, cotacaoImagem.imagem);
                }else{
                    // A new record only previews the picked file, and TrataImagem loads its bytes
                    // at save time.
                    SetImagem(pathImagem);
                }

                if (DroidUtils.DispositivoTiraFotos()){
                    dir = DroidUtils.CriarDiretorioDeFotos();
                }
            }catch (Exception){}
        }

        /// <summary>
        /// Bytes take priority over the path when both are given. The work is queued with Post so
        /// it runs on the UI thread, where ovIV_Imagem.Height can be read. The target width is the
        /// screen width in pixels.
        /// </summary>
        private void SetImagem(string pathImagem = null, byte[] byteImagem = null)
        {
            ovIV_Imagem.Post(async () =>
            {
                try{
                    SetProgressBarIndeterminateVisibility(true);

                    var heightTargetImage = ovIV_Imagem.Height;
                    var widthTargetImage = Resources.DisplayMetrics.WidthPixels;

                    if (byteImagem !=null){
                        using (var bitmap = this.bitmap = await DroidUtils.LoadAndResizeBitmapAsync(byteImagem, widthTargetImage, heightTargetImage)){
                            ovIV_Imagem.SetImageBitmap(this.bitmap);
                        }
                        return;
                    }

                    if (!pathImagem.IsNullOrEmpty()){
                        // The name field is overwritten with the file name, for example
                        // "/dir/foto.jpg" gives "foto.jpg".
                        ovTXT_Nome.Text = System.IO.Path.GetFileName(pathImagem);
                        using (var bitmap = this.bitmap = await DroidUtils.LoadAndResizeBitmapAsync(pathImagem, widthTargetImage, heightTargetImage)){
                            ovIV_Imagem.SetImageBitmap(this.bitmap);
                        }
                        return;
                    }
                }finally{
                    // The progress indicator is hidden and a garbage collection is forced after
                    // every load attempt, even when it throws.
                    SetProgressBarIndeterminateVisibility(false);
                    GC.Collect();
                }
            });
        }

        /// <summary>
        /// This override only forwards to the base class and reads nothing from the picker or
        /// camera result itself.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
        }

        public override async void OnBackPressed()
        {
            base.OnBackPressed();
        }
    }
}
