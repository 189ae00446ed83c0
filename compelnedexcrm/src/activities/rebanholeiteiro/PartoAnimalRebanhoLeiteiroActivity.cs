/*
 * Android form for creating, editing and deleting one PartoAnimalRebanhoLeiteiro record. OnCreate
 * loads the record by the ID passed in the intent, or starts a blank one, then attaches the animal
 * ID and fills the fields. While litres per day are typed, a milk production index is looked up
 * and shown. The check-mark item validates the form, copies the fields into the shared record and
 * saves it through RegraPartoAnimalRebanhoLeiteiro. The delete item asks for confirmation and
 * deletes by ID. The permiteEditarAtendimentoRetroativo flag decides which menu items are visible
 * and is passed, negated, to form validation setup.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.regras.rebanholeiteiro;
using com.pelnedex.crm.domain.rebanholeiteiro;

namespace com.pelnedex.crm.activities.rebanholeiteiro
{
    [Activity(Label = "PartoAnimalRebanhoLeiteiroActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class PartoAnimalRebanhoLeiteiroActivity : CRMActivity
    {
        #region Componentes
        /// <summary>
        /// These properties call FindViewById on every access, so they only return views after
        /// SetContentView has run in OnCreate.
        /// </summary>
        private TableLayout formulario => FindViewById<TableLayout>(Resource.Id.listForm);
        private CustomFormEditText ovTXT_LitrosLeiteDia => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_LitrosLeiteDia);
        private TextView ovTXT_IndiceProdutLeite => FindViewById<TextView>(Resource.Id.ovTXT_IndiceProdutLeite);
        private CustomFormEditText ovTXT_Data => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Data);
        private RadioGroup ovRG_AnimalFemea => FindViewById<RadioGroup>(Resource.Id.ovRG_AnimalFemea);
        private RadioButton ovRB_Femea => FindViewById<RadioButton>(Resource.Id.ovRB_Femea);
        private RadioButton ovRB_Macho => FindViewById<RadioButton>(Resource.Id.ovRB_Macho);
        #endregion

        #region Propriedades
        private PartoAnimalRebanhoLeiteiroRepository partoAnimalRebanhoLeiteiroDAO => PartoAnimalRebanhoLeiteiroRepository.Instance;
        private PartoAnimalRebanhoLeiteiro partoAnimalRebanhoLeiteiro { get; set; }
        private long? IDAnimalRebanhoLeiteiro { get; set; }
        private IndiceProdutLeite indiceProdutLeite { get; set; }
        #endregion
        /// <summary>
        /// Field initializer, evaluated once when the activity instance is constructed, from the
        /// RegraAtendimento.atendimento value at that moment.
        /// </summary>
        bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(
          RegraAtendimento.atendimento);
        public PartoAnimalRebanhoLeiteiroActivity() : base(2131558978, "", false, false)
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);

                // Returning here skips the layout, the data loading and the validation setup.
                if (FechandoActivity())
                {
                    return;
                }

                SetContentView(Resource.Layout.AbaPartoAnimalRebanhoLeiteiro);

                partoAnimalRebanhoLeiteiro = new PartoAnimalRebanhoLeiteiro();

                // An ID extra that matches no stored record falls back to a new blank record.
                // Non-numeric text makes Convert.ToInt64 throw, and the catch below reports it.
                if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDPartoAnimalRebanhoLeiteiro")))
                {
                    partoAnimalRebanhoLeiteiro = partoAnimalRebanhoLeiteiroDAO
                        .GetPorID(Convert.ToInt64(Intent.GetStringExtra("IDPartoAnimalRebanhoLeiteiro")));
                    if (partoAnimalRebanhoLeiteiro == null)
                        partoAnimalRebanhoLeiteiro = new PartoAnimalRebanhoLeiteiro();
                }

                // Runs after the record is loaded, so the animal ID from the intent overrides
                // whatever the loaded record held.
                if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDAnimalRebanhoLeiteiro")))
                {
                    IDAnimalRebanhoLeiteiro = Convert.ToInt64(Intent.GetStringExtra("IDAnimalRebanhoLeiteiro"));
                    partoAnimalRebanhoLeiteiro.IDAnimalRebanhoLeiteiro = IDAnimalRebanhoLeiteiro.Value;
                }

                // The TextChanged handler is attached only later, so filling the litres field here
                // does not fire it. For that reason PreencheTela computes the index itself.
                PreencheTela();

                // Form elements are collected after the fields are filled. The negated permission
                // flag is passed to validation setup.
                FormElements = el.ItensMenu(formulario);
                fv.PrepareValidation(FormElements, !permiteEditarAtendimentoRetroativo, true);

                ovTXT_LitrosLeiteDia.TextChanged += ovTXT_LitrosLeiteDia_TextChanged;
            }
            catch (Exception ex)
            {
                // Any setup failure is sent to insights and shown as a bottom message, and the
                // activity stays open.
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, position: DCMessagePosition.BOTTOM);
            }
        }

        /// <summary>
        /// Empty text clears both the stored index and its label, so a later save never carries a
        /// stale index.
        /// </summary>
        private void ovTXT_LitrosLeiteDia_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(ovTXT_LitrosLeiteDia.Text))
            {
                indiceProdutLeite = null;
                ovTXT_IndiceProdutLeite.Text = "";
                return;
            }

            // Text that is not a number in the current culture clears the index, as empty text
            // does.
            if (!decimal.TryParse(ovTXT_LitrosLeiteDia.Text, out decimal LitrosProdutLeite))
            {
                indiceProdutLeite = null;
                ovTXT_IndiceProdutLeite.Text = "";
                return;
            }
            // For example, "12" parses to 12 and is looked up in RegraRebanhoLactantes. If no
            // index is found, the label is set to null through the ?. operator.
            indiceProdutLeite = RegraRebanhoLactantes.recuperaIndiceProdutLeite(LitrosProdutLeite);
            ovTXT_IndiceProdutLeite.Text = indiceProdutLeite?.Descricao;
        }
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
            {
                return false;
            }

            MenuInflater.Inflate(Resource.Menu.FormMenu, menu);

            // actionExcluir is always hidden, so deletion is only offered through actionDelete.
            menu.FindItem(Resource.Id.actionExcluir).SetVisible(false);

            menu.FindItem(Resource.Id.actionDelete)
               .SetVisible(permiteEditarAtendimentoRetroativo); //Delete
            menu.FindItem(Resource.Id.actionCheckMark)
               .SetVisible(permiteEditarAtendimentoRetroativo); //Check

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.actionCheckMark:
                    // The activity finishes with Ok only when SalvarOuAtualizar returns true.
                    // Otherwise it stays open with the validation or rule message showing.
                    RunOnUiThread(() =>
                    {
                        if (SalvarOuAtualizar())
                        {
                            SetResult(Result.Ok);
                            Finish();
                        }
                    });
                    break;

                case Resource.Id.actionDelete:
                    // On "yes", the record is deleted by its current ID and the returned message
                    // is shown. The activity then finishes with Ok whatever Item1 of the result
                    // holds. "No" does nothing.
                    abreConfirmacao(Resource.String.obterConfirmacao_generico, Mensagem: Resource.String.obterMensagemDeletarRegistro,
                     eventoSim: (s1, e1) =>
                     {
                         //apaga
                         var retorno = RegraPartoAnimalRebanhoLeiteiro.Excluir(partoAnimalRebanhoLeiteiro.IDPartoAnimalRebanhoLeiteiro);

                         DCUtils.MostraMensagem(string.Empty, retorno.Item2, position: DCMessagePosition.BOTTOM);

                         SetResult(Result.Ok);
                         Finish();
                     },
                     eventoNao: (s1, e1) =>
                     {

                     });
                    break;
            }
            // Both handled items still reach the base handler.
            return base.OnOptionsItemSelected(item);
        }

        private void PreencheTela()
        {
            // Any ID other than -1 loads stored values into the fields. An ID of -1 clears them.
            if (partoAnimalRebanhoLeiteiro.IDPartoAnimalRebanhoLeiteiro != -1)
            {
                ovTXT_LitrosLeiteDia.Text = partoAnimalRebanhoLeiteiro.LitrosLeiteDia.ToNumero(2, wItSep: true);
                indiceProdutLeite = RegraRebanhoLactantes.recuperaIndiceProdutLeite(partoAnimalRebanhoLeiteiro.LitrosLeiteDia);
                ovTXT_IndiceProdutLeite.Text = indiceProdutLeite?.Descricao;

                ovTXT_Data.Text = partoAnimalRebanhoLeiteiro.Data?.ToShortDateString();
            }
            else
            {
                ovTXT_LitrosLeiteDia.Text = null;
                indiceProdutLeite = null;
                ovTXT_IndiceProdutLeite.Text = string.Empty;
                ovTXT_Data.Text = null;
            }
            // Set in both branches, so a blank record shows whichever button its AnimalFemea
            // default selects.
            ovRB_Femea.Checked = partoAnimalRebanhoLeiteiro.AnimalFemea;
            ovRB_Macho.Checked = !partoAnimalRebanhoLeiteiro.AnimalFemea;
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Form elements are rebuilt on every result. The screen is refilled from the current
            // record only when the result is Ok.
            FormElements = el.ItensMenu(formulario);

            if (resultCode == Result.Ok)
            {
                PreencheTela();
            }

            base.OnActivityResult(requestCode, resultCode, data);
        }
        private bool SalvarOuAtualizar()
        {
            // If validation fails, the save stops here without changing the record.
            if (!AssociaValoresCampos())
            {
                return false;
            }

            var ret = RegraPartoAnimalRebanhoLeiteiro.SalvarOuAtualizar(partoAnimalRebanhoLeiteiro);

            // The rule's message is shown whether or not the save succeeded. Item1 alone reports
            // success to the caller.
            DCUtils.MostraMensagem(string.Empty, ret.Item2, position: DCMessagePosition.BOTTOM);

            return ret.Item1;
        }
        private bool AssociaValoresCampos(bool validar = true)
        {

            if (validar)
            {
                // When validar is false, the fields are copied into the record without any checks.
                if (!fv.Validate(FormElements))
                {
                    return false;
                }
            }
#pragma warning disable CS0618 // O tipo ou membro é obsoleto
            formulario.RequestFocus();
#pragma warning restore CS0618 // O tipo ou membro é obsoleto

            // .Value throws if the litres text does not convert, so this line depends on
            // validation having passed.
            partoAnimalRebanhoLeiteiro.LitrosLeiteDia = ovTXT_LitrosLeiteDia.Text.ToDecimal().Value;
            partoAnimalRebanhoLeiteiro.Data = ovTXT_Data.Text.ParseDateTime();
            partoAnimalRebanhoLeiteiro.AnimalFemea = ovRB_Femea.Checked;

            return true;
        }

    }

}
