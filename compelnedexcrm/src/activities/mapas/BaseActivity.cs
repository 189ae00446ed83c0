/*
 * Backs the map screens with one filter (partner, harvest, property, physical field) held in a
 * static property, so every screen built on this class reads and edits the same selection.
 * AbrirFiltros opens a modal dialog of cascading pickers that write straight into that filter. On
 * execute, it can load diaries, monitoring contracts and NDVI images, and it checks access for the
 * calling screen before completing its task. The abstract PreencheTela is then asked to redraw.
 * ProcessaPontosCroqui splits sketch points into polygons, and GerarCroqui draws them on a
 * GoogleMap, keeping the drawn shapes so the next draw removes them first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.Graphics;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.utils.maps;
using Newtonsoft.Json;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.activities.mapas
{
    [Activity(Label = "BaseActivity")]
    public abstract class BaseActivity : CRMActivity
    {
        /// <summary>
        /// Static, so it is shared by every instance and subclass and outlives a single screen; a
        /// filter chosen on one map screen is already set when another opens.
        /// </summary>
        protected static ContainerFiltroMapas Filtros { get; set; }
        /// <summary>
        /// Also static. It is set when a field is picked and reset to null whenever the partner,
        /// harvest, property or field changes or is cleared.
        /// </summary>
        protected static ContratoMonitoramentoTalhaoFisico ContratoMonitoramentoTalhaoFisico { get; set; }

        /// <summary>
        /// Label used for the partner level in the dialog's captions and messages, taken from
        /// MobileContext with the parceiro resource string as argument.
        /// </summary>
        protected string NOMENCLATURA_PARCEIRO => MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.parceiro));

        protected List<ContainerMapa> DiariosDeBordo { get; set; }
        protected List<MapaImagemNDVI> ListaImagensNDVI { get; set; }
        protected List<ContratoMonitoramento> ListaContratoMonitoramento { get; set; }

        /// <summary>
        /// True when any loaded contract has image processing set to Sim, or when at least one
        /// diary was loaded. It reads the lists that the execute handler fills before it checks
        /// this value.
        /// </summary>
        protected bool MonitoramentoProcessamentoImagens => ListaContratoMonitoramento.Any(cm => cm.MonitoramentoProcessamentoImagens.Equals(SimNaoEnum.Sim)) || DiariosDeBordo.Count > 0;
        /// <summary>
        /// Same rule for NDVI: a contract flagged Sim, or at least one NDVI image returned for the
        /// current filter.
        /// </summary>
        protected bool MonitoramentoNDVI => ListaContratoMonitoramento.Any(cm => cm.MonitoramentoNDVI.Equals(SimNaoEnum.Sim)) || ListaImagensNDVI.Count > 0;

        protected long icj;

        protected MapasBO MapasBO = new MapasBO();
        protected MapaSolicitacaoBO MapaSolicitacaoBO = new MapaSolicitacaoBO();
        protected MapaIncidenciaBO MapaIncidenciaBO = new MapaIncidenciaBO();
        protected MapaIncidenciaPontoBO MapaIncidenciaPontoBO = new MapaIncidenciaPontoBO();
        protected MaquinarioParceiraBO MaquinarioParceiraBO = new MaquinarioParceiraBO();
        protected MapaSolicitacao MapaSolicitacao;
        protected PropriedadePontoBO PropriedadePontoBO = new PropriedadePontoBO();
        protected UnidadeDeMedidaBO UnidadeDeMedidaBO = new UnidadeDeMedidaBO();
        protected ContratoMonitoramentoBO ContratoMonitoramentoBO = new ContratoMonitoramentoBO();
        protected ContratoMonitoramentoTalhaoFisicoBO ContratoMonitoramentoTalhaoFisicoBO = new ContratoMonitoramentoTalhaoFisicoBO();

        /// <summary>
        /// Polygons currently on the map. GerarCroqui adds to this list, and RemovePoligonosDoMapa
        /// uses it to take the previous drawing off before a new one.
        /// </summary>
        protected List<PolygonMaps> listaDePoligonos = new List<PolygonMaps>();
        protected IMenu menu;

        /// <summary>
        /// ARGB hex with alpha 0x40 out of 0xFF, so sketch polygons are filled semi-transparent
        /// over the map.
        /// </summary>
        private Color COR_CROQUI = Color.ParseColor("#402980B9");

        public BaseActivity(string titulo) : base(titulo, "", true, false)
        {
        }

        /// <summary>
        /// Implemented by each screen to load and draw its content. It runs after any child
        /// activity returns and after the filter dialog accepts.
        /// </summary>
        protected abstract Task PreencheTela();

        protected string Latitude { get; set; }
        protected string Longitude { get; set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // When FechandoActivity is true, setup stops after the base call, so Filtros is left
            // as it was.
            if (FechandoActivity())
            {
                return;
            }

            // Created only when missing, so filters picked on an earlier screen are kept rather
            // than reset.
            if (Filtros == null)
            {
                Filtros = new ContainerFiltroMapas();
            }
        }

        /// <summary>
        /// The screen reloads after every child activity result, whatever the request or result
        /// code. The task is not awaited, so the base call runs without waiting for the reload.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            PreencheTela();
            base.OnActivityResult(requestCode, resultCode, data);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
            {
                return false;
            }

            MenuInflater.Inflate(Resource.Menu.Mapas, menu);

            // Stored because VerificarSeOsFiltrosEstaoEmUso reads this.menu. It can only be called
            // after the menu has been inflated here.
            this.menu = menu;

            VerificarSeOsFiltrosEstaoEmUso();
            return base.OnCreateOptionsMenu(menu);
        }

        private void VerificarSeOsFiltrosEstaoEmUso()
        {
            // Any of the four levels being set counts as an active filter. For example, a partner
            // alone with no field still turns the icon green.
            bool ehParaRealcarMenu =
                Filtros?.ParceiroEntidade != null ||
                Filtros?.SafraEntidade != null ||
                Filtros?.PropriedadeEntidade != null ||
                Filtros?.TalhaoFisicoEntidade != null;

            Android.Graphics.Drawables.Drawable icon = menu.FindItem(Resource.Id.filtar).Icon;
            // Mutate gives this icon its own drawable state, so the colour filter does not change
            // other places that share the same drawable.
            icon.Mutate();
            icon.SetColorFilter(ehParaRealcarMenu ? Color.LightGreen : Color.White, PorterDuff.Mode.SrcIn);
        }

        protected async void AbrirFiltros(string CallerClassName = "")
        {
            // The dialog's result replaces the static filter. The icon colour is then updated, and
            // the screen redraws with the new selection.
            Filtros = await AbrirFiltros(Filtros, CallerClassName);
            VerificarSeOsFiltrosEstaoEmUso();
            await PreencheTela();
        }

        /// <summary>
        /// The parameter hides the static property of the same name. Every lambda below captures
        /// and changes this parameter's object; when the static object is passed in, that object is
        /// edited in place.
        /// </summary>
        protected Task<ContainerFiltroMapas> AbrirFiltros(ContainerFiltroMapas Filtros, string CallerClassName = "")
        {
            if (Filtros == null) { Filtros = new ContainerFiltroMapas(); }

            // The task completes when the execute button is accepted with valid data, or with
            // the result of the dialog reopened over it.
            var tcs = new TaskCompletionSource<ContainerFiltroMapas>();
            View view = null;

            try
            {
                using (var inflator = LayoutInflater)
                using (view = inflator.Inflate(Resource.Layout.mapas_filtros, null))
                {
                    AlertDialog.Builder alertDialogBuilder = new AlertDialog.Builder(this);
                    alertDialogBuilder.SetView(view);
                    alertDialogBuilder.SetTitle(Resource.String.Filtrar_mapas);
                    // With no cancel, the execute button is the only way to leave the dialog.
                    alertDialogBuilder.SetCancelable(false);

                    AlertDialog alertDialog = alertDialogBuilder.Create();
                    alertDialog.SetButton(GetString(Resource.String.btExecutar), async (sender, args) =>
                    {
                        // The button stays disabled until a field is chosen, but this check still
                        // runs. When it fails, a new dialog opens with the same filter object, and
                        // this call's task completes with that dialog's result.
                        if (Filtros.TalhaoFisicoEntidade == null)
                        {
                            DCUtils.MostraMensagem("Selecione um " + GetString(Resource.String.talhao) + "...");
                            Filtros = await AbrirFiltros(Filtros, CallerClassName);
                            tcs.TrySetResult(Filtros);
                            return;
                        }

                        // The caller's class name decides which access check applies. An empty
                        // name, the default, goes to the default branch, which loads no lists and
                        // accepts at once.
                        switch (CallerClassName)
                        {
                            case nameof(ImagensNDVIActivity):
                                // All three lists are reloaded for the current filter before the
                                // check, because MonitoramentoNDVI reads the contract and image
                                // lists.
                                DiariosDeBordo = await MapasBO.GetListaContainerMapaAsync(Filtros);
                                ListaContratoMonitoramento = await MapasBO.GetListaContratoMonitoramentoAsync(Filtros);
                                ListaImagensNDVI = await MapasBO.GetListaImagensNDVIAsync(Filtros);

                                // Example: two contracts, both with NDVI not set to Sim, and zero
                                // images returned gives false, so the message is shown and the
                                // dialog opens again.
                                if (!MonitoramentoNDVI)
                                {
                                    DCUtils.MostraMensagem("O conjunto de dados refere-se a um Contrato que não possui acesso ao Monitoramento por NDVI.");
                                    // When access is refused, a new dialog opens with the same
                                    // filters, and this dialog's task completes with its result.
                                    Filtros = await AbrirFiltros(Filtros, CallerClassName);
                                    tcs.TrySetResult(Filtros);
                                }
                                else
                                {
                                    // The task completes before the dismiss and redraw, so the
                                    // awaiting AbrirFiltros overload can continue with the
                                    // accepted filter.
                                    tcs.SetResult(Filtros);
                                    ((AlertDialog)sender).Dismiss();
                                    await PreencheTela();
                                }

                                break;
                            // Same flow as the NDVI case. Here access passes on an
                            // image-processing contract or on any diary, even when no contract
                            // grants it.
                            case nameof(SolicitacoesActivity):
                                DiariosDeBordo = await MapasBO.GetListaContainerMapaAsync(Filtros);
                                ListaContratoMonitoramento = await MapasBO.GetListaContratoMonitoramentoAsync(Filtros);
                                ListaImagensNDVI = await MapasBO.GetListaImagensNDVIAsync(Filtros);

                                if (!MonitoramentoProcessamentoImagens)
                                {
                                    DCUtils.MostraMensagem("O conjunto de dados refere-se a um Contrato que não possui acesso ao Monitoramento por Processamento de Imagens.");
                                    Filtros = await AbrirFiltros(Filtros, CallerClassName);
                                    tcs.TrySetResult(Filtros);
                                }
                                else
                                {
                                    tcs.SetResult(Filtros);
                                    ((AlertDialog)sender).Dismiss();
                                    await PreencheTela();
                                }

                                break;
                            // Other screens skip the data load and the access check. The lists
                            // keep whatever an earlier call loaded, or stay unset.
                            default:
                                tcs.SetResult(Filtros);
                                ((AlertDialog)sender).Dismiss();
                                await PreencheTela();
                                break;
                        }
                    });

                    TableLayout tableLayout = view.FindViewById<TableLayout>(Resource.Id.FORM);
                    // The partner caption uses the configurable nomenclature instead of a fixed
                    // resource string.
                    view.FindViewById<TextView>(Resource.Id.txt_parceiro).Text = NOMENCLATURA_PARCEIRO;

                    CustomFormEditText ovTXT_Parceiro = view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Parceiro);
                    CustomFormEditText ovTXT_Safra = view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Safra);
                    CustomFormEditText ovTXT_Propriedade = view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Propriedade);
                    CustomFormEditText ovTXT_TalhaoFisico = view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_TalhaoFisico);

                    FormElements = el.ItensMenu(tableLayout, false, false, false);
                    fv.PrepareValidation(FormElements, false, true);

                    ovTXT_Parceiro.Click += async (sender, e) =>
                    {
                        // The first list comes from an empty search with true as the last
                        // argument; the typed-search callback below passes false instead.
                        List<Parceiro> parceiros = await DroidUtils.EditText(async () => { return (await MapasBO.BuscarParceirosAsync("", true)).ToList(); }, sender, true);

                        await this.abreSeletorPopupLimitadoAsync(
                            NOMENCLATURA_PARCEIRO,
                            parceiros,
                            (View)sender,
                            (s1, e1) =>
                            {
                                // A new partner makes every level below it invalid. So harvest,
                                // property and field are cleared, with -1 as the "no selection"
                                // id, along with the field's contract.
                                Filtros.ParceiroEntidade = ObjectTypeHelper.Cast<Parceiro>(e1.Parent.GetItemAtPosition(e1.Position));
                                Filtros.IDParceiro = Filtros.ParceiroEntidade.IDParceiro;
                                ovTXT_Parceiro.Text = Filtros.ParceiroEntidade.nome;

                                Filtros.SafraEntidade = null;
                                Filtros.IDSafra = -1;
                                ovTXT_Safra.Text = "";

                                Filtros.PropriedadeEntidade = null;
                                Filtros.IDPropriedade = -1;
                                ovTXT_Propriedade.Text = "";

                                Filtros.TalhaoFisicoEntidade = null;
                                Filtros.IDTalhaoFisico = -1;
                                ovTXT_TalhaoFisico.Text = "";

                                ContratoMonitoramentoTalhaoFisico = null;

                                // Always false here, because the field was just cleared. The
                                // execute button stays disabled until a field is picked again.
                                alertDialog.GetButton((int)DialogButtonType.Positive).Enabled = Filtros.TalhaoFisicoEntidade != null;
                            },
                            async (descricao) => { return (await MapasBO.BuscarParceirosAsync(descricao, false)).ToList(); },
                            null,
                            (ev, ar) =>
                            {
                                // The clear action resets all four levels and the contract,
                                // leaving the filter as it was when new.
                                Filtros.ParceiroEntidade = null;
                                Filtros.IDParceiro = -1;
                                ovTXT_Parceiro.Text = "";

                                Filtros.SafraEntidade = null;
                                Filtros.IDSafra = -1;
                                ovTXT_Safra.Text = "";

                                Filtros.PropriedadeEntidade = null;
                                Filtros.IDPropriedade = -1;
                                ovTXT_Propriedade.Text = "";

                                Filtros.TalhaoFisicoEntidade = null;
                                Filtros.IDTalhaoFisico = -1;
                                ovTXT_TalhaoFisico.Text = "";

                                ContratoMonitoramentoTalhaoFisico = null;

                                alertDialog.GetButton((int)DialogButtonType.Positive).Enabled = Filtros.TalhaoFisicoEntidade != null;
                            }
                        );
                    };
                    // The fields are filled from the current filter, so a reopened dialog shows
                    // the earlier choices. A missing level shows an empty text.
                    ovTXT_Parceiro.Text = Filtros.ParceiroEntidade?.nome;

                    ovTXT_Safra.Click += async (sender, e) =>
                    {
                        // Harvests are looked up by partner, so this picker refuses to open until
                        // a partner is chosen.
                        if (Filtros.ParceiroEntidade == null) { DCUtils.MostraMensagem("Selecione um " + NOMENCLATURA_PARCEIRO + "..."); return; }
                        List<Safra> safras = await DroidUtils.EditText(async () => { return (await MapasBO.BuscarSafrasAsync("", Filtros.IDParceiro, true)).ToList(); }, sender, true);

                        await this.abreSeletorPopupLimitadoAsync(
                            GetString(Resource.String.safra),
                            safras,
                            (View)sender,
                            (s1, e1) =>
                            {
                                // Choosing a harvest keeps the partner but clears property, field
                                // and contract, because those lists depend on the harvest.
                                Filtros.SafraEntidade = ObjectTypeHelper.Cast<Safra>(e1.Parent.GetItemAtPosition(e1.Position));
                                Filtros.IDSafra = Filtros.SafraEntidade.IDSafra;
                                ovTXT_Safra.Text = Filtros.SafraEntidade.Descricao;

                                Filtros.PropriedadeEntidade = null;
                                Filtros.IDPropriedade = -1;
                                ovTXT_Propriedade.Text = "";

                                Filtros.TalhaoFisicoEntidade = null;
                                Filtros.IDTalhaoFisico = -1;
                                ovTXT_TalhaoFisico.Text = "";

                                ContratoMonitoramentoTalhaoFisico = null;

                                alertDialog.GetButton((int)DialogButtonType.Positive).Enabled = Filtros.TalhaoFisicoEntidade != null;
                            },
                            async (descricao) => { return (await MapasBO.BuscarSafrasAsync(descricao, Filtros.IDParceiro, true)).ToList(); },
                            null,
                            (ev, ar) =>
                            {
                                Filtros.SafraEntidade = null;
                                Filtros.IDSafra = -1;
                                ovTXT_Safra.Text = "";

                                Filtros.PropriedadeEntidade = null;
                                Filtros.IDPropriedade = -1;
                                ovTXT_Propriedade.Text = "";

                                Filtros.TalhaoFisicoEntidade = null;
                                Filtros.IDTalhaoFisico = -1;
                                ovTXT_TalhaoFisico.Text = "";

                                ContratoMonitoramentoTalhaoFisico = null;

                                alertDialog.GetButton((int)DialogButtonType.Positive).Enabled = Filtros.TalhaoFisicoEntidade != null;
                            }
                        );
                    };
                    ovTXT_Safra.Text = Filtros.SafraEntidade?.Descricao;

                    ovTXT_Propriedade.Click += async (sender, e) =>
                    {
                        // Properties depend on both partner and harvest, and each missing level
                        // gets its own message before any query runs.
                        if (Filtros.ParceiroEntidade == null) { DCUtils.MostraMensagem("Selecione um " + NOMENCLATURA_PARCEIRO + "..."); return; }
                        if (Filtros.SafraEntidade == null) { DCUtils.MostraMensagem("Selecione uma " + GetString(Resource.String.safra) + "..."); return; }

                        List<Propriedade> propriedades = await DroidUtils.EditText(async () => { return (await MapasBO.BuscarPropriedadesAsync("", Filtros.IDParceiro, Filtros.IDSafra, true)).ToList(); }, sender, true);

                        await this.abreSeletorPopupLimitadoAsync(
                            GetString(Resource.String.propriedade),
                            propriedades,
                            (View)sender,
                            (s1, e1) =>
                            {
                                Filtros.PropriedadeEntidade = ObjectTypeHelper.Cast<Propriedade>(e1.Parent.GetItemAtPosition(e1.Position));

                                // The property's unit of measure is loaded synchronously at
                                // selection and attached to the entity, so later code can use it
                                // without another lookup.
                                Filtros.PropriedadeEntidade.UnidadeDeMedidaEntidade = this.UnidadeDeMedidaBO.Get(Filtros.PropriedadeEntidade.idunidadedemedida);

                                Filtros.IDPropriedade = Filtros.PropriedadeEntidade.IDPropriedade;
                                ovTXT_Propriedade.Text = Filtros.PropriedadeEntidade.descricao;

                                // A new property invalidates only the field and its contract;
                                // partner and harvest stay.
                                Filtros.TalhaoFisicoEntidade = null;
                                Filtros.IDTalhaoFisico = -1;
                                ovTXT_TalhaoFisico.Text = "";

                                ContratoMonitoramentoTalhaoFisico = null;

                                alertDialog.GetButton((int)DialogButtonType.Positive).Enabled = Filtros.TalhaoFisicoEntidade != null;
                            },
                            async (descricao) => { return (await MapasBO.BuscarPropriedadesAsync(descricao, Filtros.IDParceiro, Filtros.IDSafra, true)).ToList(); },
                            null,
                            (ev, ar) =>
                            {
                                // Clearing the property also clears the field below it, but keeps
                                // partner and harvest.
                                Filtros.PropriedadeEntidade = null;
                                Filtros.IDPropriedade = -1;
                                ovTXT_Propriedade.Text = "";

                                Filtros.TalhaoFisicoEntidade = null;
                                Filtros.IDTalhaoFisico = -1;
                                ovTXT_TalhaoFisico.Text = "";

                                ContratoMonitoramentoTalhaoFisico = null;

                                alertDialog.GetButton((int)DialogButtonType.Positive).Enabled = Filtros.TalhaoFisicoEntidade != null;
                            }
                        );
                    };
                    ovTXT_Propriedade.Text = Filtros.PropriedadeEntidade?.descricao;

                    ovTXT_TalhaoFisico.Click += async (sender, e) =>
                    {
                        // All three upper levels must be set, checked from the top down, so the
                        // first missing one is named in the message.
                        if (Filtros.ParceiroEntidade == null) { DCUtils.MostraMensagem("Selecione um " + NOMENCLATURA_PARCEIRO + "..."); return; }
                        if (Filtros.SafraEntidade == null) { DCUtils.MostraMensagem("Selecione uma " + GetString(Resource.String.safra) + "..."); return; }
                        if (Filtros.PropriedadeEntidade == null) { DCUtils.MostraMensagem("Selecione uma " + GetString(Resource.String.propriedade) + "..."); return; }

                        // The initial field list is narrowed by the property's real-estate link
                        // id. Without that id, -1 is passed, as in the text search.
                        List<Talhaofisico> talhoes = await DroidUtils.EditText(async () => { return (await MapasBO.BuscarTalhoesAsync("", Filtros.IDParceiro, Filtros.IDSafra, Filtros.IDPropriedade, Filtros.PropriedadeEntidade.vi_idVinculoImobiliario ?? -1, true)).ToList(); }, sender, true);

                        await this.abreSeletorPopupLimitadoAsync(
                            GetString(Resource.String.talhao),
                            talhoes,
                            (View)sender,
                            async (s1, e1) =>
                            {
                                // A field selection is the only place that sets the static
                                // contract. It takes the first record found for the four ids, or
                                // null when there are none.
                                Filtros.TalhaoFisicoEntidade = ObjectTypeHelper.Cast<Talhaofisico>(e1.Parent.GetItemAtPosition(e1.Position));
                                Filtros.IDTalhaoFisico = Filtros.TalhaoFisicoEntidade.idtalhaofisico;
                                ovTXT_TalhaoFisico.Text = Filtros.TalhaoFisicoEntidade.Nome;

                                BaseActivity.ContratoMonitoramentoTalhaoFisico =
                                    (await ContratoMonitoramentoTalhaoFisicoBO.GetListPorParceiroSafraPropriedadeETalhaoFisicoAsync(Filtros.IDParceiro, Filtros.IDSafra, Filtros.IDPropriedade, Filtros.IDTalhaoFisico, true))
                                        .FirstOrDefault();

                                // True after a successful pick, so this is where the execute
                                // button becomes available.
                                alertDialog.GetButton((int)DialogButtonType.Positive).Enabled = Filtros.TalhaoFisicoEntidade != null;
                            },
                            async (descricao) => { return (await MapasBO.BuscarTalhoesAsync(descricao, Filtros.IDParceiro, Filtros.IDSafra, Filtros.IDPropriedade, -1, true)).ToList(); },
                            null,
                            (ev, ar) =>
                            {
                                // Clearing the field also drops its contract and disables execute
                                // again.
                                Filtros.TalhaoFisicoEntidade = null;
                                Filtros.IDTalhaoFisico = -1;
                                ovTXT_TalhaoFisico.Text = "";

                                ContratoMonitoramentoTalhaoFisico = null;

                                alertDialog.GetButton((int)DialogButtonType.Positive).Enabled = Filtros.TalhaoFisicoEntidade != null;
                            }
                        );
                    };
                    ovTXT_TalhaoFisico.Text = Filtros.TalhaoFisicoEntidade?.Nome;

                    alertDialog.Show();
                    // Set after Show because the dialog's buttons only exist once it is shown. A
                    // filter that already has a field opens with execute enabled.
                    alertDialog.GetButton((int)DialogButtonType.Positive).Enabled = Filtros.TalhaoFisicoEntidade != null;

                    // The dialog is still open when this returns; the task only completes later,
                    // from the execute handler.
                    return tcs.Task;
                }
            }
            catch (Exception e)
            {
                // Any failure while building the dialog is shown as a message, and null is
                // returned instead of a task.
                DroidUtils.MostraMensagem(e.Message);
                return null;
            }
        }

        /// <summary>
        /// Processa os pontos do croqui e retorna uma lista de pontos separados por poligonos
        /// com base nos pontos de inicio de cada poligono
        /// </summary>
        /// <param name="pontos"></param>
        /// <returns></returns>
        public static List<List<LatLngMaps>> ProcessaPontosCroqui(List<PropriedadePonto> pontos)
        {
            // Null or empty input returns null rather than an empty list, and GerarCroqui treats
            // both the same way.
            if (pontos == null || pontos.Count == 0)
                return null;

            List<LatLngMaps> listaPoligono = new List<LatLngMaps>();
            List<List<LatLngMaps>> listaPoligonos = new List<List<LatLngMaps>>();

            // More than one start flag means the points hold several polygons. With zero or one
            // flag, every point goes into a single polygon.
            if (pontos.Where(s => s.PontoInicio == 1).Count() > 1)
            {
                foreach (PropriedadePonto ponto in pontos)
                {
                    bool pontoInicial = ponto.PontoInicio == 1;
                    // Each start point closes the polygon built so far and starts a new one.
                    // Example: flags 1,0,0,1,0 give two polygons of 3 and 2 points. If the list
                    // begins with non-start points, those become a polygon of their own.
                    if (pontoInicial && listaPoligono.Count > 0)
                    {
                        listaPoligonos.Add(listaPoligono);
                        listaPoligono = new List<LatLngMaps>();
                    }

                    // The comma is replaced before parsing in the invariant culture, so "-23,55"
                    // and "-23.55" both parse to -23.55.
                    double latitude = double.Parse(ponto.Latitude.Replace(",", "."), CultureInfo.InvariantCulture);
                    double longitude = double.Parse(ponto.Longitude.Replace(",", "."), CultureInfo.InvariantCulture);
                    // Each point carries its start flag, the field id as a string (null when the
                    // point has none) and a fixed type label.
                    listaPoligono.Add(new LatLngMaps(latitude, longitude, pontoInicial, ponto.IDTalhaoFisico?.ToString(), "TALHÃO FISICO"));
                }
                // Closes the last polygon, since no later start point will add it.
                if (listaPoligono.Count > 0)
                {
                    listaPoligonos.Add(listaPoligono);
                }
            }
            else
            {
                foreach (PropriedadePonto ponto in pontos)
                {
                    double latitude = double.Parse(ponto.Latitude.Replace(",", "."), CultureInfo.InvariantCulture);
                    double longitude = double.Parse(ponto.Longitude.Replace(",", "."), CultureInfo.InvariantCulture);
                    listaPoligono.Add(new LatLngMaps(latitude, longitude, ponto.PontoInicio == 1, ponto.IDTalhaoFisico?.ToString(), "TALHÃO FISICO"));
                }
                // In this branch all points, in input order, form one polygon, whatever their
                // start flags.
                listaPoligonos.Add(listaPoligono);
            }

            return listaPoligonos;
        }

        protected void GerarCroqui(GoogleMap googleMap, List<List<LatLngMaps>> listaDePoligonos, string tipo)
        {
            // With nothing to draw, this returns at once and leaves any polygons already on the
            // map.
            if (listaDePoligonos == null || listaDePoligonos.Count == 0)
            {
                return;
            }
            else
            {
                // The parameter hides the field of the same name. The old shapes are removed
                // through the field, and the new ones are added to it through this.
                RemovePoligonosDoMapa();
                foreach (List<LatLngMaps> poligono in listaDePoligonos)
                {
                    this.listaDePoligonos.Add(AdicionarPoligonoNoMapa(googleMap, poligono, tipo));
                }
            }
        }

        private void RemovePoligonosDoMapa()
        {
            if (listaDePoligonos == null || listaDePoligonos.Count == 0)
                return;

            foreach (PolygonMaps poligonoDoMapa in listaDePoligonos)
            {
                // Each shape is taken off the map before the tracking list is replaced, so none is
                // left drawn without a reference.
                poligonoDoMapa.polygon.Remove();
            }
            listaDePoligonos = new List<PolygonMaps>();
        }

        public PolygonMaps AdicionarPoligonoNoMapa(GoogleMap googleMap, List<LatLngMaps> poligono, string tipo)
        {
            long? IDTalhao = null;
            // The value of the polygon's first point, which ProcessaPontosCroqui fills with that
            // point's field id, or null when there are no points.
            string valor = poligono.Select(p => p.valor).FirstOrDefault();

            if (!string.IsNullOrEmpty(valor))
                IDTalhao = Convert.ToInt64(valor);

            PolygonOptions poligonoMaps = new PolygonOptions();
            // Geodesic edges, z-index 1 and a stroke width of 0 draw the shape as fill only, in
            // COR_CROQUI.
            poligonoMaps.Geodesic(true);
            poligonoMaps.InvokeZIndex(1);
            poligonoMaps.InvokeFillColor(COR_CROQUI);

            poligonoMaps.InvokeStrokeWidth(0);

            foreach (LatLngMaps latLng in poligono)
            {
                poligonoMaps.Add(new LatLng(latLng.latitude, latLng.longitude));
            }
            // The vertices are added in list order. AddPolygon draws the shape and returns the
            // map's handle to it.
            Polygon polygon = googleMap.AddPolygon(poligonoMaps);

            // The shape is tagged with the first point's value string, so code holding the map
            // polygon can read the field id from it.
            polygon.Tag = valor;

            // latLngInicial is the first point flagged as a start point, or null when no point in
            // this polygon has the flag. The id is left null.
            return new PolygonMaps()
            {
                id = null,
                tipo = tipo,
                polygon = polygon,
                latLngInicial = poligono.Where(s => s.pontoInicio).Select(s => new LatLng(s.latitude, s.longitude)).FirstOrDefault()
            };
        }
    }
}
