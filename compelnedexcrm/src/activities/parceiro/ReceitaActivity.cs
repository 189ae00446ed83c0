/*
 * Android screen for creating, editing or deleting one revenue entry (income and expense per
 * economic activity) of the partner held in RegraParceiroNew.Parceiro. OnCreate reads settings
 * that choose between a start/end year pair or a single year, and that make the income and expense
 * fields required. In edit mode it loads the entry from the database, or from the partner's
 * in-memory listReceita when the partner is unsaved (IDParceiro -1), and fills the form. When the
 * chosen economic activity asks for a property, a property/area/productivity block is shown.
 * Income and expense are then computed as quantity × unit value × area whenever one of those
 * fields loses focus. The menu handlers validate, copy the form into ReceitaAtual, and either
 * persist through ReceitaBO or update the partner's in-memory list, then close with Result.Ok.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using Drarator.Commom;

namespace com.pelnedex.crm.activities.parceiro
{
	[Activity(Label = "ReceitaActivity", 
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class ReceitaActivity : CRMActivity
    {
        #region BO
        /// <summary>
        /// Business objects kept for the screen's lifetime; other lookups below create short-lived
        /// BO instances instead.
        /// </summary>
        private readonly ReceitaBO _ReceitaBO = new ReceitaBO();
        private readonly AtividadeEconomicaBO _AtividadeEconomicaBO = new AtividadeEconomicaBO();
        private readonly ConfiguracoesBO _ConfiguracaoBO = new ConfiguracoesBO();
        #endregion

        /// <summary>
        /// True for the start/end year mode (ovInicioFimAno row), false for the single-year mode
        /// (ovAno row). Set once in OnCreate and read again when the form is filled.
        /// </summary>
        private bool LANCAMENTO_DE_RECEITA_POR_INICIO_E_FIM { get; set; }

        #region Layout                
        /// <summary>
        /// Each of these properties calls FindViewById on every access, so they only return views
        /// after SetContentView has run in OnCreate.
        /// </summary>
        TableLayout ovParent => FindViewById<TableLayout>(Resource.Id.ovParent);
        LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.ovEmpty);
        EditText ovTXT_AtividadeEconomica => FindViewById<EditText>(Resource.Id.ovTXT_AtividadeEconomica);
        EditText ovTXT_Descricao => FindViewById<EditText>(Resource.Id.ovTXT_Descricao);
        CustomFormEditText ovTXT_Receita => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Receita);
        CustomFormEditText ovTXT_Despesa => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Despesa);
        EditText ovTXT_InicioVigencia => FindViewById<EditText>(Resource.Id.ovTXT_InicioVigencia);
        EditText ovTXT_FimVigencia => FindViewById<EditText>(Resource.Id.ovTXT_FimVigencia);
        EditText ovTXT_Ano => FindViewById<EditText>(Resource.Id.ovTXT_Ano);

        CustomFormEditText ovTXT_Propriedade_Receita => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Propriedade_Receita);
        CustomFormEditText ovTXT_Area_AreaDeProducao_Receita => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Area_AreaDeProducao_Receita);
        TextView ovLBL_Area_AreaDeProducao_Receita => FindViewById<TextView>(Resource.Id.ovLBL_Area_AreaDeProducao_Receita);
        CustomFormEditText ovTXT_UnidadeDeMedida_AreaDeProducao_Receita => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_UnidadeDeMedida_AreaDeProducao_Receita);
        TextView ovLBL_UnidadeDeMedida_AreaDeProducao_Receita => FindViewById<TextView>(Resource.Id.ovLBL_UnidadeDeMedida_AreaDeProducao_Receita);

        CustomFormEditText ovTXT_Quantidade_Produtividade_Receita => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Quantidade_Produtividade_Receita);
        CustomFormEditText ovTXT_UnidadeDeMedida_Produtividade_Receita => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_UnidadeDeMedida_Produtividade_Receita);
        TextView ovLBL_UnidadeDeMedida_Produtividade_Receita => FindViewById<TextView>(Resource.Id.ovLBL_UnidadeDeMedida_Produtividade_Receita);
        CustomFormEditText ovTXT_CustoUnitario_Produtividade_Receita => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_CustoUnitario_Produtividade_Receita);
        CustomFormEditText ovTXT_ValorVendaUnitario_Produtividade_Receita => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ValorVendaUnitario_Produtividade_Receita);

        TextView ovLBL_BlocoAreaDeProducao => FindViewById<TextView>(Resource.Id.ovLBL_BlocoAreaDeProducao);
        TextView ovLBL_BlocoProdutividade => FindViewById<TextView>(Resource.Id.ovLBL_BlocoProdutividade);
        TableRow ovTR_Propriedade_Receita => FindViewById<TableRow>(Resource.Id.ovTR_Propriedade_Receita);
        TableRow ovTR_Bloco_AreaDeProducao => FindViewById<TableRow>(Resource.Id.ovTR_Bloco_AreaDeProducao);
        TableRow ovTR_Bloco_Produtividade1 => FindViewById<TableRow>(Resource.Id.ovTR_Bloco_Produtividade1);
        TableRow ovTR_Bloco_Produtividade2 => FindViewById<TableRow>(Resource.Id.ovTR_Bloco_Produtividade2);
        View ovView_divisor1 => FindViewById<View>(Resource.Id.ovView_divisor1);
        View ovView_divisor2 => FindViewById<View>(Resource.Id.ovView_divisor2);
        View ovView_divisor3 => FindViewById<View>(Resource.Id.ovView_divisor3);
        TableRow ovAno => FindViewById<TableRow>(Resource.Id.ovAno);
        TableRow ovInicioFimAno => FindViewById<TableRow>(Resource.Id.ovInicioFimAno);

        TextView ovLBL_Receita => FindViewById<TextView>(Resource.Id.ovLBL_Receita);
        TextView ovLBL_Despesa => FindViewById<TextView>(Resource.Id.ovLBL_Despesa);

        #endregion

        /// <summary>
        /// Starts as an empty entry whose IDReceita 0 marks a new record. In edit mode it is
        /// replaced by the loaded entity, and SalvarOuAtualizar writes every form value back into
        /// it before persisting.
        /// </summary>
        private Receita ReceitaAtual = new Receita();
        /// <summary>
        /// Cached economic activities, loaded once in OnCreate. Used both as the picker's items and
        /// to decide whether the property block is shown.
        /// </summary>
        private List<AtividadeEconomica> listAtividadeEconomica = new List<AtividadeEconomica>();
        /// <summary>
        /// Entities chosen in the pickers or loaded for an existing entry. SalvarOuAtualizar takes
        /// their IDs, so clearing one saves a null ID.
        /// </summary>
        private Propriedade PropriedadeEntidade;
        private UnidadeDeMedida UnidadeDeMedidaAreaDeProducaoEntidade;
        private UnidadeDeMedida UnidadeDeMedidaProdutividadeEntidade;
        /// <summary>
        /// Passed by ref to abreConfirmacao for the delete confirmation dialog.
        /// </summary>
        private AlertDialog.Builder builder;

        /// <summary>
        /// Number format used both to display and to parse every currency field, so formatted text
        /// and parsed values stay consistent.
        /// </summary>
        System.Globalization.NumberFormatInfo configMonetaria = DCConfiguracoesMonetarias.GetNumberFormatter();

        public ReceitaActivity() : base(Resource.String.app_receita_titulo, "", false, false) { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // If FechandoActivity reports true, nothing else is set up; OnCreateOptionsMenu makes
            // the same check and shows no menu.
            if (this.FechandoActivity()) { return; }
            this.SetContentView(Resource.Layout.act_receita);
            #region Referenciar e injeta menu

            // The form elements are kept in the shared static CRMActivity.FormElements.
            // PrepareValidation at the end of OnCreate and Validate in SalvarOuAtualizar both read
            // this collection.
            CRMActivity.FormElements = el.ItensMenu(this.ovParent, false);
            #endregion			

			#region Eventos
            // Only the currency symbol is taken from this formatter. It replaces the
            // SIMBOLO_MONETARIO placeholder in the income and expense labels.
            string simboloMonetario = DCConfiguracoesMonetarias.GetNumberFormatter(true).CurrencySymbol;

            ovLBL_Receita.Text = ovLBL_Receita.Text.Replace("SIMBOLO_MONETARIO", simboloMonetario.Trim());
            ovLBL_Despesa.Text = ovLBL_Despesa.Text.Replace("SIMBOLO_MONETARIO", simboloMonetario.Trim());

            // Must be loaded before VerificaSeReceitaUsaPropriedade runs further down, because
            // that method matches the current activity against this list.
            listAtividadeEconomica = _AtividadeEconomicaBO.GetAll().ToList();
            
			ovTXT_AtividadeEconomica.Click += ovTXT_AtividadeEconomica_Click;
			ovTXT_Propriedade_Receita.Click += ovTXT_Propriedade_Receita_Click;

            ovTXT_UnidadeDeMedida_AreaDeProducao_Receita.Click += ovTXT_UnidadeDeMedida_AreaDeProducao_Receita_Click;
            ovTXT_UnidadeDeMedida_Produtividade_Receita.Click += ovTXT_UnidadeDeMedida_Produtividade_Receita_Click;

            // Area and quantity feed both totals, unit cost only the expense, and unit sale value
            // only the income, so each field is wired to the recalculations it affects.
            ovTXT_Area_AreaDeProducao_Receita.FocusChange += ovTXT_Area_AreaDeProducao_Receita_FocusChange;
            ovTXT_Quantidade_Produtividade_Receita.FocusChange += ovTXT_Quantidade_Produtividade_Receita_FocusChange;
            ovTXT_CustoUnitario_Produtividade_Receita.FocusChange += ovTXT_CustoUnitario_Produtividade_Receita_FocusChange;
            ovTXT_ValorVendaUnitario_Produtividade_Receita.FocusChange += ovTXT_ValorVendaUnitario_Produtividade_Receita_FocusChange;
            #endregion

            #region Entidade para Edição
            //Se estiver editando, tem que carregar a entidade
            if (string.IsNullOrEmpty(Intent.GetStringExtra("idReceita")) == false)
            {
                // The id arrives as a string extra; Convert.ToInt64 throws if it is not numeric.
                ReceitaAtual.IDReceita = Convert.ToInt64(Intent.GetStringExtra("idReceita"));
            }


            //Carrega a configuração de receita por período
            var LancamentoDeReceitaPorInicioEFim = _ConfiguracaoBO.GetConfiguracao(DCConfiguracao.LANCAMENTO_DE_RECEITA);

            // A missing setting or the value "0" selects the start/end year mode; any other value
            // selects the single-year mode.
            if (LancamentoDeReceitaPorInicioEFim == null | LancamentoDeReceitaPorInicioEFim?.Valor == "0")
                LANCAMENTO_DE_RECEITA_POR_INICIO_E_FIM = true;
            else
                LANCAMENTO_DE_RECEITA_POR_INICIO_E_FIM = false;

            // Only one of the two year rows stays visible, matching the mode chosen above.
            if (LANCAMENTO_DE_RECEITA_POR_INICIO_E_FIM)
            {
                ovAno.Visibility = ViewStates.Gone;
            }
            else
            {
                ovInicioFimAno.Visibility = ViewStates.Gone;
            }

            // A non-zero id means editing. A saved partner's entry is read from the database with
            // its dependencies; an unsaved partner's entry is looked up in listReceita.
            if (ReceitaAtual.IDReceita != 0)
            {

                if (RegraParceiroNew.Parceiro.IDParceiro != -1)
                {
                    ReceitaAtual = new ReceitaBO().GetComDependencia(ReceitaAtual.IDReceita);
                }
                else
                {
                    ReceitaAtual = RegraParceiroNew.Parceiro.listReceita.Where(x => x.IDReceita == ReceitaAtual.IDReceita).FirstOrDefault();
                }

                // Returning here skips the rest of OnCreate, including PrepareValidation and the
                // visibility setup for the property block. The screen is closed.
                if (ReceitaAtual == null)
                {
                    DCUtils.MostraMensagem(string.Empty, "Registro não encontrado");
                    Finish();
                    return;
                }

                ovTXT_AtividadeEconomica.Text = ReceitaAtual.AtividadeEconomicaDescricao;
                ovTXT_Descricao.Text = ReceitaAtual.Descricao;
                // Stored amounts are shown formatted as currency, for example 1234.5 rendered with
                // configMonetaria's symbol and separators. A missing value leaves the field empty.
                ovTXT_Receita.Text = ReceitaAtual.valor.HasValue ? string.Format(configMonetaria, "{0:C}", ReceitaAtual.valor.Value) : null;
                ovTXT_Despesa.Text = ReceitaAtual.custo.HasValue ? string.Format(configMonetaria, "{0:C}", ReceitaAtual.custo.Value) : null;

                // The start/end mode fills both year fields; the single-year mode shows
                // anoFimVigencia as its one year.
                if (LANCAMENTO_DE_RECEITA_POR_INICIO_E_FIM)
                {
                    ovTXT_InicioVigencia.Text = ReceitaAtual.anoInicioVigencia.ToString();
                    ovTXT_FimVigencia.Text = ReceitaAtual.anoFimVigencia.ToString();

                }
                else
                {
                    ovTXT_Ano.Text = ReceitaAtual.anoFimVigencia.ToString();
                }

            }

            var DespesaObrigatoria = _ConfiguracaoBO.GetConfiguracao(DCConfiguracao.DESPESA_OBRIGATORIA);
            var ReceitaObrigatoria = _ConfiguracaoBO.GetConfiguracao(DCConfiguracao.RECEITA_OBRIGATORIA);

            // The required flags are applied only when the income setting exists. Within that,
            // each field becomes required only when its own setting has the value "1".
            if (ReceitaObrigatoria != null)
            {
                if (DespesaObrigatoria?.Valor == "1")
                {
                    ovTXT_Despesa.attr_isRequired = true;
                }
                if (ReceitaObrigatoria.Valor == "1")
                {
                    ovTXT_Receita.attr_isRequired = true;
                }
            }

            // Called without Calcular, so the loaded income and expense are shown as stored rather
            // than recomputed.
            VerificaSeReceitaUsaPropriedade();                       

            if (ReceitaAtual.IDPropriedade != null)
            {
                // Stored property, area unit and productivity unit are looked up by ID to show
                // their description or abbreviation. A missing ID is passed as -1, and a null
                // result leaves the field untouched.
                PropriedadeEntidade = new PropriedadeBO().Get(ReceitaAtual.IDPropriedade ?? -1);

                if (PropriedadeEntidade != null)
                {
                    ovTXT_Propriedade_Receita.Text = PropriedadeEntidade.descricao;
                }
            }

            UnidadeDeMedidaAreaDeProducaoEntidade = new UnidadeDeMedidaBO().Get(ReceitaAtual.IDUnidadeDeMedidaAreaDeProducao ?? -1);

            if (UnidadeDeMedidaAreaDeProducaoEntidade != null)
            {
                ovTXT_UnidadeDeMedida_AreaDeProducao_Receita.Text = UnidadeDeMedidaAreaDeProducaoEntidade.Sigla;
            }

            UnidadeDeMedidaProdutividadeEntidade = new UnidadeDeMedidaBO().Get(ReceitaAtual.IDUnidadeDeMedidaProdutividade ?? -1);

            if (UnidadeDeMedidaProdutividadeEntidade != null)
            {
                ovTXT_UnidadeDeMedida_Produtividade_Receita.Text = UnidadeDeMedidaProdutividadeEntidade.Sigla;

            }

            // These quantities are written as plain numbers, so the calculation methods can read
            // them back with ToDecimalOrDefault.
            ovTXT_Area_AreaDeProducao_Receita.Text = ReceitaAtual.AreaAreaDeProducao.HasValue ? ReceitaAtual.AreaAreaDeProducao.Value.ToString() : "";
            // Written as plain numbers rather than currency text.
            ovTXT_Quantidade_Produtividade_Receita.Text = ReceitaAtual.QuantidadeProdutividade.HasValue ? ReceitaAtual.QuantidadeProdutividade.Value.ToString() : "";
            ovTXT_CustoUnitario_Produtividade_Receita.Text = ReceitaAtual.CustoUnitarioProdutividade.HasValue ? ReceitaAtual.CustoUnitarioProdutividade.Value.ToString() : "";
            ovTXT_ValorVendaUnitario_Produtividade_Receita.Text = ReceitaAtual.ValorVendaUnitarioProdutividade.HasValue ? ReceitaAtual.ValorVendaUnitarioProdutividade.Value.ToString() : "";

            ovLBL_Area_AreaDeProducao_Receita.Text = ovLBL_Area_AreaDeProducao_Receita.Text.TrimStart();
            
            #endregion
                        
            // The partner's bloquearEdicao flag goes into validation setup. The same flag also
            // hides the save and delete menu items.
            fv.PrepareValidation(CRMActivity.FormElements, RegraParceiroNew.Parceiro.bloquearEdicao);
        }


        #region Lógica de Negócio

        /// <summary>
        /// Every focus handler ignores focus gain and recalculates only when the field loses focus,
        /// after the user has finished typing.
        /// </summary>
        void ovTXT_Area_AreaDeProducao_Receita_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            var valor = (EditText)sender;
            if (e.HasFocus == true) return;

            CalcularValorReceitaComPropriedade();
            CalcularDespesaReceitaComPropriedade();
        }

        /// <summary>
        /// Quantity is a factor of both totals, so both are recomputed.
        /// </summary>
        void ovTXT_Quantidade_Produtividade_Receita_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            var valor = (EditText)sender;
            if (e.HasFocus == true) return;

            CalcularValorReceitaComPropriedade();
            CalcularDespesaReceitaComPropriedade();
        }

        /// <summary>
        /// Unit cost only feeds the expense total.
        /// </summary>
        void ovTXT_CustoUnitario_Produtividade_Receita_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            var valor = (EditText)sender;
            if (e.HasFocus == true) return;

            CalcularDespesaReceitaComPropriedade();
        }

        /// <summary>
        /// Unit sale value only feeds the income total.
        /// </summary>
        void ovTXT_ValorVendaUnitario_Produtividade_Receita_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            var valor = (EditText)sender;
            if (e.HasFocus == true) return;

            CalcularValorReceitaComPropriedade();
        }
       

        /// <summary>
        /// Opens a picker over the cached activity list. The chosen item is stored in
        /// ReceitaAtual.atividadeEconomica, which SalvarOuAtualizar later reads for the activity
        /// ID.
        /// </summary>
        void ovTXT_AtividadeEconomica_Click(object sender, EventArgs e)
        {
            this.abreSeletorPopup<DBNull>(Resource.String.app_ReceitaActivity_AtividadeEconomica, (IList)listAtividadeEconomica, (View)sender, new EventHandler<Android.Widget.AdapterView.ItemClickEventArgs>((s1, e1) =>
            {
                var escolha = e1.Parent.GetItemAtPosition(e1.Position);
                ReceitaAtual.atividadeEconomica = ObjectTypeHelper.Cast<AtividadeEconomica>(escolha);

                ((sender as EditText).Text) = ReceitaAtual.atividadeEconomica.descricao;

                // A new activity may switch the property block on or off. Passing true also
                // recomputes both totals when the block is shown.
                VerificaSeReceitaUsaPropriedade(true);               

            }),
            () => DBNull.Value);
        }

        void ovTXT_Propriedade_Receita_Click(object sender, EventArgs e)
        {
            // Fetches the partner's properties. The fourth argument is true only for users who are
            // not administrators of the current branch.
            List<Propriedade> listPropriedade = new PropriedadeBO().GetListPorParceiro(RegraParceiroNew.Parceiro.IDParceiro,
                null, true, !(new UsuarioBO().isAdministrador(Contexto.Instance.IDUsuario, Contexto.Instance.IDFilial)),
                true, true, false);

            // The item handler stores the chosen property and pre-fills its units and area. The
            // dialog handler passed after the null argument clears the property and its text.
            this.abreSeletorPopup<DBNull>(Resource.String.app_propriedade_label, (IList)listPropriedade, (View)sender, new EventHandler<Android.Widget.AdapterView.ItemClickEventArgs>((s1, e1) =>
            {
                var escolha = e1.Parent.GetItemAtPosition(e1.Position);
                PropriedadeEntidade = ObjectTypeHelper.Cast<Propriedade>(escolha);
                
                (sender as EditText).Text = PropriedadeEntidade.descricao;

                // The property's unit is cloned into two separate instances, so a later change of
                // one unit does not alter the other. If the property has no unit, the helper
                // returns null and both units are cleared.
                var UnidadeDeMedidaDaPropriedade = GetUnidadeDeMedidaPorPropriedade_AbaReceita(PropriedadeEntidade.IDPropriedade);
                UnidadeDeMedidaAreaDeProducaoEntidade = UnidadeDeMedidaDaPropriedade?.Clone();
                ovTXT_UnidadeDeMedida_AreaDeProducao_Receita.Text = UnidadeDeMedidaAreaDeProducaoEntidade?.Sigla;

                UnidadeDeMedidaProdutividadeEntidade = UnidadeDeMedidaDaPropriedade?.Clone();
                ovTXT_UnidadeDeMedida_Produtividade_Receita.Text = UnidadeDeMedidaProdutividadeEntidade?.Sigla;

                // Area is filled from the property's cultivable area. Totals are not recomputed
                // here; they update on the next focus loss of an input field or when the activity
                // is chosen again.
                ovTXT_Area_AreaDeProducao_Receita.Text = new PropriedadeBO().GetValorAreaCultivavelPropriedade(PropriedadeEntidade.IDPropriedade).ToString();

            }),
            () => DBNull.Value,
            null,
            new EventHandler<DialogClickEventArgs>((s1, e1) =>
            {
                PropriedadeEntidade = null;
                (sender as EditText).Text = string.Empty;
            })
            );
        }

        /// <summary>
        /// Shows or hides the whole property/area/productivity block depending on whether the
        /// current activity's SolicitarPropriedadeParaLancarReceita is non-zero. When no activity
        /// is set or none matches, the block is hidden. With Calcular true, both totals are
        /// recomputed when the block is shown.
        /// </summary>
        private void VerificaSeReceitaUsaPropriedade(bool Calcular = false)
        {
            // Matches the cached activity's Id against the current entry's activity ID. The
            // null-conditionals make a new entry without an activity match nothing.
            var listAtividadeEconomicaTemp = listAtividadeEconomica.Where(w => w.Id == ReceitaAtual?.atividadeEconomica?.IDAtividadeEconomica).FirstOrDefault();

            if (listAtividadeEconomicaTemp != null 
                && listAtividadeEconomicaTemp.SolicitarPropriedadeParaLancarReceita != 0)
            {
                ovLBL_BlocoAreaDeProducao.Visibility = ViewStates.Visible;
                ovLBL_BlocoProdutividade.Visibility = ViewStates.Visible;

                ovTR_Bloco_AreaDeProducao.Visibility = ViewStates.Visible;
                ovTR_Bloco_Produtividade1.Visibility = ViewStates.Visible;
                ovTR_Bloco_Produtividade2.Visibility = ViewStates.Visible;
                ovTR_Propriedade_Receita.Visibility = ViewStates.Visible;

                ovView_divisor1.Visibility = ViewStates.Visible;
                ovView_divisor2.Visibility = ViewStates.Visible;
                ovView_divisor3.Visibility = ViewStates.Visible;

                // In property mode, income and expense are computed values, so their fields are
                // disabled for direct input.
                ovTXT_Receita.Enabled = false;
                ovTXT_Despesa.Enabled = false;

                ovTXT_UnidadeDeMedida_AreaDeProducao_Receita.attr_isRequired = true;
                // The trailing " *" marks the unit fields as required in their labels, alongside
                // attr_isRequired.
                ovLBL_UnidadeDeMedida_AreaDeProducao_Receita.Text = TZ.TXT_UNIDADEDEMEDIDA() + " *";

                ovTXT_UnidadeDeMedida_Produtividade_Receita.attr_isRequired = true;
                ovLBL_UnidadeDeMedida_Produtividade_Receita.Text = TZ.TXT_UNIDADEDEMEDIDA() + " *";

                if (Calcular == true)
                {
                    CalcularDespesaReceitaComPropriedade();
                    CalcularValorReceitaComPropriedade();
                }
            }
            else
            {
                ovLBL_BlocoAreaDeProducao.Visibility = ViewStates.Gone;
                ovLBL_BlocoProdutividade.Visibility = ViewStates.Gone;

                ovTR_Bloco_AreaDeProducao.Visibility = ViewStates.Gone;
                ovTR_Bloco_Produtividade1.Visibility = ViewStates.Gone;
                ovTR_Bloco_Produtividade2.Visibility = ViewStates.Gone;
                ovTR_Propriedade_Receita.Visibility = ViewStates.Gone;

                ovView_divisor1.Visibility = ViewStates.Gone;
                ovView_divisor2.Visibility = ViewStates.Gone;
                ovView_divisor3.Visibility = ViewStates.Gone;

                // Without a property, income and expense are typed directly and the
                // property-related fields are no longer required.
                ovTXT_Receita.Enabled = true;
                ovTXT_Despesa.Enabled = true;

                ovTXT_Propriedade_Receita.attr_isRequired = false;
                ovTXT_UnidadeDeMedida_AreaDeProducao_Receita.attr_isRequired = false;
                ovTXT_UnidadeDeMedida_Produtividade_Receita.attr_isRequired = false;
            }
        }

        /// <summary>
        /// Income = quantity × unit sale value × area. For example, quantity 2, unit value 10.50
        /// and area 3 give 63.00, written back into ovTXT_Receita as currency text. Quantity and
        /// area are read as plain numbers; the unit value is parsed with the currency format.
        /// </summary>
        private void CalcularValorReceitaComPropriedade()
        {
            var Quantidade = ovTXT_Quantidade_Produtividade_Receita.Text.ToDecimalOrDefault();
            var Valor = DCConfiguracoesMonetarias.ParseCurrency(ovTXT_ValorVendaUnitario_Produtividade_Receita.Text, configMonetaria);
            var Area = ovTXT_Area_AreaDeProducao_Receita.Text.ToDecimalOrDefault();
            decimal TotalValor = (Quantidade * Valor * Area);

            ovTXT_Receita.Text = string.Format(configMonetaria, "{0:C}", TotalValor);
        }

        /// <summary>
        /// Same formula as the income, using the unit cost field, with the result written into
        /// ovTXT_Despesa.
        /// </summary>
        private void CalcularDespesaReceitaComPropriedade()
        {
            var Quantidade = ovTXT_Quantidade_Produtividade_Receita.Text.ToDecimalOrDefault();
            var Valor = DCConfiguracoesMonetarias.ParseCurrency(ovTXT_CustoUnitario_Produtividade_Receita.Text, configMonetaria);
            var Area = ovTXT_Area_AreaDeProducao_Receita.Text.ToDecimalOrDefault();
            decimal TotalValor = (Quantidade * Valor * Area);

            ovTXT_Despesa.Text = string.Format(configMonetaria, "{0:C}", TotalValor);
        }

        /// <summary>
        /// Picker over all units of measure. The choice sets only the area unit, independent of the
        /// productivity unit below.
        /// </summary>
        void ovTXT_UnidadeDeMedida_AreaDeProducao_Receita_Click(object sender, EventArgs e)
        {
            var listUnidadeMedidaEntidades = new UnidadeDeMedidaBO().GetListaUnidadeDeMedida("");            

            this.abreSeletorPopup<DBNull>(TZ.TXT_UNIDADEDEMEDIDA(), (IList)listUnidadeMedidaEntidades, (View)sender, new EventHandler<Android.Widget.AdapterView.ItemClickEventArgs>((s1, e1) =>
            {
                var escolha = e1.Parent.GetItemAtPosition(e1.Position);
                UnidadeDeMedidaAreaDeProducaoEntidade = ObjectTypeHelper.Cast<UnidadeDeMedida>(escolha);

                (sender as EditText).Text = UnidadeDeMedidaAreaDeProducaoEntidade.Sigla;
            }),
            () => DBNull.Value);
        }

        /// <summary>
        /// Same picker, but it sets only the productivity unit.
        /// </summary>
        void ovTXT_UnidadeDeMedida_Produtividade_Receita_Click(object sender, EventArgs e)
        {
            var listUnidadeMedidaEntidades = new UnidadeDeMedidaBO().GetListaUnidadeDeMedida("");

            this.abreSeletorPopup<DBNull>(TZ.TXT_UNIDADEDEMEDIDA(), (IList)listUnidadeMedidaEntidades, (View)sender, new EventHandler<Android.Widget.AdapterView.ItemClickEventArgs>((s1, e1) =>
            {
                var escolha = e1.Parent.GetItemAtPosition(e1.Position);
                UnidadeDeMedidaProdutividadeEntidade = ObjectTypeHelper.Cast<UnidadeDeMedida>(escolha);

                (sender as EditText).Text = UnidadeDeMedidaProdutividadeEntidade.Sigla;
            }),
            () => DBNull.Value);
        }


        /// <summary>
        /// Returns the unit of measure registered on a property, or null when the ID is -1 or the
        /// property is not found.
        /// </summary>
        private UnidadeDeMedida GetUnidadeDeMedidaPorPropriedade_AbaReceita(long IDPropriedade)
        {
            if (IDPropriedade == -1)
                return null;

            // The property is read again by ID, with the extra flag set, to reach its
            // idunidadedemedida.
            var PropriedadeTemp = new PropriedadeBO().Get(IDPropriedade, true);

            if (PropriedadeTemp == null)
                return null;

            return new UnidadeDeMedidaBO().Get(PropriedadeTemp.idunidadedemedida);
        }

        #endregion

        #region Menu

        /// <summary>
        /// Returns false while the activity is closing, so no menu is shown.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (this.FechandoActivity())
            {
                return false;
            }
            MenuInflater.Inflate(Resource.Menu.act_receita, menu);
            // Delete is offered only for an existing entry (non-zero IDReceita), and only when the
            // partner is not locked for editing. Save is hidden under the same lock.
            if (ReceitaAtual.IDReceita != 0)
            {
                menu.FindItem(Resource.Id.menu_cad_receita_apagar).SetVisible(!RegraParceiroNew.Parceiro.bloquearEdicao);
            }
            menu.FindItem(Resource.Id.menu_cad_receita_salvar).SetVisible(!RegraParceiroNew.Parceiro.bloquearEdicao);


            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                #region Remover
                case Resource.Id.menu_cad_receita_apagar: //Excluir a entidade
                    // Removal runs only in the confirm callback; the cancel callback does nothing.
                    this.abreConfirmacao(ref builder, Resource.String.res_confirmacao, Resource.String.app_msg_confirma_remover,
                     (s1, e1) =>
                     {
                         // An unsaved partner's revenues exist only in listReceita, so they are
                         // removed there; otherwise removal goes to the database.
                         if (RegraParceiroNew.Parceiro.IDParceiro == -1)
                             RegraParceiroNew.Parceiro.listReceita.RemoveAll(x => x.IDReceita == ReceitaAtual.IDReceita);
                         else
                             _ReceitaBO.Remover(ReceitaAtual.IDReceita);
                         // Result.Ok tells the caller that the partner's revenues changed.
                         SetResult(Result.Ok);
                         Finish();
                     },
                      (s1, e1) =>
                      {
                          return;
                      });
                    break;
                #endregion
                #region Salvar
                case Resource.Id.menu_cad_receita_salvar:
                    // The screen closes only when saving succeeds. On failure it stays open with
                    // the validation or year errors shown.
                    if (SalvarOuAtualizar())
                    {
                        SetResult(Result.Ok);
                        Finish();
                    }
                    break;
                #endregion
                default:
                    break;
            }

            // Every item, including handled ones, is also passed to the base implementation.
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Validates the form, copies the field values into ReceitaAtual, checks the year range,
        /// and stores the entry. Returns false without storing anything when a check fails.
        /// </summary>
        public Boolean SalvarOuAtualizar()
        {
            if (!fv.Validate(CRMActivity.FormElements))
                return false;
            #region Preenchimento da Entidade
            // The activity ID comes from the entity chosen in the picker or loaded with the entry,
            // not from the text field.
            ReceitaAtual.idAtividadeEconomica = ReceitaAtual.atividadeEconomica.IDAtividadeEconomica;
            ReceitaAtual.Descricao = ovTXT_Descricao.Text;
            ReceitaAtual.IDParceiro = RegraParceiroNew.Parceiro.IDParceiro;
            ReceitaAtual.AtividadeEconomica_descricao = ovTXT_AtividadeEconomica.Text;
            // An empty income or expense field leaves the previous value in the entity unchanged.
            if (ovTXT_Receita.Text != "")
            {
                ReceitaAtual.valor = DCConfiguracoesMonetarias.ParseCurrency(ovTXT_Receita.Text, configMonetaria);
            }
            if (ovTXT_Despesa.Text != "")
            {
                ReceitaAtual.custo = DCConfiguracoesMonetarias.ParseCurrency(ovTXT_Despesa.Text, configMonetaria);
            }

            if (ovTXT_InicioVigencia.Text != "")
            {
                // Convert.ToInt32 throws if the year text is not numeric.
                ReceitaAtual.anoInicioVigencia = Convert.ToInt32(ovTXT_InicioVigencia.Text);
            }
            if (ovTXT_FimVigencia.Text != "")
            {
                ReceitaAtual.anoFimVigencia = Convert.ToInt32(ovTXT_FimVigencia.Text);
            }
            else
            {
                ovTXT_FimVigencia.Visibility = ViewStates.Gone;
            }

            // In single-year mode the one year becomes both the start and the end of the validity
            // period.
            if (ovTXT_Ano.Text != "")
            {
                ReceitaAtual.anoInicioVigencia = Convert.ToInt32(ovTXT_Ano.Text);
                ReceitaAtual.anoFimVigencia = Convert.ToInt32(ovTXT_Ano.Text);
            }
            else
            {
                ovTXT_Ano.Visibility = ViewStates.Gone;
            }

            // The order and upper-bound checks apply only when no single year was typed and both
            // years are non-zero. The end year may not come before the start year nor after the
            // current year from Contexto.
            if (ovTXT_Ano.Text == "" && ReceitaAtual.anoInicioVigencia != 0 && ReceitaAtual.anoFimVigencia != 0)
            {
                if (ReceitaAtual.anoFimVigencia < ReceitaAtual.anoInicioVigencia)
                {
                    ovTXT_FimVigencia.Error = GetString(Resource.String.crm_msg_campo_invalido);
                    ovTXT_FimVigencia.RequestFocus();
                    return false;
                }
                if (ReceitaAtual.anoFimVigencia > Contexto.Instance.DataHoraAtual.Year)
                {
                    ovTXT_FimVigencia.Error = GetString(Resource.String.app_msg_receita_ano_fim_fora_ano_atual);
                    ovTXT_FimVigencia.RequestFocus();
                    return false;
                }
            }



            // The activity is read again from the database to decide whether the property fields
            // are saved. -1 is passed when no activity is set.
            var ReceitaAtividadeEconomica = new AtividadeEconomicaBO().Get(ReceitaAtual?.atividadeEconomica?.IDAtividadeEconomica ?? -1);
            if (ReceitaAtividadeEconomica != null && ReceitaAtividadeEconomica.SolicitarPropriedadeParaLancarReceita != 0)
            {
                // Property, area, units and productivity values are written only for activities
                // that ask for a property; otherwise the entity keeps whatever it already had.
                ReceitaAtual.IDPropriedade = PropriedadeEntidade?.IDPropriedade;

                var valorAreaAreade = ovTXT_Area_AreaDeProducao_Receita.Text.ToDecimalOrDefault();
                ReceitaAtual.AreaAreaDeProducao = valorAreaAreade; ;

                ReceitaAtual.IDUnidadeDeMedidaAreaDeProducao = UnidadeDeMedidaAreaDeProducaoEntidade?.IDUnidadeDeMedida;

                var valorQeuntidade = ovTXT_Quantidade_Produtividade_Receita.Text.ToDecimalOrDefault();
                ReceitaAtual.QuantidadeProdutividade = valorQeuntidade; 

                ReceitaAtual.IDUnidadeDeMedidaProdutividade = UnidadeDeMedidaProdutividadeEntidade?.IDUnidadeDeMedida;

                var valorCustounitariosProdutividade = ovTXT_CustoUnitario_Produtividade_Receita.Text.ToDecimalOrDefault();
                ReceitaAtual.CustoUnitarioProdutividade = valorCustounitariosProdutividade; 

                var valorValorVendaunitariosProdutividade = ovTXT_ValorVendaUnitario_Produtividade_Receita.Text.ToDecimalOrDefault();
                ReceitaAtual.ValorVendaUnitarioProdutividade = valorValorVendaunitariosProdutividade; 
            }

            #endregion


            // For an unsaved partner, a new entry (IDReceita 0) is appended to listReceita, and an
            // existing one replaces the list item with the same IDReceita. A saved partner's entry
            // goes to the database through ReceitaBO.Salvar.
            if (RegraParceiroNew.Parceiro.IDParceiro == -1)
            {
                //Se for novo, adiciona na lista
                if (ReceitaAtual.IDReceita == 0)RegraParceiroNew.Parceiro.listReceita.Add(ReceitaAtual);
                else RegraParceiroNew.Parceiro.listReceita[RegraParceiroNew.Parceiro.listReceita.FindIndex(x => x.IDReceita == ReceitaAtual.IDReceita)] = ReceitaAtual;
            }
            else
            {
                //Salva & Seta o ID
                _ReceitaBO.Salvar(ReceitaAtual);                
            }
            // Reaching this point means the entry was stored in the list or the database.
            return true;
        }

        #endregion
    }
}
