/*
 * Android screen for adding, editing or deleting one product line of the sales order held in
 * RegraPedidoVendaNegociacao.pedidoVenda, computing its dose, quantity, prices, discounts, margin
 * and commission as the user edits fields. OnCreate reads the line id, price table and payment
 * condition from the Intent, loads a saved line through PreencheTela, looks up the product quota
 * when configuration enables quotas, then wires the field handlers. A field that loses focus with
 * changed text goes through RecalculaTotaisAsync, which updates the campaign lists kept on the
 * static CampanhaBO and writes back the values returned by
 * RegraPedidoVendaProduto.GetValoresAsync. Saving or deleting runs a chain of checks, persists the
 * change, then recomputes campaign values for every line of the order. IDProdutoOld,
 * IDProdutoSuperiorOld and QuantidadeOld mirror what this line last put into the discount-campaign
 * lists, so a change removes or updates that entry before a new one is added.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using DCUtils = global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils;
using com.pelnedex.crm.arquitetura.regras.pedidovenda;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.pedidovenda;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.domain.classeproduto;
using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.domain.pedidovenda;
using ItemPedidoVenda = com.pelnedex.crm.domain.pedidovenda.ItemPedidoVenda;
using com.pelnedex.crm.domain.produto;
using Produto = com.pelnedex.crm.domain.produto.Produto;
using com.pelnedex.crm.interfacebo;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.DAO;
using CRM.DAO.SQLite;
using CRM.Entidades;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using CRM_Mobile.Domain;
using CRM_Mobile.Domain.com.pelnedex.cm.interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Drarator.Commom;
using static Android.Views.View;
using Contexto = CRM.DAO.Contexto;

namespace com.pelnedex.crm.activities.pedidovenda
{
    /// <summary>
    /// Orientation, screen size and keyboard changes are declared as handled, so Android does not
    /// recreate the activity on rotation, and the fields and campaign tracking state below survive
    /// it.
    /// </summary>
    [Activity(Label = "PedidoVendaProdutoActivity", ConfigurationChanges = (ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize))]
    public class PedidoVendaProdutoActivity : CRMActivity
    {
        /// <summary>
        /// The order line being edited; null for a new line until AssociaValoresCampos creates one.
        /// When the Intent carries an id, OnCreate sets only that id and PreencheTela replaces the
        /// object with the stored row.
        /// </summary>
        ItemPedidoVenda itemPedidoVenda;
        /// <summary>
        /// Selected product; null until one is picked or loaded. Most recalculation and save paths
        /// read it, and RecalculaTotaisAsync stores the computed custoUnitario on it for the save.
        /// </summary>
        Produto produto;
        /// <summary>
        /// Class filter for the product selector; set from the picked product, from the saved line
        /// or from the class selector, and cleared by the class selector's reset callback.
        /// </summary>
        ClasseProduto classeProduto;
        /// <summary>
        /// Quota for the current product, or null when quotas are off, no product is chosen or the
        /// product has none. BloqueiaDescontos and BloqueiaValorUnitario lock fields, and
        /// QuantidadeRestante caps the quantity on save.
        /// </summary>
        ContainerPedidoVendaCotaConsulta Cota;
        /// <summary>
        /// Area unit id saved with the line: copied from the saved line in InicializaSeletores, or
        /// resolved from configuration when a product is picked.
        /// </summary>
        long idUnidadeDeMedidaAreaDoItemPedido;
        /// <summary>
        /// QuantidadeOld, IDProdutoOld and IDProdutoSuperiorOld hold the quantity and products this
        /// line last put into the discount-campaign lists; all zero means nothing is recorded, so
        /// the next recalculation inserts instead of updating. Example: a saved line of product 7
        /// with 10 units edited to 12 gives an update call with 12 as new and 10 as previous.
        /// </summary>
        decimal QuantidadeOld;
        long IDProdutoOld;
        long IDProdutoSuperiorOld;
        /// <summary>
        /// Price table and payment condition from the Intent, zero when absent. The campaign
        /// lookups in this class use these two, while other queries read the ids on
        /// RegraPedidoVendaNegociacao.pedidoVenda.
        /// </summary>
        long IDTabelaPreco;
        long IDCondicaoDePagamento;
        /// <summary>
        /// Business objects built in the constructor: UsuarioBO for the menu permission,
        /// PedidoVendaCotaBO for the quota lookup, ItemTabelaDePrecoBO for the maximum quantity per
        /// order and the cost used in campaign recomputation.
        /// </summary>
        UsuarioBO UsuarioBO;
        PedidoVendaCotaBO PedidoVendaCotaBO;
        ItemTabelaDePrecoBO ItemTabelaDePrecoBO;
        /// <summary>
        /// Set in OnCreate when the quota configuration value is "1"; while false, VerificarCota
        /// clears Cota and IsCotaValida passes.
        /// </summary>
        bool HabilitarCota;
        /// <summary>
        /// Last product list fetched for the selector; refilled on every click of the product
        /// field.
        /// </summary>
        List<Produto> listSeletorProduto;

        /// <summary>
        /// Each view property calls FindViewById on every access, so it returns the view from the
        /// current content layout and keeps no reference between calls.
        /// </summary>
        TableLayout ovTL_Parent => FindViewById<TableLayout>(Resource.Id.pedidovendaproduto_ovTL_Parent_850_6);
        ImageButton ovIB_InfoMargemComissao => FindViewById<ImageButton>(Resource.Id.pedidovendaproduto_ovIB_InfoMargemComissao_850_6);
        ImageView PedidoVendaProduto_ovIB_MSGInfoCota => FindViewById<ImageView>(Resource.Id.pedidovendaproduto_ovIB_MSGInfoCota_850_6);
        LinearLayout PedidoVendaProduto_ovTXT_Quantidade_Width => FindViewById<LinearLayout>(Resource.Id.pedidovendaproduto_ovTXT_Quantidade_Width_850_6);
        LinearLayout ovLL_ValorSujeitoAAprovacao => FindViewById<LinearLayout>(Resource.Id.pedidovendaproduto_ovLL_ValorSujeitoAAprovacao_850_6);
        LinearLayout ovLL_TotalSemDesconto => FindViewById<LinearLayout>(Resource.Id.pedidovendaproduto_ovLL_TotalSemDesconto_850_6);
        LinearLayout ovLL_ValorTabela => FindViewById<LinearLayout>(Resource.Id.pedidovendaproduto_ovLL_ValorTabela_850_6);
        LinearLayout ovLL_ResetValorUnitario => FindViewById<LinearLayout>(Resource.Id.pedidovendaproduto_ovLL_ResetValorUnitario_850_6);
        TableRow ovTR_ValorLiquidoUnitarioPercentualDesconto => FindViewById<TableRow>(Resource.Id.pedidovendaproduto_ovTR_ValorLiquidoUnitarioPercentualDesconto_850_6);
        TableRow ovTR_ValorDescontoValorTotal => FindViewById<TableRow>(Resource.Id.pedidovendaproduto_ovTR_ValorDescontoValorTotal_850_6);
        CustomFormEditText ovTXT_SubGrupoProduto => FindViewById<CustomFormEditText>(Resource.Id.pedidovendaproduto_ovTXT_SubGrupoProduto_850_6);
        CustomFormEditText ovTXT_Produto => FindViewById<CustomFormEditText>(Resource.Id.pedidovendaproduto_ovTXT_Produto_850_6);
        EditText ovTXT_ValorTabela => FindViewById<EditText>(Resource.Id.pedidovendaproduto_ovTXT_ValorTabela_850_6);
        CustomFormEditText ovTXT_ValorLiquidoUnitario => FindViewById<CustomFormEditText>(Resource.Id.pedidovendaproduto_ovTXT_ValorLiquidoUnitario_850_6);
        TextView ovTV_ValorDose => FindViewById<TextView>(Resource.Id.pedidovendaproduto_ovTV_ValorDose_850_6);
        CustomFormEditText ovTXT_ValorDose => FindViewById<CustomFormEditText>(Resource.Id.pedidovendaproduto_ovTXT_ValorDose_850_6);
        EditText ovTXT_NAplicacao => FindViewById<EditText>(Resource.Id.pedidovendaproduto_ovTXT_NAplicacao_850_6);
        TextView ovTV_Quantidade => FindViewById<TextView>(Resource.Id.pedidovendaproduto_ovTV_Quantidade_850_6);
        CustomFormEditText ovTXT_Quantidade => FindViewById<CustomFormEditText>(Resource.Id.pedidovendaproduto_ovTXT_Quantidade_850_6);
        CustomFormEditText ovTXT_TotalSemDesconto => FindViewById<CustomFormEditText>(Resource.Id.pedidovendaproduto_ovTXT_TotalSemDesconto_850_6);
        EditText ovTXT_PercentualDesconto => FindViewById<EditText>(Resource.Id.pedidovendaproduto_ovTXT_PercentualDesconto_850_6);
        CustomFormEditText ovTXT_ValorDesconto => FindViewById<CustomFormEditText>(Resource.Id.pedidovendaproduto_ovTXT_ValorDesconto_850_6);
        CustomFormEditText ovTXT_ValorTotal => FindViewById<CustomFormEditText>(Resource.Id.pedidovendaproduto_ovTXT_ValorTotal_850_6);
        CustomFormEditText ovTXT_DataEntregaItem => FindViewById<CustomFormEditText>(Resource.Id.pedidovendaproduto_ovTXT_DataEntregaItem_850_6);
        LinearLayout ovLL_Margem => FindViewById<LinearLayout>(Resource.Id.pedidovendaproduto_ovLL_Margem_850_6);
        EditText ovTXT_Margem => FindViewById<EditText>(Resource.Id.pedidovendaproduto_ovTXT_Margem_850_6);
        LinearLayout ovLL_Comissao => FindViewById<LinearLayout>(Resource.Id.pedidovendaproduto_ovLL_Comissao_850_6);
        TextView ovTV_Comissao => FindViewById<TextView>(Resource.Id.pedidovendaproduto_ovTV_Comissao_850_6);
        EditText ovTXT_Comissao => FindViewById<EditText>(Resource.Id.pedidovendaproduto_ovTXT_Comissao_850_6);
        TextView ovTV_AreaPedido => FindViewById<TextView>(Resource.Id.pedidovendaproduto_ovTV_AreaPedido_850_6);
        EditText ovTXT_AreaPedido => FindViewById<EditText>(Resource.Id.pedidovendaproduto_ovTXT_AreaPedido_850_6);
        ImageButton ovIB_ResetValorUnitario => FindViewById<ImageButton>(Resource.Id.pedidovendaproduto_ovIB_ResetValorUnitario_850_6);
        /// <summary>
        /// Text a field had when it gained focus. All focus handlers share it, so it holds the
        /// value of the field focused most recently; on focus loss it is compared with the field
        /// text to skip a recalculation when nothing changed.
        /// </summary>
        string valorAtual { get; set; }

        /// <summary>
        /// Returns the static CampanhaBO held by RegraPedidoVendaProduto, so the campaign lists it
        /// keeps outlive this activity and are the same ones any other user of that property sees.
        /// </summary>
        ICampanhaBO CampanhaBO
        {
            get { return RegraPedidoVendaProduto.CampanhaBO; }
        }

        /// <summary>
        /// Whether price and discount edits are allowed on this line; the Intent extra
        /// permiteaplicardescacres sets it, and when false the unit price and both discount fields
        /// are disabled after every other enabling rule has run.
        /// </summary>
        bool PermiteAplicarDescAcres = true;
        /// <summary>
        /// Symbol and default currency follow the order's dolar flag. Field initializers run when
        /// the activity object is constructed, so the order must already be in
        /// RegraPedidoVendaNegociacao by then, and a later change of the flag is not picked up.
        /// </summary>
        string simboloMonetario = RegraPedidoVendaNegociacao.pedidoVenda.dolar ? RegraPedidoVendaNegociacao.simboloMonetarioDolar : RegraPedidoVendaNegociacao.simboloMonetarioReal;
        Moeda tipoMoeda = RegraPedidoVendaNegociacao.pedidoVenda.dolar ? DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Dolar) : DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Real);
        /// <summary>
        /// Commission is always shown with the Real symbol, whatever the order's currency.
        /// </summary>
        string simboloMonetarioComissao = RegraPedidoVendaNegociacao.simboloMonetarioReal;

        /// <summary>
        /// Number format for prices and totals, chosen by the order's dolar flag. Each read sets
        /// the negative pattern on the returned object before handing it back; the result is used
        /// both to format with {0:C} and to parse with ToDecimal, so display and parsing agree.
        /// </summary>
        private System.Globalization.NumberFormatInfo configMonetaria
        {
            get
            {
                var config = RegraPedidoVendaNegociacao.pedidoVenda.dolar ? RegraPedidoVendaNegociacao.configMonetariaDolar : RegraPedidoVendaNegociacao.configMonetariaReal;
                config.CurrencyNegativePattern = 1; //Padrão negativo tela
                return config;
            }
        }
        /// <summary>
        /// Same as configMonetaria but fixed to the Real format, for the commission field.
        /// </summary>
        private System.Globalization.NumberFormatInfo configMonetariaComissao
        {
            get
            {
                var config = RegraPedidoVendaNegociacao.configMonetariaReal;
                config.CurrencyNegativePattern = 1; //Padrão negativo tela
                return config;
            }
        }

        /// <summary>
        /// Passes the layout to the base class. An existing static CampanhaBO is kept, so its
        /// campaign lists are not reset by opening this screen; one is created only when none
        /// exists.
        /// </summary>
        public PedidoVendaProdutoActivity() : base(Resource.Layout.activity_pedidovenda_produto, string.Empty, false, false)
        {
            if (RegraPedidoVendaProduto.CampanhaBO == null) RegraPedidoVendaProduto.CampanhaBO = new CampanhaBOImpl();
            UsuarioBO = new UsuarioBO();
            PedidoVendaCotaBO = new PedidoVendaCotaBO();
            ItemTabelaDePrecoBO = new ItemTabelaDePrecoBO();
        }

        /// <summary>
        /// async void, so Android does not wait for it: the field handlers and the deferred menu
        /// action are attached only after PreencheTela and the quota lookup have finished.
        /// </summary>
        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Stops setup when FechandoActivity returns true.
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.activity_pedidovenda_produto);
            // An id in the Intent means an existing line is edited; only the id is set here and
            // PreencheTela loads the rest.
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("idItemPedidoVenda")))
            {
                itemPedidoVenda = new ItemPedidoVenda
                {
                    idItemPedidoVenda = Convert.ToInt64(Intent.GetStringExtra("idItemPedidoVenda"))
                };
            }
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("permiteaplicardescacres")))
            {
                // Only "1" allows price and discount edits; any other non-empty value disables
                // them, and a missing extra keeps the default true.
                PermiteAplicarDescAcres = Convert.ToBoolean(Intent.GetStringExtra("permiteaplicardescacres") == "1");
            }

            // Convert.ToInt64 on a missing extra (null) yields 0, so absent ids become zero; a
            // non-numeric value throws FormatException.
            IDTabelaPreco = Convert.ToInt64(Intent.GetStringExtra("idTabelaPreco"));
            IDCondicaoDePagamento = Convert.ToInt64(Intent.GetStringExtra("idCondicaoDePagamento"));

            // Must run before the quota lookup, which needs produto, and before
            // ControlaComponentes, whose labels and enabling rules read the loaded line.
            await PreencheTela();

            var config = await ConfiguracaoRepository.Instance.GetConfiguracaoAsync(DCConfiguracao.PEDIDOVENDA_HABILITAR_UTILIZACAO_COTA);
            // Quotas apply only when the configuration value is exactly "1"; otherwise
            // HabilitarCota stays false and Cota stays null.
            if (config != null && config.valor == "1")
            {
                HabilitarCota = true;
                await VerificarCota();
            }

            // With a null product it labels dose and quantity from the saved line, if any, sets
            // the area label and price-row visibility, then applies campaign, quota and permission
            // locks; it runs after VerificarCota so BloqueioPorCota sees the quota.
            ControlaComponentes(null);

            // Collects the form items under the parent layout and replaces the SIMBOLO_MONETARIO
            // placeholder in every label with the order's currency symbol, before validation is
            // prepared on those same items.
            FormElements = el.ItensMenu(ovTL_Parent);
            foreach (ItemForm f in FormElements)
            {
                f.Label.Text = f.Label.Text.ReplaceDC("SIMBOLO_MONETARIO", simboloMonetario);
            }

            fv.PrepareValidation(FormElements);

            /* Personalização Inicial Componentes */
            ovTXT_Produto.Click += OvTXT_Produto_Click;
            ovTXT_SubGrupoProduto.Click += OvTXT_SubGrupoProduto_Click;
            ovIB_InfoMargemComissao.Click += OvIB_InfoMargemComissao_Click;
            ovIB_ResetValorUnitario.Click += OvIB_ResetValorUnitario_Click;
            // Totals are recalculated on focus loss, not on each keystroke; only the delivery date
            // is checked on every text change.
            ovTXT_ValorDose.FocusChange += OvTXT_ValorDose_FocusChange;
            ovTXT_NAplicacao.FocusChange += OvTXT_NAplicacao_FocusChange;
            ovTXT_AreaPedido.FocusChange += OvTXT_AreaPedido_FocusChange;
            ovTXT_PercentualDesconto.FocusChange += OvTXT_PercentualDesconto_FocusChange;
            ovTXT_ValorDesconto.FocusChange += OvTXT_ValorDesconto_FocusChange;
            ovTXT_ValorLiquidoUnitario.FocusChange += OvTXT_ValorLiquidoUnitario_FocusChange;
            ovTXT_Quantidade.FocusChange += ovTXT_Quantidade_FocusChange;
            ovTXT_DataEntregaItem.TextChanged += OvTXT_DataEntregaItem_TextChanged;
            PedidoVendaProduto_ovIB_MSGInfoCota.Click += PedidoVendaProduto_ovIB_MSGInfoCota_Click;
            // VerificaSeBloqueiaEdicao hides menu items, and Android builds the options menu after
            // OnCreate, so the check is handed to this deferred action instead of running here.
            executeAfterLoadMenu = new Action(() =>
            {
                VerificaSeBloqueiaEdicao();
            });
        }

        /// <summary>
        /// Checks a new delivery date against two limits: at least the configured number of days
        /// after the order's atendimento dataInicio, and not before today. Empty text returns at
        /// once, which also ends the second call raised when the field is cleared below.
        /// </summary>
        private void OvTXT_DataEntregaItem_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.Text.ToString())) return;

            // Parsed with the current culture's date format; text that is not a date makes
            // Convert.ToDateTime throw.
            DateTime dataEntregaItem = Convert.ToDateTime(e.Text.ToString());
            // A missing configuration value counts as 0, which turns the dataInicio rule off.
            int numeroDiasInicioDataEntrega = Convert.ToInt32(new ConfiguracoesBO().GetValorConfiguracao(DCConfiguracao.PEDIDOVENDA_NUMERO_DIAS_INICIO_DATA_ENTREGA) ?? "0");

            if (numeroDiasInicioDataEntrega > 0)
            {
                // Example: with 3 days configured, a date two days after dataInicio is rejected,
                // the message shows dataInicio plus 3 days, and the field is cleared; a date three
                // days after passes.
                if (dataEntregaItem.Date < RegraPedidoVendaNegociacao.pedidoVenda.atendimento.dataInicio.Date.AddDays(numeroDiasInicioDataEntrega))
                {
                    DroidUtils.MostraMensagem(TZ.MSG_PEDIDOVENDA_DATAENTREGA_MENOR_DATAINICIOENTREGA(new string[] { RegraPedidoVendaNegociacao.pedidoVenda.atendimento.dataInicio.Date.AddDays(numeroDiasInicioDataEntrega).ToShortDateString() })
                        , GravityFlags.Center);

                    ((EditText)sender).Text = string.Empty;
                }
            }

            // This check only shows a message and leaves the date in place; Salvar rejects a past
            // date later. It still runs after the field was cleared above, using the date already
            // parsed.
            if (dataEntregaItem < DateTime.Now.Date)
            {
                DCUtils.MostraMensagem(string.Empty, "A Data de Entrega do Item deve ser igual ou maior que a data atual (" + DateTime.Today.ToShortDateString() + ")");
            }
        }

        /// <summary>
        /// Shows the quota left for the product in its sales unit; the icon that raises this is
        /// visible only while Cota is non-null, as VerificarCota sets it.
        /// </summary>
        private void PedidoVendaProduto_ovIB_MSGInfoCota_Click(object sender, EventArgs e)
        {
            DCUtils.MostraMensagem(string.Empty, string.Format("{0} {1} {2}", GetString(Resource.String.quantidade_restante), Cota.QuantidadeRestante, produto.unidadeDeMedidaVenda));
        }

        /// <summary>
        /// Records the text on focus gain; on focus loss with different text,
        /// RecalculaValorUnitario zeroes the discounts and recalculates from the new unit price.
        /// </summary>
        private async void OvTXT_ValorLiquidoUnitario_FocusChange(object sender, FocusChangeEventArgs e)
        {
            if (e.HasFocus) valorAtual = ((TextView)sender).Text;
            if (valorAtual != null && !valorAtual.Equals(((TextView)sender).Text))
            {
                if (!e.HasFocus) await RecalculaValorUnitario();
            }
        }

        /// <summary>
        /// On focus loss with a changed value, the quantity must pass the fraction check before
        /// totals are recalculated; a rejected quantity keeps its text and the totals stay as they
        /// were.
        /// </summary>
        private async void ovTXT_Quantidade_FocusChange(object sender, FocusChangeEventArgs e)
        {
            if (e.HasFocus) valorAtual = ((TextView)sender).Text;
            if (valorAtual != null && !valorAtual.Equals(((TextView)sender).Text))
            {
                if (!e.HasFocus && ValidaQuantidadeFracao()) await RecalculaTotaisAsync("Quantidade", ovTXT_Quantidade);
            }
        }

        /// <summary>
        /// Returns false with a message when the product has a positive quantidadeFracao and the
        /// quantity is not a multiple of it; a null or non-positive fraction accepts any quantity.
        /// Example: fraction 2.5 accepts 10 and rejects 7. Empty text counts as 0, a multiple of
        /// any fraction.
        /// </summary>
        private bool ValidaQuantidadeFracao()
        {
            var Quantidade = Convert.ToDecimal(ovTXT_Quantidade.Text == "" ? "0" : ovTXT_Quantidade.Text);

            if (produto.quantidadeFracao != null)
            {
                if (produto.quantidadeFracao.Value > 0)
                {
                    if (!IsMultiplo(Quantidade, produto.quantidadeFracao.Value))
                    {
                        DCUtils.MostraMensagem(string.Empty, $"A quantidade deve ser múltipla da fração {produto.quantidadeFracao}.");
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Runs after the unit price changes: clears both discounts so the typed price becomes the
        /// net price, decides which discount fields stay editable, reapplies quota locks, and
        /// recalculates with type ValorUnitario. Without a product it does nothing.
        /// </summary>
        private async Task RecalculaValorUnitario()
        {
            if (produto == null) return;

            ovTXT_PercentualDesconto.Text = 0.ToNumero(6); // Zera o percentual de desconto
            ovTXT_ValorDesconto.Text = string.Format(configMonetaria, "{0:C}", 0); // Zera o valor do desconto

            // Three cases in order: no permission locks all three fields; a unit price above the
            // table price locks both discounts (example: table 100.00, price 110.00); otherwise
            // discounts reopen only when the order's campanha flag is false, and a campaign order
            // leaves them as they were.
            if (!PermiteAplicarDescAcres)
            {
                ovTXT_ValorLiquidoUnitario.Enabled = false;
                ovTXT_ValorDesconto.Enabled = false;
                ovTXT_PercentualDesconto.Enabled = false;
            }
            else if (ovTXT_ValorLiquidoUnitario.Text.ToDecimal(configMonetaria).GetValueOrDefault() > ovTXT_ValorTabela.Text.ToDecimal(configMonetaria).GetValueOrDefault())
            {
                ovTXT_PercentualDesconto.Enabled = false;
                ovTXT_ValorDesconto.Enabled = false;
            }
            else if (!RegraPedidoVendaNegociacao.pedidoVenda.campanha)
            {
                ovTXT_PercentualDesconto.Enabled = true;
                ovTXT_ValorDesconto.Enabled = true;
            }
            // Runs after the enabling above, so a quota that blocks discounts or price overrides
            // it.
            BloqueioPorCota();
            await RecalculaTotaisAsync("ValorUnitario", ovTXT_ValorLiquidoUnitario);
        }

        /// <summary>
        /// Save and delete are shown; menu_estoque_disponivel only when the current user's
        /// Consultaestoque equals 1.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;

            MenuInflater.Inflate(Resource.Menu.menu_pedidovenda, menu);
            menu.FindItem(Resource.Id.menu_salvar).SetVisible(true);
            menu.FindItem(Resource.Id.menu_excluir).SetVisible(true);
            menu.FindItem(Resource.Id.menu_estoque_disponivel).SetVisible(UsuarioBO.Get(Contexto.Instance.IDUsuario).Consultaestoque == 1);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Excluir and Salvar are async void and return at once; this method returns before
                // their confirmation or save completes.
                case Resource.Id.menu_excluir:
                    Excluir();
                    break;
                case Resource.Id.menu_estoque_disponivel:
                    // The availability screen needs a product; its id goes over as a string extra
                    // under "IDProduto".
                    if (produto == null)
                    {
                        DCUtils.MostraMensagem(string.Empty, Resource.String.msg_erro_estoque_disponivel);
                    }
                    else
                    {
                        var intent = new Intent(this, typeof(ConsultaPedidoVendaProdutoEstoqueDisponivelActivity));
                        intent.PutExtra("IDProduto", produto.idProduto.ToString());
                        this.StartActivityForResult(intent, 0);
                    }
                    break;
                case Resource.Id.menu_salvar:
                    // The screen closes only when the callback reports a successful save.
                    Salvar((salvou) =>
                    {
                        if (salvou)
                        {
                            Finish();
                        }
                    });
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Opens the product class selector for the order's price table, limited to 300 entries;
        /// typing in the popup reruns the same query with the typed name.
        /// </summary>
        private async void OvTXT_SubGrupoProduto_Click(object sender, EventArgs e)
        {
            var LIMIT = 300;
            listSeletorClasseProduto = await DroidUtils.EditTextTask(async () => await ItemPedidoVendaRepository.Instance.GetClassesDeProdutoPorTabelaDePrecoAsync(RegraPedidoVendaNegociacao.pedidoVenda.idTabelaDePreco.GetValueOrDefault(), string.Empty, LIMIT), (EditText)sender);
            await abreSeletorPopupLimitadoAsync(GetString(Resource.String.pedidovenda_classeProduto), listSeletorClasseProduto, (View)sender, async (s1, e1) =>
            {
                // A null pick, or one whose description differs from the field text, counts as a
                // change: fields are cleared, this line's tracked discount-campaign entry is
                // removed, tracking is zeroed and the product dropped, so the next product starts
                // with an insert.
                classeProduto = ObjectTypeHelper.Cast<ClasseProduto>(e1.Parent.GetItemAtPosition(e1.Position));
                if (classeProduto == null || !classeProduto.descricao.Equals(((TextView)sender).Text))
                {
                    InicializarCampos();
                    if (IDProdutoOld != 0 || QuantidadeOld != 0)
                    {
                        Remover_ListaItensCampanhaProdutoSuperior_Complementar(IDProdutoSuperiorOld, QuantidadeOld, IDTabelaPreco, IDCondicaoDePagamento);
                    }
                    IDProdutoOld = 0;
                    IDProdutoSuperiorOld = 0;
                    QuantidadeOld = 0;
                    produto = null;
                    ((TextView)sender).Text = classeProduto.descricao;
                }
            }, async (string nome) => await ItemPedidoVendaRepository.Instance.GetClassesDeProdutoPorTabelaDePrecoAsync(RegraPedidoVendaNegociacao.pedidoVenda.idTabelaDePreco.GetValueOrDefault(), nome, LIMIT), null, (ev, ar) =>
            {
                // This last callback repeats the same reset and also clears classeProduto, so the
                // product query then receives no class id.
                InicializarCampos();
                if (IDProdutoOld != 0 || QuantidadeOld != 0)
                {
                    Remover_ListaItensCampanhaProdutoSuperior_Complementar(IDProdutoSuperiorOld, QuantidadeOld, IDTabelaPreco, IDCondicaoDePagamento);
                }
                IDProdutoOld = 0;
                IDProdutoSuperiorOld = 0;
                QuantidadeOld = 0;
                classeProduto = null;
                produto = null;
            });
        }


        /// <summary>
        /// Classes last listed by the class selector.
        /// </summary>
        List<ClasseProduto> listSeletorClasseProduto;
        /// <summary>
        /// Opens the product selector for the order's price table and order id, narrowed by the
        /// chosen class when there is one, limited to 300 entries; typing reruns the query with the
        /// typed name.
        /// </summary>
        private async void OvTXT_Produto_Click(object sender, EventArgs e)
        {
            listSeletorProduto = await DroidUtils.EditTextTask(async () => await ItemPedidoVendaRepository.Instance.GetProdutos_SeletorAsync(RegraPedidoVendaNegociacao.pedidoVenda.idTabelaDePreco.GetValueOrDefault(), null, classeProduto?.idClasseProduto, RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda, string.Empty, 300 /*limit*/), (EditText)sender);

            await abreSeletorPopupLimitadoAsync(GetString(Resource.String.pedidovenda_produto), listSeletorProduto, (View)sender, async (s1, e1) =>
            {
                // Whatever this line had put into the campaign lists is removed before the new
                // product is picked. The new product is inserted on the next recalculation,
                // because the tracking fields are then zero.
                if (IDProdutoOld != 0 || QuantidadeOld != 0)
                {
                    Remover_ListaItensCampanhaProdutoSuperior_Complementar(IDProdutoSuperiorOld, QuantidadeOld, IDTabelaPreco, IDCondicaoDePagamento);
                    IDProdutoOld = 0;
                    IDProdutoSuperiorOld = 0;
                    QuantidadeOld = 0;
                }

                // Fields are reloaded only when the pick differs from the current text; picking
                // the same product again keeps the typed values but still refreshes the quota
                // below.
                produto = ObjectTypeHelper.Cast<Produto>(e1.Parent.GetItemAtPosition(e1.Position));

                // Runs before CarregaSelecaoProduto reads produto.preco, so whatever it sets on
                // the product reaches the price fields.
                RegraPedidoVendaProduto.AplicarCalculoAntecipacaoPostergacaoPreco(produto);

                if (produto == null || !produto.descricao.Equals(((TextView)sender).Text))
                {
                    // Clears the fields first; CarregaSelecaoProduto then fills class, prices and
                    // margin and recalculates, and because tracking was zeroed above, that
                    // recalculation inserts the new product into the discount-campaign lists when
                    // such a campaign applies.
                    InicializarCampos();
                    ovTXT_Produto.Text = produto.ToString();
                    CarregaSelecaoProduto(produto);
                    ControlaComponentes(produto);

                    // Area unit resolution: the AREA configuration value if non-empty, else the
                    // AREA parameter if non-empty, else the area unit from MobileContext.
                    var configUnidadeDeMedidaArea = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.AREA)?.valor;
                    idUnidadeDeMedidaAreaDoItemPedido = string.IsNullOrEmpty(configUnidadeDeMedidaArea) ?
                        !string.IsNullOrEmpty(DCParametro.getParameterValue("AREA", null, true)) ?
                            Convert.ToInt64(DCParametro.getParameterValue("AREA", null, true))
                            : MobileContext.Instance.getUnidadeDeMedidaArea().idUnidadeDeMedida
                        : Convert.ToInt64(configUnidadeDeMedidaArea);
                }

                // Looks the quota up again for the new product, which also shows or hides the
                // quota icon and sets the field locks.
                if (produto != null)
                {
                    await VerificarCota();
                }

            },
            async (nome) => await ItemPedidoVendaRepository.Instance.GetProdutos_SeletorAsync(RegraPedidoVendaNegociacao.pedidoVenda.idTabelaDePreco.GetValueOrDefault(), null, classeProduto?.idClasseProduto, RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda, nome, 300 /*limit*/));
        }

        /// <summary>
        /// Restores the table price as unit price and runs the same path as a manual price change,
        /// then selects the text and focuses the field for a new entry.
        /// </summary>
        private async void OvIB_ResetValorUnitario_Click(object sender, EventArgs e)
        {
            ovTXT_ValorLiquidoUnitario.Text = ovTXT_ValorTabela.Text;
            await RecalculaValorUnitario();
            ovTXT_ValorLiquidoUnitario.SetSelectAllOnFocus(true);
            ovTXT_ValorLiquidoUnitario.SelectAll();
            ovTXT_ValorLiquidoUnitario.RequestFocus();
        }

        /// <summary>
        /// Area, number of applications and dose all recalculate with type DoseAreaNumeroAplicacao,
        /// which derives the quantity from the dose.
        /// </summary>
        private async void OvTXT_AreaPedido_FocusChange(object sender, FocusChangeEventArgs e)
        {
            if (e.HasFocus) valorAtual = ((TextView)sender).Text;
            if (valorAtual != null && !valorAtual.Equals(((TextView)sender).Text))
            {
                if (!e.HasFocus) await RecalculaTotaisAsync("DoseAreaNumeroAplicacao", ovTXT_AreaPedido);
            }
        }

        /// <summary>
        /// Same as ovTXT_Quantidade_FocusChange without the fraction check.
        /// </summary>
        private async void OvTXT_Quantidade_FocusChange(object sender, FocusChangeEventArgs e)
        {
            if (e.HasFocus) valorAtual = ((TextView)sender).Text;
            if (valorAtual != null && !valorAtual.Equals(((TextView)sender).Text))
            {
                if (!e.HasFocus)
                    await RecalculaTotaisAsync("Quantidade", ovTXT_Quantidade);
            }
        }

        private async void OvTXT_NAplicacao_FocusChange(object sender, FocusChangeEventArgs e)
        {
            if (e.HasFocus) valorAtual = ((TextView)sender).Text;
            if (valorAtual != null && !valorAtual.Equals(((TextView)sender).Text))
            {
                if (!e.HasFocus) await RecalculaTotaisAsync("DoseAreaNumeroAplicacao", ovTXT_NAplicacao);
            }
        }

        private async void OvTXT_ValorDose_FocusChange(object sender, FocusChangeEventArgs e)
        {
            if (e.HasFocus) valorAtual = ((TextView)sender).Text;
            if (valorAtual != null && !valorAtual.Equals(((TextView)sender).Text))
            {
                if (!e.HasFocus) await RecalculaTotaisAsync("DoseAreaNumeroAplicacao", ovTXT_ValorDose);
            }
        }

        /// <summary>
        /// The discount recalculation runs only while the field is enabled, so a value left in a
        /// locked field is not applied.
        /// </summary>
        private async void OvTXT_ValorDesconto_FocusChange(object sender, FocusChangeEventArgs e)
        {
            if (e.HasFocus) valorAtual = ((TextView)sender).Text;
            if (valorAtual != null && !valorAtual.Equals(((TextView)sender).Text))
            {
                if (!e.HasFocus)
                {
                    if (((EditText)sender).Enabled) await RecalculaTotaisAsync("ValorDesconto", ovTXT_ValorDesconto);
                }
            }
        }

        /// <summary>
        /// Same pattern for the percentage: applied on focus loss only when the text changed and
        /// the field is enabled.
        /// </summary>
        private async void OvTXT_PercentualDesconto_FocusChange(object sender, FocusChangeEventArgs e)
        {
            if (e.HasFocus) valorAtual = ((TextView)sender).Text;
            if (valorAtual != null && !valorAtual.Equals(((TextView)sender).Text))
            {
                if (!e.HasFocus)
                {
                    if (((EditText)sender).Enabled) await RecalculaTotaisAsync("PercentualDesconto", ovTXT_PercentualDesconto);
                }
            }
        }

        /// <summary>
        /// Flips margin, commission and ovLL_ValorSujeitoAAprovacao between Visible and Invisible;
        /// Invisible keeps their space, so the rows below do not move. Each row flips on its own
        /// state.
        /// </summary>
        private void OvIB_InfoMargemComissao_Click(object sender, EventArgs e)
        {
            ovLL_Margem.Visibility = ovLL_Margem.Visibility == ViewStates.Visible ? ViewStates.Invisible : ViewStates.Visible;
            ovLL_Comissao.Visibility = ovLL_Comissao.Visibility == ViewStates.Visible ? ViewStates.Invisible : ViewStates.Visible;
            ovLL_ValorSujeitoAAprovacao.Visibility = ovLL_ValorSujeitoAAprovacao.Visibility == ViewStates.Visible ? ViewStates.Invisible : ViewStates.Visible;
        }

        /// <summary>
        /// Steps the quantity through RegraPedidoVendaProduto and reformats it with the product's
        /// fraction; both step handlers need produto set.
        /// </summary>
        private void OvBT_Mais_Click(object sender, EventArgs e)
        {
            var quantidadeMaisUm = RegraPedidoVendaProduto.MaisQuantidade(produto, ovTXT_Quantidade.Text.ToDecimal());
            ovTXT_Quantidade.Text = RegraPedidoVendaProduto.AjustaUnidadeMedidaQuantidade(quantidadeMaisUm, produto.quantidadeFracao);
        }

        private void OvBT_Menos_Click(object sender, EventArgs e)
        {
            var quantidadeMenosUm = RegraPedidoVendaProduto.MenosQuantidade(produto, ovTXT_Quantidade.Text.ToDecimal());
            ovTXT_Quantidade.Text = RegraPedidoVendaProduto.AjustaUnidadeMedidaQuantidade(quantidadeMenosUm, produto.quantidadeFracao);
        }

        /// <summary>
        /// Completion signal for the running recalculation: replaced at its start, completed with
        /// the input field at its end, or set to null when there is no product or no input field.
        /// AssociaValoresCampos waits on it so a save reads finished totals.
        /// </summary>
        TaskCompletionSource<EditText> Tarefa;
        /// <summary>
        /// Recalculates the line from the screen fields. tipo picks the direction: Quantidade
        /// derives the dose from quantity, area and number of applications; every other type
        /// derives the quantity from the dose. Then it updates the campaign lists, gets the full
        /// set of values from GetValoresAsync and writes them back formatted.
        /// </summary>
        private async Task RecalculaTotaisAsync(string tipo, EditText InputText)
        {
            Tarefa = new TaskCompletionSource<EditText>();

            // With no product there is nothing to compute; tracking is zeroed so a later product
            // starts with an insert.
            if (produto == null)
            {
                QuantidadeOld = 0;
                IDProdutoOld = 0;
                IDProdutoSuperiorOld = 0;
                Tarefa = null;
                return;
            }

            // Empty or unparsable fields count as 0; money fields parse with the order's currency
            // format.
            var valorTabela = ovTXT_ValorTabela.Text.ToDecimal(configMonetaria) ?? 0;
            var percentualDesconto = ovTXT_PercentualDesconto.Text.ToDecimal() ?? 0;
            var valorDesconto = ovTXT_ValorDesconto.Text.ToDecimal(configMonetaria) ?? 0;
            var valorDose = ovTXT_ValorDose.Text.ToDecimal() ?? 0;
            var quantidade = ovTXT_Quantidade.Text.ToDecimal() ?? 0;
            var areaPedido = ovTXT_AreaPedido.Text.ToDecimal() ?? 0;
            var numeroAplicacao = ovTXT_NAplicacao.Text.ToDecimal() ?? 0;
            var valorUnitario = ovTXT_ValorLiquidoUnitario.Text.ToDecimal(configMonetaria) ?? 0;

            if (tipo == "Quantidade")
            {
                valorDose = RegraPedidoVendaProduto.CalcularDose(produto, quantidade, areaPedido, numeroAplicacao);
            }
            if (tipo != "Quantidade")
            {
                quantidade = RegraPedidoVendaProduto.CalcularQuantidade(produto, valorDose, areaPedido, numeroAplicacao);
            }

            // Every campaign of the price table and payment condition is applied in turn; each
            // type keeps its own list on CampanhaBO.
            var ListCampanhas = await CampanhaBO.GetListCampanhaPorTabelaDePrecoECondicaoDePagamentoAsync(IDTabelaPreco, IDCondicaoDePagamento);

            if (ListCampanhas != null && ListCampanhas.Count > 0)
            {
                foreach (Campanha Campanha in ListCampanhas)
                {
                    switch (Campanha.TipoCampanha)
                    {
                        case TipoCampanha.CampanhaDesconto:

                            // Three branches: nothing tracked inserts the new quantity; same
                            // product with a new quantity updates from the old one; another
                            // product removes the old entry and inserts the new one. Same product
                            // and quantity changes nothing. Example: tracked 10 of product 7, now
                            // 12 of product 7, updates 10 to 12; now 12 of product 9, removes 10
                            // under 7's idProdutoSuperior and inserts 12 under 9's.
                            if (QuantidadeOld == 0 && IDProdutoOld == 0)
                            {
                                Inserir_ListaItensCampanhaProdutoSuperior_Complementar(produto.idProdutoSuperior, quantidade, IDTabelaPreco, IDCondicaoDePagamento);

                                IDProdutoOld = produto.idProduto;
                                IDProdutoSuperiorOld = produto.idProdutoSuperior;
                                QuantidadeOld = quantidade;
                            }
                            else if ((quantidade != QuantidadeOld) && (produto.idProduto == IDProdutoOld))
                            {
                                Atualizar_ListaItensCampanhaProdutoSuperior_Complementar(produto.idProdutoSuperior, quantidade, QuantidadeOld, IDTabelaPreco, IDCondicaoDePagamento);

                                IDProdutoOld = produto.idProduto;
                                IDProdutoSuperiorOld = produto.idProdutoSuperior;
                                QuantidadeOld = quantidade;
                            }
                            else if (produto.idProduto != IDProdutoOld)
                            {
                                Remover_ListaItensCampanhaProdutoSuperior_Complementar(IDProdutoSuperiorOld, QuantidadeOld, IDTabelaPreco, IDCondicaoDePagamento);
                                Inserir_ListaItensCampanhaProdutoSuperior_Complementar(produto.idProdutoSuperior, quantidade, IDTabelaPreco, IDCondicaoDePagamento);

                                IDProdutoOld = produto.idProduto;
                                IDProdutoSuperiorOld = produto.idProdutoSuperior;
                                QuantidadeOld = quantidade;
                            }

                            break;

                        case TipoCampanha.CampanhaBayer:

                            // Loads this campaign's rules, then adds the line with quantity times
                            // unit price, e.g. 4 × 25.00 = 100.00. Both are the values before
                            // GetValoresAsync recalculates below.
                            CampanhaBO.CarregaRegrasCampanhaBayer(Campanha);

                            var itemPedidoVendaBayer = new ContainerItemPedidoVenda()
                            {
                                IDProduto = produto.idProduto,
                                IDProdutoSuperior = produto.idProdutoSuperior,
                                IDCampanha = Campanha.IDCampanha,
                                ValorTotal = (quantidade * valorUnitario)
                            };

                            CampanhaBO.AdicionarItemListaItensPedidoVendaCampanhaBayer(itemPedidoVendaBayer);

                            break;

                        case TipoCampanha.CampanhaCorteva:

                            await CampanhaBO.CarregaRegrasCampanhaCorteva(Campanha);

                            // This type counts quantity times quantidadeApresentacao, with a null
                            // or zero value taken as 1. Example: 10 units with
                            // quantidadeApresentacao 5 add 50; with none they add 10.
                            var quantidadeProduto = produto.quantidadeApresentacao ?? 1;

                            if (quantidadeProduto == 0)
                            {
                                quantidadeProduto = 1;
                            }

                            var itemPedidoVendaCorteva = new ContainerItemPedidoVenda()
                            {
                                IDProduto = produto.idProduto,
                                IDProdutoSuperior = produto.idProdutoSuperior,
                                IDCampanha = Campanha.IDCampanha,
                                Quantidade = quantidade * quantidadeProduto
                            };

                            CampanhaBO.AdicionarItemListaItensPedidoVendaCampanhaCorteva(itemPedidoVendaCorteva);

                            break;
                    }
                }

            }

            // Receives the order and every field value and returns the whole computed set, which
            // replaces each field on screen; dose shows 4 decimals, quantity 2, percentage 6.
            var valores = await RegraPedidoVendaProduto.GetValoresAsync(RegraPedidoVendaNegociacao.pedidoVenda, produto, valorTabela, percentualDesconto, valorDesconto, valorDose, areaPedido, numeroAplicacao, valorUnitario, quantidade, tipo);

            ovTXT_ValorDose.Text = valores.dose.ToNumero(4);
            ovTXT_ValorLiquidoUnitario.Text = string.Format(configMonetaria, "{0:C}", valores.valorUnitario);
            ovTXT_Quantidade.Text = valores.quantidade.ToNumero(2);
            ovTXT_TotalSemDesconto.Text = string.Format(configMonetaria, "{0:C}", valores.totalSemDesconto);
            ovTXT_PercentualDesconto.Text = valores.percentualDesconto.ToNumero(6);
            ovTXT_ValorDesconto.Text = string.Format(configMonetaria, "{0:C}", valores.valorDesconto);
            ovTXT_ValorTotal.Text = string.Format(configMonetaria, "{0:C}", valores.valorTotal);
            ovTXT_Comissao.Text = string.Format(configMonetariaComissao, "{0:C}", valores.comissao);
            ovTXT_Margem.Text = valores.margem.ToNumero();

            // Kept on the product because AssociaValoresCampos copies produto.custoUnitario into
            // the saved line.
            produto.custoUnitario = valores.custoUnitario;

            // Calls with no input field, as from CarregaSelecaoProduto, clear Tarefa instead of
            // completing it, so a later save does not wait on it.
            if (InputText == null)
            {
                Tarefa = null;
                return;
            }

            Tarefa.TrySetResult(InputText);
        }

        /// <summary>
        /// Fills fields for a newly picked product: class field and classeProduto come from the
        /// product, table and unit price both start at its price, margin from the product, then a
        /// ValorUnitario recalculation with no input field. async void, so the caller continues
        /// before the recalculation ends.
        /// </summary>
        private async void CarregaSelecaoProduto(Produto produto)
        {
            ovTXT_SubGrupoProduto.Text = produto.classeProduto_descricao;
            classeProduto = new ClasseProduto
            {
                idClasseProduto = produto.idClasseProduto,
                descricao = produto.classeProduto_descricao
            };

            ovTXT_ValorTabela.Text = string.Format(configMonetaria, "{0:C}", produto.preco);
            ovTXT_ValorLiquidoUnitario.Text = string.Format(configMonetaria, "{0:C}", produto.preco);
            ovTXT_Margem.Text = produto.margem.ToNumero();
            await RecalculaTotaisAsync("ValorUnitario", null);
        }

        /// <summary>
        /// Sets labels and field enabling. With a product, dose and quantity labels use its units;
        /// with null, as on first load, they use the saved line's units when there is one, and the
        /// area label and price-row visibility are set too.
        /// </summary>
        private void ControlaComponentes(Produto produto)
        {
            if (produto != null)
            {
                // The required marker is added to the dose label only when the dose field is
                // marked required.
                ovTV_ValorDose.Text = GetString(Resource.String.dose) + " (" + produto.unidadeDeMedidaPadrao + "/" + MobileContext.Instance.getUnidadeMedidaAreaConfig() + ") " + (ovTXT_ValorDose.attr_isRequired ? "*" : string.Empty);
                ovTV_Quantidade.Text = GetString(Resource.String.quantidade) + " (" + produto.unidadeDeMedidaVenda + ") *";
            }
            else
            {
                if (itemPedidoVenda != null)
                {
                    ovTV_ValorDose.Text = GetString(Resource.String.dose) + " (" + itemPedidoVenda.unidadeMedida + "/" + itemPedidoVenda.unidadeMedidaArea + ") " + (ovTXT_ValorDose.attr_isRequired ? "*" : string.Empty);
                    ovTV_Quantidade.Text = GetString(Resource.String.quantidade) + " (" + itemPedidoVenda.unidadeMedidaVenda + ") *";
                }

                ovTV_AreaPedido.Text = GetString(Resource.String.area_pedido).Replace("MEDIDA_AREA", MobileContext.Instance.getUnidadeMedidaAreaConfig());
                DeveExibirValorProduto();
            }

            ovTV_Comissao.Text = GetString(Resource.String.comissao).Replace("SIMBOLO_MONETARIO", simboloMonetarioComissao);

            HabilitaCamposCampanha();
            // Gives the order's currency to the four money fields and commits each, so their
            // formatting follows it.
            AtualizaValoresMonetarios();

            // Runs after HabilitaCamposCampanha, so without the permission from the calling screen
            // the fields stay locked whatever the markup and quota states set there.
            if (!PermiteAplicarDescAcres)
            {
                ovTXT_ValorLiquidoUnitario.Enabled = false;
                ovTXT_ValorDesconto.Enabled = false;
                ovTXT_PercentualDesconto.Enabled = false;
            }

        }
        private void AtualizaValoresMonetarios()
        {
            ovTXT_TotalSemDesconto.attr_monetarioMoeda = tipoMoeda;
            ovTXT_TotalSemDesconto.Commit();
            ovTXT_ValorLiquidoUnitario.attr_monetarioMoeda = tipoMoeda;
            ovTXT_ValorLiquidoUnitario.Commit();
            ovTXT_ValorDesconto.attr_monetarioMoeda = tipoMoeda;
            ovTXT_ValorDesconto.Commit();
            ovTXT_ValorTotal.attr_monetarioMoeda = tipoMoeda;
            ovTXT_ValorTotal.Commit();
        }

        /// <summary>
        /// Fetches the quota for product, price table, Contexto's IDFilial and the current date,
        /// and sets field locks from it; unlike BloqueioPorCota it also re-enables fields the quota
        /// does not block. A finalized order returns before any change, leaving the layout as it
        /// was.
        /// </summary>
        private async Task VerificarCota()
        {
            if (RegraPedidoVendaNegociacao.pedidoVenda.finalizado)
                return;

            // Quotas off or no product clears Cota, which hides the icon below.
            if (HabilitarCota && produto != null)
            {

                var test = await PedidoVendaCotaBO.GetCotaItemAsync(produto.idProduto, RegraPedidoVendaNegociacao.pedidoVenda.idTabelaDePreco.GetValueOrDefault(), Contexto.Instance.IDFilial, Contexto.Instance.DataHoraAtual.Date);

                Cota = test;
                if (HabilitarCota && Cota != null)
                {
                    if (Cota.BloqueiaDescontos)
                    {
                        ovTXT_PercentualDesconto.Enabled = false;
                        ovTXT_ValorDesconto.Enabled = false;
                    }
                    else
                    {
                        ovTXT_PercentualDesconto.Enabled = true;
                        ovTXT_ValorDesconto.Enabled = true;
                    }

                    if (Cota.BloqueiaValorUnitario)
                    {
                        ovTXT_ValorLiquidoUnitario.Enabled = false;
                    }
                    else
                    {
                        ovTXT_ValorLiquidoUnitario.Enabled = true;
                    }
                }
            }
            else
            {
                Cota = null;
            }

            // Without a quota the quantity box fills the row; with one it shrinks to weight 0.8
            // and the info icon shows beside it.
            if (Cota == null)
            {
                PedidoVendaProduto_ovIB_MSGInfoCota.Visibility = ViewStates.Gone;
                PedidoVendaProduto_ovTXT_Quantidade_Width.LayoutParameters = new TableRow.LayoutParams(WindowManagerLayoutParams.MatchParent, WindowManagerLayoutParams.WrapContent, 1);
            }
            else
            {
                PedidoVendaProduto_ovIB_MSGInfoCota.Visibility = ViewStates.Visible;
                PedidoVendaProduto_ovTXT_Quantidade_Width.LayoutParameters = new TableRow.LayoutParams(WindowManagerLayoutParams.WrapContent, WindowManagerLayoutParams.WrapContent, 0.8f);
            }
        }

        /// <summary>
        /// Only disables: the discount fields when the quota blocks discounts, the unit price when
        /// it blocks the price. It never re-enables, so calling it after any enabling step lets the
        /// quota win. Finalized orders skip it.
        /// </summary>
        public void BloqueioPorCota()
        {
            if (RegraPedidoVendaNegociacao.pedidoVenda.finalizado)
                return;

            if (HabilitarCota && Cota != null)
            {
                if (Cota.BloqueiaDescontos)
                {
                    ovTXT_PercentualDesconto.Enabled = false;
                    ovTXT_ValorDesconto.Enabled = false;
                }
                if (Cota.BloqueiaValorUnitario)
                {
                    ovTXT_ValorLiquidoUnitario.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Loads the saved line's product through the selector query by id and takes the first
        /// result, then overrides its unit ids with those saved on the line so a later save keeps
        /// the line's units; area unit and class also come from the line.
        /// </summary>
        private async Task InicializaSeletores(ItemPedidoVenda itemPedidoVenda)
        {
            var listProduto = await ItemPedidoVendaRepository.Instance.GetProdutos_SeletorAsync(RegraPedidoVendaNegociacao.pedidoVenda.idTabelaDePreco.GetValueOrDefault(), itemPedidoVenda.idProduto, classeProduto?.idClasseProduto, null, "", 300, true);

            produto = listProduto.FirstOrDefault();
            produto.idUnidadeDeMedida = itemPedidoVenda.idUnidadeMedida;
            produto.idUnidadeDeMedidaVenda = itemPedidoVenda.idUnidadeMedidaVenda;
            idUnidadeDeMedidaAreaDoItemPedido = itemPedidoVenda.idUnidadeMedidaArea;

            classeProduto = new ClasseProduto
            {
                idClasseProduto = itemPedidoVenda.idClasseDeProduto,
                descricao = itemPedidoVenda.classeDeProduto
            };
        }

        /// <summary>
        /// Shows or hides the table value, the total before discount and both price and discount
        /// rows together, per RegraPedidoVendaProduto for the order's payment condition and price
        /// table. Showing is skipped when the total row is already visible.
        /// </summary>
        private void DeveExibirValorProduto()
        {

            if (RegraPedidoVendaProduto.DeveExibirValorProduto(RegraPedidoVendaNegociacao.pedidoVenda.idCondicaoDePagamento.GetValueOrDefault(), RegraPedidoVendaNegociacao.pedidoVenda.idTabelaDePreco.GetValueOrDefault()))
            {
                if (ovLL_TotalSemDesconto.Visibility != ViewStates.Visible)
                {
                    ovLL_TotalSemDesconto.Visibility = ViewStates.Visible;
                    ovLL_ValorTabela.Visibility = ViewStates.Visible;
                    ovTR_ValorLiquidoUnitarioPercentualDesconto.Visibility = ViewStates.Visible;
                    ovTR_ValorDescontoValorTotal.Visibility = ViewStates.Visible;
                }
            }
            else
            {
                ovLL_TotalSemDesconto.Visibility = ViewStates.Gone;
                ovLL_ValorTabela.Visibility = ViewStates.Gone;
                ovTR_ValorLiquidoUnitarioPercentualDesconto.Visibility = ViewStates.Gone;
                ovTR_ValorDescontoValorTotal.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Clears value fields for a new product but keeps the class field; number of applications
        /// resets to 1 and area to the order's area, 0 when unset.
        /// </summary>
        private void InicializarCampos()
        {
            ovTXT_Produto.Text = null;
            ovTXT_ValorLiquidoUnitario.Text = null;
            ovTXT_ValorDose.Text = null;
            ovTXT_NAplicacao.Text = 1.ToNumero(0);
            ovTXT_Quantidade.Text = null;
            ovTXT_TotalSemDesconto.Text = null;
            ovTXT_PercentualDesconto.Text = null;
            ovTXT_ValorDesconto.Text = null;
            ovTXT_ValorTotal.Text = null;
            ovTXT_Margem.Text = null;
            ovTXT_Comissao.Text = null;
            ovTXT_AreaPedido.Text = RegraPedidoVendaNegociacao.pedidoVenda.areaPedido.GetValueOrDefault().ToNumero(2, true);
        }

        /// <summary>
        /// Sets editable state for discounts and price. A saved unit price above the product price
        /// locks both discounts, otherwise they are enabled; unit price and the reset row are
        /// turned on here, then BloqueioPorCota reapplies quota locks. Example: a new line has
        /// neither, so 0 &gt; 0 is false and discounts are enabled. Finalized orders skip it.
        /// </summary>
        private void HabilitaCamposCampanha()
        {
            if (RegraPedidoVendaNegociacao.pedidoVenda.finalizado) return;

            if (((itemPedidoVenda?.valorUnitario ?? 0) > (produto?.preco ?? 0)))
            {
                ovTXT_PercentualDesconto.Enabled = false;
                ovTXT_ValorDesconto.Enabled = false;
            }
            else
            {
                ovTXT_PercentualDesconto.Enabled = true;
                ovTXT_ValorDesconto.Enabled = true;
            }

            ovTXT_ValorLiquidoUnitario.Enabled = true;

            ovLL_ResetValorUnitario.Visibility = ViewStates.Visible;

            BloqueioPorCota();
        }

        /// <summary>
        /// A finalized order, or one with ValidarCota equal to 1, becomes read-only: every form
        /// item is locked and save and delete are hidden, while the margin and commission button
        /// stays usable.
        /// </summary>
        private void VerificaSeBloqueiaEdicao()
        {
            if (RegraPedidoVendaNegociacao.pedidoVenda.finalizado || RegraPedidoVendaNegociacao.pedidoVenda.ValidarCota == 1)
            {
                FormElements = el.ItensMenu(ovTL_Parent, true, true, true);
                fv.BloquearCampos(FormElements, true);
                menuOption.FindItem(Resource.Id.menu_salvar).SetVisible(false);
                menuOption.FindItem(Resource.Id.menu_excluir).SetVisible(false);

                ovIB_InfoMargemComissao.Enabled = true;
            }
        }

        /// <summary>
        /// For an existing line, loads it by id and fills every field; quantity and table value
        /// wait until InicializaSeletores has set produto, because the quantity is formatted with
        /// the product's fraction.
        /// </summary>
        async Task PreencheTela()
        {
            if (itemPedidoVenda != null)
            {
                // Queried by line id with no order id; the first result is used.
                var listItem = await ItemPedidoVendaRepository.Instance.GetItemPedidoVendaAsync(null, itemPedidoVenda.idItemPedidoVenda, 0, 900000);
                itemPedidoVenda = listItem.FirstOrDefault();

                ovTXT_SubGrupoProduto.Text = itemPedidoVenda.classeDeProduto;
                ovTXT_Produto.Text = itemPedidoVenda.produto;
                ovTXT_ValorLiquidoUnitario.Text = string.Format(configMonetaria, "{0:C}", itemPedidoVenda.valorUnitario);
                ovTXT_ValorDose.Text = itemPedidoVenda.dose.ToNumero(4);
                ovTXT_NAplicacao.Text = itemPedidoVenda.numeroAplicacao.ToNumero(0);
                ovTXT_TotalSemDesconto.Text = string.Format(configMonetaria, "{0:C}", itemPedidoVenda.totalSemDesconto);
                ovTXT_PercentualDesconto.Text = itemPedidoVenda.percentualDesconto.ToNumero(6);
                ovTXT_ValorDesconto.Text = string.Format(configMonetaria, "{0:C}", itemPedidoVenda.valorDesconto);
                ovTXT_ValorTotal.Text = string.Format(configMonetaria, "{0:C}", itemPedidoVenda.valorTotal);
                ovTXT_Margem.Text = itemPedidoVenda.margem.ToNumero();
                ovTXT_Comissao.Text = string.Format(configMonetariaComissao, "{0:C}", itemPedidoVenda.comissao);
                if (itemPedidoVenda.DataEntregaItem.HasValue)
                {
                    ovTXT_DataEntregaItem.Text = itemPedidoVenda.DataEntregaItem.Value.ToShortDateString();
                }

                if (itemPedidoVenda.areaPedido == 0)
                {
                    ovTXT_AreaPedido.Text = RegraPedidoVendaNegociacao.pedidoVenda.areaPedido.Value.ToNumero(); //Area no Pedido nao pode ser 0
                }
                else
                {
                    ovTXT_AreaPedido.Text = itemPedidoVenda.areaPedido.ToNumero();
                }

                await InicializaSeletores(itemPedidoVenda);

                ovTXT_Quantidade.Text = RegraPedidoVendaProduto.AjustaUnidadeMedidaQuantidade(itemPedidoVenda.quantidade, produto.quantidadeFracao);
                ovTXT_ValorTabela.Text = string.Format(configMonetaria, "{0:C}", itemPedidoVenda.valorUnitarioProduto);

                // Tracking starts from the saved values, so the first recalculation updates or
                // replaces this line's existing campaign entry instead of adding it again.
                // QuantidadeOld uses the same fraction formatting as the quantity field, so an
                // untouched quantity compares equal.
                IDProdutoOld = Convert.ToInt64(itemPedidoVenda.idProduto);
                IDProdutoSuperiorOld = Convert.ToInt64(itemPedidoVenda.idProdutoSuperior);
                QuantidadeOld = Convert.ToDecimal(RegraPedidoVendaProduto.AjustaUnidadeMedidaQuantidade(itemPedidoVenda.quantidade, produto.quantidadeFracao));
            }
            else
            {
                // New-line defaults: one application and the order's area.
                ovTXT_NAplicacao.Text = 1.ToNumero(0);
                ovTXT_AreaPedido.Text = RegraPedidoVendaNegociacao.pedidoVenda.areaPedido.GetValueOrDefault().ToNumero(2, true);
            }
        }

        /// <summary>
        /// Validates the form, waits for any running recalculation, then copies every field into
        /// itemPedidoVenda, creating it for a new line. Returns false only when validation fails,
        /// and then leaves the line unchanged.
        /// </summary>
        private async Task<bool> AssociaValoresCampos()
        {
            // If focus moves off a field still being edited, its handler starts a recalculation
            // that replaces Tarefa before its first await, so the await below waits for those
            // totals.
            ovTL_Parent.RequestFocus();

            if (!fv.Validate(FormElements))
                return false;

            if (Tarefa != null)
                await Tarefa.Task;

            itemPedidoVenda ??= new ItemPedidoVenda();
            itemPedidoVenda.idPedidoVenda = RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda;
            itemPedidoVenda.idProduto = produto.idProduto;
            itemPedidoVenda.produto = produto.descricao;
            itemPedidoVenda.idClasseDeProduto = classeProduto.idClasseProduto;
            itemPedidoVenda.classeDeProduto = produto.descricao;
            itemPedidoVenda.idItemTabelaDePreco = produto.idItemTabelaDePreco;
            // Unit price, dose, area, applications and quantity use Value, so a field for which
            // ToDecimal returns null makes this throw InvalidOperationException; the remaining
            // amounts fall back to 0.
            itemPedidoVenda.valorUnitario = ovTXT_ValorLiquidoUnitario.Text.ToDecimal(configMonetaria).Value;
            itemPedidoVenda.dose = ovTXT_ValorDose.Text.ToDecimal().Value;
            itemPedidoVenda.areaPedido = ovTXT_AreaPedido.Text.ToDecimal().Value;
            itemPedidoVenda.numeroAplicacao = ovTXT_NAplicacao.Text.ToDecimal().Value;
            itemPedidoVenda.quantidade = ovTXT_Quantidade.Text.ToDecimal().Value;
            itemPedidoVenda.totalSemDesconto = ovTXT_TotalSemDesconto.Text.ToDecimal(configMonetaria).GetValueOrDefault();
            itemPedidoVenda.percentualDesconto = ovTXT_PercentualDesconto.Text.ToDecimal().GetValueOrDefault();
            itemPedidoVenda.valorDesconto = ovTXT_ValorDesconto.Text.ToDecimal(configMonetaria).GetValueOrDefault();
            itemPedidoVenda.valorTotal = ovTXT_ValorTotal.Text.ToDecimal(configMonetaria).GetValueOrDefault();
            itemPedidoVenda.margem = ovTXT_Margem.Text.ToDecimal().GetValueOrDefault();
            itemPedidoVenda.comissao = ovTXT_Comissao.Text.ToDecimal(configMonetariaComissao).GetValueOrDefault();
            itemPedidoVenda.valorUnitarioProduto = ovTXT_ValorTabela.Text.ToDecimal(configMonetaria).GetValueOrDefault();
            itemPedidoVenda.idUnidadeMedidaArea = idUnidadeDeMedidaAreaDoItemPedido;
            // Unit ids come from the product; for an existing line InicializaSeletores copied them
            // from the saved line.
            itemPedidoVenda.idUnidadeMedidaVenda = produto.idUnidadeDeMedidaVenda.Value;
            itemPedidoVenda.idUnidadeMedida = produto.idUnidadeDeMedida.Value;
            itemPedidoVenda.CustoUnitario = produto.custoUnitario;
            // An empty delivery date is saved as null.
            itemPedidoVenda.DataEntregaItem = string.IsNullOrEmpty(ovTXT_DataEntregaItem.Text) ? (DateTime?)null : Convert.ToDateTime(ovTXT_DataEntregaItem.Text);

            return true;
        }

        /// <summary>
        /// After confirmation, takes this line out of each campaign list by type, deletes it, and
        /// when campaigns exist reloads all lines of the order and recomputes their campaign values
        /// before closing. The removal uses the stored line's quantity and product, not the screen
        /// fields.
        /// </summary>
        private async void Excluir()
        {
            await abreConfirmacaoAsync(Resource.String.geral_excluir, Resource.String.msg_excluir, async (s2, e2) =>
            {

                var ListCampanhas = await CampanhaBO.GetListCampanhaPorTabelaDePrecoECondicaoDePagamentoAsync(IDTabelaPreco, IDCondicaoDePagamento);

                if (ListCampanhas != null && ListCampanhas.Count > 0)
                {
                    foreach (Campanha Campanha in ListCampanhas)
                    {
                        switch (Campanha.TipoCampanha)
                        {
                            case TipoCampanha.CampanhaDesconto:
                                Remover_ListaItensCampanhaProdutoSuperior_Complementar(itemPedidoVenda.idProdutoSuperior, itemPedidoVenda.quantidade, IDTabelaPreco, IDCondicaoDePagamento);
                                break;
                            case TipoCampanha.CampanhaBayer:
                                CampanhaBO.RemoverItemListaItensPedidoVendaCampanhaBayer(itemPedidoVenda.idProduto);
                                break;
                            case TipoCampanha.CampanhaCorteva:
                                CampanhaBO.RemoverItemListaItensPedidoVendaCampanhaCorteva(itemPedidoVenda.idProduto);
                                break;

                        }
                    }
                }

                // The screen closes only when the deletion succeeds; the remaining lines are
                // recomputed before Finish.
                if (RegraPedidoVendaProduto.ExcluirItemPedidoVenda(itemPedidoVenda))
                {
                    if (ListCampanhas != null && ListCampanhas.Count > 0)
                    {
                        await RecalcularRegrasCampanha((await ItemPedidoVendaRepository.Instance.GetItemPedidoVendaAsync(RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda, null, 0, 900000)), RegraPedidoVendaNegociacao.pedidoVenda.idTabelaDePreco.Value, RegraPedidoVendaNegociacao.pedidoVenda.idCondicaoDePagamento.Value, RegraPedidoVendaNegociacao.pedidoVenda.dataDeVencimentoPedido);
                    }
                    Finish();
                }
            }, async (s2, e2) =>
            {
                // Não fazer nada
            });
        }

        /// <summary>
        /// Checks in order, each failure showing a message: delivery date, form validation,
        /// fraction, dose, quantity and quota; then, after copying the fields, zero quantity or
        /// dose, the price table's maximum per order and a past date. Then it saves, recomputes
        /// campaigns and due dates, and passes the outcome to callback.
        /// </summary>
        private async void Salvar(Action<bool> callback)
        {

            // The delivery date is checked first, because a line is not saved without it.
            if (string.IsNullOrEmpty(ovTXT_DataEntregaItem.Text))
            {
                DCUtils.MostraMensagem(string.Empty, TZ.MSG_DATA_ENTREGA());
                callback(false);
                return;
            }

            if (!fv.Validate(FormElements))
                return;

            if (!ValidaQuantidadeFracao())
                return;

            if (!IsDoseValida())
            {
                DCUtils.MostraMensagem(string.Empty, Resource.String.msg_dose_requerida);
                callback(false);
                return;
            }

            if (!IsQuantidadeValida())
            {
                DCUtils.MostraMensagem(string.Empty, Resource.String.msg_quantidade_requerida);
                callback(false);
                return;
            }

            // Example: 50 left on the quota and 60 typed fails; 50 passes.
            if (!IsCotaValida())
            {
                DCUtils.MostraMensagem(string.Empty, Resource.String.quantidade_ultrapassa_cota);
                callback(false);
                return;
            }


            // A line with a quota gets an informational message, but the save goes on.
            if (Cota != null)
            {
                DCUtils.MostraMensagem(string.Empty, Resource.String.item_cota_bloqueado);
            }

            // A finalized order reports success without saving, so callers close the screen.
            if (RegraPedidoVendaNegociacao.pedidoVenda.finalizado)
            {
                callback(true);
                return;
            }

            if (!await AssociaValoresCampos())
            {
                callback(false);
                return;
            }

            // Checked again on the copied values, which come from the fields after any running
            // recalculation finished.
            if (itemPedidoVenda.quantidade == 0)
            {
                DCUtils.MostraMensagem(string.Empty, Resource.String.msg_informe_quantidade);
                callback(false);
                return;
            }

            if (itemPedidoVenda.dose == 0)
            {
                DCUtils.MostraMensagem(string.Empty, Resource.String.msg_informe_dose);
                callback(false);
                return;
            }

            //verifica o item de tabelapreco.QuantidadeMaximaPorPedido
            var itemTabelaDePreco = await ItemTabelaDePrecoBO.GetAsync(itemPedidoVenda.idItemTabelaDePreco);
            // Example: a maximum of 100 and a quantity of 120 rejects the line, showing 100 in the
            // message.
            if (itemPedidoVenda.quantidade > itemTabelaDePreco.QuantidadeMaximaPorPedido && itemTabelaDePreco.QuantidadeMaximaPorPedido != null)
            {
                DCUtils.MostraMensagem(string.Empty, string.Format(GetString(Resource.String.msg_pedidovenda_produto_quantidade_maior_quetabela), itemTabelaDePreco.QuantidadeMaximaPorPedido.ToString() ));
                callback(false);
                return;
            }

            if (Convert.ToDateTime(ovTXT_DataEntregaItem.Text) < DateTime.Today)
            {
                DCUtils.MostraMensagem(string.Empty, Resource.String.msg_DataEntregaMenor);
                callback(false);
                return;
            }

            // The progress indicator spans the save and every follow-up recomputation.
            SetProgressBarIndeterminateVisibility(true);

            var retorno = await RegraPedidoVendaProduto.SalvarItemPedidoVenda(itemPedidoVenda);
            if (retorno)
            {
                // After a successful save, every line of the order is reloaded and recomputed, so
                // the campaign values of all lines reflect the saved one.
                await RecalcularRegrasCampanha((await ItemPedidoVendaRepository.Instance.GetItemPedidoVendaAsync(RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda, null, 0, 900000)), RegraPedidoVendaNegociacao.pedidoVenda.idTabelaDePreco.Value, RegraPedidoVendaNegociacao.pedidoVenda.idCondicaoDePagamento.Value, RegraPedidoVendaNegociacao.pedidoVenda.dataDeVencimentoPedido);

                // With the order's troca flag set, quantities to deliver are reprocessed and due
                // dates rebuilt through RemontarVencimentoTroca; otherwise through
                // RemontarVencimento.
                if (RegraPedidoVendaNegociacao.pedidoVenda.troca)
                {
                    await RegraPedidoVendaNegociacaoTroca.ReprocessarQuantidadeEntregar();

                    await RegraPedidoVendaVencimento.RemontarVencimentoTroca(itemPedidoVenda.idPedidoVenda);
                }
                else
                {
                    await RegraPedidoVendaVencimento.RemontarVencimento(itemPedidoVenda.idPedidoVenda);
                }
            }

            SetProgressBarIndeterminateVisibility(false);
            callback(retorno);
        }

        /// <summary>
        /// Empty text counts as 0 and any zero dose is invalid; the text parses with
        /// Convert.ToDecimal in the current culture.
        /// </summary>
        private bool IsDoseValida()
        {
            var valorDose = Convert.ToDecimal(ovTXT_ValorDose.Text == "" ? "0" : ovTXT_ValorDose.Text);
            return !(valorDose == 0);
        }

        /// <summary>
        /// Same rule for the quantity: empty text is 0 and zero is invalid.
        /// </summary>
        private bool IsQuantidadeValida()
        {
            var Quantidade = Convert.ToDecimal(ovTXT_Quantidade.Text == "" ? "0" : ovTXT_Quantidade.Text);
            return Quantidade != 0;
        }

        /// <summary>
        /// Passes when quotas are off or the product has none.
        /// </summary>
        private bool IsCotaValida()
        {
            if (HabilitarCota && Cota != null)
            {
                var Quantidade = Convert.ToDecimal(ovTXT_Quantidade.Text == "" ? "0" : ovTXT_Quantidade.Text);
                if (Quantidade > Cota.QuantidadeRestante)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Copies the fields into the line and asks RegraPedidoVendaProduto whether it differs from
        /// the stored one; failed validation also counts as changed. A change prompts to save,
        /// going back only after a successful save, or to discard and go back at once.
        /// </summary>
        public async override void OnBackPressed()
        {
            bool alterado = !await AssociaValoresCampos();
            if (!alterado)
                alterado = await RegraPedidoVendaProduto.AlterouRegistro(itemPedidoVenda);

            if (alterado)
            {
                this.abreConfirmacao(Resource.String.msg_alterado, Resource.String.msg_confirmar_alteracoes, (s, a) =>
                {
                    Salvar((salvou) =>
                    {
                        if (salvou)
                        {
                            base.OnBackPressed();
                        }
                    });

                },
                (s, a) =>
                {
                    base.OnBackPressed();
                });
            }
            else
            {
                base.OnBackPressed();
            }
        }

        /// <summary>
        /// Decimal remainder; the only caller passes a positive fraction, so there is no division
        /// by zero. Example: 7.5 % 2.5 is 0, so true.
        /// </summary>
        private static bool IsMultiplo(decimal Quantidade, decimal QuantidadeFracao)
        {
            return Quantidade % QuantidadeFracao == 0 ? true : false;
        }

        /// <summary>
        /// Rebuilds campaign state from saved lines: resets IDCampanha to -1 and every CampanhaBO
        /// list to empty, then for each campaign adds each line by type. With no campaigns the
        /// lists stay empty.
        /// </summary>
        protected async Task CarregaRegrasCampanhaAsync(System.Collections.Generic.List<ItemPedidoVenda> listItemPedidoVenda, long IDTabelaDePreco, long IDCondicaoDePagamento)
        {
            CampanhaBO.IDCampanha = -1;
            CampanhaBO.ListaItensPedidoVendaCampanhaPadrao = new System.Collections.Generic.List<Object>();
            CampanhaBO.ListaCampanhaProdutoSuperior = new System.Collections.Generic.List<Object>();
            CampanhaBO.ListaCampanhaProdutoSuperiorComplementar = new System.Collections.Generic.List<Object>();
            CampanhaBO.ListaCampanhaProdutoSuperiorQtdMin = new System.Collections.Generic.List<Object>();
            CampanhaBO.ListaItensPedidoVendaCampanhaBayer = new System.Collections.Generic.List<Object>();

            CampanhaBO.ProdutoGatilho = null;
            CampanhaBO.ListaFaixasDesconto = new System.Collections.Generic.List<Object>();
            CampanhaBO.ListaProdutos = new System.Collections.Generic.List<Object>();
            CampanhaBO.ListaItensPedidoVendaCampanhaCorteva = new System.Collections.Generic.List<object>();
            CampanhaBO.ListaRegrasDesconto = new System.Collections.Generic.List<Object>();

            var ListCampanhas = await CampanhaBO.GetListCampanhaPorTabelaDePrecoECondicaoDePagamentoAsync(IDTabelaDePreco, IDCondicaoDePagamento);

            if (ListCampanhas == null || ListCampanhas.Count == 0)
            {
                return;
            }

            foreach (Campanha Campanha in ListCampanhas)
            {
                switch (Campanha.TipoCampanha)
                {
                    case TipoCampanha.CampanhaDesconto:

                        foreach (ItemPedidoVenda itemPedidoVenda in listItemPedidoVenda)
                        {

                            // Only lines with a nonzero idProdutoSuperior enter the
                            // discount-campaign lists, each in mode 0 with no previous quantity.
                            if (itemPedidoVenda.idProdutoSuperior != 0)
                            {

                                var IDCampanhaCondicaoTabelaPreco = await CampanhaBO.GetCampanhaCondicaoTabelaPrecoAsync(IDTabelaDePreco, IDCondicaoDePagamento);

                                await CampanhaBO.ListaItensCampanhaProdutoSuperior_ComplementarAsync(itemPedidoVenda.idProdutoSuperior
                                                                        , itemPedidoVenda.quantidade
                                                                        , 0
                                                                        , IDCampanhaCondicaoTabelaPreco
                                                                        , 0 /*ItemPedidoVendaExistente*/);

                                await CampanhaBO.ItensCampanhaProdutoSuperiorQtdMinAsync();
                            }

                        }
                        break;

                    case TipoCampanha.CampanhaBayer:

                        CampanhaBO.CarregaRegrasCampanhaBayer(Campanha);

                        foreach (ItemPedidoVenda itemPedidoVenda in listItemPedidoVenda)
                        {
                            var itemPedidoVendaBayer = new ContainerItemPedidoVenda()
                            {
                                IDProduto = itemPedidoVenda.idProduto,
                                IDProdutoSuperior = itemPedidoVenda.idProdutoSuperior,
                                IDCampanha = Campanha.IDCampanha,
                                ValorTotal = itemPedidoVenda.valorTotal
                            };

                            CampanhaBO.AdicionarItemListaItensPedidoVendaCampanhaBayer(itemPedidoVendaBayer);
                        }

                        break;

                    case TipoCampanha.CampanhaCorteva:

                        await CampanhaBO.CarregaRegrasCampanhaCorteva(Campanha);

                        foreach (ItemPedidoVenda itemPedidoVenda in listItemPedidoVenda)
                        {
                            // quantidadeApresentacao is read from the product repository; a
                            // missing product or a null or zero value counts as 1, as in
                            // RecalculaTotaisAsync.
                            var quantidadeProduto = ProdutoRepository.Instance.GetPorID(itemPedidoVenda.idProduto)?.quantidadeApresentacao ?? 1;

                            if (quantidadeProduto == 0)
                            {
                                quantidadeProduto = 1;
                            }


                            var itemPedidoVendaCorteva = new ContainerItemPedidoVenda()
                            {
                                IDProduto = itemPedidoVenda.idProduto,
                                IDProdutoSuperior = itemPedidoVenda.idProdutoSuperior,
                                IDCampanha = Campanha.IDCampanha,
                                Quantidade = itemPedidoVenda.quantidade * quantidadeProduto
                            };

                            CampanhaBO.AdicionarItemListaItensPedidoVendaCampanhaCorteva(itemPedidoVendaCorteva);
                        }

                        break;
                }

            }
        }

        /// <summary>
        /// Reloads the campaign lists from all lines, then for each campaign recomputes margin,
        /// cost and campaign discounts of every line from its price table item and saves it. The
        /// inner loop does not read the campaign, so each line is computed and saved once per
        /// campaign.
        /// </summary>
        protected async Task RecalcularRegrasCampanha(System.Collections.Generic.List<ItemPedidoVenda> listItemPedidoVenda, long IDTabelaDePreco, long IDCondicaoDePagamento, DateTime? DataVencimentoPedido)
        {
            var Campanhas = await CampanhaBO.GetListCampanhaPorTabelaDePrecoECondicaoDePagamentoAsync(IDTabelaDePreco, IDCondicaoDePagamento);

            // With no campaigns nothing is reset or recomputed, and the lines keep their stored
            // campaign values.
            if (Campanhas == null || Campanhas.Count == 0)
            {
                return;
            }

            await CarregaRegrasCampanhaAsync(listItemPedidoVenda, IDTabelaDePreco, IDCondicaoDePagamento);

            foreach (Campanha Campanha in Campanhas)
            {
                foreach (ItemPedidoVenda itemPedidoVenda in listItemPedidoVenda)
                {
                    var itemTabelaDePreco = await ItemTabelaDePrecoBO.GetAsync(itemPedidoVenda.idItemTabelaDePreco, false);

                    // A missing cost on the price table item counts as 0.
                    var CustoUnitarioBase = itemTabelaDePreco.CustoUnitario.GetValueOrDefault();
                    var PedidoVendaCalculoDeMargemECusto = await RegraPedidoVendaProduto.GetMargemECustoAsync(itemPedidoVenda.idProduto, itemPedidoVenda.idProdutoSuperior, IDCondicaoDePagamento, IDTabelaDePreco, CustoUnitarioBase, DataVencimentoPedido, itemPedidoVenda.valorUnitario, itemPedidoVenda.valorTotal, itemPedidoVenda.quantidade);

                    itemPedidoVenda.margem = PedidoVendaCalculoDeMargemECusto.Margem;
                    itemPedidoVenda.CustoUnitarioBase = CustoUnitarioBase;
                    itemPedidoVenda.CustoUnitario = PedidoVendaCalculoDeMargemECusto.CustoUnitario;
                    itemPedidoVenda.campanha = PedidoVendaCalculoDeMargemECusto.Campanha;
                    itemPedidoVenda.IDCampanha = PedidoVendaCalculoDeMargemECusto.IDCampanha;
                    itemPedidoVenda.IDCampanhaRegraDesconto = PedidoVendaCalculoDeMargemECusto.IDCampanhaRegraDesconto;
                    itemPedidoVenda.QuantidadeExcedente = PedidoVendaCalculoDeMargemECusto.QuantidadeExcedente;
                    itemPedidoVenda.percentualDescontoCampanha = PedidoVendaCalculoDeMargemECusto.PercentualDescontoCampanha;
                    itemPedidoVenda.valorDescontoCampanha = PedidoVendaCalculoDeMargemECusto.ValorDescontoCampanha;
                    itemPedidoVenda.percentualDescontoCampanhaComplementar = PedidoVendaCalculoDeMargemECusto.PercentualDescontoCampanhaComplementar;
                    itemPedidoVenda.valorDescontoCampanhaComplementar = PedidoVendaCalculoDeMargemECusto.ValorDescontoCampanhaComplementar;

                    await RegraPedidoVendaProduto.SalvarItemPedidoVenda(itemPedidoVenda);
                }
            }
        }

        /// <summary>
        /// The three list helpers call the same CampanhaBO method with mode 0, 1 or 2: insert
        /// passes the new quantity, update passes new and previous, remove passes 0 as new and the
        /// tracked quantity as previous. Each then refreshes the minimum-quantity items. They are
        /// async void, so callers continue before the lists are updated.
        /// </summary>
        public async void Inserir_ListaItensCampanhaProdutoSuperior_Complementar(long IDProduto, decimal QuantidadePedido, long IDTabelaDePreco, long IDCondicaoDePagamento)
        {
            var IDCampanhaCondicaoTabelaPreco = await CampanhaBO.GetCampanhaCondicaoTabelaPrecoAsync(IDTabelaDePreco, IDCondicaoDePagamento);
            await CampanhaBO.ListaItensCampanhaProdutoSuperior_ComplementarAsync(IDProduto, QuantidadePedido, 0, IDCampanhaCondicaoTabelaPreco, 0);
            await CampanhaBO.ItensCampanhaProdutoSuperiorQtdMinAsync();
        }

        public async void Atualizar_ListaItensCampanhaProdutoSuperior_Complementar(long IDProduto, decimal QuantidadePedido, decimal QuantidadeAnterior, long IDTabelaDePreco, long IDCondicaoDePagamento)
        {
            var IDCampanhaCondicaoTabelaPreco = await CampanhaBO.GetCampanhaCondicaoTabelaPrecoAsync(IDTabelaDePreco, IDCondicaoDePagamento);

            await CampanhaBO.ListaItensCampanhaProdutoSuperior_ComplementarAsync(IDProduto, QuantidadePedido, QuantidadeAnterior, IDCampanhaCondicaoTabelaPreco, 1);
            await CampanhaBO.ItensCampanhaProdutoSuperiorQtdMinAsync();
        }

        /// <summary>
        /// Callers pass the tracked idProdutoSuperior and quantity, so removal takes out what was
        /// last inserted or updated for this line.
        /// </summary>
        public async void Remover_ListaItensCampanhaProdutoSuperior_Complementar(long IDProduto, decimal QuantidadePedido, long IDTabelaDePreco, long IDCondicaoDePagamento)
        {
            var IDCampanhaCondicaoTabelaPreco = await CampanhaBO.GetCampanhaCondicaoTabelaPrecoAsync(IDTabelaDePreco, IDCondicaoDePagamento);
            await CampanhaBO.ListaItensCampanhaProdutoSuperior_ComplementarAsync(IDProduto, 0, QuantidadePedido, IDCampanhaCondicaoTabelaPreco, 2);
            await CampanhaBO.ItensCampanhaProdutoSuperiorQtdMinAsync();
        }
    }
}
