/*
 * Shows how one travel expense is split into rateio entries, lets the user switch manual splitting
 * on or off, and opens RateioDespesaViagemActivity to edit an entry or add one. OnCreate finds the
 * expense in the shared RegraViagem.viagem.listDespesaViagem, loading it through
 * RegraDespesaViagem when it is not there. It then wires the handlers and calls CarregaLista to
 * fill the screen. CarregaLista runs again after the checkbox changes and after the editor returns
 * Ok. It also stores the pending amount and percentage in fields that the menu action passes on
 * and that OnBackPressed checks, so the user cannot leave while the entries and the expense total
 * differ.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.viagem;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.despesaviagem;
using com.pelnedex.crm.arquitetura.regras.viagem;
using com.pelnedex.crm.arquitetura.repository.viagem;
using com.pelnedex.crm.domain.despesaviagem;
using com.pelnedex.crm.utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace com.pelnedex.crm.activities.viagem
{

    [Activity(Label = "ConsultaDespesaRateioActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ConsultaDespesaRateioActivity : CRMActivity
    {
        /// <summary>
        /// Stays 0 when the "IDDespesaViagem" extra is missing or empty, and then no expense is
        /// looked up or loaded.
        /// </summary>
        long idDespesaViagem;
        DespesaViagem despesaViagem;
        /// <summary>
        /// Recomputed on each CarregaLista as the expense value minus the sum of its non-deleted
        /// entries.
        /// </summary>
        decimal valorRateioPendente;
        decimal percentualRateioPendente;

        /// <summary>
        /// Built again on every read. Negative pattern 1 puts the minus sign before the currency
        /// symbol, as in -$n. Used for the pending amount, whose symbol is written separately in
        /// the label.
        /// </summary>
        NumberFormatInfo configMonetariaSemPrefixo
        {
            get
            {
                NumberFormatInfo number = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Nacional), TipoMonetario.Moeda, null);
                number.CurrencyNegativePattern = 1;
                return number;
            }
        }


        /// <summary>
        /// Each of these properties calls FindViewById on every access, so they only work after
        /// SetContentView.
        /// </summary>
        TableLayout ovTLParent { get { return FindViewById<TableLayout>(Resource.Id.tlParent); } }
        EditText ovTXT_TotalDespesa { get { return FindViewById<EditText>(Resource.Id.txtTotalDespesa); } }
        TextView ovTXT_RateioPendente { get { return FindViewById<TextView>(Resource.Id.txtRateioPendente); } }
        LinearLayout ovLL_RateioPendente { get { return FindViewById<LinearLayout>(Resource.Id.llRateioPendente); } }
        CheckBox ovCHK_RateioManual { get { return FindViewById<CheckBox>(Resource.Id.chkRateioManual); } }
        ListView ovLV_Rateios { get { return FindViewById<ListView>(Resource.Id.lvRateios); } }
        LinearLayout ovLL_Empty { get { return FindViewById<LinearLayout>(Resource.Id.llEmpty); } }

        NumberFormatInfo configMonetariaComPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Nacional), TipoMonetario.Moeda, null);

        ViagemRepository viagemDAO = ViagemRepository.Instance;
        /// <summary>
        /// Skips ResetarRateio on the first checked event. That event can come from CarregaLista
        /// restoring a saved manual state rather than from the user.
        /// </summary>
        private bool _primeiraVez = true;

        public ConsultaDespesaRateioActivity() : base(Resource.String.TRDZ_RateioDespesa, "", false, false)
        {

        }

        #region Methods

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Stops before the layout is set when the activity is already closing.
            if (FechandoActivity())
            {
                return;
            }
            SetContentView(Resource.Layout.layout_consulta_despesa_rateio_activity);
            

            if (!String.IsNullOrEmpty(this.Intent.GetStringExtra("IDDespesaViagem")))
            {
                this.idDespesaViagem = Convert.ToInt64(this.Intent.GetStringExtra("IDDespesaViagem"));
                despesaViagem = RegraViagem.viagem.listDespesaViagem.Where(c => c.idDespesaViagem == idDespesaViagem).FirstOrDefault();
            }
            if (despesaViagem == null && idDespesaViagem != 0)
            {
                // Not in memory: it is loaded and added to the shared list, so this lookup and
                // later ones in CarregaLista find it. Only Item1 is used.
                Tuple<DespesaViagem, bool, string> despesaViagemCarregar = RegraDespesaViagem.FindDespesaViagem(idDespesaViagem, false);

                RegraViagem.viagem.listDespesaViagem.Add(despesaViagemCarregar.Item1);
                despesaViagem = RegraViagem.viagem.listDespesaViagem.Where(c => c.idDespesaViagem == idDespesaViagem).FirstOrDefault();
            }

            // While the trip awaits approval and does not allow changes, manual splitting cannot
            // be toggled.
            if (RegraViagem.viagem_aguardando_aprovacao && !RegraViagem.viagem.permitirAlteracao)
            {
                ovCHK_RateioManual.Enabled = false;
            }

            ovLV_Rateios.ItemClick += ovLV_Rateios_ItemClick;
            // Subscribed before CarregaLista, so setting Checked there can raise this handler.
            ovCHK_RateioManual.CheckedChange += OvCHK_RateioManual_CheckedChange;

            CarregaLista();
        }



        private void OvCHK_RateioManual_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // The flag is stored first so the rule calls and CarregaLista below see the new state.
            despesaViagem.rateioManual = e.IsChecked;
            
            if (!e.IsChecked)
            {
                // Unchecking rebuilds the entries through RemontarDespesaRateio; checking by the
                // user resets them instead.
                RegraDespesaRateio.RemontarDespesaRateio(despesaViagem);
                CarregaLista();
            }
            else if (e.IsChecked && !_primeiraVez)
            {
                RegraDespesaRateio.ResetarRateio(despesaViagem);
                CarregaLista();
            }
            _primeiraVez = false;

        }

        private void ovLV_Rateios_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var rateio = e.Parent.GetItemAtPosition(e.Position).Cast<RateioDespesaViagem>();

            var intent = new Intent(this, typeof(RateioDespesaViagemActivity));
            intent.PutExtra("IDDespesaViagem", idDespesaViagem.ToString());
            intent.PutExtra("IDRateioDespesaViagem", rateio.IDRateioDespesaViagem.ToString());
            // Request code 0 matches OnActivityResult, which reloads the list when the result is
            // Ok.
            StartActivityForResult(intent, 0);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
            {
                return false;
            }
            MenuInflater.Inflate(Resource.Menu.menu_crm_comum, menu);
            // The action item is hidden only when a trip is loaded and forbids changes; with no
            // trip loaded it stays visible.
            if (RegraViagem.viagem != null && !RegraViagem.viagem.permitirAlteracao) 
            {
                menu.FindItem(Resource.Id.item_acao).SetVisible(false);
            }
            else
            {
                menu.FindItem(Resource.Id.item_acao).SetVisible(true);
            }

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var intent = new Intent(this, typeof(RateioDespesaViagemActivity));

            if (item.ItemId == Resource.Id.item_acao)
            {
                // On an approved trip the action only shows a message and the editor is not
                // opened.
                if (RegraViagem.viagem.aprovada)
                {
                    DCUtils.MostraMensagem(Resource.String.TRDZ_Atencao, Resource.String.TRDZ_MSG_SemPermissaoEdicao, DCMessagePosition.Bottom);
                }
                else
                {
                    intent.PutExtra("IDDespesaViagem", idDespesaViagem.ToString());
                    // The pending amounts are passed as strings formatted with the current
                    // culture.
                    intent.PutExtra("valorRateioPendente", valorRateioPendente.ToString());
                    intent.PutExtra("percentualRateioPendente", percentualRateioPendente.ToString());
                    DroidUtils.AbreActivity(intent, 0, null);
                }
            }

            return base.OnOptionsItemSelected(item);
        }

        public void CarregaLista()
        {

            // Takes the entry list of the matching non-deleted expense from the shared list. The
            // result is null when the expense is absent or marked deleted.
            var listRateioDespesaViagem = RegraViagem.viagem.listDespesaViagem.Where(c => c.idDespesaViagem == idDespesaViagem && !c.excluido).Select(c => c.listRateioDespesaViagem).FirstOrDefault();
            if(listRateioDespesaViagem == null || listRateioDespesaViagem.Count == 0)
            {
                // With no entries in memory they are read from the repository and attached to the
                // expense, replacing its list.
                listRateioDespesaViagem = viagemDAO.findRateiosDespesa(idDespesaViagem);

                if(despesaViagem.listRateioDespesaViagem == null || despesaViagem.listRateioDespesaViagem.Count == 0)
                {
                    despesaViagem.listRateioDespesaViagem = new List<RateioDespesaViagem>();
                }
                despesaViagem.listRateioDespesaViagem = listRateioDespesaViagem;
            }

            if(listRateioDespesaViagem != null)
            {
                this.valorRateioPendente = ValorRateioPendente(listRateioDespesaViagem);
                // Example: value 300 with entries of 100 and 150 gives a pending 50 and
                // (50/300)*100 ≈ 16.67 percent. A value of 0 makes this decimal division throw
                // DivideByZeroException.
                this.percentualRateioPendente = (this.valorRateioPendente / despesaViagem.valor) * 100;

                ovTXT_TotalDespesa.Text = String.Format(configMonetariaComPrefixo, "{0:C}", despesaViagem.valor);
                // The label is the resource text up to its first '(', followed by the currency
                // symbol in parentheses and the pending amount without the prefix.
                ovTXT_RateioPendente.TextFormatted = Android.Text.Html.FromHtml("<b>" + Application.Context.Resources.GetString(Resource.String.TRDZ_ValoresRateio).Split('(')[0] + " (" + configMonetariaComPrefixo.CurrencySymbol + ")</b>: " + String.Format(this.configMonetariaSemPrefixo, "{0:C}", this.valorRateioPendente));
                ovCHK_RateioManual.Checked = despesaViagem.rateioManual;

                // Deleted entries are left out, so the list's Count below counts only live
                // entries.
                ovLV_Rateios.Adapter = new RateioDespesaViagemAdapter(this, listRateioDespesaViagem.Where(s => !s.excluido)
                                                                                  .ToList());

                ovLL_Empty.Visibility = ovLV_Rateios.Count > 0 ? ViewStates.Gone : ViewStates.Visible;

                // The pending row shows whenever there are entries and the difference is not zero,
                // including a negative difference when entries exceed the total.
                if (ovLV_Rateios.Count > 0 && this.valorRateioPendente != decimal.Zero)
                    ovLL_RateioPendente.Visibility = ViewStates.Visible;
                else
                    ovLL_RateioPendente.Visibility = ViewStates.Gone;
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (requestCode == 0 && resultCode == Result.Ok)
                CarregaLista();

            // Form elements are rebuilt from tlParent and validation is prepared after every
            // returned result, not only Ok.
            CRMActivity.FormElements = el.ItensMenu(ovTLParent, false);

            fv.PrepareValidation(CRMActivity.FormElements, false, true, null);
        }

        private decimal ValorRateioPendente(List<RateioDespesaViagem> listRateioDespesaViagem)
        {
            // Also writes the field as a side effect; a null list counts as a sum of 0.
            valorRateioPendente = despesaViagem.valor - (listRateioDespesaViagem != null ? listRateioDespesaViagem.Where(o => !o.excluido).Sum(s => s.ValorRateio) : 0);
            return valorRateioPendente;
        }

        public override void OnBackPressed()
        {
            // Back is blocked with a message while entries exist and do not add up to the total;
            // with no entries the user can leave.
            if (ovLV_Rateios.Count > 0 && this.valorRateioPendente != decimal.Zero)
            {
                DCUtils.MostraMensagem("TRDZ_MSG_RateioDespesaViagem_SomaRateiosDiferenteTotalDespesas", DCMessagePosition.Bottom);
            }
            else
            {
                base.OnBackPressed();
            }
        }

        #endregion
    }
}
