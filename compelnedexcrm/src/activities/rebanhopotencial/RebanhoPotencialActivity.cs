/*
 * Shows the potential herd ("rebanho potencial") entries of one property for a chosen animal type,
 * and opens RebanhoPotencialPlantelActivity to edit an entry or create a new one. The property,
 * partner and link IDs arrive as string extras in OnCreate; the animal type comes either from the
 * extras or from a popup selector. Each time the type or data changes, the list is reloaded from
 * RebanhoPotencialRepository and the empty placeholder is toggled. PreencheTela brings the fields
 * in line with the current state before the form elements are gathered for validation, both in
 * OnCreate and after a result comes back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using CRM_Mobile.Data.com.pelnedex.arquitetura.regras.rebanhopotencial;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.activities.rebanhopotencial;
using com.pelnedex.crm.adapters.rebanhopotencial;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.repository.propriedade;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.domain.rebanholeiteiro;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.rebanhopotencial;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.rebanhopotencial;

namespace com.pelnedex.crm.activities.rebanhopotencial
{
    /// <summary>
    /// Orientation, keyboard and screen-size changes are listed here, so they do not recreate the
    /// activity and its selected type and loaded list stay in memory.
    /// </summary>
    [global::Android.App.ActivityAttribute(Label = "RebanhoPotencialActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class RebanhoPotencialActivity : CRMActivity
    {
        /// <summary>
        /// The repositories are singletons read through properties, so every access goes to the
        /// shared Instance.
        /// </summary>
        PropriedadeRepository propriedadeDAO { get { return PropriedadeRepository.Instance; } }
        global::com.pelnedex.crm.domain.propriedade.Propriedade propriedadeSelecionada;

        TipoAnimalRepository tipoAnimalDAO { get { return TipoAnimalRepository.Instance; } }
        List<TipoAnimal> tiposAnimaisDisponiveis;
        /// <summary>
        /// Filled from the string extras of the starting intent and then passed on unchanged to the
        /// plantel screen.
        /// </summary>
        long? IDPropriedade { get; set; }
        long? IDParceiro { get; set; }
        long? IDVinculoImobiliario { get; set; }
        DateTime? DataLevantamento { get; set; }
        long? IDTipoAnimal { get; set; }
        TipoAnimal tipoAnimalSelecionado;

        RebanhoPotencialRepository rebanhoPotencialRepository { get { return RebanhoPotencialRepository.Instance; } }
        long? IDRebanhoPotencial { get; set; }
        long? IDPropriedadeRebanhoPotencial { get; set; }
        RebanhoPotencial rebanhoPotencial;
        ParceiroRepository parceiroDAO { get { return ParceiroRepository.Instance; } }

        /// <summary>
        /// These view properties are expression-bodied, so each access runs FindViewById again
        /// instead of caching the view.
        /// </summary>
        private TableLayout formulario => FindViewById<TableLayout>(Resource.Id.ovTLS_Formulario_RebanhoPotencial);

        private CustomFormEditText ovTXT_Propriedade => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Propriedade);
        private TextView ovLBL_TipoAnimal => FindViewById<TextView>(Resource.Id.ovLBL_TipoAnimal);
        private CustomFormEditText ovTXT_TipoAnimal => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_TipoAnimal);
        private CustomFormEditText ovTXT_DataLevantamento => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DataLevantamento);
        private ListView ovLV_RebanhoPotencial_Plantel => FindViewById<ListView>(Resource.Id.ovLV_RebanhoPotencial_Plantel);
        private LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.ovEmpty);
        /// <summary>
        /// Read once when the activity is constructed, before OnCreate. When this is null, the
        /// animal-type label and popup title fall back to the string resource.
        /// </summary>
        Configuracao NOMENCLATURA_TIPOANIMAL = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.NOMENCLATURA_TIPOANIMAL);

        public RebanhoPotencialActivity() : base(Resource.Layout.ActionBarCustom, "", false, false)
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);

                // Stops setup when the base class reports that the activity is closing.
                if (FechandoActivity()) return;

                SetContentView(Resource.Layout.RebanhoPotencialActivity);

                // IDPropriedade is set only when its extra is present. The partner and link IDs
                // are read alongside it.
                if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDPropriedade")))
                {
                    IDPropriedade = Convert.ToInt64(Intent.GetStringExtra("IDPropriedade"));
                    IDParceiro = Convert.ToInt64(Intent.GetStringExtra("IDParceiro"));
                    IDVinculoImobiliario = Convert.ToInt64(Intent.GetStringExtra("IDVinculoImobiliario"));
                    propriedadeSelecionada = propriedadeDAO.GetPorID(IDPropriedade.Value);
                }

                // An empty model that later receives the selected type and, through
                // AssociaValoresCampos, the property and date.
                rebanhoPotencial = new RebanhoPotencial();

                // Both the type and the survey date extras are required to preload the list.
                // Otherwise the list starts with an empty adapter so that Adapter.Count can be
                // read safely later.
                if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDTipoAnimal")) && !string.IsNullOrEmpty(Intent.GetStringExtra("DataLevantamento")))
                {
                    IDTipoAnimal = Convert.ToInt64(Intent.GetStringExtra("IDTipoAnimal"));
                    DataLevantamento = Convert.ToDateTime(Intent.GetStringExtra("DataLevantamento"));
                    List<RebanhoPotencial> plantel = rebanhoPotencialRepository.GetRebanhoPotencialPlantel(IDPropriedade.Value, IDTipoAnimal.Value).ToList();
                    ovLV_RebanhoPotencial_Plantel.Adapter = new RebanhoPotencialAdapter(this, plantel);
                    // The placeholder is hidden when the list has items and shown when it is
                    // empty; for example, a count of 3 gives Gone and 0 gives Visible.
                    ovEmpty.Visibility = ovLV_RebanhoPotencial_Plantel.Adapter == null || ovLV_RebanhoPotencial_Plantel.Adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
                }
                else
                {
                    ovLV_RebanhoPotencial_Plantel.Adapter = new RebanhoPotencialAdapter(this, new List<RebanhoPotencial>());
                    ovEmpty.Visibility = ovLV_RebanhoPotencial_Plantel.Adapter == null || ovLV_RebanhoPotencial_Plantel.Adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
                }

                // PreencheTela has already marked the type and date fields as required by the time
                // the form elements are gathered on the next line.
                PreencheTela();

                FormElements = el.ItensMenu(formulario, false);

                fv.PrepareValidation(FormElements);

                // Handlers are attached only after setup succeeds; if an exception is thrown
                // first, the catch reports it and no clicks are wired.
                ovTXT_TipoAnimal.Click += OvTXT_TipoAnimal_Click;
                ovLV_RebanhoPotencial_Plantel.ItemClick += OvLV_RebanhoPotencial_Plantel_ItemClick;
            }
            catch (Exception ex)
            {
                // Sends the exception to the insights service and shows its message to the user.
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, $"ex.Message: {ex.Message}");
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;

            // Adds the save item, which OnOptionsItemSelected turns into "open a new plantel
            // record".
            MenuInflater.Inflate(Resource.Menu.MenuSalvar, menu);
            menu.FindItem(Resource.Id.ovMNU_Salvar).SetVisible(true);

            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// Opens the plantel screen for the tapped entry, passing its own IDs, date and type
        /// together with this screen's property, partner and link IDs.
        /// </summary>
        private void OvLV_RebanhoPotencial_Plantel_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                RebanhoPotencial rebanho = ObjectTypeHelper.Cast<RebanhoPotencial>(e.Parent.GetItemAtPosition(e.Position));

                Intent rebanhoPotencialPlantel = new Intent(this, typeof(RebanhoPotencialPlantelActivity));
                // All values go out as strings to match the GetStringExtra reads this screen uses.
                // A null nullable ID becomes an empty string.
                rebanhoPotencialPlantel.PutExtra("IDPropriedadeRebanhoPotencial", rebanho.IDPropriedadeRebanhoPotencial.ToString());
                rebanhoPotencialPlantel.PutExtra("IDRebanhoPotencial", rebanho.IDRebanhoPotencial.ToString());
                rebanhoPotencialPlantel.PutExtra("IDPropriedade", IDPropriedade.ToString());
                rebanhoPotencialPlantel.PutExtra("IDParceiro", IDParceiro.ToString());
                rebanhoPotencialPlantel.PutExtra("IDVinculoImobiliario", IDVinculoImobiliario.ToString());
                rebanhoPotencialPlantel.PutExtra("DataLevantamento", rebanho.DataLevantamento.ToString());
                rebanhoPotencialPlantel.PutExtra("IDTipoAnimal", rebanho.IDTipoAnimal.ToString());

                DroidUtils.AbreActivity(rebanhoPotencialPlantel);
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, $"ex.Message: {ex.Message}");
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.ovMNU_Salvar)
            {
                // The work is posted to the UI thread, and this method then goes on to return the
                // base result whatever the validation outcome.
                RunOnUiThread(() =>
                {
                    if (fv.Validate(FormElements))
                    {
                        RebanhoPotencial rebanhoSelecionado = rebanhoPotencialRepository.GetPorID(rebanhoPotencial.IDPropriedadeRebanhoPotencial);
                        Intent rebanhoPotencialPlantel = new Intent(this, typeof(RebanhoPotencialPlantelActivity));
                        // Passes -1 for both record IDs, where a list tap would pass a record's
                        // own IDs. The date is the text as typed and the type is the one picked in
                        // the popup.
                        rebanhoPotencialPlantel.PutExtra("IDPropriedadeRebanhoPotencial", -1);
                        rebanhoPotencialPlantel.PutExtra("IDRebanhoPotencial", -1);
                        rebanhoPotencialPlantel.PutExtra("IDPropriedade", IDPropriedade.ToString());
                        rebanhoPotencialPlantel.PutExtra("IDParceiro", IDParceiro.ToString());
                        rebanhoPotencialPlantel.PutExtra("IDVinculoImobiliario", IDVinculoImobiliario.ToString());
                        rebanhoPotencialPlantel.PutExtra("DataLevantamento", ovTXT_DataLevantamento.Text);
                        // Validation has passed by this point, and the type field is required, so
                        // tipoAnimalSelecionado is expected to be set.
                        rebanhoPotencialPlantel.PutExtra("IDTipoAnimal", tipoAnimalSelecionado.IDTipoAnimal.ToString());

                        DroidUtils.AbreActivity(rebanhoPotencialPlantel);
                    }
                    return;
                });
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Copies the field values into the model, saves it through RegrasRebanhoPotencialPlantel
        /// and shows the rule's message. The returned tuple holds the success flag in Item1 and the
        /// text in Item2.
        /// </summary>
        bool SalvarOuAtualizar()
        {
            if (!AssociaValoresCampos()) return false;
            var sucesso = RegrasRebanhoPotencialPlantel.SalvarOuAtualizar(rebanhoPotencial);
            DCUtils.MostraMensagem(string.Empty, sucesso.Item2);
            return sucesso.Item1;
        }

        bool AssociaValoresCampos(bool validar = true)
        {
            // Validation can be skipped by passing false, but the property, type and date are
            // still copied below.
            if (validar && !fv.Validate(FormElements)) return false;

            // Walks up the partner hierarchy from the property's partner until a partner with no
            // superior is reached. For example, partner 10 with superior 5, where 5 has no
            // superior, ends with IDParceiroSuperior = 5.
            long IDParceiroSuperior = propriedadeSelecionada.vi_idParceiro.Value;
            if (IDPropriedade != null)
            {
                var parceiroExisteBD = parceiroDAO.GetPorID(IDParceiroSuperior);
                while (parceiroExisteBD.idParceiroSuperior != null)
                {
                    IDParceiroSuperior = parceiroExisteBD.idParceiroSuperior.Value;
                    parceiroExisteBD = parceiroDAO.GetPorID(IDParceiroSuperior);
                    // A superior ID that points to a partner missing from the local database stops
                    // the walk and fails the whole association.
                    if (parceiroExisteBD == null)
                    {
                        DCUtils.MostraMensagem("", "Opa! Parece que o Parceiro superior, apesar de definido, não está no seu banco de dados!");
                        return false;
                    }
                }
            }

            rebanhoPotencial.IDPropriedade = propriedadeSelecionada.idPropriedade;

            rebanhoPotencial.IDTipoAnimal = tipoAnimalSelecionado.IDTipoAnimal;

            // The date text is parsed with Convert.ToDateTime, so it uses the current culture's
            // format.
            rebanhoPotencial.DataLevantamento = Convert.ToDateTime(ovTXT_DataLevantamento.Text);

            return true;
        }

        /// <summary>
        /// Loads the animal types once on the first click and keeps them in
        /// tiposAnimaisDisponiveis, then opens the selector with the configured or default title.
        /// </summary>
        async void OvTXT_TipoAnimal_Click(object sender, EventArgs e)
        {
            if (tiposAnimaisDisponiveis == null)
                tiposAnimaisDisponiveis = await DroidUtils.ExecuteTask(() => tipoAnimalDAO.Select());

            abreSeletorPopup(
                NOMENCLATURA_TIPOANIMAL?.valor ?? GetString(Resource.String.ovTXT_TipoAnimal),
                tiposAnimaisDisponiveis,
                (View)sender,
                (s1, e1) =>
                {
                    // On selection, this stores the type, shows its description in the clicked
                    // field, writes it into the model and reloads the list for the property and
                    // the new type.
                    tipoAnimalSelecionado = ObjectTypeHelper.Cast<TipoAnimal>(e1.Parent.GetItemAtPosition(e1.Position));
                    ((TextView)sender).Text = tipoAnimalSelecionado.Descricao;
                    rebanhoPotencial.IDTipoAnimal = tipoAnimalSelecionado.IDTipoAnimal;
                    List<RebanhoPotencial> plantel = rebanhoPotencialRepository.GetRebanhoPotencialPlantel(IDPropriedade.Value, Convert.ToInt64(tipoAnimalSelecionado.IDTipoAnimal)).ToList();
                    ovLV_RebanhoPotencial_Plantel.Adapter = new RebanhoPotencialAdapter(this, plantel);
                    ovEmpty.Visibility = ovLV_RebanhoPotencial_Plantel.Adapter == null || ovLV_RebanhoPotencial_Plantel.Adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
                },
                () => DBNull.Value,
                showAdd: false
                );
        }

        /// <summary>
        /// On an OK result, the list is rebuilt from the extras of the intent that started this
        /// activity, not from data, so it follows the same conditions as OnCreate.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (resultCode == Result.Ok)
            {
                if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDTipoAnimal")) && !string.IsNullOrEmpty(Intent.GetStringExtra("DataLevantamento")))
                {
                    IDTipoAnimal = Convert.ToInt64(Intent.GetStringExtra("IDTipoAnimal"));
                    // The survey date is cleared here, while the type ID is kept for PreencheTela
                    // to restore the selection.
                    DataLevantamento = null;
                    List<RebanhoPotencial> plantel = rebanhoPotencialRepository.GetRebanhoPotencialPlantel(IDPropriedade.Value, IDTipoAnimal.Value).ToList();
                    ovLV_RebanhoPotencial_Plantel.Adapter = new RebanhoPotencialAdapter(this, plantel);
                    ovEmpty.Visibility = ovLV_RebanhoPotencial_Plantel.Adapter == null || ovLV_RebanhoPotencial_Plantel.Adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
                }
                else
                {
                    ovLV_RebanhoPotencial_Plantel.Adapter = new RebanhoPotencialAdapter(this, new List<RebanhoPotencial>());
                    ovEmpty.Visibility = ovLV_RebanhoPotencial_Plantel.Adapter == null || ovLV_RebanhoPotencial_Plantel.Adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
                }
                PreencheTela();
            }

            // The form elements and validation are rebuilt for every result code, not only for OK.
            FormElements = el.ItensMenu(formulario, false);

            fv.PrepareValidation(FormElements);

            base.OnActivityResult(requestCode, resultCode, data);
        }

        /// <summary>
        /// Applies the type label override, shows the property as read-only and marks the type and
        /// date as required before the form is prepared for validation.
        /// </summary>
        void PreencheTela()
        {
            if (NOMENCLATURA_TIPOANIMAL != null)
            {
                ovLBL_TipoAnimal.Text = NOMENCLATURA_TIPOANIMAL.valor;
            }

            ovTXT_Propriedade.Text = propriedadeSelecionada?.descricao;
            ovTXT_Propriedade.Enabled = false;

            ovTXT_TipoAnimal.attr_isRequired = true;
            ovTXT_DataLevantamento.attr_isRequired = true;

            // When a type has already been picked, the list is reloaded for it. Otherwise a
            // non-empty list, which was loaded from the extras, restores the type from
            // IDTipoAnimal. When the list is empty, both fields are cleared.
            if (tipoAnimalSelecionado != null)
            {
                List<RebanhoPotencial> plantel = rebanhoPotencialRepository.GetRebanhoPotencialPlantel(IDPropriedade.Value, Convert.ToInt64(tipoAnimalSelecionado.IDTipoAnimal)).ToList();
                ovLV_RebanhoPotencial_Plantel.Adapter = new RebanhoPotencialAdapter(this, plantel);
                ovEmpty.Visibility = ovLV_RebanhoPotencial_Plantel.Adapter == null || ovLV_RebanhoPotencial_Plantel.Adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
            }
            else if (ovLV_RebanhoPotencial_Plantel.Adapter.Count > 0)
            {
                if (IDTipoAnimal != null)
                    tipoAnimalSelecionado = tipoAnimalDAO.GetPorID(IDTipoAnimal.Value);
                ovTXT_TipoAnimal.Text = tipoAnimalSelecionado?.Descricao;
                ovTXT_TipoAnimal.Enabled = true;
                // Only the type is restored in this case; the date field is emptied so a new
                // survey date must be entered before saving.
                ovTXT_DataLevantamento.Text = null;
                ovTXT_DataLevantamento.Enabled = true;
            }
            else
            {
                ovTXT_TipoAnimal.Text = null;
                ovTXT_TipoAnimal.Enabled = true;
                ovTXT_DataLevantamento.Text = null;
                ovTXT_DataLevantamento.Enabled = true;
            }

        }
    }
}
