/*
 * Android screen for editing one item of a loading order ("ordem de carregamento") that belongs to
 * a sales order ("pedido"). It takes the item from the order-pedido held in
 * OrdemCarregamentoPedidoController, fills the fields, and lets the user pick a registered
 * delivery location or type one in. The quantity to load is checked against the product's fraction
 * and against the balance still available. Saving copies the field values into the shared item and
 * then writes them inside one database transaction, creating the parent order and the order-pedido
 * first when their IDs are still -1. The screen depends on the static controller objects
 * (OrdemCarregamentoController, OrdemCarregamentoPedidoController,
 * OrdemCarregamentoPedidoItemController), which it reads and mutates in place, so those must
 * already be set when it opens.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters;
using com.pelnedex.crm.arquitetura.cm.geral;
using DCUtils = global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Drarator.Commom;

namespace com.pelnedex.crm.activities.ordemcarregamento
{
    /// <summary>
    /// ordem carregamento / carga - [Ordem de Carregamento] - Itens do Pedido
    /// </summary>
    [Activity(Label = "OrdemCarregamentoPedidoItemActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class OrdemCarregamentoPedidoItemActivity : CRMActivity
    {
        /// <summary>
        /// The business objects are created with null arguments for reads only; Salvar creates new
        /// BO instances bound to its transaction for the writes.
        /// </summary>
        public OrdemCarregamentoPedidoItemActivity() : base(Resource.String.ordem_carregamento_pedido_item) 
        {
            PVPedidoBO = new PVPedidoBO(null, null);
            BuscaLocalBO = new BuscaLocalBO(null, null);
            LocalBO = new LocalBO(null, null);
            OrdemCarregamentoBO = new OrdemCarregamentoBO(null, null);
        }
        #region ovElements
        /// <summary>
        /// Each of these properties calls FindViewById on every access, so they only return views
        /// after SetContentView in OnCreate.
        /// </summary>
        private TableLayout ovTL_Parent { get { return FindViewById<TableLayout>(Resource.Id.ovTL_Parent); } }
        private CustomFormEditText ovTXT_Item { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Item); } }
        private LinearLayout ovLL_ValorUnitario { get { return FindViewById<LinearLayout>(Resource.Id.ovLL_ValorUnitario); } }
        private CustomFormEditText ovTXT_ValorUnitario { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ValorUnitario); } }

        private CustomFormEditText ovTXT_SaldoItem { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_SaldoItem); } }
        private CustomFormEditText ovTXT_SaldoACarregar { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_SaldoACarregar); } }
        private CustomFormEditText ovTXT_TotalACarregar { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_TotalACarregar); } }
        private CustomFormEditText ovTXT_LocalEntrega { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_LocalEntrega); } }
        private ImageButton ovBTN_LimparLocal { get { return FindViewById<ImageButton>(Resource.Id.ovBTN_LimparLocal); } }
        private ImageButton ovBTN_SelecionarLocal { get { return FindViewById<ImageButton>(Resource.Id.ovBTN_SelecionarLocal); } }
        private CustomFormEditText ovTXT_DataEntrega { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DataEntrega); } }
        private CustomFormEditText ovTXT_Complemento { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Complemento); } }
        private CustomFormEditText ovTXT_Observacao { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Observacao); } }

        #endregion
        #region ATRIBUTOS
        /// <summary>
        /// Text of the quantity field captured when it gains focus; on focus loss it is compared
        /// with the current text to decide whether the total must be recomputed.
        /// </summary>
        string valorAtual{get;set;}
        /// <summary>
        /// Number of decimals used when the total to load is shown, read from PVPedidoBO in
        /// OnCreate.
        /// </summary>
        private int quantidadeCasasDecimais { get; set; }
        private PVPedidoBO PVPedidoBO { get; set; }
        private BuscaLocalBO BuscaLocalBO { get; set; }
        private LocalBO LocalBO { get; set; }
        private OrdemCarregamentoBO OrdemCarregamentoBO { get; set; }
        /// <summary>
        /// Loading-order configuration; its UsarLocaldeEntregadoPedido value decides whether the
        /// delivery-location controls stay editable.
        /// </summary>
        private ConfOrdemCarregamento ConfiguradorOrdemCarregamento { get; set; }  
        /// <summary>
        /// Formatador para Campo Monetario
        /// </summary>
        private NumberFormatInfo configMonetaria = DCConfiguracoesMonetarias.GetNumberFormatter(false,DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.MoedaTransacao), TipoMonetario.ValorFinanceiroLiquido);
        /// <summary>
        /// ID da Entidade selecionada na Listagem
        /// </summary>
        private long IDOrdemCarregamentoPedidoItem = -1;
        /// <summary>
        /// ID of the sales-order item from the intent; it selects the item from the order-pedido
        /// list and, for new items, the sales order whose delivery location is suggested. -1 means
        /// none was passed.
        /// </summary>
        private long IDPVPedidoItem = -1;
        /// <summary>
        /// Non-null when the delivery location is a registered Local; null means the text field
        /// holds a free-typed description.
        /// </summary>
        private Local LocalSelecionado = null;
        /// <summary>
        /// Set to true only after the transactional save in Salvar completes without an exception.
        /// </summary>
        private bool Salvou;
        #endregion
        #region LIFECYCLE

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Stops setup when FechandoActivity reports that the activity is being closed.
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.OrdemCarregamentoPedidoItemActivity);

            Salvou = false;
            // Both extras default to -1, the same sentinel the entities use for "not saved yet".
            this.IDOrdemCarregamentoPedidoItem = this.Intent.GetLongExtra("IDOrdemCarregamentoPedidoItem", -1);
            this.IDPVPedidoItem = this.Intent.GetLongExtra("IDPVPedidoItem", -1);

            quantidadeCasasDecimais = PVPedidoBO.GetQuantidadeCasasDecimais();
            // In both branches CarregaOrdemPedidoItem then replaces the controller's item with the
            // list entry whose IDPVPedidoItem matches, or with null when no entry matches.
            if (IDOrdemCarregamentoPedidoItem == -1)
            {
                OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem = new OrdemCarregamentoPedidoItem() { IDOrdemCarregamentoPedidoItem = -1 };
                CarregaOrdemPedidoItem();
            }
            else
            {
                CarregaOrdemPedidoItem();
            }
            // The configuration is loaded before PreencheTela because
            // ValidaConfiguracaoCampoLocalEntrega reads it to enable or lock the location
            // controls.
            ConfiguradorOrdemCarregamento = new ConfOrdemCarregamentoBO(null, null).GetFirst(true);
            // PreencheTela is async void and is not awaited, so its database lookups can finish
            // after OnCreate has already returned.
            PreencheTela();

            ControlaComponentes();

            //validação campos
            FormElements = el.ItensMenu(ovTL_Parent);
            // The symbol comes from a formatter for the transaction currency and replaces the
            // SIMBOLO_MONETARIO placeholder in every form label, so labels show, for example,
            // "Total (R$)".
            var currency = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.MoedaTransacao), TipoMonetario.ValorFinanceiroLiquido).CurrencySymbol;
            foreach (ItemForm oItemForm in FormElements)
            {
                oItemForm.Label.Text = oItemForm.Label.Text.ReplaceDC("SIMBOLO_MONETARIO", currency.Trim());
            }
            // Validation is prepared on the same elements whose labels were just rewritten.
            fv.PrepareValidation(FormElements);


            #region Cliques
            ovBTN_LimparLocal.Click += OvBTN_LimparLocal_Click;
            ovBTN_SelecionarLocal.Click += OvBTN_SelecionarLocal_Click;
            ovTXT_LocalEntrega.Click += OvTXT_LocalEntrega_Click;
            // Quantity checks and the total recalculation run when this field's focus changes, not
            // on every keystroke.
            ovTXT_SaldoACarregar.FocusChange += ovTXT_SaldoACarregar_FocusChange;
            #endregion Cliques
        }
        IMenu iMenu;
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;
            // The menu is kept so ControlesDaTela can enable and disable the save item later;
            // before this runs, iMenu is null.
            this.iMenu = menu;
            this.MenuInflater.Inflate(Resource.Menu.ordemcarregamento_pedido_item_menu, menu);

            // Save is shown only when the loading order is not read-only and its status is not
            // Entregue.
            menu.FindItem(Resource.Id.ovMNU_Salvar).SetVisible(!OrdemCarregamentoController.OrdemCarregamento.SomenteLeitura && OrdemCarregamentoController.OrdemCarregamento.Status != OrdemCarregamentoStatus.Entregue);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                //======================== SALVAR ========================
                case Resource.Id.ovMNU_Salvar:
                    // The activity closes only when the callback reports success. Validation
                    // failures inside Salvar return without invoking the callback, so the screen
                    // stays open with the message.
                    Salvar(SalvarNoBanco: true, Finalizar: false, callback: (salvou) =>
                    {
                        if (salvou)
                            this.Finish();
                    });
                    break;
                //======================== Default ========================
                default:
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        #endregion

        #region ASSINCRONOS [FILLS]

        /// <summary>
        /// Clears both the stored location ID and the selected entity, then re-enables the text
        /// field so a free description can be typed.
        /// </summary>
        private void OvBTN_LimparLocal_Click(object sender, EventArgs e)
        {
            OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem.IDLocalEntrega = null;
            LocalSelecionado = null;
            ovTXT_LocalEntrega.Text = null;
            ovTXT_LocalEntrega.Enabled = true;
        }

        private async void OvBTN_SelecionarLocal_Click(object sender, EventArgs e)
        {
            // Locations are searched for the current branch and user and limited to one partner:
            // the loading order's IDParceiro, or the order-pedido's when the order has none.
            var ContLocal = await BuscaLocalBO.BuscaLocalAsync(new ContainerBuscaLocal()
            {
                IDFilial = Contexto.Instance.IDFilial,
                IDUsuario = Contexto.Instance.IDUsuario,
                ListIDParceiro = new List<long>()
                {
                    OrdemCarregamentoController.OrdemCarregamento.IDParceiro ?? OrdemCarregamentoPedidoController.OrdemCarregamentoPedido.IDParceiro.Value
                }
            });
            // At most 50 results are offered in the selector.
            Local[] ListLocais = (from Locais in ContLocal.ReturnListLocalEntrega.Take(50) select Locais).ToArray();

            this.abreSeletorPopupLimitado(
                title: GetString(Resource.String.local_s),
                objects: ListLocais,
                view: (View)sender,
                evento: (s1, e1) =>
                {
                    // Picking a location stores the entity and locks the text field, so the name
                    // shown always matches LocalSelecionado.
                    LocalSelecionado = e1.Parent.GetItemAtPosition(e1.Position).Cast<Local>();
                    ovTXT_LocalEntrega.Text = LocalSelecionado.Descricao;
                    ovTXT_LocalEntrega.Enabled = false;
                }, //onItemClick
                filterBy: descricao => ListLocais.Where(i => i.Descricao.ToUpper().Contains(descricao.ToUpper())).Take(50).ToArray(),
                eventoLimpar: (ev, ar) =>
                {
                    LocalSelecionado = null;
                    ovTXT_LocalEntrega.Text = "";
                    ovTXT_LocalEntrega.Enabled = true;
                },
                showNoneOption: true);
        }

        /// <summary>
        /// Tapping the text drops the link to a registered location, so the text is saved as a free
        /// description unless a location is picked again.
        /// </summary>
        private void OvTXT_LocalEntrega_Click(object sender, EventArgs e)
        {
            if (LocalSelecionado != null)
            {
                LocalSelecionado = null;
            }
        }

        void ovTXT_SaldoACarregar_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            // These checks run on both focus gain and focus loss whenever the field has text.
            if (((TextView)sender).Text != null && ((TextView)sender).Text != "")
            {
                // The quantity must be a multiple of the product's QuantidadeFracao, and 0 is
                // allowed. Example: with a fraction of 0.5, entering 1.25 gives 1.25 % 0.5 = 0.25,
                // so the message is shown; entering 1.5 passes.
                if (Convert.ToDecimal(((TextView)sender).Text) % OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem.PVPedidoItemEntidade.ProdutoEntidade.QuantidadeFracao.Value != 0 && Convert.ToDecimal(((TextView)sender).Text) != 0)
                {
                    DCUtils.MostraMensagem(Drarator.Commom.TZ.MSG_PEDIDO_QUANTIDADEDEVESERMULTIPLAFRACAO(OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem.PVPedidoItemEntidade.ProdutoEntidade.Descricao, OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem.PVPedidoItemEntidade.ProdutoEntidade.QuantidadeFracao.ToString()));
                    return;
                }

                // A quantity above the available balance resets both this field and the total to
                // 0.
                if (Convert.ToDecimal(((TextView)sender).Text) > Convert.ToDecimal(ovTXT_SaldoItem.Text))
                {
                    DCUtils.MostraMensagem("", "O Saldo a Carregar não pode ser maior que  " + ovTXT_SaldoItem.Text + ".");
                    ((TextView)sender).Text = "0";
                    ovTXT_TotalACarregar.Text = "0";
                    return;
                }
            }

            if (e.HasFocus)
            {
                valorAtual = ((TextView)sender).Text;
            }

            // The total is recomputed only when focus is lost and the text differs from the value
            // captured when focus was gained.
            if ((valorAtual != null) && (!(valorAtual.Equals(((TextView)sender).Text))) && (!e.HasFocus))
            {
                decimal TotalCarregar = 0;

                if (((TextView)sender).Text != null && ((TextView)sender).Text != "")
                {
                    // Total = quantity × the sales item's net unit value. Example: 10 × 2.5 = 25,
                    // shown as 25.00 when quantidadeCasasDecimais is 2.
                    TotalCarregar = Convert.ToDecimal(((TextView)sender).Text) * OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem.PVPedidoItemEntidade.ValorUnitarioLiquido;
                }
                else
                {
                    ((TextView)sender).Text = "0";
                }

                // The "N" format used here gives a plain number, while PreencheTela shows the same
                // total with the currency format.
                ovTXT_TotalACarregar.Text = TotalCarregar.ToString(string.Format("N{0}", quantidadeCasasDecimais));
            }
        }

        #endregion ASSINCRONOS [FILLS]

        private void ovLV_Listagem_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var ovLV_Listagem = e.Parent.GetItemAtPosition(e.Position).Cast<OrdemCarregamentoPedidoItem>();

        }
        private void CarregaOrdemPedidoItem()
        {
            // FirstOrDefault leaves the controller item null when no entry matches; PreencheTela
            // then shows the load-failure message.
            OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem = OrdemCarregamentoPedidoController.OrdemCarregamentoPedido.ListaOrdemCarregamentoPedidoItem.Where(x => x.IDPVPedidoItem == IDPVPedidoItem).FirstOrDefault();
        }

        /// <summary>
        /// AssociaValoresCampos runs first, so the shared item already holds the screen values,
        /// including the parsed quantity, before the checks below.
        /// </summary>
        private async void Salvar(bool SalvarNoBanco = true, bool Finalizar = false, Action<bool> callback = null)
        {
            if (!AssociaValoresCampos())
            {
                callback?.Invoke(false);
                return;
            }


            #region Validações
            // These repeat the focus-change checks on the stored SaldoACarregar, because the user
            // can save without leaving the quantity field.
            if (OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem.SaldoACarregar % OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem.PVPedidoItemEntidade.ProdutoEntidade.QuantidadeFracao.Value != 0 && OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem.SaldoACarregar != 0)
            {
                DCUtils.MostraMensagem(Drarator.Commom.TZ.MSG_PEDIDO_QUANTIDADEDEVESERMULTIPLAFRACAO(OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem.PVPedidoItemEntidade.ProdutoEntidade.Descricao, OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem.PVPedidoItemEntidade.ProdutoEntidade.QuantidadeFracao.ToString()));
                return;
            }

            if (OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem.SaldoACarregar > Convert.ToDecimal(ovTXT_SaldoItem.Text))
            {
                DCUtils.MostraMensagem("", "O Saldo a Carregar não pode ser maior que  " + ovTXT_SaldoItem.Text + ".");
                return;
            }

            // Zero passes the fraction check above but is rejected here, so a saved item always
            // has a positive quantity.
            if (OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem.SaldoACarregar == Convert.ToDecimal(0))
            {
                ovTXT_SaldoACarregar.RequestFocus();
                DCUtils.MostraMensagem("", "O Saldo a Carregar deve ser maior que  0.");
                return;
            }

            #endregion Validações
            // With SalvarNoBanco false only validation runs and success is reported. Every call in
            // this class passes true.
            if (!SalvarNoBanco)
            {
                callback?.Invoke(true);
                return;
            }

            // Keeps only one kind of location: a registered entity clears the free description,
            // and free text clears the ID.
            if (LocalSelecionado != null)
            {
                OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem.DescricaoLocalEntrega = string.Empty;
            }
            else
            {
                OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem.IDLocalEntrega = null;
            }

            // The save item is disabled while the transaction runs. Both the success path and the
            // failure path re-enable it.
            ControlesDaTela(false);

            using (var TransactionDB = Contexto.Util.TransactionDBNewInstance())
            {
                try
                {
                    // A new loading order (-1) is saved first so that it has a real ID to copy
                    // into the order-pedido below.
                    if (OrdemCarregamentoController.OrdemCarregamento.IDOrdemCarregamento == -1)
                    {
                        await new OrdemCarregamentoBO(TransactionDB).SalvarAsync(OrdemCarregamentoController.OrdemCarregamento, false);
                    }

                    //Criar OrdemCarregamentoPedido caso não exista
                    if (OrdemCarregamentoPedidoController.OrdemCarregamentoPedido.IDOrdemCarregamentoPedido == -1)
                    {
                        OrdemCarregamentoPedidoController.OrdemCarregamentoPedido.IDOrdemCarregamento = OrdemCarregamentoController.OrdemCarregamento.IDOrdemCarregamento;
                        var PvPedidoItem = await new PVPedidoItemBO(TransactionDB).GetAsync(IDPVPedidoItem, false, true, true, false);
                        OrdemCarregamentoPedidoController.OrdemCarregamentoPedido.IDPVPedido = PvPedidoItem.IDPVPedido;

                        await new OrdemCarregamentoPedidoBO(TransactionDB).SalvarAsync(OrdemCarregamentoPedidoController.OrdemCarregamentoPedido);
                    }
                    else if (OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem.IDOrdemCarregamentoPedidoItem != -1)
                    {
                        new OrdemCarregamentoPedidoItemBO(TransactionDB).Salvar(OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem);
                    }

                    Salvou = true;
                    callback?.Invoke(true);
                    ControlesDaTela(true);
                }
                catch (Exception e)
                {
                    // Any exception rolls back the whole transaction, including a parent order or
                    // order-pedido inserted earlier in it, and reports failure to the callback.
                    TransactionDB.Rollback();
                    DCUtils.MostraMensagem(e.Message);
                    callback?.Invoke(false);
                    this.ControlesDaTela(true);
                }
            }
        }

        private void ControlesDaTela(bool liberarControles)
        {
            // Shows the indeterminate progress indicator while controls are locked. The
            // null-conditional covers calls made before the menu exists.
            this.SetProgressBarIndeterminateVisibility(!liberarControles);
            this.iMenu?.FindItem(Resource.Id.ovMNU_Salvar).SetEnabled(liberarControles);
        }

        #region [PREPARE and Finish]Cadastro implementation

        /// <summary>
        /// Percorre os Campos da tela e associa ao item da ordem de carregamento.
        /// </summary>
        /// <returns> Retorna True caso preenchimento dos valores foram realizados com sucesso. </returns>
        private bool AssociaValoresCampos()
        {
            // When field validation fails, the controls are re-enabled, because callers such as
            // OnBackPressed may have disabled them.
            if (!fv.Validate(FormElements))
            {
                ControlesDaTela(true);
                return false;
            }
            try
            {
                // The delivery location and date are required only when the quantity is above 0. A
                // typed description counts as a location even without a selected entity.
                if (Convert.ToDecimal(ovTXT_SaldoACarregar.Text) > 0 && LocalSelecionado == null && string.IsNullOrEmpty(ovTXT_LocalEntrega.Text))
                {
                    DCUtils.MostraMensagem("", "Informe o local de entrega.");
                    return false;
                }

                if (Convert.ToDecimal(ovTXT_SaldoACarregar.Text) > 0 && string.IsNullOrEmpty(ovTXT_DataEntrega.Text))
                {
                    DCUtils.MostraMensagem("", "Informe a data de entrega.");
                    return false;
                }

                // Fields are copied into the shared controller item, so these values stay in
                // memory even when the caller then leaves without saving.
                if (LocalSelecionado != null)
                {
                    OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem.IDLocalEntrega = LocalSelecionado.IDLocal;
                }
                else
                {
                    OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem.IDLocalEntrega = null;
                    OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem.DescricaoLocalEntrega = ovTXT_LocalEntrega.Text;
                }

                // Convert.ToDecimal and Convert.ToDateTime parse with the current culture; text
                // that cannot be parsed jumps to the catch, which returns false with no message.
                OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem.SaldoACarregar = Convert.ToDecimal(ovTXT_SaldoACarregar.Text);
                if (ovTXT_DataEntrega.Text != null && ovTXT_DataEntrega.Text != "")
                {
                    OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem.DataEntrega = Convert.ToDateTime(ovTXT_DataEntrega.Text);
                }
                // Complemento and Observacao are overwritten only when the view returns non-null
                // text.
                if (ovTXT_Complemento.Text != null)
                {
                    OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem.Complemento = ovTXT_Complemento.Text;
                }
                if (ovTXT_Observacao.Text != null)
                {
                    OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem.Observacao = ovTXT_Observacao.Text;
                }
                return true;

            }
            catch (Exception ex)
            {
                var x = ex.Message;
                return false;
            }
        }

        private async void PreencheTela()
        {
            try
            {
                if (OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem == null)
                {
                    DCUtils.MostraMensagem(GetString(Resource.String.MSG_NAO_FOI_POSSIVEL_CARREGAR_A_ENTIDADE));
                    return;
                }
                else
                {
                    // Apenas para fazer com que um item que não teve nenhum saldo no pai seja forçado como atualizado.
                    OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem.TotalACarregar = OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem.PVPedidoItemEntidade.ValorUnitarioLiquido * OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem.SaldoACarregar;

                    ovTXT_Item.Text = (OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem.PVPedidoItemEntidade.ProdutoEntidade.Descricao).ToString();
                    // Balances always use four decimals ("N4"), independent of
                    // quantidadeCasasDecimais.
                    ovTXT_SaldoItem.Text = OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem.SaldoDisponivel.ToString("N4");
                    ovTXT_SaldoACarregar.Text = OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem.SaldoACarregar.ToString("N4");
                    ovTXT_DataEntrega.Text = (OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem.DataEntrega).ToString();
                    ovTXT_Observacao.Text = OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem.Observacao;
                    // The inner Format builds a pattern such as "{0:C2}" from the decimal count.
                    // The outer Format applies it with configMonetaria, producing the currency
                    // symbol and separators.
                    ovTXT_TotalACarregar.Text = string.Format(configMonetaria, string.Format("{{0:C{0}}}", quantidadeCasasDecimais), OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem.TotalACarregar);
                    ovTXT_ValorUnitario.Text = string.Format(configMonetaria, string.Format("{{0:C{0}}}", quantidadeCasasDecimais), OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem.PVPedidoItemEntidade.ValorUnitarioLiquido);

                    if (OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem.Complemento != null)
                    {
                        ovTXT_Complemento.Text = (OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem.Complemento).ToString();
                    }

                    // The location is resolved before InicializaSeletores so that a freshly loaded
                    // LocalEntidade is the one used.
                    await ValidaConfiguracaoCampoLocalEntrega();

                    InicializaSeletores(OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem);
                }
            }
            catch (Exception ex)
            {
                // Any exception while filling the screen is swallowed, leaving the fields partly
                // filled without a message.
                var x = ex.Message;
            }
        }
        #endregion

        #region Controle de Componentes
        /// <summary>
        /// Marks the date, location and quantity fields as required. OnCreate afterwards rebuilds
        /// FormElements and prepares validation again.
        /// </summary>
        private void ControlaComponentes()
        {
            ovTXT_DataEntrega.attr_isRequired = true;
            ovTXT_LocalEntrega.attr_isRequired = true;
            ovTXT_SaldoACarregar.attr_isRequired = true;

            // In read-only mode the form elements are rebuilt with three false flags and
            // validation is prepared with an extra true argument.
            if (OrdemCarregamentoController.OrdemCarregamento.SomenteLeitura)
            {
                FormElements = el.ItensMenu(ovTL_Parent, false, false, false);
                fv.PrepareValidation(FormElements, true);
            }
        }

        private async void InicializaSeletores(OrdemCarregamentoPedidoItem ordemCarregamentoPedidoItem)
        {
            // Keeps any location already on the item as the current selection, overriding one set
            // during the same load only when LocalEntidade is present.
            if (ordemCarregamentoPedidoItem.LocalEntidade != null)
            {
                LocalSelecionado = ordemCarregamentoPedidoItem.LocalEntidade;
            }
        }

        private async Task ValidaConfiguracaoCampoLocalEntrega()
        {
            Local local = null;
            PVPedido pVPedido = null;

            // An item already saved shows its stored description first; when it also has a
            // location ID, the entity is loaded, replaces the text and locks the field.
            if (OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem.IDOrdemCarregamentoPedidoItem != -1)
            {
                if (OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem.DescricaoLocalEntrega != null)
                {
                    ovTXT_LocalEntrega.Text = (OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem.DescricaoLocalEntrega).ToString();
                }

                if (OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem.IDLocalEntrega != null)
                {
                    OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem.LocalEntidade = await LocalBO.GetAsync(OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem.IDLocalEntrega.Value, false, false);
                    LocalSelecionado = OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem.LocalEntidade;
                    ovTXT_LocalEntrega.Text = LocalSelecionado.Descricao;
                    ovTXT_LocalEntrega.Enabled = false;
                }
            }
            else if (this.IDPVPedidoItem != -1)
            {
                pVPedido = await PVPedidoBO.GetPVPedidoPorITemAsync(this.IDPVPedidoItem);

                // IDLocalEntrega.Value requires the sales order to have a delivery location. A
                // null lookup result keeps the field empty and also skips the configuration step
                // below.
                local = await LocalBO.GetAsync(pVPedido.IDLocalEntrega.Value, true, false);
                if (local == null) return;
                LocalSelecionado = local;
                ovTXT_LocalEntrega.Text = local.Descricao;
            }

            // Adicionais unlocks the text field and both buttons, Fixos locks all three, and any
            // other value keeps the state set above.
            if (ConfiguradorOrdemCarregamento.UsarLocaldeEntregadoPedido == EnumUsarLocaldeEntregadoPedido.Adicionais)
            {
                ovTXT_LocalEntrega.Enabled = true;
                ovBTN_LimparLocal.Enabled = true;
                ovBTN_SelecionarLocal.Enabled = true;
            }
            else if (ConfiguradorOrdemCarregamento.UsarLocaldeEntregadoPedido == EnumUsarLocaldeEntregadoPedido.Fixos)
            {
                ovTXT_LocalEntrega.Enabled = false;
                ovBTN_LimparLocal.Enabled = false;
                ovBTN_SelecionarLocal.Enabled = false;
            }
        }
        #endregion
        #region Regras de Negocio
        /// <summary>
        /// Compares the given loading order with its stored copy by partner, status, type and
        /// carrier description, treating null and "" carriers as equal. A null argument, a missing
        /// stored record or any exception counts as changed.
        /// </summary>
        public async Task<bool> AlterouRegistro(OrdemCarregamento OrdemCarregamento)
        {
            try
            {
                if (OrdemCarregamento == null) return true;
                var ordemCarregamentoBd = await OrdemCarregamentoBO.GetAsync(OrdemCarregamento.IDOrdemCarregamento, true, false);

                if (ordemCarregamentoBd == null) return true;

                if (!ordemCarregamentoBd.IDParceiro.Equals(OrdemCarregamento.IDParceiro)) return true;
                if (!ordemCarregamentoBd.Status.Equals(OrdemCarregamento.Status)) return true;
                if (!ordemCarregamentoBd.TipoOrdemCarregamento.Equals(OrdemCarregamento.TipoOrdemCarregamento)) return true;
                if (!(ordemCarregamentoBd.DescricaoTransportadora ?? "").Equals(OrdemCarregamento.DescricaoTransportadora ?? "")) return true;

                return false;
            }
            catch (Exception ex)
            {
                var x = ex.Message;
                return true;
            }
        }

        /// <summary>Verifica se dados da Pedido do Item já foi salvo, e assim controlando o fluxo de confirmações de cancelamentos e exclusões.</summary>
        public bool OrdemCarregamentoPedidoJaFoiSalvo()
        {
            // -1 is the ID of an order-pedido that has not been stored yet.
            return OrdemCarregamentoPedidoController.OrdemCarregamentoPedido.IDOrdemCarregamentoPedido != -1;
        }

        public bool ValidarOrdemCarregamento(OrdemCarregamentoPedidoItem ordemCarregamentoPedidoItem)
        {
            // Returns true for any item, so the check in OnBackPressed never stops leaving the
            // screen.
            return true;
        }

        #endregion

        #region Ações da Toolbar
        /// <summary>
        /// Precionado na Seta do titulo padrão antes de executar a troca de telas. 
        /// </summary>
        public override async void OnBackPressed()
        {
            // Without an item or in read-only mode the screen closes with no checks or prompts.
            if (OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem == null || OrdemCarregamentoController.OrdemCarregamento.SomenteLeitura)
            {
                base.OnBackPressed();
                return;
            }

            if (this.OrdemCarregamentoPedidoJaFoiSalvo())
            {
                // Controls are locked before the check and unlocked only when the check fails.
                this.ControlesDaTela(false);
                if (!ValidarOrdemCarregamento(OrdemCarregamentoPedidoItemController.OrdemCarregamentoPedidoItem))
                {
                    this.ControlesDaTela(true);
                    return;
                }
            }            

            // When the fields fail to convert or validate, a confirmation is shown: the first
            // handler tries to save and leaves only on success, and the second leaves without
            // saving. Valid fields are copied into the shared item and the screen closes without
            // writing to the database.
            if (!AssociaValoresCampos())
            {
                this.abreConfirmacao(Resource.String.MSG_TITLE_ALERTA, Resource.String.msg_nao_salvar,
                (s, a) =>
                {
                    this.Salvar(SalvarNoBanco: true, Finalizar: false, callback: (salvou) =>
                    {
                        if (salvou)
                            base.OnBackPressed();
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

        #endregion
    }
}
