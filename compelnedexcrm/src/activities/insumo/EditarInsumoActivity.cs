/*
 * Creates or edits one planned input item of an input plan on an Android form, and saves or
 * deletes it. OnCreate builds the shared insumoPlanejado from string extras of the intent, reloads
 * the stored record when an id is given, reads configuration and parameters that toggle price
 * rows, a required delivery date and the seed calculator, and wires the field handlers. When a
 * field loses focus with a changed value, its handler calls Recalcula, which hands the raw field
 * texts to RegraInsumo and then rewrites every field from the returned item through
 * PreencheCampos. The produto field and the calculator values returned through a static event feed
 * the same item. The confirm menu runs Salvar, which validates, fills the measure ids, recommended
 * quantity and prices, and persists through RegraInsumo.SalvarOuAtualizar.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.regras.insumo;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.planodeinsumo;
using com.pelnedex.crm.arquitetura.repository.produto;
using global::com.pelnedex.crm.activities.insumo;
using com.pelnedex.crm.contracts.planodeinsumo;
using com.pelnedex.crm.contracts.produto;
using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.domain.insumoplanejado;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.DAO;
using CRM_Mobile.Data.com.pelnedex.arquitetura.cm.geral;

namespace com.pelnedex.crm.activities.insumo
{
    /// <summary>
    /// Because orientation and screen-size changes are handled by the activity, rotating the device
    /// does not recreate it, so the in-memory item and the typed field texts survive rotation with
    /// no saved-state handling.
    /// </summary>
    [Activity(Label = "EditarInsumoActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class EditarInsumoActivity : CRMActivity
    {
        /// <summary>
        /// Product cache, loaded on the first tap on the product field and reused by the popup and
        /// its search filter.
        /// </summary>
        List<Produto> listProdutos;
        IProdutoRepository produtoDao = ProdutoRepository.Instance;

        /// <summary>
        /// Used only in Salvar to read the plan's attendance date for the delivery-date check.
        /// </summary>
        IPlanoDeInsumoRepository planoDao = PlanoDeInsumoRepository.Instance;
        /// <summary>
        /// Starts as an empty Produto so Recalcula, PreencheCampos and Salvar can read it before a
        /// product is loaded or chosen; its idProduto of 0 is why Salvar keeps the item's own
        /// product id in that case.
        /// </summary>
        Produto produto = new Produto();
        /// <summary>
        /// Working copy edited by every handler; RegraInsumo methods return a new instance that
        /// replaces it each time.
        /// </summary>
        InsumoPlanejado insumoPlanejado = new InsumoPlanejado();
        /// <summary>
        /// Upper bound for the area in ValidaAreaDados; if the areaPlano extra is missing it stays
        /// 0, and any positive area is then rejected.
        /// </summary>
        decimal areaPlano = 0;

        /// <summary>
        /// Evaluated when the instance is constructed, from the static atendimento; it decides
        /// whether confirm and delete are shown and is passed, inverted, when form validation is
        /// prepared.
        /// </summary>
        private bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);
        /// <summary>
        /// Defaults to true and is overwritten from configuration in OnCreate; when true, a changed
        /// quantity recomputes the area from the dose.
        /// </summary>
        private bool bolquearCalcauloDose = true;
        /// <summary>
        /// Set in OnCreate from the INSUMOPLANO_REQUER_DATAENTREGA parameter; Salvar fills an empty
        /// delivery date with today when it is true.
        /// </summary>
        private bool dataEntregaObrigatoria = false;
        /// <summary>
        /// Kept apart from the item because loading a stored record replaces insumoPlanejado;
        /// Salvar writes it back into the item before saving.
        /// </summary>
        long idPlanoInsumo = 0;
        /// <summary>
        /// Passed by ref to abreConfirmacao for the delete confirmation.
        /// </summary>
        private AlertDialog.Builder builder;

        /// <summary>
        /// True when the seed calculator configuration value is above 0; it decides whether the
        /// calculator rows may appear for a product.
        /// </summary>
        private bool utilizaCalculadora = false;
        /// <summary>
        /// Passed to RegraInsumo.RecalculaNumeroUnidades to say which field triggered the
        /// recalculation: 1 for recommended quantity, 2 for quantity, 0 for dose or area.
        /// </summary>
        private int tipoCalc = 0;
        /// <summary>
        /// Chooses the sale unit instead of the base unit for the labels and for the sale-unit id
        /// written on save.
        /// </summary>
        private bool exibirUmVenda = DataUtils.ExibirUmVenda();

        /// <summary>
        /// Each of these properties calls FindViewById on every access, so none is valid before
        /// SetContentView in OnCreate.
        /// </summary>
        private EditText ovTXT_Produto => FindViewById<EditText>(Resource.Id._Insumo_Produto);
        private CustomFormEditText ovTXT_Dose => FindViewById<CustomFormEditText>(Resource.Id._Insumo_Dose);
        private EditText ovTXT_Area => FindViewById<EditText>(Resource.Id._Insumo_Area);
        private CustomFormEditText ovTXT_Quantidade => FindViewById<CustomFormEditText>(Resource.Id._Insumo_Quantidade);
        private CustomFormEditText ovTXT_QtdeRecomendada => FindViewById<CustomFormEditText>(Resource.Id._Insumo_QtdeRecomendada);
        private CustomFormEditText ovTXT_EstPropriedade => FindViewById<CustomFormEditText>(Resource.Id._Insumo_EstPropriedade);
        private CustomFormEditText ovTXT_EstRetirar => FindViewById<CustomFormEditText>(Resource.Id._Insumo_EstRetirar);
        private CustomFormEditText ovTXT_NumeroUnidades => FindViewById<CustomFormEditText>(Resource.Id._Insumo_NumeroUnidades);
        private CustomFormEditText ovTXT_Entrega => FindViewById<CustomFormEditText>(Resource.Id._Insumo_DataEntrega);
        private EditText ovTXT_Valor => FindViewById<EditText>(Resource.Id._Insumo_Valor);
        private EditText ovTXT_ValorTotal => FindViewById<EditText>(Resource.Id._Insumo_ValorTotal);
        private TableLayout ovLL_Insumo => FindViewById<TableLayout>(Resource.Id.ll_insumo);
        private LinearLayout ovLL_Valor => FindViewById<LinearLayout>(Resource.Id.ll_Valor);
        private LinearLayout ovLL_ValorTotal => FindViewById<LinearLayout>(Resource.Id.ll_ValorTotal);
        private TableRow ovCheckUtilizaCalculadora => FindViewById<TableRow>(Resource.Id.TR_UtilizaCalculadora);
        private TableRow ovTR_BtnCalculadora => FindViewById<TableRow>(Resource.Id.TR_BtnCalculadora);
        private TableRow ovDoseArea => FindViewById<TableRow>(Resource.Id.Dose_Area_ll);
        private Button ovBT_Calculadora => FindViewById<Button>(Resource.Id.btn_Calculadora);
        private CheckBox ovCB_UtilizaCalculadora => FindViewById<CheckBox>(Resource.Id.checkBox_utilizaCalculadora);
        private TextView ovLB_Dose => FindViewById<TextView>(Resource.Id.Insumo_DoseMedida);
        private TextView ovLB_Quantidade => FindViewById<TextView>(Resource.Id.Insumo_QuantidadeMedida);
        private TextView ovLB_QuantidadeRecomendada => FindViewById<TextView>(Resource.Id.Insumo_QuantidadeRecomendadaMedida);
        private TextView ovLB_NumeroUnidades => FindViewById<TextView>(Resource.Id.Insumo_NumeroUnidadeMedida);

        public EditarInsumoActivity() : base(Resource.String.planosafra, "", false, false)
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Stops before the layout is inflated when the base class reports the screen is
            // closing.
            if (FechandoActivity())
            {
                return;
            }

            SetContentView(Resource.Layout.formulario_Insumo);

            // Every value arrives as a string extra and is parsed with Convert under the current
            // culture; a missing or empty extra leaves the field's default.
            if (!Intent.GetStringExtra("idInsumoPlanejado").IsNullOrEmpty())
            {
                insumoPlanejado.idInsumoPlanejado = Convert.ToInt64(Intent.GetStringExtra("idInsumoPlanejado"));
            }

            if (!Intent.GetStringExtra("idProduto").IsNullOrEmpty())
            {
                insumoPlanejado.idProduto = Convert.ToInt64(Intent.GetStringExtra("idProduto"));
            }

            if (!Intent.GetStringExtra("produto_descricao").IsNullOrEmpty())
            {
                insumoPlanejado.produto_descricao = Intent.GetStringExtra("produto_descricao");
            }

            if (!Intent.GetStringExtra("dose").IsNullOrEmpty())
            {
                insumoPlanejado.dose = Convert.ToDecimal(Intent.GetStringExtra("dose"));
            }

            if (!Intent.GetStringExtra("area").IsNullOrEmpty())
            {
                insumoPlanejado.area = Convert.ToDecimal(Intent.GetStringExtra("area"));
            }

            if (!Intent.GetStringExtra("areaPlano").IsNullOrEmpty())
            {
                areaPlano = Convert.ToDecimal(Intent.GetStringExtra("areaPlano"));
            }

            if (!Intent.GetStringExtra("total").IsNullOrEmpty())
            {
                insumoPlanejado.total = Convert.ToDecimal(Intent.GetStringExtra("total"));
            }

            if (!Intent.GetStringExtra("numeroUnidades").IsNullOrEmpty())
            {
                insumoPlanejado.numeroUnidades = Convert.ToDecimal(Intent.GetStringExtra("numeroUnidades"));
            }

            if (!Intent.GetStringExtra("valor").IsNullOrEmpty())
            {
                insumoPlanejado.valor = Convert.ToDecimal(Intent.GetStringExtra("valor"));
            }

            if (!Intent.GetStringExtra("valor_total").IsNullOrEmpty())
            {
                insumoPlanejado.valor_total = Convert.ToDecimal(Intent.GetStringExtra("valor_total"));
            }

            if (!Intent.GetStringExtra("dataEntrega").IsNullOrEmpty())
            {
                insumoPlanejado.dataEntrega = Intent.GetStringExtra("dataEntrega").ParseDateTime();
            }

            if (!Intent.GetStringExtra("planoinsumo_valortotal").IsNullOrEmpty())
            {
                insumoPlanejado.planoinsumo_valortotal = Convert.ToDecimal(Intent.GetStringExtra("planoinsumo_valortotal"));
            }

            // Stored both in the field and in the item, because the item may be replaced by the
            // stored record just below.
            if (!Intent.GetStringExtra("idPlanoInsumo").IsNullOrEmpty())
            {
                idPlanoInsumo = Convert.ToInt64(Intent.GetStringExtra("idPlanoInsumo"));
                insumoPlanejado.idPlanoInsumo = idPlanoInsumo;
            }

            // For an existing item the stored record replaces the object built from the extras
            // entirely; only areaPlano and the idPlanoInsumo field keep intent values. The
            // returned message is shown whether or not the lookup succeeded.
            if (insumoPlanejado.idInsumoPlanejado != 0)
            {
                Tuple<InsumoPlanejado, bool, string> returnInsumo = RegraInsumo.FindInsumoPlanejado(insumoPlanejado.idPlanoInsumo,
                                                                 insumoPlanejado.idInsumoPlanejado);
                DCUtils.MostraMensagem(string.Empty, returnInsumo.Item3, DCMessagePosition.BOTTOM);
                if (!returnInsumo.Item2)
                {
                    // On failure this returns before configuration, handlers, labels and
                    // FormElements are set up.
                    return;
                }
                insumoPlanejado = returnInsumo.Item1;
            }

            Configuracao configuracao = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.PLANOSAFRA_PERMITEEDITARVALORINSUMOPLANOSAFRA);
            // The configuration value is parsed as a decimal; only a value above 0 enables the
            // price field, otherwise it keeps its layout state.
            if (configuracao != null && Convert.ToDecimal(configuracao.valor) > 0)
            {
                ovTXT_Valor.Enabled = true;
            }

            Configuracao configUtilizaCalculadora = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.PLANOSAFRA_HABILITARCALCULADORADESEMENTES);
            if (configUtilizaCalculadora != null && Convert.ToDecimal(configUtilizaCalculadora.valor) > 0)
            {
                utilizaCalculadora = true;
            }

            // Handlers are attached after the layout is set and the item is loaded, so they read
            // the final insumoPlanejado.
            ovTXT_Produto.Click += ovTXT_Produto_Click;

            ovTXT_QtdeRecomendada.FocusChange += ovTXT_QtdeRecomendada_FocusChange;
          
            ovTXT_EstRetirar.FocusChange += ovTXT_EstRetirar_FocusChange;
            
            ovTXT_EstPropriedade.FocusChange += ovTXT_EstPropriedade_FocusChange;
            ovTXT_Dose.FocusChange += ovTXT_Dose_FocusChange;
            ovTXT_Area.FocusChange += ovTXT_Area_FocusChange;
            ovTXT_Quantidade.FocusChange += ovTXT_Quantidade_FocusChange;
            ovTXT_NumeroUnidades.FocusChange += ovTXT_NumeroUnidades_FocusChange;
            ovTXT_Valor.FocusChange += ovTXT_Valor_FocusChange;
            ovCB_UtilizaCalculadora.Click += OvCB_UtilizaCalculadora_Click;
            ovBT_Calculadora.Click += OvBT_Calculadora_Click;
            try
            {
                Boolean exigeDataEntrega = false;
                // The parameter is read twice, once to test for null and once to compare; a null
                // result keeps the default false, and only the exact text "1" makes the date
                // required.
                if (DataUtils.GetParameterValue("INSUMOPLANO_REQUER_DATAENTREGA", Contexto.Instance.IDFilial, true) != null)
                {
                    exigeDataEntrega = DataUtils.GetParameterValue("INSUMOPLANO_REQUER_DATAENTREGA", Contexto.Instance.IDFilial, true).Equals(
                        "1");
                }

                if (exigeDataEntrega == true)
                {
                    dataEntregaObrigatoria = true;
                    // Marks the date field as required for form validation and makes it focusable
                    // by touch.
                    ovTXT_Entrega.attr_isRequired = true;
                    ovTXT_Entrega.FocusableInTouchMode = true;
                    ovTXT_Entrega.Focusable = true;
                }
                else
                {
                    dataEntregaObrigatoria = false;
                    ovTXT_Entrega.attr_isRequired = false;
                }
            }
            catch
            {
                //ignore
            }

            try
            {
                // Defaults to true, so the price and total rows stay visible when the parameter is
                // absent; only "1" keeps them visible once it is present.
                Boolean exibirInformacoesMonetarias = true;
                if (DataUtils.GetParameterValue("EXIBIR_PRECO_PLANOINSUMO", Contexto.Instance.IDFilial, true) != null)
                {
                    exibirInformacoesMonetarias = DataUtils.GetParameterValue("EXIBIR_PRECO_PLANOINSUMO", Contexto.Instance.IDFilial, true).Equals(
                        "1");
                }

                if (exibirInformacoesMonetarias == true)
                {
                    ovLL_Valor.Visibility = ViewStates.Visible;
                    ovLL_ValorTotal.Visibility = ViewStates.Visible;
                }
                else
                {
                    ovLL_Valor.Visibility = ViewStates.Gone;
                    ovLL_ValorTotal.Visibility = ViewStates.Gone;
                }
            }
            catch
            {
                //ignore
            }

            //Verificar se vai bloquear atualizacao do calculo de dose
            try
            {
                bolquearCalcauloDose = ConfiguracaoRepository.Instance.GetConfiguracaoBool(DCConfiguracao.PLANOSAFRA_BLOQUEARATUALIZACAODECALCULODOCAMPODOSEINSUMOS, "1");
            }
            catch
            {
                //ignore
            }

            // Only an existing item loads its product here; a new item gets its product when the
            // user picks one from the popup.
            if (insumoPlanejado.idInsumoPlanejado != 0)
            {
                try
                {
                    produto = produtoDao.GetPorID(insumoPlanejado.idProduto);
                    if (utilizaCalculadora == true || insumoPlanejado.UtilizaCalculadoraDeSemente == 1)
                    {
                        // The calculator is shown locked on only when the product is a seed with
                        // semente equal to 1 and the stored item was saved using the calculator;
                        // the checkbox is disabled so that mode cannot be switched off for such an
                        // item.
                        if (produto.semente == 1 && insumoPlanejado.UtilizaCalculadoraDeSemente == 1)
                        {
                            ovDoseArea.Visibility = ViewStates.Gone;
                            ovCheckUtilizaCalculadora.Visibility = ViewStates.Visible;
                            ovTR_BtnCalculadora.Visibility = ViewStates.Visible;
                            ovCB_UtilizaCalculadora.Checked = true;
                            ovCB_UtilizaCalculadora.Enabled = false;
                        }


                    }
                    // The stored values are first written into the fields because Recalcula reads
                    // the field texts, not the item; the unit labels are then set from the loaded
                    // product.
                    PreencheCampos();
                    Recalcula(true);
                    AtualizaUnidadeMedida(produto);
                    // Once an item exists its product cannot be changed.
                    ovTXT_Produto.Enabled = false;
                }
                catch (Exception ex)
                {
                    DCUtils.EnviaInsights(ex);
                    DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.BOTTOM);
                }
            }

            string medidaProdutividade = MobileContext.Instance.getUnidadeDeMedidaProdutividade().sigla;
            string medidaArea = MobileContext.Instance.getUnidadeMedidaAreaConfig();
            // The currency symbol from the formatter is used without its last character.
            string simboloMonetario = DCConfiguracoesMonetarias.GetNumberFormatter(true).CurrencySymbol.Substring(0,
                                                                                        DCConfiguracoesMonetarias
                                                                                            .GetNumberFormatter(true)
                                                                                            .CurrencySymbol.Length - 1);
            // FormElements, read from the input table, is reused by Salvar for validation and
            // below for label substitution; the second argument is true when retroactive editing
            // is not allowed.
            FormElements = el.ItensMenu(ovLL_Insumo);
            fv.PrepareValidation(FormElements, !permiteEditarAtendimentoRetroativo);

            //Substitui as unidades de medida na label
            foreach (ItemForm item in FormElements)
            {
                // Each label may carry the placeholders MEDIDA_AREA, MEDIDA_PRODUTIVIDADE and
                // SIMBOLO_MONETARIO, replaced by the area unit, productivity unit and currency
                // symbol.
                item.Label.Text = item.Label.Text.ReplaceDC("MEDIDA_AREA", medidaArea, true);
                item.Label.Text = item.Label.Text.ReplaceDC("MEDIDA_PRODUTIVIDADE", medidaProdutividade, true);
                item.Label.Text = item.Label.Text.ReplaceDC("SIMBOLO_MONETARIO", simboloMonetario, true);
            }

            // This is a static event, so the handler added here is removed when the screen is
            // destroyed.
            InsumoCalculadoraSementeActivity.RetornoCalculadoraSemenete += RetornoCalculadoraSemente;
        }

        /// <summary>
        /// Receives the seed calculator's result. The calculator parameters are copied into the
        /// item so the next launch from OvBT_Calculadora_Click starts pre-filled; quantity and area
        /// go into the fields, and the dose is derived from them. For example, total 120 over area
        /// 40 gives a dose of 3, shown with 4 decimals. With area 0 no dose is set and Recalcula is
        /// not called.
        /// </summary>
        private void RetornoCalculadoraSemente(object sender, ValoresCalculadora e)
            {
                try
                {
                    insumoPlanejado.NumeroDePlantas = e.numeroDePlantas;
                    insumoPlanejado.Espacamento = e.espacamento;
                    insumoPlanejado.FatorDeCorrecao = e.fator;
                    insumoPlanejado.Germinacao = e.germinacao;
                    insumoPlanejado.PesoMilSementes = e.pms;
                    insumoPlanejado.QuantidadeSemente = e.quantidade;
                    insumoPlanejado.SementesMetroLinear = e.sementeMetroLinear;

                    ovTXT_Quantidade.Text = e.quantidadeTotal.ToNumero(3, false, forceHideZero: true);
                    ovTXT_Area.Text = e.area.ToNumero(3, false, forceHideZero: true);

                    if (e.area != 0)
                    {
                        decimal dose = e.quantidadeTotal / e.area;
                        ovTXT_Dose.Text = dose.ToNumero(4, false, forceHideZero: true);
                        Recalcula();

                    }
                    
                }
                catch (Exception ex)
                {
                    DroidUtils.MostraMensagem(ex.Message);
                }
            }

        protected override void OnDestroy()
        {
            InsumoCalculadoraSementeActivity.RetornoCalculadoraSemenete -= RetornoCalculadoraSemente;
            base.OnDestroy();
        }

        /// <summary>
        /// Sends the current calculator parameters as strings formatted with the current culture;
        /// area comes from the field text and the total from the item's recommended quantity. The
        /// result arrives through the static event handled by RetornoCalculadoraSemente.
        /// </summary>
        private void OvBT_Calculadora_Click(object sender, EventArgs e)
        {
            Intent intentCalculadoraSemente = new Intent(this, typeof(InsumoCalculadoraSementeActivity));
            intentCalculadoraSemente.PutExtra("NumeroDePlantas", insumoPlanejado.NumeroDePlantas.ToString());
            intentCalculadoraSemente.PutExtra("Espacamento", insumoPlanejado.Espacamento.ToString());
            intentCalculadoraSemente.PutExtra("FatorDeCorrecao", insumoPlanejado.FatorDeCorrecao.ToString());
            intentCalculadoraSemente.PutExtra("Germinacao", insumoPlanejado.Germinacao.ToString());
            intentCalculadoraSemente.PutExtra("PesoMilSementes", insumoPlanejado.PesoMilSementes.ToString());
            intentCalculadoraSemente.PutExtra("SementeMetro", insumoPlanejado.SementesMetroLinear.ToString());
            intentCalculadoraSemente.PutExtra("Area", ovTXT_Area.Text.ToDecimal().ToString());
            intentCalculadoraSemente.PutExtra("QuantidadeSemente", insumoPlanejado.QuantidadeSemente.ToString());
            intentCalculadoraSemente.PutExtra("QuantidadeTotal", insumoPlanejado.quantidadeRecomendada.ToString());
            intentCalculadoraSemente.PutExtra("SiglaProduto", produto.um_sigla);
            

            DroidUtils.AbreActivity(intentCalculadoraSemente, 0);
        }

        /// <summary>
        /// Swaps the dose and area row for the calculator button; the item itself only records the
        /// choice in Salvar, which reads Checked.
        /// </summary>
        private void OvCB_UtilizaCalculadora_Click(object sender, EventArgs e)
        {
            if (ovCB_UtilizaCalculadora.Checked == true)
            {
                ovDoseArea.Visibility = ViewStates.Gone;
                ovTR_BtnCalculadora.Visibility = ViewStates.Visible;
            }
            else
            {
                ovDoseArea.Visibility = ViewStates.Visible;
                ovTR_BtnCalculadora.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Quantity handler, run on both gaining and losing focus but acting only on loss. The
        /// field text is compared with the item's quantity, and both texts are read before
        /// Recalcula rewrites the fields.
        /// </summary>
        private void ovTXT_Quantidade_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            decimal valorAnterior = 0;
            if (!string.IsNullOrEmpty(this.ovTXT_Quantidade.Text))
            {
                valorAnterior = this.ovTXT_Quantidade.Text.ToDecimal().GetValueOrDefault();
            }

            decimal doseCampo = 0;
            if (!string.IsNullOrEmpty(this.ovTXT_Dose.Text))
            {
                doseCampo = this.ovTXT_Dose.Text.ToDecimal().GetValueOrDefault();
            }

            if (!e.HasFocus && insumoPlanejado.quantidade != valorAnterior)
            {
                // tipoCalc keeps the value 2 afterwards until the dose, area or
                // recommended-quantity handler sets it again.
                tipoCalc = 2;
                Recalcula();

                //Bloqueia atualizacao de dose
                if (bolquearCalcauloDose == true && doseCampo != 0)
                {
                    this.ovTXT_Area.Text = string.Format(CRM_Mobile.Data.com.pelnedex.arquitetura.cm.geral.DCConfiguracoesMascaraNumerica.GetNumberFormatter(3), "{0:N3}", (valorAnterior / doseCampo));
                }
                
            }
        }

        /// <summary>
        /// Runs on every focus change, gaining or losing. The price text is parsed with the
        /// monetary formatter, an empty field counts as 0, and the result goes into the item before
        /// recalculating.
        /// </summary>
        private void ovTXT_Valor_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            decimal valorAnterior = 0;
            if (!string.IsNullOrEmpty(this.ovTXT_Valor.Text))
            {
                valorAnterior = this.ovTXT_Valor.Text !=
                                ""
                                    ? this.ovTXT_Valor.Text.ParseCurrency(DCConfiguracoesMonetarias.GetNumberFormatter())
                                    : 0;
            }

            insumoPlanejado.valor = valorAnterior;
            Recalcula();
        }
        /// <summary>
        /// Recalculates in recommended-quantity mode for this one call and then sets tipoCalc back
        /// to 0.
        /// </summary>
        private void ovTXT_QtdeRecomendada_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (!e.HasFocus)
            {
                if (insumoPlanejado.quantidadeRecomendada != ovTXT_QtdeRecomendada.Text.ToDecimal().GetValueOrDefault())
                {
                    tipoCalc = 1;//indica q é por causa do campo de recomendada;
                    Recalcula();
                    tipoCalc = 0;
                }
            }
        }

        /// <summary>
        /// Recalculates only when the stock-on-property value differs from the item, using whatever
        /// tipoCalc currently holds.
        /// </summary>
        private void ovTXT_EstPropriedade_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (!e.HasFocus)
            {
                if (insumoPlanejado.estoquenapropriedade != ovTXT_EstPropriedade.Text.ToDecimal().GetValueOrDefault())
                {
                    Recalcula();
                }
            }
        }

        /// <summary>
        /// Same rule as the stock-on-property handler, for the stock-to-withdraw field.
        /// </summary>
        private void ovTXT_EstRetirar_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (!e.HasFocus)
            {
                if (insumoPlanejado.estoquearetirar != ovTXT_EstRetirar.Text.ToDecimal().GetValueOrDefault())
                {
                    Recalcula();
                }
            }
        }

        /// <summary>
        /// Same rule, for the number of units; Recalcula passes this text to
        /// RegraInsumo.RecalculaTotal.
        /// </summary>
        private void ovTXT_NumeroUnidades_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (!e.HasFocus)
            {
                if (insumoPlanejado.numeroUnidades != ovTXT_NumeroUnidades.Text.ToDecimal().GetValueOrDefault())
                {
                    Recalcula();
                }
            }
        }

        /// <summary>
        /// Dose and area texts are captured before Recalcula, because PreencheCampos overwrites
        /// every field. Quantity is then set to dose times area: dose 2.5 and area 40 give 100.000.
        /// </summary>
        private void ovTXT_Dose_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (!e.HasFocus)
            {
                if (insumoPlanejado.dose != ovTXT_Dose.Text.ToDecimal().GetValueOrDefault())
                {
                    decimal doseCampo = 0;
                    if (!string.IsNullOrEmpty(this.ovTXT_Dose.Text))
                    {
                        doseCampo = this.ovTXT_Dose.Text.ToDecimal().GetValueOrDefault();
                    }

                    decimal areaCampo = 0;
                    if (!string.IsNullOrEmpty(this.ovTXT_Area.Text))
                    {
                        areaCampo = this.ovTXT_Area.Text.ToDecimal().GetValueOrDefault();
                    }

                    tipoCalc = 0;
                    Recalcula();

                    this.ovTXT_Quantidade.Text = string.Format(CRM_Mobile.Data.com.pelnedex.arquitetura.cm.geral.DCConfiguracoesMascaraNumerica.GetNumberFormatter(3), "{0:n3}", (doseCampo * areaCampo));
                }
            }
        }

        /// <summary>
        /// Mirrors the dose handler: on a changed area, quantity becomes the captured dose times
        /// the captured area after recalculating.
        /// </summary>
        private void ovTXT_Area_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (!e.HasFocus)
            {
                if (insumoPlanejado.area != ovTXT_Area.Text.ToDecimal().GetValueOrDefault())
                {
                    decimal doseCampo = 0;
                    if (!string.IsNullOrEmpty(this.ovTXT_Dose.Text))
                    {
                        doseCampo = this.ovTXT_Dose.Text.ToDecimal().GetValueOrDefault();
                    }

                    decimal areaCampo = 0;
                    if (!string.IsNullOrEmpty(this.ovTXT_Area.Text))
                    {
                        areaCampo = this.ovTXT_Area.Text.ToDecimal().GetValueOrDefault();
                    }

                    tipoCalc = 0;
                    Recalcula();
                    this.ovTXT_Quantidade.Text = string.Format(CRM_Mobile.Data.com.pelnedex.arquitetura.cm.geral.DCConfiguracoesMascaraNumerica.GetNumberFormatter(3), "{0:n3}", (doseCampo * areaCampo));
                }
            }
        }

        /// <summary>
        /// The first tap loads every product on a background task; later taps reuse the cache. The
        /// popup lists at most 100 products, and the search delegate returns up to 100 whose
        /// descricao_codigo contains the typed text, ignoring case.
        /// </summary>
        private async void ovTXT_Produto_Click(object sender, EventArgs e)
        {
            if (listProdutos == null || listProdutos.Count == 0)
            {
                await DroidUtils.ExecuteTask(() => listProdutos = produtoDao.Select());
            }
            
            abreSeletorPopupLimitado(Resources.GetString(Resource.String.planosafra), listProdutos.Take(100).ToList(), (View)sender, delegate(object s1, AdapterView.ItemClickEventArgs e1)
                {
                    NumberFormatInfo nfi = DCConfiguracoesMonetarias.GetNumberFormatter();
                    Java.Lang.Object item = e1.Parent.GetItemAtPosition(e1.Position);

                    // A chosen product sets the description and, through RegraInsumo.CalculaValor,
                    // the item's price; the price field shows it as currency or is cleared when it
                    // has no value.
                    produto = item.Cast<Produto>();
                    if (produto != null)
                    {
                        insumoPlanejado.produto_descricao = produto.descricao_codigo;
                        insumoPlanejado = RegraInsumo.CalculaValor(insumoPlanejado, produto);
                        ovTXT_Valor.Text = insumoPlanejado.valor.HasValue
                            ? String.Format(nfi, "{0:C}", insumoPlanejado.valor.Value)
                            : null;


                        Recalcula();
                        AtualizaUnidadeMedida(produto);

                        // Seed products (semente above 0) switch to calculator mode with the box
                        // checked when the calculator is enabled or the item already used it; in
                        // every other case the dose and area row is restored and the calculator
                        // rows are hidden.
                        if (utilizaCalculadora == true || insumoPlanejado.UtilizaCalculadoraDeSemente == 1)
                        {
                            if (produto.semente > 0)
                            {
                                ovDoseArea.Visibility = ViewStates.Gone;
                                ovCheckUtilizaCalculadora.Visibility = ViewStates.Visible;
                                ovTR_BtnCalculadora.Visibility = ViewStates.Visible;
                                ovCB_UtilizaCalculadora.Checked = true;
                                
                            }
                            else
                            {
                                if (ovDoseArea.Visibility == ViewStates.Gone)
                                {
                                    ovDoseArea.Visibility = ViewStates.Visible;
                                }

                                if (ovCheckUtilizaCalculadora.Visibility == ViewStates.Visible)
                                {
                                    ovCheckUtilizaCalculadora.Visibility = ViewStates.Gone;
                                }

                                if (ovTR_BtnCalculadora.Visibility == ViewStates.Visible)
                                {
                                    ovTR_BtnCalculadora.Visibility = ViewStates.Gone;
                                }
                            }
                        }
                        else
                        {
                            if (ovDoseArea.Visibility == ViewStates.Gone)
                            {
                                ovDoseArea.Visibility = ViewStates.Visible;
                            }

                            if (ovCheckUtilizaCalculadora.Visibility == ViewStates.Visible)
                            {
                                ovCheckUtilizaCalculadora.Visibility = ViewStates.Gone;
                            }

                            if (ovTR_BtnCalculadora.Visibility == ViewStates.Visible)
                            {
                                ovTR_BtnCalculadora.Visibility = ViewStates.Gone;
                            }
                        }

                    }
                }, delegate(string descricao)
                {
                    // Filters the cached list on each search; the product popup's own list is
                    // limited the same way.
                    return listProdutos.Where(x => x.descricao_codigo.ToUpper().Contains(descricao.ToUpper())).Take(100).ToList();
                }, includePesquisar: true);
            
        }

        /// <summary>
        /// Rewrites the four unit labels from the product, appending " *" to required fields. For
        /// example, with sigla kg and area unit ha the dose label becomes the Dose text followed by
        /// (kg/ha). Number of units and recommended quantity use the sale unit when exibirUmVenda
        /// is true. A null product leaves the labels unchanged.
        /// </summary>
        private void AtualizaUnidadeMedida(Produto produto)
        {
            if (produto != null)
            {
                ovLB_Dose.Text = string.Format("{0} ({1}/{2}){3}", GetString(Resource.String.Dose), produto.um_sigla, MobileContext.Instance.getUnidadeMedidaAreaConfig(), ovTXT_Dose.attr_isRequired ? " *" : String.Empty);
                ovLB_NumeroUnidades.Text = string.Format("{0} ({1}){2}", GetString(Resource.String.NumeroUnidades), exibirUmVenda ? produto.um_venda : produto.um_sigla, ovTXT_NumeroUnidades.attr_isRequired ? " *" : String.Empty);
                ovLB_Quantidade.Text = string.Format("{0} ({1}){2}", GetString(Resource.String.Quantidade), produto.um_sigla, ovTXT_Quantidade.attr_isRequired ? " *" : String.Empty);
                ovLB_QuantidadeRecomendada.Text = string.Format("{0} ({1}){2}", GetString(Resource.String.QuantidadeRecomendada), exibirUmVenda ? produto.um_venda : produto.um_sigla, ovTXT_QtdeRecomendada.attr_isRequired ? " *" : String.Empty);
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Shows no menu while the screen is closing.
            if (FechandoActivity()) { return false; }
            MenuInflater.Inflate(Resource.Menu.basico, menu);

            IMenuItem itemConfirmarApenasMobile = menu.FindItem(Resource.Id.confirmarApenasMobile);
            // The mobile-only confirm item is always hidden; confirm needs retroactive editing
            // allowed, and delete also needs an existing item.
            itemConfirmarApenasMobile.SetVisible(false);

            IMenuItem confirmar = menu.FindItem(Resource.Id.confirmar);
            confirmar.SetVisible(permiteEditarAtendimentoRetroativo);
            IMenuItem excluir = menu.FindItem(Resource.Id.excluir);
            excluir.SetVisible(insumoPlanejado.idInsumoPlanejado != 0 && permiteEditarAtendimentoRetroativo);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.excluir:
                    // Deletion runs only after the user accepts the dialog; the returned message
                    // is shown and the screen closes with Result.Ok.
                    this.abreConfirmacao(ref builder, Resource.String.Aviso, Resource.String.ExcluirInsumo, delegate
                    {
                        Tuple<bool, string> ret = RegraInsumo.Excluir(insumoPlanejado.idPlanoInsumo,
                                                                      insumoPlanejado.idInsumoPlanejado);
                        DCUtils.MostraMensagem(string.Empty, ret.Item2, DCMessagePosition.BOTTOM);
                        this.SetResult(Result.Ok);
                        this.Finish();
                    }, delegate
                           {
                           });
                    break;
                case Resource.Id.confirmar:
                    // A failed save leaves the screen open so the user can correct the form; the
                    // messages come from Salvar.
                    if (Salvar())
                    {
                        this.SetResult(Result.Ok);
                        this.Finish();
                    }
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Validates, completes and persists the item; returns true only when
        /// RegraInsumo.SalvarOuAtualizar reports success. Every rejection shows a message and
        /// returns false.
        /// </summary>
        private bool Salvar()
        {

            try
            {
                if (!fv.Validate(FormElements))
                    return false;

                // Requesting focus on the table moves focus away from the field being typed in,
                // which fires that field's FocusChange handler before the values below are read.
                ovLL_Insumo.RequestFocus();
                // The date comes from the field text; an empty result is handled by the
                // required-date rule below.
                insumoPlanejado.dataEntrega = ovTXT_Entrega.Text.ParseDateTime();

                // The area and dose are checked before and again after Recalcula, because
                // recalculating can change the item's dose and area.
                if (!ValidaAreaDados())
                {
                    return false;
                }

                Recalcula();

                if (!ValidaAreaDados())
                {
                    return false;
                }
                // The duplicate check only runs for new items (id 0). Edited items skip it.
                if ((insumoPlanejado.idInsumoPlanejado == 0) && (InsumoPlanejadoJaExiste(produto)))
                {
                    return false;
                }

                insumoPlanejado.UtilizaCalculadoraDeSemente = ovCB_UtilizaCalculadora.Checked ? 1 : 0;

                // A required but empty delivery date defaults to today's date from Contexto.
                if (dataEntregaObrigatoria)
                {
                    if (insumoPlanejado.dataEntrega == null)
                    {
                        insumoPlanejado.dataEntrega = Contexto.Instance.DataHoraAtual.Date;
                    }
                }

                if (insumoPlanejado.dataEntrega != null)
                {
                    // For new items only, the delivery date may not be earlier than today nor
                    // earlier than the plan's attendance date; both cases show the same message.
                    if (((insumoPlanejado.idInsumoPlanejado == 0)) && (insumoPlanejado.dataEntrega.Value.Date < DateTime.Today.Date))
                    {
                        DCUtils.MostraMensagem(string.Empty, Resource.String.planodeinsumoDataEntregaMaior, DCMessagePosition.BOTTOM);
                        return false;
                    }

                    if ((insumoPlanejado.idInsumoPlanejado == 0) && (insumoPlanejado.dataEntrega.Value.Date < planoDao.findDataAtendimento(idPlanoInsumo)))
                    {
                        DCUtils.MostraMensagem(string.Empty, Resource.String.planodeinsumoDataEntregaMaior, DCMessagePosition.BOTTOM);
                        return false;
                    }
                }

                //Verifica se a quantidade mínima foi respeita
                decimal qtdApresentacao = produto.quantidadeApresentacao ?? 0;
                NumberFormatInfo nfi = DCConfiguracoesMonetarias.GetNumberFormatter();
                if ((produto.quantidadeMinima != null) && (produto.quantidadeMinima > (qtdApresentacao * insumoPlanejado.numeroUnidades)))
                {
                    DCUtils.MostraMensagem(string.Empty, String.Format(GetString(Resource.String.InsumoQuantidadeMinima),
                                                                       produto.descricao,
                                                                       (produto.numeroUnidades * produto.quantidadeApresentacao).Value.ToString("#,#0.000", MobileContext.Instance.getNumberFormat()),
                                                                       produto.quantidadeMinima), DCMessagePosition.BOTTOM);
                    return false;
                }

                // The area unit id comes from the AREA configuration, else the AREA parameter,
                // else the context's default area unit; a non-numeric value throws and ends in the
                // catch below.
                string area = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.AREA)?.valor;
                long? idUnidadeDeMedidaArea;

                if (string.IsNullOrEmpty(area))
                {
                    String unidadeMedidaArea = DCParametro.getParameterValue("AREA");
                    if (string.IsNullOrEmpty(unidadeMedidaArea))
                        idUnidadeDeMedidaArea = MobileContext.Instance.getUnidadeDeMedidaArea().idUnidadeDeMedida;
                    else
                        idUnidadeDeMedidaArea = Convert.ToInt64(unidadeMedidaArea);
                }
                else
                    idUnidadeDeMedidaArea = Convert.ToInt64(area);

                // With exibirUmVenda the product must have a sale unit id, since .Value throws on
                // null; otherwise the base unit is used, or -1 when that is null too.
                long IdUnidadeDeMedidaVenda = exibirUmVenda ? produto.idUnidadeDeMedidaVenda.Value : produto.idUnidadeDeMedida ?? -1;
                insumoPlanejado.idPlanoInsumo = idPlanoInsumo;
                insumoPlanejado.idUnidadeDeMedidaArea = (long)idUnidadeDeMedidaArea;
                insumoPlanejado.idUnidadeDeMedida = (long)idUnidadeDeMedidaArea;
                insumoPlanejado.idPacoteInsumosPot = produto.idPacoteInsumosPot ?? insumoPlanejado.idPacoteInsumosPot;
                // Keeps the item's product id when the product has id 0, as the initial empty
                // Produto does.
                insumoPlanejado.idProduto = produto.idProduto == 0 ? insumoPlanejado.idProduto : produto.idProduto;
                insumoPlanejado.idUnidadeDeMedidaVenda = IdUnidadeDeMedidaVenda;
                insumoPlanejado.idUnidadeDeMedidaQtd = produto.idUnidadeDeMedida;
                insumoPlanejado.qtdApresentacao = produto.quantidadeApresentacao;
                // Recommended quantity is the dose times the area divided by the presentation
                // quantity, rounded up: 2.5 times 40 over 30 gives 3.33, stored as 4. A null
                // presentation quantity gives 1, and zero throws into the catch.
                insumoPlanejado.quantidadeRecomendada = Math.Ceiling(((insumoPlanejado.dose * insumoPlanejado.area) / insumoPlanejado.qtdApresentacao) ?? 1);
                // When the product has a positive fraction and the quantity is not a multiple of
                // it, the quantity is replaced by DCUtils.GetProximoMultiplo of the two; with
                // fraction 3, a quantity of 4 is replaced.
                if ((produto?.quantidadeFracao ?? 0) > 0m && insumoPlanejado.quantidadeRecomendada %  produto.quantidadeFracao != 0)
                {
                  	insumoPlanejado.quantidadeRecomendada =  DCUtils.GetProximoMultiplo(insumoPlanejado.quantidadeRecomendada, produto.quantidadeFracao ?? 0m).GetValueOrDefault();
                }

                // A null or zero item price falls back to the product price, or 0. Formatting as
                // currency and parsing back rounds it to the formatter's currency decimals, so
                // 12.347 becomes 12.35 with two digits.
                decimal? valorAposFormatacao = insumoPlanejado.valor == null || insumoPlanejado.valor == 0 ? produto.valor ?? 0 : insumoPlanejado.valor;

                string valorDigitado = valorAposFormatacao != null ? String.Format(nfi, "{0:C}", valorAposFormatacao) : null;
                insumoPlanejado.valor = valorDigitado != ""
                                    ? valorDigitado.ParseCurrency(DCConfiguracoesMonetarias.GetNumberFormatter())
                                    : 0;
                insumoPlanejado.unidadeDeMedidaPadrao = produto.unidadeDeMedidaPadrao;
                insumoPlanejado.unidadeDeMedidaVenda = produto.unidadeDeMedidaVenda;
                insumoPlanejado.produto_descricao = produto.descricao;
                // The total is recalculated with the product's number of units as text, not the
                // field's.
                insumoPlanejado = RegraInsumo.RecalculaTotal(insumoPlanejado, produto, (produto.numeroUnidades ?? 0).ToString());

                // Items tied to an input package keep their own total, and the plan total follows
                // it only when it already had a value; otherwise both totals are taken from the
                // product.
                if(insumoPlanejado.idPacoteInsumosPot != null)
                {
                    insumoPlanejado.planoinsumo_valortotal = insumoPlanejado.planoinsumo_valortotal.HasValue ? insumoPlanejado.valor_total ?? 0 : 0;
                    insumoPlanejado.valor_total = insumoPlanejado.valor_total ?? 0;
                }
                else
                {
                    insumoPlanejado.planoinsumo_valortotal = produto.valor_total ?? 0;
                    insumoPlanejado.valor_total = produto.valor_total ?? 0;
                }

                // The returned message is shown on success and failure alike; the flag decides
                // whether the screen closes.
                Tuple<bool, string> ret = RegraInsumo.SalvarOuAtualizar(insumoPlanejado);
                DCUtils.MostraMensagem(string.Empty, ret.Item2, DCMessagePosition.BOTTOM);
                return ret.Item1;
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.BOTTOM);
                return false;
            }
        }

        /// <summary>
        /// Every shown caller passes true or the default, so the unit count is always recomputed
        /// from the current field texts before the total. The returned items replace
        /// insumoPlanejado, and PreencheCampos then rewrites all fields, discarding any typed text
        /// RegraInsumo did not take in.
        /// </summary>
        private void Recalcula(bool recalcularUnidades = true)
        {
            if (recalcularUnidades)
            {
                insumoPlanejado = RegraInsumo.RecalculaNumeroUnidades(insumoPlanejado, produto, ovTXT_Dose.Text, ovTXT_QtdeRecomendada.Text, ovTXT_Area.Text, ovTXT_EstPropriedade.Text, ovTXT_EstRetirar.Text, tipoCalc, ovTXT_Quantidade.Text);
            }

            insumoPlanejado = RegraInsumo.RecalculaTotal(insumoPlanejado, produto, ovTXT_NumeroUnidades.Text);
            PreencheCampos();
        }

        /// <summary>
        /// Dose is shown with 4 decimals and the other quantities with 3, with zeros hidden; null
        /// dates, units and prices clear their fields.
        /// </summary>
        private void PreencheCampos()
        {
            NumberFormatInfo nfi = DCConfiguracoesMonetarias.GetNumberFormatter();

            ovTXT_Produto.Text = insumoPlanejado.produto_descricao;
            ovTXT_Dose.Text = insumoPlanejado.dose.ToNumero(4, true, forceHideZero: true);

            ovTXT_EstPropriedade.Text = insumoPlanejado.estoquenapropriedade.ToNumero(3, true, forceHideZero: true);
            ovTXT_EstRetirar.Text = insumoPlanejado.estoquearetirar.ToNumero(3, true, forceHideZero: true);
            ovTXT_Quantidade.Text = insumoPlanejado.quantidade.ToNumero(3, true, forceHideZero: true);

            ovTXT_QtdeRecomendada.Text = insumoPlanejado.quantidadeRecomendada.ToNumero(3, true, forceHideZero: true);
            ovTXT_NumeroUnidades.Text = insumoPlanejado.numeroUnidades != null ? insumoPlanejado.numeroUnidades.Value.ToNumero(3, true, forceHideZero: true) : null;
            ovTXT_Area.Text = insumoPlanejado.area.ToNumero(3, true, forceHideZero: true);
            ovTXT_Entrega.Text = insumoPlanejado.dataEntrega != null ? insumoPlanejado.dataEntrega.Value.ToShortDateString() : null;
            ovTXT_Valor.Text = insumoPlanejado.valor != null ? String.Format(nfi, "{0:C}", insumoPlanejado.valor.Value) : null;

            // Package items show their own total; others show the product's total.
            if(insumoPlanejado.idPacoteInsumosPot != null)
                ovTXT_ValorTotal.Text = insumoPlanejado.valor_total != null ? String.Format(nfi, "{0:C}", insumoPlanejado.valor_total.Value) : null;
            else
                ovTXT_ValorTotal.Text = produto.valor_total != null ? String.Format(nfi, "{0:C}", produto.valor_total.Value) : null;
        }

        /// <summary>
        /// Checks the area text is positive and not above areaPlano, then that the item's dose and
        /// area are positive. With areaPlano 50 an area of 60 is rejected and the limit is appended
        /// to the message. A text that does not parse gives null, which passes both text checks,
        /// leaving the item checks to reject it.
        /// </summary>
        private bool ValidaAreaDados()
        {

            decimal? areaDecimalCorrigida = ovTXT_Area.Text.ToDecimal();

            if (areaDecimalCorrigida <= 0)
            {
                DCUtils.MostraMensagem(Resource.String.Aviso, "A " + GetString(Resource.String.PlanoInsumo_area) + " " + GetString(Resource.String.PlanoInsumoDeveSerMaior), DCMessagePosition.BOTTOM);
                return false;
            }
            
            areaDecimalCorrigida = ovTXT_Area.Text.ToDecimal();
            if (areaDecimalCorrigida > areaPlano)
            {
                DCUtils.MostraMensagem(Resource.String.Aviso, "A " + GetString(Resource.String.PlanoInsumo_area_plano) + areaPlano.ToString(), DCMessagePosition.BOTTOM);
                return false;
            }

            if (insumoPlanejado.dose <= 0)
            {
                DCUtils.MostraMensagem(Resource.String.Aviso, "A " + GetString(Resource.String.Dose) + " " + GetString(Resource.String.PlanoInsumoDeveSerMaior), DCMessagePosition.BOTTOM);
                return false;
            }

            if (insumoPlanejado.area <= 0)
            {
                DCUtils.MostraMensagem(Resource.String.Aviso, "A " + GetString(Resource.String.PlanoInsumo_area) + " " + GetString(Resource.String.PlanoInsumoDeveSerMaior), DCMessagePosition.BOTTOM);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Asks RegraInsumo whether the plan already holds this product for the given delivery
        /// date, using the date and id taken from the passed product. The lookup message is always
        /// shown; only a positive result adds the already-existing message and returns true, which
        /// blocks the save.
        /// </summary>
        private bool InsumoPlanejadoJaExiste(Produto produtoEscolhido)
        {
            Tuple<bool, string> retFind = RegraInsumo.FindInsumoPlanejadoExiste(idPlanoInsumo, produtoEscolhido.dataEntrega,
                                                                                produtoEscolhido.idProduto);
            DCUtils.MostraMensagem(string.Empty, retFind.Item2, DCMessagePosition.BOTTOM);
            if (!retFind.Item1)
            {
                return false;
            }
            DCUtils.MostraMensagem(string.Empty, Resource.String.InsumoPlanejadoJaExistente, DCMessagePosition.BOTTOM);
            return true;
        }
    }
}
