/*
 * Lets the user work out an order quantity from application area, dosage and number of
 * applications, or solve for dosage or application count from a given quantity, and hands the
 * confirmed quantity back through a static event. One of three buttons marks which field is the
 * result: its text becomes the arrow-left icon and its edit field is disabled. Calcular finds the
 * marked button by that text and fills its field through CalculadoraQuantidadeBO. Text changes on
 * the four numeric fields rerun Calcular. PreencheTela loads the product and defaults, then marks
 * quantity as the result, and OnCreate awaits it before building the validation form.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.DAO;
using CRM.Entidades.entidades;
using CRM.Regras;
using CRM.Regras.regras;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace com.pelnedex.crm.activities.pvpedido
{
    /// <summary>
    /// Because screen size, orientation and keyboard changes are handled by the activity itself,
    /// rotating the device does not recreate it, so typed values stay and OnCreate does not run
    /// again.
    /// </summary>
    [Activity(Label = "PVPedidoCalculadoraQuantidadeActivity", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden)]
    public class PVPedidoCalculadoraQuantidadeActivity : CRMActivity
    {
        #region Variaveis

        /// <summary>
        /// Starts with an empty delegate so it can be raised without a null check; being static,
        /// handlers attached elsewhere outlive this activity instance and receive each confirmed
        /// quantity.
        /// </summary>
        public static event EventHandler<decimal> CalculoRetornoCalculadora = delegate { };

        #endregion

        #region Propriedades

        /// <summary>
        /// Each of these properties calls FindViewById on every access, so nothing is cached and
        /// they only work after SetContentView.
        /// </summary>
        private TableLayout ovTL_Parent => FindViewById<TableLayout>(Resource.Id.ovTL_Parent);
        private EditText ovTXT_Produto => FindViewById<EditText>(Resource.Id.ovTXT_Produto);
        private EditText ovTXT_AreaAplicacao => FindViewById<EditText>(Resource.Id.ovTXT_AreaAplicacao);
        private EditText ovTXT_UnidadeMedidaArea => FindViewById<EditText>(Resource.Id.ovTXT_UnidadeMedidaArea);
        private EditText ovTXT_DosagemAplicacao => FindViewById<EditText>(Resource.Id.ovTXT_DosagemAplicacao);
        private EditText ovTXT_NumeroAplicacao => FindViewById<EditText>(Resource.Id.ovTXT_NumeroAplicacao);
        private EditText ovTXT_Quantidade => FindViewById<EditText>(Resource.Id.ovTXT_Quantidade);
        private EditText ovTXT_UnidadeMedida => FindViewById<EditText>(Resource.Id.ovTXT_UnidadeMedida);

        private TextView ovTV_AreaAplicacao => FindViewById<TextView>(Resource.Id.ovTV_AreaAplicacao);
        private TextView ovTV_DosagemAplicacao => FindViewById<TextView>(Resource.Id.ovTV_DosagemAplicacao);
        private TextView ovTV_NumeroAplicacao => FindViewById<TextView>(Resource.Id.ovTV_NumeroAplicacao);
        private TextView ovTV_Quantidade => FindViewById<TextView>(Resource.Id.ovTV_Quantidade);

        private Button ovBT_DosagemAplicacaoCalculado => FindViewById<Button>(Resource.Id.ovBT_DosagemAplicacaoCalculado);
        private Button ovBT_NumeroAplicacaoCalculado => FindViewById<Button>(Resource.Id.ovBT_NumeroAplicacaoCalculado);
        private Button ovBT_QuantidadeCalculado => FindViewById<Button>(Resource.Id.ovBT_QuantidadeCalculado);
        /// <summary>
        /// Builds a new list on every access; the order here has no effect, since callers match
        /// buttons by Id or icon text.
        /// </summary>
        private List<Button> camposBTCalculo => new() { ovBT_DosagemAplicacaoCalculado, ovBT_NumeroAplicacaoCalculado, ovBT_QuantidadeCalculado };

        private Button ovBTN_Recarregar => FindViewById<Button>(Resource.Id.ovBTN_Recarregar);

        /// <summary>
        /// Taken from the loaded product and passed only to GetQuantidade; it stays null when the
        /// product is not found.
        /// </summary>
        private decimal? QuantidadeFracaoProduto { get; set; }
        private string valorAtual { get; set; }

        #endregion

        public PVPedidoCalculadoraQuantidadeActivity() : base(2131558440, "", _habilitaMenu: true) { }

        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Must come before any handler wiring below, because the view properties look up views
            // in this layout.
            SetContentView(Resource.Layout.activity_pvpedido_produto_calculadora_quantidade);

            ovBTN_Recarregar.Click += OvBTN_Recarregar_Click;

            ovTXT_AreaAplicacao.TextChanged += OvTXT_Calcular_TextChanged;
            ovTXT_DosagemAplicacao.TextChanged += OvTXT_Calcular_TextChanged;
            ovTXT_NumeroAplicacao.TextChanged += OvTXT_Calcular_TextChanged;
            ovTXT_Quantidade.TextChanged += OvTXT_Calcular_TextChanged;

            ovBT_DosagemAplicacaoCalculado.Click += OvBT_Calculado_Click;
            ovBT_NumeroAplicacaoCalculado.Click += OvBT_Calculado_Click;
            ovBT_QuantidadeCalculado.Click += OvBT_Calculado_Click;

            // Awaited before FormElements is built, so the validation setup sees fields that
            // already hold the loaded defaults.
            await PreencheTela();

            FormElements = el.ItensMenu(ovTL_Parent, incluirEditText: true, incluirCheckBox: false, incluirRadioButton: false);

            fv.PrepareValidation(FormElements, PVPedidoController.ModoVisualizacao, true);
        }

        #region Eventos

        private void OvTXT_Calcular_TextChanged(object sender, TextChangedEventArgs e) => Calcular();

        /// <summary>
        /// Also called directly by PreencheTela with a null event argument, which this method never
        /// reads.
        /// </summary>
        private void OvBT_Calculado_Click(object sender, EventArgs e)
        {
            // Moves focus to the table layout so it is off the edit field that is disabled next.
            ovTL_Parent.RequestFocus();

            ((Button)sender).Text = FAUtil.GetCheatSheet("arrow-left");
            ((Button)sender).SetTypeface(Typefaces.get(this, "fonts/fontawesome-webfont.ttf"), TypefaceStyle.Normal);

            ((CustomFormEditText)((LinearLayout)((Button)sender).Parent).GetChildAt(0)).Enabled = false;

            // Clears the icon from the other two buttons and re-enables their fields, so exactly
            // one field is marked as the result.
            camposBTCalculo.ForEach(b =>
            {
                if (b.Id != ((Button)sender).Id)
                {
                    b.Text = string.Empty;
                    ((CustomFormEditText)((LinearLayout)b.Parent).GetChildAt(0)).Enabled = true;
                }
            });

            Calcular();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Returns false without inflating when the activity is closing, so no menu is shown.
            if (FechandoActivity()) return false;

            MenuInflater.Inflate(Resource.Menu.activity_pvpedido_menu_submenus, menu);
            menu.FindItem(Resource.Id.mnuSUB_CONFIRMAR).SetVisible(true);
            return base.OnCreateOptionsMenu(menu);
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // In view mode the confirm item does nothing here and the activity stays open.
            if (item.ItemId == Resource.Id.mnuSUB_CONFIRMAR && !PVPedidoController.ModoVisualizacao)
            {
                // The sender is null; a quantity that does not parse is sent as 0.
                CalculoRetornoCalculadora(null, ovTXT_Quantidade.Text.ToDecimal().GetValueOrDefault());
                Finish();
            }

            return base.OnOptionsItemSelected(item);
        }

        #endregion

        #region Metodos

        private void Calcular()
        {
            try
            {
                // Removing and then re-adding leaves exactly one subscription per field, whether
                // or not the handler was detached earlier; for example, the field filled by the
                // last calculation was left detached and is restored here.
                ovTXT_AreaAplicacao.TextChanged -= OvTXT_Calcular_TextChanged;
                ovTXT_DosagemAplicacao.TextChanged -= OvTXT_Calcular_TextChanged;
                ovTXT_NumeroAplicacao.TextChanged -= OvTXT_Calcular_TextChanged;
                ovTXT_Quantidade.TextChanged -= OvTXT_Calcular_TextChanged;

                ovTXT_AreaAplicacao.TextChanged += OvTXT_Calcular_TextChanged;
                ovTXT_DosagemAplicacao.TextChanged += OvTXT_Calcular_TextChanged;
                ovTXT_NumeroAplicacao.TextChanged += OvTXT_Calcular_TextChanged;
                ovTXT_Quantidade.TextChanged += OvTXT_Calcular_TextChanged;

                var campoCalculo = camposBTCalculo.Where(s => s.Text == FAUtil.GetCheatSheet("arrow-left")).FirstOrDefault();

                // No button shows the icon, so there is no target field and nothing is computed.
                if (campoCalculo == null)
                    return;

                if (campoCalculo.Id == ovBT_DosagemAplicacaoCalculado.Id)
                {
                    // Detached before the field is written, so setting its text does not fire this
                    // method again; it is reattached at the start of the next call.
                    ovTXT_DosagemAplicacao.TextChanged -= OvTXT_Calcular_TextChanged;
                    ovTXT_DosagemAplicacao.Text = new CalculadoraQuantidadeBO().GetDosagem(ovTXT_Quantidade.Text.ToDecimal().GetValueOrDefault(), ovTXT_AreaAplicacao.Text.ToDecimal().GetValueOrDefault(), ovTXT_NumeroAplicacao.Text.ToDecimal().GetValueOrDefault()).ToNumero(3);
                }

                if (campoCalculo.Id == ovBT_NumeroAplicacaoCalculado.Id)
                {
                    ovTXT_NumeroAplicacao.TextChanged -= OvTXT_Calcular_TextChanged;
                    ovTXT_NumeroAplicacao.Text = new CalculadoraQuantidadeBO().GetNumeroAplicacao(ovTXT_Quantidade.Text.ToDecimal().GetValueOrDefault(), ovTXT_AreaAplicacao.Text.ToDecimal().GetValueOrDefault(), ovTXT_DosagemAplicacao.Text.ToDecimal().GetValueOrDefault()).ToNumero(3);
                }

                if (campoCalculo.Id == ovBT_QuantidadeCalculado.Id)
                {
                    ovTXT_Quantidade.TextChanged -= OvTXT_Calcular_TextChanged;
                    // Unlike the other two results, quantity also uses the product's
                    // QuantidadeFracao; for example, with the defaults and area changed to 20,
                    // this calls GetQuantidade(20, 1, 1, QuantidadeFracaoProduto).
                    ovTXT_Quantidade.Text = new CalculadoraQuantidadeBO().GetQuantidade(ovTXT_AreaAplicacao.Text.ToDecimal().GetValueOrDefault(), ovTXT_DosagemAplicacao.Text.ToDecimal().GetValueOrDefault(), ovTXT_NumeroAplicacao.Text.ToDecimal().GetValueOrDefault(), QuantidadeFracaoProduto).ToNumero(3);
                }
            }
            catch (Exception ex)
            {
                // Any failure while reading or computing is shown to the user as a centered
                // message instead of propagating out of the event handler.
                DroidUtils.MostraMensagem(ex.Message, GravityFlags.Center);
            }
        }

        /// <summary>
        /// Reloads the product and resets every field to its default, which also makes quantity the
        /// result again.
        /// </summary>
        private async void OvBTN_Recarregar_Click(object sender, EventArgs e) => await PreencheTela();
        private async Task PreencheTela()
        {
            TransparentProgressDialog tpd = new(this, Resource.Style.dialog_style);
            tpd.Show();

            // The product ID comes from the launching intent, and -1 is passed on when the extra
            // is missing.
            long produtoID = Intent.GetLongExtra("IDProduto", -1);
            Produto produtoTM = await new ProdutoBO().GetAsync(produtoID, false, true);

            // The sale unit is only loaded when the product exists and has a unit ID; otherwise
            // the unit field ends up empty.
            if (produtoTM != null)
                if (produtoTM.IDUnidadeDeMedidaVenda != null)
                    produtoTM.UnidadeDeMedidaVendaEntidade = await new UnidadeDeMedidaBO().GetAsync(produtoTM.IDUnidadeDeMedidaVenda.Value);

            // Handlers are detached while defaults are written, so each assignment below does not
            // run a calculation on half-filled fields.
            ovTXT_AreaAplicacao.TextChanged -= OvTXT_Calcular_TextChanged;
            ovTXT_DosagemAplicacao.TextChanged -= OvTXT_Calcular_TextChanged;
            ovTXT_NumeroAplicacao.TextChanged -= OvTXT_Calcular_TextChanged;
            ovTXT_Quantidade.TextChanged -= OvTXT_Calcular_TextChanged;

            ovTXT_Produto.Text = produtoTM?.Descricao;
            ovTXT_UnidadeMedidaArea.Text = Contexto.Instance.ContextoSessao.getUnidadeDeMedidaArea().Descricao;

            ovTXT_UnidadeMedida.Text = produtoTM?.UnidadeDeMedidaVendaEntidade?.Descricao;
            // The default uses a comma as decimal separator, matching the text that ToDecimal
            // parses.
            ovTXT_DosagemAplicacao.Text = "1,000";
            ovTXT_NumeroAplicacao.Text = "1";
            // The area comes from the cultivable area of the current order's billing location,
            // formatted to two decimals.
            ovTXT_AreaAplicacao.Text = (await new LocalBO().GetAreaCultivavelByIDLocal(PVPedidoController.pvPedido.LocalFaturamentoEntidade.IDLocal)).ToNumero(2);
            ovTXT_Quantidade.Text = "1";

            QuantidadeFracaoProduto = produtoTM?.QuantidadeFracao;

            // Marks quantity as the result and runs Calcular, which also re-attaches the handlers
            // removed above.
            OvBT_Calculado_Click(ovBT_QuantidadeCalculado, null);
            tpd.Dismiss();
        }

        #endregion
    }
}
