/*
 * Edits or creates one productivity row of a harvest. OnCreate reads the harvest and the row by
 * their intent extras, copies the row into the form through PreencheTela and then registers the
 * form for validation. The silo field opens a picker filtered against the static list of the query
 * screen. The OK action runs Salvar, which validates, copies the fields back through
 * AssociaValoresCampos and saves inside a transaction. Delete asks for confirmation and then runs
 * Excluir, and a successful save or delete closes the screen. SiloSelecionado, Colheita and
 * ColheitaProdutividade carry state between these steps.
 */
using System;
using Android.Widget;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.utils;
using Android.App;
using Android.OS;
using static Android.Resource;
using System.Collections.Generic;
using CRM.DAO;
using CRM.Regras.regras;
using CRM.Entidades.entidades;
using System.Linq;
using Android.Content;
using Android.Views;
using Drarator.Commom;

namespace com.pelnedex.crm.activities.colheita
{
    /// <summary>
    /// Edits one productivity entry of a harvest; with no IDColheitaProdutividade extra a new entry
    /// is created on save.
    /// </summary>
    [Activity(Label = "ColheitaProdutividadeActivity", ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize | global::Android.Content.PM.ConfigChanges.KeyboardHidden)]
    public class ColheitaProdutividadeActivity : CRMActivity
    {
        /// <summary>
        /// Each view property calls FindViewById on every access, so these return null until
        /// SetContentView has run in OnCreate.
        /// </summary>
        private TableLayout ovTBL_Parent => FindViewById<TableLayout>(Resource.Id.ovTBL_Parent);
        private CustomFormEditText ovTXT_Silo => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Silo);
        private CustomFormEditText ovTXT_PercentualVolume => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_PercentualVolume);
        private CustomFormEditText ovTXT_AreaASerColhida => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_AreaASerColhida);
        private CustomFormEditText ovTXT_ProducaoAColher => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ProducaoAColher);
        private CustomFormEditText ovTXT_ProdutividadeAColher => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ProdutividadeAColher);
        private CustomFormEditText ovTXT_ProdutividadeColhida => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ProdutividadeColhida);

        /// <summary>
        /// Stays null until the picker sets it or PreencheTela loads it from a stored silo ID.
        /// </summary>
        private Silo SiloSelecionado;
        /// <summary>
        /// Rebuilt on every click of the silo field, so it always reflects the list as it was at
        /// that click.
        /// </summary>
        private List<Silo> SiloSeletorList = new List<Silo>();

        /// <summary>
        /// Replaced in OnCreate; its idplantiocolheita is what links the saved row to the harvest.
        /// </summary>
        private Plantiocolheita Colheita = new Plantiocolheita();
        /// <summary>
        /// When no row ID is passed, this fresh instance is the one filled in and saved as a new
        /// entry.
        /// </summary>
        private ColheitaProdutividade ColheitaProdutividade = new ColheitaProdutividade();
        public ColheitaProdutividadeActivity() : base(TZ.TXT_PRODUTIVIDADE())
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Returns before the layout is set, so no field, menu or validation setup runs for a
            // closing screen.
            if (this.FechandoActivity())
                return;

            SetContentView(Resource.Layout.activity_colheitaproducao);

            var colheitaId = Intent.GetLongExtra("IDColheita", -1);
            Colheita = new PlantioColheitaBO().Get(colheitaId);

            // -1 marks a new entry; PreencheTela then leaves the fields blank.
            var colheitaProdutividadeId = Intent.GetLongExtra("IDColheitaProdutividade", -1);
            if (colheitaProdutividadeId != -1)
            {
                // The loaded entity replaces the fresh one, so both Salvar and Excluir then act on
                // this stored row.
                ColheitaProdutividade = new ColheitaProdutividadeBO().Get(colheitaProdutividadeId);
            }

            PreencheTela();

            // Validation setup must follow PreencheTela so the filled-in values are what gets
            // validated.
            FormElements = el.ItensMenu(ovTBL_Parent, false, false, false);
            fv.PrepareValidation(FormElements, false, true, null);
            // The picker handler is attached after validation setup and only once, in OnCreate.
            ovTXT_Silo.Click += OvTXT_Silo_Click;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (this.FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.menu_consultas, menu);

            // Both OK and delete are shown from the shared query menu, whether the row is new or
            // existing.
            menu.FindItem(Resource.Id.acaoOk).SetVisible(true);
            menu.FindItem(Resource.Id.acaoExcluir).SetVisible(true);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.acaoExcluir:
                    // Deletion runs only after the user confirms; the screen closes only if the
                    // delete committed.
                    abreConfirmacao(Resource.String.excluir, Resource.String.confirm_exclusao, (s1, e1) =>
                    {
                        Excluir(excluido =>
                        {
                            if (excluido)
                                Finish();
                        });
                    }, (s1, e1) => { });
                    break;
                case Resource.Id.acaoOk:
                    // Salvar invokes the callback synchronously, so Finish runs before this
                    // handler returns.
                    Salvar(salvou =>
                    {
                        if (salvou)
                            Finish();
                    });
                    break;
            }

            // The base handler runs for every item, including the two handled above.
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Offers only silos not already used in this harvest's list, read from the static list of
        /// the query screen, so one silo is not entered twice.
        /// </summary>
        private async void OvTXT_Silo_Click(object sender, EventArgs e)
        {
            // The handler is async void, so the picker opens only after the origination silos
            // arrive, and an exception here is not returned to the caller.
            var vstSiloList = await new SiloBO().GetSiloOriginacaoAsync();

            // Example: if the query list holds rows with IDSilo 5 and 7, silos 5 and 7 are
            // dropped. When editing, this row's own silo is in that list too, so it is not offered
            // again.
            SiloSeletorList = vstSiloList.Where(x => !ConsultaColheitaProdutividadeActivity.ColheitaProdutividadeList.Select(y => y.IDSilo).Contains(x.idsilo)).ToList();

            abreSeletorPopup(Resource.String.txtSilos, SiloSeletorList, (View)sender, (s1, e1) =>
            {
                // The clicked item is cast to Silo and kept for AssociaValoresCampos; the field
                // only shows its description.
                var x = e1.Parent.GetItemAtPosition(e1.Position);
                SiloSelecionado = x.Cast<Silo>();
                ((CustomFormEditText)sender).Text = SiloSelecionado.Descricao;
            }, () => DBNull.Value, null, (s1, s2) => { });
        }

        private void Salvar(Action<bool> callBack)
        {
            // On failed validation nothing is written and the screen stays open.
            if (!fv.Validate(FormElements))
            {
                callBack(false);
                return;
            }

            // The using block disposes the transaction after either Commit or Rollback.
            using (var transacao = Contexto.Util.TransactionDBNewInstance())
            {
                try
                {
                    // Field values are copied before the transaction starts; a bad number here
                    // throws into the catch, which rolls back and reports false.
                    AssociaValoresCampos();

                    transacao.BeginTransaction();

                    // The business object is built on this transaction so its writes commit or
                    // roll back together.
                    var business = new ColheitaProdutividadeBO(transacao);

                    business.Salvar(ColheitaProdutividade);

                    transacao.Commit();
                    // Reported only after Commit, so the caller closes the screen only once the
                    // row is stored.
                    callBack(true);
                }
                catch (Exception)
                {
                    transacao.Rollback();
                    callBack(false);
                }
            }
        }

        /// <summary>
        /// Excluir does no validation and needs no form values, only the loaded row's ID.
        /// </summary>
        private void Excluir(Action<bool> callBack)
        {
            using (var transacao = Contexto.Util.TransactionDBNewInstance())
            {
                try
                {
                    transacao.BeginTransaction();
                    var business = new ColheitaProdutividadeBO(transacao);
                    // Deletes by the ID of the entity loaded in OnCreate.
                    business.Excluir(ColheitaProdutividade.IDColheitaProdutividade);
                    transacao.Commit();
                    callBack(true);
                }
                catch (Exception)
                {
                    transacao.Rollback();
                    callBack(false);
                }
            }
        }

        private void AssociaValoresCampos()
        {
            // A silo must be selected, either picked here or loaded in PreencheTela; otherwise
            // this throws and the save reports false.
            ColheitaProdutividade.IDSilo = SiloSelecionado.idsilo;

            // Empty fields become null rather than zero; Convert.ToDecimal follows the current
            // culture, so "1,5" and "1.5" parse differently by locale.
            ColheitaProdutividade.PercentualVolume = ovTXT_PercentualVolume.Text.IsNullOrEmpty() ? default(decimal?) : Convert.ToDecimal(ovTXT_PercentualVolume.Text);
            ColheitaProdutividade.AreaASerColhida = ovTXT_AreaASerColhida.Text.IsNullOrEmpty() ? default(decimal?) : Convert.ToDecimal(ovTXT_AreaASerColhida.Text);
            ColheitaProdutividade.ProducaoAColher = ovTXT_ProducaoAColher.Text.IsNullOrEmpty() ? default(decimal?) : Convert.ToDecimal(ovTXT_ProducaoAColher.Text);
            ColheitaProdutividade.ProdutividadeAColher = ovTXT_ProdutividadeAColher.Text.IsNullOrEmpty() ? default(decimal?) : Convert.ToDecimal(ovTXT_ProdutividadeAColher.Text);
            ColheitaProdutividade.ProdutividadeColhida = ovTXT_ProdutividadeColhida.Text.IsNullOrEmpty() ? default(decimal?) : Convert.ToDecimal(ovTXT_ProdutividadeColhida.Text);

            // The harvest link is set on every save, for both new and existing rows.
            ColheitaProdutividade.IDPlantioColheita = Colheita.idplantiocolheita;
        }



        private void PreencheTela()
        {
            // Only existing entries are loaded; null decimals display as empty text.
            if (ColheitaProdutividade.IDColheitaProdutividade != -1)
            {
                // With no stored silo, SiloSelecionado stays null, so the user must pick one
                // before a save can succeed.
                if (ColheitaProdutividade.IDSilo.HasValue)
                {
                    SiloSelecionado = new SiloBO().Get(ColheitaProdutividade.IDSilo.Value);
                    ovTXT_Silo.Text = SiloSelecionado.Descricao;
                }
                // Values are formatted in the current culture, which matches the Convert.ToDecimal
                // parse used when saving.
                ovTXT_PercentualVolume.Text = ColheitaProdutividade.PercentualVolume.ToString();
                ovTXT_AreaASerColhida.Text = ColheitaProdutividade.AreaASerColhida.ToString();
                ovTXT_ProducaoAColher.Text = ColheitaProdutividade.ProducaoAColher.ToString();
                ovTXT_ProdutividadeAColher.Text = ColheitaProdutividade.ProdutividadeAColher.ToString();
                ovTXT_ProdutividadeColhida.Text = ColheitaProdutividade.ProdutividadeColhida.ToString();
            }
        }
    }
}
