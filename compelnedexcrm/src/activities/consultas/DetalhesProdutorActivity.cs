/*
 * Shows a summary screen for one parceiro, whose id comes from the "idParceiro" intent extra. The
 * screen covers its properties, safra plans, cultivation plans, delivered production, purchased
 * inputs, purchase groups and an editable observation. OnCreate makes sure the static
 * RegraAtendimento.atendimento exists, wires the list views and then runs PreencheDetalhes on the
 * UI thread to query the repositories and fill every section. The safra and cultivation plan lists
 * are cached on that shared atendimento and only queried when null. Tapping a count opens a
 * consultation screen, and any result from it reruns PreencheDetalhes. The observation is written
 * back only when leaving through the back button.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.propriedade;
using com.pelnedex.crm.activities.planodecultivo;
using CRM.Entidades.container;
using com.pelnedex.crm.activities.planosafra;
using com.pelnedex.crm.adapters;
using com.pelnedex.crm.adapters.dadoshistorico;
using com.pelnedex.crm.adapters.planosafra;
using com.pelnedex.crm.arquitetura.repository.consultaprodutor;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.repository.planodeinsumo;
using com.pelnedex.crm.arquitetura.repository.planoplantio;
using com.pelnedex.crm.arquitetura.repository.propriedade;
using Drarator.Commom;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts.consultaprodutor;
using com.pelnedex.crm.contracts.parceiro;
using com.pelnedex.crm.contracts.planodeinsumo;
using com.pelnedex.crm.contracts.planoplantio;
using com.pelnedex.crm.contracts.propriedade;
using com.pelnedex.crm.domain.atendimento;
using com.pelnedex.crm.domain.dadosprodutor;
using com.pelnedex.crm.domain.planoplantio;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.enuns;
using System;
using System.Linq;
using System.Collections.Generic;
using Android.Util;
using CRM.Regras.regras;
using System.Threading.Tasks;
using System.Globalization;
using static CRM.Regras.regras.GrupoDeCompraBO;

namespace com.pelnedex.crm.activities.consultas
{
    /// <summary>
    /// Implements View.IOnTouchListener so that this activity can be registered as the touch
    /// listener of all five list views (see OnTouch).
    /// </summary>
    [Activity(Label = "HistoricoProdutorActivity")]
    public class DetalhesProdutorActivity : CRMActivity, View.IOnTouchListener
    {
        /// <summary>
        /// Parsed from the "idParceiro" string extra in OnCreate (a missing extra gives 0 through
        /// Convert.ToInt64). Every repository query and every intent started here uses it.
        /// </summary>
        long idParceiro;
        /// <summary>
        /// Replaced on each PreencheListPropriedades call and handed to the property adapter.
        /// </summary>
        List<domain.propriedade.Propriedade> listPropriedades;
        /// <summary>
        /// Baseline for SalvarObservacao: the last value loaded from or written to the repository,
        /// compared with the trimmed text box to decide whether to save.
        /// </summary>
        private string observacao;
        
        /// <summary>
        /// These view properties are expression-bodied, so each access calls FindViewById again on
        /// the current content view; they are only usable after SetContentView in OnCreate.
        /// </summary>
        TableLayout ovTBL_Parent => FindViewById<TableLayout>(Resource.Id.ov_tbl_parent);
        View empty => FindViewById(Android.Resource.Id.Empty);
        /// <summary>
        /// The five ovLV_n_empty placeholders pair in order with the property, safra, cultivation
        /// plan, delivered production and purchased input lists, and are attached as their
        /// EmptyView in OnCreate.
        /// </summary>
        View ovLV_1_empty => FindViewById(Resource.Id.ov_lv_1_empty);
        View ovLV_2_empty => FindViewById(Resource.Id.ov_lv_2_empty);
        View ovLV_3_empty => FindViewById(Resource.Id.ov_lv_3_empty);
        View ovLV_4_empty => FindViewById(Resource.Id.ov_lv_4_empty);
        View ovLV_5_empty => FindViewById(Resource.Id.ov_lv_5_empty);

        TextView ovLB_ParceiroNome => FindViewById<TextView>(Resource.Id.ov_lb_parceiroNome);
        /// <summary>
        /// The count label and the icon next to it both open the property consultation; the same
        /// pairing holds for the safra and cultivation plan counts.
        /// </summary>
        TextView ovBL_Propriedades => FindViewById<TextView>(Resource.Id.ov_bl_propriedades);
        ImageView ovIV_Propriedades => FindViewById<ImageView>(Resource.Id.ov_iv_propriedades);
        TextView ovBL_AreaTotalPropriedades => FindViewById<TextView>(Resource.Id.ov_bl_areaTotalPropriedades);
        TextView ovBL_AreaTotalProdutor => FindViewById<TextView>(Resource.Id.ov_bl_areaTotalProdutor);
        TextView ovBL_AreaTotalCultivavel => FindViewById<TextView>(Resource.Id.ov_bl_areaTotalCultivavel);
        ListView ovLV_Propriedade => FindViewById<ListView>(Resource.Id.ov_lv_propriedade);
        TextView ovTXT_PropriedadesBloqueadas => FindViewById<TextView>(Resource.Id.ov_txt_propriedadesBloqueadas);

        TextView ovBL_NumeroSafras => FindViewById<TextView>(Resource.Id.ov_bl_numeroSafras);
        ImageView ovIV_NumeroSafras => FindViewById<ImageView>(Resource.Id.ov_iv_numeroSafras);
        TextView ovBL_AreaTotalPlanoSafra => FindViewById<TextView>(Resource.Id.ov_bl_areaTotalPlanoSafra);
        ListView ovLV_Safra => FindViewById<ListView>(Resource.Id.ov_lv_safra);

        TextView ovBL_NumeroPlanosCultivo => FindViewById<TextView>(Resource.Id.ov_bl_numeroPlanosCultivo);
        ImageView ovIV_NumeroPlanosCultivo => FindViewById<ImageView>(Resource.Id.ov_iv_numeroPlanosCultivo);
        TextView ovBL_AreaTotalPlanosCultivo => FindViewById<TextView>(Resource.Id.ov_bl_areaTotalPlanosCultivo);
        ListView ovLV_PlanoCultivo => FindViewById<ListView>(Resource.Id.ov_lv_planoCultivo);

        ListView ovLV_ProducaoEntregue => FindViewById<ListView>(Resource.Id.ov_lv_producaoEntregue);

        ListView ovLV_InsumosAdquidos => FindViewById<ListView>(Resource.Id.ov_lv_insumosAdquidos);

        TextView ovTXT_Observacao => FindViewById<TextView>(Resource.Id.ov_txt_Observacao);

        /// <summary>
        /// Purchase group section marker: made visible when at least one group exists, and its
        /// LayoutParameters are reused for the divider drawn after each group.
        /// </summary>
        public View ovV_GrupoDeCompra => FindViewById<View>(Resource.Id.ov_v_grupoDeCompra);
        /// <summary>
        /// Container emptied and rebuilt on every PreencheGruposDeCompra run.
        /// </summary>
        public LinearLayout ovTR_GrupoDeCompra => FindViewById<LinearLayout>(Resource.Id.ov_tr_grupodecompra);

        /// <summary>
        /// Recomputed on every access from MobileContext, with the historico_parceiro string as the
        /// default term; used to build the title.
        /// </summary>
        string nomenclaturaParceiro => MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.historico_parceiro));
        /// <summary>
        /// Reads the shared static atendimento on every access, so it depends on OnCreate having
        /// assigned RegraAtendimento.atendimento first.
        /// </summary>
        private long? idAtendimento => RegraAtendimento.atendimento.idAtendimento;

        /// <summary>
        /// Repository singletons held through their interfaces; PreencheDadosHistorico and
        /// PreencheInsumosAdquiridos fetch the same singleton again locally.
        /// </summary>
        private IConsultaProdutorRepository consultaProdutorRep = ConsultaProdutorRepository.Instance;
        private IPropriedadeRepository propriedadeRep = PropriedadeRepository.Instance;

        /// <summary>
        /// The base class receives the title format resource, the same one OnCreate formats with
        /// the parceiro nomenclature.
        /// </summary>
        public DetalhesProdutorActivity() : base(Resource.String.consulta_produtor_nomenclatura_parceiro)
        {
        }
        /// <summary>
        /// async void: the lifecycle call returns at the first await, and the list expansion,
        /// underlining and enable check run after the fill task completes.
        /// </summary>
        protected async override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // When FechandoActivity() is true, setup stops right after base.OnCreate, before any
            // layout is set, so none of the view properties may be used afterwards.
            if (FechandoActivity())
                return;
            SetContentView(Resource.Layout.tela_historico_parceiro);
            // The title resource is a format string whose {0} receives the configured nomenclature
            // for parceiro.
            Title = string.Format(GetString(Resource.String.consulta_produtor_nomenclatura_parceiro), nomenclaturaParceiro);

            //Obtém o id do parceiro passado por parâmetro
            idParceiro = Convert.ToInt64(Intent.GetStringExtra("idParceiro"));

            // An atendimento already held by RegraAtendimento is kept unchanged, so lists cached
            // on it (listPlanoDeInsumo, listPlanoPlantio) are reused.
            var atendimentoTemp = RegraAtendimento.atendimento;

            // Only when none exists is a new one created, with the next "ATENDIMENTO" id, this
            // parceiro and novo set to true.
            if (atendimentoTemp == null)
                atendimentoTemp = new Atendimento
                {
                    idAtendimento = DralaTra.getInstance().getNextID("ATENDIMENTO"),
                    idParceiro = idParceiro,
                    novo = true
                };

            // Writing it back makes it visible to the idAtendimento property and to the Preenche
            // methods, which dereference RegraAtendimento.atendimento directly.
            RegraAtendimento.atendimento = atendimentoTemp;

            // EmptyView must be assigned before the Preenche methods run, because they set
            // EmptyView.Visibility on each list.
            ovLV_Propriedade.EmptyView = ovLV_1_empty;
            ovLV_Safra.EmptyView = ovLV_2_empty;
            ovLV_PlanoCultivo.EmptyView = ovLV_3_empty;
            ovLV_ProducaoEntregue.EmptyView = ovLV_4_empty;
            ovLV_InsumosAdquidos.EmptyView = ovLV_5_empty;

            // Lets each inner list keep its own scroll gestures instead of the outer scrolling
            // parent taking them (see OnTouch).
            ovLV_Propriedade.SetOnTouchListener(this);
            ovLV_Safra.SetOnTouchListener(this);
            ovLV_PlanoCultivo.SetOnTouchListener(this);
            ovLV_ProducaoEntregue.SetOnTouchListener(this);
            ovLV_InsumosAdquidos.SetOnTouchListener(this);

            ovBL_Propriedades.Click += ovBL_Propriedades_Click;
            ovIV_Propriedades.Click += ovBL_Propriedades_Click;

            ovBL_NumeroSafras.Click += ovBL_NumeroSafras_Click;
            ovIV_NumeroSafras.Click += ovBL_NumeroSafras_Click;

            ovBL_NumeroPlanosCultivo.Click += ovBL_NumeroPlanosCultivo_Click;
            ovIV_NumeroPlanosCultivo.Click += ovBL_NumeroPlanosCultivo_Click;

            // PreencheDetalhes touches views, so the work passed to DroidUtils.ExecuteTask posts
            // it back with RunOnUiThread.
            await DroidUtils.ExecuteTask(() =>
            {
                RunOnUiThread(() =>
                {
                    PreencheDetalhes();
                });
            });


            // Each list is handed to DroidUtils.ExpandListView only after the fill step has set
            // its adapter.
            DroidUtils.ExpandListView(ovLV_Propriedade);
            DroidUtils.ExpandListView(ovLV_Safra);
            DroidUtils.ExpandListView(ovLV_PlanoCultivo);
            DroidUtils.ExpandListView(ovLV_ProducaoEntregue);
            DroidUtils.ExpandListView(ovLV_InsumosAdquidos);

            // Assigning PaintFlags replaces the existing flags with UnderlineText alone, marking
            // the three counts as tappable.
            ovBL_Propriedades.PaintFlags = PaintFlags.UnderlineText;
            ovBL_NumeroSafras.PaintFlags = PaintFlags.UnderlineText;
            ovBL_NumeroPlanosCultivo.PaintFlags = PaintFlags.UnderlineText;

            // When RegraAtendimento does not allow retroactive editing of the current atendimento,
            // the whole parent table is passed to el.SetEnableAll with false.
            if (!RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento))
            {
                el.SetEnableAll(ovTBL_Parent, false);
            }
        }

        /// <summary>
        /// Returns silently unless DroidUtils grants the cultivation plan consultation permission.
        /// Otherwise it passes idParceiro and idAtendimento as string extras; a null idAtendimento
        /// becomes a null extra. Request code 0 is shared by all three screens, and any return
        /// reloads this screen through OnActivityResult.
        /// </summary>
        void ovBL_NumeroPlanosCultivo_Click(object sender, EventArgs e)
        {
            if (!DroidUtils.VerificaMenuPermissaoView(DCPermissao.MAN_ID_CONSULTAS_PLANODECULTIVO))
                return;

            Intent novaTela = new Intent(this, typeof(ConsultaPlanoCultivoActivity));

            novaTela.PutExtra("idParceiro", idParceiro.ToString());
            novaTela.PutExtra("idAtendimento", idAtendimento?.ToString());

            StartActivityForResult(novaTela, 0);
        }

        /// <summary>
        /// Same flow as the cultivation plan handler, gated by the safra plan permission and
        /// opening ConsultaPlanoSafraActivity with the same two extras.
        /// </summary>
        void ovBL_NumeroSafras_Click(object sender, EventArgs e)
        {
            if (!DroidUtils.VerificaMenuPermissaoView(DCPermissao.MAN_ID_CONSULTAS_PLANOSAFRA))
                return;

            Intent novaTela = new Intent(this, typeof(ConsultaPlanoSafraActivity));

            novaTela.PutExtra("idParceiro", idParceiro.ToString());
            novaTela.PutExtra("idAtendimento", idAtendimento?.ToString());

            StartActivityForResult(novaTela, 0);
        }

        /// <summary>
        /// Gated by the producer property permission; unlike the other two handlers it sends only
        /// idParceiro, without idAtendimento.
        /// </summary>
        void ovBL_Propriedades_Click(object sender, EventArgs e)
        {
            if (!DroidUtils.VerificaMenuPermissaoView(DCPermissao.MAN_ProdutorPropriedade))
                return;

            Intent novaTela = new Intent(this, typeof(ConsultaPropriedadeActivity));

            novaTela.PutExtra("idParceiro", idParceiro.ToString());

            StartActivityForResult(novaTela, 0);
        }

        /// <summary>
        /// Runs on the UI thread from OnCreate and again from OnActivityResult. It first swaps unit
        /// tokens in the static labels, then loads the observation, then fills each section in
        /// turn. Each section method queries or reads its own data and does not depend on the
        /// others, except that all of them need idParceiro and the shared atendimento.
        /// </summary>
        private void PreencheDetalhes()
        {
            // The area unit is a configured string and the productivity unit is the sigla of the
            // configured unit.
            string UnidadeMedidaArea = MobileContext.Instance.getUnidadeMedidaAreaConfig();
            string UnidadeMedidaProdutividade = MobileContext.Instance.getUnidadeDeMedidaProdutividade().sigla;

            // Every TextView descendant of the parent table is scanned, including TextView
            // subclasses, and the MEDIDA_AREA and MEDIDA_PRODUTIVIDADE tokens in its text are
            // replaced with the two units.
            foreach (var view in el.GetAllChildren(ovTBL_Parent).Where(s => s is TextView))
            {
                
                ((TextView)view).Text = ((TextView)view).Text.ReplaceDC("MEDIDA_AREA", UnidadeMedidaArea);
                ((TextView)view).Text = ((TextView)view).Text.ReplaceDC("MEDIDA_PRODUTIVIDADE", UnidadeMedidaProdutividade);
            }

            // Each call reloads the stored observation into the box and resets the
            // SalvarObservacao baseline to it.
            observacao = consultaProdutorRep.findObservacaoParceiro(idParceiro);
            ovTXT_Observacao.Text = observacao;

            PreencheListPropriedades();
            PreencheListSafras();
            PreencheListPlanosCultivo();
            PreencheDadosHistorico();
            PreencheInsumosAdquiridos();
            // Started without awaiting, so PreencheDetalhes returns before the purchase group
            // section has been rebuilt.
            _ = PreencheGruposDeCompra();
        }

        /// <summary>
        /// Awaits the groups from GrupoDeCompraBO for this parceiro, then builds every view in
        /// code. Each group gets a header, its type and description, a row with the member count
        /// and total cultivable area, the superior parceiro, a two-column heading and one row per
        /// member parceiro, followed by a divider. All groups go into one vertical layout that is
        /// added to ovTR_GrupoDeCompra at the end.
        /// </summary>
        private async Task PreencheGruposDeCompra()
        {
            var grupos = await new GrupoDeCompraBO().DadosAtendimentoAsync(this.idParceiro);

            // Cleared before the empty check, so a rerun never stacks a second copy of the groups.
            ovTR_GrupoDeCompra.RemoveAllViews();

            // With null or zero groups it returns after clearing, and ovV_GrupoDeCompra keeps
            // whatever visibility it already had.
            if (grupos == null || grupos.Count <= 0)
                return;

            ovV_GrupoDeCompra.Visibility = ViewStates.Visible;

            // The nomenclatures and area unit are read once and shared by all group blocks.
            string NomenclaturaParceiros = MobileContext.Instance.getNomenclaturaProdutores();
            string NomenclaturaProdutorGeral = MobileContext.Instance.getNomenclaturaProdutor("Parceiro");
            string UnidadeMedida = MobileContext.Instance.getUnidadeMedidaAreaConfig();

            // Wrapping the context in a ContextThemeWrapper applies that style's theme attributes
            // to the view created with it; the same pattern styles every label and value below.
            LinearLayout ll_dadosGrupoCompra = new LinearLayout(new global::Android.Views.ContextThemeWrapper(this, Resource.Style.TxtLbl_Antes)) { Orientation = Orientation.Vertical };
            foreach (var grupo in grupos)
            {
                TextView ov_L_Bl_GR = new TextView(new global::Android.Views.ContextThemeWrapper(this, Resource.Style.OV_EditText_Small_Search_Hack)) { LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent) };
                ov_L_Bl_GR.Text = TZ.MENU_GRUPODECOMPRA();
                // SetPadding takes raw pixels, so these fixed values do not scale with density;
                // only the GetDp paddings do.
                ov_L_Bl_GR.SetPadding(0, 10, 0, 0);

                ll_dadosGrupoCompra.AddView(ov_L_Bl_GR);
                LinearLayout linearLayout1 = new LinearLayout(this) { Orientation = Orientation.Vertical, LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent) };
                TextView ov_L_Lb_TipoGrupoDeCompra = new TextView(new global::Android.Views.ContextThemeWrapper(this, Resource.Style.TxtLbl_Normal)) { LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent) };
                ov_L_Lb_TipoGrupoDeCompra.Text = TZ.MENU_TIPOGRUPODECOMPRA();
                ov_L_Lb_TipoGrupoDeCompra.SetPadding(0, 10, 0, 0);
                linearLayout1.AddView(ov_L_Lb_TipoGrupoDeCompra);
                TextView ov_L_Tb_TipoGrupoDeCompra = new TextView(new global::Android.Views.ContextThemeWrapper(this, Resource.Style.TxtTb_Normal)) { LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent) };
                ov_L_Tb_TipoGrupoDeCompra.Text = grupo.TipoGrupoDeCompraDescricao;
                ov_L_Tb_TipoGrupoDeCompra.SetPadding(0, 5, 0, 0);
                linearLayout1.AddView(ov_L_Tb_TipoGrupoDeCompra);

                TextView ov_L_Lb_DescricaoGrupoDeCompra = new TextView(new global::Android.Views.ContextThemeWrapper(this, Resource.Style.TxtLbl_Normal)) { LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent) };
                ov_L_Lb_DescricaoGrupoDeCompra.Text = TZ.MENU_GRUPODECOMPRA();
                ov_L_Lb_DescricaoGrupoDeCompra.SetPadding(0, 10, 0, 0);
                linearLayout1.AddView(ov_L_Lb_DescricaoGrupoDeCompra);
                TextView ov_L_Tb_DescricaoGrupoDeCompra = new TextView(new global::Android.Views.ContextThemeWrapper(this, Resource.Style.TxtTb_Normal)) { LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent) };
                ov_L_Tb_DescricaoGrupoDeCompra.Text = grupo.DescricaoGrupoDeCompra;
                ov_L_Tb_DescricaoGrupoDeCompra.SetPadding(0, 5, 0, 0);
                linearLayout1.AddView(ov_L_Tb_DescricaoGrupoDeCompra);

                // Horizontal row splitting the member count column and the total area column by
                // layout weights 0.3 and 0.4.
                LinearLayout linearLayout2 = new LinearLayout(this) { Orientation = Orientation.Horizontal, LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent) };
                LinearLayout linearLayout3 = new LinearLayout(new global::Android.Views.ContextThemeWrapper(this, Resource.Style.LinearHorizontal_Division_LbTb))
                {
                    Orientation = Orientation.Vertical,
                    LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent, 0.3f)
                };

                TextView ov_L_Lb_ParceirosGrupoDeCompra = new TextView(new global::Android.Views.ContextThemeWrapper(this, Resource.Style.TxtLbl_Normal)) { LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent) };
                ov_L_Lb_ParceirosGrupoDeCompra.Text = NomenclaturaParceiros;
                ov_L_Lb_ParceirosGrupoDeCompra.SetPadding(0, 10, 0, 0);
                linearLayout3.AddView(ov_L_Lb_ParceirosGrupoDeCompra);
                TextView ov_L_Tb_ParceirosGrupoDeCompra = new TextView(new global::Android.Views.ContextThemeWrapper(this, Resource.Style.TxtTb_Normal)) { LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent) };
                ov_L_Tb_ParceirosGrupoDeCompra.Text = grupo.QuantidadeParceiros.ToString();
                ov_L_Tb_ParceirosGrupoDeCompra.SetPadding(0, 5, 0, 0);
                linearLayout3.AddView(ov_L_Tb_ParceirosGrupoDeCompra);
                linearLayout2.AddView(linearLayout3);

                LinearLayout linearLayout4 = new LinearLayout(new global::Android.Views.ContextThemeWrapper(this, Resource.Style.TxtLbl_Antes))
                {
                    Orientation = Orientation.Vertical,
                    LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent, 0.4f)
                };

                TextView ov_L_Lb_AreaTotalGrupoDeCompra = new TextView(new global::Android.Views.ContextThemeWrapper(this, Resource.Style.TxtLbl_Normal)) { LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent) };
                ov_L_Lb_AreaTotalGrupoDeCompra.Text = TZ.TXT_AREA_CULTIVAVEL_TOTAL() + " (" + UnidadeMedida + ")";
                ov_L_Lb_AreaTotalGrupoDeCompra.SetPadding(0, 10, 0, 0);
                linearLayout4.AddView(ov_L_Lb_AreaTotalGrupoDeCompra);
                TextView ov_L_Tb_AreaTotalGrupoDeCompra = new TextView(new global::Android.Views.ContextThemeWrapper(this, Resource.Style.TxtTb_Normal)) { LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent) };
                // Formatted with pt-BR N2 regardless of device culture: 1234.5 shows as
                // "1.234,50".
                ov_L_Tb_AreaTotalGrupoDeCompra.Text = string.Format(CultureInfo.GetCultureInfo("pt-BR"), "{0:N2}", grupo.AreaCultivavelTotalParceiros);
                ov_L_Tb_AreaTotalGrupoDeCompra.SetPadding(0, 5, 0, 0);
                linearLayout4.AddView(ov_L_Tb_AreaTotalGrupoDeCompra);
                linearLayout2.AddView(linearLayout4);
                linearLayout1.AddView(linearLayout2);

                TextView ov_L_Lb_ParceiroSuperior = new TextView(new global::Android.Views.ContextThemeWrapper(this, Resource.Style.TxtLbl_Normal)) { LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent) };
                // The translated label carries a {{NOMENCLATURA_PARCEIRO_GERAL}} token that is
                // replaced with the configured "Parceiro" nomenclature.
                ov_L_Lb_ParceiroSuperior.Text = TZ.TXT_GRUPODECOMPRA_PARCEIRORESPONSAVELSUPERIOR().Replace("{{NOMENCLATURA_PARCEIRO_GERAL}}", NomenclaturaProdutorGeral);
                ov_L_Lb_ParceiroSuperior.SetPadding(0, 10, 0, 0);
                linearLayout1.AddView(ov_L_Lb_ParceiroSuperior);
                TextView ov_L_Tb_ParceiroSuperior = new TextView(new global::Android.Views.ContextThemeWrapper(this, Resource.Style.TxtTb_Normal)) { LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent) };
                ov_L_Tb_ParceiroSuperior.Text = grupo.NomeParceiroSuperior;
                ov_L_Tb_ParceiroSuperior.SetPadding(0, 5, 0, 0);
                linearLayout1.AddView(ov_L_Tb_ParceiroSuperior);

                // Heading row for the member table. The 0.3 name column and 0.4 area column match
                // the weights used by each member row in the loop below, so the columns line up.
                LinearLayout linearLayout5 = new LinearLayout(this) { Orientation = Orientation.Horizontal };
                LinearLayout linearLayout6 = new LinearLayout(new global::Android.Views.ContextThemeWrapper(this, Resource.Style.LinearHorizontal_Division_LbTb))
                {
                    Orientation = Orientation.Vertical,
                    LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent, 0.3f)
                };
                // GetDp(10) gives a density-scaled gap to the right of the name column.
                linearLayout6.SetPadding(0, 0, GetDp(10), 0);

                TextView ov_L_Lb_ParceiroGrupoDeCompra = new TextView(new global::Android.Views.ContextThemeWrapper(this, Resource.Style.TxtLbl_Normal)) { LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent) };
                ov_L_Lb_ParceiroGrupoDeCompra.Text = NomenclaturaProdutorGeral;
                linearLayout6.AddView(ov_L_Lb_ParceiroGrupoDeCompra);
                linearLayout5.AddView(linearLayout6);

                LinearLayout linearLayout7 = new LinearLayout(new global::Android.Views.ContextThemeWrapper(this, Resource.Style.TxtLbl_Antes))
                {
                    Orientation = Orientation.Vertical,
                    LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent, 0.4f)
                };
                linearLayout7.SetPadding(0, 10, 0, 0);

                TextView textView16 = new TextView(new global::Android.Views.ContextThemeWrapper(this, Resource.Style.TxtLbl_Normal)) { LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent) };
                textView16.Text = TZ.TXT_AREA_CULTIVAVEL() + " (" + UnidadeMedida + ")";
                linearLayout7.AddView(textView16);

                linearLayout5.AddView(linearLayout7);
                linearLayout1.AddView(linearLayout5);

                // One row per member parceiro of the group, with the name on the left and the
                // cultivable area in the same pt-BR N2 format on the right.
                foreach (var parceiro in grupo.Parceiros)
                {
                    LinearLayout linearLayout8 = new LinearLayout(this) { Orientation = Orientation.Horizontal };
                    LinearLayout linearLayout9 = new LinearLayout(new global::Android.Views.ContextThemeWrapper(this, Resource.Style.LinearHorizontal_Division_LbTb))
                    {
                        Orientation = Orientation.Vertical,
                        LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent, 0.3f)
                    };
                    linearLayout9.SetPadding(0, 0, GetDp(10), 0);

                    TextView textView17 = new TextView(new global::Android.Views.ContextThemeWrapper(this, Resource.Style.TxtTb_Normal)) { LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent) };
                    textView17.Text = parceiro.NomeParceiro;
                    linearLayout9.AddView(textView17);
                    linearLayout8.AddView(linearLayout9);

                    LinearLayout linearLayout10 = new LinearLayout(new global::Android.Views.ContextThemeWrapper(this, Resource.Style.TxtLbl_Antes))
                    {
                        Orientation = Orientation.Vertical,
                        LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent, 0.4f)
                    };
                    TextView textView18 = new TextView(new global::Android.Views.ContextThemeWrapper(this, Resource.Style.TxtTb_Normal)) { LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent) };
                    textView18.Text = string.Format(CultureInfo.GetCultureInfo("pt-BR"), "{0:N2}", parceiro.AreaCultivavel);
                    textView18.SetPadding(0, 10, 0, 0);
                    linearLayout10.AddView(textView18);
                    linearLayout8.AddView(linearLayout10);

                    // Each member row goes into the same vertical block as the group's headings.
                    linearLayout1.AddView(linearLayout8); 
                }

                ll_dadosGrupoCompra.AddView(linearLayout1);

                // A divider follows every group, including the last, and takes its layout params
                // object from ovV_GrupoDeCompra.
                View view = new View(new global::Android.Views.ContextThemeWrapper(this, Resource.Style.View_Horizontal_1px)) { LayoutParameters = ovV_GrupoDeCompra.LayoutParameters };
                ll_dadosGrupoCompra.AddView(view);
            }

            // The whole block is attached once, after all groups are built.
            ovTR_GrupoDeCompra.AddView(ll_dadosGrupoCompra);
        }
        /// <summary>
        /// Converts dp to pixels and rounds to nearest by adding 0.5 before the int cast truncates.
        /// For example, at density 2.625, 10 becomes 26.25 + 0.5 = 26.75, then 26; at density 1.5,
        /// 10 becomes 15.5, then 15.
        /// </summary>
        private int GetDp(int value)
        {
            return (int)((value * Resources.DisplayMetrics.Density) + 0.5f);
        }

        /// <summary>
        /// Compares the trimmed box text with the baseline, treating a null baseline as empty; for
        /// example, a null baseline and a box holding "  " cause no write. When the two differ it
        /// stores the trimmed text through ParceiroRepository.updateParceiro and moves the
        /// baseline, so a second call without edits writes nothing.
        /// </summary>
        private void SalvarObservacao()
        {
            if (!ovTXT_Observacao.Text.Trim().Equals(observacao == null ? string.Empty : observacao))
            {
                ParceiroRepository.Instance.updateParceiro(ovTXT_Observacao.Text.Trim(), idParceiro);
                observacao = ovTXT_Observacao.Text.Trim();
            }
        }
        /// <summary>
        /// Runs a repository query on every call; its only caller is PreencheListPropriedades.
        /// </summary>
        private bool ExistemPropriedadesBloqueadas()
        {
            return consultaProdutorRep.findPropriedadesBloqueadas(idParceiro);
        }

        /// <summary>
        /// The save runs before base.OnBackPressed finishes the activity; it is the only place in
        /// this class that triggers SalvarObservacao.
        /// </summary>
        public override void OnBackPressed()
        {
            SalvarObservacao();

            base.OnBackPressed();
        }


        /// <summary>
        /// Queries this parceiro's properties with true as the second argument and fills the name,
        /// count, three area totals, blocked-property text and list. When the query returns null,
        /// nothing is touched and the previous values stay on screen.
        /// </summary>
        public void PreencheListPropriedades()
        {
            listPropriedades = propriedadeRep.findPropriedadesDoParceiro(idParceiro, true);

            if (listPropriedades != null)
            {
                // The name comes from the first property's parceiro_nome; with zero properties
                // FirstOrDefault yields null and the label is cleared.
                ovLB_ParceiroNome.Text = listPropriedades.Select<domain.propriedade.Propriedade, string>(s => s.parceiro_nome).FirstOrDefault();
                // N0 uses the current culture and drops decimals, giving a whole-number count.
                ovBL_Propriedades.Text = string.Format("{0:N0}", listPropriedades.Count);
                // Null areas count as 0: properties with 10, null and 5.5 sum to 15.5, which
                // ToMetros then formats.
                ovBL_AreaTotalPropriedades.Text = listPropriedades.Sum(x => x.areaTotal ?? 0).ToMetros(false);
                ovBL_AreaTotalProdutor.Text = listPropriedades.Sum(x => x.vi_area ?? 0).ToMetros(false);
                ovBL_AreaTotalCultivavel.Text = listPropriedades.Sum(x => x.vi_areaCultivavel ?? 0).ToMetros(false);

                // Picks the "no" or "yes" blocked-properties text from the result of
                // ExistemPropriedadesBloqueadas.
                ovTXT_PropriedadesBloqueadas.Text = (!ExistemPropriedadesBloqueadas()) ? GetString(Resource.String.ov_texto_nao_propriedades_bloqueadas) : GetString(Resource.String.ov_texto_sim_propriedades_bloqueadas);

                PropriedadeListViewAdapter adapter = new PropriedadeListViewAdapter(this, listPropriedades);
                ovLV_Propriedade.Adapter = adapter;
                ovLV_Propriedade.EmptyView.Visibility = listPropriedades.Count == 0 ? ViewStates.Visible : ViewStates.Gone;
            }
        }
        /// <summary>
        /// Uses the plan list cached on the shared atendimento and queries the repository (with -1
        /// and false) only when that cache is null. A rerun from OnActivityResult reuses the cache
        /// unless something else has replaced or cleared it.
        /// </summary>
        public void PreencheListSafras()
        {
            IPlanoDeInsumoRepository rep = PlanoDeInsumoRepository.Instance;
            if (RegraAtendimento.atendimento.listPlanoDeInsumo == null)
            {
                RegraAtendimento.atendimento.listPlanoDeInsumo = rep.findPlanoDeInsumoDoParceiro(-1, idParceiro,false);
            }

            // Projects each plan to a DadosProdutor with only area and safra description, which is
            // all the adapter and the totals need.
            List<DadosProdutor> list = RegraAtendimento.atendimento.listPlanoDeInsumo.Select(s => new DadosProdutor() { area = s.area, descricaoSafra = s.safra_descricao }).ToList();
            if (list != null)
            {
                ovBL_NumeroSafras.Text = string.Format("{0:N0}", list.Count);
                // Total plan area is summed from the projected areas and formatted through
                // ToMetros.
                ovBL_AreaTotalPlanoSafra.Text = list.Sum(x => x.area).ToMetros(false);
            }
            DadosProdutorAdapter adapter = new DadosProdutorAdapter(this, list);
            ovLV_Safra.Adapter = adapter;
            ovLV_Safra.EmptyView.Visibility = list.Count == 0 ? ViewStates.Visible : ViewStates.Gone;

        }

        /// <summary>
        /// Same caching rule as PreencheListSafras but for listPlanoPlantio, loaded through
        /// findPlanoPlantio with only idParceiro set.
        /// </summary>
        private void PreencheListPlanosCultivo()
        {
            IPlanoPlantioRepository rep = PlanoPlantioRepository.Instance;
            if (RegraAtendimento.atendimento.listPlanoPlantio == null)
            {
                RegraAtendimento.atendimento.listPlanoPlantio = rep.findPlanoPlantio(idParceiro, null, null);
            }
            // Unlike the safra projection, this one also keeps the plan numero.
            List<DadosProdutor> list = RegraAtendimento.atendimento.listPlanoPlantio.Select(s => new DadosProdutor() { area = s.area, descricaoSafra = s.safra_descricao, numero = s.numero }).ToList();

            if (list != null)
            {
                ovBL_NumeroPlanosCultivo.Text = string.Format("{0:N0}", list.Count);
                ovBL_AreaTotalPlanosCultivo.Text = list.Sum(x => x.area).ToMetros(false);
                DadosProdutorAdapter adapter = new DadosProdutorAdapter(this, list);
                ovLV_PlanoCultivo.Adapter = adapter;
                ovLV_PlanoCultivo.EmptyView.Visibility = list.Count == 0 ? ViewStates.Visible : ViewStates.Gone;
            }
        }
        /// <summary>
        /// Lists delivered production history for the parceiro. A null query result leaves the
        /// previous adapter and empty view unchanged.
        /// </summary>
        private void PreencheDadosHistorico()
        {
            IConsultaProdutorRepository consultaProdutorRep = ConsultaProdutorRepository.Instance;

            List<global::com.pelnedex.crm.domain.dadoshistorico.DadosHistorico> lDadosHistoricoProducao = consultaProdutorRep.findHistoricoProducaoEntregue(idParceiro);

            if (lDadosHistoricoProducao != null)
            {
                DadosHistoricoAdapter adapter = new DadosHistoricoAdapter(this, lDadosHistoricoProducao);
                ovLV_ProducaoEntregue.Adapter = adapter;
                ovLV_ProducaoEntregue.EmptyView.Visibility = lDadosHistoricoProducao.Count == 0 ? ViewStates.Visible : ViewStates.Gone;
            }
        }
        /// <summary>
        /// Same pattern as PreencheDadosHistorico, using the purchased input history and its own
        /// list.
        /// </summary>
        private void PreencheInsumosAdquiridos()
        {
            IConsultaProdutorRepository consultaProdutorRep = ConsultaProdutorRepository.Instance;

            List<global::com.pelnedex.crm.domain.dadoshistorico.DadosHistorico> list = consultaProdutorRep.findHistoricoInsumosAdquiridos(idParceiro);

            if (list != null)
            {
                DadosHistoricoAdapter adapter = new DadosHistoricoAdapter(this, list);
                ovLV_InsumosAdquidos.Adapter = adapter;
                ovLV_InsumosAdquidos.EmptyView.Visibility = list.Count == 0 ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        /// <summary>
        /// On Down, the parent is asked not to intercept, so the list keeps the gesture and can
        /// scroll inside an outer scroller. On Up, interception is allowed again. The event is then
        /// passed to the list's own OnTouchEvent, and returning true marks it as consumed.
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

        /// <summary>
        /// Every screen started here uses request code 0, and any result, including a cancel,
        /// reruns PreencheDetalhes. This requeries the properties, history, observation and groups,
        /// while the plan lists come from the atendimento cache.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] global::Android.App.Result resultCode, Intent data)
        {
            PreencheDetalhes();
            base.OnActivityResult(requestCode, resultCode, data);
        }


    }
}
