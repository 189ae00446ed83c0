/*
 * Lists the attachments of one note request and lets the user add new ones from the gallery or the
 * camera. OnCreate builds a SolicitacaoNota from the string extras of the launching intent and
 * loads that note's attachments into the list through the repository. It then defers the
 * add-button check until the menu exists. Tapping a row, or coming back from the gallery or the
 * camera, opens SolicitacaoNotaAnexoActivity with the same note fields as string extras, and with
 * the image path when a new picture was chosen. The file and dir fields carry the camera target
 * from OnOptionsItemSelected to OnActivityResult, and RegraSolicitacaoNotaAnexo.alterouBitmap is
 * shared state that is cleared on each load and set when a new image comes back.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Net;
using Android.Content;
using Android.Content.PM;
using com.pelnedex.crm.adapters.solicitacao;
using com.pelnedex.crm.arquitetura.regras.solicitacao;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.solicitacaonota;
using com.pelnedex.crm.utils;
using System;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.repository.solicitacaonotaanexo;
using Java.Lang;

namespace com.pelnedex.crm.activities.sincronizacao.solicitacao 
{
    /// <summary>
    /// The listed configuration changes are handled by the activity itself instead of recreating
    /// it, so fields such as file and dir keep their values when the screen rotates.
    /// </summary>
    [Activity(Label = "ConsultaSolicitacaoNotaAnexoActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class ConsultaSolicitacaoNotaAnexoActivity : CRMActivity
    {
        #region Propriedades Visuais

        private ListView ovLV_Anexos { get { return FindViewById<ListView>(Resource.Id.LV_SolicitacaoNotaAnexo); } }
        private LinearLayout empty { get { return FindViewById<LinearLayout>(Resource.Id.empty); } }

        #endregion

        #region Propriedades

        /// <summary>
        /// Passed as the parametros argument of EnviaInsights when OnActivityResult catches an
        /// exception.
        /// </summary>
        object[] parametros;
        private long IDSolicitacaoNota
        {
            get
            {
                // Parsed again on every read; Convert.ToInt64 gives 0 for a null string, so a
                // missing extra becomes 0, while a non-numeric one throws.
                return Convert.ToInt64(Intent.GetStringExtra("IDSolicitacaoNota"));
            }
        }
        private long IDUsuario
        {
            get
            {
                return Convert.ToInt64(Intent.GetStringExtra("IDUsuario"));
            }
        }
        private long IDUsuarioCriador
        {
            get
            {
                return Convert.ToInt64(Intent.GetStringExtra("IDUsuarioCriador"));
            }
        }
        private DateTime DataHoraCadastro
        {
            get
            {
                // When ParseDateTime yields no value, GetValueOrDefault falls back to
                // default(DateTime).
                return DCExtension.ParseDateTime(Intent.GetStringExtra("DataHoraCadastro")).GetValueOrDefault();
            }
        }
        /// <summary>
        /// Filled through the out parameter of CapturarImagem and read back in the
        /// REQUEST_CAPTURAR_IMAGEM branch of OnActivityResult.
        /// </summary>
        Java.IO.File file; //Arquivo temporario
        /// <summary>
        /// Set only when DispositivoTiraFotos is true; otherwise it stays null and is passed that
        /// way to CapturarImagem.
        /// </summary>
        Java.IO.File dir;
        string pathImagem;
        Android.Net.Uri contentUri;
        global::com.pelnedex.crm.domain.solicitacaonota.SolicitacaoNota solicitacaoNota;
        #endregion

        #region Construtores

        public ConsultaSolicitacaoNotaAnexoActivity() : base(2131559932, string.Empty)
        {
        }

        #endregion

        #region Ciclo de vida da activity

        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.layout_consulta_solicitacao_nota_anexo);

            // Built once per OnCreate; it feeds the repository query, the edit-block rule and the
            // extras sent to SolicitacaoNotaAnexoActivity.
            solicitacaoNota = new SolicitacaoNota()
            {
                IDSolicitacaoNota = IDSolicitacaoNota,
                IDUsuario = IDUsuario,
                IDUsuarioCriador = IDUsuarioCriador,
                DataHoraCadastro = DataHoraCadastro
            };

            // Because OnCreate is async void, the row click handler and the menu callback below
            // are attached only after the list load completes.
            SetProgressBarIndeterminateVisibility(true);
            await PreencheListAnexos();
            SetProgressBarIndeterminateVisibility(false);

            ovLV_Anexos.ItemClick += OvLV_Anexos_ItemClick;

            // VerificaSeBloqueiaEdicao reads menuOption, so it is stored here for the base class
            // to run after the menu loads instead of being called now.
            executeAfterLoadMenu = () =>
            {
                VerificaSeBloqueiaEdicao();
            };
        }

        /// <summary>
        /// Definições dos itens do menu
        /// </summary>
        /// <param name="menu"></param>
        /// <returns></returns>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Returning false while the activity is closing means no menu is shown.
            if (FechandoActivity())
                return false;

            /*adiciona os itens na toolbar*/
            MenuInflater.Inflate(Resource.Menu.menu_consulta, menu);
            // The add item is always shown at first; VerificaSeBloqueiaEdicao may hide it
            // afterwards.
            menu.FindItem(Resource.Id.consulta_item_adicionar).SetVisible(true);

            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// seleção dos itens do menu
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.consulta_item_adicionar)
            {
                // Cleared so that a capture from an earlier add is not picked up again by
                // OnActivityResult.
                file = null;
                // The first delegate picks an image from the gallery, and the second captures one
                // into dir, returning the target through file; each result comes back in
                // OnActivityResult under its own request code.
                abreSeletorPopupImagem(GetString(Resource.String.popup_titulo), delegate
                {
                    DroidUtils.SelecionarImagem();
                }, delegate
                {
                    DroidUtils.CapturarImagem(this, dir, out file);
                }, null);
            }

            return base.OnOptionsItemSelected(item);
        }

        private void OvLV_Anexos_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Cast turns the Java object held by the adapter back into a SolicitacaoNotaAnexo.
            SolicitacaoNotaAnexo anexo = e.Parent.GetItemAtPosition(e.Position).Cast<SolicitacaoNotaAnexo>();

            Intent intent = new Intent(this, typeof(SolicitacaoNotaAnexoActivity));
            intent.PutExtra("IDSolicitacaoNota", anexo.IDSolicitacaoNota.ToString());
            intent.PutExtra("IDSolicitacaoNotaAnexo", anexo.IDSolicitacaoNotaAnexo.ToString());
            // The null-conditional puts a null extra when IDUsuario has no value.
            intent.PutExtra("IDUsuario", solicitacaoNota.IDUsuario?.ToString());
            intent.PutExtra("IDUsuarioCriador", solicitacaoNota.IDUsuarioCriador.ToString());
            intent.PutExtra("DataHoraCadastro", solicitacaoNota.DataHoraCadastro.ToString());
            
            DroidUtils.AbreActivity(intent);
        }

        #endregion

        #region Métodos

        /// <summary>
        /// preenche a lista com os anexos das notas
        /// </summary>
        /// <returns>Task</returns>
        private async Task PreencheListAnexos()
        {
            // Loads the attachments for this note's IDSolicitacaoNota; on a null result the
            // adapter and the empty view are left as they were.
            var listSolicitacaoNotaAnexo = await SolicitacaoNotaAnexoRepository.Instance.GetSolicitacaoNotaAnexosAsync(solicitacaoNota.IDSolicitacaoNota);

            //se possuir anexos ele preenche a lista
            if (listSolicitacaoNotaAnexo != null)
            {
                var adapter = new SolicitacaoNotaAnexoAdapter(this, listSolicitacaoNotaAnexo);

                // Sets the adapter and the empty view on the UI thread. For example, 3 attachments
                // hide the empty view, and 0 attachments show it.
                this.RunOnUiThread(() =>
                {
                    ovLV_Anexos.Adapter = adapter;

                    if (ovLV_Anexos.Adapter.Count > 0)
                        empty.Visibility = ViewStates.Gone;
                    else
                        empty.Visibility = ViewStates.Visible;
                });
            }

            // Runs on every reload, so the photo folder exists before a capture on any device that
            // can take photos.
            if (DroidUtils.DispositivoTiraFotos())
                dir = DroidUtils.CriarDiretorioDeFotos();

            // Cleared after each load; the gallery and camera branches set it to true again before
            // opening the editor.
            RegraSolicitacaoNotaAnexo.alterouBitmap = false;
        }

        /// <summary>
        /// verifica se libera a edição de acordo com situação das solicitações
        /// </summary>
        private void VerificaSeBloqueiaEdicao()
        {
            //Verifica se libera o botao de adicionar
            if (RegraSolicitacao.DeveBloquearEdicaoNotas(RegraSolicitacao.solicitacao, solicitacaoNota))
                menuOption.FindItem(Resource.Id.consulta_item_adicionar).SetVisible(false);
        }
            #endregion

            #region Metodos herdados

            protected async override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Request code 0 reloads the list whatever the result code is, so pictures added in
            // the attachment screen show up here.
            base.OnActivityResult(requestCode, resultCode, data);
            try
            {
                switch (requestCode)
                {
                    case 0:
                        //Recarrega a lista sempre para recarregar as fotos informadas na activity dos tablets
                        await PreencheListAnexos();
                        break;
                        
                    case DroidUtils.REQUEST_SELECIONAR_IMAGEM:
                        // Only a successful pick that carries data is handled: the picked URI is
                        // turned into a file path, and the editor opens with it as pathImagem.
                        if (resultCode == Result.Ok && data != null)
                        {
                            RegraSolicitacaoNotaAnexo.alterouBitmap = true;
                            Android.Net.Uri uriPhoto = data.Data;
                            pathImagem = DroidUtils.GetPathToImage(uriPhoto);

                            Intent intent = new Intent(this, typeof(SolicitacaoNotaAnexoActivity));
                            intent.PutExtra("IDSolicitacaoNota", solicitacaoNota.IDSolicitacaoNota.ToString());
                            intent.PutExtra("IDSolicitacaoNota", solicitacaoNota.IDSolicitacaoNota.ToString());
                            intent.PutExtra("IDUsuario", solicitacaoNota.IDUsuario?.ToString());
                            intent.PutExtra("IDUsuarioCriador", solicitacaoNota.IDUsuarioCriador.ToString());
                            intent.PutExtra("DataHoraCadastro", solicitacaoNota.DataHoraCadastro.ToString());
                            intent.PutExtra("pathImagem", pathImagem);
                            DroidUtils.AbreActivity(intent);
                        }
                        
                        // Forces a garbage collection after the image handling, even when the pick
                        // was cancelled.
                        System.GC.Collect();
                        break;
                    
                    case DroidUtils.REQUEST_CAPTURAR_IMAGEM:
                        // On a successful capture the file is broadcast to the media scanner, and
                        // the editor opens only when the captured file exists.
                        if (resultCode == Result.Ok)
                        {
                            RegraSolicitacaoNotaAnexo.alterouBitmap = true;
                            //Scaneia o arquivo
                            Intent mediaScanIntent = new Intent("android.intent.action.MEDIA_SCANNER_SCAN_FILE");
                            contentUri = Android.Net.Uri.FromFile(file);
                            mediaScanIntent.SetData(contentUri);
                            SendBroadcast(mediaScanIntent);

                            //Abre a activity com o arquivo escaneado
                            if (file != null && file.Exists())
                            {
                                pathImagem = file.Path;

                                Intent intent = new Intent(this, typeof(SolicitacaoNotaAnexoActivity));
                                intent.PutExtra("IDSolicitacaoNota", solicitacaoNota.IDSolicitacaoNota.ToString());
                                intent.PutExtra("IDSolicitacaoNota", solicitacaoNota.IDSolicitacaoNota.ToString());
                                intent.PutExtra("IDUsuario", solicitacaoNota.IDUsuario?.ToString());
                                intent.PutExtra("IDUsuarioCriador", solicitacaoNota.IDUsuarioCriador.ToString());
                                intent.PutExtra("DataHoraCadastro", solicitacaoNota.DataHoraCadastro.ToString());
                                intent.PutExtra("pathImagem", pathImagem);
                                DroidUtils.AbreActivity(intent);
                            }

                            // In this branch the collection runs only after a successful capture.
                            System.GC.Collect();
                        }
                        break;
                }
            }
            catch (System.Exception ex)
            {
                // Any exception from the switch, including a failed reload, is reported with
                // parametros and shown as msg_erro followed by the exception message.
                ex.EnviaInsights(parametros: parametros);
                DCUtils.MostraMensagem(string.Empty, Resources.GetString(Resource.String.msg_erro) + System.Environment.NewLine + ex.Message);
            }
        }
        #endregion
    }
}
