/*
 * Runs a product calculator screen in which one of dosage, number of applications and quantity is
 * derived from the other two plus the application area. The derived field is the one whose side
 * button shows the arrow-left icon, and it is recomputed whenever any of the four inputs changes.
 * PreencheTela loads the product and fills default values with the change handlers detached, then
 * simulates a click that makes quantity the derived field. OvBT_Calculado_Click moves that mark
 * and calls Calcular, which writes the derived value. The Usar menu item publishes the quantity
 * through a static event and closes the screen.
 */
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using CRM.DAO;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils.componentes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace com.pelnedex.crm.activities.escoamentoProduto
{
    [Android.App.Activity(Label = "EscoamentoParceiroProdutoCalculadoraActivity",
        ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class EscoamentoParceiroProdutoCalculadoraActivity : CRMActivity
    {
        /// <summary>
        /// Each view property calls FindViewById again on every access rather than keeping a
        /// reference.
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
        /// Builds a new list on each access. Calcular and OvBT_Calculado_Click use it to find the
        /// marked button or to loop over all three.
        /// </summary>
        private List<Button> camposBTCalculo => new List<Button>() { ovBT_DosagemAplicacaoCalculado, ovBT_NumeroAplicacaoCalculado, ovBT_QuantidadeCalculado };

        private Button ovBTN_Recarregar => FindViewById<Button>(Resource.Id.ovBTN_Recarregar);


        /// <summary>
        /// Initialised with an empty delegate, so raising it with no subscribers does not throw.
        /// </summary>
        public static event EventHandler<decimal> CalculoRetornoCalculadora = delegate { };

        /// <summary>
        /// Set from the product's QuantidadeFracao in PreencheTela, or null when no product was
        /// found; only GetQuantidade receives it.
        /// </summary>
        private decimal? QuantidadeFracaoProduto { get; set; }

        private string valorAtual { get; set; }

        public EscoamentoParceiroProdutoCalculadoraActivity() : base(Resource.Layout.MenuDefault, "", true, false) { }

        /// <summary>
        /// Handlers are attached before PreencheTela runs, but PreencheTela detaches them again
        /// while it writes the default values.
        /// </summary>
        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.escoamentoProduto_calculadora);

            ovBTN_Recarregar.Click += OvBTN_Recarregar_Click;

            ovTXT_AreaAplicacao.TextChanged += OvTXT_Calcular_TextChanged;
            ovTXT_DosagemAplicacao.TextChanged += OvTXT_Calcular_TextChanged;
            ovTXT_NumeroAplicacao.TextChanged += OvTXT_Calcular_TextChanged;
            ovTXT_Quantidade.TextChanged += OvTXT_Calcular_TextChanged;

            ovBT_DosagemAplicacaoCalculado.Click += OvBT_Calculado_Click;
            ovBT_NumeroAplicacaoCalculado.Click += OvBT_Calculado_Click;
            ovBT_QuantidadeCalculado.Click += OvBT_Calculado_Click;

            await PreencheTela();
        }

        private void OvTXT_Calcular_TextChanged(object sender, TextChangedEventArgs e)
        {
            Calcular();
        }

        private void OvBT_Calculado_Click(object sender, EventArgs e)
        {
            // Moves focus to the table so focus is not left in the edit box that is about to be
            // disabled.
            ovTL_Parent.RequestFocus();

            ((TextView)sender).Text = FAUtil.GetCheatSheet("arrow-left");
            ((TextView)sender).SetTypeface(Typefaces.get(this, "fonts/fontawesome-webfont.ttf"), TypefaceStyle.Normal);
            ((CustomFormEditText)((LinearLayout)((Button)sender).Parent).GetChildAt(0)).Enabled = false;

            // Clears the icon from every other button and re-enables its box. For example,
            // clicking the dosage button marks dosage, locks its box and unlocks the number and
            // quantity boxes.
            foreach (Button b in camposBTCalculo)
            {
                if (b.Id != ((Button)sender).Id)
                {
                    // Each button's parent LinearLayout is expected to hold the CustomFormEditText
                    // at child index 0; the casts fail otherwise.
                    b.Text = string.Empty;
                    ((CustomFormEditText)((LinearLayout)(b).Parent).GetChildAt(0)).Enabled = true;
                }
            }

            // Recomputes at once, so the newly marked field is filled from the current values.
            Calcular();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.MenuProjetoRetornoCalculadora, menu);
            menu.FindItem(Resource.Id.MenuProjetoRetornoCalculadora_Usar).SetVisible(true);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.MenuProjetoRetornoCalculadora_Usar)
            {
                // Raised with a null sender. Empty or unparsable quantity text is sent as 0
                // through GetValueOrDefault.
                CalculoRetornoCalculadora(null, ovTXT_Quantidade.Text.ToDecimal().GetValueOrDefault());
                // Closes the screen right after publishing the value.
                Finish();
            }

            return base.OnOptionsItemSelected(item);
        }

        private void Calcular()
        {
            try
            {
                // Removing and then adding each handler restores any handler that an earlier run
                // detached from a derived field, and leaves exactly one handler per box.
                ovTXT_AreaAplicacao.TextChanged -= OvTXT_Calcular_TextChanged;
                ovTXT_DosagemAplicacao.TextChanged -= OvTXT_Calcular_TextChanged;
                ovTXT_NumeroAplicacao.TextChanged -= OvTXT_Calcular_TextChanged;
                ovTXT_Quantidade.TextChanged -= OvTXT_Calcular_TextChanged;

                ovTXT_AreaAplicacao.TextChanged += OvTXT_Calcular_TextChanged;
                ovTXT_DosagemAplicacao.TextChanged += OvTXT_Calcular_TextChanged;
                ovTXT_NumeroAplicacao.TextChanged += OvTXT_Calcular_TextChanged;
                ovTXT_Quantidade.TextChanged += OvTXT_Calcular_TextChanged;

                // The marker is the icon text itself. If no button carries it, nothing is
                // computed.
                Button bt = camposBTCalculo.Where(s => s.Text == FAUtil.GetCheatSheet("arrow-left")).FirstOrDefault();

                if (bt == null)
                    return;

                // Each branch reads the other three boxes, treating empty or unparsable text as 0.
                if (bt.Id == ovBT_DosagemAplicacaoCalculado.Id)
                {
                    // Detached before writing so that setting Text does not fire Calcular again;
                    // the top of the next Calcular call reattaches it.
                    ovTXT_DosagemAplicacao.TextChanged -= OvTXT_Calcular_TextChanged;
                    ovTXT_DosagemAplicacao.Text = (new CalculadoraQuantidadeBO().GetDosagem(ovTXT_Quantidade.Text.ToDecimal().GetValueOrDefault(),
                        ovTXT_AreaAplicacao.Text.ToDecimal().GetValueOrDefault(),
                        ovTXT_NumeroAplicacao.Text.ToDecimal().GetValueOrDefault())).ToNumero();
                }

                if (bt.Id == ovBT_NumeroAplicacaoCalculado.Id)
                {
                    ovTXT_NumeroAplicacao.TextChanged -= OvTXT_Calcular_TextChanged;
                    // Number of applications is derived from quantity, area and dosage.
                    ovTXT_NumeroAplicacao.Text = (new CalculadoraQuantidadeBO().GetNumeroAplicacao(ovTXT_Quantidade.Text.ToDecimal().GetValueOrDefault(),
                        ovTXT_AreaAplicacao.Text.ToDecimal().GetValueOrDefault(),
                        ovTXT_DosagemAplicacao.Text.ToDecimal().GetValueOrDefault())).ToNumero();
                }

                if (bt.Id == ovBT_QuantidadeCalculado.Id)
                {
                    ovTXT_Quantidade.TextChanged -= OvTXT_Calcular_TextChanged;
                    // Quantity is derived from area, dosage and number of applications, together
                    // with the product's fraction quantity.
                    ovTXT_Quantidade.Text = (new CalculadoraQuantidadeBO().GetQuantidade(ovTXT_AreaAplicacao.Text.ToDecimal().GetValueOrDefault(),
                        ovTXT_DosagemAplicacao.Text.ToDecimal().GetValueOrDefault(),
                        ovTXT_NumeroAplicacao.Text.ToDecimal().GetValueOrDefault(), QuantidadeFracaoProduto)).ToNumero();
                }
            }
            catch (Exception e)
            {
                // Any failure during calculation is shown to the user as a message instead of
                // propagating out of the event handler.
                DroidUtils.MostraMensagem(e.Message);
            }
        }

        /// <summary>
        /// The reload button repeats the whole load, resetting every field to its default values.
        /// </summary>
        private async void OvBTN_Recarregar_Click(object sender, EventArgs e)
        {
            await PreencheTela();
        }

        private async Task PreencheTela()
        {
            // A progress dialog covers the screen while the product and property are loaded.
            TransparentProgressDialog tpd = new TransparentProgressDialog(this, Resource.Layout.prog_dialog_transparente);
            tpd.Show();


            // The product ID comes from the intent extra, with -1 when absent. The
            // null-conditional uses below cover a product that is not found.
            Produto produto = await new ProdutoBO().GetAsync(Intent.GetLongExtra("IDProduto", -1));

            // Detached so that the default values written below do not each trigger a calculation.
            ovTXT_AreaAplicacao.TextChanged -= OvTXT_Calcular_TextChanged;
            ovTXT_DosagemAplicacao.TextChanged -= OvTXT_Calcular_TextChanged;
            ovTXT_NumeroAplicacao.TextChanged -= OvTXT_Calcular_TextChanged;
            ovTXT_Quantidade.TextChanged -= OvTXT_Calcular_TextChanged;

            ovTXT_Produto.Text = produto?.Descricao;
            // The area unit comes from the session context, not from the product.
            ovTXT_UnidadeMedidaArea.Text = Contexto.Instance.ContextoSessao.getUnidadeDeMedidaArea().Descricao;

            ovTXT_UnidadeMedida.Text = produto?.UnidadeDeMedidaVendaEntidade.Descricao;
            ovTXT_DosagemAplicacao.Text = "1,000";
            ovTXT_NumeroAplicacao.Text = "1";

            // The area is filled from the property's cultivable area, to 2 decimals, only when the
            // current EscoamentoParceiro has a property. Otherwise the area box keeps its previous
            // text.
            if (EscoamentoParceiroController.EscoamentoParceiro.IDPropriedade.HasValue)
                ovTXT_AreaAplicacao.Text = (await new PropriedadeBO().GetAsync(EscoamentoParceiroController.EscoamentoParceiro.IDPropriedade.Value)).vi_areaCultivavel.ToNumero(2);


            ovTXT_Quantidade.Text = "1";

            // Stored before the simulated click so the first quantity calculation already uses it.
            QuantidadeFracaoProduto = produto?.QuantidadeFracao;

            // Marks quantity as derived. The resulting Calcular call reattaches all handlers and
            // computes quantity from the defaults just set.
            OvBT_Calculado_Click(ovBT_QuantidadeCalculado, null);

            // The dialog is dismissed only after the first calculation has run.
            tpd.Dismiss();
        }
    }
}
