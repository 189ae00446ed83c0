/*
 * Runs an Android screen for requesting an application map for the map request whose ID arrives as
 * an Intent extra. OnCreate loads and sorts the incidences and machinery, then PreencheTela fills
 * the read-only header and wires two click handlers that open checkbox dialogs. Every checkbox
 * reports to OnCheckedChanged, which uses the checkbox tag to add or remove the ID in one of two
 * hash sets. Those sets feed the summary text fields and, on save, Salvar builds a
 * ContainerMapaAplicacao from them and hands it to MapasBO.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using CRM.DAO;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Support.V4.Content;
using Android.Views;
using Drarator.Commom;

namespace com.pelnedex.crm.activities.mapas
{
    [Activity(Label = "SolicitarMapaAplicacaoActivity",
        ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation
                        | Android.Content.PM.ConfigChanges.KeyboardHidden
                        | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class SolicitarMapaAplicacaoActivity : BaseActivity, CompoundButton.IOnCheckedChangeListener
    {
        /// <summary>
        /// Guards that keep a second dialog from opening while one is on screen; each is set when
        /// its field is clicked and cleared only after that dialog's OK handler finishes.
        /// </summary>
        bool seletorIncidenciaAberto = false;
        bool seletorMaquinarioAberto = false;

        public SolicitarMapaAplicacaoActivity() : base(TZ.TXT_MAPAS_SOLICITARMAPADEAPLICACAO())
        {

        }

        /// <summary>
        /// Each property calls FindViewById on every access, so they resolve views only after
        /// SetContentView has run in OnCreate.
        /// </summary>
        RelativeLayout ovRL_Parent => this.FindViewById<RelativeLayout>(Resource.Id.ovRL_Parent);
        TextView ovTXT_Parceiro => this.FindViewById<TextView>(Resource.Id.ovTXT_Parceiro);
        TextView ovTXT_Safra => this.FindViewById<TextView>(Resource.Id.ovTXT_Safra);
        TextView ovTXT_Propriedade => this.FindViewById<TextView>(Resource.Id.ovTXT_Propriedade);
        TextView ovTXT_PropriedadeArea => this.FindViewById<TextView>(Resource.Id.ovTXT_PropriedadeArea);
        TextView ovTXT_TalhaoFisico => this.FindViewById<TextView>(Resource.Id.ovTXT_TalhaoFisico);
        TextView ovTXT_TalhaoFisicoArea => this.FindViewById<TextView>(Resource.Id.ovTXT_TalhaoFisicoArea);
        TextView ovTXT_DataSolicitacao => this.FindViewById<TextView>(Resource.Id.ovTXT_DataSolicitacao);
        TextView ovTXT_Vazao => this.FindViewById<TextView>(Resource.Id.ovTXT_Vazao);
        TextView ovTXT_Incidencias => this.FindViewById<TextView>(Resource.Id.ovTXT_Incidencias);
        TextView ovTXT_Maquinarios => this.FindViewById<TextView>(Resource.Id.ovTXT_Maquinarios);

        /// <summary>
        /// The lists hold what the dialogs display, in display order, while the hash sets hold the
        /// IDs currently checked, so a re-opened dialog shows earlier choices and duplicates cannot
        /// occur.
        /// </summary>
        List<MapaIncidencia> Incidencias = new List<MapaIncidencia>();
        HashSet<long> incidenciasSelecionadas = new HashSet<long>();
        List<MaquinarioParceira> Maquinarios = new List<MaquinarioParceira>();
        HashSet<long> maquinariosSelecionados = new HashSet<long>();
        /// <summary>
        /// Stays -1 when the Intent carries no ID, and is copied unchanged into the container sent
        /// by Salvar.
        /// </summary>
        long IDMapaSolicitacao = -1;

        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_solicitarmapaaplicacao);

            IDMapaSolicitacao = Intent.GetLongExtra("IDMapaSolicitacao", -1);

            // Both lists must be loaded before PreencheTela, because it immediately writes the
            // incidence summary from the selection set built here.
            var listaIncidencias = await MapaIncidenciaBO.GetListaPorMapaSolicitacaoAsync(IDMapaSolicitacao, true);
            // Sorting by occurrence type first is what makes the dialog's grouping work: a header
            // row is inserted whenever the type changes, so types A, A, B give header A, two rows,
            // header B, one row.
            Incidencias = listaIncidencias.OrderBy(i => i.OcorrenciaDegenerativaEntidade.TipoDeOcorrencia).ThenBy(i => i.Descricao).ToList();
            // Every loaded incidence starts selected, so the summary field first lists all of
            // their descriptions.
            incidenciasSelecionadas = Incidencias.Select(i => i.IDMapaIncidencia).ToHashSet();

            var listaMaquinarios = await MaquinarioParceiraBO.GetListAsync();
            // Sorting by brand groups the machinery dialog under one header per brand, the same
            // way the incidence dialog groups by type.
            Maquinarios = listaMaquinarios.OrderBy(m => m.Marca).ThenBy(m => m.Modelo).ThenBy(m => m.Monitor).ToList();

            await PreencheTela();

            // FormElements comes from the main layout after it is filled and is the set Salvar
            // later passes to fv.Validate.
            FormElements = el.ItensMenu(ovRL_Parent);
            fv.PrepareValidation(FormElements);
        }

        protected async override Task PreencheTela()
        {
            // Both dialogs are sized to 80% of the screen height, e.g. a 2000 px tall display
            // gives dialogs 1600 px high.
            var autoResize = (Resources.DisplayMetrics.HeightPixels * 0.80);
            var dialogHeight = (int)autoResize;
            // The progress overlay is dismissed in the finally block, so it closes even if filling
            // a field throws.
            TransparentProgressDialog tpd = new TransparentProgressDialog(this, Resource.Drawable.loader_custom);
            tpd.Show();
            try
            {
                ovTXT_Parceiro.Text = Filtros.ParceiroEntidade.nome.ToUpperInvariant();
                ovTXT_Safra.Text = Filtros.SafraEntidade.Descricao.ToUpperInvariant();
                ovTXT_Propriedade.Text = Filtros.PropriedadeEntidade.descricao.ToUpperInvariant();
                ovTXT_PropriedadeArea.Text = Filtros.PropriedadeEntidade.AreaFormatada.ToLowerInvariant();
                ovTXT_TalhaoFisico.Text = Filtros.TalhaoFisicoEntidade.Nome.ToUpperInvariant();
                ovTXT_TalhaoFisicoArea.Text = $"{ContratoMonitoramentoTalhaoFisico.Area} {Filtros.TalhaoFisicoEntidade.siglaUnidadeDeMedida}".ToLowerInvariant();
                // The request date shows the context's current date as day/month/year, not a
                // stored value.
                ovTXT_DataSolicitacao.Text = $"{ Contexto.Instance.DataHoraAtual.ToString("dd/MM/yyyy")}";
                // Vazao starts empty, and Salvar sends a flow rate only if the user has typed one.
                ovTXT_Vazao.Text = "";

                ovTXT_Incidencias.Text = "";
                // The dialog is rebuilt from scratch on each click from the current list, with
                // checkboxes reflecting the selection set.
                ovTXT_Incidencias.Click += async delegate
                {
                    if (seletorIncidenciaAberto)
                    {
                        return;
                    }
                    seletorIncidenciaAberto = true;

                    if (Incidencias.Count == 0)
                    {
                        DroidUtils.MostraMensagem(TZ.MSG_MAPAS_NENHUMAINCIDENCIADISPONIVELPARASELECIONAR(), GravityFlags.Center);
                        return;
                    }

                    try
                    {
                        using (LayoutInflater layoutInflate = LayoutInflater)
                        using (View view = layoutInflate.Inflate(Resource.Layout.grid_solicitarmapaaplicacao_incidencia, null))
                        {
                            TableLayout TableLayout = view.FindViewById<TableLayout>(Resource.Id.ovTableLayout);
                            TableLayout.RemoveAllViews();

                            // opt remembers the last type written, so a header row is added only
                            // when the next incidence's type differs from it.
                            string opt = null;
                            TableRow tr = null;
                            foreach (var incidencia in Incidencias)
                            {
                                if (opt != incidencia.OcorrenciaDegenerativaEntidade.TipoDeOcorrencia)
                                {
                                    opt = incidencia.OcorrenciaDegenerativaEntidade.TipoDeOcorrencia;
                                    tr = new TableRow(this);
                                    tr.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

                                    var txt = new TextView(this);
                                    txt.SetTextColor(new Android.Graphics.Color(ContextCompat.GetColor(this, Resource.Color.PrimaryColor)));
                                    txt.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);
                                    txt.TextSize = 15f;
                                    txt.Text = $"{opt}";

                                    tr.AddView(txt);
                                    TableLayout.AddView(tr);
                                }

                                tr = new TableRow(this);
                                tr.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

                                var rdo = new CheckBox(this);
                                rdo.SetTextColor(new Android.Graphics.Color(ContextCompat.GetColor(this, Resource.Color.PrimaryColor)));
                                // The tag encodes kind and ID as "INCIDENCIA|id", which
                                // OnCheckedChanged splits to decide which set to update.
                                rdo.Tag = $"{"INCIDENCIA"}|{incidencia.IDMapaIncidencia}";
                                rdo.Text = $"{incidencia.Descricao}";
                                rdo.TextSize = 12f;
                                // The initial state is set before the listener is attached, so
                                // building the dialog does not trigger OnCheckedChanged.
                                rdo.Checked = incidenciasSelecionadas.Contains(incidencia.IDMapaIncidencia);
                                rdo.SetOnCheckedChangeListener(this);

                                tr.AddView(rdo);
                                TableLayout.AddView(tr);
                            }

                            // The dialog's table gets its own validation preparation, while
                            // FormElements keeps ovRL_Parent's elements for the validation in
                            // Salvar.
                            var elementosIncidencia = el.ItensMenu(TableLayout);
                            // The dialog's table gets its own validation preparation, separate
                            // from FormElements.
                            fv.PrepareValidation(elementosIncidencia);

                            AlertDialog.Builder alert = new AlertDialog.Builder(this);
                            alert.SetView(view);
                            alert.SetTitle(TZ.TXT_MAPAS_MAPASDEINCIDENCIA());
                            // Not cancellable, so back or an outside tap cannot close it and the
                            // OK button is the way out.
                            alert.SetCancelable(false);

                            var alertDialog = alert.Create();
                            // OK first rewrites the summary text from the selection set, then
                            // dismisses and clears the guard; the set itself was already updated
                            // as boxes were toggled.
                            alertDialog.SetButton(GetString(Resource.String.Ok), async (s, args) =>
                            {
                                await PreencheIncidenciasSelecionadas();
                                ((AlertDialog)s).Dismiss();
                                seletorIncidenciaAberto = false;
                            });
                            alertDialog.Show();
                            // The height is applied after Show by copying the window's current
                            // attributes, so only the height changes.
                            var dimens = new WindowManagerLayoutParams();
                            dimens.CopyFrom(alertDialog.Window.Attributes);
                            dimens.Height = dialogHeight;
                            alertDialog.Window.Attributes = dimens;
                        }
                    }
                    catch (Exception ex)
                    {
                        DroidUtils.MostraMensagem(ex.Message, GravityFlags.Center);
                    }
                };
                await PreencheIncidenciasSelecionadas();

                ovTXT_Maquinarios.Text = "";
                ovTXT_Maquinarios.Click += async delegate
                {
                    if (seletorMaquinarioAberto)
                    {
                        return;
                    }
                    seletorMaquinarioAberto = true;

                    if (Maquinarios.Count == 0)
                    {
                        DroidUtils.MostraMensagem(TZ.MSG_MAPAS_NENHUMMAQUINARIODISPONIVELPARASELECIONAR(), GravityFlags.Center);
                        return;
                    }
                    try
                    {
                        using (LayoutInflater layoutInflate = LayoutInflater)
                        using (View view = layoutInflate.Inflate(Resource.Layout.grid_solicitarmapaaplicacao_maquinario, null))
                        {
                            // Same table-building steps as the incidence dialog, grouped by brand
                            // with "MAQUINARIO|id" tags.
                            TableLayout TableLayout = view.FindViewById<TableLayout>(Resource.Id.ovTableLayout);
                            TableLayout.RemoveAllViews();

                            string opt = null;
                            TableRow tr = null;
                            foreach (var maquinario in Maquinarios)
                            {
                                if (opt != maquinario.Marca)
                                {
                                    opt = maquinario.Marca;
                                    tr = new TableRow(this);
                                    tr.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

                                    var txt = new TextView(this);
                                    txt.SetTextColor(new Android.Graphics.Color(ContextCompat.GetColor(this, Resource.Color.PrimaryColor)));
                                    txt.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);
                                    txt.TextSize = 15f;
                                    txt.Text = $"{maquinario.Marca}";

                                    tr.AddView(txt);
                                    TableLayout.AddView(tr);
                                }

                                tr = new TableRow(this);
                                tr.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

                                var rdo = new CheckBox(this);
                                rdo.SetTextColor(new Android.Graphics.Color(ContextCompat.GetColor(this, Resource.Color.PrimaryColor)));
                                rdo.Tag = $"{"MAQUINARIO"}|{maquinario.IDMaquinarioParceira}";
                                // Each machine checkbox shows its model and monitor joined by " +
                                // ".
                                rdo.Text = $"{maquinario.Modelo} + {maquinario.Monitor}";
                                rdo.TextSize = 12f;
                                rdo.Checked = maquinariosSelecionados.Contains(maquinario.IDMaquinarioParceira);
                                rdo.SetOnCheckedChangeListener(this);

                                tr.AddView(rdo);
                                TableLayout.AddView(tr);
                            }

                            var elementosMaquinario = el.ItensMenu(TableLayout);
                            fv.PrepareValidation(elementosMaquinario);

                            AlertDialog.Builder alertDialog = new AlertDialog.Builder(this);
                            alertDialog.SetView(view);
                            alertDialog.SetTitle(TZ.TXT_MAQUINARIOS());
                            alertDialog.SetCancelable(false);

                            var alert = alertDialog.Create();

                            // The button is created with no listener and its Click is attached
                            // after Show, so pressing it does not close the dialog automatically
                            // and the handler decides whether to dismiss.
                            alert.SetButton(GetString(Resource.String.Ok), (EventHandler<DialogClickEventArgs>)null);
                            alert.Show();
                            var button = alert.GetButton((int)DialogButtonType.Positive);
                            button.Click += async (s, args) =>
                            {
                                // At most three machines pass: with three checked the dialog
                                // closes, with four the message appears and the dialog stays open
                                // with the selection unchanged.
                                if (maquinariosSelecionados.Count > 3)
                                {
                                    DroidUtils.MostraMensagem("É possível selecionar no máximo 3 maquinários.", GravityFlags.Center);
                                    return;
                                }

                                await PreencheMaquinariosSelecionados();
                                alert.Dismiss();
                                seletorMaquinarioAberto = false;
                            };

                            var dimens = new WindowManagerLayoutParams();
                            dimens.CopyFrom(alert.Window.Attributes);
                            dimens.Height = dialogHeight;
                            alert.Window.Attributes = dimens;
                        }
                    }
                    catch (Exception ex)
                    {
                        DroidUtils.MostraMensagem(ex.Message, GravityFlags.Center);
                    }
                };
            }
            finally
            {
                tpd.Dismiss();
            }
        }

        /// <summary>
        /// Looks up each selected ID again and joins the descriptions alphabetically, e.g. IDs for
        /// "Ferrugem" and "Broca" give "Broca, Ferrugem"; an empty set gives an empty field.
        /// </summary>
        private async Task PreencheIncidenciasSelecionadas()
        {
            var selecionados = new List<string>();
            foreach (var incidenciaIdMapa in incidenciasSelecionadas)
                selecionados.Add((await MapaIncidenciaBO.GetAsync(incidenciaIdMapa, true)).Descricao);
            selecionados.Sort();
            ovTXT_Incidencias.Text = string.Join(", ", selecionados);
        }

        /// <summary>
        /// Uses each machine's Descricao from MaquinarioParceiraBO rather than the
        /// model-and-monitor text shown on the checkboxes, sorted and comma-joined.
        /// </summary>
        private async Task PreencheMaquinariosSelecionados()
        {
            var selecionados = new List<string>();
            foreach (var maquinarioParceiraId in maquinariosSelecionados)
                selecionados.Add((await MaquinarioParceiraBO.GetAsync(maquinarioParceiraId)).Descricao);
            selecionados.Sort();
            ovTXT_Maquinarios.Text = string.Join(", ", selecionados);
        }

        /// <summary>
        /// The base menu is kept and only the save action is made visible on this screen.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            var flag = base.OnCreateOptionsMenu(menu);
            menu.FindItem(Resource.Id.ovActionSave).SetVisible(true);
            return flag;
        }

        /// <summary>
        /// The screen is finished only when Salvar reports success; validation or save failures
        /// leave it open.
        /// </summary>
        private async Task<bool> OnOptionsItemSelectedAsync(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.ovActionSave)
            {
                if (await Salvar())
                {
                    Finish();
                }
            }
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Starts the asynchronous handling and returns false without awaiting it.
            OnOptionsItemSelectedAsync(item);
            return false;
        }

        private async Task<bool> Salvar()
        {
            // Validation runs over FormElements from the main layout; if it fails nothing is built
            // or sent.
            if (!fv.Validate(FormElements))
            {
                return false;
            }

            try
            {
                var ContainerMapaAplicacao = new ContainerMapaAplicacao();
                ContainerMapaAplicacao.IDMapaSolicitacao = IDMapaSolicitacao;
                // Both lists are created empty, so with no selections the container carries empty
                // lists rather than none.
                ContainerMapaAplicacao.ListaMapaIncidencia = new List<ContainerMapaIncidencia>();
                ContainerMapaAplicacao.ListaMaquinarioParceira = new List<ContainerMaquinarioParceira>();

                if (!string.IsNullOrEmpty(ovTXT_Vazao.Text))
                {
                    // Non-numeric text makes Convert.ToInt32 throw, which the catch below shows as
                    // a message, returning false.
                    ContainerMapaAplicacao.Vazao = Convert.ToInt32(ovTXT_Vazao.Text);
                }

                foreach (var incidencia in incidenciasSelecionadas)
                {
                    // Each selected ID is paired with its entity, fetched one at a time with false
                    // as the second argument, unlike the summary lookup, which passes true.
                    ContainerMapaAplicacao.ListaMapaIncidencia.Add(new ContainerMapaIncidencia()
                    {
                        IDMapaIncidencia = incidencia,
                        MapaIncidenciaEntidade = await MapaIncidenciaBO.GetAsync(incidencia, false)
                    });
                }

                foreach (var maquinario in maquinariosSelecionados)
                {
                    ContainerMapaAplicacao.ListaMaquinarioParceira.Add(new ContainerMaquinarioParceira()
                    {
                        IDMaquinarioParceira = maquinario,
                        MaquinarioParceiraEntidade = await MaquinarioParceiraBO.GetAsync(maquinario)
                    });
                }

                // Only after this call completes without throwing does Salvar return true, which
                // leads the caller to finish the activity.
                await MapasBO.SolicitarMapaAplicacaoAsync(ContainerMapaAplicacao);

                return true;
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message, GravityFlags.Center);
                return false;
            }
        }

        /// <summary>
        /// Shared listener for every checkbox in both dialogs; the tag before '|' picks the set and
        /// the rest is parsed as a long, e.g. "MAQUINARIO|42" checked adds 42 and unchecked removes
        /// it.
        /// </summary>
        public void OnCheckedChanged(CompoundButton buttonView, bool isChecked)
        {
            string[] splittedTag = buttonView.Tag.ToString().Split('|');
            switch (splittedTag[0])
            {
                // Adding an ID already present or removing one that is absent leaves the set
                // unchanged, so repeated events are harmless.
                case "INCIDENCIA":
                    long incidenciaId = Convert.ToInt64(splittedTag[1]);
                    if (isChecked)
                        incidenciasSelecionadas.Add(incidenciaId);
                    else
                        incidenciasSelecionadas.Remove(incidenciaId);
                    break;
                case "MAQUINARIO":
                    long maquinarioParceiraId = Convert.ToInt64(splittedTag[1]);
                    if (isChecked)
                        maquinariosSelecionados.Add(maquinarioParceiraId);
                    else
                        maquinariosSelecionados.Remove(maquinarioParceiraId);
                    break;
                // Tags with any other prefix are ignored, leaving both sets untouched.
                default:
                    break;
            }
        }
    }
}
