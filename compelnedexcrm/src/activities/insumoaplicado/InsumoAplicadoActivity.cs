/*
 * Runs the Android form for creating, editing and deleting one applied-input record inside the
 * current service visit held in RegraAtendimento.atendimento. Click handlers on the season,
 * property, planting plan, product class and product fields open pickers backed by the
 * repositories and keep the selection fields in step, clearing the choices that depend on them.
 * Focus-loss handlers recompute total quantity, area and purchase units from area, dose and the
 * product's presentation and fraction sizes. The options menu can prefill the form from a
 * recommendation or a planned input, which records that source's id. On save, AssociaValoresCampos
 * copies the selections and field texts into the record and hands it to RegraInsumoAplicado.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.regras.geral;
using com.pelnedex.crm.arquitetura.regras.insumoaplicado;
using com.pelnedex.crm.contracts.classeproduto;
using com.pelnedex.crm.contracts.planodeinsumo;
using com.pelnedex.crm.contracts.planoplantio;
using com.pelnedex.crm.contracts.recomendacao;
using com.pelnedex.crm.contracts.safra;
using com.pelnedex.crm.contracts.vinculoimobiliario;
using com.pelnedex.crm.domain.classeproduto;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.domain.insumoaplicado;
using com.pelnedex.crm.domain.insumoplanejado;
using com.pelnedex.crm.domain.planodeinsumo;
using com.pelnedex.crm.domain.planoplantio;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.recomendacao;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.domain.vinculoimobiliario;
using CRM.DAO;
using CRM_Mobile.Data.com.pelnedex.arquitetura.cm.geral;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using com.pelnedex.crm.arquitetura.repository.planoplantio;
using com.pelnedex.crm.arquitetura.repository.planodeinsumo;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.arquitetura.repository.safra;
using com.pelnedex.crm.arquitetura.repository.vinculoimobiliario;
using com.pelnedex.crm.arquitetura.repository.recomendacao;
using com.pelnedex.crm.arquitetura.repository.classeproduto;

namespace com.pelnedex.crm.activities.insumoaplicado
{
    // The sibling namespace activities.PlanoDeInsumo would hide the plan type of the using above.
    using PlanoDeInsumo = global::com.pelnedex.crm.domain.planodeinsumo.PlanoDeInsumo;

    /// <summary>
    /// The activity works in two modes. When an idInsumoAplicado extra is present, PreencheDados
    /// loads that record. Otherwise it starts empty and the record object is only created on save.
    /// </summary>
    [Activity(Label = "InsumoAplicadoActivity")]
    public class InsumoAplicadoActivity : CRMActivity
    {
        #region [ ATRIBUTOS ]

        /// <summary>
        /// Each view accessor calls FindViewById on every access, so these properties are only
        /// usable after SetContentView in OnCreate has inflated form_insumo_aplicado.
        /// </summary>
        private TableLayout ovTBL_Parent { get { return FindViewById<TableLayout>(Resource.Id.contentMain); } }
        private EditText ovTXT_Safra { get { return FindViewById<EditText>(Resource.Id.txt_safra); } }
        private CustomFormEditText ovTXT_Propriedade { get { return FindViewById<CustomFormEditText>(Resource.Id.txt_propriedade); } }
        private EditText ovTXT_PlanoCultivo { get { return FindViewById<EditText>(Resource.Id.txt_planocultivo); } }
        private EditText ovTXT_ClasseProduto { get { return FindViewById<EditText>(Resource.Id.txt_classeproduto); } }
        private EditText ovTXT_Produto { get { return FindViewById<EditText>(Resource.Id.txt_produto); } }
        private EditText ovTXT_Area { get { return FindViewById<EditText>(Resource.Id.txt_area); } }
        private EditText ovTXT_Dosagem { get { return FindViewById<EditText>(Resource.Id.txt_dosagem); } }
        private EditText ovTXT_Total { get { return FindViewById<EditText>(Resource.Id.txt_total); } }
        private EditText ovTXT_Observacao { get { return FindViewById<EditText>(Resource.Id.txt_observacao); } }
        private EditText ovTXT_Valor { get { return FindViewById<EditText>(Resource.Id.txt_valor); } }
        private EditText ovTXT_DataAplicacao { get { return FindViewById<EditText>(Resource.Id.txt_data_aplicacao); } }
        private EditText ovTXT_Compra { get { return FindViewById<EditText>(Resource.Id.txt_qtd_compra); } }
        private EditText ovTXT_Unidades { get { return FindViewById<EditText>(Resource.Id.txt_qtd_unidades); } }
        private TextView ovLBL_Dosagem { get { return FindViewById<TextView>(Resource.Id.lbl_dosagem); } }
        private TextView ovLBL_Total { get { return FindViewById<TextView>(Resource.Id.lbl_total); } }
        private TextView ovLBL_Compra { get { return FindViewById<TextView>(Resource.Id.lbl_qtd_compra); } }
        private TextView ovLBL_Unidades { get { return FindViewById<TextView>(Resource.Id.lbl_qtd_unidades); } }


        /// <summary>
        /// Holds the record loaded in edit mode. AssociaValoresCampos fills it, or creates it for a
        /// new record, just before saving. AlterouRegistro compares the form against it.
        /// </summary>
        private domain.insumoaplicado.InsumoAplicado insumoAplicado;
        /// <summary>
        /// The current picker selections. In edit mode they are often light objects rebuilt from
        /// the record's ids and descriptions, not full repository entities.
        /// </summary>
        Safra safraSelecionado;
        domain.vinculoimobiliario.VinculoImobiliario propriedadeSelecionado;
        PlanoPlantio planoCultivoSelecionado;
        ClasseProduto classeProdutoSelecionado;
        Produto produtoSelecionado;

        /// <summary>
        /// Repository singletons are taken once, when the activity is constructed.
        /// </summary>
        ISafraRepository safraRep = SafraRepository.Instance;
        IVinculoImobiliarioRepository vinculoImobiliarioRep = VinculoImobiliarioRepository.Instance;
        IPlanoPlantioRepository planoPlantioRep = PlanoPlantioRepository.Instance;
        IRecomendacaoRepository recomendacaoRep = RecomendacaoRepository.Instance;
        IClasseProdutoRepository classeProdutoRep = ClasseProdutoRepository.Instance;
        IPlanoDeInsumoRepository insumoPlanejadoRep = PlanoDeInsumoRepository.Instance;
        /// <summary>
        /// This is evaluated in the field initializer against the visit that is current when the
        /// activity object is built. It gates the menu items and the read-only state of the
        /// validation.
        /// </summary>
        bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);
        ConfiguracaoRepository configuracaoDAO = ConfiguracaoRepository.Instance;
        // Filtros
        long idParceiro;
        /// <summary>
        /// Parsed from string intent extras in OnCreate. A missing extra becomes 0, because
        /// Convert.ToInt64 returns 0 for a null string.
        /// </summary>
        long idAtendimento;
        /// <summary>
        /// Set only when the intent carries a non-empty idInsumoAplicado. Non-null means edit mode.
        /// </summary>
        long? idInsumoAplicado; 
        /// <summary>
        /// At most one of these two ids is set. Choosing a recommendation clears the planned-input
        /// id, and the reverse is also true. Picking a product by hand clears both.
        /// </summary>
        long? idRecomendacao;
        long? idInsumoPlanejado;
        bool requerPropriedade;

        /// <summary>
        /// When true, the property picker is limited to the visit's location. When false, it
        /// receives -1 instead.
        /// </summary>
        bool ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES;
        // Seletores
        List<Safra> listSelectorSafra = new List<Safra>();        
        List<Recomendacao> listSelectorRecomendacao;
        List<PlanoPlantio> listSelectorPlanoCultivo = new List<PlanoPlantio>();
        List<InsumoPlanejado> listSelectorInsumoPlanejado;
        List<VinculoImobiliario> listSelectorPropriedade;
        List<ClasseProduto> listSelectorClasseProduto;
        List<Produto> listSelectorProduto;

        #endregion

        /// <summary>
        /// The base constructor gets form_main, but OnCreate replaces the content view with
        /// form_insumo_aplicado.
        /// </summary>
        public InsumoAplicadoActivity() : base(Resource.Layout.form_main, "", false) { }

        #region [ EVENTOS ]

        /// <summary>
        /// Order matters here. Views are bound and events attached first. Validation is then
        /// prepared, which fills FormElements. Labels are rewritten from FormElements, and only
        /// then are the data loaded into the fields.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // When FechandoActivity reports true, setup stops before any layout is set or event is
            // attached.
            if (FechandoActivity())
            {
                return;
            }

            SetContentView(Resource.Layout.form_insumo_aplicado);

            idParceiro = Convert.ToInt64(Intent.GetStringExtra("idParceiro"));
            idAtendimento = Convert.ToInt64(Intent.GetStringExtra("idAtendimento"));
            // An empty extra is treated like a missing one, so the form opens in create mode.
            if (!Intent.GetStringExtra("idInsumoAplicado").IsNullOrEmpty())
            {
                idInsumoAplicado = Convert.ToInt64(Intent.GetStringExtra("idInsumoAplicado"));
            }

            ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES = configuracaoDAO.GetConfiguracaoBool(DCConfiguracao.ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES, "1");

            ovTXT_Safra.Click += ovTXT_Safra_Click;
            ovTXT_Propriedade.Click += ovTXT_Propriedade_Click;
            ovTXT_PlanoCultivo.Click += ovTXT_PlanoCultivo_Click;
            ovTXT_ClasseProduto.Click += ovTXT_ClasseProduto_Click;
            ovTXT_Produto.Click += ovTXT_Produto_Click;
            // Area and dose share one handler, so leaving either field recomputes the total and
            // the purchase units.
            ovTXT_Area.FocusChange += ovTXT_Area_FocusChange;
            ovTXT_Dosagem.FocusChange += ovTXT_Area_FocusChange;
            ovTXT_Unidades.FocusChange += ovTXT_Unidades_FocusChange;
            // Leaving the total field runs the reverse calculation, which derives the area from
            // total and dose.
            ovTXT_Total.FocusChange += OvTXT_Total_FocusChange;

            string unidadeMdidaArea = MobileContext.Instance.getUnidadeMedidaAreaConfig();
            string unidadeMedidaProdutividade = MobileContext.Instance.getUnidadeDeMedidaProdutividade().sigla;
            string simboloMonetario = DCConfiguracoesMonetarias.GetNumberFormatter().CurrencySymbol;
            // When the setting is on, the total field is locked so that the quantity cannot be
            // typed straight in. Otherwise it keeps the state the layout gives it.
            if (ConfiguracaoRepository.Instance.GetConfiguracaoBool(DCConfiguracao.INSUMOAPLICADO_BLOQUEIA_EDICAO_CAMPO_QTD, "1")) ovTXT_Total.Enabled = false;

            // A missing parameter is treated as "0", so the property becomes required only when
            // the parameter is exactly "1".
            if ((DataUtils.GetParameterValue("ASSISTTEC_REQUER_PROPRIEDADE", Contexto.Instance.IDFilial) ?? "0") == "1")
            {
                ovTXT_Propriedade.attr_isRequired = true;
                requerPropriedade = true;
            }

            // This must run before the label loop, because it is what fills FormElements.
            PreparaValidacao();

            // Replaces the placeholders MEDIDA_AREA, MEDIDA_PRODUTIVIDADE and SIMBOLO_MONETARIO in
            // every form label with the configured area unit, yield unit and currency symbol. For
            // the currency symbol, its last character is dropped first.
            foreach (var elForm in FormElements)
            {
                elForm.Label.Text = elForm.Label.Text.ReplaceDC("MEDIDA_AREA", unidadeMdidaArea);
                elForm.Label.Text = elForm.Label.Text.ReplaceDC("MEDIDA_PRODUTIVIDADE", unidadeMedidaProdutividade);
                elForm.Label.Text = elForm.Label.Text.ReplaceDC("SIMBOLO_MONETARIO", simboloMonetario.Substring(0, simboloMonetario.Length - 1));
            }

            PreencheDados();
        }

        /// <summary>
        /// Only the loss of focus triggers the recalculation, so typing in the total field does not
        /// rewrite the area on every keystroke.
        /// </summary>
        private void OvTXT_Total_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (!e.HasFocus)
            {
                FazCalculoPorQuantidadeTotal();
            }
        }

        /// <summary>
        /// Reformats the typed number of purchase units when the field loses focus and holds text.
        /// The step is the product's quantidadeFracao when it is positive, and 1 otherwise,
        /// including when no product is chosen.
        /// </summary>
        private void ovTXT_Unidades_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus || string.IsNullOrEmpty(((TextView)sender).Text))
            {
                return;
            }

            // Text that does not parse becomes 0, through GetValueOrDefault.
            var compra = ((TextView)sender).Text.ToDecimal().GetValueOrDefault();
            decimal unidadeFracionada = 1;

            if (produtoSelecionado != null)
            {
                if (produtoSelecionado.quantidadeFracao != null)
                {
                    if (produtoSelecionado.quantidadeFracao > 0)
                    {
                        unidadeFracionada = (decimal)produtoSelecionado.quantidadeFracao;
                    }
                }
            }

            // With a step of 1, the value is only reformatted to the step's decimal places. With
            // any other step, a value that is not already a multiple is replaced by
            // RegraGeral.getProximoMultiplo for that step.
            if (unidadeFracionada == 1)
            {
                ovTXT_Unidades.Text = compra.ToNumero(unidadeFracionada.GetNumeroCasasDecimais());
            }
            else
            {
                if (!RegraGeral.isMultiplo(compra, unidadeFracionada))
                {
                    ovTXT_Unidades.Text = RegraGeral.getProximoMultiplo(compra, unidadeFracionada).Value.ToNumero(unidadeFracionada.GetNumeroCasasDecimais());
                }
                else
                {
                    ovTXT_Unidades.Text = compra.ToNumero(unidadeFracionada.GetNumeroCasasDecimais());
                }
            }
        }

        /// <summary>
        /// Fills the form from the stored record in edit mode, or clears it in create mode.
        /// Purchase units are shown from the stored value, but the purchase-quantity field is
        /// recomputed from area and dose rather than read from the record.
        /// </summary>
        public void PreencheDados()
        {
            if (idInsumoAplicado != null)
            {
                // The tuple carries the record in Item1, a success flag in Item2 and a message in
                // Item3. The message is shown even on success, and on failure the form stays
                // empty.
                var result = RegraInsumoAplicado.findInsumoAplicado(idInsumoAplicado.Value, true);
                DCUtils.MostraMensagem(String.Empty, result.Item3);
                if (!result.Item2) { return; }
                insumoAplicado = result.Item1;

                // Must come before the arithmetic below, because it sets produtoSelecionado, which
                // the code dereferences.
                InicializaSeletores();

                ovTXT_Area.Text = insumoAplicado.area.ToMetros();
                // The dose is shown with three decimal places, and the total quantity below with
                // two.
                ovTXT_Dosagem.Text = insumoAplicado.quantidade.ToNumero(3);
                ovTXT_Observacao.Text = insumoAplicado.observacao;
                ovTXT_DataAplicacao.Text = insumoAplicado.dataaplicacao == null ? "" : Convert.ToDateTime(insumoAplicado.dataaplicacao).ToShortDateString();
                ovTXT_Valor.Text = insumoAplicado.valor == null ? "" : string.Format(DCConfiguracoesMonetarias.GetNumberFormatter(false), "{0:C}", insumoAplicado.valor.Value);

                // A null or non-positive fraction falls back to 1. For example, quantidadeFracao
                // 0.5 keeps 0.5 as the step, while null gives 1.
                decimal quantidadeFracionaProduto = produtoSelecionado.quantidadeFracao > 0 ? produtoSelecionado.quantidadeFracao.Value : 1;
                var numeroCasasDecimaisProduto = quantidadeFracionaProduto.GetNumeroCasasDecimais();

                ((CustomFormEditText)ovTXT_Compra).SetCasasDecimais(numeroCasasDecimaisProduto);
                ((CustomFormEditText)ovTXT_Unidades).SetCasasDecimais(numeroCasasDecimaisProduto);

                ovTXT_Unidades.Text = insumoAplicado.numerodeunidadesdoproduto.ToNumero(quantidadeFracionaProduto.GetNumeroCasasDecimais());
                ovTXT_Total.Text = insumoAplicado.QuantidadeTotal.ToNumero(2);

                // The area and dose are read back from the texts just written, so they carry the
                // formatting applied by ToMetros and ToNumero(3).
                decimal u = ovTXT_Area.Text.ToDecimal().GetValueOrDefault();
                decimal d = ovTXT_Dosagem.Text.ToDecimal().GetValueOrDefault();
                // A product with no presentation size is treated as size 1 when the unit count is
                // computed.
                decimal f = produtoSelecionado.quantidadeApresentacao ?? 1;
                decimal nroUnidades = RegraInsumoAplicado.CalculaNroUnidades(u, d, f);
                if (!RegraGeral.isMultiplo(nroUnidades, quantidadeFracionaProduto))
                {
                    ovTXT_Compra.Text = RegraGeral.getProximoMultiplo(nroUnidades, quantidadeFracionaProduto).Value.ToNumero(numeroCasasDecimaisProduto);
                }
                else
                {
                    ovTXT_Compra.Text = nroUnidades.ToNumero(numeroCasasDecimaisProduto);
                }

                // Restores the recommendation or planned-input link, so a later save keeps it
                // unless a picker changes it.
                idRecomendacao = insumoAplicado.idrecomendacao;
                idInsumoPlanejado = insumoAplicado.idinsumoplanejado;

                // Called last, once produtoSelecionado is set, so the labels show the product's
                // unit.
                AtualizaUnidadesMedida();
            }
            else
            {
                // Create mode clears only area, dose and notes. The other fields keep the layout's
                // initial content.
                ovTXT_Area.Text = string.Empty;
                ovTXT_Dosagem.Text = string.Empty;
                ovTXT_Observacao.Text = string.Empty;

                idRecomendacao = null;
                idInsumoPlanejado = null;
            }
        }

        /// <summary>
        /// Rebuilds the picker selections from the stored record's ids and descriptions. Property
        /// and planting plan stay null when the record has none.
        /// </summary>
        private void InicializaSeletores()
        {
            ovTXT_Safra.Text = insumoAplicado.safra_descricao;
            safraSelecionado = new Safra()
            {
                idSafra = insumoAplicado.idsafra,
                descricao = insumoAplicado.safra_descricao,
            };

            if (insumoAplicado.idvinculoimobiliario != null)
            {
                ovTXT_Propriedade.Text = insumoAplicado.propriedade_descricao;
                propriedadeSelecionado = new domain.vinculoimobiliario.VinculoImobiliario()
                {
                    idVinculoImobiliario = insumoAplicado.idvinculoimobiliario.Value,
                    propriedade_descricao = insumoAplicado.propriedade_descricao
                };
            }

            if (insumoAplicado.idtalhao != null)
            {
                ovTXT_PlanoCultivo.Text = insumoAplicado.talhao_descricao;
                planoCultivoSelecionado = new PlanoPlantio()
                {
                    idPlanoPlantio = insumoAplicado.idtalhao.Value,
                    descricao = insumoAplicado.talhao_descricao
                };
            }

            ovTXT_Produto.Text = insumoAplicado.produto_descricao;
            // The product is loaded from the repository so that its fraction and presentation
            // sizes are available. If it is not found, a stub is built from the record. The stub
            // has no sizes, so the calculations fall back to 1 for both.
            produtoSelecionado = recomendacaoRep.findProduto(insumoAplicado.idproduto);
            if (produtoSelecionado == null)
            {
                produtoSelecionado = new Produto()
                {
                    idProduto = insumoAplicado.idproduto,
                    descricao = insumoAplicado.produto_descricao,
                    um_sigla = insumoAplicado.sigla,
                    idUnidadeDeMedida = insumoAplicado.idunidadedemedida
                };
            }
        }

        /// <summary>
        /// Rewrites the dose and total labels. With a product, MEDIDA_AREA and MEDIDA_PRODUTIVIDADE
        /// are replaced by the configured area unit and the product's unit. Without one, the
        /// bracketed part is removed.
        /// </summary>
        private void AtualizaUnidadesMedida()
        {
            if (produtoSelecionado != null)
            {
                ovLBL_Dosagem.Text = Resources.GetString(Resource.String.lblVolumeM2)
                                              .ReplaceDC("MEDIDA_AREA", MobileContext.Instance.getUnidadeMedidaAreaConfig())
                                              .ReplaceDC("MEDIDA_PRODUTIVIDADE", produtoSelecionado.um_sigla);
                ovLBL_Total.Text = Resources.GetString(Resource.String.lblQuantidadeTotal).ReplaceDC("MEDIDA_PRODUTIVIDADE", produtoSelecionado.um_sigla);
            }
            else
            {
                // The regex deletes everything from the first whitespace followed by "(" to the
                // last ")". For example, "Dose (X/Y)" becomes "Dose".
                ovLBL_Dosagem.Text = Regex.Replace(Resources.GetString(Resource.String.lblVolumeM2), @"\s\(.*\)", "");
                ovLBL_Total.Text = Regex.Replace(Resources.GetString(Resource.String.lblQuantidadeTotal), @"\s\(.*\)", "");
            }

            // Validation is prepared again because the label texts changed, always with false as
            // the second argument.
            fv.PrepareValidation(FormElements, false);
        }

        /// <summary>
        /// Shared by the area and dose fields. The calculation runs only when the field loses
        /// focus.
        /// </summary>
        private void ovTXT_Area_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (!e.HasFocus)
            {
                FazCalculos();
            }
        }

        /// <summary>
        /// Derives the total quantity from area and dose, and the number of purchase units from
        /// area, dose and the product's presentation size. The unit count is then raised to the
        /// product's fraction step. Nothing happens without a product, because the presentation and
        /// fraction sizes come from it.
        /// </summary>
        private void FazCalculos()
        {
            if (produtoSelecionado == null) return;

            // Empty or invalid text counts as 0, so a blank area gives whatever CalculaTotal
            // returns for 0.
            ovTXT_Total.Text = RegraInsumoAplicado
                               .CalculaTotal(ovTXT_Area.Text.ToDecimal().GetValueOrDefault(), ovTXT_Dosagem.Text.ToDecimal().GetValueOrDefault()).ToNumero(2);

            decimal area = ovTXT_Area.Text.ToDecimal().GetValueOrDefault();
            decimal dosagem = ovTXT_Dosagem.Text.ToDecimal().GetValueOrDefault();
            decimal f1 = produtoSelecionado.quantidadeApresentacao ?? 1;
            decimal nroUnidades = RegraInsumoAplicado.CalculaNroUnidades(area, dosagem, f1);

            // The step is the product's quantidadeFracao when it is positive, and 1 otherwise.
            decimal f2 = 1;
            if (produtoSelecionado.quantidadeFracao != null)
            {
                if (produtoSelecionado.quantidadeFracao > 0)
                {
                    f2 = (decimal)produtoSelecionado.quantidadeFracao;
                }
            }

            var numeroCasasDecimais = f2.GetNumeroCasasDecimais();
            ((CustomFormEditText)ovTXT_Compra).SetCasasDecimais(numeroCasasDecimais);
            ((CustomFormEditText)ovTXT_Unidades).SetCasasDecimais(numeroCasasDecimais);

            // A count that is not a multiple of the step is replaced by
            // RegraGeral.getProximoMultiplo. An exact multiple is kept as it is.
            if (!RegraGeral.isMultiplo(nroUnidades, f2))
            {
                ovTXT_Compra.Text = RegraGeral.getProximoMultiplo(nroUnidades, f2).Value.ToNumero(numeroCasasDecimais);
            }
            else
            {
                ovTXT_Compra.Text = nroUnidades.ToNumero(numeroCasasDecimais);
            }

            // The units field is overwritten with the purchase quantity, so a manually typed unit
            // count is lost whenever area or dose is edited.
            ovTXT_Unidades.Text = ovTXT_Compra.Text;
        }

        /// <summary>
        /// Reverse of FazCalculos. The area is derived from the total divided by the dose, and the
        /// purchase units are then recomputed exactly as in FazCalculos. The total itself is not
        /// rewritten.
        /// </summary>
        private void FazCalculoPorQuantidadeTotal()
        {
            if (produtoSelecionado == null) return;

            // A zero or blank dose yields area "0" rather than dividing by zero. For example,
            // total 300 and dose 2.5 give an area of 120, formatted by ToMetros.
            ovTXT_Area.Text = ovTXT_Dosagem.Text.ToDecimal().GetValueOrDefault() == 0 ? "0" : (ovTXT_Total.Text.ToDecimal().GetValueOrDefault() / ovTXT_Dosagem.Text.ToDecimal().GetValueOrDefault()).ToMetros();

            decimal area = ovTXT_Area.Text.ToDecimal().GetValueOrDefault();
            decimal dosagem = ovTXT_Dosagem.Text.ToDecimal().GetValueOrDefault();
            decimal f1 = produtoSelecionado.quantidadeApresentacao ?? 1;
            decimal nroUnidades = RegraInsumoAplicado.CalculaNroUnidades(area, dosagem, f1);

            decimal f2 = 1;
            if (produtoSelecionado.quantidadeFracao != null)
            {
                if (produtoSelecionado.quantidadeFracao > 0)
                {
                    f2 = (decimal)produtoSelecionado.quantidadeFracao;
                }
            }

            var numeroCasasDecimais = f2.GetNumeroCasasDecimais();
            ((CustomFormEditText)ovTXT_Compra).SetCasasDecimais(numeroCasasDecimais);
            ((CustomFormEditText)ovTXT_Unidades).SetCasasDecimais(numeroCasasDecimais);

            if (!RegraGeral.isMultiplo(nroUnidades, f2))
            {
                ovTXT_Compra.Text = RegraGeral.getProximoMultiplo(nroUnidades, f2).Value.ToNumero(numeroCasasDecimais);
            }
            else
            {
                ovTXT_Compra.Text = nroUnidades.ToNumero(numeroCasasDecimais);
            }

            ovTXT_Unidades.Text = ovTXT_Compra.Text;
        }

        /// <summary>
        /// Every editing action is hidden when the visit may not be edited retroactively. Delete
        /// also needs an existing record, which means idInsumoAplicado is set.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
            {
                return false;
            }

            MenuInflater.Inflate(Resource.Menu.form_salvar_cancelar_excluir, menu);
            menu.FindItem(Resource.Id.item_confirmar).SetVisible(permiteEditarAtendimentoRetroativo);
            var item_excluir = menu.FindItem(Resource.Id.item_excluir);
            item_excluir.SetVisible(idInsumoAplicado != null && permiteEditarAtendimentoRetroativo);
            menu.FindItem(Resource.Id.item_selecionar).SetVisible(permiteEditarAtendimentoRetroativo);
            menu.FindItem(Resource.Id.item_buscar).SetVisible(permiteEditarAtendimentoRetroativo);

            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// Handles confirm, delete, fill from a recommendation and fill from a planned input. All
        /// items fall through to the base handler.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {

            switch (item.ItemId)
            {
                case Resource.Id.item_confirmar:
                    // The activity closes only when Salvar returns true. Failed validation or a
                    // failed save leaves the user on the form.
                    if (Salvar()) Finish();
                    break;
                case Resource.Id.item_excluir:
                    // Deletion runs only from the dialog's positive button. The negative button
                    // does nothing, and the activity stays open.
                    abreConfirmacao(Resource.String.I_lb_titulo_dialog_excluir, Resource.String.mAdicionarAoExcluir, delegate (object s1, Android.Content.DialogClickEventArgs e1)
                    {
                        if (Excluir()) Finish();
                    }, delegate (object s1, Android.Content.DialogClickEventArgs e1) { });
                    break;
                case Resource.Id.item_selecionar:

                    // The current season, property and planting-plan selections are passed as
                    // filters for the recommendation search.
                    long? idSafra = safraSelecionado?.idSafra;
                    long? idVinculoImobiliario = propriedadeSelecionado?.idVinculoImobiliario;
                    long? idTalhao = planoCultivoSelecionado?.idTalhao;

                    listSelectorRecomendacao = recomendacaoRep.findRecomendacoes(idParceiro,
                                                                                idSafra,
                                                                                idVinculoImobiliario,
                                                                                idTalhao);
                    // Picking a recommendation overwrites season, property, plan, class, product,
                    // area and dose. The property, plan and class fields get new text only when
                    // the recommendation has a value, but their selections are always reset to
                    // null first.
                    this.abreSeletorPopup(Resource.String.IR_lb_recomendacao, listSelectorRecomendacao, null, delegate (object s1, AdapterView.ItemClickEventArgs e1)
                    {
                        var itemSelecionado = e1.Parent.GetItemAtPosition(e1.Position);
                        if (itemSelecionado != null)
                        {
                            var cb = itemSelecionado.Cast<Recomendacao>();

                            ovTXT_Safra.Text = cb.safra_descricao;
                            safraSelecionado = new Safra()
                            {
                                idSafra = cb.idSafra.Value,
                                descricao = cb.safra_descricao
                            };

                            propriedadeSelecionado = null;
                            if (cb.idVinculoImobiliario != null)
                            {
                                ovTXT_Propriedade.Text = cb.propriedade_descricao;
                                propriedadeSelecionado = new domain.vinculoimobiliario.VinculoImobiliario()
                                {
                                    idVinculoImobiliario = cb.idVinculoImobiliario.Value,
                                    propriedade_descricao = cb.propriedade_descricao
                                };
                            }

                            planoCultivoSelecionado = null;
                            if (cb.idTalhao != null)
                            {
                                ovTXT_PlanoCultivo.Text = cb.talhao_descricao;
                                planoCultivoSelecionado = new PlanoPlantio()
                                {
                                    idPlanoPlantio = cb.idTalhao.Value,
                                    descricao = cb.talhao_descricao
                                };
                            }

                            classeProdutoSelecionado = null;
                            if (cb.idClasseProduto != null)
                            {
                                ovTXT_ClasseProduto.Text = cb.classeProduto_descricao;
                                classeProdutoSelecionado = new ClasseProduto()
                                {
                                    idClasseProduto = cb.idClasseProduto.Value,
                                    descricao = cb.classeProduto_descricao
                                };
                            }

                            ovTXT_Produto.Text = cb.produto_descricao;
                            // The full product is looked up for its sizes. If it is missing, a
                            // stub is built from the recommendation's destination unit, and both
                            // sizes then default to 1.
                            produtoSelecionado = recomendacaoRep.findProduto(cb.idProduto.Value);
                            if (produtoSelecionado == null)
                            {
                                produtoSelecionado = new Produto()
                                {
                                    idProduto = cb.idProduto.Value,
                                    descricao = cb.produto_descricao,
                                    um_sigla = cb.unidadeMedida_descricaoQtDest,
                                    idUnidadeDeMedida = cb.idUnidadeMedidaQtDest
                                };
                            }

                            // When the area field has focus, the value is scaled by ten to the
                            // power of the field's decimal places before formatting. For example,
                            // 12.5 with two places becomes 1250. Otherwise the value is formatted
                            // as it is.
                            if (ovTXT_Area.IsFocused)
                            {
                                ovTXT_Area.Text = (cb.area * (decimal)Math.Pow(10, ovTXT_Area.GetCasasDecimais())).ToMetros();
                            }
                            else
                            {
                                ovTXT_Area.Text = cb.area.ToMetros();
                            }

                            if (ovTXT_Dosagem.IsFocused)
                            {
                                ovTXT_Dosagem.Text = (cb.quantidade * (decimal)Math.Pow(10, ovTXT_Dosagem.GetCasasDecimais())).ToNumero(3);
                            }
                            else
                            {
                                ovTXT_Dosagem.Text = (cb.quantidade).ToNumero(3);
                            }

                            // Labels are updated before the recalculation, and the recalculation
                            // runs after area and dose are filled, so the total and units follow
                            // the new product.
                            AtualizaUnidadesMedida();
                            FazCalculos();

                            // Links the record to the recommendation and unlinks any planned
                            // input.
                            idRecomendacao = cb.idRecomendacao;
                            idInsumoPlanejado = null;
                        }

                    }, () => DBNull.Value);
                    break;
                case Resource.Id.item_buscar:
                    // Planned inputs require a season, and without one only a required-field
                    // message is shown.
                    if (safraSelecionado != null)
                    {
                        // The planned inputs come from the repository for this season, partner and
                        // optional property. The numeric mask is applied only to these repository
                        // items.
                        listSelectorInsumoPlanejado = insumoPlanejadoRep.FindInsumosPlanejados(safraSelecionado.idSafra, idParceiro, propriedadeSelecionado?.idVinculoImobiliario);
                        string mascara = MobileContext.Instance.getConfiguracaoMascaraNumerica();
                        listSelectorInsumoPlanejado.ForEach(x => x.CONFIG_MASCARA_NUMERICA = mascara);

                        // Adds the planned inputs from plans held in the current visit. Only plans
                        // that are not deleted and that match season, partner and the selected
                        // property are used, so none match when no property is chosen. A visit
                        // item is added only when no item with the same idInsumoPlanejado is
                        // already listed, so repository entries take precedence.
                        if (RegraAtendimento.atendimento.listPlanoDeInsumo != null && RegraAtendimento.atendimento.listPlanoDeInsumo.Count() > 0)
                        {
                            var listPlanoDeInsumo = RegraAtendimento.atendimento.listPlanoDeInsumo.Where(o => !o.excluido && o.idSafra == safraSelecionado.idSafra
                                                                                    && o.idParceiro == idParceiro && propriedadeSelecionado != null && o.idVinculoImobiliario == propriedadeSelecionado.idVinculoImobiliario);
                            if (listPlanoDeInsumo != null && listPlanoDeInsumo.Count() > 0)
                            {
                                List<PlanoDeInsumo> listaTempPlano = listPlanoDeInsumo.ToList();
                                List<InsumoPlanejado> listaIInsumoPlanejado = new List<InsumoPlanejado>();
                                foreach (PlanoDeInsumo pi in listaTempPlano)
                                {
                                    if (pi.listInsumoPlanejado != null)
                                        listaIInsumoPlanejado = listaIInsumoPlanejado.Union(pi.listInsumoPlanejado).ToList();
                                }

                                foreach (InsumoPlanejado ip in listaIInsumoPlanejado)
                                {
                                    var itemCabf = listSelectorInsumoPlanejado.Where(o => o.idInsumoPlanejado == ip.idInsumoPlanejado);
                                    if ((itemCabf == null) || itemCabf.Count() <= 0)
                                    {
                                        listSelectorInsumoPlanejado.Add(ip);
                                    }
                                }
                            }
                        }

                        // Picking a planned input keeps the current season and overwrites
                        // property, class, product, area and dose. The planting plan is left as it
                        // was.
                        this.abreSeletorPopup(Resource.String.IP_lb_plano_de_insumo, listSelectorInsumoPlanejado, null, delegate (object s1, AdapterView.ItemClickEventArgs e1)
                        {
                            var itemSelecionado = e1.Parent.GetItemAtPosition(e1.Position);
                            if (itemSelecionado != null)
                            {
                                var cb = itemSelecionado.Cast<InsumoPlanejado>();

                                ovTXT_Safra.Text = safraSelecionado.descricao;
                                safraSelecionado = new Safra() { idSafra = safraSelecionado.idSafra, descricao = safraSelecionado.descricao };

                                propriedadeSelecionado = null;
                                if (cb.idVinculoImobiliario != null)
                                {
                                    ovTXT_Propriedade.Text = cb.propriedade_descricao;
                                    propriedadeSelecionado = new domain.vinculoimobiliario.VinculoImobiliario()
                                    {
                                        idVinculoImobiliario = cb.idVinculoImobiliario.Value,
                                        propriedade_descricao = cb.propriedade_descricao
                                    };
                                }

                                classeProdutoSelecionado = null;
                                if (cb.idClasseProduto != null)
                                {
                                    ovTXT_ClasseProduto.Text = cb.classeProduto_descricao;
                                    classeProdutoSelecionado = new ClasseProduto()
                                    {
                                        idClasseProduto = cb.idClasseProduto.Value,
                                        descricao = cb.classeProduto_descricao
                                    };
                                }

                                ovTXT_Produto.Text = cb.produto_descricao;
                                produtoSelecionado = recomendacaoRep.findProduto(cb.idProduto);
                                if (produtoSelecionado == null)
                                {
                                    // This fallback stub carries no idUnidadeDeMedida, unlike the
                                    // recommendation path.
                                    produtoSelecionado = new Produto()
                                    {
                                        idProduto = cb.idProduto,
                                        descricao = cb.produto_descricao,
                                        um_sigla = cb.um_sigla
                                    };
                                }

                                if (ovTXT_Area.IsFocused)
                                {
                                    ovTXT_Area.Text = (cb.area * (decimal)Math.Pow(10, ovTXT_Area.GetCasasDecimais())).ToMetros();
                                }
                                else
                                {
                                    ovTXT_Area.Text = cb.area.ToMetros();
                                }

                                if (ovTXT_Dosagem.IsFocused)
                                {
                                    ovTXT_Dosagem.Text = (cb.dose * (decimal)Math.Pow(10, ovTXT_Dosagem.GetCasasDecimais())).ToNumero(3);
                                }
                                else
                                {
                                    ovTXT_Dosagem.Text = (cb.dose).ToNumero(3);
                                }

                                // FazCalculos already sets the units from the rounded purchase
                                // quantity. The block below rounds that value again using the same
                                // fraction step.
                                AtualizaUnidadesMedida();
                                FazCalculos();

                                decimal unidadeFracionada = 1;
                                if (produtoSelecionado != null)
                                {
                                    if (produtoSelecionado.quantidadeFracao != null)
                                    {
                                        if (produtoSelecionado.quantidadeFracao > 0)
                                        {
                                            unidadeFracionada = (decimal)produtoSelecionado.quantidadeFracao;
                                        }
                                    }
                                }
                                decimal quantidadeCompra = ovTXT_Unidades.Text.IsNullOrEmpty() ? 0 : ovTXT_Unidades.Text.ToDecimal().GetValueOrDefault();

                                // Arredonda para o múltiplo da unidade fracionada
                                if (unidadeFracionada == 1)
                                {
                                    ovTXT_Unidades.Text = (quantidadeCompra).ToNumero(unidadeFracionada.GetNumeroCasasDecimais());
                                }
                                else
                                {
                                    if (!RegraGeral.isMultiplo(quantidadeCompra, unidadeFracionada))
                                    {
                                        ovTXT_Unidades.Text = RegraGeral.getProximoMultiplo(quantidadeCompra, unidadeFracionada).Value.ToNumero(unidadeFracionada.GetNumeroCasasDecimais());
                                    }
                                    else
                                    {
                                        ovTXT_Unidades.Text = (quantidadeCompra).ToNumero(unidadeFracionada.GetNumeroCasasDecimais());
                                    }
                                }

                                // Links the record to the planned input and unlinks any
                                // recommendation. The value field is then filled from the plan's
                                // total value, parsed with the two-decimal numeric-mask formatter.
                                idRecomendacao = null;
                                idInsumoPlanejado = cb.idInsumoPlanejado;

                                ovTXT_Valor.Text = (Convert.ToDecimal(cb.planoinsumo_valortotal, DCConfiguracoesMascaraNumerica.GetNumberFormatter(2))).ToNumero(2);
                            }
                        }, () => DBNull.Value);
                    }
                    else
                    {
                        DCUtils.MostraMensagem(String.Empty, GetString(Resource.String.errRequiredField, new Java.Lang.Object[] { safraSelecionado == null ? GetString(Resource.String.ISAF_lb_titulo) : GetString(Resource.String.IPROP_lb_titulo) }));
                    }
                    (ovTXT_Produto as CustomFormEditText).attr_isRequired = true;

                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Builds FormElements from the form table. Validation is then prepared with the negation
        /// of the retroactive-edit permission.
        /// </summary>
        private void PreparaValidacao()
        {
            FormElements = el.ItensMenu(ovTBL_Parent, false);
            fv.PrepareValidation(FormElements, !permiteEditarAtendimentoRetroativo);
        }

        /// <summary>
        /// The season list is loaded through DroidUtils.ExecuteTask for the business group and the
        /// visit start date, and the picker opens after the await.
        /// </summary>
        async void ovTXT_Safra_Click(object sender, EventArgs e)
        {
            listSelectorSafra = await DroidUtils.ExecuteTask<List<Safra>>(() =>
            {
                return safraRep.findSafrasDoGrupo(MobileContext.Instance.getIdGrupoEmpresarial(), RegraAtendimento.atendimento.dataInicio);
            });

            this.abreSeletorPopup(Resource.String.ISAF_lb_titulo, listSelectorSafra, (View)sender, delegate (object s1, AdapterView.ItemClickEventArgs e1)
            {
                var item = e1.Parent.GetItemAtPosition(e1.Position);
                // A new season clears the planting plan and its list, because plans depend on the
                // season. It also enables the property field, but the chosen property is kept.
                safraSelecionado = item.Cast<Safra>();
                ((EditText)sender).Text = safraSelecionado.descricao;
                planoCultivoSelecionado = null;
                listSelectorPlanoCultivo = null;
                ovTXT_PlanoCultivo.Text = null;
                ovTXT_Propriedade.Enabled = true;
            }, () => DBNull.Value);
        }

        /// <summary>
        /// Requires a season. The location filter is -1 unless location validation is on and the
        /// visit has a location, in which case the visit's location is used.
        /// </summary>
        async void ovTXT_Propriedade_Click(object sender, EventArgs e)
        {
            if (safraSelecionado != null)
            {
                long? idLocal = -1;
                if (ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES)
                {
                    if (RegraAtendimento.atendimento.idLocal != null)
                    {
                        idLocal = RegraAtendimento.atendimento.idLocal;
                    }
                }

                listSelectorPropriedade = await DroidUtils.ExecuteTask<List<domain.vinculoimobiliario.VinculoImobiliario>>(() =>
                {
                    return vinculoImobiliarioRep.FindPropriedadesParceiroAssistenciaTecnica(idParceiro, true, true, idLocal, -1);
                });

                this.abreSeletorPopup(Resource.String.IPROP_lb_titulo, listSelectorPropriedade, (View)sender, delegate (object s1, AdapterView.ItemClickEventArgs e1)
                {
                    var item = e1.Parent.GetItemAtPosition(e1.Position);
                    propriedadeSelecionado = item.Cast<domain.vinculoimobiliario.VinculoImobiliario>();
                    ((EditText)sender).Text = propriedadeSelecionado.propriedade_descricao;
                    // Clearing the visit's listPlanoPlantio also removes the unsaved plans that
                    // the planting-plan picker would otherwise merge in for this visit.
                    RegraAtendimento.atendimento.listPlanoPlantio = null;
                    listSelectorPlanoCultivo = null;

                    planoCultivoSelecionado = null;

                    listSelectorPlanoCultivo = null;
                    ovTXT_PlanoCultivo.Text = null;
                }, () => DBNull.Value, null, delegate (object s1, Android.Content.DialogClickEventArgs e1)
                    {
                        // Clearing the property in the picker also clears the planting plan, which
                        // depends on it.
                        propriedadeSelecionado = null;

                        planoCultivoSelecionado = null;
                        listSelectorPlanoCultivo = null;
                        ovTXT_PlanoCultivo.Text = null;
                    });
            }
            else
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.errRequiredField, new Java.Lang.Object[] { safraSelecionado == null ? GetString(Resource.String.ISAF_lb_titulo) : GetString(Resource.String.IPROP_lb_titulo) }));
            }
        }

        /// <summary>
        /// Needs both season and property. The plans come from the repository and are merged with
        /// the visit's non-deleted plans for the same season and property.
        /// </summary>
        void ovTXT_PlanoCultivo_Click(object sender, EventArgs e)
        {
            if (safraSelecionado != null && propriedadeSelecionado != null)
            {
                // Because the list is reset just above, the repository query below runs every time
                // the picker opens.
                listSelectorPlanoCultivo = new List<PlanoPlantio>();

                if ((listSelectorPlanoCultivo ?? new List<PlanoPlantio>()).Count == 0)
                {
                    listSelectorPlanoCultivo = planoPlantioRep.findPlanosDePlantio(safraSelecionado.idSafra, propriedadeSelecionado.idVinculoImobiliario);
                }

                if (RegraAtendimento.atendimento.listPlanoPlantio != null)
                {
                    List<PlanoPlantio> listPlanodePlantio = null;

                    var listPlanodePlantioTemp = RegraAtendimento.atendimento.listPlanoPlantio.Where(s => !s.excluido &&
                                                                                                            s.idSafra == safraSelecionado.idSafra &&
                                                                                                            s.idVinculoImobiliario == propriedadeSelecionado.idVinculoImobiliario);
                    if (listPlanodePlantioTemp != null && listPlanodePlantioTemp.Count() > 0)
                    {
                        listPlanodePlantio = listPlanodePlantioTemp.ToList();

                        // The visit's plans come first in the union, and grouping by
                        // idPlanoPlantio then keeping the first entry makes a visit plan win over
                        // a repository plan with the same id. Deleted repository plans are
                        // dropped.
                        listSelectorPlanoCultivo = listPlanodePlantio.Union(listSelectorPlanoCultivo.Where(s => !s.excluido)).GroupBy(s => s.idPlanoPlantio).Select(s => s.FirstOrDefault()).ToList();
                    }
                }

                this.abreSeletorPopup(Resource.String.IPLT_lb_titulo, listSelectorPlanoCultivo, (View)sender, delegate (object s1, AdapterView.ItemClickEventArgs e1)
                {
                    var item = e1.Parent.GetItemAtPosition(e1.Position);
                    planoCultivoSelecionado = item.Cast<PlanoPlantio>();
                    ((EditText)sender).Text = planoCultivoSelecionado.talhao_descricao;
                    // Choosing a plan copies its area into the form and recomputes the total and
                    // the units.
                    ovTXT_Area.Text = planoCultivoSelecionado.area.ToMetros();
                    FazCalculos();
                }, () => DBNull.Value, null, delegate (object s1, Android.Content.DialogClickEventArgs e1)
                {
                    // Clearing the plan sets the area text to "0" but does not recompute the total
                    // or units.
                    planoCultivoSelecionado = null;
                    ovTXT_Area.Text = "0";
                });
            }
            else
            {
                DCUtils.MostraMensagem(String.Empty, GetString(Resource.String.errRequiredField, new Java.Lang.Object[] { safraSelecionado == null ? GetString(Resource.String.ISAF_lb_titulo) : GetString(Resource.String.IPROP_lb_titulo) }));
            }
        }

        void ovTXT_ClasseProduto_Click(object sender, EventArgs e)
        {
            // The class list is scoped to the business group. Choosing or clearing a class resets
            // the product and its unit labels, because products are filtered by class.
            listSelectorClasseProduto = classeProdutoRep.findClasseProdutoPorDescricao(MobileContext.Instance.getIdGrupoEmpresarial());

            this.abreSeletorPopup(Resource.String.ICP_lb_titulo, listSelectorClasseProduto, (View)sender, delegate (object s1, AdapterView.ItemClickEventArgs e1)
            {
                var item = e1.Parent.GetItemAtPosition(e1.Position);
                classeProdutoSelecionado = item.Cast<ClasseProduto>();
                ((EditText)sender).Text = classeProdutoSelecionado.descricao;
                produtoSelecionado = null;
                ovTXT_Produto.Text = null;
                AtualizaUnidadesMedida();
            }, () => DBNull.Value, null, delegate (object s1, Android.Content.DialogClickEventArgs e1)
            {
                classeProdutoSelecionado = null;
                produtoSelecionado = null;
                ovTXT_Produto.Text = null;
                AtualizaUnidadesMedida();
            });
        }

        void ovTXT_Produto_Click(object sender, EventArgs e)
        {
            // With no class chosen, id 0 is passed as the class filter.
            listSelectorProduto = recomendacaoRep.findProdutos(classeProdutoSelecionado == null ? 0 : classeProdutoSelecionado.idClasseProduto);

            this.abreSeletorPopup(Resource.String.IPRD_lb_titulo, listSelectorProduto, (View)sender, delegate (object s1, AdapterView.ItemClickEventArgs e1)
            {
                var item = e1.Parent.GetItemAtPosition(e1.Position);
                produtoSelecionado = item.Cast<Produto>();
                ((EditText)sender).Text = produtoSelecionado.descricao;
                AtualizaUnidadesMedida();
                // A product picked by hand drops any recommendation or planned-input link. Totals
                // are not recomputed until area or dose loses focus.
                idRecomendacao = null;
                idInsumoPlanejado = null;
            }, () => DBNull.Value);
        }

        /// <summary>
        /// Copies the selections and field texts into the record, reusing the loaded record in edit
        /// mode. It needs a season and a product, and area, dose and total must parse, because
        /// their .Value is read directly.
        /// </summary>
        private void AssociaValoresCampos()
        {
            insumoAplicado = insumoAplicado ?? new domain.insumoaplicado.InsumoAplicado();

            // A new record gets id 0.
            insumoAplicado.idinsumoaplicado = idInsumoAplicado != null ? idInsumoAplicado.Value : 0;
            insumoAplicado.idatendimento = RegraAtendimento.atendimento.idAtendimento;
            insumoAplicado.idsafra = safraSelecionado.idSafra;
            insumoAplicado.safra_descricao = safraSelecionado.descricao;
            insumoAplicado.propriedade_descricao = propriedadeSelecionado != null ? propriedadeSelecionado.propriedade_descricao : null;
            insumoAplicado.idtalhao = planoCultivoSelecionado?.idPlanoPlantio;
            insumoAplicado.talhao_descricao = planoCultivoSelecionado != null ? planoCultivoSelecionado.descricao : null;
            insumoAplicado.idunidadedemedida = produtoSelecionado.idUnidadeDeMedida;
            insumoAplicado.idproduto = produtoSelecionado.idProduto;
            insumoAplicado.sigla = produtoSelecionado.um_sigla;
            insumoAplicado.produto_descricao = produtoSelecionado.descricao;
            insumoAplicado.area = ovTXT_Area.Text.ToDecimal().Value;

            insumoAplicado.quantidade = ovTXT_Dosagem.Text.ToDecimal().Value;
            insumoAplicado.dataaplicacao = !ovTXT_DataAplicacao.Text.IsNullOrEmpty() ? DateTime.Parse(ovTXT_DataAplicacao.Text) : (DateTime?)null;
            // The unit count stays nullable, so a blank units field is stored as null.
            insumoAplicado.numerodeunidadesdoproduto = ovTXT_Unidades.Text.ToDecimal();

            // The value is set only when the field has text, so clearing the field keeps the
            // record's previous value.
            if (!string.IsNullOrEmpty(ovTXT_Valor.Text))
            {
                insumoAplicado.valor = DCConfiguracoesMonetarias.ParseCurrency(ovTXT_Valor.Text, DCConfiguracoesMonetarias.GetNumberFormatter(false));
            }
            // The area unit id comes from the AREA setting first, then from the AREA parameter,
            // then from the context's area unit.
            string idUnidadeMedidaArea = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.AREA)?.valor;
            long? idUnidadeMedidaAreaEscolhida;
            if (string.IsNullOrEmpty(idUnidadeMedidaArea))
            {
                string defaultValue = DCParametro.getParameterValue("AREA");
                if (string.IsNullOrEmpty(defaultValue))
                {
                    idUnidadeMedidaAreaEscolhida = MobileContext.Instance.getUnidadeDeMedidaArea().idUnidadeDeMedida;
                }
                else {
                    idUnidadeMedidaAreaEscolhida = Convert.ToInt64(defaultValue);
                }
            }
            else
            {
                idUnidadeMedidaAreaEscolhida = Convert.ToInt64(idUnidadeMedidaArea);
            }

            insumoAplicado.observacao = ovTXT_Observacao.Text.Trim();
            insumoAplicado.idunidadedemedidaarea = idUnidadeMedidaAreaEscolhida.Value;
            // An existing area abbreviation or product abbreviation on the record is kept, and the
            // configured or product value is used only when none is set.
            insumoAplicado.sigla_area = insumoAplicado.sigla_area ?? MobileContext.Instance.getUnidadeMedidaAreaConfig();
            insumoAplicado.sigla = insumoAplicado.sigla ?? produtoSelecionado.um_sigla;

            insumoAplicado.idrecomendacao = idRecomendacao;
            insumoAplicado.idinsumoplanejado = idInsumoPlanejado;

            insumoAplicado.idvinculoimobiliario = propriedadeSelecionado?.idVinculoImobiliario;

            insumoAplicado.QuantidadeTotal = ovTXT_Total.Text.ToDecimal().Value;
        }

        /// <summary>
        /// The save flow is field validation, then the change check, then copying values, then the
        /// business checks, then persisting. When nothing changed, it returns true without saving,
        /// so the activity still closes.
        /// </summary>
        public bool Salvar()
        {
            // Validações de campos digitados/escolhidos no form
            if (!fv.Validate(FormElements)) return false;

            // Requesting focus on the form container comes before any value is read. A field that
            // loses focus because of this runs its focus handler first, so derived fields are
            // recomputed.
            ovTBL_Parent.RequestFocus();

            if (AlterouRegistro())
            {
                AssociaValoresCampos();

                // These checks run on the copied record. A failure returns false after the record
                // has been updated in memory but before it is persisted.
                if (!ValidaDados()) return false;

                var result = RegraInsumoAplicado.SalvarOuAtualizar(insumoAplicado, true);

                if (result.Item1)
                {
                    DCUtils.MostraMensagem(String.Empty, result.Item2);
                }
                else
                {
                    DCUtils.MostraMensagem(String.Empty, result.Item2);
                }

                return result.Item1;
            }

            return true;
        }

        /// <summary>
        /// Area and applied quantity must both be strictly positive. Zero or negative values show
        /// the matching error.
        /// </summary>
        private bool ValidaDados()
        {
            if (insumoAplicado.area <= 0)
            {
                DCUtils.MostraMensagem(String.Empty, Resource.String.err_TamanhoAreaInvalida);
                return false;
            }
            if (insumoAplicado.quantidade <= 0)
            {
                DCUtils.MostraMensagem(String.Empty, Resource.String.err_QtdAplicadaInvalida);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true only when the business layer reports success. An exception is sent to
        /// EnviaInsights and its message is shown, and false keeps the activity open.
        /// </summary>
        private bool Excluir()
        {
            try
            {
                var result = RegraInsumoAplicado.Excluir(insumoAplicado.idinsumoaplicado, true);
                DCUtils.MostraMensagem(String.Empty, result.Item2);
                if (result.Item1 == false)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(String.Empty, "ex.Message: " + ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// A new record always counts as changed. Otherwise the ids of season, property, plan and
        /// product, the area, the dose and the notes are compared with the stored record, and the
        /// first difference returns true. Total, units, date and value are not compared.
        /// </summary>
        private bool AlterouRegistro()
        {
            if (insumoAplicado == null)
            {
                return true;
            }
            if (!safraSelecionado.idSafra.Equals(insumoAplicado.idsafra))
            {
                return true;
            }
            if (!(propriedadeSelecionado != null ? (decimal?)propriedadeSelecionado.idVinculoImobiliario : null).Equals(insumoAplicado.idvinculoimobiliario))
            {
                return true;
            }
            if (!(planoCultivoSelecionado != null ? (decimal?)planoCultivoSelecionado.idPlanoPlantio : null).Equals(insumoAplicado.idtalhao))
            {
                return true;
            }
            if (!(produtoSelecionado != null ? (decimal?)produtoSelecionado.idProduto : null).Equals(insumoAplicado.idproduto))
            {
                return true;
            }
            var area = ovTXT_Area.Text.ToDecimal();
            if (!area.Value.Equals(insumoAplicado.area))
            {
                return true;
            }

            var dosagem = ovTXT_Dosagem.Text.ToDecimal();
            if (!dosagem.Value.Equals(insumoAplicado.quantidade))
            {
                return true;
            }

            // A null stored note is compared as an empty string, so an empty field matches a
            // record without notes.
            if (!ovTXT_Observacao.Text.Equals(insumoAplicado.observacao ?? string.Empty))
            {
                return true;
            }

            return false;
        }

        #endregion
    }
}
