/*
 * Edits one dairy-herd entry: breed, animal category, optional allocation area, number of animals
 * and survey date. When the REBANHO_HABILITAPOTENCIALPLANTEL setting is "1", it also edits a
 * potential record holding technological level, insemination choice, per-head value and total.
 * OnCreate reads ids from string extras, loads the record and its potential, and sets the layout.
 * PreencheTela then fills the form and the diet list, and OnCreate attaches the handlers. Save,
 * add-diet and open-diet all pass through MostraAlertaNumeroDeAnimais and then
 * SalvarOuAtualizarRebanhoLeiteiro, which writes a history row. An IDRebanhoLeiteiro of -1 marks a
 * record not yet saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using CRM.DAO;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using com.pelnedex.crm.adapters.endless;
using com.pelnedex.crm.adapters.rebanholeiteiro;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.regras.rebanholeiteiro;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.propriedade;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.domain.niveltecnologico;
using com.pelnedex.crm.domain.rebanholeiteiro;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM_Mobile.Data;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.rebanhopotencial;
using CRM_Mobile.Data.com.pelnedex.arquitetura.regras.rebanholeiteiro;
using CRM_Mobile.Domain;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.rebanhopotencial;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.rebanholeiteiro;
using Java.Lang;
using SignaturePad;
using Plugin.Clipboard;
using Configuracao = com.pelnedex.crm.domain.configuracao.Configuracao;

namespace com.pelnedex.crm.activities.rebanholeiteiro
{
    /// <summary>
    /// Rotation, screen-size and keyboard changes do not recreate the activity, so the selected
    /// breed, category, level and area held in fields survive them.
    /// </summary>
    [Activity(Label = "RebanhoLeiteiroActivity", ConfigurationChanges = (ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden))]
    public class RebanhoLeiteiroActivity : CRMActivity, DietaRebanhoLeiteiroListenerAdapter.EventListener, View.IOnTouchListener
    {
        /// <summary>
        /// Breed list for IDTipoAnimal, loaded on the first click of the breed field. Null means it
        /// has not been loaded yet.
        /// </summary>
        List<Raca> racasDisponiveis;
        /// <summary>
        /// Set by the breed picker or from the saved record. AssociaValoresCampos and MudouValores
        /// read IDRaca from it without a null check, so a breed must be chosen before either runs.
        /// </summary>
        Raca racaSelecionada;

        /// <summary>
        /// Rebuilt by PreencheListDietas, which always leaves it non-null. The delete handler and
        /// MostraAlertaNumeroDeAnimais walk it to reach each diet's manual pasture entries.
        /// </summary>
        List<DietaRebanhoLeiteiro> listDietaRebanhoLeiteiro;
        /// <summary>
        /// Herd id from the intent, or copied from rebanhoLeiteiro once that record's id is not -1.
        /// Null means no saved record is known yet, and the diet list then stays empty.
        /// </summary>
        long? IDRebanhoLeiteiro;

        /// <summary>
        /// Categories are loaded per breed, so the breed picker resets this cache to null and
        /// forces a reload on the next category click.
        /// </summary>
        List<CategoriaAnimal> categoriasAnimaisDisponiveis;
        CategoriaAnimal categoriaAnimalSelecionada;

        /// <summary>
        /// Reloaded when null or empty, so an empty result is fetched again on every click.
        /// </summary>
        List<NivelTecnologico> nivelTecnologicoDisponiveis;
        NivelTecnologico nivelTecnologicoSelecionando;

        /// <summary>
        /// The record being edited. Its IDRebanhoLeiteiro of -1 decides new versus existing in
        /// PreencheTela, the save path, the number-of-animals handler and the alert.
        /// </summary>
        RebanhoLeiteiro rebanhoLeiteiro;
        /// <summary>
        /// Created only when the potential setting is "1" and stays null otherwise. PreencheTela
        /// reads it only inside that branch.
        /// </summary>
        RebanhoLeiteiroPotencial rebanhoLeiteiroPotencial;
        VistoriaRebanhoLeiteiro vistoriaRebanho;
        /// <summary>
        /// Taken from the intent. AssociaValoresCampos and MudouValores cast it to long, so saving
        /// needs this extra to be present.
        /// </summary>
        long? IDVistoriaRebanhoLeiteiro;
        /// <summary>
        /// Taken from the intent and cast to long for the breed lookup and for the potential value
        /// query.
        /// </summary>
        long? IDTipoAnimal;
        /// <summary>
        /// Both settings are read once, when the activity object is built. Their valor, when
        /// present, replaces the breed and category labels and the picker titles.
        /// </summary>
        Configuracao NOMENCLATURA_RACA = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.NOMENCLATURA_RACA);
        Configuracao NOMENCLATURA_CATEGORIA = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.NOMENCLATURA_CATEGORIA);

        /// <summary>
        /// Each repository property returns the shared Instance on every access. Nothing is held
        /// per activity.
        /// </summary>
        RacaRepository racaDAO => RacaRepository.Instance;
        /// <summary>
        /// Allocation areas for the survey's property, loaded on the first click of the area field.
        /// </summary>
        List<global::com.pelnedex.crm.domain.talhao.TalhaoFisico> talhoesFisicosDisponiveis;
        global::com.pelnedex.crm.domain.talhao.TalhaoFisico talhaoFisicoSelecionado;

        DietaRebanhoLeiteiroRepository dietaRebanhoLeiteiroDAO => DietaRebanhoLeiteiroRepository.Instance;
        CategoriaAnimalRepository categoriaAnimalDAO => CategoriaAnimalRepository.Instance;
        RebanhoPotencialPlantelRepository rebanhoPotencialPlantelRepository => RebanhoPotencialPlantelRepository.Instance;

        /// <summary>
        /// Option chosen in the insemination picker or restored from the potential record.
        /// AssociaValoresCamposPotencial stores its idUtilizaInseminacao.
        /// </summary>
        public UtilizaInseminacao utilizaInseminacao { get; set; }
        private long idUtilizaInseminacao { get; set; } = 1;
        RebanhoLeiteiroRepository rebanhoLeiteiroDAO => RebanhoLeiteiroRepository.Instance;

        /// <summary>
        /// Evaluated once at construction. It decides whether save and delete appear in the menu,
        /// and its negation is handed to PrepareValidation.
        /// </summary>
        private bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);

        /// <summary>
        /// configMonetaria supplies the currency symbol for the potential labels. The unprefixed
        /// formatter is used to parse the per-head value in calculaValorPotencialTotal.
        /// </summary>
        System.Globalization.NumberFormatInfo configMonetaria = DCConfiguracoesMonetarias.GetNumberFormatter(true);
        System.Globalization.NumberFormatInfo configMonetariaSemPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao());
        /// <summary>
        /// Feature switch for the potential section, compared against the string "1" wherever it is
        /// checked.
        /// </summary>
        Configuracao REBANHO_HABILITAPOTENCIALPLANTEL = ConfiguracaoRepository.Instance.GetConfiguracao(CRM.DAO.utils.DCConfiguracao.REBANHO_HABILITAPOTENCIALPLANTEL);

        /// <summary>
        /// Every view property calls FindViewById on each access, so these return null until
        /// SetContentView has run in OnCreate.
        /// </summary>
        Android.Widget.TableLayout formulario => FindViewById<Android.Widget.TableLayout>(Resource.Id.RebanhoLeiteiro_Formulario);

        CustomFormEditText ovTXT_Raca => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Raca);
        TextView ovTXT_TextViewRaca => FindViewById<TextView>(Resource.Id.ovTXT_TextViewRaca);
        TextView ovTXT_TextViewCategoriaAnimal => FindViewById<TextView>(Resource.Id.ovTXT_TextViewCategoriaAnimal);
        CustomFormEditText ovTXT_CategoriaAnimal => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_CategoriaAnimal);
        CustomFormEditText ovTXT_NumeroAnimais => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_NumeroAnimais);
        CustomFormEditText ovTXT_AreaAlocacao => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_AreaAlocacao);
        CustomFormEditText ovTXT_DataLevantamento => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DataLevantamento);
        CustomFormEditText ovTXT_NivelTecnologico => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_NivelTecnologico);
        CustomFormEditText ovTXT_ValorPotencial => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ValorPotencial);
        CustomFormEditText ovTXT_ValorPotencialTotal => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ValorPotencialTotal);
        CustomFormEditText ovSP_UtilizaInseminacao => FindViewById<CustomFormEditText>(Resource.Id.ovSP_UtilizaInseminacao);

        TextView ovLB_ValorPotencialTotal => FindViewById<TextView>(Resource.Id.ovLB_ValorPotencialTotal);
        TextView ovLB_ValorPotencial => FindViewById<TextView>(Resource.Id.ovLB_ValorPotencial);

        TableRow ovTR_AreaAlocacao => FindViewById<TableRow>(Resource.Id.ovTR_AreaAlocacao);
        TableRow ovTR_NivelTecnologico => FindViewById<TableRow>(Resource.Id.ovTR_NivelTecnologico);
        TableRow ovTR_Potencial => FindViewById<TableRow>(Resource.Id.ovTR_Potencial);
        TableRow ovTR_UtilizaInsiminacao => FindViewById<TableRow>(Resource.Id.ovTR_UtilizaInsiminacao);

        TextView btn_AdcionarDieta => FindViewById<TextView>(Resource.Id.btn_AdcionarDieta);
        ListView ovLV_Dieta => FindViewById<ListView>(Resource.Id.ovLV_Dieta);
        /// <summary>
        /// Shown instead of the diet list when the list has no items.
        /// </summary>
        private LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.ovEmpty);

        /// <summary>
        /// Passes the title resource to CRMActivity with an empty second argument.
        /// </summary>
        public RebanhoLeiteiroActivity() : base(Resource.String.title_rebanholeiteiro, "") { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            
            // Any exception during setup is sent through EnviaInsights and shown as a message. The
            // activity stays open with whatever part of the screen was already prepared.
            try
            {
                base.OnCreate(savedInstanceState);
                if (FechandoActivity()) return;

                // Extras arrive as strings. Convert.ToInt64 throws on non-numeric text, and that
                // lands in the catch below.
                if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDVistoriaRebanhoLeiteiro")))
                    IDVistoriaRebanhoLeiteiro = Convert.ToInt64(Intent.GetStringExtra("IDVistoriaRebanhoLeiteiro"));

                if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDTipoAnimal")))
                    IDTipoAnimal = Convert.ToInt64(Intent.GetStringExtra("IDTipoAnimal"));

                // Starts as a new record. If the given id is not found, it falls back to a new
                // record again, so the screen opens as a fresh entry.
                rebanhoLeiteiro = new RebanhoLeiteiro();
                if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDRebanhoLeiteiro")))
                {
                    IDRebanhoLeiteiro = Convert.ToInt64(Intent.GetStringExtra("IDRebanhoLeiteiro"));
                    rebanhoLeiteiro = rebanhoLeiteiroDAO.GetPorID(Convert.ToInt64(Intent.GetStringExtra("IDRebanhoLeiteiro")));
                    if (rebanhoLeiteiro == null) rebanhoLeiteiro = new RebanhoLeiteiro();
                }

                // The potential is looked up by herd id, not by its own id. A missing one becomes
                // a new RebanhoLeiteiroPotencial, whose id PreencheTela compares with -1.
                if (REBANHO_HABILITAPOTENCIALPLANTEL?.valor == "1")
                {
                    rebanhoLeiteiroPotencial = new RebanhoLeiteiroPotencial();
                    if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDRebanhoLeiteiro")))
                    {
                        rebanhoLeiteiroPotencial = RegraRebanhoLeiteiroPotencial.BuscarPorIDRebanhoLeiteiro(Convert.ToInt64(Intent.GetStringExtra("IDRebanhoLeiteiro")));
                        if (rebanhoLeiteiroPotencial == null) rebanhoLeiteiroPotencial = new RebanhoLeiteiroPotencial();
                    }
                }

                // Uses the survey id from the intent, or else the one stored on the record. The
                // result supplies the property for allocation areas and the fallback survey date.
                vistoriaRebanho = VistoriaRebanhoLeiteiroRepository.Instance.GetPorID(IDVistoriaRebanhoLeiteiro ?? rebanhoLeiteiro.IDVistoriaRebanhoLeiteiro);

                // Must come before any of the view properties above are read.
                SetContentView(Resource.Layout.activity_rebanholeiteiro);

                // The empty panel is registered as the list's EmptyView and is also toggled in
                // PreencheListDietas.
                ovLV_Dieta.EmptyView = ovEmpty;

                // The button text is a glyph from the bundled icon font, so the typeface must be
                // set for it to render as an icon.
                btn_AdcionarDieta.Text = FAUtil.GetCheatSheet("plus-square");
                btn_AdcionarDieta.SetTypeface(Typefaces.get(this, "fonts/fontawesome-webfont.ttf"), Android.Graphics.TypefaceStyle.Normal);
                btn_AdcionarDieta.SetTextColor(Color.ParseColor("#4f853d"));
                btn_AdcionarDieta.SetTextSize(ComplexUnitType.Pt, 11);

                // Lets the diet list scroll inside the surrounding form. See OnTouch.
                ovLV_Dieta.SetOnTouchListener(this);

                // The form is filled before the elements are collected for validation and before
                // the text handlers are attached. Because of that, this first fill does not run
                // the TextChanged handlers.
                PreencheTela();

                // FormElements is rebuilt here and again in OnActivityResult. The flag passed is
                // true when retroactive editing is not permitted.
                FormElements = el.ItensMenu(formulario);
                fv.PrepareValidation(FormElements, !permiteEditarAtendimentoRetroativo);

                // These handlers stay attached. Later refills from OnActivityResult set
                // ovTXT_NumeroAnimais and the potential fields, which then run the TextChanged
                // handlers.
                ovTXT_Raca.Click += ovTXT_Raca_Click;
                ovTXT_CategoriaAnimal.Click += ovTXT_CategoriaAnimal_Click;
                ovTXT_AreaAlocacao.Click += OvTXT_AreaAlocacao_Click;
                ovTXT_NivelTecnologico.Click += OvTXT_NivelTecnologico_Click;
                ovSP_UtilizaInseminacao.Click += OvSP_UtilizaInseminacao_Click;
                ovTXT_ValorPotencial.TextChanged += OvTXT_ValorPotencial_TextChanged;

                ovTXT_NumeroAnimais.TextChanged += OvTXT_NumeroAnimais_TextChanged;

                btn_AdcionarDieta.Click += Btn_AdcionarDieta_Click;
                ovLV_Dieta.ItemClick += OvLV_Dieta_ItemClick;

                // The area row is hidden when the survey's property has no allocation areas. That
                // list is not kept, so the area click loads it again.
                if (vistoriaRebanho != null)
                {
                    List<global::com.pelnedex.crm.domain.talhao.TalhaoFisico> areasAlocacaoDisponiveis = PropriedadeRepository.Instance.GetTipoAreaAlocacaoRebanho(vistoriaRebanho.IDVinculoImobiliario);
                    if (areasAlocacaoDisponiveis == null || areasAlocacaoDisponiveis.Count <= 0)
                    {
                        ovTR_AreaAlocacao.Visibility = ViewStates.Gone;
                        ovTXT_AreaAlocacao.Visibility = ViewStates.Gone;
                    }
                }
            }
            catch (System.Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message);
            }
        }

        /// <summary>
        /// Opening a diet saves the herd first, so the diet screen gets a stored herd id. If the
        /// save fails, nothing opens.
        /// </summary>
        private void OvLV_Dieta_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            MostraAlertaNumeroDeAnimais(() =>
            {
                if (SalvarOuAtualizarRebanhoLeiteiro())
                {
                    // The tapped diet supplies both ids, sent as strings to match how OnCreate
                    // reads extras.
                    DietaRebanhoLeiteiro itemSelected = ObjectTypeHelper.Cast<DietaRebanhoLeiteiro>(e.Parent.GetItemAtPosition(e.Position));
                    Intent it = new Intent(this, typeof(DietaRebanhoLeiteiroActivity));
                    it.PutExtra("IDRebanhoLeiteiro", itemSelected.IDRebanhoLeiteiro.ToString());
                    it.PutExtra("IDDietaRebanhoLeiteiro", itemSelected.IDDietaRebanhoLeiteiro.ToString());
                    DroidUtils.AbreActivity(it);
                }
            });
        }

        /// <summary>
        /// Same save-first flow as opening a diet. The survey id is passed only when one came in
        /// the intent.
        /// </summary>
        private void Btn_AdcionarDieta_Click(object sender, EventArgs e)
        {
            MostraAlertaNumeroDeAnimais(() =>
            {
                if (SalvarOuAtualizarRebanhoLeiteiro())
                {
                    Intent it = new Intent(this, typeof(DietaRebanhoLeiteiroActivity));
                    if (IDVistoriaRebanhoLeiteiro != null)
                    {
                        it.PutExtra("IDVistoriaRebanhoLeiteiro", IDVistoriaRebanhoLeiteiro.ToString());
                    }

                    // The record's current id is copied into IDRebanhoLeiteiro before it is sent.
                    // This keeps the field in step with the record after the save.
                    if (IDRebanhoLeiteiro != null || rebanhoLeiteiro.IDRebanhoLeiteiro != -1)
                    {
                        IDRebanhoLeiteiro = rebanhoLeiteiro.IDRebanhoLeiteiro;
                        it.PutExtra("IDRebanhoLeiteiro", IDRebanhoLeiteiro.ToString());
                    }
                    DroidUtils.AbreActivity(it);
                }
            });
        }

        /// <summary>
        /// Reloads the diets of the current herd and binds them. Only diets with neither
        /// IDAnimalRebanhoLeiteiro nor IDRebanhoLactantes are listed here.
        /// </summary>
        private void PreencheListDietas()
        {
            IListAdapter adapter;
            // Starts from an empty list, so an unsaved herd shows the empty panel and later loops
            // over the list never meet null.
            listDietaRebanhoLeiteiro = new List<DietaRebanhoLeiteiro>();
            if (rebanhoLeiteiro != null && rebanhoLeiteiro.IDRebanhoLeiteiro != -1) IDRebanhoLeiteiro = rebanhoLeiteiro.IDRebanhoLeiteiro;

            if (IDRebanhoLeiteiro != null)
            {
                var rebanhoL = rebanhoLeiteiroDAO.GetPorID((long)IDRebanhoLeiteiro);
                var rebanhoCat = rebanhoL.Descricao_CategoriaAnimal.ToUpper();
                // The survey id falls back to the record's own when no id came in the intent,
                // matching the lookup in OnCreate.
                listDietaRebanhoLeiteiro = dietaRebanhoLeiteiroDAO.findDietasRebanhoLeiteiro(IDVistoriaRebanhoLeiteiro ?? rebanhoLeiteiro.IDVistoriaRebanhoLeiteiro, (long)IDRebanhoLeiteiro).Where(x => x.IDAnimalRebanhoLeiteiro == null && x.IDRebanhoLactantes == null).ToList();
            }

            if (listDietaRebanhoLeiteiro != null)
            {
                adapter = new DietaRebanhoLeiteiroListenerAdapter(this, listDietaRebanhoLeiteiro, this);
                // Above 40 diets the adapter is wrapped in InfinitoAdapterAsync. With 41 diets it
                // is wrapped; with 40 the plain adapter is used.
                if (listDietaRebanhoLeiteiro.Count > 40) adapter = new InfinitoAdapterAsync<DietaRebanhoLeiteiro>(adapter);

                // Called from the UI thread, RunOnUiThread runs the delegate at once. The adapter
                // is therefore set before ExpandListViewDieta runs below.
                RunOnUiThread(delegate
                {
                    ovLV_Dieta.Adapter = adapter;
                    // The panel is visible only when an adapter exists and holds no rows.
                    ovEmpty.Visibility = ovLV_Dieta.Adapter == null || ovLV_Dieta.Adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
                });
                DroidUtils.ExpandListViewDieta(ovLV_Dieta);
            }
        }

        /// <summary>
        /// Returns only when both fields are empty, so the total is recalculated even if just one
        /// holds text. For a saved record, any edit here resets the survey date to today in
        /// dd/MM/yyyy.
        /// </summary>
        private void OvTXT_NumeroAnimais_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(ovTXT_NumeroAnimais.Text) && string.IsNullOrEmpty(ovTXT_ValorPotencial.Text)) return;
            calculaValorPotencialTotal();

            if (rebanhoLeiteiro.IDRebanhoLeiteiro != -1)
            {
                rebanhoLeiteiro.DataLevantamento = DateTime.Now;
                ovTXT_DataLevantamento.Text = rebanhoLeiteiro.DataLevantamento.Value.ToString("dd/MM/yyyy");
            }
        }

        /// <summary>
        /// Unlike the animal-count handler, this one needs both fields filled before recalculating.
        /// </summary>
        private void OvTXT_ValorPotencial_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(ovTXT_NumeroAnimais.Text) || string.IsNullOrEmpty(ovTXT_ValorPotencial.Text)) return;
            calculaValorPotencialTotal();
        }

        /// <summary>
        /// Total is the per-head value times the number of animals. For example, 10 animals at 2.5
        /// gives 25. The finally block always writes the total field, clearing it when the count
        /// does not parse or parsing throws.
        /// </summary>
        void calculaValorPotencialTotal()
        {
            decimal? potencialTotal = default(decimal?);
            try
            {
                var numeroAnimais = ovTXT_NumeroAnimais.Text.ToDecimal(default(System.Globalization.NumberFormatInfo), false);
                if (numeroAnimais == null) return;

                var valorPotencial = DCConfiguracoesMonetarias.ParseCurrency(ovTXT_ValorPotencial.Text, configMonetariaSemPrefixo);
                potencialTotal = numeroAnimais is null ? (decimal?)null : (valorPotencial * numeroAnimais);
            }
            finally
            {
                ovTXT_ValorPotencialTotal.Text = potencialTotal == null ? "" : potencialTotal.Value.ToNumero(2, false, false, false);
            }
        }

        /// <summary>
        /// Picker over the fixed two-item list. The choice is kept both as the object and as its
        /// id.
        /// </summary>
        private void OvSP_UtilizaInseminacao_Click(object sender, EventArgs e)
        {
            this.abreSeletorPopup<DBNull>(
            Resource.String.utilizainseminacaorebanho,
            UtilizaInseminacaoRebanhoPotencial(),
            (View)sender,
            async (sender1, e1) =>
            {
                UtilizaInseminacao utilizaInseminacaoSelecionado = ObjectTypeHelper.Cast<UtilizaInseminacao>(e1.Parent.GetItemAtPosition(e1.Position));
                utilizaInseminacao = utilizaInseminacaoSelecionado;
                ovSP_UtilizaInseminacao.Text = utilizaInseminacaoSelecionado.descricao;
                idUtilizaInseminacao = utilizaInseminacaoSelecionado.idUtilizaInseminacao;
            },
             function: () => DBNull.Value);
        }

        /// <summary>
        /// After a level is picked, the per-head value is fetched only when breed and category are
        /// also chosen. That fetch casts IDTipoAnimal, so the intent must have supplied it.
        /// </summary>
        private async void OvTXT_NivelTecnologico_Click(object sender, EventArgs e)
        {
            if ((nivelTecnologicoDisponiveis ?? new List<NivelTecnologico>()).Count == 0) nivelTecnologicoDisponiveis = await DroidUtils.ExecuteTask(() => rebanhoPotencialPlantelRepository.finNivelTecnologicoDoGrupo());

            this.abreSeletorPopup<DBNull>(
            Resource.String.niveltecnologico,
            nivelTecnologicoDisponiveis,
            (View)sender,
            (sender1, e1) =>
            {
                var itemSelected = e1.Parent.GetItemAtPosition(e1.Position);
                nivelTecnologicoSelecionando = ObjectTypeHelper.Cast<NivelTecnologico>(itemSelected);

                ((EditText)sender).Text = nivelTecnologicoSelecionando.descricao;
                if (racaSelecionada is object && categoriaAnimalSelecionada is object && nivelTecnologicoSelecionando is object)
                {
                    CarregarPotencialPacotePecuario(racaSelecionada.IDRaca, categoriaAnimalSelecionada.IDCategoriaAnimal, (long)IDTipoAnimal, nivelTecnologicoSelecionando.idNivelTecnologico);
                }
            },
            function: () => DBNull.Value);
        }

        /// <summary>
        /// Loaded once from the survey's property. A later click reuses the cached list even if it
        /// came back empty.
        /// </summary>
        private async void OvTXT_AreaAlocacao_Click(object sender, EventArgs e)
        {
            if (talhoesFisicosDisponiveis is null)
            {
                talhoesFisicosDisponiveis = await DroidUtils.ExecuteTask(() => PropriedadeRepository.Instance.GetTipoAreaAlocacaoRebanho(vistoriaRebanho.IDVinculoImobiliario));
            }

            this.abreSeletorPopup<DBNull>(
                Resource.String.areaalocacao,
                talhoesFisicosDisponiveis,
                (View)sender,
                (sender1, e1) =>
                {
                    var itemSelected = e1.Parent.GetItemAtPosition(e1.Position);
                    talhaoFisicoSelecionado = ObjectTypeHelper.Cast<global::com.pelnedex.crm.domain.talhao.TalhaoFisico>(itemSelected);
                    ((EditText)sender).Text = talhaoFisicoSelecionado.Nome;
                },
                function: () => DBNull.Value);
        }

        /// <summary>
        /// Ids 0 and 1 are the values matched against the stored utilizainseminacaoartificial in
        /// PreencheTela.
        /// </summary>
        public List<UtilizaInseminacao> UtilizaInseminacaoRebanhoPotencial()
        {
            return new List<UtilizaInseminacao>()
            {
                new UtilizaInseminacao(){idUtilizaInseminacao = 0, descricao = GetString(Resource.String.utilizainseminacaorebanho_nao) },
                new UtilizaInseminacao(){idUtilizaInseminacao = 1, descricao = GetString(Resource.String.utilizainseminacaorebanho_sim) },
            };
        }

        /// <summary>
        /// Writing the per-head value fires OvTXT_ValorPotencial_TextChanged, which refreshes the
        /// total when the animal count is filled.
        /// </summary>
        private void CarregarPotencialPacotePecuario(long IDRaca, long IDCategoriaAnimal, long IDTipoAnimal, long IDNivelTecnologico)
        {
            decimal potencialPacote = rebanhoPotencialPlantelRepository.ObterValorPotencial(IDTipoAnimal, IDRaca, IDCategoriaAnimal, IDNivelTecnologico);
            ovTXT_ValorPotencial.Text = potencialPacote.ToNumero();
        }

        /// <summary>
        /// Save and delete are shown only when retroactive editing is allowed. Edit and cancel are
        /// always hidden.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;
            MenuInflater.Inflate(Resource.Menu.menu_activity_save_delete, menu);
            menu.FindItem(Resource.Id.btn_editar).SetVisible(false);
            menu.FindItem(Resource.Id.btn_excluir).SetVisible(permiteEditarAtendimentoRetroativo);
            menu.FindItem(Resource.Id.btn_salvar).SetVisible(permiteEditarAtendimentoRetroativo);
            menu.FindItem(Resource.Id.btn_cancelar).SetVisible(false);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                #region btn_excluir
                case Resource.Id.btn_excluir:
                    this.abreConfirmacao(Resource.String.mensagem_confirmacao, Resource.String.rebanholeiteiro_confirmacao_excluir
                        , delegate
                        {
                            // The rule returns a success flag and a message, and the message is
                            // shown either way.
                            var result = RegraRebanhoLeiteiro.Excluir(rebanhoLeiteiro.IDRebanhoLeiteiro);
                            DCUtils.MostraMensagem(string.Empty, result.Item2);
                            if (result.Item1)
                            {
                                // After a successful delete, the manual pasture entries of every
                                // listed diet are removed. A history row marked Excluido then
                                // records the deleted values.
                                foreach (var dieta in listDietaRebanhoLeiteiro)
                                {

                                    var dPBO = new DietaPastagemManualBO();

                                    foreach (var dp in dPBO.GetListDietaPastagemManualPorIdDieta(dieta.IDDietaRebanhoLeiteiro))
                                    {
                                        dPBO.Excluir(dp.IdDietaPastagemManual);
                                    }

                                };
                                //historico dos valores excluídos
                                RebanhoLeiteiroHistorico rebanhoLeiteiroHistorico = new RebanhoLeiteiroHistorico()
                                {
                                    IdRebanhoLeiteiroHistorico = -1,
                                    Situacao = CRM.Entidades.enums.RebanhoLeiteiroHistoricoSituacao.Excluido,
                                    idTalhaoFisico = rebanhoLeiteiro.IDTalhaoFisico,
                                    IdVistoriaRebanhoLeiteiro = rebanhoLeiteiro.IDVistoriaRebanhoLeiteiro,
                                    IdRaca = rebanhoLeiteiro.IDRaca,
                                    NumeroAnimais = rebanhoLeiteiro.NumeroAnimais,
                                    DataLevantamento = rebanhoLeiteiro.DataLevantamento ?? DateTime.Now,
                                    IdCategoriaAnimal = rebanhoLeiteiro.IDCategoriaAnimal,
                                    DataHistorico = DateTime.Now
                                };
                                // If the history row cannot be saved, an error is shown and the
                                // screen stays open.
                                if (new RebanhoLeiteiroHistoricoBO().Salvar(rebanhoLeiteiroHistorico) == false)
                                {
                                    DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.rebanholeiteiro_erro_salvar));
                                    return;
                                }
                            }
                            // Reached after the history row is saved, and also when Excluir
                            // reports failure. Only a failed history save keeps the activity open.
                            SetResult(Android.App.Result.Ok);
                            Finish();
                        },
                        delegate { /* do nothing */ });
                    break;
                #endregion
                #region btn_salvar                
                // With the potential setting on, the activity closes only when both the herd and
                // its potential save. A failed potential save leaves the screen open with the herd
                // already stored.
                case Resource.Id.btn_salvar:
                    MostraAlertaNumeroDeAnimais(() => RunOnUiThread(delegate
                    {
                        if (SalvarOuAtualizarRebanhoLeiteiro())
                        {
                            if (REBANHO_HABILITAPOTENCIALPLANTEL?.valor == "1")
                            {
                                if (SalvarOuAtualizarRebanhoLeiteiroPotencial())
                                {
                                    SetResult(Android.App.Result.Ok);
                                    Finish();
                                }
                            }
                            else
                            {
                                SetResult(Android.App.Result.Ok);
                                Finish();
                            }
                            
                        }
                    }));
                    break;
                    #endregion
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Sets the labels from configuration, then shows or hides the potential rows. It then
        /// fills the form for a saved or a new record and finally reloads the diet list.
        /// </summary>
        void PreencheTela()
        {
            if (NOMENCLATURA_RACA != null) ovTXT_TextViewRaca.Text = NOMENCLATURA_RACA.valor;
            if (NOMENCLATURA_CATEGORIA != null) ovTXT_TextViewCategoriaAnimal.Text = NOMENCLATURA_CATEGORIA.valor;

            if (REBANHO_HABILITAPOTENCIALPLANTEL?.valor == "1")
            {
                var simbolo = configMonetaria.CurrencySymbol;
                // The label's layout text is used as a format string with the currency symbol as
                // its argument, and a fixed suffix is appended.
                ovLB_ValorPotencialTotal.Text = "" + string.Format(ovLB_ValorPotencialTotal.Text, simbolo) + " R$ (CAB)";
                ovLB_ValorPotencial.Text = "" + string.Format(ovLB_ValorPotencial.Text, simbolo) + " R$ (CAB)";

                // An existing potential restores level, values and insemination choice. The stored
                // insemination value is turned into text, then into Int32, to match the option ids
                // 0 and 1.
                if (rebanhoLeiteiroPotencial.idrebanholeiteiropotencial != -1)
                {
                    nivelTecnologicoSelecionando = rebanhoPotencialPlantelRepository.GetNivelTecnologico(rebanhoLeiteiroPotencial.idniveltecnologico);
                    ovTXT_NivelTecnologico.Text = nivelTecnologicoSelecionando.descricao;
                    ovTXT_ValorPotencial.Text = rebanhoLeiteiroPotencial.potencial.ToNumero(3);
                    ovTXT_ValorPotencialTotal.Text = rebanhoLeiteiroPotencial.potencialtotal.ToNumero(3);
                    var utilizaInseminacaoSelecionado = UtilizaInseminacaoRebanhoPotencial().Where(x => x.idUtilizaInseminacao == Convert.ToInt32(rebanhoLeiteiroPotencial.utilizainseminacaoartificial.ToString())).FirstOrDefault();
                    utilizaInseminacao = utilizaInseminacaoSelecionado;
                    ovSP_UtilizaInseminacao.Text = utilizaInseminacaoSelecionado.descricao;
                    idUtilizaInseminacao = utilizaInseminacaoSelecionado.idUtilizaInseminacao;
                }
            }
            else
            {
                ovTR_NivelTecnologico.Visibility = ViewStates.Gone;
                ovTR_UtilizaInsiminacao.Visibility = ViewStates.Gone;
                ovTR_Potencial.Visibility = ViewStates.Gone;
            }

            // For a saved record, breed and category are locked. The area stays editable only when
            // none is stored. The date is fixed to the record's date, or else the survey's
            // DataCadastro.
            if (rebanhoLeiteiro.IDRebanhoLeiteiro != -1)
            {
                racaSelecionada = racaDAO.GetPorID(rebanhoLeiteiro.IDRaca);
                ovTXT_Raca.Text = racaSelecionada?.Descricao;
                ovTXT_Raca.Enabled = false;

                categoriaAnimalSelecionada = categoriaAnimalDAO.GetPorID(rebanhoLeiteiro.IDCategoriaAnimal);
                ovTXT_CategoriaAnimal.Text = categoriaAnimalSelecionada?.Descricao;
                ovTXT_CategoriaAnimal.Enabled = false;

                if (rebanhoLeiteiro.IDTalhaoFisico is object)
                {
                    // The area name comes from TalhaoFisicoBO and is wrapped in the domain
                    // TalhaoFisico type the area picker works with.
                    CRM.Entidades.entidades.Talhaofisico talhaoFisico = new CRM.Regras.regras.TalhaoFisicoBO().Get((long)rebanhoLeiteiro.IDTalhaoFisico, true);
                    if (talhaoFisico is object)
                    {
                        talhaoFisicoSelecionado = new global::com.pelnedex.crm.domain.talhao.TalhaoFisico { IDTalhaoFisico = (long)rebanhoLeiteiro.IDTalhaoFisico, Nome = talhaoFisico.Nome };
                        ovTXT_AreaAlocacao.Text = talhaoFisicoSelecionado.Nome;
                    }
                }
                ovTXT_AreaAlocacao.Enabled = rebanhoLeiteiro.IDTalhaoFisico is null;

                ovTXT_NumeroAnimais.Text = rebanhoLeiteiro.NumeroAnimais.ToString();

                ovTXT_DataLevantamento.Text = (rebanhoLeiteiro.DataLevantamento?.ToShortDateString()) ?? vistoriaRebanho.DataCadastro.ToShortDateString();
                ovTXT_DataLevantamento.Enabled = false;
            }
            else
            {
                ovTXT_Raca.Enabled = true;
                ovTXT_CategoriaAnimal.Enabled = true;

                ovTXT_NumeroAnimais.Text = null;
                ovTXT_AreaAlocacao.Enabled = true;

                ovTXT_DataLevantamento.Text = CRM.DAO.Contexto.Instance.DataHoraAtual.Date.ToShortDateString();
                ovTXT_DataLevantamento.Enabled = true;
            }
            // Always runs last, so the list reflects any id the record gained since the previous
            // fill.
            PreencheListDietas();
        }

        /// <summary>
        /// FormElements is rebuilt on every result. The form is refilled only when the child
        /// activity returned Ok.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            FormElements = el.ItensMenu(formulario);
            if (resultCode == Android.App.Result.Ok) PreencheTela();

            base.OnActivityResult(requestCode, resultCode, data);
        }

        /// <summary>
        /// Breeds are loaded once for IDTipoAnimal. Picking a breed clears the category cache so
        /// categories reload for the new breed.
        /// </summary>
        private async void ovTXT_Raca_Click(object sender, EventArgs e)
        {
            if (racasDisponiveis == null) racasDisponiveis = await DroidUtils.ExecuteTask(() => racaDAO.GetPorTipoAnimal((long)IDTipoAnimal));

            this.abreSeletorPopup<DBNull>(
                    NOMENCLATURA_RACA?.valor ?? GetString(Resource.String.raca),
                    racasDisponiveis,
                    (View)sender,
                    (sender1, e1) =>
                    {
                        var itemSelected = e1.Parent.GetItemAtPosition(e1.Position);
                        racaSelecionada = ObjectTypeHelper.Cast<Raca>(itemSelected);
                        categoriasAnimaisDisponiveis = null;

                        // Inside a known survey, a breed and category pair already used by another
                        // herd is rejected. The breed is cleared and a message explains the
                        // duplicate.
                        if (categoriaAnimalSelecionada is object && IDVistoriaRebanhoLeiteiro != null && rebanhoLeiteiroDAO.GetPorRacaECategoria(racaSelecionada.IDRaca, categoriaAnimalSelecionada.IDCategoriaAnimal, (long)IDVistoriaRebanhoLeiteiro).Count() > 0)
                        {
                            racaSelecionada = null;
                            ((EditText)sender).Text = string.Empty;
                            DCUtils.MostraMensagem(string.Empty, "Já existe um cadastro de plantel para esta raça e categoria animal. Favor verificar!");

                            return;
                        }

                        ((EditText)sender).Text = racaSelecionada.Descricao;
                    },
                    function: () => DBNull.Value);
        }

        private async void ovTXT_CategoriaAnimal_Click(object sender, EventArgs e)
        {
            // The category picker needs a breed first, because categories are loaded by the
            // breed's animal type and id. The list is loaded once per breed selection.
            if (racaSelecionada is null) return;
            if (categoriasAnimaisDisponiveis is null) categoriasAnimaisDisponiveis = await DroidUtils.ExecuteTask(() => categoriaAnimalDAO.SelectPorTipoAnimal(racaSelecionada.IDTipoAnimal, racaSelecionada.IDRaca));

            this.abreSeletorPopup<DBNull>(
            NOMENCLATURA_CATEGORIA?.valor ?? GetString(Resource.String.categoria),
            categoriasAnimaisDisponiveis,
            (View)sender,
            (sender1, e1) =>
            {
                var itemSelected = e1.Parent.GetItemAtPosition(e1.Position);
                categoriaAnimalSelecionada = ObjectTypeHelper.Cast<CategoriaAnimal>(itemSelected);

                // Same duplicate check as the breed picker, run from the category side. Here it
                // clears the category instead.
                if (racaSelecionada is object && IDVistoriaRebanhoLeiteiro != null && rebanhoLeiteiroDAO.GetPorRacaECategoria(racaSelecionada.IDRaca, categoriaAnimalSelecionada.IDCategoriaAnimal, (long)IDVistoriaRebanhoLeiteiro).Count() > 0)
                {
                    categoriaAnimalSelecionada = null;
                    ((EditText)sender).Text = string.Empty;
                    DCUtils.MostraMensagem(string.Empty, "Já existe um cadastro de plantel para esta raça e categoria animal. Favor verificar!");

                    return;
                }

                ((EditText)sender).Text = categoriaAnimalSelecionada.Descricao;
            },
            function: () => DBNull.Value);
        }

        /// <summary>
        /// Runs Callback directly, or first asks for confirmation. The question is asked when a
        /// saved herd's typed animal count differs from the stored one and some listed diet has
        /// manual pasture entries. Confirming deletes those entries and continues; cancelling does
        /// nothing.
        /// </summary>
        private void MostraAlertaNumeroDeAnimais(Action Callback)
        {
            var contemDietaPreenchida = false;
            // Stops at the first diet that has manual pasture entries, since one is enough to
            // require the warning.
            foreach (var dieta in listDietaRebanhoLeiteiro)
            {
                var dPBO = new DietaPastagemManualBO();
                var listaDPM = dPBO.GetListDietaPastagemManualPorIdDieta(dieta.IDDietaRebanhoLeiteiro);
                if (listaDPM.Count > 0)
                {
                    contemDietaPreenchida = true;
                    break;
                }
            }

            // If the typed count does not parse, the pattern fails and no dialog appears. Example:
            // stored 50, typed 60, one diet with entries, so the dialog is shown.
            if (rebanhoLeiteiro.IDRebanhoLeiteiro != -1 && ovTXT_NumeroAnimais.Text.ToInt(false) is int numeroAnimaisInformado && rebanhoLeiteiro.NumeroAnimais != numeroAnimaisInformado && listDietaRebanhoLeiteiro != null && listDietaRebanhoLeiteiro.Count() > 0 && contemDietaPreenchida)
            {
                this.abreConfirmacao(Resource.String.aviso, GetString(Resource.String.rebanholeiteiro_dieta_numDeAnimaisDiferentesDieta),
                    delegate
                    {
                        // Every listed diet's entries are removed, not only the diet found first
                        // above.
                        foreach (var dieta in listDietaRebanhoLeiteiro)
                        {
                            var dPBO = new DietaPastagemManualBO();
                            var listaDPM = dPBO.GetListDietaPastagemManualPorIdDieta(dieta.IDDietaRebanhoLeiteiro);

                            foreach (var dp in listaDPM)
                            {
                                dPBO.Excluir(dp.IdDietaPastagemManual);
                            }
                        };
                        Callback();
                    },
                    delegate { /* nothing to do here */ });
            }
            else
            {
                Callback();
            }
        }

        /// <summary>
        /// Change detection runs before AssociaValoresCampos copies the form into the record.
        /// Afterwards MudouValores would compare the record with itself. A new record always counts
        /// as changed.
        /// </summary>
        private bool SalvarOuAtualizarRebanhoLeiteiro()
        {
            bool encontrouMudanca = rebanhoLeiteiro.IDRebanhoLeiteiro == -1 || MudouValores();
            bool encontrouNovoCadastro = rebanhoLeiteiro.IDRebanhoLeiteiro == -1;

            if (!AssociaValoresCampos()) return false;
            // The rule's message is shown whether or not the save succeeded.
            var result = RegraRebanhoLeiteiro.SalvarOuAtualizar(rebanhoLeiteiro);
            DCUtils.MostraMensagem(string.Empty, result.Item2);

            if (result.Item1)
            {
                #region historico
                // History is written only for a new record or a real change, marked Salvo or
                // Alterado. A failed history save returns false even though the herd itself was
                // stored.
                if (encontrouMudanca)
                {
                    RebanhoLeiteiroHistorico rebanhoLeiteiroHistorico = new RebanhoLeiteiroHistorico()
                    {
                        IdRebanhoLeiteiroHistorico = -1,
                        Situacao = (encontrouNovoCadastro ? CRM.Entidades.enums.RebanhoLeiteiroHistoricoSituacao.Salvo : CRM.Entidades.enums.RebanhoLeiteiroHistoricoSituacao.Alterado),
                        idTalhaoFisico = rebanhoLeiteiro.IDTalhaoFisico,
                        IdVistoriaRebanhoLeiteiro = rebanhoLeiteiro.IDVistoriaRebanhoLeiteiro,
                        IdRaca = rebanhoLeiteiro.IDRaca,
                        NumeroAnimais = (decimal)rebanhoLeiteiro.NumeroAnimais,
                        IdCategoriaAnimal = rebanhoLeiteiro.IDCategoriaAnimal,
                        DataLevantamento = rebanhoLeiteiro.DataLevantamento ?? DateTime.Now,
                        DataHistorico = DateTime.Now
                    };

                    if (new RebanhoLeiteiroHistoricoBO().Salvar(rebanhoLeiteiroHistorico) == false)
                    {
                        DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.rebanholeiteiro_erro_salvar));
                        return false;
                    }
                }
                #endregion
            }
            return result.Item1;
        }

        /// <summary>
        /// Validates and copies the potential fields, ties the potential to the herd's current id,
        /// and saves it through its own rule.
        /// </summary>
        private bool SalvarOuAtualizarRebanhoLeiteiroPotencial()
        {
            if (!AssociaValoresCamposPotencial()) return false;
            rebanhoLeiteiroPotencial.idrebanholeiteiro = rebanhoLeiteiro.IDRebanhoLeiteiro;

            var result = RegraRebanhoLeiteiroPotencial.SalvarOuAtualizar(rebanhoLeiteiroPotencial);
            DCUtils.MostraMensagem(string.Empty, result.Item2);
            return result.Item1;
        }

        /// <summary>
        /// With validar true, which is the default, nothing is copied unless the form validates.
        /// The casts and .Value calls throw when the survey id is missing or the animal count does
        /// not parse.
        /// </summary>
        private bool AssociaValoresCampos(bool validar = true)
        {
            if (validar && !fv.Validate(FormElements)) return false;

            formulario.RequestFocus();

            rebanhoLeiteiro.IDVistoriaRebanhoLeiteiro = (long)IDVistoriaRebanhoLeiteiro;
            rebanhoLeiteiro.IDRaca = racaSelecionada.IDRaca;
            rebanhoLeiteiro.IDCategoriaAnimal = categoriaAnimalSelecionada.IDCategoriaAnimal;
            // The area is optional, so a null selection stores a null area id.
            rebanhoLeiteiro.IDTalhaoFisico = talhaoFisicoSelecionado?.IDTalhaoFisico;
            rebanhoLeiteiro.NumeroAnimais = ovTXT_NumeroAnimais.Text.ToInt(false).Value;
            rebanhoLeiteiro.DataLevantamento = ovTXT_DataLevantamento.Text.ParseDateTime();

            return true;
        }

        /// <summary>
        /// Same shape as AssociaValoresCampos, for the potential fields. Both values are parsed
        /// with a default NumberFormatInfo.
        /// </summary>
        private bool AssociaValoresCamposPotencial(bool validar = true)
        {
            if (validar && !fv.Validate(FormElements)) return false;

            formulario.RequestFocus();

            rebanhoLeiteiroPotencial.idrebanholeiteiro = rebanhoLeiteiro.IDRebanhoLeiteiro;
            rebanhoLeiteiroPotencial.idniveltecnologico = nivelTecnologicoSelecionando.idNivelTecnologico;
            rebanhoLeiteiroPotencial.utilizainseminacaoartificial = utilizaInseminacao.idUtilizaInseminacao;
            rebanhoLeiteiroPotencial.potencial = ovTXT_ValorPotencial.Text.ToDecimal(default(System.Globalization.NumberFormatInfo), false).Value;
            rebanhoLeiteiroPotencial.potencialtotal = ovTXT_ValorPotencialTotal.Text.ToDecimal(default(System.Globalization.NumberFormatInfo), false).Value;

            return true;
        }

        /// <summary>
        /// Returns true as soon as any stored field differs from the form. A count text that does
        /// not parse yields null, which differs from any stored count.
        /// </summary>
        private bool MudouValores()
        {
            if (rebanhoLeiteiro.IDVistoriaRebanhoLeiteiro != (long)IDVistoriaRebanhoLeiteiro ||
                rebanhoLeiteiro.IDRaca != racaSelecionada.IDRaca ||
                rebanhoLeiteiro.IDCategoriaAnimal != categoriaAnimalSelecionada.IDCategoriaAnimal ||
                (rebanhoLeiteiro.IDTalhaoFisico != talhaoFisicoSelecionado?.IDTalhaoFisico) ||
                rebanhoLeiteiro.NumeroAnimais != ovTXT_NumeroAnimais.Text.ToInt(false) ||
                (rebanhoLeiteiro.DataLevantamento != ovTXT_DataLevantamento.Text.ParseDateTime())) return true;

            return false;
        }

        /// <summary>
        /// Callback from DietaRebanhoLeiteiroListenerAdapter. It reloads the diet list and ignores
        /// data. Nothing is awaited, so the work runs synchronously.
        /// </summary>
        public async System.Threading.Tasks.Task onEvent(int data)
        {
            PreencheListDietas();
        }

        /// <summary>
        /// On Down, the parent is asked not to intercept touches so the list scrolls itself. On Up
        /// this is released. The event is always forwarded to the list and reported as handled.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    v.Parent.RequestDisallowInterceptTouchEvent(true);
                    break;
                case MotionEventActions.Up:
                    v.Parent.RequestDisallowInterceptTouchEvent(false);
                    break;
            }
            v.OnTouchEvent(e);
            return true;
        }
    }
}
