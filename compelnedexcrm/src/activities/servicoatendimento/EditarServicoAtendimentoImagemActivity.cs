/*
 * Lets the user attach a picture, taken with the camera or picked from the gallery, to a service
 * record of a visit, or change the picture, note and highlight flag of an existing one. OnCreate
 * reads limits from configuration and from the launching intent, loads the owning service, and
 * PreencheDados fills the screen from any existing image record. Tapping the image starts a pick
 * or a capture, whose result arrives in OnActivityResult, which sets pathImagem and alterouBitmap
 * and shows the picture. Salvar then reads those fields, resizes and size-checks the bytes,
 * applies the accumulated rotation and persists through RegraServicoAtendimentoImagem, updating
 * when idServicoAtendimentoImagem is set and inserting otherwise. The EmFluxo flag selects a
 * different overload of each lookup, save and delete call.
 */
using Android.App;
using Android.Content.PM;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.arquitetura.repository.atendimento;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.arquitetura.repository.servicoatendimento;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.regras.pedido;
using com.pelnedex.crm.arquitetura.regras.servicoatendimento;
using Xamarin.Essentials;
using System;
using System.Threading.Tasks;
using CRM.Regras.utils;
using System.Linq;
using System.IO;
using Java.IO;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.com.pelnedex.crm.interfaceUtils;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.utils.enuns;
using com.pelnedex.crm.domain.servicoatendimento;
using com.pelnedex.crm.domain.servicoatendimentoimagem;
using PCLStorage;
using com.pelnedex.crm.com.pelnedex.crm.interfaceUtils;

namespace com.pelnedex.crm.activities.servicoatendimento {
    /// <summary>
    /// Orientation and screen-size changes are handled without recreating the activity, so fields
    /// such as bitmap, file and grauDeRotacaoImagem survive a rotation of the device.
    /// </summary>
    [Activity(Label = "EditarServicoAtendimentoImagemActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class EditarServicoAtendimentoImagemActivity : CRMActivity {
        /// <summary>
        /// Read with a default of -1, so -1 means the intent carried no service id.
        /// </summary>
        private long? idServicoAtendimento;
        /// <summary>
        /// Set only when the intent carries the id as a string extra; when set, Salvar takes the
        /// update path and the remove menu item can show.
        /// </summary>
        private long? idServicoAtendimentoImagem;
        private ServicoAtendimento servicoAtendimento;
        /// <summary>
        /// Becomes true when a new picture is picked or captured in OnActivityResult; Salvar then
        /// rebuilds the bytes from pathImagem or bitmap instead of keeping the stored ones.
        /// </summary>
        private bool alterouBitmap { get; set; }
        private ServicoAtendimentoImagem servicoAtendimentoImagem;
        /// <summary>
        /// Accumulated rotation in degrees; the screen rotates at once, but the stored bytes are
        /// rotated only when Salvar passes this value to ImageUtils.ProcessaTratamentoImagemAsync.
        /// </summary>
        private float grauDeRotacaoImagem;
        private readonly ServicoAtendimentoRepository servicoAtendimentoDAO = ServicoAtendimentoRepository.Instance;
        /// <summary>
        /// Static, so it is shared by every instance of this screen; Salvar uses it once as the
        /// name of a newly inserted image and then clears it.
        /// </summary>
        public static string nomeImgGaleria { get; set; }

        private Java.IO.File dir;
        /// <summary>
        /// Filled through the out parameter of DroidUtils.CapturarImagem and checked in
        /// OnActivityResult after the camera returns.
        /// </summary>
        private Java.IO.File file;
        /// <summary>
        /// Sent as the data of the media scanner broadcast after a capture.
        /// </summary>
        private Android.Net.Uri contentUri;

        /// <summary>
        /// Path of the picture on disk, taken from the intent or from a gallery or camera result.
        /// </summary>
        private string pathImagem { get; set; }

        /// <summary>
        /// Downscaled preview; SetImagem loads it only while it is null and reuses it afterwards.
        /// </summary>
        private Bitmap bitmap;

        /// <summary>
        /// While false, SetImagem hands the loaded path to RefreshGaleria.
        /// </summary>
        private bool removerImagensDaGaleria;

        private byte[] imageByte;
        /// <summary>
        /// Set by RotacionarImagem so that AlterouRegistro reports a change even when nothing else
        /// differs.
        /// </summary>
        private bool rotacionouImagem = false;
        private ConfiguracaoRepository configuracaoDAO = ConfiguracaoRepository.Instance;

        /// <summary>
        /// When true, a newly inserted image is also placed in the in-memory list of
        /// RegraAtendimento.atendimento.
        /// </summary>
        private bool fromOportunidade;
        /// <summary>
        /// Note length limits; 0 means no limit. Configuration supplies them and positive values on
        /// the service override them.
        /// </summary>
        private int SERVICOIMAGEM_OBS_QTDE_CARACTERES_MINIMA;
        private int SERVICOIMAGEM_OBS_QTDE_CARACTERES_MAXIMA;
        private bool EmFluxo;
        private bool SalvarImagemComLatitudeLongitude;
        /// <summary>
        /// Evaluated when the activity object is constructed, from the static
        /// RegraAtendimento.atendimento; it gates the note field, tapping the image and the rotate,
        /// remove and save menu items.
        /// </summary>
        private bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);
        private int? tamanhoMaximoImagemKb;
        private int? tamanhoMaximoImagemPixel;
        private IMenu menu;
        /// <summary>
        /// Guards Salvar against running twice; it is set before validation and cleared in Salvar's
        /// finally block.
        /// </summary>
        private bool salvando;
        /// <summary>
        /// Each of these view properties calls FindViewById on every access, so they can only be
        /// used after SetContentView.
        /// </summary>
        private ImageView ovIV_Imagem {
            get {
                return FindViewById<ImageView>(Resource.Id.ovIV_Imagem);
            }
        }
        private EditText ovTXT_Observacao {
            get {
                return FindViewById<EditText>(Resource.Id.OVTXT_Observacao);
            }
        }
        /// <summary>
        /// An EditText used as a read-only counter line under the note.
        /// </summary>
        private EditText ovLBL_Observacao {
            get {
                return FindViewById<EditText>(Resource.Id.OVLBL_Observacao);
            }
        }
        private CheckBox ovLBL_ImagemEmDestaque {
            get {
                return FindViewById<CheckBox>(Resource.Id.OVLBL_ImagemEmDestaque);
            }
        }

        public EditarServicoAtendimentoImagemActivity() : base(Resource.String.str_mensagem_descricaoServicoAtendimentoImagem, "", false, false) {
        }

        protected override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);

