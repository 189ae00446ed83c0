/*
 * Edits the kilometres of one paving type inside the trip's shared paving list, which is held
 * statically on ViagemActivity and picked by the "idPosition" extra. On confirm, it validates the
 * field and writes the kilometres and cost back into that list. If exactly one entry is still at
 * zero, it fills that entry with what remains of the trip's total kilometres. A trip that
 * disallows changes opens the screen read-only with no confirm action.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using Android.OS;
using com.pelnedex.crm.arquitetura.regras.viagem;
using com.pelnedex.crm.domain.tipopavimentacao;


namespace com.pelnedex.crm.activities.viagem
{
    [Activity(Label = "PavimentacaoActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class PavimentacaoActivity : CRMActivity
    {
        EditText ovTXT_KmPercorrida { get { return FindViewById<EditText>(Resource.Id.TXT_KmPercorrida); } }
        TableLayout ovTBL_Parent { get { return FindViewById<TableLayout>(Resource.Id.TBL_Parent); } }
        private TipoPavimentacao tipoPavimentacao;
        private List<TipoPavimentacao> listTipoPavimentacao;
        private int position;
        public PavimentacaoActivity()
            : base(Resource.Layout.viagem_pavimentacao)
        {
            // Holds the same list object as ViagemActivity, so edits through either reference are
            // shared.
            listTipoPavimentacao = ViagemActivity.listTipoPavimentacao;
        }
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.viagem_pavimentacao);

            FormElements = el.ItensMenu(ovTBL_Parent, false, false, false);

            // A missing extra gives a null string, which Convert.ToInt32 turns into 0, so the
            // first entry is used.
            position = Convert.ToInt32(Intent.GetStringExtra("idPosition"));

            tipoPavimentacao = listTipoPavimentacao[position];

            // A single paving type cannot be edited, and no validation is prepared for it.
            if (listTipoPavimentacao.Count == 1)
                ovTXT_KmPercorrida.Enabled = false;
            else
            {
                fv.PrepareValidation(FormElements);
            }
            ovTXT_KmPercorrida.Text = tipoPavimentacao.kmParcial.ToMilhar();

            // When the trip does not allow changes, every form input is disabled;
            // OnCreateOptionsMenu also hides confirm in that case.
            if (RegraViagem.viagem != null && !RegraViagem.viagem.permitirAlteracao)
                foreach (var item in FormElements)
                    item.Input.Enabled = false;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;

            MenuInflater.Inflate(Resource.Menu.form_confirmacao, menu);
            if (RegraViagem.viagem != null && !RegraViagem.viagem.permitirAlteracao)
                menu.FindItem(Resource.Id.action_confirmar).SetVisible(false);
            else if (listTipoPavimentacao.Count > 1)
                menu.FindItem(Resource.Id.action_confirmar).SetVisible(true);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_confirmar:
                    // The screen returns Ok and closes only after a successful update; otherwise
                    // it stays open.
                    if (AtualizarPavimentacao())
                    {
                        this.SetResult(Result.Ok);
                        this.Finish();
                    }
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        public bool AtualizarPavimentacao()
        {
            decimal somaKmParcial = 0;
            int contKmZerado = 0;
            decimal KmTotal = 0;

            if (!fv.Validate(FormElements)) return false;

            ViagemActivity.listTipoPavimentacao[position].kmParcial = (ovTXT_KmPercorrida.Text.ToDecimal(null, false))!.Value;
            // The cost is kilometres times unit value, e.g. 10 km × 2.5 = 25.
            ViagemActivity.listTipoPavimentacao[position].kmTotal = ViagemActivity.listTipoPavimentacao[position].kmParcial * ViagemActivity.listTipoPavimentacao[position].valorParcial;
            KmTotal = ViagemActivity.XT_KmTotal;
            foreach (var tp in ViagemActivity.listTipoPavimentacao)
            {
                // Convert.ToInt32 rounds each kilometre value to a whole number before it is added
                // to the sum.
                somaKmParcial += Convert.ToInt32(tp.kmParcial);
                // The edited entry was just given the typed value, so when that value is above
                // zero only other zero entries are counted.
                if (ovTXT_KmPercorrida.Text.ToDecimal(null, false)!.Value > 0 && Convert.ToDecimal(tp.kmParcial) == 0) contKmZerado = contKmZerado + 1;
            }
            // For example, a total of 100 with entries of 30, 50 and 0 gives a sum of 80, so the
            // empty entry gets 20 km. With two empty entries, nothing is filled.
            if (contKmZerado == 1 && KmTotal > 0)
            {
                foreach (var tp in ViagemActivity.listTipoPavimentacao)
                {
                    if (tp.kmParcial == 0)
                    {
                        tp.kmParcial = KmTotal - somaKmParcial;
                        // A negative remainder is clamped to 0 for the kilometres, and the cost
                        // below uses the clamped kilometres. For example, 100 km total with 120
                        // already entered gives 0 km and a cost of 0.
                        if (tp.kmParcial < 0) tp.kmParcial = 0;
                        tp.kmTotal = tp.kmParcial * Convert.ToDecimal(tp.valorParcial);
                    }
                }
            }
            return true;
        }
    }
}
