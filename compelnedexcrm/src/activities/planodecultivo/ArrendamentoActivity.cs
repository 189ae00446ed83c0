/*
 * Edits the lease terms of a cultivation plan: the tenant partner, the lease value in currency,
 * and the production percentage and quantity. It reads these from static fields on
 * PlanoCultivoActivity and writes them back there when saving, so that class holds the shared
 * state. OnCreate sets the layout, fills the fields, builds the form elements and puts the area
 * unit, productivity unit and currency symbol into the labels. Tapping the tenant field opens a
 * partner popup. The save menu item, shown only when retroactive editing is allowed, stores the
 * values and closes the screen.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.contracts.parceiro;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.utils;
using Java.Lang;
using CRM_Mobile.Domain;
using Java.Net;

namespace com.pelnedex.crm.activities.planodecultivo
{
    [Activity(Label = "ArrendamentoActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class ArrendamentoActivity : CRMActivity
    {
        /// <summary>
        /// This is null when no tenant is chosen or when the stored id matches no loaded partner.
        /// Salvar then saves -1 as the tenant id.
        /// </summary>
        private Parceiro _parceiroArrendatarioSelecionado;
        /// <summary>
        /// Loaded once in PreencheTela from findParceirosDoUsuario. The tenant popup and the id
        /// lookup both use this list.
        /// </summary>
        private List<Parceiro> listSelectorArrendatario;

        /// <summary>
        /// Each of these properties looks its view up again on every access, so they only work
        /// after SetContentView in OnCreate.
        /// </summary>
        private EditText ovTXT_Arrendatario => FindViewById<EditText>(Resource.Id.editTextArrendatario);
        private EditText ovTXT_Moeda => FindViewById<EditText>(Resource.Id.editTextMoeda);
        private EditText ovTXT_PercentualProducao => FindViewById<EditText>(Resource.Id.editTextPercentualProducao);
        private EditText ovTXT_QuantidadeProducao => FindViewById<EditText>(Resource.Id.editTextQuantidadeProducao);
        private TableLayout ovParent => FindViewById<TableLayout>(Resource.Id.elParent);


        readonly IParceiroRepository _repParceiro = ParceiroRepository.Instance;

        /// <summary>
        /// The same formatter shows the value with {0:C} in PreencheTela and parses it back in
        /// Salvar, so both directions use the same currency symbol and separators.
        /// </summary>
        private NumberFormatInfo configMonetaria = DCConfiguracoesMonetarias.GetNumberFormatter();
        /// <summary>
        /// Read once when the activity is built. It decides whether the save menu item is visible
        /// and is passed, negated, to PrepareValidation.
        /// </summary>
        private bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);
        public ArrendamentoActivity() : base(Resource.String.Arrendamento) { }
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.PlanoCultivoArrendamentoMenuLayout);
            ovTXT_Arrendatario.Click += ovTXT_Arrendatario_Click;

            var siglaUnidMedArea = Intent.GetStringExtra("siglaUnidMedArea");
            var siglaUnidMedProdutividade = Intent.GetStringExtra("siglaUnidMedProdutividade");
            // This uses the special formatting variant. The symbol is trimmed before it goes into
            // the labels.
            var simboloMonetario = DCConfiguracoesMonetarias.GetNumberFormatter(getFormateacaoEspecial: true).CurrencySymbol;

            // Must come after SetContentView, because the field properties resolve views from the
            // loaded layout.
            PreencheTela();

            FormElements = el.ItensMenu(ovParent);
            fv.PrepareValidation(FormElements, !permiteEditarAtendimentoRetroativo);

            // Each label has its placeholder tokens replaced in turn. A label without a token is
            // left unchanged by that step.
            foreach (var f in FormElements)
            {
                f.Label.Text = f.Label.Text.ReplaceDC("MEDIDA_AREA", siglaUnidMedArea);
                f.Label.Text = f.Label.Text.ReplaceDC("MEDIDA_PRODUTIVIDADE", siglaUnidMedProdutividade);
                f.Label.Text = f.Label.Text.ReplaceDC("SIMBOLO_MONETARIO", simboloMonetario.Trim());
            }
        }

        void ovTXT_Arrendatario_Click(object sender, System.EventArgs e)
        {
            // Shows the loaded partners. Picking one stores it as the selected tenant and writes
            // its name into the tapped field.
            abreSeletorPopup<DBNull>(Resource.String.arrendatario,
                                        listSelectorArrendatario,
                                        (View)sender,
                                        (object s1, Android.Widget.AdapterView.ItemClickEventArgs e1) => { var b = e1.Parent.GetItemAtPosition(e1.Position);
                                                                                              _parceiroArrendatarioSelecionado = b.Cast<Parceiro>();
                                                                                              ((TextView)sender).Text = _parceiroArrendatarioSelecionado.nome; },
                                        () => DBNull.Value);  

        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.planoCultivoPlantioMenu, menu);
            // When retroactive editing is not allowed, the save action is hidden, so Salvar cannot
            // be reached from the menu.
            menu.FindItem(Resource.Id.action_plano_cultivo_salvar).SetVisible(permiteEditarAtendimentoRetroativo);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Finish only runs if Salvar returns true. As written, Salvar always returns true, so
            // every save tap closes the screen.
            if (item.ItemId == Resource.Id.action_plano_cultivo_salvar && Salvar())
                this.Finish();

            return base.OnOptionsItemSelected(item);
        }

        public void PreencheTela()
        {
            #region carrega combos
            //Carrega combo arrendatario
            if ((listSelectorArrendatario ?? new List<Parceiro>()).Count == 0) {
                this.listSelectorArrendatario = _repParceiro.findParceirosDoUsuario();
            }
            #endregion

            // The fields are filled only when a plan is loaded. Otherwise they keep their layout
            // defaults.
            if (PlanoCultivoActivity.planoPlantio != null)
            {
                // The tenant is found by id in the loaded list. An id of -1, or one that is not in
                // the list, gives null and an empty field.
                this._parceiroArrendatarioSelecionado = listSelectorArrendatario.Where(s => s.idParceiro == PlanoCultivoActivity.idParceiroArrendatario).FirstOrDefault();
                ovTXT_Arrendatario.Text = _parceiroArrendatarioSelecionado != null ? _parceiroArrendatarioSelecionado.nome : "";
                // A null value leaves the field empty. Otherwise it is shown with the configured
                // currency symbol and decimals, which is the form ParseCurrency reads back.
                ovTXT_Moeda.Text = PlanoCultivoActivity.valorArrendamento != null ? string.Format(configMonetaria, "{0:C}", PlanoCultivoActivity.valorArrendamento.Value) : "";
                ovTXT_PercentualProducao.Text = PlanoCultivoActivity.percentualProducao.ToString();
                ovTXT_QuantidadeProducao.Text = PlanoCultivoActivity.quantidadeProducao.ToString();
            }
        }

        public bool Salvar()
        {
            // An empty field saves 0, not null. When the screen is reopened it therefore shows a
            // formatted zero.
            PlanoCultivoActivity.valorArrendamento = (!string.IsNullOrEmpty(ovTXT_Moeda.Text) ? DCConfiguracoesMonetarias.ParseCurrency(ovTXT_Moeda.Text, configMonetaria) : 0);
            PlanoCultivoActivity.idParceiroArrendatario = _parceiroArrendatarioSelecionado != null ? _parceiroArrendatarioSelecionado.idParceiro : -1;
            // An empty text saves 0. Any other text goes through the ToDecimal extension.
            PlanoCultivoActivity.percentualProducao = ovTXT_PercentualProducao.Text != string.Empty ? ovTXT_PercentualProducao.Text.ToDecimal() : 0;
            PlanoCultivoActivity.quantidadeProducao = ovTXT_QuantidadeProducao.Text != string.Empty ? ovTXT_QuantidadeProducao.Text.ToDecimal() : 0;
            // The name is taken from the field text, which the popup and PreencheTela keep in step
            // with the selected partner.
            PlanoCultivoActivity.parceiroArrendatario_nome = ovTXT_Arrendatario.Text;

            return true;
        }
    }
}
