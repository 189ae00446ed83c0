/*
 * Shows the images attached to one service-attendance record in a grid and lets the user reorder
 * them by dragging, open one for editing, or add a new one from the gallery or camera. OnCreate
 * reads the record ids and mode flags from the Intent, wires the grid events and loads the list
 * through ListarImagens. Adding goes from the menu item to a chooser popup, then through
 * OnActivityResult, which opens EditarServicoAtendimentoImagemActivity with request code 0. When
 * that editor returns, code 0 reloads the grid. The fields file and idServicoAtendimentoImagem
 * carry state from the menu handler and item click into OnActivityResult.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.servicoatendimento;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.servicoatendimento;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.contracts.servicoatendimento;
using com.pelnedex.crm.domain.servicoatendimento;
using com.pelnedex.crm.domain.servicoatendimentoimagem;
using com.pelnedex.crm.utils;
using Java.IO;
using Xamarin.Essentials;

namespace com.pelnedex.crm.activities.servicoatendimento
{
    /// <summary>
    /// Contem as Regras e Fluxos da tela de Imagens de ServicoAtendimento
    /// </summary>
    [Activity(Label = "ServicoAtendimentoImagemActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class InserirServicoAtendimentoImagemActivity : CRMActivity
    {
        IServicoAtendimentoRepository servicoAtendimentoRep = ServicoAtendimentoRepository.Instance;
        long? idServicoAtendimento;
        long? idServicoAtendimentoImagem;
        long? idServico;
        /// <summary>
        /// Evaluated once, when the activity instance is constructed, from whatever
        /// RegraAtendimento.atendimento holds at that moment. It only controls whether the add menu
        /// item is visible.
        /// </summary>
        bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);
        /// <summary>
        /// The initial true is always overwritten in OnCreate, where a missing extra yields false.
        /// </summary>
        bool EmFluxo = true;
        Java.IO.File file;
        global::Java.IO.File dir;
        string pathImagem;
        private Android.Net.Uri ContentUri { get; set; }
        private global::Java.IO.File ArquivoDaImagem { get; set; }
        Android.Graphics.Bitmap bitmap;
        Android.Net.Uri contentUri;
        bool fromOportunidade;
        ServicoAtendimentoImagemAdapter adapter;
        /// <summary>
        /// Both view properties call FindViewById again on every access rather than caching the
        /// view.
        /// </summary>
        GridView ovGV_Imagens => FindViewById<GridView>(Resource.Id.ovGV_Imagens);
        LinearLayout ovEmptyMessage => FindViewById<LinearLayout>(Resource.Id.ovEmptyMessageImagensServicoAtendimento);
        bool PossuiPVPedido = false;
        IMenu Menu;
        public InserirServicoAtendimentoImagemActivity() : base(Resource.String.title_activity_servico_atendimento_imagem, "", false, false)
        {
        }
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // When FechandoActivity reports true, OnCreate stops right after the base call, so no
            // layout, extras or grid handlers are set up.
            if (FechandoActivity())
                return;

            global::Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            // Create your application here
            SetContentView(Resource.Layout.Servicoatendimentoimagem);

            // A missing or empty extra explicitly leaves idServicoAtendimento null. idServico is
            // simply left at its default null in the same case.
            if (string.IsNullOrEmpty(Intent.GetStringExtra("idServicoAtendimento")) == false)
                idServicoAtendimento = Convert.ToInt64(Intent.GetStringExtra("idServicoAtendimento"));
            else
                idServicoAtendimento = null;

            if (string.IsNullOrEmpty(Intent.GetStringExtra("idServico")) == false)
                idServico = Convert.ToInt64(Intent.GetStringExtra("idServico"));

            EmFluxo = Intent.GetBooleanExtra("EmFluxo", false);
            fromOportunidade = Intent.GetBooleanExtra("fromOportunidade", false);
            PossuiPVPedido = Intent.GetBooleanExtra("PossuiPVPedido", false);

            if (fromOportunidade == true)
            {
                Title = GetString(Resource.String.title_activity_oportunidade_imagem);
            }

            ovGV_Imagens.ItemClick += ovLV_Imagens_ItemClick;
            // A long press starts a drag whose clip is the pressed cell's position as plain text,
            // labelled "Imagens". The Drop branch below checks that label and parses that text
            // back.
            ovGV_Imagens.ItemLongClick += (s, args) =>
            {
                var data = ClipData.NewPlainText("Imagens", args.Position.ToString());
                var shadow = new CRMDragShadowBuilder(args.View);
                args.View.StartDrag(data, shadow, null, 0);
            };
            // Every drag action handled here sets Handled. Answering Started this way is what lets
            // Android keep delivering the later events, including Drop, to the grid.
            ovGV_Imagens.Drag += (s, args) =>
            {
                var action = args.Event.Action;
                switch (action)
                {
                    case DragAction.Started:
                        args.Handled = true;
                        break;
                    case DragAction.Ended:
                        args.Handled = true;
                        break;
                    case DragAction.Exited:
                        args.Handled = true;
                        break;
                    case DragAction.Drop:
                        args.Handled = true;
                        if (args.Event.ClipDescription.Label.Equals("Imagens"))
                        {
                            var grid = (GridView)s;
                            int positionX = (int)args.Event.GetX();
                            int positionY = (int)args.Event.GetY();
                            // PointToPosition returns -1 when the drop point is not over a cell,
                            // and such drops are ignored.
                            int position = grid.PointToPosition(positionX, positionY);
                            if (position > -1)
                            {
                                // init is the source position taken from the clip text. For
                                // example, dragging the first cell onto the fourth calls
                                // SetOrdem(0, 3) and then redraws the grid.
                                var init = int.Parse(args.Event.ClipData.GetItemAt(0).Text);
                                adapter.SetOrdem(init, position);
                                adapter.NotifyDataSetChanged();
                            }
                        }
                        break;
                    case DragAction.Entered:
                        args.Handled = true;
                        break;
                }
            };

            // On devices that cannot take photos, dir stays null and is still passed to
            // CapturarImagem later.
            if (DroidUtils.DispositivoTiraFotos())
            {
                dir = DroidUtils.CriarDiretorioDeFotos();
            }

            // Outside the flow, images load only when the attendance already has a service list.
            // Otherwise no adapter is created and the grid stays empty.
            if (EmFluxo == false && RegraAtendimento.atendimento.listServicoAtendimento != null)
            {
                ListarImagens();
            }
            else if (EmFluxo == true)
                ListarImagens();
        }

        private void ovLV_Imagens_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // An image with an id is opened for editing with that id. One without an id opens the
            // editor with no image id. Existing images are saved without latitude/longitude,
            // unlike new picks and captures.
            ServicoAtendimentoImagem SAImagem = ObjectTypeHelper.Cast<ServicoAtendimentoImagem>(e.Parent.GetItemAtPosition(e.Position));
            var intent = new Intent(this, typeof(EditarServicoAtendimentoImagemActivity));
            if (SAImagem.idServicoAtendimentoImagem != null)
            {
                // The selected image id is kept in a field. It is cleared before a new image is
                // picked or captured.
                idServicoAtendimentoImagem = Convert.ToInt64(SAImagem.idServicoAtendimentoImagem);
                intent.PutExtra("idServicoAtendimentoImagem", SAImagem.idServicoAtendimentoImagem.ToString());
            }
            if (idServicoAtendimento != null)
                intent.PutExtra("idServicoAtendimento", (long)idServicoAtendimento);
            intent.PutExtra("fromOportunidade", fromOportunidade);
            intent.PutExtra("EmFluxo", EmFluxo);
            intent.PutExtra("PossuiPVPedido", PossuiPVPedido);
            intent.PutExtra("SalvarImagemComLatitudeLongitude", false);
            // Request code 0 makes OnActivityResult reload the grid whenever the editor returns,
            // whatever its result code.
            StartActivityForResult(intent, 0);
        }
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Returning false here means no options menu is displayed.
            if (FechandoActivity())
                return false;

            this.Menu = menu;
            this.MenuInflater.Inflate(Resource.Menu.novo, menu);
            menu.FindItem(Resource.Id.action_novo).SetVisible(permiteEditarAtendimentoRetroativo);
            return base.OnCreateOptionsMenu(menu);

        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_novo)
            {
                ServicoAtendimento servicoAtendimento = null;
                // The owning service is looked up in
                // InserirServicoAtendimentoActivity.ListServicoFluxo while in the flow. Otherwise
                // it is found in the attendance's list, by idServicoAtendimento when known and by
                // idServico as the last choice.
                if (EmFluxo)
                    servicoAtendimento = InserirServicoAtendimentoActivity.ListServicoFluxo.Where(x => x.idServicoAtendimento == idServicoAtendimento.Value).FirstOrDefault();
                else if (idServicoAtendimento != null)
                    servicoAtendimento = RegraAtendimento.atendimento.listServicoAtendimento.Where(x => x.idServicoAtendimento == idServicoAtendimento.Value).FirstOrDefault();
                else
                    servicoAtendimento = RegraAtendimento.atendimento.listServicoAtendimento.Where(x => x.idServico == idServico.Value).FirstOrDefault();
                // Adding is allowed only while fewer than 7 non-excluded images exist: 6 lets the
                // chooser open, 7 shows the maximum message. If the service or its image list is
                // null, the lifted comparison is false, so the message is shown.
                if (servicoAtendimento?.listServicoAtendimentoImagem?.Where(s => !s.excluido).Count() < 7) { 

                    // Both fields are cleared before the chooser opens. This way OnActivityResult
                    // never sees a file from an earlier capture, and the editor gets no image id
                    // for the new picture. CapturarImagem assigns file through its out parameter.
                    file = null;
                    idServicoAtendimentoImagem = null;

                    abreSeletorPopupImagem(
                        GetString(Resource.String.txt_seleciona_imagem),
                    (s1, e1) =>
                    {
                        DroidUtils.SelecionarImagem();
                    },
                    (s1, e1) =>
                    {
                        DroidUtils.CapturarImagem(this, dir, out file);
                    });
                }
                else
                {
                    DCUtils.MostraMensagem(string.Empty, Resource.String.imagem_maximo_registros, DCMessagePosition.Bottom);
                }
            }
            // The base handler runs for every item, including the add item handled above.
            return base.OnOptionsItemSelected(item);
        }

        void ListarImagens()
        {
            List<ServicoAtendimentoImagem> list = new List<ServicoAtendimentoImagem>();
            // In the flow, images always come from the repository. Otherwise the in-memory list of
            // the matching service is used first.
            if (EmFluxo)
                list = servicoAtendimentoRep.findServicoAtendimentoImagens(idServicoAtendimento.Value);
            else
            {
                if (RegraAtendimento.atendimento.listServicoAtendimento != null)
                {
                    list = RegraAtendimento.atendimento.listServicoAtendimento.Where(s => s.idServicoAtendimento == idServicoAtendimento).Select(s => s.listServicoAtendimentoImagem).FirstOrDefault();
                }

                // An empty or missing cached list is refilled from the repository and stored back
                // on the service. An empty repository result is therefore queried again on each
                // call.
                if (list == null || list.Count() == 0)
                {
                    list = servicoAtendimentoRep.findServicoAtendimentoImagens(idServicoAtendimento.Value);
                    RegraAtendimento.atendimento.listServicoAtendimento.Where(s => s.idServicoAtendimento == idServicoAtendimento).FirstOrDefault().listServicoAtendimentoImagem = list;
                }
            }

            // The list is ordered by ordem, with dataCadastro descending breaking ties. Excluded
            // images (excluido) are dropped before the adapter sees them.
            list = list.Where(s => !s.excluido).OrderBy(s => s.ordem).ThenByDescending(s => s.dataCadastro).ToList();
            // The adapter is created only once. Update then runs on every call, including right
            // after creation, so later reloads reuse the same adapter instance.
            if (ovGV_Imagens.Adapter == null)
            {
                adapter = new ServicoAtendimentoImagemAdapter(this, list);
                ovGV_Imagens.Adapter = adapter;
            }
            if (ovGV_Imagens.Adapter != null)
            {
                ((ServicoAtendimentoImagemAdapter)ovGV_Imagens.Adapter).Update(list);
                ((ServicoAtendimentoImagemAdapter)ovGV_Imagens.Adapter).NotifyDataSetChanged();
            }
			
			// The empty-state message is shown exactly when the grid has no items after the
			// update.
			if (ovGV_Imagens.Count>0)
				ovEmptyMessage.Visibility = ViewStates.Gone;
			else
				ovEmptyMessage.Visibility = ViewStates.Visible;
            // A full garbage collection is forced after each refresh.
            GC.Collect();
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            try
            {
                // Code 0 is the editor's return. The other two codes are the gallery pick and the
                // camera capture started from the chooser popup.
                switch (requestCode)
                {
                    case 0:
                        {
                            // The list is rebuilt whether the editor saved, deleted or was
                            // cancelled.
                            ListarImagens();
                            break;
                        }
                    case DroidUtils.REQUEST_SELECIONAR_IMAGEM:
                        {
                            // A gallery result is used only when it succeeded and carries data.
                            // The content Uri is turned into a file path, and the editor is opened
                            // with that path and with latitude/longitude saving on.
                            if (resultCode == Result.Ok && data != null)
                            {
                                Android.Net.Uri uri = data.Data;
                                pathImagem = DroidUtils.GetPathToImage(uri);

                                var intent = new Intent(this, typeof(EditarServicoAtendimentoImagemActivity));
                                intent.PutExtra("idServicoAtendimento", (long)idServicoAtendimento);
                                if (idServicoAtendimentoImagem != null)
                                    intent.PutExtra("idServicoAtendimentoImagem", (long)idServicoAtendimentoImagem);
                                intent.PutExtra("pathImagem", pathImagem);
                                intent.PutExtra("fromOportunidade", fromOportunidade);
                                intent.PutExtra("EmFluxo", EmFluxo);
                                intent.PutExtra("SalvarImagemComLatitudeLongitude", true);
                                StartActivityForResult(intent, 0);
                            }
                            break;
                        }
                    case DroidUtils.REQUEST_CAPTURAR_IMAGEM:
                        {
                            // This branch does not check resultCode. Whether a photo was taken is
                            // decided only by the capture file existing on disk, after the
                            // media-scan broadcast is sent.
                            Intent mediaScanIntent = new Intent("android.intent.action.MEDIA_SCANNER_SCAN_FILE");
                            mediaScanIntent.SetData(contentUri);
                            SendBroadcast(mediaScanIntent);
                            if (file != null)
                            {
                                if (file.Exists())
                                {
                                    // The captured file's path is handed to the editor exactly as
                                    // in the gallery case, again with latitude/longitude saving
                                    // enabled.
                                    pathImagem = file.Path;
                                    Intent intent = new Intent(this, typeof(EditarServicoAtendimentoImagemActivity));
                                    intent.PutExtra("idServicoAtendimento", (long)idServicoAtendimento);
                                    if (idServicoAtendimentoImagem != null)
                                        intent.PutExtra("idServicoAtendimentoImagem", (long)idServicoAtendimentoImagem);
                                    intent.PutExtra("pathImagem", pathImagem);
                                    intent.PutExtra("fromOportunidade", fromOportunidade);
                                    intent.PutExtra("EmFluxo", EmFluxo);
                                    intent.PutExtra("SalvarImagemComLatitudeLongitude", true);
                                    StartActivityForResult(intent, 0);
                                }
                            }
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the three branches is sent through EnviaInsights and shown to
                // the user as the generic error text followed by the exception message.
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, Resources.GetString(Resource.String.erro_generico) + System.Environment.NewLine + ex.Message, DCMessagePosition.Bottom);
            }
        }
    }
}
