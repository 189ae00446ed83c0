/*
 * Lists the items of one SimulacaoTroca, whose ID arrives as a string extra, and shows their
 * summed value, base and commercial totals in the currency format of the simulation's
 * CampanhaTroca. OnCreate reads the extras and loads the simulation and its campaign; assigning
 * the campaign reconfigures the two shared NumberFormatInfo fields before any label or total is
 * formatted. PreencheListItemSimulacaoTroca then fills the list and totals, and it runs again
 * after returning from the edit screen and on back press. Item clicks and the edit menu open
 * ItemSimulacaoTrocaActivity with IDs passed as strings, and the report menu builds a PDF from
 * repository report rows.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.simulacaotroca;
using com.pelnedex.crm.domain.campanhatroca;
using com.pelnedex.crm.domain.simulacaotroca;
using com.pelnedex.crm.adapters.simulacaotroca;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.arquitetura.repository.campanhatroca;

namespace com.pelnedex.crm.activities.simulacaotroca
{
    using Activity = Android.App.Activity;
    using Application = Android.App.Application;
    using Result = Android.App.Result;

    /// <summary>
    /// Listing these configuration changes stops Android from recreating the activity on rotation,
    /// keyboard or screen-size changes, so OnCreate runs once and the fields below keep their
    /// values.
    /// </summary>
    [Android.App.Activity(Label = "ConsultaItemSimulacaoTrocaActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ConsultaItemSimulacaoTrocaActivity : CRMActivity
    {
        /// <summary>
        /// Parsed from the "IDSimulacaoTroca" extra; Convert.ToInt64 returns 0 for a null string,
        /// so a missing extra becomes ID 0 rather than an exception.
        /// </summary>
        private long IDSimulacaoTroca { get; set; }

        /// <summary>
        /// Null when the "IDSilo" extra is missing or empty; it is forwarded as IDSilo.ToString(),
        /// which gives "" for a null nullable, so the next screen receives an empty string.
        /// </summary>
        private long? IDSilo;

        private SimulacaoTroca simulacaoTroca { get; set; }

        /// <summary>
        /// Set only when the "Area" extra is present, parsed with the current culture, and used
        /// only to forward the area to the edit screen.
        /// </summary>
        private Decimal? Area { get; set; }

        private ItemSimulacaoTroca itemSimulacaoTroca { get; set; }

        /// <summary>
        /// These view properties call FindViewById on every access, so they return nothing useful
        /// before SetContentView in OnCreate.
        /// </summary>
        private TextView ovLB_Valor => FindViewById<TextView>(Resource.Id.ovLB_Valor);

        private EditText ovTXT_Valor => FindViewById<EditText>(Resource.Id.ovTXT_Valor);

        private LinearLayout ovLL_TotalBase => FindViewById<LinearLayout>(Resource.Id.ovLL_TotalBase);

        private TextView ovLB_TotalBase => FindViewById<TextView>(Resource.Id.ovLB_TotalBase);

        private EditText ovTXT_TotalBase => FindViewById<EditText>(Resource.Id.ovTXT_TotalBase);

        private LinearLayout ovLL_TotalComercial => FindViewById<LinearLayout>(Resource.Id.ovLL_TotalComercial);

        private TextView ovLB_TotalComercial => FindViewById<TextView>(Resource.Id.ovLB_TotalComercial);

        private EditText ovTXT_TotalComercial => FindViewById<EditText>(Resource.Id.ovTXT_TotalComercial);

        private ListView ovLV_ItemSimulacaoTroca => FindViewById<ListView>(Resource.Id.ovLV_ItemSimulacaoTroca);
        private LinearLayout ovLL_empty => FindViewById<LinearLayout>(Resource.Id.ovLL_empty);

        #region Configuração de Maskaras Monetarias

        /// <summary>
        /// Both formatters start with the default currency and are overwritten by the campanhaTroca
        /// setter; the prefixed one supplies the symbol for labels and the unprefixed one drives
        /// "{0:C}" output and rounding digits.
        /// </summary>
        private NumberFormatInfo configMonetariaComPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Padrao));
        private NumberFormatInfo configMonetariaSemPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Padrao));

        private CampanhaTroca _campanhaTroca;
        /// <summary>
        /// Assigning a campaign copies its currency's symbol and separators, plus the campaign's
        /// CasasDecimais, into both formatters; assigning null leaves them unchanged.
        /// </summary>
        private CampanhaTroca campanhaTroca
        {
            get
            {
                return _campanhaTroca;
            }
            set
            {
                _campanhaTroca = value;
                if (_campanhaTroca == null)
                    return;

                // Real is the fallback, so a Moeda text that matches none of the cases, null
                // included, formats as Real.
                Moeda moedaSelecionada = DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Real);
                switch (campanhaTroca.Moeda)
                {
                    case "REAL":
                        moedaSelecionada = DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Real);
                        break;

                    case "GUARANI":
                        moedaSelecionada = DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Guarani);
                        break;

                    case "DOLAR":
                        moedaSelecionada = DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Dolar);
                        break;

                    case "PESO_ARGENTINO":
                        moedaSelecionada = DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.PesoArgentino);
                        break;
                }

                configMonetariaComPrefixo.CurrencySymbol = moedaSelecionada.Prefixo;
                configMonetariaComPrefixo.CurrencyDecimalSeparator = moedaSelecionada.SeparadorDecimal;
                configMonetariaComPrefixo.CurrencyGroupSeparator = moedaSelecionada.SeparadorMilhar;
                // CasasDecimais also controls how many digits each item value is rounded to before
                // summing in PreencheListItemSimulacaoTroca.
                configMonetariaComPrefixo.CurrencyDecimalDigits = _campanhaTroca.CasasDecimais;
                configMonetariaComPrefixo.PerMilleSymbol = moedaSelecionada.ToString();

                // An empty symbol makes "{0:C}" print only the grouped and rounded number, for
                // example "1.234,50" rather than "R$ 1.234,50" when the separators are comma and
                // dot.
                configMonetariaSemPrefixo.CurrencySymbol = "";
                configMonetariaSemPrefixo.CurrencyDecimalSeparator = moedaSelecionada.SeparadorDecimal;
                configMonetariaSemPrefixo.CurrencyGroupSeparator = moedaSelecionada.SeparadorMilhar;
                configMonetariaSemPrefixo.CurrencyDecimalDigits = _campanhaTroca.CasasDecimais;
                configMonetariaSemPrefixo.PerMilleSymbol = moedaSelecionada.ToString();
            }
        }

        #endregion

        /// <summary>
        /// Both repositories are shared singleton instances, held here only for the lookups this
        /// screen makes.
        /// </summary>
        private SimulacaoTrocaRepository simulacaoTrocaDAO { get; set; } = SimulacaoTrocaRepository.Instance;
        private ItemSimulacaoTrocaRepository itemSimulacaoTrocaDAO { get; set; } = ItemSimulacaoTrocaRepository.Instance;

        // Construtor
        public ConsultaItemSimulacaoTrocaActivity() : base(
            Resource.String.itenssimulacaotroca,                                                //Titulo
            "",
            true,                                                                               //PrecisaBarraDestaque
            false)                                                                              //PrecisaBotoes,
        { }


        // Activity create
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // When FechandoActivity reports true, setup stops before the layout is set, so no view
            // lookups run.
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.activity_consulta_itemsimulacaotroca);

            // The handler is subscribed once here; OnCreate does not run again because of the
            // configuration-change flags.
            ovLV_ItemSimulacaoTroca.ItemClick += ovLV_ItemSimulacaoTroca_ItemClick;

            IDSimulacaoTroca = Convert.ToInt64(Intent.GetStringExtra("IDSimulacaoTroca"));
            // The code below reads simulacaoTroca without a null check, so the ID must match a
            // stored simulation.
            simulacaoTroca = simulacaoTrocaDAO.GetPorID(IDSimulacaoTroca);
            IDSilo = !String.IsNullOrEmpty(Intent.GetStringExtra("IDSilo")) ? Convert.ToInt64(Intent.GetStringExtra("IDSilo")) : (long?)null;

            // The campaign must be assigned before the labels are formatted, because the symbol
            // read on the value label comes from the formatter this assignment configures.
            campanhaTroca = CampanhaTrocaRepository.Instance.GetPorID(simulacaoTroca.IDCampanhaTroca);

            if (!String.IsNullOrEmpty(Intent.GetStringExtra("Area")))
                Area = Convert.ToDecimal(Intent.GetStringExtra("Area"));

            // The three labels hold format templates with a {0} placeholder, filled once with the
            // currency symbol and the simulation's base and commercial abbreviations.
            ovLB_Valor.Text = String.Format(ovLB_Valor.Text, configMonetariaComPrefixo.CurrencySymbol.Trim());
            ovLB_TotalBase.Text = String.Format(ovLB_TotalBase.Text, simulacaoTroca.Sigla_Base);
            ovLB_TotalComercial.Text = String.Format(ovLB_TotalComercial.Text, simulacaoTroca.Sigla_Comercial);

            // A flag value of exactly 1 hides the value label and box with Invisible, which keeps
            // their space in the layout; any other value, or no campaign, shows them.
            if (campanhaTroca != null && campanhaTroca.OcultarValoresSimulacaoTroca == 1)
            {
                ovLB_Valor.Visibility = ViewStates.Invisible;
                ovTXT_Valor.Visibility = ViewStates.Invisible;
            }
            else
            {
                ovLB_Valor.Visibility = ViewStates.Visible;
                ovTXT_Valor.Visibility = ViewStates.Visible;
            }

            PreencheListItemSimulacaoTroca();
        }

        /// <summary>
        /// Rebuilds the list and all totals from storage; it runs from OnCreate, after any activity
        /// result and on back press, so every visible number reflects the latest stored items.
        /// </summary>
        private void PreencheListItemSimulacaoTroca()
        {
            List<ItemSimulacaoTroca> ListItens = itemSimulacaoTrocaDAO.GetItemSimulacaoTrocaPorIDSimulacaoTroca(IDSimulacaoTroca);
            // Items are shown in product description order.
            ListItens = ListItens.OrderBy(p => p.Produto_Descricao).ToList();
            ovLV_ItemSimulacaoTroca.Adapter = new ItemSimulacaoTrocaAdapter(this, ListItens);
            // The empty-state layout appears only when the adapter has no rows.
            ovLL_empty.Visibility = ovLV_ItemSimulacaoTroca.Adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible;

            // Each item contributes ValorTotalPostergacao when it has one, otherwise Valor,
            // rounded half-to-even before summing; with 2 digits, 1.005 becomes 1.00 and 2.115
            // becomes 2.12, giving 3.12.
            Decimal TotalItensSimulacaoTroca = ListItens.Sum(ist => Math.Round(ist.ValorTotalPostergacao ?? ist.Valor, configMonetariaSemPrefixo.CurrencyDecimalDigits));
            ovTXT_Valor.Text = string.Format(configMonetariaSemPrefixo, "{0:C}", TotalItensSimulacaoTroca);

            // Re-reading the simulation means the product counts compared next come from storage
            // rather than from what OnCreate loaded.
            simulacaoTroca = simulacaoTrocaDAO.GetPorID(IDSimulacaoTroca);

            // A minimum of 0 disables the check; with a minimum of 3 and only 2 products, all
            // three totals, including the value set just above, are blanked.
            if (simulacaoTroca.QuantidadeMinimaProdutos != 0 && simulacaoTroca.QuantidadeMinimaProdutos > simulacaoTroca.QuantidadeProdutos)
            {
                ovTXT_TotalBase.Text = string.Empty;
                ovTXT_TotalComercial.Text = string.Empty;
                ovTXT_Valor.Text = string.Empty;
            }
            else
            {
                // Base totals treat a null as 0 and are rounded to 2 digits per item before
                // summing.
                Decimal TotalBaseItensSimulacaoTroca = ListItens.Sum(ist => Math.Round(ist.TotalBase ?? 0, 2));

                // Either flag rounds the base total up to a whole unit, for example 12.34 to 13;
                // applying Ceiling twice when both flags are set gives the same result.
                if (campanhaTroca != null && campanhaTroca.ArredondarUnidadeMedidaBase)
                    TotalBaseItensSimulacaoTroca = Math.Ceiling(TotalBaseItensSimulacaoTroca);

                if (campanhaTroca != null && campanhaTroca.ArredondarUnidadeMedidaBaseETotal)
                    TotalBaseItensSimulacaoTroca = Math.Ceiling(TotalBaseItensSimulacaoTroca);

                // Without a loaded campaign, the commercial total uses the currency decimals of
                // the value total.
                Decimal TotalComercialItensSimulacaoTroca = ListItens.Sum(ist => Math.Round(ist.TotalComercial ?? 0, campanhaTroca?.CasasDecimais_ValorComercial ?? configMonetariaSemPrefixo.CurrencyDecimalDigits));

                // ArredondarTotal or the combined flag rounds the commercial sum up to a whole
                // number, for example 45.01 to 46.
                if (campanhaTroca != null && campanhaTroca.ArredondarTotal)
                    TotalComercialItensSimulacaoTroca = Math.Ceiling(TotalComercialItensSimulacaoTroca);

                if (campanhaTroca != null && campanhaTroca.ArredondarUnidadeMedidaBaseETotal)
                    TotalComercialItensSimulacaoTroca = Math.Ceiling(TotalComercialItensSimulacaoTroca);

                ovLL_TotalBase.Visibility = ViewStates.Visible;
                // The base total is always shown with 2 decimals; the commercial total below uses
                // the same digit count used for its per-item rounding.
                ovTXT_TotalBase.Text = TotalBaseItensSimulacaoTroca.ToNumero(2);

                ovLL_TotalComercial.Visibility = ViewStates.Visible;
                ovTXT_TotalComercial.Text = TotalComercialItensSimulacaoTroca.ToNumero(campanhaTroca?.CasasDecimais_ValorComercial ?? configMonetariaSemPrefixo.CurrencyDecimalDigits);
            }

            // A campaign whose TipoCampanhaInsumo is 0 hides every total, including the value;
            // with no campaign the comparison is false and nothing is hidden here.
            if (campanhaTroca?.TipoCampanhaInsumo == 0)
            {
                ovLL_TotalBase.Visibility = ViewStates.Gone;
                ovTXT_TotalBase.Visibility = ViewStates.Gone;
                ovLL_TotalComercial.Visibility = ViewStates.Gone;
                ovTXT_TotalComercial.Visibility = ViewStates.Gone;

                ovLB_Valor.Visibility = ViewStates.Gone;
                ovTXT_Valor.Visibility = ViewStates.Gone;
            }
        }

        private void ovLV_ItemSimulacaoTroca_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The clicked adapter item supplies the item ID passed to the detail screen, together
            // with the simulation and silo IDs, all as strings; Area is not forwarded on this
            // path.
            itemSimulacaoTroca = ObjectTypeHelper.Cast<ItemSimulacaoTroca>(e.Parent.GetItemAtPosition(e.Position));
            Intent intent = new Intent(this, typeof(ItemSimulacaoTrocaActivity));
            intent.PutExtra("IDItemSimulacaoTroca", itemSimulacaoTroca.IDItemSimulacaoTroca.ToString());
            intent.PutExtra("IDSimulacaoTroca", IDSimulacaoTroca.ToString());
            intent.PutExtra("IDSilo", IDSilo.ToString());

            DroidUtils.AbreActivity(intent);
        }

        /// <summary>
        /// Monta o Menu do Topo da Activity
        /// </summary>
        /// <param name="menu"></param>
        /// <returns></returns>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Returning false while the activity is closing keeps the menu from being shown.
            if (FechandoActivity()) return false;

            MenuInflater.Inflate(Resource.Menu.simulacaotrocamenutopo, menu);

            // Whether the edit entry appears depends on the static PermiteEditarSimulacaoTroca
            // flag on SimulacaoTrocaActivity, read each time the menu is built.
            menu.FindItem(Resource.Id.itemMenuTopoEditarSimulacaoTroca).SetVisible(SimulacaoTrocaActivity.PermiteEditarSimulacaoTroca);

            menu.FindItem(Resource.Id.itemMenuTopoRelatorio).SetVisible(true);

            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// Evento de Click nos Botao do Menu de Opcoes
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.itemMenuTopoRelatorio:
                    // The report uses the simulation last loaded by
                    // PreencheListItemSimulacaoTroca.
                    MontaRelatorio(simulacaoTroca);
                    break;

                case Resource.Id.itemMenuTopoEditarSimulacaoTroca:
                    // Without an item ID the edit screen gets only the simulation, silo and
                    // optional area; it is opened for a result so that OnActivityResult refreshes
                    // the list when it returns.
                    Intent intent = new Intent(this, typeof(ItemSimulacaoTrocaActivity));
                    intent.PutExtra("IDSimulacaoTroca", IDSimulacaoTroca.ToString());
                    intent.PutExtra("IDSilo", IDSilo.ToString());

                    if (Area != null)
                        intent.PutExtra("Area", Area.ToString());

                    StartActivityForResult(intent, 0);
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // The refresh ignores request and result codes, so any returning activity triggers a
            // full reload.
            PreencheListItemSimulacaoTroca();

            base.OnActivityResult(requestCode, resultCode, data);
        }

        public override void OnBackPressed()
        {
            // The list and totals are rebuilt before the base handler processes the back press.
            PreencheListItemSimulacaoTroca();

            base.OnBackPressed();
        }

        /// <summary>
        /// Writes a PDF with a header block, a column layout chosen by the campaign's hide-values
        /// flag and TipoCampanhaInsumo, one block per report row and an optional bold totals row,
        /// then asks Android to open it.
        /// </summary>
        private void MontaRelatorio(SimulacaoTroca simulacaoTroca)
        {
            bool RelatorioExibeTotais = false;

            if (simulacaoTroca == null)
            {
                DCUtils.MostraMensagem(string.Empty, "Não foi possível recuperar os dados dos Itens. Por gentileza, entre em contato com o Administrador do Sistema.", DCMessagePosition.Bottom);
                return;
            }

            // Report rows come from a separate repository query, not from the list adapter, so
            // their values are formatted here with "n" patterns in the current culture rather than
            // with the campaign currency formatter.
            List<RelatorioItensSimulacaoTroca> RelatorioItems = simulacaoTrocaDAO.GetItensSimulacaoTroca_Relatorio(IDSimulacaoTroca);

            if (RelatorioItems == null || RelatorioItems.Count == 0)
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.msgdcnenhumitemsimulacaotroca), DCMessagePosition.Bottom);
                return;
            }

            // The header block starts at Y 115 with rows 10 units apart; the separator line is
            // drawn at 160, which is also where the column header row starts.
            Int32 Y = 115;

            // The file name embeds the simulation's Local_Descricao; the four numbers are margins
            // passed to reportPDF.
            reportPDF PDF = new reportPDF(string.Format("ITENSSIMULACAOTROCA_{0}.pdf", simulacaoTroca.Local_Descricao), 25f, 25f, 30f, 30f);

            PDF.IniciaPDF(GetString(Resource.String.dcreportsimulacaotroca), "");

            AdicionaColunaReport(ref PDF, PreparaParametro(MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.produtor)).ToUpper()), 0, Y);
            AdicionaColunaReport(ref PDF, PreparaParametro(GetString(Resource.String.simulacao).ToUpper()), 0, Y + 10);
            AdicionaColunaReport(ref PDF, PreparaParametro(GetString(Resource.String.local).ToUpper()), 0, Y + 20);
            AdicionaColunaReport(ref PDF, PreparaParametro(GetString(Resource.String.campanha).ToUpper()), 0, Y + 30);

            // Header values are taken from the first report row; the empty-list return above
            // guarantees one exists.
            AdicionaLabelDadosReport(ref PDF, RelatorioItems.FirstOrDefault().Nome, 60, Y, 0);
            AdicionaLabelDadosReport(ref PDF, RelatorioItems.FirstOrDefault().Local, 60, Y + 10, 0);
            AdicionaLabelDadosReport(ref PDF, RelatorioItems.FirstOrDefault().Area.ToString(), 60, Y + 20, 0);
            AdicionaLabelDadosReport(ref PDF, RelatorioItems.FirstOrDefault().Campanha, 60, Y + 30, 0);

            PDF.AdicionaLinhaHorizontalY(Y + 45);

            Y = 160;
            AdicionaColunaReport(ref PDF, GetString(Resource.String.produto).ToUpper(), 0, Y);

            // Three layouts exist: values shown with TipoCampanhaInsumo above 0 gives all columns;
            // values shown with type 0 gives quantity only; values hidden with type above 0 gives
            // the dose, area, applications and quantity columns shifted right plus both totals.
            // Any other combination, or no campaign, prints only the product column.
            if (campanhaTroca != null && campanhaTroca.OcultarValoresSimulacaoTroca == 0 && campanhaTroca.TipoCampanhaInsumo > 0)
            {
                AdicionaColunaReport(ref PDF, GetString(Resource.String.dcreportsimulacaotroca_dose).ToUpper(), 150, Y, 1);
                AdicionaColunaReport(ref PDF, GetString(Resource.String.dcreportsimulacaotroca_area).ToUpper(), 200, Y, 1);
                AdicionaColunaReport(ref PDF, GetString(Resource.String.dcreportsimulacaotroca_aplicacoes).ToUpper(), 250, Y, 1);
                AdicionaColunaReport(ref PDF, GetString(Resource.String.dcreportsimulacaotroca_quantidade).ToUpper(), 310, Y, 1);

                AdicionaColunaReport(ref PDF, string.Format(Application.Context.Resources.GetString(Resource.String.dcpainelvalorunitario), configMonetariaComPrefixo.CurrencySymbol.Trim()).ToUpper(), 390, Y, 2);
                AdicionaColunaReport(ref PDF, string.Format(Application.Context.Resources.GetString(Resource.String.dcpaineltotalbase), simulacaoTroca.Sigla_Base).ToUpper(), 460, Y, 2);
                AdicionaColunaReport(ref PDF, string.Format(Application.Context.Resources.GetString(Resource.String.dcpaineltotalcomercial), simulacaoTroca.Sigla_Comercial).ToUpper(), 550, Y, 2);

                // Totals are enabled only in the two layouts that print the base and commercial
                // columns, so campanhaTroca is not null whenever the totals block runs.
                RelatorioExibeTotais = true;
            }
            else if (campanhaTroca != null && campanhaTroca.OcultarValoresSimulacaoTroca == 0 && campanhaTroca.TipoCampanhaInsumo == 0)
            {
                AdicionaColunaReport(ref PDF, GetString(Resource.String.dcreportsimulacaotroca_quantidade).ToUpper(), 360, Y, 1);
            }
            else if (campanhaTroca != null && campanhaTroca.OcultarValoresSimulacaoTroca > 0 && campanhaTroca.TipoCampanhaInsumo > 0)
            {
                AdicionaColunaReport(ref PDF, GetString(Resource.String.dcreportsimulacaotroca_dose).ToUpper(), 200, Y, 1);
                AdicionaColunaReport(ref PDF, GetString(Resource.String.dcreportsimulacaotroca_area).ToUpper(), 250, Y, 1);
                AdicionaColunaReport(ref PDF, GetString(Resource.String.dcreportsimulacaotroca_aplicacoes).ToUpper(), 300, Y, 1);
                AdicionaColunaReport(ref PDF, GetString(Resource.String.dcreportsimulacaotroca_quantidade).ToUpper(), 360, Y, 1);

                AdicionaColunaReport(ref PDF, string.Format(Application.Context.Resources.GetString(Resource.String.dcpaineltotalbase), simulacaoTroca.Sigla_Base).ToUpper(), 460, Y, 2);
                AdicionaColunaReport(ref PDF, string.Format(Application.Context.Resources.GetString(Resource.String.dcpaineltotalcomercial), simulacaoTroca.Sigla_Comercial).ToUpper(), 550, Y, 2);

                RelatorioExibeTotais = true;
            }

            foreach (RelatorioItensSimulacaoTroca RelatorioItem in RelatorioItems)
            {
                // When a new page is needed, Y resumes at the PDF's current position instead of
                // the running value.
                if (PDF.VerificaNovaPagina(Y + 30, false))
                    Y = Convert.ToInt32(PDF.PosicaoY);

                // Each row takes 30 units: the product name at Y+15 and its figures on the next
                // line at Y+30.
                Y += 15;
                AdicionaLabelDadosReport(ref PDF, RelatorioItem.Produto, 0, Y, 0);
                Y += 15;

                if (campanhaTroca != null && campanhaTroca.OcultarValoresSimulacaoTroca == 0 && campanhaTroca.TipoCampanhaInsumo > 0)
                {
                    AdicionaLabelDadosReport(ref PDF, RelatorioItem.Dose.ToString("n3"), 150, Y, 1);
                    AdicionaLabelDadosReport(ref PDF, RelatorioItem.Area.ToString("n3"), 200, Y, 1);
                    AdicionaLabelDadosReport(ref PDF, RelatorioItem.NumeroAplicacao.ToString("n2"), 250, Y, 1);
                    AdicionaLabelDadosReport(ref PDF, RelatorioItem.Quantidade.ToString("n3"), 310, Y, 1);

                    // Unit value and commercial total use the campaign's own decimal counts, while
                    // base total always uses 2, matching the screen.
                    AdicionaLabelDadosReport(ref PDF, RelatorioItem.Valor.ToString("n" + campanhaTroca.CasasDecimais), 390, Y, 2);
                    AdicionaLabelDadosReport(ref PDF, RelatorioItem.TotalBase.ToString("n2"), 460, Y, 2);
                    AdicionaLabelDadosReport(ref PDF, RelatorioItem.TotalComercial.ToString("n" + campanhaTroca.CasasDecimais_ValorComercial), 550, Y, 2);
                }
                else if (campanhaTroca != null && campanhaTroca.OcultarValoresSimulacaoTroca == 0 && campanhaTroca.TipoCampanhaInsumo == 0)
                {
                    AdicionaLabelDadosReport(ref PDF, RelatorioItem.Quantidade.ToString("n3"), 360, Y, 1);
                }
                else if (campanhaTroca != null && campanhaTroca.OcultarValoresSimulacaoTroca > 0 && campanhaTroca.TipoCampanhaInsumo > 0)
                {
                    AdicionaLabelDadosReport(ref PDF, RelatorioItem.Dose.ToString("n3"), 200, Y, 1);
                    AdicionaLabelDadosReport(ref PDF, RelatorioItem.Area.ToString("n3"), 250, Y, 1);
                    AdicionaLabelDadosReport(ref PDF, RelatorioItem.NumeroAplicacao.ToString("n2"), 300, Y, 1);
                    AdicionaLabelDadosReport(ref PDF, RelatorioItem.Quantidade.ToString("n3"), 360, Y, 1);
                }
            }

            if (RelatorioExibeTotais)
            {
                // Totals print only when the campaign has no minimum or the row count reaches it;
                // with a minimum of 3 and 2 rows, no totals row appears. This minimum is the
                // campaign's QtdeMinimaProdutos, while the screen checks the simulation's
                // QuantidadeMinimaProdutos.
                if (campanhaTroca.ArredondarUnidadeMedidaBaseETotal && (campanhaTroca.QtdeMinimaProdutos == null || RelatorioItems.Count >= campanhaTroca.QtdeMinimaProdutos))
                {
                    // A hide flag of exactly 1 leaves out the value total; the base and commercial
                    // totals still print.
                    if (campanhaTroca.OcultarValoresSimulacaoTroca == 1)
                    {
                        // Here the column is summed first and the sum rounded up, unlike the
                        // screen, which rounds each item before summing.
                        AdicionaLabelDadosReport(ref PDF, Math.Ceiling(RelatorioItems.Sum(x => x.TotalBase)).ToString("n2"), 460, Y + 15, 2, true);
                        AdicionaLabelDadosReport(ref PDF, Math.Ceiling(RelatorioItems.Sum(x => x.TotalComercial)).ToString("n" + campanhaTroca.CasasDecimais_ValorComercial), 550, Y + 15, 2, true);
                    }
                    else
                    {
                        AdicionaLabelDadosReport(ref PDF, Math.Ceiling(RelatorioItems.Sum(x => x.Valor)).ToString("n" + campanhaTroca.CasasDecimais), 390, Y + 15, 2, true);
                        AdicionaLabelDadosReport(ref PDF, Math.Ceiling(RelatorioItems.Sum(x => x.TotalBase)).ToString("n2"), 460, Y + 15, 2, true);
                        AdicionaLabelDadosReport(ref PDF, Math.Ceiling(RelatorioItems.Sum(x => x.TotalComercial)).ToString("n" + campanhaTroca.CasasDecimais_ValorComercial), 550, Y + 15, 2, true);
                    }
                }
                else if (campanhaTroca.QtdeMinimaProdutos == null || RelatorioItems.Count >= campanhaTroca.QtdeMinimaProdutos)
                {
                    if (campanhaTroca.OcultarValoresSimulacaoTroca == 1)
                    {
                        // Without the combined rounding flag, sums are printed as is, formatted to
                        // the column's decimal count.
                        AdicionaLabelDadosReport(ref PDF, RelatorioItems.Sum(x => x.TotalBase).ToString("n2"), 460, Y + 15, 2, true);
                        AdicionaLabelDadosReport(ref PDF, RelatorioItems.Sum(x => x.TotalComercial).ToString("n" + campanhaTroca.CasasDecimais_ValorComercial), 550, Y + 15, 2, true);
                    }
                    else
                    {
                        AdicionaLabelDadosReport(ref PDF, RelatorioItems.Sum(x => x.Valor).ToString("n" + campanhaTroca.CasasDecimais), 390, Y + 15, 2, true);
                        AdicionaLabelDadosReport(ref PDF, RelatorioItems.Sum(x => x.TotalBase).ToString("n2"), 460, Y + 15, 2, true);
                        AdicionaLabelDadosReport(ref PDF, RelatorioItems.Sum(x => x.TotalComercial).ToString("n" + campanhaTroca.CasasDecimais_ValorComercial), 550, Y + 15, 2, true);
                    }
                }
            }

            // The document is finished before the viewer intent is built from its file path.
            PDF.TerminaPDF();
            try
            {
                StartActivity(GetIntentPDF(PDF.filePath));
            }
            catch (Exception)
            {
                // Any failure to start a viewer, such as no installed app handling PDFs, shows a
                // message instead of crashing.
                DCUtils.MostraMensagem(string.Empty, "No Application Available to View PDF", DCMessagePosition.Bottom);
            }
        }

        /// <summary>
        /// Pads a label to 12 characters with dots and appends a colon, so header values line up;
        /// "LOCAL" becomes "LOCAL.......:" with 7 dots. Labels longer than 12 are cut to 12 before
        /// the colon, so the result is always 13 characters.
        /// </summary>
        private string PreparaParametro(string Parametro)
        {
            string ParametroAjustado = string.Empty;

            if (Parametro.Length > 12)
            {
                ParametroAjustado = Parametro.Substring(0, 12) + ":";
            }
            else
            {
                ParametroAjustado = Parametro;
                for (int i = 0; i < (12 - Parametro.Length); i++)
                {
                    ParametroAjustado += ".";
                }
                ParametroAjustado += ":";
            }

            return ParametroAjustado;
        }

        /// <summary>
        /// Column titles are printed bold at size 7; the Y and alignment defaults apply when a
        /// caller omits them.
        /// </summary>
        private void AdicionaColunaReport(ref reportPDF PDF, string Titulo, int X, int Y = 120, int Alinhamento = 0)
        {
            PDF.AdicionaTextoXY(Titulo, X, Y, true, Alinhamento, 7);
        }

        /// <summary>
        /// Data values are printed at size 7 like the titles, but bold only when the caller asks
        /// for it, as the totals row does.
        /// </summary>
        private void AdicionaLabelDadosReport(ref reportPDF PDF, string Titulo, int X, int Y, int Alinhamento, bool bold = false)
        {
            PDF.AdicionaTextoXY(Titulo, X, Y, bold, Alinhamento, 7);
        }
    }
}
