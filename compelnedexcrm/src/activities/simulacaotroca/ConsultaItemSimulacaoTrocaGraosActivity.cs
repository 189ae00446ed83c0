/*
 * Shows the items of one grain swap simulation, whose id arrives as an intent extra, in a list
 * sorted by product description, with their summed value formatted in the campaign's currency.
 * OnCreate loads the simulation and then its campaign, and assigning the campaign sets moeda and
 * both number formats. After that it reads the optional silo and area and fills the list. Tapping
 * an item opens the item screen for that item; the edit action opens the same screen without an
 * item id and waits for a result. The list is reloaded when that result returns and when back is
 * pressed.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.simulacaotroca;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.campanhatroca;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.arquitetura.repository.simulacaotroca;
using com.pelnedex.crm.domain.campanhatroca;
using com.pelnedex.crm.domain.simulacaotroca;
using com.pelnedex.crm.domain.tabelapreco;
using com.pelnedex.crm.utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.activities.simulacaotroca
{
    [Activity(Label = "ConsultaItemSimulacaoTrocaActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ConsultaItemSimulacaoTrocaGraosActivity : CRMActivity
    {
        private long IDSimulacaoTroca { get; set; }
        private SimulacaoTroca simulacaoTroca { get; set; }
        /// <summary>
        /// Set only when the "Area" extra is non-empty, and forwarded to the edit screen only in
        /// that case.
        /// </summary>
        private decimal? Area { get; set; }

        /// <summary>
        /// Null when the "IDSilo" extra is missing or empty; a null value later goes out as an
        /// empty string, because a nullable without a value prints as "".
        /// </summary>
        private long? IDSilo { get; set; }

        /// <summary>
        /// The item last tapped in the list.
        /// </summary>
        private ItemSimulacaoTroca itemSimulacaoTroca { get; set; }

        private CampanhaTroca _campanhaTroca;
        /// <summary>
        /// Assigning a campaign derives the currency and both number formats from it, so it must
        /// happen before any value is labelled or formatted.
        /// </summary>
        private CampanhaTroca campanhaTroca
        {
            get { return _campanhaTroca; }
            set
            {
                _campanhaTroca = value;

                // A null campaign leaves the previous currency and formats in place.
                if (_campanhaTroca == null) return;

                // The currency is first resolved through the monetary configuration; the switch
                // below replaces it for the four names it knows, and any other name keeps this
                // result.
                moeda = DCConfiguracoesMonetarias.GetMoeda(Convert.ToInt64(MobileContext.Instance.TratarConfiguracaoMonetaria(_campanhaTroca.Moeda)));

                switch (campanhaTroca.Moeda)
                {
                    case "REAL":
                        moeda = DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.REAL);
                        break;
                    case "GUARANI":
                        moeda = DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.GUARANI);
                        break;
                    case "DOLAR":
                        moeda = DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.DOLAR);
                        break;
                    case "PESO_ARGENTINO":
                        moeda = DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.PESO_ARGENTINO);
                        break;
                }

                // The prefixed format takes the campaign's number of decimal places rather than
                // the currency's, and the currency's string goes into PerMilleSymbol.
                configMonetariaComPrefixo.CurrencySymbol = moeda.Prefixo;
                configMonetariaComPrefixo.CurrencyDecimalSeparator = moeda.SeparadorDecimal;
                configMonetariaComPrefixo.CurrencyGroupSeparator = moeda.SeparadorMilhar;
                configMonetariaComPrefixo.CurrencyDecimalDigits = _campanhaTroca.CasasDecimais;
                configMonetariaComPrefixo.PerMilleSymbol = moeda.ToString();

                // Same settings with an empty symbol, used for the total box, since its label
                // already shows the prefix.
                configMonetariaSemPrefixo.CurrencySymbol = "";
                configMonetariaSemPrefixo.CurrencyDecimalSeparator = moeda.SeparadorDecimal;
                configMonetariaSemPrefixo.CurrencyGroupSeparator = moeda.SeparadorMilhar;
                configMonetariaSemPrefixo.CurrencyDecimalDigits = _campanhaTroca.CasasDecimais;
                configMonetariaSemPrefixo.PerMilleSymbol = moeda.ToString();
            }
        }

        /// <summary>
        /// Each view is looked up on every access, so these properties work only after
        /// SetContentView.
        /// </summary>
        private TextView ovLB_Valor { get { return FindViewById<TextView>(Resource.Id.LBL_VALOR); } }
        private EditText ovTXT_Valor { get { return FindViewById<EditText>(Resource.Id.TXT_VALOR); } }

        private Moeda moeda;

        private ListView ovLV_ItemSimulacaoTroca { get { return FindViewById<ListView>(Resource.Id.LV_ITEMSIMULACAOTROCA); } }
        private LinearLayout ovLL_empty { get { return FindViewById<LinearLayout>(Resource.Id.ll_empty); } }

        private LinearLayout ovLL_TotalBase { get { return FindViewById<LinearLayout>(Resource.Id.LL_TOTALBASE); } }
        private LinearLayout ovLL_TotalComercial { get { return FindViewById<LinearLayout>(Resource.Id.LL_TOTALCOMERCIAL); } }

        /// <summary>
        /// Defaults only; the campanhaTroca setter overwrites the fields that matter.
        /// </summary>
        private global::System.Globalization.NumberFormatInfo configMonetariaComPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(true);
        private global::System.Globalization.NumberFormatInfo configMonetariaSemPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(false);

        private SimulacaoTrocaRepository simulacaoTrocaDAO { get; set; } = SimulacaoTrocaRepository.Instance;
        private ItemSimulacaoTrocaRepository itemSimulacaoTrocaDAO { get; set; } = ItemSimulacaoTrocaRepository.Instance;
        public ConsultaItemSimulacaoTrocaGraosActivity() : base(Resource.Layout.nav_header_geral_autenticado, "", true, false)
        { }

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Stops setup when FechandoActivity reports the screen is closing.
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.ConsultaItemSimulacaoTrocaGraosView);

            //Evento de Click em ListView
            ovLV_ItemSimulacaoTroca.ItemClick += new EventHandler<AdapterView.ItemClickEventArgs>(ovLV_ItemSimulacaoTroca_ItemClick);

            // A null extra converts to 0; non-numeric text throws.
            IDSimulacaoTroca = Convert.ToInt64(Intent.GetStringExtra("IDSimulacaoTroca"));

            simulacaoTroca = simulacaoTrocaDAO.GetPorID(IDSimulacaoTroca);

            IDSilo = (String.IsNullOrEmpty(Intent.GetStringExtra("IDSilo"))) ? null : (long?)(Convert.ToInt64(Intent.GetStringExtra("IDSilo")));
            // The campaign id comes from the loaded simulation, and this assignment sets moeda,
            // which the label below needs.
            campanhaTroca = CampanhaTrocaRepository.Instance.GetPorID(simulacaoTroca.IDCampanhaTroca);

            if (!String.IsNullOrEmpty(Intent.GetStringExtra("Area")))
            {
                Area = Convert.ToDecimal(Intent.GetStringExtra("Area"));
            }

            // The label reads the total caption followed by the currency prefix in parentheses.
            ovLB_Valor.Text = GetString(Resource.String.lbValorTotalSimulado) + " (" + moeda.Prefixo + ")";

            // Base and commercial totals are not shown on this screen.
            ovLL_TotalBase.Visibility = ViewStates.Gone;
            ovLL_TotalComercial.Visibility = ViewStates.Gone;

            PreencheListItemSimulacaoTroca();
        }

        private void PreencheListItemSimulacaoTroca()
        {
            List<ItemSimulacaoTroca> listItensSimulacaoTroca = itemSimulacaoTrocaDAO.GetItemSimulacaoTrocaPorIDSimulacaoTroca(IDSimulacaoTroca);

            // Ascending by product description, and this sorted list is the one shown and summed.
            List<ItemSimulacaoTroca> listTempItensSimulacaoTroca = listItensSimulacaoTroca.OrderBy(p => p.Produto_Descricao).ToList();
            listItensSimulacaoTroca = listTempItensSimulacaoTroca;

            ovLV_ItemSimulacaoTroca.Adapter = new ItemSimulacaoTrocaGraosAdapter(this, listItensSimulacaoTroca, moeda);

            // The empty placeholder appears only when the adapter has no rows.
            ovLL_empty.Visibility = (ovLV_ItemSimulacaoTroca.Adapter.Count > 0) ? ViewStates.Gone : ViewStates.Visible;

            // Each value is rounded to the campaign's decimal places before summing, so the total
            // matches the rounded item values. With 2 places, 10.005 and 20.004 round to 10.00 and
            // 20.00 (half-to-even) and give 30.00. Rounding the raw sum of 30.009 would give 30.01
            // instead.
            decimal valor = listItensSimulacaoTroca.Sum(ist => Math.Round(ist.Valor, configMonetariaSemPrefixo.CurrencyDecimalDigits));

            //Seta valor
            ovTXT_Valor.Text = string.Format(configMonetariaSemPrefixo, "{0:C}", (valor));

            //recupera simulacao troca atualizada
            simulacaoTroca = simulacaoTrocaDAO.GetPorID(IDSimulacaoTroca);
        }

        private void ovLV_ItemSimulacaoTroca_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Turns the row object at the tapped position back into the item to open.
            itemSimulacaoTroca = e.Parent.GetItemAtPosition(e.Position).Cast<ItemSimulacaoTroca>();

            // Passes the item id so the item screen works on that item; the silo goes along as an
            // empty string when absent.
            Intent intent = new Intent(this, typeof(ItemSimulacaoTrocaGraosActivity));
            intent.PutExtra("IDItemSimulacaoTroca", itemSimulacaoTroca.IDItemSimulacaoTroca.ToString());
            intent.PutExtra("IDSimulacaoTroca", IDSimulacaoTroca.ToString());
            intent.PutExtra("IDSilo", IDSilo.ToString());
            DroidUtils.AbreActivity(intent, 0, null);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.menu_add_edit_delete, menu);
            // Edit is visible only while the static flag on SimulacaoTrocaActivity allows editing
            // the simulation.
            menu.FindItem(Resource.Id.action_Edit).SetVisible(SimulacaoTrocaActivity.PermiteEditarSimulacaoTroca);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Only the edit action is handled here, and every item still falls through to the base
            // handler. Without an item id the item screen is opened for the simulation as a whole,
            // with the area added only if known.
            if (item.ItemId == Resource.Id.action_Edit)
            {
                Intent intent = new Intent(this, typeof(ItemSimulacaoTrocaGraosActivity));
                intent.PutExtra("IDSimulacaoTroca", IDSimulacaoTroca.ToString());
                intent.PutExtra("IDSilo", IDSilo.ToString());

                if (Area.HasValue)
                {
                    intent.PutExtra("Area", Area.ToString());
                }

                StartActivityForResult(intent, 0);
            }

            return base.OnOptionsItemSelected(item);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Reloads whatever the request or result code, so a cancelled edit also refreshes the
            // list and total.
            PreencheListItemSimulacaoTroca();
            base.OnActivityResult(requestCode, resultCode, data);
        }

        //Sobrecarga do método OnBackPressed
        public override void OnBackPressed()
        {
            // Refreshes the list and the cached simulation before the base back handling runs.
            PreencheListItemSimulacaoTroca();
            base.OnBackPressed();
        }

        /// <summary>
        /// Makes a 13-character label: a name of 12 characters or fewer is padded with dots to 12
        /// and then given a colon, and a longer one is cut to 12 plus a colon. For example, "Area"
        /// becomes "Area" + 8 dots + ":", and a 14-character name keeps its first 12 characters. A
        /// null argument throws.
        /// </summary>
        private string PreparaParametro(string Parametro)
        {
            string Retorno = string.Empty;

            if (Parametro.Length > 12)
            {
                Retorno = Parametro.Substring(0, 12) + ":";
            }
            else
            {
                Retorno = Parametro;

                for (int i = 0; i < 12 - Parametro.Length; i++)
                {
                    Retorno += ".";
                }

                Retorno += ":";
            }

            return Retorno;
        }

        /// <summary>
        /// A column heading is always bold at size 7; Y defaults to 120 and alignment to 0.
        /// </summary>
        private void AdicionaColunaReport(ref reportPDF PDF, string Titulo, int X, int Y = 120, int Alinhamento = 0)
        {
            PDF.AdicionaTextoXY(Titulo, X, Y, true, Alinhamento, 7);
        }

        /// <summary>
        /// Like a column heading at size 7, but needs an explicit position and is bold only on
        /// request.
        /// </summary>
        private void AdicionaLabelDadosReport(ref reportPDF PDF, string Titulo, int X, int Y, int Alinhamento, bool bold = false)
        {
            PDF.AdicionaTextoXY(Titulo, X, Y, bold, Alinhamento, 7);
        }
    }
}