            // Xamarin.Essentials must be initialised with this activity before Geolocation is used
            // in Salvar.
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);

            // When FechandoActivity reports true, setup stops before the layout is set.
            if (FechandoActivity()) { return; }

            SetContentView(Resource.Layout.EditarServicoAtendimentoImagem);

            // A missing setting becomes "0", which disables the limit; a non-numeric value makes
            // Convert.ToInt32 throw.
            SERVICOIMAGEM_OBS_QTDE_CARACTERES_MINIMA = Convert.ToInt32(configuracaoDAO.GetValorConfiguracao(DCConfiguracao.SERVICO_OBS_IMAGEM_QTDE_CARACTERES_MINIMA) ?? "0");
            SERVICOIMAGEM_OBS_QTDE_CARACTERES_MAXIMA = Convert.ToInt32(configuracaoDAO.GetValorConfiguracao(DCConfiguracao.SERVICO_OBS_IMAGEM_QTDE_CARACTERES_MAXIMA) ?? "0");

            var parametroTamanhoImagem = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.TAMANHO_IMAGEM)?.valor;
            var parametroTamanhoImagemPixel = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.TAMANHO_IMAGEM_PIXEL)?.valor;
            // Empty or missing settings default to 1024; for example "500" gives a limit of 500
            // KB, compared later as 500 * 1024 = 512000 bytes.
            tamanhoMaximoImagemKb = !string.IsNullOrEmpty(parametroTamanhoImagem) ? Convert.ToInt32(parametroTamanhoImagem) : 1024;
            tamanhoMaximoImagemPixel = !string.IsNullOrEmpty(parametroTamanhoImagemPixel) ? Convert.ToInt32(parametroTamanhoImagemPixel) : 1024;

            // Hides the checkbox through transparency rather than visibility, so it keeps its
            // place in the layout.
            if(!DroidUtils.VerificaMenuPermissaoView(DCPermissao.servicoatendimentoimagem_em_destaque)) {
                ovLBL_ImagemEmDestaque.Alpha = 0;
            }

            EmFluxo = Intent.GetBooleanExtra("EmFluxo", false);
            // GetLongExtra returns -1 when the extra is absent, so the nullable always has a value
            // here.
            idServicoAtendimento = Intent.GetLongExtra("idServicoAtendimento", -1);

            if (!(idServicoAtendimento == -1)) {

                // With EmFluxo the overload receives false as a second argument; the result tuple
                // is entity, success flag and message.
                var result = EmFluxo ? RegraServicoAtendimento.FindServicoAtendimento((long)idServicoAtendimento, false) : RegraServicoAtendimento.FindServicoAtendimento(idServicoAtendimento ?? 0);

                // The message is shown before the success flag is checked; on failure OnCreate
                // returns before the click and text handlers are attached.
                DCUtils.MostraMensagem(string.Empty, result.Item3);
                if (!result.Item2) { return; }
                servicoAtendimento = result.Item1;

                // Service limits replace the configured ones only when positive; for example a
                // configured minimum of 10 and a service minimum of 0 keep 10.
                if(servicoAtendimento.minimoCaracteresImagem > 0) {
                    SERVICOIMAGEM_OBS_QTDE_CARACTERES_MINIMA = (int)servicoAtendimento.minimoCaracteresImagem;
                }
                
                if(servicoAtendimento.maximoCaracteresImagem > 0) {
                    SERVICOIMAGEM_OBS_QTDE_CARACTERES_MAXIMA = (int)servicoAtendimento.maximoCaracteresImagem;
                }
            }

            // The image id arrives as a string extra and is converted to long.
            if (!String.IsNullOrEmpty(Intent.GetStringExtra("idServicoAtendimentoImagem"))) {
                idServicoAtendimentoImagem = Convert.ToInt64(Intent.GetStringExtra("idServicoAtendimentoImagem"));
            }

            // The progress dialog is dismissed in finally, but SetImagem is async void, so that
            // happens once SetImagem reaches its first await, possibly before the bitmap is shown.
            if (!String.IsNullOrEmpty(Intent.GetStringExtra("pathImagem"))) {
                pathImagem = Intent.GetStringExtra("pathImagem");
                var tpd = new TransparentProgressDialog(this, Resource.Style.TransparentProgressDialog);
                try {
                    tpd.Show();
                    SetImagem();
                } finally {
                    tpd.Dismiss();
                }
            }

            // The photo directory is created only on devices that take photos; otherwise dir stays
            // null.
            if (DroidUtils.DispositivoTiraFotos()) {
                dir = DroidUtils.CriarDiretorioDeFotos();
            }

            fromOportunidade = Intent.GetBooleanExtra("fromOportunidade", false);
            SalvarImagemComLatitudeLongitude = Intent.GetBooleanExtra("SalvarImagemComLatitudeLongitude", false);

            // bloquear numero de caracteres
            if (SERVICOIMAGEM_OBS_QTDE_CARACTERES_MAXIMA > 0) {
                // The length filter stops typing beyond the maximum.
                ovTXT_Observacao.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(SERVICOIMAGEM_OBS_QTDE_CARACTERES_MAXIMA) });
            }
            ovTXT_Observacao.Enabled = this.permiteEditarAtendimentoRetroativo;
            ovLBL_Observacao.Text = string.Empty;
            // The counter line is shown only when at least one limit is active.
            if (SERVICOIMAGEM_OBS_QTDE_CARACTERES_MINIMA > 0 || SERVICOIMAGEM_OBS_QTDE_CARACTERES_MAXIMA > 0) {
                ovLBL_Observacao.Text = GetTextObservacao(ovTXT_Observacao.Text.Length);
            }
            // Handlers are attached before PreencheDados sets the stored note, so that assignment
            // also refreshes the counter.
            ovIV_Imagem.Click += ovIV_Imagem_Click;
            ovTXT_Observacao.TextChanged += ovTXT_Observacao_TextChanged;
            PreencheDados();
        }

        private void PreencheDados() {
            var tpd = new TransparentProgressDialog(this, Resource.Style.TransparentProgressDialog);
            try {
                tpd.Show();
                // Without an id this is a new image and there is nothing to load; the return still
                // passes through finally.
                if (!idServicoAtendimentoImagem.HasValue) { return; }

                var result = EmFluxo ? RegraServicoAtendimentoImagem.FindServicoAtendimentoImagem((long)idServicoAtendimentoImagem, false) : RegraServicoAtendimentoImagem.FindServicoAtendimentoImagem((long)idServicoAtendimentoImagem);
                DCUtils.MostraMensagem(string.Empty, result.Item3);
                if (!result.Item2) { return; }
                this.servicoAtendimentoImagem = result.Item1;

                // Stored bytes take precedence and are decoded from a MemoryStream, downsampled to
                // 480 pixels wide.
                if (this.servicoAtendimentoImagem.imagem != null) {
                    FFImageLoading.ImageService.Instance.LoadStream(stream => {
                        var tcs = new TaskCompletionSource<Stream>();
                        tcs.TrySetResult(new MemoryStream(this.servicoAtendimentoImagem.imagem));
                        return tcs.Task;
                    }).DownSample(480).Into(ovIV_Imagem);
                } else {
                    // Without stored bytes, the file named by imagemReferencia is shown only if it
                    // exists on disk.
                    if (this.servicoAtendimentoImagem.imagemReferencia != null && System.IO.File.Exists(this.servicoAtendimentoImagem.imagemReferencia)) {
                        FFImageLoading.ImageService.Instance.LoadFile(this.servicoAtendimentoImagem.imagemReferencia).DownSample().Into(ovIV_Imagem);
                    }
                }

                ovIV_Imagem.Tag = this.servicoAtendimentoImagem.imagemNome;
                ovTXT_Observacao.Text = this.servicoAtendimentoImagem.observacao;
                System.GC.Collect();
                ovTXT_Observacao.Text = this.servicoAtendimentoImagem.observacao;
                // The highlight flag is stored as an integer, where 1 means checked.
                ovLBL_ImagemEmDestaque.Checked = this.servicoAtendimentoImagem.imagemdestaque == 1;
            } catch (Exception e) {
                DCUtils.MostraMensagem(e.Message);
            } finally {
                tpd.Hide();
            }
        }

        /// <summary>
        /// e.Text holds the whole current text, so its length is the total typed.
        /// </summary>
        private void ovTXT_Observacao_TextChanged(object sender, Android.Text.TextChangedEventArgs e) {
            if (SERVICOIMAGEM_OBS_QTDE_CARACTERES_MINIMA > 0 || SERVICOIMAGEM_OBS_QTDE_CARACTERES_MAXIMA > 0) {
                ovLBL_Observacao.Text = GetTextObservacao(e.Text.ToString().Length);
            }
        }
        /// <summary>
        /// The menu is kept in a field; rotate and save show only when editing is permitted, and
        /// remove also needs an existing image id.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu) {
            if (this.FechandoActivity()) return false;
            this.menu = menu;
            this.MenuInflater.Inflate(Resource.Menu.menu_activity_cliente, menu);

            menu.FindItem(Resource.Id.action_rotacionarimagem).SetVisible(permiteEditarAtendimentoRetroativo);
            menu.FindItem(Resource.Id.action_remover).SetVisible(idServicoAtendimentoImagem.HasValue && permiteEditarAtendimentoRetroativo);
            menu.FindItem(Resource.Id.action_gravar).SetVisible(permiteEditarAtendimentoRetroativo);

            return base.OnCreateOptionsMenu(menu);
        }
        /// <summary>
        /// file is cleared first so a capture path from an earlier attempt is not reused in
        /// OnActivityResult.
        /// </summary>
        private void ovIV_Imagem_Click(object sender, EventArgs e) {
            if (!this.permiteEditarAtendimentoRetroativo) return;

            file = null;
            // The first handler opens the gallery and the second opens the camera, which writes
            // the target path into file.
            abreSeletorPopupImagem(GetString(Resource.String.LABEL_ADICIONAR_IMAGEM),
                new EventHandler((s1, e1) => {
                    DroidUtils.SelecionarImagem();
                }),
                new EventHandler((s1, e1) => {
                    DroidUtils.CapturarImagem(this, dir, out file);
                })
            );
        }

        public override bool OnOptionsItemSelected(IMenuItem item) {
            switch (item.ItemId) {
                case Resource.Id.action_rotacionarimagem:
                    RotacionarImagem();
                    break;
                case Resource.Id.action_remover:
                    // On confirmation the record is deleted; the second argument to Excluir is the
                    // inverse of EmFluxo, and here the tuple is success flag then message.
                    abreConfirmacao(Resource.String.LABEL_MENSAGEM_CONFIRM_DELETE, Resource.String.LABEL_EXCLUIR, new EventHandler<DialogClickEventArgs>((s1, e1) => {
                        var result = RegraServicoAtendimentoImagem.Excluir(this.idServicoAtendimentoImagem.Value, EmFluxo ? false : true);
                        DCUtils.MostraMensagem(string.Empty, result.Item2);
                        if (!result.Item1) { return; }

                        this.salvando = false;
                        Finish();
                    }), new EventHandler<DialogClickEventArgs>((s1, e1) => {
                        return; // Não faz nada
                    }));
                    break;
                case Resource.Id.action_gravar:
                    this.Salvar();
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// async void: exceptions are caught inside, and the screen closes only after a successful
        /// save or an unchanged update.
        /// </summary>
        private async void Salvar() {
            TransparentProgressDialog tpd = new TransparentProgressDialog(this, Resource.Style.TransparentProgressDialog);
            try {
                tpd.Show();
                // A second call made while saving closes the screen instead of saving again.
                if (this.salvando) {
                    this.Finish();
                    return;
                }
                // Ensures there is an object to fill on the insert path.
                this.servicoAtendimentoImagem = servicoAtendimentoImagem ?? new ServicoAtendimentoImagem();
                this.salvando = true;

                // Both length checks use the untrimmed text, while the stored note is trimmed.
                if (SERVICOIMAGEM_OBS_QTDE_CARACTERES_MINIMA > 0 && ovTXT_Observacao.Text.Length < SERVICOIMAGEM_OBS_QTDE_CARACTERES_MINIMA) {

                    DCUtils.MostraMensagem(string.Empty, "Favor preencher o campo Observação com o número mínimo de caracteres!");
                    ovTXT_Observacao.RequestFocus();
                    return;
                }

                if (SERVICOIMAGEM_OBS_QTDE_CARACTERES_MAXIMA > 0 && ovTXT_Observacao.Text.Length > SERVICOIMAGEM_OBS_QTDE_CARACTERES_MAXIMA) {
                    DCUtils.MostraMensagem(string.Empty, "O campo Observação ultrapassou o número máximo de caracteres!");
                    ovTXT_Observacao.RequestFocus();
                    return;
                }

                if (this.idServicoAtendimentoImagem.HasValue) {
                    // When nothing changed, no save happens and the code falls through to Finish.
                    if (this.AlterouRegistro()) {
                        if (alterouBitmap) {
                            // New bytes come from the preview bitmap when there is no path,
                            // otherwise from the file at pathImagem.
                            if (pathImagem.IsNullOrEmpty()) {
                                imageByte = DroidUtils.BitmapToByteArray(bitmap);
                            } else {
                                imageByte = DroidUtils.PathToByte(pathImagem);
                            }

                            // Always has a value after OnCreate, which defaults it to 1024.
                            if (tamanhoMaximoImagemPixel.HasValue) {
                                imageByte = DroidUtils.ResizeImage(imageByte, tamanhoMaximoImagemPixel.Value);
                            }

                            // The size check runs on the resized bytes; for example a 1024 KB
                            // limit allows up to 1048576 bytes.
                            var resultTamanhoValido = await this.TamanhoImagemPermitido(imageByte.Length);
                            if (!resultTamanhoValido.Item1) {
                                DCUtils.MostraMensagem(string.Empty, string.Format(this.GetString(Resource.String.str_mensagem_descricaoTamanhoImagemExcedeu), resultTamanhoValido.Item2));
                                return;
                            }

                            this.servicoAtendimentoImagem.imagem = imageByte;
                            this.servicoAtendimentoImagem = this.servicoAtendimentoImagem ?? new ServicoAtendimentoImagem();
                            this.servicoAtendimentoImagem.idServicoAtendimento = idServicoAtendimento;
                            this.servicoAtendimentoImagem.idServicoAtendimentoImagem = this.idServicoAtendimentoImagem;
                        } else {
                            // Keeps the stored bytes; only rotation, note and highlight are
                            // applied to them.
                            alterouBitmap = false;
                        }

                        // The rotation is applied to whichever bytes are now on the record, new or
                        // stored.
                        servicoAtendimentoImagem.imagem = await ImageUtils.ProcessaTratamentoImagemAsync(servicoAtendimentoImagem.imagem, this.grauDeRotacaoImagem);
                        servicoAtendimentoImagem.observacao = ovTXT_Observacao.Text.Trim();
                        servicoAtendimentoImagem.imagemdestaque = ovLBL_ImagemEmDestaque.Checked ? 1 : 0;

                        // The result tuple here is success flag then message.
                        var result = EmFluxo ? RegraServicoAtendimentoImagem.SalvarOuAtualizar(servicoAtendimentoImagem) : RegraServicoAtendimentoImagem.SalvarOuAtualizar(servicoAtendimentoImagem, true);
                        DCUtils.MostraMensagem(string.Empty, result.Item2);
                        if (!result.Item1) { return; }
                    }

                } else {
                    // The insert path always reads the picture from pathImagem, so a picture must
                    // have been picked, captured or passed in.
                    imageByte = DroidUtils.PathToByte(pathImagem);
                    if (tamanhoMaximoImagemPixel.HasValue) {
                        imageByte = DroidUtils.ResizeImage(imageByte, tamanhoMaximoImagemPixel.Value);
                    }

                    var resultTamanhoValido = await this.TamanhoImagemPermitido(imageByte.Length);
                    if (!resultTamanhoValido.Item1) {
                        DCUtils.MostraMensagem(string.Empty, string.Format(this.GetString(Resource.String.str_mensagem_descricaoTamanhoImagemExcedeu), resultTamanhoValido.Item2));
                        return;
                    }

                    // Copies the service id unless it is zero; -1 is still copied.
                    if (idServicoAtendimento != 0) {
                        servicoAtendimentoImagem.idServicoAtendimento = idServicoAtendimento;
                    }
                    servicoAtendimentoImagem.imagem = imageByte;

                    // A failure to get a location is caught and the save continues; the message
                    // appears only when coordinates were requested.
                    GeolocationRequest request = new GeolocationRequest(GeolocationAccuracy.Best);
                    Location location = null;

                    try {
                        location = await Geolocation.GetLocationAsync(request);
                    } catch (Exception) {
                        if (SalvarImagemComLatitudeLongitude)
                            DCUtils.MostraMensagem(string.Empty, this.GetString(Resource.String.str_mensagem_nao_foi_possivel_recuperar_sua_localizacao));
                    }

                    // Replace(",", ".") keeps a dot decimal separator regardless of culture, for
                    // example "-23,55" becomes "-23.55"; without the flag both fields are empty.
                    servicoAtendimentoImagem.Latitude = SalvarImagemComLatitudeLongitude && location != null ? location.Latitude.ToString().Replace(",", ".") : "";
                    servicoAtendimentoImagem.Longitude = SalvarImagemComLatitudeLongitude && location != null ? location.Longitude.ToString().Replace(",", ".") : "";
                    servicoAtendimentoImagem.observacao = ovTXT_Observacao.Text.Trim();
                    servicoAtendimentoImagem.imagemdestaque = ovLBL_ImagemEmDestaque.Checked ? 1 : 0;
                    // imagemReferencia receives the photo directory path, not the file path.
                    servicoAtendimentoImagem.imagemReferencia = $"{DroidUtils.CaminhoDiretorioDeFotos()}";
                    servicoAtendimentoImagem.imagem = await ImageUtils.ProcessaTratamentoImagemAsync(servicoAtendimentoImagem.imagem, this.grauDeRotacaoImagem);

                    // The static gallery name is applied only when the record has no name yet,
                    // then cleared.
                    if (nomeImgGaleria != null && servicoAtendimentoImagem.imagemNome.IsNullOrEmpty()) {
                        servicoAtendimentoImagem.imagemNome = nomeImgGaleria;
                        nomeImgGaleria = null;
                    }

                    if (nomeImgGaleria != null && servicoAtendimentoImagem.imagemNome.IsNullOrEmpty()) {
                        servicoAtendimentoImagem.imagemNome = nomeImgGaleria;
                        nomeImgGaleria = null;
                    }

                    // Insert overloads: with EmFluxo the arguments are false and true, otherwise
                    // true.
                    var result = EmFluxo ? RegraServicoAtendimentoImagem.SalvarOuAtualizar(servicoAtendimentoImagem, false, true) : RegraServicoAtendimentoImagem.SalvarOuAtualizar(servicoAtendimentoImagem, true);
                    if (!result.Item1) { DCUtils.MostraMensagem(string.Empty, result.Item2); return; }
                    // The id the save put on the record is copied back to the field.
                    if (servicoAtendimentoImagem.idServicoAtendimentoImagem != null) {
                        this.idServicoAtendimentoImagem = servicoAtendimentoImagem.idServicoAtendimentoImagem;
                    }

                    if (fromOportunidade) {
                        SalvarParaOportunidade(this.idServicoAtendimento, servicoAtendimentoImagem);
                    }

                    DCUtils.MostraMensagem(string.Empty, result.Item2);
                    if (!result.Item1) { return; }
                }
                this.Finish();
            } catch (Exception e) {
                // Errors are reported and shown; the screen stays open and finally clears
                // salvando.
                DCUtils.EnviaInsights(e);
                DCUtils.MostraMensagem(string.Empty, string.Format("Problemas ao salvar a imagem: {0}", e.Message));
                DCUtils.EnviaInsights(e, $"Problemas ao salvar a imagem:  {e.Message}");
            } finally {
                tpd.Dismiss();
                this.salvando = false;
            }
        }

        /// <summary>
        /// Compares the record with the screen: a new picture, a rotation, a different untrimmed
        /// note or a different highlight flag counts as a change; with no record loaded it returns
        /// false.
        /// </summary>
        private bool AlterouRegistro() {
            if (this.servicoAtendimentoImagem == null) return false;

            if (
                this.alterouBitmap ||
                this.servicoAtendimentoImagem.observacao != ovTXT_Observacao.Text ||
                this.servicoAtendimentoImagem.imagemdestaque != (ovLBL_ImagemEmDestaque.Checked ? 1 : 0) ||
                this.rotacionouImagem
            ) return true;

            return false;
        }
        /// <summary>
        /// Single throws unless exactly one service in the in-memory visit has the given id; the
        /// image is added when no entry has its id, otherwise the matching entries only get that
        /// same id set again.
        /// </summary>
        protected void SalvarParaOportunidade(long? idServicoAtendimento, ServicoAtendimentoImagem si) {
            if (
                RegraAtendimento.atendimento.listServicoAtendimento.Where(x => x.idServicoAtendimento == idServicoAtendimento)
                    .Single().listServicoAtendimentoImagem.Where(x => x.idServicoAtendimentoImagem == si.idServicoAtendimentoImagem).Count() == 0
            ) {
                RegraAtendimento.atendimento.listServicoAtendimento
                    .Where(x => x.idServicoAtendimento == idServicoAtendimento)
                    .Single()
                    .listServicoAtendimentoImagem
                    .Add(si);
            } else {
                RegraAtendimento.atendimento.listServicoAtendimento
                    .Where(x => x.idServicoAtendimento == idServicoAtendimento)
                    .Single()
                    .listServicoAtendimentoImagem
                    .Where(x => x.idServicoAtendimentoImagem == si.idServicoAtendimentoImagem)
                    .ToList()
                    .ForEach(x => {
                        x.idServicoAtendimentoImagem = si.idServicoAtendimentoImagem;
                    });
            }
        }

        /// <summary>
        /// Handles both the gallery and the camera result; the progress dialog is shown per case
        /// and dismissed in finally.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) {
            base.OnActivityResult(requestCode, resultCode, data);
            var tpd = new TransparentProgressDialog(this, Resource.Style.TransparentProgressDialog);
            try {
                switch (requestCode) {
                    // caminho da seleção da galeria
                    case DroidUtils.REQUEST_SELECIONAR_IMAGEM:
                        tpd.Show();
                        // A cancelled pick or missing data leaves the screen unchanged.
                        if (resultCode == Result.Ok && data != null) {
                            Android.Net.Uri uri = data.Data;
                            // The content URI is turned into a file path so the same path-based
                            // loading serves both sources.
                            pathImagem = DroidUtils.GetPathToImage(uri);
                            alterouBitmap = true;
                            SetImagem();
                            if (System.IO.File.Exists(pathImagem)) {
                                FFImageLoading.ImageService.Instance.LoadFile(pathImagem).DownSample().Into(ovIV_Imagem);
                            }
                        }
                        break;

                    // caminho da imagem capturada pela camera
                    case DroidUtils.REQUEST_CAPTURAR_IMAGEM:
                        tpd.Show();
                        // Asks the media scanner to index the captured file so it appears in the
                        // gallery.
                        Intent mediaScanIntent = new Intent("android.intent.action.MEDIA_SCANNER_SCAN_FILE");
                        mediaScanIntent.SetData(this.contentUri);
                        this.SendBroadcast(mediaScanIntent);
                        // The file exists only if the camera actually wrote it.
                        if (this.file != null && this.file.Exists()) {
                            pathImagem = file.Path;
                            alterouBitmap = true;
                            SetImagem();
                            if (System.IO.File.Exists(pathImagem)) {
                                FFImageLoading.ImageService.Instance.LoadFile(pathImagem).DownSample().Into(ovIV_Imagem);
                            }
                        }
                        break;
                }

            } catch (Exception e) {
                DCUtils.MostraMensagem(string.Empty, string.Format("Problemas ao salvar a imagem: {0}", e.Message));
            } finally {
                tpd.Dismiss();
            }
        }

        /// <summary>
        /// For example 12 typed, minimum 10 and maximum 200 give "foram digitados 12 caracteres de
        /// um mínimo de 10 e máximo de 200 caracteres"; a maximum of 0 drops the maximum part.
        /// </summary>
        private string GetTextObservacao(int quantidadeCaracteresInseridos) {
            return string.Format("foram digitados {0} caracteres de um mínimo de {1}{2} caracteres", quantidadeCaracteresInseridos, SERVICOIMAGEM_OBS_QTDE_CARACTERES_MINIMA, SERVICOIMAGEM_OBS_QTDE_CARACTERES_MAXIMA != 0 ? string.Format(" e máximo de {0}", SERVICOIMAGEM_OBS_QTDE_CARACTERES_MAXIMA) : "");
        }
        /// <summary>
        /// The bitmap is decoded off the UI thread at 480 by 640 and set on the UI thread.
        /// </summary>
        private async void SetImagem() {
            if (bitmap == null) {
                bitmap = await DroidUtils.ExecuteTask(() => {
                    return DroidUtils.LoadAndResizeBitmap(pathImagem, 480, 640);
                });
                if (!removerImagensDaGaleria) {
                    new RefreshGaleria(pathImagem);
                }
            }
            RunOnUiThread(() => {
                ovIV_Imagem.SetImageBitmap(bitmap);
            });
        }

        /// <summary>
        /// Each tap rotates the shown bitmap by 90 degrees; the counter goes 0, 90, 180, 270, 360,
        /// and from 360 it is reset to 90 before adding, giving 180.
        /// </summary>
        private void RotacionarImagem() {
            var tpd = new TransparentProgressDialog(this, Resource.Style.TransparentProgressDialog);
            try {
                tpd.Show();
                if (this.grauDeRotacaoImagem == 360) { grauDeRotacaoImagem = 90; }
                this.grauDeRotacaoImagem += 90;
                // The cast fails when the view holds no bitmap drawable; the exception is caught
                // and its message shown.
                ovIV_Imagem.SetImageBitmap(DroidUtils.RotateBitmap(((BitmapDrawable)ovIV_Imagem.Drawable).Bitmap, 90));
                rotacionouImagem = true;
            } catch (Exception e) {
                DCUtils.MostraMensagem(e.Message);
            } finally {
                tpd.Dismiss();
            }
        }

        /// <summary>
        /// Returns whether the size is allowed and the limit in KB; without a size it reads the
        /// file length. For example a limit of 1024 and 1100000 bytes give false and 1024.
        /// </summary>
        public async Task<Tuple<bool, int>> TamanhoImagemPermitido(long? tamanhoImagem, string pathImagem = null) {
            if (tamanhoMaximoImagemKb.HasValue) {
                if (!tamanhoImagem.HasValue) {
                    tamanhoImagem = (await DCUtils.AbrirArquivo(pathImagem, PCLStorage.FileAccess.Read)).Length;
                }

                if (tamanhoImagem > tamanhoMaximoImagemKb.Value * 1024) {
                    return new Tuple<bool, int>(false, tamanhoMaximoImagemKb.Value);
                } else {
                    return new Tuple<bool, int>(true, tamanhoMaximoImagemKb.Value);
                }
            }
            return new Tuple<bool, int>(true, tamanhoMaximoImagemKb.Value);
        }
    }
}
