/*
 * Drives the Android screen where one partner's crop-season plan is created, edited or only
 * viewed. OnCreate reads the intent extras and shapes fields from configuration flags. It then
 * either loads an existing plan through RegraPlanoSafra or prefills the season held in
 * MobileContext, and only after that wires the click, focus and text handlers. Picking a season,
 * technology level or property fills shared fields (safra, nivelTecnologico, propriedade), which
 * the area, production, purchase-potential and volume calculators combine with the text boxes. The
 * menu actions for adding items, origination, totals, saving and order generation each run salvar
 * first. salvar validates, writes through RegraPlanoSafra.SalvarOuAtualizar and records
 * idPlanoInsumo, so later calls update the plan instead of inserting it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.atendimento;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.safra;
using com.pelnedex.crm.arquitetura.repository.vinculoimobiliario;
using com.pelnedex.crm.arquitetura.repository.propriedade;
using com.pelnedex.crm.domain.atendimento;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.domain.pacote;
using com.pelnedex.crm.domain.planodeinsumo;
using com.pelnedex.crm.domain.niveltecnologico;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.arquitetura.repository.local;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.arquitetura.repository.planodeinsumo;
using CRM.DAO;
using com.pelnedex.crm.activities.insumo;
using com.pelnedex.crm.activities.pedido;
using com.pelnedex.crm.activities.pvpedido;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.arquitetura.regras.planosafra;
using com.pelnedex.crm.domain.insumoplanejado;
using com.pelnedex.crm.arquitetura.repository.unidadedemedida;
using com.pelnedex.crm.arquitetura.regras.login;
using com.pelnedex.crm.utils.enuns;
using com.pelnedex.crm.arquitetura.cm;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.tipoparceiro;
using Action = System.Action;
using com.pelnedex.crm.com.pelnedex.crm.activities.originacao;
using com.pelnedex.crm.domain.potencialniveltecnologico;
using com.pelnedex.crm.domain.vinculoimobiliario;

namespace com.pelnedex.crm.activities.planosafra
{
    using PlanoDeInsumo = global::com.pelnedex.crm.domain.planodeinsumo.PlanoDeInsumo;
    /// <summary>
    /// Declaring ScreenSize and Orientation as handled changes means a rotation does not recreate
    /// the activity, so the instance fields, the loaded plan and the attached handlers survive it.
    /// </summary>
    [Android.App.Activity(Label = "PlanoSafraActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | 
               Android.Content.PM.ConfigChanges.Orientation)]
    public class PlanoSafraActivity : CRMActivity
    {
        /// <summary>
        /// Repository singletons used by every query on this screen; the fields only cache the
        /// Instance references.
        /// </summary>
        VinculoImobiliarioRepository vinculoImobiliarioDAO = VinculoImobiliarioRepository.Instance;
        PlanoDeInsumoRepository planoDeInsumoDAO = PlanoDeInsumoRepository.Instance;
        SafraRepository safraDAO = SafraRepository.Instance;
        PropriedadeRepository propriedadeDAO = PropriedadeRepository.Instance;        
        /// <summary>
        /// Real-currency formatter, used both to format values with "{0:C}" and to parse them back
        /// with ParseCurrency. Dollar fields build their own formatter from the default dollar
        /// currency on each call.
        /// </summary>
        NumberFormatInfo configMonetaria = DCConfiguracoesMonetarias.GetNumberFormatter(false);
        /// <summary>
        /// Evaluated once, when the activity object is constructed, against the atendimento current
        /// at that moment. When false, save and delete are hidden from the menu and
        /// ValidaBloqueioEdicaoCampos returns early.
        /// </summary>
        bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);
        /// <summary>
        /// When true, the real-currency potential rows are hidden, neither CalculaPotencialTotal
        /// overload writes the total, and salvar skips its check for a locked but empty potential.
        /// </summary>
        bool ocultarPotenciaisEmReal = ConfiguracaoRepository.Instance.GetConfiguracaoBool(DCConfiguracao.PLANOSAFRA_OCULTARPOTENCIAISEMREAL);
        ConfiguracaoRepository configuracaoDAO = ConfiguracaoRepository.Instance;
        /// <summary>
        /// Only the value "consultar" has an effect: it disables every field, hides save, delete
        /// and order generation, and shows a consult-only message in OnCreate.
        /// </summary>
        string acao = "";
        /// <summary>
        /// Controls whether the volume row is shown and whether CalculaVolumeTON and
        /// RecalcularAtribuirPotencialTotal recompute the volume.
        /// </summary>
        bool calculaVolumePlanoSafra = ConfiguracaoRepository.Instance.GetConfiguracaoBool(DCConfiguracao.ASSISTENCIATECNICA_CALCULATVOLUMEPLANOSAFRA);
        /// <summary>
        /// Each of these expression-bodied properties runs FindViewById on every read, searching
        /// the view tree again each time. They return usable views only after SetContentView in
        /// OnCreate.
        /// </summary>
        private Android.Widget.EditText ovTXT_Safra => this.FindViewById<Android.Widget.EditText>(Resource.Id.ovTXT_Safra);
        private Android.Widget.EditText ovTXT_Propriedade => this.FindViewById<Android.Widget.EditText>(Resource.Id.ovTXT_Propriedade);
        private Android.Widget.EditText ovTXT_Area => this.FindViewById<Android.Widget.EditText>(Resource.Id.ovTXT_Area);
        private Android.Widget.TextView ovLBL_Area => this.FindViewById<Android.Widget.TextView>(Resource.Id.ovLBL_Area);
        private Android.Widget.EditText ovTXT_NivelTecnologico => this.FindViewById<Android.Widget.EditText>(Resource.Id.ovTXT_NivelTecnologico);
        private Android.Widget.EditText ovTXT_PotencialCompra => this.FindViewById<Android.Widget.EditText>(Resource.Id.ovTXT_PotencialCompra);
        private TableRow TableRow_PotencialDolar => this.FindViewById<TableRow>(Resource.Id.tableRow_PotencialDolar);
        private Android.Widget.EditText ovTXT_PotencialCompraDolar => this.FindViewById<Android.Widget.EditText>(Resource.Id.ovTXT_PotencialCompraDolar);
        private TableRow TableRow_PotencialTotalDolar => this.FindViewById<TableRow>(Resource.Id.tableRow_PotencialTotalDolar);
        private Android.Widget.EditText ovTXT_PotencialTotalDolar => this.FindViewById<Android.Widget.EditText>(Resource.Id.ovTXT_PotencialTotalDolar);
        private TableRow TableRow_PotencialCompraReal => this.FindViewById<TableRow>(Resource.Id.TableRow_PotencialCompraReal);
        private TableRow TableRow_PotencialTotalReal => this.FindViewById<TableRow>(Resource.Id.tablerow_PotencialTotalReal);
        private Android.Widget.EditText ovTXT_PotencialTotal => this.FindViewById<Android.Widget.EditText>(Resource.Id.ovTXT_PotencialTotal);
        /// <summary>
        /// Typed as CustomFormEditText so that OnCreate can set attr_isRequired on it directly.
        /// </summary>
        private CustomFormEditText ovTXT_ProdutividadePrevista => this.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ProdutividadePrevista);
        private Android.Widget.EditText ovTXT_Producao => this.FindViewById<Android.Widget.EditText>(Resource.Id.ovTXT_Producao);
        private Android.Widget.EditText ovTXT_ProducaoFidelizada => this.FindViewById<Android.Widget.EditText>(Resource.Id.ovTXT_ProducaoFidelizada);
        private TableLayout ovParent => this.FindViewById<TableLayout>(Resource.Id.ovParent);
        private Android.Widget.TextView ovLBL_PotencialCompra => this.FindViewById<Android.Widget.TextView>(Resource.Id.ovLBL_PotencialCompra);
        private Android.Widget.TextView ovLBL_ProdutividadePrevista => this.FindViewById<Android.Widget.TextView>(Resource.Id.ovLBL_ProdutividadePrevista);
        private Android.Widget.TextView ovLBL_Producao => this.FindViewById<Android.Widget.TextView>(Resource.Id.ovLBL_Producao);
        private Android.Widget.TextView ovLBL_ProducaoFidelizada => this.FindViewById<Android.Widget.TextView>(Resource.Id.ovLBL_ProducaoFidelizada);
        private TableRow row_Volume => this.FindViewById<TableRow>(Resource.Id.row_Volume);
        private Android.Widget.TextView txt_Volume => this.FindViewById<Android.Widget.TextView>(Resource.Id.txt_Volume);
        private Android.Widget.TextView ovTXT_Codigo => this.FindViewById<Android.Widget.TextView>(Resource.Id.ovTXT_Codigo);
        private Android.Widget.EditText ovTXT_PrevisaoPlantio => this.FindViewById<Android.Widget.EditText>(Resource.Id.ovTXT_PrevisaoPlantio);
        private Android.Widget.EditText ovTXT_PrevisaoColheita => this.FindViewById<Android.Widget.EditText>(Resource.Id.ovTXT_PrevisaoColheita);

        /// <summary>
        /// Copy of RegraAtendimento.atendimento, taken after an order screen is launched.
        /// OnActivityResult puts it back when request code 2 returns.
        /// </summary>
        Atendimento instanciaAtendimento;
        Safra safra;
        long idParceiro;
        /// <summary>
        /// Set during OnCreate before the plan is loaded. AtualizaPacote only clears pacote while
        /// it is false, and the property text handler skips area recalculation.
        /// </summary>
        bool loaded = false;
        /// <summary>
        /// Null or 0 means the plan has not been stored yet. The insert branch of salvar sets it
        /// from the saved entity, and later saves take the update branch.
        /// </summary>
        long? idPlanoInsumo = null;
        /// <summary>
        /// Both are written by atualizaArea and GetAreaDisponivel. areaDisponivelPlano is the upper
        /// bound that validaArea checks the typed area against.
        /// </summary>
        decimal areaCultivavelProdutor;
        decimal areaDisponivelPlano;
        bool propriedadeObrigatoria = false;
        /// <summary>
        /// Becomes true after a successful salvar and false after a delete. validaInsumosDoPacote
        /// queries the repository only while it is true.
        /// </summary>
        bool flagVerificaInsumos = false;
        /// <summary>
        /// planoDeInsumoNaoAlterado holds only metaCif, metaFob and metaTerceiro as they were at
        /// load time. alterouRegistro compares these values, which have no field on this screen.
        /// </summary>
        PlanoDeInsumo planoDeInsumo, planoDeInsumoNaoAlterado;
        Pacote pacote;
        NivelTecnologico nivelTecnologico;
        TipoParceiro tipoParceiro;
        List<Safra> listSafra;
        VinculoImobiliario propriedade;
        List<NivelTecnologico> listNivelTecnologico;
        List<TipoParceiro> listTipoParceiro;
        /// <summary>
        /// Static, so every instance of the activity shares one list. PopulaListPropriedade refills
        /// it before it is read in OnCreate and in the property picker.
        /// </summary>
        static List<VinculoImobiliario> listPropriedade;
        long idPacote = 0;
        AlertDialog.Builder builder;

        /// <summary>
        /// Static, so it keeps its value across launches and changes only when an intent carries a
        /// non-empty "editando" extra.
        /// </summary>
        static bool editando;
        /// <summary>
        /// When true, OnCreate does not prefill the season from MobileContext, and saving a new
        /// plan first inserts a fresh Atendimento through GerarAtendimento.
        /// </summary>
        bool RedirectParceiro;
        bool ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES;
        /// <summary>
        /// Volume per unit of area. The volume is area times this index, e.g. 40 × 2.5 shows
        /// 100.00.
        /// </summary>
        decimal? indiceVolumeTON;

        /// <summary>
        /// Passes the plan title resource and fixed options to the CRMActivity base constructor.
        /// </summary>
        public PlanoSafraActivity() : base(Resource.String.ov_str_plano_insumos, "", false, false) { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Stops before the layout is set when the base activity is closing. The view
            // properties are then never valid, so nothing below may run.
            if (FechandoActivity())
                return;
            // Must come before any view property is read, because those properties look views up
            // in this layout.
            SetContentView(Resource.Layout.layout_plano_de_insumos);
            FormElements = el.ItensMenu(ovParent, incluirEditText: false, incluirCheckBox: false, incluirRadioButton: false);

            // Unit and currency strings replace the MEDIDA_AREA, MEDIDA_PRODUTIVIDADE and
            // SIMBOLO_MONETARIO placeholders in the form labels further down.
            string ma = MobileContext.Instance.getUnidadeMedidaAreaConfig();
            string mpa = MobileContext.Instance.getUnidadeDeMedidaProdutividade().sigla;
            // Keeps every character of the currency symbol except the last, taken from the
            // formatter built with true; a symbol of length n keeps its first n−1 characters.
            string monetaria = DCConfiguracoesMonetarias.GetNumberFormatter(true).CurrencySymbol
                .Substring(0, DCConfiguracoesMonetarias.GetNumberFormatter(true).CurrencySymbol.Length-1);
            ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES = configuracaoDAO.GetConfiguracaoBool(DCConfiguracao.ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES);

            // Each extra is read only when present and non-empty, so absent extras leave the field
            // defaults in place. Convert.ToBoolean accepts the text "true" or "false" in any
            // letter case.
            if (!String.IsNullOrEmpty(Intent.GetStringExtra("editando")))
                editando = Convert.ToBoolean(Intent.GetStringExtra("editando"));

            if (!String.IsNullOrEmpty(Intent.GetStringExtra("idParceiro")))
                idParceiro = Convert.ToInt64(Intent.GetStringExtra("idParceiro"));

            if (!String.IsNullOrEmpty(Intent.GetStringExtra("idPlanoDeInsumo")))
                idPlanoInsumo = Convert.ToInt64(Intent.GetStringExtra("idPlanoDeInsumo"));

            if (!String.IsNullOrEmpty(Intent.GetStringExtra("acao")))
                acao = Intent.GetStringExtra("acao");


            // Read as a boolean extra rather than a string, and assigned only when it is true.
            if (Intent.GetBooleanExtra("RedirectParceiro", false))
                RedirectParceiro = Intent.GetBooleanExtra("RedirectParceiro", false);
            
            // Without volume calculation the whole volume row disappears, though txt_Volume is
            // still read when saving.
            if (!calculaVolumePlanoSafra)
            {
                row_Volume.Visibility = ViewStates.Gone;
            }
            try
            {
                // The property field becomes required only when the branch parameter is exactly
                // "1". With exactly one candidate property, that property is preselected.
                string requerPropriedade = DataUtils.GetParameterValue("ASSISTTEC_REQUER_PROPRIEDADE", Contexto.Instance.IDFilial, true);
                propriedadeObrigatoria = "1".Equals(requerPropriedade);
                ((CustomFormEditText)ovTXT_Propriedade).attr_isRequired = "1".Equals(requerPropriedade);
                PopulaListPropriedade();
                if (listPropriedade.Count == 1)
                {
                    propriedade = listPropriedade.FirstOrDefault();
                    ovTXT_Propriedade.Text = propriedade.propriedade_descricao;
                }
            }
            catch { }

            // Each configuration tweak sits in its own try block, so one failing lookup does not
            // skip the tweaks after it.
            try
            {
                ovTXT_PotencialCompraDolar.Enabled = ConfiguracaoRepository.Instance.GetConfiguracaoBool(DCConfiguracao.PROCESSOSEMREAISDOLAR_PLANOSAFRA);
            }
            catch { }

            try
            {
                // When editing of expected productivity is blocked, the field is both disabled and
                // no longer required, so form validation cannot demand a value the user cannot
                // type.
                ovTXT_ProdutividadePrevista.Enabled = !ConfiguracaoRepository.Instance.GetConfiguracaoBool(DCConfiguracao.PLANOSAFRA_BLOQUEAREDICAODAPRODUTVIDADEPREVISTA);
                ovTXT_ProdutividadePrevista.attr_isRequired = !ConfiguracaoRepository.Instance.GetConfiguracaoBool(DCConfiguracao.PLANOSAFRA_BLOQUEAREDICAODAPRODUTVIDADEPREVISTA);
            }
            catch { }

            try
            {
                // With this block on, the potential comes only from the package. salvar then
                // rejects the plan if that field is still empty.
                ovTXT_PotencialCompra.Enabled = !ConfiguracaoRepository.Instance.GetConfiguracaoBool(DCConfiguracao.PLANOSAFRA_BLOQUEAREDICAODOPOTENCIALDEDCOMPRA);
            }
            catch { }

            try
            {
                if (ConfiguracaoRepository.Instance.GetConfiguracaoBool(DCConfiguracao.PLANOSAFRA_OCULTARPOTENCIAISEMDOLAR))
                {
                    TableRow_PotencialDolar.Visibility = ViewStates.Gone;
                    TableRow_PotencialTotalDolar.Visibility = ViewStates.Gone;
                }
            }
            catch {}

            try
            {
                // A configured label name replaces the whole potential label, with placeholders
                // appended. This must run before the placeholder loop below so those placeholders
                // get filled too.
                var configVal = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.PLANOSAFRA_NOMENCLATURADOCAMPOPOTENCIALDECOMPRA).valor;
                if (!string.IsNullOrEmpty(configVal))
                {
                    ovLBL_PotencialCompra.Text = configVal + " (SIMBOLO_MONETARIO)/(MEDIDA_AREA)";
                }
            }
            catch { }

            try
            {
                if (ocultarPotenciaisEmReal)
                {
                    TableRow_PotencialTotalReal.Visibility = ViewStates.Gone;
                    TableRow_PotencialCompraReal.Visibility = ViewStates.Gone;
                }
            }
            catch { }

            // Replaces the unit and currency placeholders in every collected form label; labels
            // without them are left as they were.
            foreach (ItemForm itemForm in FormElements)
            {
                itemForm.Label.Text = itemForm.Label.Text.ReplaceDC("MEDIDA_AREA", ma, true);
                itemForm.Label.Text = itemForm.Label.Text.ReplaceDC("MEDIDA_PRODUTIVIDADE", mpa, true);
                itemForm.Label.Text = itemForm.Label.Text.ReplaceDC("SIMBOLO_MONETARIO", monetaria, true);
            }

            // Set before the plan is loaded so the direct call to AtualizaValoresSafra in the
            // new-plan branch can fill package values.
            loaded = true;

            // Producer's total cultivable area, fetched before any property is chosen.
            areaCultivavelProdutor = propriedadeDAO.findAreaCultivavelDoProdutor(idParceiro);            
            if (idPlanoInsumo != null && idPlanoInsumo != 0)
            {
                // The call returns a tuple of the plan, a success flag and a message. The message
                // is shown whatever the outcome, and on failure OnCreate returns before any
                // handler is attached.
                var objRetorno = RegraPlanoSafra.FindPlanoDeInsumo(idPlanoInsumo ?? 0);
                DCUtils.MostraMensagem(string.Empty, objRetorno.Item3);

                if (!objRetorno.Item2)
                    return;

                planoDeInsumo = objRetorno.Item1;
                if (planoDeInsumo != null)
                {
                    // Snapshot of the three meta values, taken before anything else on the screen
                    // can change them.
                    planoDeInsumoNaoAlterado = new PlanoDeInsumo();
                    planoDeInsumoNaoAlterado.metaCif = planoDeInsumo.metaCif;
                    planoDeInsumoNaoAlterado.metaFob = planoDeInsumo.metaFob;
                    planoDeInsumoNaoAlterado.metaTerceiro = planoDeInsumo.metaTerceiro;

                    // The plan's season is matched by id in the group's season list; if no season
                    // matches, safra stays null and the season field stays empty.
                    listSafra = safraDAO.findSafrasDoGrupo(MobileContext.Instance.getIdGrupoEmpresarial());
                    safra = listSafra.FirstOrDefault(s => s.idSafra == planoDeInsumo.idSafra);
                    if (safra != null)
                        ovTXT_Safra.Text = safra.descricao;
                    ovTXT_Propriedade.Text = planoDeInsumo.propriedade_descricao;
                    if (planoDeInsumo.idVinculoImobiliario != null)
                        propriedade = vinculoImobiliarioDAO.findVinculoImobiliario((long)planoDeInsumo.idVinculoImobiliario);
                    if (planoDeInsumo.idNivelTecnologico != null)
                    {
                        // The technology-level list is fetched only if an earlier step has not
                        // already filled it, and the plan's level is then matched by id.
                        listNivelTecnologico = listNivelTecnologico ?? safraDAO.findNivelTecnologicoDoGrupo(true);
                        nivelTecnologico = listNivelTecnologico.FirstOrDefault(s => s.idNivelTecnologico == (long)planoDeInsumo.idNivelTecnologico);
                        planoDeInsumo.nivelTec_descricao = nivelTecnologico.descricao;
                        ovTXT_NivelTecnologico.Text = nivelTecnologico.descricao;
                    }

                    if (planoDeInsumo.idTipoParceiro != null)
                    {
                        // Partner types load lazily the same way; only the description is copied
                        // onto the plan, as the screen has no field for it.
                        listTipoParceiro = listTipoParceiro ?? safraDAO.GetTipoParceiro();
                        tipoParceiro = listTipoParceiro.FirstOrDefault(s => s.idTipoParceiro == (long)planoDeInsumo.idTipoParceiro);
                        planoDeInsumo.TipoParceiro_descricao = tipoParceiro.descricao;
                    }
                    // An existing plan keeps the area label wording stored on it, followed by the
                    // configured area unit symbol.
                    if (!string.IsNullOrEmpty(planoDeInsumo.NomenclaturaAreaPlanoSafra))
                                               ovLBL_Area.Text = planoDeInsumo.NomenclaturaAreaPlanoSafra + " (" + MobileContext.Instance.getUnidadeDeMedidaArea().sigla + ")";

                    ovTXT_Area.Text = planoDeInsumo.area.ToMetros();
                    txt_Volume.Text = planoDeInsumo.volumeTON.ToNumero(2);
                    // Derives the volume index from the stored plan, e.g. 120 tons over 40 area
                    // units gives 3. Later area edits then rescale the volume with it.
                    indiceVolumeTON = planoDeInsumo.volumeTON / planoDeInsumo.area;
                    if (planoDeInsumo.potencialDeCompra != null)
                        ovTXT_PotencialCompra.Text = string.Format(configMonetaria, "{0:C}", planoDeInsumo.potencialDeCompra);

                    // The dollar value is formatted with a dollar-currency formatter, separate
                    // from configMonetaria.
                    if (planoDeInsumo.potencialCompraDolar != null)
                        ovTXT_PotencialCompraDolar.Text = string.Format(DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Dolar)), "{0:C}", planoDeInsumo.potencialCompraDolar);
                    
                    if (planoDeInsumo.produtividadePrevista != null)
                        ovTXT_ProdutividadePrevista.Text = planoDeInsumo.produtividadePrevista.ToKG(true);
                    
                    if (planoDeInsumo.producaoFidelizada != null)
                        ovTXT_ProducaoFidelizada.Text = planoDeInsumo.producaoFidelizada.ToMoeda();

                    if (planoDeInsumo.DataInicioVigencia != null)
                        ovTXT_PrevisaoPlantio.Text = planoDeInsumo.DataInicioVigencia.Value.ToShortDateString();
                    if (planoDeInsumo.DataFimVigencia != null)
                        ovTXT_PrevisaoColheita.Text = planoDeInsumo.DataFimVigencia.Value.ToShortDateString();

                    // Writes the labels with the configured area unit. The next two lines then
                    // overwrite the productivity and production labels with the unit stored on the
                    // plan, so an existing plan shows the unit it was saved in.
                    AtualizaTitulosUnidadeMedida(); //Atualiza Labels da produtividade prevista/Producao campos area
                    ovLBL_ProdutividadePrevista.Text = GetString(Resource.String.ProdutividadePrevistaKg).Replace("MEDIDA_PRODUTIVIDADE", safra.siglaUnidMedProdutividade).Replace("MEDIDA_AREA", (UnidadeDeMedidaRepository.Instance.findUnidadeDeMedida(planoDeInsumo.idUnidadeMedidaArea, MobileContext.Instance.getUnidadeMedidaAreaConfig())).sigla);
                    ovLBL_Producao.Text = GetString(Resource.String.ProducaoPrevistaKg).Replace("MEDIDA_PRODUTIVIDADE", safra.siglaUnidMedProdutividade).Replace("MEDIDA_AREA", UnidadeDeMedidaRepository.Instance.findUnidadeDeMedida(planoDeInsumo.idUnidadeMedidaArea, MobileContext.Instance.getUnidadeMedidaAreaConfig()).sigla);
                    // An existing plan cannot be moved to another property from this screen.
                    ovTXT_Propriedade.Enabled = false;

                    // The stored total is kept only when the season's TravarValorPlanoInsumo lock
                    // is 1. Otherwise the total is recomputed as unit potential times area.
                    if (planoDeInsumo.potencialDeCompraTotal != null)
                        CalculaPotencialTotal(planoDeInsumo.potencialDeCompraTotal.Value);
                    else
                        CalculaPotencialTotal();
                    CalculaPotencialTotalDolar();

                    ovTXT_Codigo.Text = planoDeInsumo.Codigo;
                }
            }
            else
            {
                // A new plan prefills the season kept in MobileContext by an earlier save, unless
                // the screen was opened with RedirectParceiro. The list is limited by the
                // attendance start date before package and area values are filled.
                if (MobileContext.Instance.getRowSafra() != null && !RedirectParceiro)
                {
                    listSafra = safraDAO.findSafrasDoGrupo(MobileContext.Instance.getIdGrupoEmpresarial(), RegraAtendimento.atendimento.dataInicio);
                    safra = listSafra.FirstOrDefault(s => s.idSafra == ((Safra)MobileContext.Instance.getRowSafra()).idSafra);
                    ovTXT_Safra.Text = safra.descricao;
                    AtualizaValoresSafra();

                }
                // Shows the next identifier for the plan as a non-negative number, e.g. −57 is
                // displayed as 57.
                ovTXT_Codigo.Text = Math.Abs(DralaTra.getInstance().getNextID("PLANODEINSUMO")).ToString();
            }
            // Handlers are attached only after the initial values are written, so those writes do
            // not fire AtualizaPacote or atualizaArea and overwrite what was loaded.
            ovTXT_Safra.Click += ovTXT_Safra_Click;
            ovTXT_NivelTecnologico.Click += ovTXT_NivelTecnologico_Click;
            ovTXT_NivelTecnologico.TextChanged += ovTXT_NivelTecnologico_TextChanged;
            ovTXT_Propriedade.Click += ovTXT_Propriedade_Click;
            ovTXT_Propriedade.TextChanged += ovTXT_Propriedade_TextChanged;
            ovTXT_ProdutividadePrevista.FocusChange += ovTXT_ProdutividadePrevista_FocusChange;
            ovTXT_Area.FocusChange += ovTXT_Area_FocusChange;
            ovTXT_PotencialCompra.FocusChange += ovTXT_PotencialCompra_FocusChange;
            ovTXT_PotencialCompraDolar.FocusChange += ovTXT_PotencialCompraDolar_FocusChange;
            ovTXT_PrevisaoPlantio.Click += OvTXT_PrevisaoPlantio_Click;
            ovTXT_PrevisaoColheita.Click += OvTXT_PrevisaoColheita_Click;
            // Production is derived once from the loaded or prefilled area and productivity; it
            // stays blank if either is empty.
            CalculaProducao();
            if (safra != null)
                AtualizaTitulosUnidadeMedida();
            // Applies the consult, retroactive-edit and season-specific field locks once all
            // values are in place.
            ValidaBloqueioEdicaoCampos();
            if("consultar".Equals(acao))
                DCUtils.MostraMensagem(GetString(Resource.String.MensagemConsulta));
            // The second argument is the negation of the retroactive-edit permission, so
            // validation is prepared for a read-only form when editing is not allowed.
            fv.PrepareValidation(FormElements, !permiteEditarAtendimentoRetroativo, true);
        }

        private void OvTXT_PrevisaoColheita_Click(object sender, EventArgs e)
        {
            // The picker opens on the date already in the field, or on the app's current date when
            // the text does not parse.
            DateTime date = (((TextView)sender).Text).ParseDateTime() ?? Contexto.Instance.DataHoraAtual;
            DatePickerDialog dialog = new DatePickerDialog(this, delegate (object picker, DatePickerDialog.DateSetEventArgs arg)
            {
                date = arg.Date;
                ((TextView)sender).Text = arg.Date.ToShortDateString();
            }, date.Year, date.Month -1, date.Day);

            // The secondary button empties the field, which lets the user remove an optional
            // harvest date.
            dialog.SetButton2(GetString(Resource.String.ov_str_limpar), delegate (object s1, DialogClickEventArgs s2) {

                ((sender as EditText) as TextView).Text = string.Empty;
            });
            dialog.Show();
        }

        private void OvTXT_PrevisaoPlantio_Click(object sender, EventArgs e)
        {
            // Same picker behaviour as the harvest field: it opens on the current value or today,
            // and the secondary button clears it.
            DateTime date = (((TextView)sender).Text).ParseDateTime() ?? Contexto.Instance.DataHoraAtual;
            DatePickerDialog dialog = new DatePickerDialog(this, delegate (object picker, DatePickerDialog.DateSetEventArgs arg)
            {
                date = arg.Date;
                ((TextView)sender).Text = arg.Date.ToShortDateString();
            }, date.Year, date.Month -1, date.Day);

            dialog.SetButton2(GetString(Resource.String.ov_str_limpar), delegate (object s1, DialogClickEventArgs s2) {

                ((sender as EditText) as TextView).Text = string.Empty;
            });
            dialog.Show();
        }

        /// <summary>
        /// Reads safra.siglaUnidMedProdutividade, so callers run it only once a season is set.
        /// Validation is prepared again afterwards because the labels it reads have changed.
        /// </summary>
        private void AtualizaTitulosUnidadeMedida()
        {
            ovLBL_ProdutividadePrevista.Text = GetString(Resource.String.ProdutividadePrevistaKg).Replace("MEDIDA_PRODUTIVIDADE", safra.siglaUnidMedProdutividade).Replace("MEDIDA_AREA", MobileContext.Instance.getUnidadeMedidaAreaConfig());
            ovLBL_Producao.Text = GetString(Resource.String.ProducaoPrevistaKg).Replace("MEDIDA_PRODUTIVIDADE", safra.siglaUnidMedProdutividade).Replace("MEDIDA_AREA", MobileContext.Instance.getUnidadeMedidaAreaConfig());
            ovLBL_ProducaoFidelizada.Text = GetString(Resource.String.ProducaoFidelizadaKg).Replace("MEDIDA_PRODUTIVIDADE", safra.siglaUnidMedProdutividade);
            fv.PrepareValidation(FormElements, false, true);
        }

        /// <summary>
        /// Both potential fields reuse the area handler, so leaving any of the three recomputes
        /// production, totals and volume.
        /// </summary>
        private void ovTXT_PotencialCompra_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            ovTXT_Area_FocusChange(sender, e);
        }

        private void ovTXT_PotencialCompraDolar_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            ovTXT_Area_FocusChange(sender, e);
        }

        /// <summary>
        /// Recalculation happens when focus leaves the field, not on each keystroke.
        /// </summary>
        private void ovTXT_Area_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (!e.HasFocus){
                RecalcularAtribuirPotencialTotal();
            }
        }

        private void RecalcularAtribuirPotencialTotal()
        {
            // Production is recomputed first so a changed area is reflected. The unit-based total
            // is written, then replaced by the total shown before it only when the season lock is 1.
            string potencialTotalAnterior = ovTXT_PotencialTotal.Text;
            CalculaProducao();
            CalculaPotencialTotal();
            // The lock-aware overload reads the season configuration and needs a season, so it is
            // called only when safra is set and a total was already shown.
            if (safra != null && !potencialTotalAnterior.IsNullOrEmpty())
                CalculaPotencialTotal(DCConfiguracoesMonetarias.ParseCurrency(potencialTotalAnterior, configMonetaria));
            else
                CalculaPotencialTotal();
            CalculaPotencialTotalDolar();
            // Rescales the volume from the current area, e.g. area 40 with index 3 shows 120.00. A
            // missing index or area yields 0.00.
            if (calculaVolumePlanoSafra) {
                txt_Volume.Text =   ((ovTXT_Area.Text.ToDecimal() ?? decimal.Zero) * (indiceVolumeTON ?? decimal.Zero)).ToNumero(2);
            }
        }

        /// <summary>
        /// Returns false, showing no menu, while the activity is closing, matching the early exit
        /// in OnCreate.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.menu_plano_insumos, menu);
            // Delete and save appear only when retroactive editing is allowed and the screen is
            // not in consult mode.
            menu.FindItem(Resource.Id.menu_excluir).SetVisible(permiteEditarAtendimentoRetroativo && !"consultar".Equals(acao));
            menu.FindItem(Resource.Id.menu_salvar).SetVisible(permiteEditarAtendimentoRetroativo && !"consultar".Equals(acao));
            // Totals require both the totalizer view permission and an access profile for the
            // logged user.
            menu.FindItem(Resource.Id.menu_totais).SetVisible(DroidUtils.VerificaMenuPermissaoView(DCPermissao.TRDZ_TotalizadoresInsumos) && RegraLogin.possuiPerfilAcesso);
            // Shown only when the origination format configuration is "2"; any lookup failure
            // hides it.
            menu.FindItem(Resource.Id.menu_originar).SetVisible(VerificarExibiOriginacao());
            menu.FindItem(Resource.Id.menu_incluir_originacao).SetVisible(DroidUtils.VerificaMenuPermissaoView(DCPermissao.MAOV_PEDIDO_ORIGINACAO) && RegraLogin.possuiPerfilAcesso);
            // Order generation depends on its own configuration flag and is hidden in consult
            // mode.
            menu.FindItem(Resource.Id.menu_gerar_pedido).SetVisible(ConfiguracaoRepository.Instance.GetConfiguracaoBool(DCConfiguracao.PLANOSAFRA_HABILITAROPCAOGERARPEDIDOPLANOSAFRA) && !"consultar".Equals(acao));

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Actions that open another screen save first and set Result.Ok before leaving, so the
            // caller sees Ok even if the user later backs out of the child screen.
            switch (item.ItemId)
            {
                case Resource.Id.menu_excluir:
                    {
                        // Deleting needs a stored plan. After confirmation the deletion result
                        // message is shown, and only on success is the id cleared and the screen
                        // closed with Ok.
                        if(idPlanoInsumo != null)
                        {
                            abreConfirmacao(ref builder, Resource.String.ov_str_mensagem_confirmacao_titulo, Resource.String.ov_str_nota_exluir, delegate (object s1, DialogClickEventArgs e1)
                            {
                                try
                                {
                                    var excluiu = RegraPlanoSafra.Excluir(idPlanoInsumo ?? 0);
                                    DCUtils.MostraMensagem(string.Empty, excluiu.Item2);
                                    if (excluiu.Item1)
                                    {
                                        idPlanoInsumo = null;
                                        flagVerificaInsumos = false;
                                        SetResult(Android.App.Result.Ok);
                                        Finish();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Any exception during deletion is reported through
                                    // EnviaInsights and shown as a message; the screen stays open.
                                    ex.EnviaInsights();
                                    DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message);
                                }

                            }, delegate (object s1, DialogClickEventArgs e1)
                            {}, false, false);
                        }
                        break;
                    }
                case Resource.Id.menu_incluir_insumo:
                    {
                        // Re-applies the field locks and rescales planned items to the current
                        // area before the plan is saved.
                        ValidaBloqueioEdicaoCampos();
                        if (salvar())
                        {
                            Intent i = new Intent(this, typeof(InserirInsumoActivity));
                            // salvar has already rejected a missing level, so nivelTecnologico is
                            // set here; the level extra is added only for a non-zero id.
                            if (nivelTecnologico.idNivelTecnologico != 0)
                                i.PutExtra("idNivelTec", nivelTecnologico.idNivelTecnologico.ToString());
                            if (idPacote != 0)
                                i.PutExtra("idPacote", idPacote.ToString());
                            i.PutExtra("idParceiro", idParceiro.ToString());
                            i.PutExtra("idSafra", safra.idSafra.ToString());
                            // After a successful salvar this is the stored plan id, even for a
                            // plan that was new when the action was chosen.
                            i.PutExtra("idPlanoInsumo", idPlanoInsumo.ToString());
                            i.PutExtra("areaPlano", ovTXT_Area.Text);
                            i.PutExtra("potencialTotal", ovTXT_PotencialTotal.Text);
                            if (!String.IsNullOrEmpty(acao))
                                i.PutExtra("acao", acao);

                            SetResult(Android.App.Result.Ok);
                            StartActivityForResult(i, 0);
                        }
                        break;
                    }
                case Resource.Id.menu_incluir_originacao:
                    {
                        ValidaBloqueioEdicaoCampos();
                        if (salvar())
                        {
                            Intent i;
                            // The value "2" opens the origination query screen. Any other value,
                            // or a missing configuration, opens the goal-based origination screen.
                            bool auxAtivarModal = (ConfiguracaoRepository.Instance.GetValorConfiguracao(DCConfiguracao.PLANOSAFRA_FORMATODEORIGINACAO)?.Equals("2") ?? false);
                            if (auxAtivarModal)
                            {
                                i = new Intent(this, typeof(ConsultaOriginacaoActivity));
                            }
                            else
                            {
                                i = new Intent(this, typeof(OriginacaoMetaActivity));
                            }
                            i.PutExtra("idPlanoInsumo", idPlanoInsumo.ToString());
                            // The productivity unit and season id go along so the origination
                            // screen can label and filter its data.
                            i.PutExtra("siglasafra", safra?.siglaUnidMedProdutividade);
                            i.PutExtra("IDSafra", safra?.idSafra.ToString());
                            if (!String.IsNullOrEmpty(acao))
                                i.PutExtra("acao", acao);
                            
                            SetResult(Android.App.Result.Ok);
                            StartActivityForResult(i, 0);
                        }
                        break;
                    }
                case Resource.Id.menu_totais:
                    {
                        if (salvar())
                        {
                            Intent i = new Intent(this, typeof(TotaisActivity));
                            // The totals screen receives only the plan and partner ids.
                            i.PutExtra("idPlanoInsumo", idPlanoInsumo.ToString());
                            i.PutExtra("idParceiro", idParceiro.ToString());
                            SetResult(Android.App.Result.Ok);
                            StartActivityForResult(i, 0);
                        }
                        break;
                    }
                case Resource.Id.menu_salvar:
                    {
                        // A plain save closes the screen with Ok only when salvar succeeds; on
                        // failure its messages have been shown and the screen stays.
                        if (salvar())
                        {
                            SetResult(Android.App.Result.Ok);
                            Finish();
                        }
                        break;
                    }
                case Resource.Id.menu_gerar_pedido:
                    {
                        if (salvar())
                        {
                            GerarPedidoPorPlanoSafra();
                        }
                            break;
                    }
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Needs planned items on the plan inside the in-memory attendance. Without them a message
        /// is shown and nothing opens.
        /// </summary>
        private void GerarPedidoPorPlanoSafra()
        {
            // An absent configuration falls back to "0", which is neither empty nor "1". Such a
            // plan goes to the newer order screen with request code 2.
            var gerarPedidoPorPlanoSafra = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.PLANOSAFRA_GERARPEDIDOPARA)?.valor ?? "0";

            if ((RegraAtendimento.atendimento.listPlanoDeInsumo.Where(s => s.idPlanoDeInsumo == idPlanoInsumo).Select(s => s.listInsumoPlanejado).FirstOrDefault()?.Count() ?? 0) == 0)
            {
                DCUtils.MostraMensagem("TRDZ_MSG_PlanoSafra_NaoPossuiItensVinculados");
                return;
            }

            // Only an empty value or "1" opens the older order screen, with request code 3, which
            // OnActivityResult gives no special handling.
            if (string.IsNullOrEmpty(gerarPedidoPorPlanoSafra) || "1".Equals(gerarPedidoPorPlanoSafra))//Tela antiga
            {
                Intent i = new Intent(this, typeof(PedidoActivity));
                i.PutExtra("origem", "planoSafra");
                i.PutExtra("idPlanoInsumo", idPlanoInsumo.ToString());
                i.PutExtra("idParceiro", idParceiro.ToString());
                this.StartActivityForResult(i, 3);
            }
            else//Tela nova
            {
                Intent i = new Intent(this, typeof(PVPedidoPrincipalActivity));
                i.PutExtra("IDPlanoDeInsumo", idPlanoInsumo.ToString());
                i.PutExtra("IDParceiro", idParceiro.ToString());
                this.StartActivityForResult(i, 2);
            }

            // Stored after launching so that OnActivityResult can put this attendance back when
            // request code 2 returns.
            instanciaAtendimento = RegraAtendimento.atendimento;
        }

        /// <summary>
        /// Fills unit potential, productivity and dollar potential from the package for the current
        /// season and optional level. It tries the season-and-level lookup first, then the
        /// partner-and-level query when a level is set.
        /// </summary>
        void AtualizaPacote()
        {
            if (loaded)
            {
                if (safra != null)
                {
                    long? IDNivelTecnologico = null;
                    if(nivelTecnologico != null)
                        IDNivelTecnologico = nivelTecnologico.idNivelTecnologico;

                    pacote = safraDAO.GetPacotePorSafra(safra.idSafra, IDNivelTecnologico);

                    if (pacote == null && IDNivelTecnologico != null)
                    {
                        pacote = safraDAO.GetPacotePorSafraParceiroENivelTecnologico_Insumos(safra.idSafra, (long)IDNivelTecnologico);
                    }

                    if (pacote != null)
                    {
                        // A null value in the package blanks the corresponding field rather than
                        // keeping what the user typed.
                        ovTXT_PotencialCompra.Text = (pacote.valor == null) ? null : string.Format(configMonetaria, "{0:C}", (decimal)pacote.valor);
                        ovTXT_ProdutividadePrevista.Text = (pacote.produtividade == null) ? null : ((decimal)pacote.produtividade).ToKG();
                        ovTXT_PotencialCompraDolar.Text = (pacote.valorEmDolar == null) ? null : string.Format(DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Dolar)), "{0:C}", (decimal)pacote.valorEmDolar);
                    }
                    else
                    {
                        // With no package found, all three package-driven fields are cleared.
                        ovTXT_ProdutividadePrevista.Text = null;
                        ovTXT_PotencialCompra.Text = null;
                        ovTXT_PotencialCompraDolar.Text = null;
                    }
                }
            }
            else
                pacote = null;

        }

        /// <summary>
        /// Runs three repository checks in order, for mandatory inputs, minimum package value and
        /// minimum package quantity. Each returns a text naming the violations, and the first
        /// non-empty one is shown and fails the check.
        /// </summary>
        bool validaInsumosDoPacote()
        {
            // Skipped until the plan has been saved at least once in this session, because the
            // checks read the stored plan by id.
            if (idPlanoInsumo != null && flagVerificaInsumos == true)
            {
                String desc = planoDeInsumoDAO.findInsumoObrigatoriosNaoInclusosPlano((long)idPlanoInsumo);
                if (desc != null && !desc.Equals(""))
                {
                    DCUtils.MostraMensagem(Resource.String.ov_str_Cadastro_Erro_Validacao, GetString(Resource.String.InsumosObrigatoriosNaoInclusos, (Java.Lang.String)desc));
                    return false;
                }

                desc = planoDeInsumoDAO.findValorMinimoPacotesDoPlano((long)idPlanoInsumo);
                if (desc != null && !desc.Equals(""))
                {
                    DCUtils.MostraMensagem(Resource.String.ov_str_Cadastro_Erro_Validacao, GetString(Resource.String.ValorMinimoPacotesDoPlano, (Java.Lang.String)desc));
                    return false;
                }

                desc = planoDeInsumoDAO.findQtdMinimaPacotesDoPlano((long)idPlanoInsumo);
                if (desc != null && !desc.Equals(""))
                {
                    DCUtils.MostraMensagem(Resource.String.ov_str_Cadastro_Erro_Validacao, GetString(Resource.String.QuantiadeMinimaPacotesPlano, (Java.Lang.String)desc));
                    return false;
                }
            }
            return true;
        }

        bool validaArea()
        {
            // Runs only when the branch parameter is "1" and an area is typed. Other cases pass.
            String bValidar = DataUtils.GetParameterValue("VERIFICA_AREA_PLANODEINSUMOS", Contexto.Instance.IDFilial);
            if (!ovTXT_Area.Text.IsNullOrEmpty() && (bValidar != null && bValidar.Equals("1")))
            {
                // atualizaArea overwrites the area field with the available area, so the typed
                // value is saved first and written back afterwards.
                decimal area = ovTXT_Area.Text.ToDecimal() ?? decimal.Zero;
                atualizaArea();
                ovTXT_Area.Text = area.ToMetros();
                // Example: available 30 and typed 35 shows a message with 30 and empties the
                // field. The message names the property limit when a property is selected,
                // otherwise the plan limit.
                if (areaDisponivelPlano < (ovTXT_Area.Text.ToDecimal() ?? decimal.Zero))
                {
                    DCUtils.MostraMensagem(Resource.String.ov_str_Cadastro_Erro_Validacao, GetString((propriedade != null) ? Resource.String.AreaDispoveiForaPropriedade : Resource.String.AreaDispoveiForaNoPlano, areaDisponivelPlano.ToMetros()));
                    ovTXT_Area.Text = "";
                    return false;
                }
                if ((ovTXT_Area.Text.ToDecimal() ?? decimal.Zero) <= decimal.Zero)
                {
                    DCUtils.MostraMensagem(Resource.String.ov_str_Cadastro_Erro_Validacao, Resource.String.AreaDemandadaMenorIgualZero);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Production is productivity times area, e.g. 60 per area unit × 40 gives 2,400. It is
        /// cleared when either field is empty.
        /// </summary>
        void CalculaProducao()
        {
            if (!ovTXT_Area.Text.IsNullOrEmpty() && !ovTXT_ProdutividadePrevista.Text.IsNullOrEmpty())
            {
                decimal valorArea = ovTXT_Area.Text.ToDecimal().Value;
                decimal valorProdutividadePrevista = ovTXT_ProdutividadePrevista.Text.ToDecimal().Value;
                decimal producao = valorProdutividadePrevista * valorArea;
                ovTXT_Producao.Text = producao.ToKG(true);
            }
            else
            {
                ovTXT_Producao.Text = null;
            }
        }

        /// <summary>
        /// Returns true at the first value on the form that differs from the loaded plan. With no
        /// loaded plan it returns false.
        /// </summary>
        bool alterouRegistro()
        {
            decimal? valorTemp;
            if (planoDeInsumo != null)
            {
                valorTemp = ovTXT_Area.Text.ToDecimal();
                // Decimal equality ignores trailing zeros, so 40 and 40.00 count as equal.
                if (!valorTemp.Equals(planoDeInsumo.area))
                    return true;
                
                // Empty potential fields are not compared, so clearing a potential is not detected
                // here.
                if (!string.IsNullOrEmpty(ovTXT_PotencialCompra.Text))
                {
                    valorTemp = DCConfiguracoesMonetarias.ParseCurrency(ovTXT_PotencialCompra.Text, configMonetaria);
                    if (!valorTemp.Equals(planoDeInsumo.potencialDeCompra))
                        return true;
                }
                
                if (!string.IsNullOrEmpty(ovTXT_PotencialCompraDolar.Text))
                {
                    valorTemp = DCConfiguracoesMonetarias.ParseCurrency(ovTXT_PotencialCompraDolar.Text, DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Dolar)));
                    if (!valorTemp.Equals(planoDeInsumo.potencialCompraDolar))
                        return true;
                }

                if (safra != null && planoDeInsumo.idSafra != safra.idSafra)
                    return true;

                valorTemp = ovTXT_ProdutividadePrevista.Text.ToDecimal();
                if (!valorTemp.Equals(planoDeInsumo.produtividadePrevista))
                    return true;
                
                // Fidelized production counts as changed when only one side has a value; when both
                // have one, the values are compared.
                if ((ovTXT_ProducaoFidelizada.Text.Equals("") && planoDeInsumo.producaoFidelizada.HasValue) ||
                    (!ovTXT_ProducaoFidelizada.Text.Equals("") && !planoDeInsumo.producaoFidelizada.HasValue)) 
                        return true;
                if (!ovTXT_ProducaoFidelizada.Text.Equals("") && planoDeInsumo.producaoFidelizada.HasValue)
                {
                    valorTemp = ovTXT_ProducaoFidelizada.Text.ToDecimal();
                    if (!valorTemp.Equals(planoDeInsumo.producaoFidelizada.Value)) return true;
                }

                if (planoDeInsumo.idNivelTecnologico == null && nivelTecnologico.idNivelTecnologico != 0)
                    return true;
                // Compares the selected level's id with the stored one through boxed equality.
                if (planoDeInsumo.idNivelTecnologico != null && !(nivelTecnologico.idNivelTecnologico.Equals(planoDeInsumo.idNivelTecnologico)))
                    return true;

                // Partner type and property are compared only when a selection exists on the
                // screen.
                if (tipoParceiro != null)
                {
                    if (planoDeInsumo.idTipoParceiro == null && tipoParceiro.idTipoParceiro != 0)
                        return true;
                    if (planoDeInsumo.idTipoParceiro != null && !(tipoParceiro.idTipoParceiro.Equals(planoDeInsumo.idTipoParceiro)))
                        return true;
                }

                if (propriedade != null)
                {
                    if (planoDeInsumo.idVinculoImobiliario == null && propriedade.idVinculoImobiliario != 0)
                        return true;
                    if (planoDeInsumo.idVinculoImobiliario != null && !(propriedade.idVinculoImobiliario.Equals(planoDeInsumo.idVinculoImobiliario)))
                        return true;
                }

                // Volume is compared only when the volume text is non-empty.
                if (!string.IsNullOrEmpty(txt_Volume.Text))
                {
                    valorTemp = txt_Volume.Text.ToDecimal();
                    if (!valorTemp.Equals(planoDeInsumo.volumeTON))
                        return true;
                }

                // Compares the meta values now on planoDeInsumo with the snapshot taken at load.
                if (planoDeInsumoNaoAlterado != null)
                {
                    if (planoDeInsumo.metaCif != planoDeInsumoNaoAlterado.metaCif)
                        return true;
                    if (planoDeInsumo.metaFob != planoDeInsumoNaoAlterado.metaFob)
                        return true;
                    if (planoDeInsumo.metaTerceiro != planoDeInsumoNaoAlterado.metaTerceiro)
                        return true;
                }

                // Planting and harvest dates are compared as parsed nullable dates against the
                // stored vigency dates.
                if (!ovTXT_PrevisaoPlantio.Text.ParseDateTime().Equals(planoDeInsumo.DataInicioVigencia))
                    return true;
                if (!ovTXT_PrevisaoColheita.Text.ParseDateTime().Equals(planoDeInsumo.DataFimVigencia))
                    return true;
            }


            return false;
        }
        /// <summary>
        /// Validates in a fixed order and stops at the first failure, showing its message. New
        /// plans are inserted and existing ones updated only when alterouRegistro finds a change;
        /// success also stores property and season in MobileContext.
        /// </summary>
        bool salvar()
        {
            // Recomputes production, totals and volume first, so the checks and the stored values
            // see the current area.
            RecalcularAtribuirPotencialTotal();
            // Compared by date only: saving on the limit day passes, and any later day is refused.
            if (safra != null && safra.LimiteInclusaoPlanoSafra != null && ((DateTime)safra.LimiteInclusaoPlanoSafra).Date < Contexto.Instance.DataHoraAtual.Date)
            {
                DCUtils.MostraMensagem(Resource.String.ov_str_Cadastro_Erro_Validacao, Resource.String.ov_str_Cadastro_Erro_Validacao_PlanoSafra_Limite_Edicao);
                return false;
            }

            // A disabled potential must have been filled by the package unless real-currency
            // potentials are hidden.
            if(ovTXT_PotencialCompra.Enabled == false && ovTXT_PotencialCompra.Text.IsNullOrEmpty() && !ocultarPotenciaisEmReal)
            {
                DCUtils.MostraMensagem(Resource.String.ov_str_Cadastro_Erro_Validacao, Resource.String.ValidarPotencialCompraSafra);
                return false;
            }

            decimal areaInformada = 0;
            if (ovTXT_Area.Text.ToDecimal() != null)
            {
                areaInformada = (decimal)ovTXT_Area.Text.ToDecimal();
            }
            // Blank or unparsable area text counts as 0 and is refused with the same message as a
            // negative or zero area.
            if (areaInformada <= decimal.Zero)
            {
                DCUtils.MostraMensagem(Resource.String.ov_str_Cadastro_Erro_Validacao, Resource.String.AreaDemandadaMenorIgualZero);
                return false;
            }

            if (fv.Validate(FormElements) == false)
                return false;

            // Production is recomputed after form validation so the stored total matches the
            // validated area.
            CalculaProducao();

            string errorMessage = "";
            if (propriedadeObrigatoria && propriedade == null)
            {
                errorMessage = GetString(Resource.String.ov_str_Validacao_selecioneOCampo, (Java.Lang.String)GetText(Resource.String.Propriedade));
                DCUtils.MostraMensagem(Resource.String.ov_str_Cadastro_Erro_Validacao, errorMessage);
                return false;
            }

            if (nivelTecnologico == null || nivelTecnologico.idNivelTecnologico == 0)
            {
                errorMessage = GetString(Resource.String.ov_str_Validacao_selecioneOCampo, (Java.Lang.String)GetText(Resource.String.NivelTecnologico));
                DCUtils.MostraMensagem(Resource.String.ov_str_Cadastro_Erro_Validacao, errorMessage);
                return false;
            }

            // Compares the parsed value with zero, so a field showing a zero amount is refused
            // like an empty one.
            if (ovTXT_PotencialCompra.Text.IsNullOrEmpty() || DCConfiguracoesMonetarias.ParseCurrency(ovTXT_PotencialCompra.Text,configMonetaria) == decimal.Zero)
            {
                errorMessage = GetString(Resource.String.ov_str_Validacao_selecioneOCampo, (Java.Lang.String)ovLBL_PotencialCompra.Text);
                DCUtils.MostraMensagem(Resource.String.ov_str_Cadastro_Erro_Validacao, errorMessage);
                return false;
            }

            if (!ovTXT_PrevisaoPlantio.Text.IsNullOrEmpty() && !ovTXT_PrevisaoColheita.Text.IsNullOrEmpty())
            {
                // Both dates are needed for this check; one alone passes. Equal dates are allowed.
                if(Convert.ToDateTime(ovTXT_PrevisaoPlantio.Text) > Convert.ToDateTime(ovTXT_PrevisaoColheita.Text))
                {
                    DCUtils.MostraMensagem(Resource.String.ov_str_Cadastro_Erro_Validacao, "Previsão de Plantio não pode ser Maior que Previsão de Colheita");
                    return false;
                }
            }

            //validarindo o valor da área caso o parametro esteja habilitado
            if (!validaArea())
                return false;

            long? idNT = null;
            long? idTP = null;

            // A level or partner type with id 0 is stored as null.
            if (nivelTecnologico != null && nivelTecnologico.idNivelTecnologico != 0)
                idNT = nivelTecnologico.idNivelTecnologico;

            if (tipoParceiro != null && tipoParceiro.idTipoParceiro != 0)
                idTP = tipoParceiro.idTipoParceiro;

            if (idPlanoInsumo == null || idPlanoInsumo == 0)
            {
                try
                {
                    CalculaPotencialTotal();
                    CalculaPotencialTotalDolar();
                    // Area unit priority: configuration AREA, then parameter AREA, then the
                    // context's default unit of area.
                    var unidadeMedidaAreaConfig = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.AREA)?.valor;
                    long unidadeMedidaArea;
                    if (string.IsNullOrEmpty(unidadeMedidaAreaConfig))
                    {
                        var unidadeMedidaAreaParam = DCParametro.getParameterValue("AREA");
                        if (string.IsNullOrEmpty(unidadeMedidaAreaParam))
                        {
                            unidadeMedidaArea = MobileContext.Instance.getUnidadeDeMedidaArea().idUnidadeDeMedida;
                        }
                        else
                        {
                            unidadeMedidaArea = Convert.ToInt64(unidadeMedidaAreaParam);
                        }
                    }
                    else
                    {
                        unidadeMedidaArea = Convert.ToInt64(unidadeMedidaAreaConfig);
                    }

                    // Reuses an object left by an earlier attempt in this session, so a second
                    // save after a failed insert keeps its values.
                    planoDeInsumo = planoDeInsumo ?? new PlanoDeInsumo();
                    planoDeInsumo.idSafra = safra.idSafra;
                    planoDeInsumo.safra_descricao = ovTXT_Safra.Text;
                    planoDeInsumo.area = ovTXT_Area.Text.ToDecimal().Value;
                    planoDeInsumo.volumeTON = txt_Volume.Text.ToDecimal() ?? decimal.Zero;
                    planoDeInsumo.idUnidadeMedidaArea = unidadeMedidaArea;
                    if (!string.IsNullOrEmpty(ovTXT_PotencialCompra.Text))
                        planoDeInsumo.potencialDeCompra = DCConfiguracoesMonetarias.ParseCurrency(ovTXT_PotencialCompra.Text, configMonetaria);
                    else
                        planoDeInsumo.potencialDeCompra = null;
                    if (!string.IsNullOrEmpty(ovTXT_PotencialTotal.Text))
                        planoDeInsumo.potencialDeCompraTotal = DCConfiguracoesMonetarias.ParseCurrency(ovTXT_PotencialTotal.Text, configMonetaria);
                    else
                        planoDeInsumo.potencialDeCompraTotal = null;
                    if (!string.IsNullOrEmpty(ovTXT_PotencialTotalDolar.Text))
                        planoDeInsumo.PotencialdeCompraTotalDolar = DCConfiguracoesMonetarias.ParseCurrency(ovTXT_PotencialTotalDolar.Text, DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Dolar)));
                    else
                        planoDeInsumo.PotencialdeCompraTotalDolar = null;
                    // Parsed without an emptiness check, unlike the real-currency potential.
                    planoDeInsumo.potencialCompraDolar = DCConfiguracoesMonetarias.ParseCurrency(ovTXT_PotencialCompraDolar.Text, DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Dolar)));
                    planoDeInsumo.idAtendimento = RegraAtendimento.atendimento.idAtendimento;
                    planoDeInsumo.idParceiro = idParceiro;
                    planoDeInsumo.idNivelTecnologico = idNT;
                    planoDeInsumo.nivelTec_descricao = nivelTecnologico?.descricao;
                    planoDeInsumo.idTipoParceiro = idTP;
                    planoDeInsumo.TipoParceiro_descricao = tipoParceiro?.descricao;
                    planoDeInsumo.produtividadePrevista = (!ovTXT_ProdutividadePrevista.Text.IsNullOrEmpty()) ? ovTXT_ProdutividadePrevista.Text.ToDecimal() : null;
                    planoDeInsumo.produtividadePrevistaTotal = (!ovTXT_Producao.Text.IsNullOrEmpty()) ? ovTXT_Producao.Text.ToDecimal() : null;
                    planoDeInsumo.producaoFidelizada = (!ovTXT_ProducaoFidelizada.Text.IsNullOrEmpty()) ? ovTXT_ProducaoFidelizada.Text.ToDecimal() : null;
                    // A new plan starts with CIF freight at 0 and all service fields cleared.
                    planoDeInsumo.freteCif = 0;
                    planoDeInsumo.taxaServico = null;
                    planoDeInsumo.quantidadeServico = null;
                    planoDeInsumo.observacaoServico = null;
                    planoDeInsumo.prestacaoServico = false;
                    planoDeInsumo.idVinculoImobiliario = (propriedade != null && propriedade.idVinculoImobiliario != 0) ? (long?)propriedade.idVinculoImobiliario : null;
                    planoDeInsumo.propriedade_descricao = ovTXT_Propriedade.Text;
                    planoDeInsumo.IDFilial = Contexto.Instance.IDFilial;
                    planoDeInsumo.IDLocal = RegraAtendimento.atendimento.idLocal;
                    planoDeInsumo.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                    // Cadastro date comes from the device clock, while the attendance dates
                    // elsewhere come from Contexto.Instance.DataHoraAtual.
                    planoDeInsumo.DataCadastro = DateTime.Now;
                    if (!string.IsNullOrEmpty(ovTXT_PrevisaoPlantio.Text))
                        planoDeInsumo.DataInicioVigencia = Convert.ToDateTime(ovTXT_PrevisaoPlantio.Text);
                    if (!string.IsNullOrEmpty(ovTXT_PrevisaoColheita.Text))
                        planoDeInsumo.DataFimVigencia = Convert.ToDateTime(ovTXT_PrevisaoColheita.Text);

                    // User id and name are set only when the entity reports itself as new.
                    if(planoDeInsumo.novo)
                    {
                        planoDeInsumo.IDUsuario = Contexto.Instance.IDUsuario;
                        planoDeInsumo.Usuario = MobileContext.Instance.getUsuarioNome();
                    }

                    // The attendance id on the plan was already copied from
                    // RegraAtendimento.atendimento above; the inserted attendance's id goes only
                    // to ConsultaPlanoSafraActivity.IDAtendimento.
                    if (RedirectParceiro)
                    {
                        GerarAtendimento();
                    }
                    // Returns a success flag and a message; the message is shown in both cases.
                    var retorno = RegraPlanoSafra.SalvarOuAtualizar(planoDeInsumo);
                    DCUtils.MostraMensagem(string.Empty, retorno.Item2);
                    if (!retorno.Item1)
                        return false;

                    // An id of 0 after saving leaves idPlanoInsumo null, and the check after the
                    // catch then fails the save.
                    idPlanoInsumo = planoDeInsumo.idPlanoDeInsumo == 0 ? null : (long?)planoDeInsumo.idPlanoDeInsumo;
                    planoDeInsumo.Codigo = ovTXT_Codigo.Text;
                }
                catch (Exception ex)
                {
                    // Exceptions are reported and shown. If they happen before the id is assigned,
                    // idPlanoInsumo stays null and salvar returns false.
                    ex.EnviaInsights();
                    DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message);
                }
                if (idPlanoInsumo == null)
                    return false;

                // After the first successful insert the season can no longer be changed.
                ovTXT_Safra.Enabled = false;
            }
            else
            {
                // An unchanged existing plan is not written but still counts as a successful save.
                if (alterouRegistro())
                {
                    // The displayed total, with its dots removed, is offered to the lock-aware
                    // overload, which keeps it only under the season lock.
                    if(!ovTXT_PotencialTotal.Text.IsNullOrEmpty())
                        CalculaPotencialTotal((decimal)ovTXT_PotencialTotal.Text.Replace(".", "").ToDecimal());
                    else
                        CalculaPotencialTotal();
                    CalculaPotencialTotalDolar();
                    var unidadeMedidaAreaConfig = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.AREA)?.valor;
                    long unidadeMedidaArea;
                    if (string.IsNullOrEmpty(unidadeMedidaAreaConfig))
                    {
                        var unidadeMedidaAreaParam = DCParametro.getParameterValue("AREA");
                        if (string.IsNullOrEmpty(unidadeMedidaAreaParam))
                        {
                            unidadeMedidaArea = MobileContext.Instance.getUnidadeDeMedidaArea().idUnidadeDeMedida;
                        }
                        else
                        {
                            unidadeMedidaArea = Convert.ToInt64(unidadeMedidaAreaParam);
                        }
                    }
                    else
                    {
                        unidadeMedidaArea = Convert.ToInt64(unidadeMedidaAreaConfig);
                    }

                    // Update branch: the same fields as an insert are written onto the loaded
                    // entity, keeping its existing service data.
                    planoDeInsumo.area = ovTXT_Area.Text.ToDecimal().Value;
                    planoDeInsumo.volumeTON = txt_Volume.Text.ToDecimal() ?? decimal.Zero;
                    planoDeInsumo.idUnidadeMedidaArea = unidadeMedidaArea;
                    if (!string.IsNullOrEmpty(ovTXT_PotencialCompra.Text))
                        planoDeInsumo.potencialDeCompra = DCConfiguracoesMonetarias.ParseCurrency(ovTXT_PotencialCompra.Text, configMonetaria);
                    else
                        planoDeInsumo.potencialDeCompra = null;
                    planoDeInsumo.idPlanoDeInsumo = (long)idPlanoInsumo;
                    planoDeInsumo.idSafra = safra.idSafra;
                    planoDeInsumo.safra_descricao = ovTXT_Safra.Text;
                    planoDeInsumo.potencialCompraDolar = DCConfiguracoesMonetarias.ParseCurrency(ovTXT_PotencialCompraDolar.Text, DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Dolar)));
                    planoDeInsumo.idNivelTecnologico = idNT;
                    planoDeInsumo.nivelTec_descricao = nivelTecnologico?.descricao;
                    planoDeInsumo.idTipoParceiro = idTP;
                    planoDeInsumo.TipoParceiro_descricao = tipoParceiro?.descricao;
                    planoDeInsumo.produtividadePrevista = (!ovTXT_ProdutividadePrevista.Text.IsNullOrEmpty()) ? ovTXT_ProdutividadePrevista.Text.ToDecimal() : null;
                    planoDeInsumo.produtividadePrevistaTotal = (!ovTXT_Producao.Text.IsNullOrEmpty()) ? ovTXT_Producao.Text.ToDecimal() : null;
                    planoDeInsumo.producaoFidelizada = (!ovTXT_ProducaoFidelizada.Text.IsNullOrEmpty()) ? ovTXT_ProducaoFidelizada.Text.ToDecimal() : null;
                    // Any non-null freight value, including 0, is stored as 1; null becomes 0.
                    planoDeInsumo.freteCif = (decimal)(planoDeInsumo.freteCif != null ? 1 : 0);
                    planoDeInsumo.taxaServico = planoDeInsumo.taxaServico;
                    planoDeInsumo.quantidadeServico = planoDeInsumo.quantidadeServico;
                    planoDeInsumo.observacaoServico = planoDeInsumo.observacaoServico;
                    planoDeInsumo.prestacaoServico = planoDeInsumo.prestacaoServico;
                    planoDeInsumo.IDFilial = Contexto.Instance.IDFilial;
                    planoDeInsumo.IDLocal = RegraAtendimento.atendimento.idLocal;
                    planoDeInsumo.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                    planoDeInsumo.idVinculoImobiliario = (propriedade != null && propriedade.idVinculoImobiliario != 0) ? (long?)propriedade.idVinculoImobiliario : null;
                    planoDeInsumo.propriedade_descricao = ovTXT_Propriedade.Text;
                    // The potential total and both vigency dates are rewritten here, and a cleared
                    // date field sets the stored date to null.
                    if (!string.IsNullOrEmpty(ovTXT_PotencialTotal.Text))
                        planoDeInsumo.potencialDeCompraTotal = DCConfiguracoesMonetarias.ParseCurrency(ovTXT_PotencialTotal.Text, configMonetaria);
                    else
                        planoDeInsumo.potencialDeCompraTotal = null;
                    if (!string.IsNullOrEmpty(ovTXT_PrevisaoPlantio.Text))
                        planoDeInsumo.DataInicioVigencia = Convert.ToDateTime(ovTXT_PrevisaoPlantio.Text);
                    else
                        planoDeInsumo.DataInicioVigencia = null;
                    if (!string.IsNullOrEmpty(ovTXT_PrevisaoColheita.Text))
                        planoDeInsumo.DataFimVigencia = Convert.ToDateTime(ovTXT_PrevisaoColheita.Text);
                    else
                        planoDeInsumo.DataFimVigencia = null;
                    if(planoDeInsumo.novo)
                    {
                        planoDeInsumo.IDUsuario = Contexto.Instance.IDUsuario;
                        planoDeInsumo.Usuario = MobileContext.Instance.getUsuarioNome();
                    }
                    var retorno = RegraPlanoSafra.SalvarOuAtualizar(planoDeInsumo);
                    DCUtils.MostraMensagem(string.Empty, retorno.Item2);
                    if (!retorno.Item1)
                        return false;
                }
            }

            // Enables the package checks and stores property and season in MobileContext, where
            // the next new plan reads its default season.
            flagVerificaInsumos = true;
            if (propriedade != null)
                MobileContext.Instance.setRowPropriedade(propriedade);
            // Stores the list entry matching the season id, not the object being edited.
            if (safra.idSafra != 0)
                MobileContext.Instance.setRowSafra(listSafra.Where(s => s.idSafra == safra.idSafra).FirstOrDefault());

            return true;
        }

        /// <summary>
        /// Builds and inserts a new attendance for this partner and puts its id in
        /// ConsultaPlanoSafraActivity.IDAtendimento. It always returns true.
        /// </summary>
        public bool GerarAtendimento()
        {
            Atendimento atendimento = new Atendimento();
            atendimento.idParceiro = idParceiro;

            //Tipo de atendimento padrão
            atendimento.idTipoAtendimento = null;
            var valorTipoAtendimentoPadrao = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.ATENDIMENTO_TIPODEATENDIMENTOPADRAO)?.valor;
            if (valorTipoAtendimentoPadrao == null)
            {
                valorTipoAtendimentoPadrao = null;
            }

            // A blank or missing default type leaves idTipoAtendimento null; otherwise the
            // configured text must convert to a number.
            if (!string.IsNullOrWhiteSpace(valorTipoAtendimentoPadrao))
            {
                atendimento.idTipoAtendimento = Convert.ToInt64(valorTipoAtendimentoPadrao);
            }

            //Local atendimento padrão
            List<Local> locaisPadrao = LocalRepository.Instance.findLocaisPorParceiroAtendimento(idParceiro, true, false, false);
            // Takes the first local from the partner's default locals; with none, both local id
            // and address stay null.
            atendimento.idLocal = locaisPadrao.FirstOrDefault()?.idLocal;
            atendimento.endereco = locaisPadrao.FirstOrDefault()?.endereco;

            //Atualizando data inicio e fim do atendimento com a data atual
            atendimento.dataInicio = Contexto.Instance.DataHoraAtual.Date;
            // TimeSpan format hh is the 24-hour component, so 14:05 is stored as "14:05".
            atendimento.horaInicio = Contexto.Instance.DataHoraAtual.TimeOfDay.ToString(@"hh\:mm");
            atendimento.dataFim = Contexto.Instance.DataHoraAtual;
            atendimento.horaFim = Contexto.Instance.DataHoraAtual.TimeOfDay.ToString(@"hh\:mm");

            ConsultaPlanoSafraActivity.IDAtendimento = Convert.ToInt64(AtendimentoRepository.Instance.insertAtendimento(atendimento));
            return true;
        }

        //Auxiliar
        void ovTXT_Safra_Click(object sender, EventArgs e)
        {
            // The picker list is reloaded each time, filtered by the attendance start date.
            listSafra = safraDAO.findSafrasDoGrupo(MobileContext.Instance.getIdGrupoEmpresarial(), RegraAtendimento.atendimento.dataInicio, true, true);
            abreSeletorPopup<DBNull>(Resource.String.ov_str_plano_insumos_safra, listSafra, (View)sender, delegate (object s1, Android.Widget.AdapterView.ItemClickEventArgs e1)
            {
                safra = ObjectTypeHelper.Cast<Safra>(e1.Parent.GetItemAtPosition(e1.Position));
                ovTXT_Safra.Text = safra.descricao;
                // Emptying the level text fires the level TextChanged handler, which refreshes
                // package and totals with the old level. After the level is cleared,
                // AtualizaValoresSafra refreshes them again.
                ovTXT_NivelTecnologico.Text = ""; //Limpa o nivel tecnológico ao mudar de safra
                //Atualiza Label da área
                if (!string.IsNullOrEmpty(safra.NomenclaturaAreaPlanoSafra))
                    ovLBL_Area.Text = safra.NomenclaturaAreaPlanoSafra + " (" + MobileContext.Instance.getUnidadeDeMedidaArea().sigla + ")";
                else
                    ovLBL_Area.Text = GetString(Resource.String.Area) + " (" + MobileContext.Instance.getUnidadeDeMedidaArea().sigla + ")";

                nivelTecnologico = null;                
                // With exactly one level available it is selected automatically before package and
                // area are refreshed.
                verificaNivelTecnologicoUnico();
                AtualizaValoresSafra();
                AtualizaTitulosUnidadeMedida();
                CalculaVolumeTON();
            }, delegate { return DBNull.Value;}, null, null, null, true);
        }

        /// <summary>
        /// Asks first for the season's restricted levels when configured. An empty result falls
        /// back to all group levels, loaded off the UI thread.
        /// </summary>
        async void ovTXT_NivelTecnologico_Click(object sender, EventArgs e)
        {
            if (safra != null)
            {
                if (ConfiguracaoRepository.Instance.GetConfiguracaoBool(DCConfiguracao.PLANOSAFRA_RESTRINGIRSAFRAENIVELTECNOLOGICO))
                {
                    if (safra != null)
                    {
                        listNivelTecnologico = await DroidUtils.ExecuteTask<List<NivelTecnologico>>(() => safraDAO.GetNivelTecnologicoParamSafra(safra.idSafra));
                    }
                }

                if (listNivelTecnologico == null || listNivelTecnologico.Count() == 0)
                    listNivelTecnologico = await DroidUtils.ExecuteTask<List<NivelTecnologico>>(() => safraDAO.findNivelTecnologicoDoGrupo());

                abreSeletorPopup<DBNull>(Resource.String.NivelTecnologico, listNivelTecnologico, (View)sender, delegate (object s1, Android.Widget.AdapterView.ItemClickEventArgs e1)
                {
                    Java.Lang.Object item = e1.Parent.GetItemAtPosition(e1.Position);
                    nivelTecnologico = ObjectTypeHelper.Cast<NivelTecnologico>(item);
                    ovTXT_NivelTecnologico.Text = nivelTecnologico.descricao;
                    CalculaVolumeTON();

                }, delegate { return DBNull.Value; }, null, null, null, true);
            } else
            {
                // Without a season, the user is asked to pick one before a level.
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.ov_str_Validacao_selecioneOCampo, (Java.Lang.String)(safra == null ? GetText(Resource.String.ov_str_plano_insumos_safra) : GetText(Resource.String.Propriedade))));
            }
        }

        
        /// <summary>
        /// Takes the volume index from the first package of the selected season and level. With no
        /// package the previous index is kept, and without a level or season it becomes 0.
        /// </summary>
        void CalculaVolumeTON()
        {
            if (!calculaVolumePlanoSafra)
            {
                return;
            }
            if (nivelTecnologico == null || safra == null)
            {
                indiceVolumeTON = decimal.Zero;
            }
            else
            {
                var pacotes = SafraRepository.Instance.findPacoteDoNivelTec(safra.idSafra, nivelTecnologico.idNivelTecnologico);
                if (pacotes != null && pacotes.Count > 0)
                {
                    indiceVolumeTON = pacotes?[0].volumeTON ?? decimal.Zero;
                }
            }
            // Volume is area times index to two decimals, e.g. 25 × 4 gives 100.00.
            txt_Volume.Text = (((ovTXT_Area.Text.ToDecimal() ?? decimal.Zero) * (indiceVolumeTON ?? decimal.Zero)).ToNumero(2));
        }

        /// <summary>
        /// Fires on every change of the level text, including programmatic clears. Package, totals
        /// and production therefore follow any level change.
        /// </summary>
        void ovTXT_NivelTecnologico_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            AtualizaPacote();
            
            if (!ovTXT_PotencialTotal.Text.IsNullOrEmpty())
                CalculaPotencialTotal(DCConfiguracoesMonetarias.ParseCurrency(ovTXT_PotencialTotal.Text, configMonetaria));
            else
                CalculaPotencialTotal();

            CalculaPotencialTotalDolar();
            CalculaProducao();
        }

        void ovTXT_Propriedade_Click(object sender, EventArgs e)
        {
            PopulaListPropriedade();
            // The picker's extra button clears the selected property variable.
            abreSeletorPopup<DBNull>(Resource.String.Propriedade, listPropriedade, (View)sender, delegate (object s1, Android.Widget.AdapterView.ItemClickEventArgs e1)
            {
                Java.Lang.Object item = e1.Parent.GetItemAtPosition(e1.Position);
                propriedade = ObjectTypeHelper.Cast<VinculoImobiliario>(item);
                ovTXT_Propriedade.Text = propriedade.propriedade_descricao;
            }, delegate { return DBNull.Value; }, null, delegate (object s1, Android.Content.DialogClickEventArgs e1)
            {
                propriedade = null;
            }, null, true);
        }

        void PopulaListPropriedade()
        {
            // The value −1 is sent unless local validation is configured and the attendance has a
            // local, which then narrows the properties.
            long? IDLocal = (long)-1;
            if (ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES)
            {
                if (RegraAtendimento.atendimento.idLocal != null)
                    IDLocal = RegraAtendimento.atendimento.idLocal;
            }
            listPropriedade = vinculoImobiliarioDAO.FindPropriedadesParceiroPlanoSafra(idParceiro, true, true, IDLocal);
        }

        /// <summary>
        /// With a season set, package values and the available area are refilled; without one, area
        /// and productivity are emptied.
        /// </summary>
        void AtualizaValoresSafra()
        {
            AtualizaPacote();

            if (safra != null)
            {
                atualizaArea();
            }
            else
            {
                ovTXT_Area.Text = "";
                ovTXT_ProdutividadePrevista.Text = "";
            }
        }
        /// <summary>
        /// Computes available area and writes it into the area field. Example: producer 100 with 70
        /// used in the season gives 30; with no property the field shows 30.
        /// </summary>
        void atualizaArea()
        {
            if (safra == null)
                return;

            // A selected property's partner replaces idParceiro for this and all later lookups, if
            // the property has one.
            if (propriedade != null) // evitar bug no botao calcular area
                idParceiro = propriedade.idParceiro ?? idParceiro;

            areaCultivavelProdutor = propriedadeDAO.findAreaCultivavelDoProdutor(idParceiro);
            decimal areaDemandadaPropriedade = (propriedade != null) ? propriedadeDAO.findAreaCultivavelDoProdutor(idParceiro, propriedade.idPropriedade) : 0;
            // The current plan's id, or −1 for a new plan, is passed to the usage queries.
            decimal areaDaAtividade = safraDAO.findAreaCultivavelUtilizada(idParceiro, safra.descricao, -1, (planoDeInsumo?.idPlanoDeInsumo ?? -1));
            decimal areaOutraSafra = (propriedade != null) ? safraDAO.findAreaCultivavelUtilizada(idParceiro, safra.descricao, propriedade.idVinculoImobiliario, (planoDeInsumo?.idPlanoDeInsumo ?? -1)) : 0;

            decimal areaRestanteFazenda = areaCultivavelProdutor - areaDaAtividade;
            if (areaRestanteFazenda < 0)
                areaRestanteFazenda = 0;

            areaDisponivelPlano = areaRestanteFazenda ;

            if (propriedade == null)
            {
                ovTXT_Area.Text = areaRestanteFazenda.ToMetros();
                return;
            }
            // Example continued: a property of 50 with 10 already used leaves 40. That exceeds the
            // farm's 30, so 30 is shown and stays the limit.
            decimal areaRestanteSafra = areaDemandadaPropriedade - areaOutraSafra;

            if (areaRestanteSafra < 0)
                areaRestanteSafra = 0;

            if (areaRestanteSafra > areaRestanteFazenda)
            {
                ovTXT_Area.Text = areaRestanteFazenda.ToMetros();
                return;
            }

            // When the property remainder is the smaller one, e.g. 20, it becomes both the shown
            // area and the validation limit.
            areaDisponivelPlano = areaRestanteSafra;
            ovTXT_Area.Text = areaRestanteSafra.ToMetros();
        }

        /// <summary>
        /// Returns the area still available for a season. Example: producer 100 with 60 used leaves
        /// 40. Without a property the result is 40 minus the season usage, e.g. 30. With a property
        /// of 50 and 15 used, 35 is capped by 40 and stays 35.
        /// </summary>
        public decimal GetAreaDisponivel(long IDParceiro, long IDSafra, long IDPlanoDeInsumo, long? IDPropriedade)
        {
            decimal areaDaAtividade = safraDAO.GetAreaCultivavelUtilizada(IDParceiro, IDSafra, IDPropriedade ?? -1);
            areaCultivavelProdutor = safraDAO.GetAreaCultivavelPorParceiro(IDParceiro);

            decimal totalAreaPropriedade = !IDPropriedade.HasValue ? decimal.Zero : Convert.ToDecimal(safraDAO.GetAreasVinculadas(IDPropriedade.Value, IDParceiro).areaCultivavel);
            decimal areaTotalJaUtilizada = safraDAO.GetAreaTotalUtilizada(IDParceiro, IDSafra);
            areaDisponivelPlano = areaCultivavelProdutor - areaTotalJaUtilizada;

            decimal? areaDisponivel = null;

            areaDisponivel = (!IDPropriedade.HasValue ? areaDisponivelPlano : totalAreaPropriedade) - areaDaAtividade;

            // Negative results are clamped to zero before and after the cap, and the final value
            // is also stored in areaDisponivelPlano.
            if (areaDisponivel < 0)
                areaDisponivel = 0;

            if (IDPropriedade.HasValue)//propriedade
                areaDisponivel = (areaDisponivelPlano > areaDisponivel) ? areaDisponivel : areaDisponivelPlano;

            if (areaDisponivel < 0)
                areaDisponivel = 0;

            areaDisponivelPlano = (decimal)areaDisponivel;
            return (decimal)areaDisponivel;
        }

        /// <summary>
        /// Recomputes the available area when the property text changes, once loading is over.
        /// </summary>
        void ovTXT_Propriedade_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            if (loaded)
            {
                atualizaArea();
            }
        }

        void ovTXT_ProdutividadePrevista_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (!e.HasFocus)
            {
                CalculaProducao();
            }
        }

        /// <summary>
        /// Total is unit potential times area, e.g. 150 × 40 formatted as currency. The field is
        /// left as it was when an input is missing or real values are hidden.
        /// </summary>
        private void CalculaPotencialTotal()
        {
            if (!ovTXT_PotencialCompra.Text.IsNullOrEmpty() && !ovTXT_Area.Text.IsNullOrEmpty() && !ocultarPotenciaisEmReal)
            {
                decimal potencialTotal = DCConfiguracoesMonetarias.ParseCurrency(ovTXT_PotencialCompra.Text, configMonetaria) * (ovTXT_Area.Text.ToDecimal() ?? 0);
                ovTXT_PotencialTotal.Text = string.Format(configMonetaria, "{0:C}", potencialTotal);
            }
        }

        public void CalculaPotencialTotal(decimal PotencialTotal)
        {
            // Reads the current season's configuration, so safra must be set.
            decimal parametro = safraDAO.GetConfiguracaoPlanoSafraPorSafra(safra.idSafra).TravarValorPlanoInsumo;
            // A lock of 1 shows the supplied total as is; any other value recomputes it from the
            // unit potential.
            if (parametro == 1 && !ocultarPotenciaisEmReal)
                ovTXT_PotencialTotal.Text = string.Format(configMonetaria, "{0:C}", PotencialTotal);
            else
                CalculaPotencialTotal();
        }

        /// <summary>
        /// The dollar total is the dollar potential times area, using the dollar formatter for both
        /// parsing and display.
        /// </summary>
        private void CalculaPotencialTotalDolar()
        {
            if (!ovTXT_PotencialCompraDolar.Text.IsNullOrEmpty() && !ovTXT_Area.Text.IsNullOrEmpty())
            {
                decimal potencialTotalDolar = DCConfiguracoesMonetarias.ParseCurrency(ovTXT_PotencialCompraDolar.Text, DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Dolar))) * (ovTXT_Area.Text.ToDecimal() ?? 0);
                ovTXT_PotencialTotalDolar.Text = string.Format(DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Dolar)), "{0:C}", potencialTotalDolar);
            }
        }

        /// <summary>
        /// Consult mode disables every field in the form, and without retroactive permission
        /// nothing else is changed. For a stored plan, its planned items are loaded on first use.
        /// </summary>
        void ValidaBloqueioEdicaoCampos()
        {
            if ("consultar".Equals(acao))
            {
                el.SetEnableAll(ovParent, false);
                return;
            }
            if (!permiteEditarAtendimentoRetroativo)
                return;

            if (planoDeInsumo != null)
            {
                if (planoDeInsumo.listInsumoPlanejado == null)
                    planoDeInsumo.listInsumoPlanejado = planoDeInsumoDAO.findInsumoPlanejadoDoPlano((long)idPlanoInsumo);
                    
                // When live planned items exist, the property is locked and focus moves to the
                // form container.
                if (planoDeInsumo.listInsumoPlanejado.Where(x => !x.excluido).ToList().Count() > 0)
                {
                    ovTXT_Propriedade.Enabled = false;
                    ovParent.RequestFocus();

                    var itemPlanejadoList = planoDeInsumo.listInsumoPlanejado.Where(x => !x.excluido).ToList() as List<InsumoPlanejado>;
                    if (itemPlanejadoList != null)
                    {
                        foreach (var item in itemPlanejadoList)
                        {
                            // An item whose area is at least the typed area is reduced to it, with
                            // dose-based quantities recomputed. Example: item area 50 with field
                            // 40 becomes 40, while an item of 30 is left alone.
                            if (!(ovTXT_Area.Text.ToDecimal() > item.area))
                            {
                                // A product without a fraction value uses 1, so quantities round
                                // to whole units.
                                decimal produtoQtdFracao = ProdutoRepository.Instance.GetPorID(item.idProduto).quantidadeFracao ?? 1;
                                item.area = (decimal)ovTXT_Area.Text.ToDecimal();
                                if (item.qtdApresentacao != null && item.qtdApresentacao != 0)
                                    item.quantidadeRecomendada = Recalcula.GetQuantidadeRecomendada(item.dose, item.area, (decimal)item.qtdApresentacao, produtoQtdFracao);
                                item.numeroUnidades = Recalcula.GetNumeroUnidades(item.quantidadeRecomendada, item.estoquenapropriedade, item.estoquearetirar, produtoQtdFracao);
                            }
                        }
                    }                    
                }
                else
                {
                    ovTXT_Propriedade.Enabled = true;
                }

                // In edit mode the season is locked, and area, productivity, potential and level
                // are editable only where the season configuration sets the matching flag to 1.
                if (editando)
                {
                    if (planoDeInsumo.idSafra != null)
                    {
                        ovTXT_Safra.Enabled = false;
                        var parametros = safraDAO.GetConfiguracaoPlanoSafraPorSafra((long)planoDeInsumo.idSafra);
                        ovTXT_Area.Enabled = parametros.EditarArea == 1;
                        ovTXT_ProdutividadePrevista.Enabled = parametros.EditarProdutividadePrevista == 1;
                        ovTXT_PotencialCompra.Enabled = parametros.EditarPotencialCompra == 1;
                        ovTXT_NivelTecnologico.Enabled = parametros.EditarNivelTecnologico == 1;
                        ovTXT_Propriedade.Enabled = false; //desabilita campo
                    }
                }
            }
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Android.App.Result resultCode, Android.Content.Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Form elements are collected again because the screen may have changed while another
            // activity was in front.
            FormElements = el.ItensMenu(ovParent, incluirEditText: false, incluirCheckBox: false, incluirRadioButton: false);
            // Only the newer order screen's result restores the attendance and drops the cached
            // planned items. ValidaBloqueioEdicaoCampos then reloads them from the repository.
            if (requestCode == 2 && instanciaAtendimento != null)
            {
                RegraAtendimento.atendimento = instanciaAtendimento;
                planoDeInsumo.listInsumoPlanejado = null;
            }

            ValidaBloqueioEdicaoCampos();
        }

        /// <summary>
        /// Applies the same list rules as the level picker, and selects the level and recomputes
        /// volume when exactly one level remains.
        /// </summary>
        private void verificaNivelTecnologicoUnico()
        {
            if (ConfiguracaoRepository.Instance.GetConfiguracaoBool(DCConfiguracao.PLANOSAFRA_RESTRINGIRSAFRAENIVELTECNOLOGICO))
                listNivelTecnologico = safraDAO.GetNivelTecnologicoParamSafra(safra.idSafra);     
            
            if (listNivelTecnologico == null || listNivelTecnologico.Count() == 0)
                listNivelTecnologico = safraDAO.findNivelTecnologicoDoGrupo();
            if (listNivelTecnologico.Count == 1)
            {
                nivelTecnologico = listNivelTecnologico.FirstOrDefault();
                ovTXT_NivelTecnologico.Text = nivelTecnologico.descricao;
                CalculaVolumeTON();
            }
        }

        /// <summary>
        /// True only for configuration value "2"; any exception in the lookup yields false.
        /// </summary>
        private bool VerificarExibiOriginacao()
        {
            try
            {
                var ExibirModal = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.PLANOSAFRA_FORMATODEORIGINACAO).valor;
                if (ExibirModal.Equals("2"))
                    return true;
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }

        //InserirInsumoActivity - fazendo calculo de recomendado/ numero de unidades
        public class Recalcula
        {
            /// <summary>
            /// Rounds dose times area over presentation up, then up to the fraction's next
            /// multiple. Example: dose 2, area 40, presentation 5 gives 16; fraction 3 leaves
            /// remainder 1, so the result is 18.
            /// </summary>
            public static decimal GetQuantidadeRecomendada(decimal Dose, decimal Area, decimal QuantidadeApresentacao, decimal QuantidadeFracao)
            {
                decimal recomendado = Math.Ceiling((Dose * Area) / QuantidadeApresentacao);
                if (QuantidadeFracao > 0 && !IsMultiplo(recomendado, QuantidadeFracao))
                    recomendado = GetProximoMultiplo(recomendado, QuantidadeFracao);
                return recomendado;
            }

            /// <summary>
            /// Subtracts both stocks and rounds to the fraction. Example: 18 − 4 − 2 gives 12; with
            /// fraction 5, remainder 2 makes 15.
            /// </summary>
            public static decimal GetNumeroUnidades(decimal QuantidadeRecomendada, decimal EstoqueNaPropriedade, decimal EstoqueARetirar, decimal QuantidadeFracao)
            {
                decimal numero = QuantidadeRecomendada - EstoqueNaPropriedade - EstoqueARetirar;
                if (QuantidadeFracao > 0 && !IsMultiplo(numero, QuantidadeFracao))
                    numero = GetProximoMultiplo(numero, QuantidadeFracao);
                return numero;
            }

            /// <summary>
            /// Callers check that the fraction is positive before calling, so the remainder never
            /// uses a zero divisor.
            /// </summary>
            private static bool IsMultiplo(decimal Quantidade, decimal QuantidadeFracao)
            {
                return Quantidade % QuantidadeFracao == 0;
            }

            /// <summary>
            /// C# remainder keeps the sign of the dividend, so a negative quantity moves toward
            /// zero. Example: −7 with fraction 5 has remainder −2 and returns −5.
            /// </summary>
            private static decimal GetProximoMultiplo(decimal Quantidade, decimal QuantidadeFracao)
            {
                decimal resto = Quantidade % QuantidadeFracao;
                return resto < 0 ? Quantidade - resto : Quantidade + (QuantidadeFracao - resto);
            }
        }
    }
}
