/*
 * Edits the mill group data attached to a property, using the shared RegraPropriedade state.
 * OnCreate loads the form, fills unit-of-measure placeholders in the labels, and picks the group
 * to edit: the group already on RegraPropriedade.propriedade if there is one, otherwise a lookup
 * by the property id from the intent. Each production checkbox turns the required flag of its
 * quantity fields on or off and rebuilds validation. The picker popup writes the chosen mill's
 * group id into grupoUsina. The confirm menu item runs salvar, which validates, checks the area
 * limits, copies the fields into grupoUsina and passes it to RegraPropriedade.SalvarGrupoUsina; on
 * success the activity returns Ok and closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using CRM_Mobile.Data.com.pelnedex.arquitetura.regras.propriedade;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.usina;
using com.pelnedex.crm.arquitetura.cm;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;

namespace com.pelnedex.crm.activities.propriedade
{
    /// <summary>
    /// Orientation, screen size and keyboard changes are listed in ConfigurationChanges, so Android
    /// does not recreate the activity for them and grupoUsina and the typed values survive a
    /// rotation.
    /// </summary>
    [Activity(Label = "UsinaActivity"
        , ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class UsinaActivity : CRMActivity
    {
        #region Atributos compontes
        /// <summary>
        /// Every control property calls FindViewById on each access instead of caching the view, so
        /// these return usable views only after SetContentView has run in OnCreate.
        /// </summary>
        private CustomFormEditText ovTXT_GrupoUsina { get { return (CustomFormEditText)FindViewById(Resource.Id.ovTXT_GrupoUsina); } }
        private CustomFormEditText ovTXT_AreaTotal { get { return (CustomFormEditText)FindViewById(Resource.Id.ovTXT_AreaTotal); } }
        private CustomFormEditText ovTXT_AreaUsina { get { return (CustomFormEditText)FindViewById(Resource.Id.ovTXT_AreaUsina); } }
        private CustomFormEditText ovTXT_AreaFornecedoresCana { get { return (CustomFormEditText)FindViewById(Resource.Id.ovTXT_AreaFornecedoresCana); } }
        private CustomFormEditText ovTXT_NumeroFornecedoresCana { get { return (CustomFormEditText)FindViewById(Resource.Id.ovTXT_NumeroFornecedoresCana); } }
        private CustomFormEditText ovTXT_MoagemAnual { get { return (CustomFormEditText)FindViewById(Resource.Id.ovTXT_MoagemAnual); } }
        private CheckBox ovCMB_ProducaoEtanol { get { return (CheckBox)FindViewById(Resource.Id.ovCMB_ProducaoEtanol); } }
        private CheckBox ovCMB_ProducaoAcucar { get { return (CheckBox)FindViewById(Resource.Id.ovCMB_ProducaoAcucar); } }
        private CheckBox ovCMB_ProducaoEnergia { get { return (CheckBox)FindViewById(Resource.Id.ovCMB_ProducaoEnergia); } }
        private CustomFormEditText ovTXT_ProducaoEtanolAnidro { get { return (CustomFormEditText)FindViewById(Resource.Id.ovTXT_ProducaoEtanolAnidro); } }
        private CustomFormEditText ovTXT_ProducaoEtanolHidratado { get { return (CustomFormEditText)FindViewById(Resource.Id.ovTXT_ProducaoEtanolHidratado); } }
        private CustomFormEditText ovTXT_ProducaoAcucarTO { get { return (CustomFormEditText)FindViewById(Resource.Id.ovTXT_ProducaoAcucarTO); } }
        private CustomFormEditText ovTXT_ProducaoEnergiaKws { get { return (CustomFormEditText)FindViewById(Resource.Id.ovTXT_ProducaoEnergiaKws); } }

        /// <summary>
        /// Root table of the form; el.ItensMenu walks it to build FormElements, which label
        /// replacement and validation both use.
        /// </summary>
        private TableLayout ovParent { get { return FindViewById<TableLayout>(Resource.Id.ovFormulario); } }
        #endregion


        #region Atributos
        private long idParceiro;
        private long idPropriedade;
        private decimal? areaTotalPropriedade;
        public GrupoUsina grupoUsina;
        private Usina usina = new Usina();
        private IMenu menu;
        private string _descricaoUnidadeMedidaArea = null;
        /// <summary>
        /// Loaded lazily from MobileContext on first read; a null or empty value is requested again
        /// on the next read.
        /// </summary>
        private string descricaoUnidadeMedidaArea
        {
            get
            {
                if (string.IsNullOrEmpty(this._descricaoUnidadeMedidaArea))
                {
                    this._descricaoUnidadeMedidaArea = MobileContext.Instance.getUnidadeMedidaAreaConfig();
                }
                return this._descricaoUnidadeMedidaArea;
            }
            set
            {
                this._descricaoUnidadeMedidaArea = value;
            }
        }
        /// <summary>
        /// Options for the mill picker popup, loaded once in OnCreate from
        /// RegraPropriedade.ListaUsinas.
        /// </summary>
        private List<Usina> listUsina;
        #endregion

        public UsinaActivity() : base(Resource.Layout.form,"") { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // When FechandoActivity reports true, setup stops here, before the layout is set or
            // any control is looked up.
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.editform);

            // This must follow SetContentView, because ovParent looks up the table in the current
            // layout.
            FormElements = el.ItensMenu(ovParent, false, false, false);

            // Only items that have a label are visited; the unit placeholders in their text are
            // replaced with the configured area unit and the productivity unit abbreviation.
            foreach (ItemForm fe in FormElements.Where(s => s.Label != null))
            {
                fe.Label.Text = fe.Label.Text.ReplaceDC("MEDIDA_AREA", descricaoUnidadeMedidaArea);
                fe.Label.Text = fe.Label.Text.ReplaceDC("MEDIDA_AREAP", MobileContext.Instance.getUnidadeDeMedidaProdutividade().sigla);
            }
            ovCMB_ProducaoEtanol.Click += ovCMB_ProducaoEtanol_Click;
            ovCMB_ProducaoAcucar.Click += ovCMB_ProducaoAcucar_Click;
            ovCMB_ProducaoEnergia.Click += ovCMB_ProducaoEnergia_Click;
            ovTXT_GrupoUsina.Click += ovTXT_GrupoUsina_Click;


            listUsina = RegraPropriedade.ListaUsinas();

            // A missing extra becomes "0", so the lookups below run with property id 0;
            // Convert.ToInt64 throws FormatException on a non-numeric string.
            idPropriedade = Convert.ToInt64(Intent.GetStringExtra("IDPropriedade") ?? "0");
            fv.PrepareValidation(FormElements);

            // Taken together, the three branches give this rule: a non-null propriedade.grupoUsina
            // always wins, and only when it is null does the result of
            // BuscaGrupoUsina(idPropriedade) get used, which may also be null and leave the form
            // blank.
            if (RegraPropriedade.BuscaGrupoUsina(idPropriedade) == null && RegraPropriedade.propriedade.grupoUsina != null)
            {
                grupoUsina = RegraPropriedade.propriedade.grupoUsina;
            }
            else if (RegraPropriedade.BuscaGrupoUsina(idPropriedade) != null && RegraPropriedade.propriedade.grupoUsina != null)
            {
                grupoUsina = RegraPropriedade.propriedade.grupoUsina;
            }
            else
            {
                grupoUsina = RegraPropriedade.BuscaGrupoUsina(idPropriedade);
            }

            //Carrega aba Usina
            if (grupoUsina != null)
            {
                PreencheAbaUsina(grupoUsina);
            }

            // Called again after PreencheAbaUsina because filling the form can switch required
            // flags on, and the validator has to see them.
            fv.PrepareValidation(FormElements);
        }

        private void PreencheAbaUsina(GrupoUsina grupoUsina)
        {
            ovTXT_GrupoUsina.Text = grupoUsina.Usina.ToString();
            ovTXT_AreaTotal.Text = grupoUsina.Areatotal.Value.ToMetros();
            ovTXT_AreaUsina.Text = grupoUsina.AreaUsina.Value.ToMetros();
            ovTXT_MoagemAnual.Text = grupoUsina.MoagemAnual.Value.ToNumero(2);
            ovTXT_AreaFornecedoresCana.Text = grupoUsina.AreaFornecedoresCana.Value.ToMetros();
            ovTXT_NumeroFornecedoresCana.Text = grupoUsina.NumeroFornecedoresCana.ToNumero(0);
            // Optional production amounts show as empty text when null; the ethanol and sugar
            // amounts use two decimals and energy uses none.
            ovTXT_ProducaoEtanolAnidro.Text = grupoUsina.ProducaoEtanolAnidro != null ? grupoUsina.ProducaoEtanolAnidro.Value.ToNumero(2) : "";
            ovTXT_ProducaoEtanolHidratado.Text = grupoUsina.ProducaoEtanolHidratado != null ? grupoUsina.ProducaoEtanolHidratado.Value.ToNumero(2) : "";
            ovTXT_ProducaoAcucarTO.Text = grupoUsina.ProducaoAcucarTon != null ? grupoUsina.ProducaoAcucarTon.Value.ToNumero(2) : "";
            ovTXT_ProducaoEnergiaKws.Text = grupoUsina.GeracaoEnergiaKws != null ? grupoUsina.GeracaoEnergiaKws.Value.ToNumero(0) : "";


            // The required flag is only ever set to true here; when a production type is off, its
            // fields keep the required setting they already had.
            ovCMB_ProducaoEtanol.Checked = grupoUsina.ProducaoEtanol.Value;
            if (grupoUsina.ProducaoEtanol.Value)
            {
                ovTXT_ProducaoEtanolAnidro.attr_isRequired = true;
                ovTXT_ProducaoEtanolHidratado.attr_isRequired = true;
            }


            ovCMB_ProducaoAcucar.Checked = grupoUsina.ProducaoAcucar.Value;
            if (grupoUsina.ProducaoAcucar.Value)
            {
                ovTXT_ProducaoAcucarTO.attr_isRequired = true;
            }

            ovCMB_ProducaoEnergia.Checked = grupoUsina.GeracaoEnergia.Value;
            if (grupoUsina.GeracaoEnergia.Value)
            {
                ovTXT_ProducaoEnergiaKws.attr_isRequired = true;
            }
        }

        /// <summary>
        /// Android toggles a CheckBox before it raises Click, so Checked already holds the new
        /// state here.
        /// </summary>
        private void ovCMB_ProducaoEtanol_Click(object sender, EventArgs e)
        {
            if (ovCMB_ProducaoEtanol.Checked)
            {
                ovTXT_ProducaoEtanolAnidro.attr_isRequired = true;
                ovTXT_ProducaoEtanolHidratado.attr_isRequired = true;
            }
            else
            {
                ovTXT_ProducaoEtanolAnidro.attr_isRequired = false;
                ovTXT_ProducaoEtanolHidratado.attr_isRequired = false;
            }
            // Rebuilds validation so the changed required flags apply to the next Validate call in
            // salvar.
            fv.PrepareValidation(FormElements);
        }

        private void ovCMB_ProducaoAcucar_Click(object sender, EventArgs e)
        {
            if (ovCMB_ProducaoAcucar.Checked)
            {
                ovTXT_ProducaoAcucarTO.attr_isRequired = true;
            }
            else
            {
                ovTXT_ProducaoAcucarTO.attr_isRequired = false;
            }
            fv.PrepareValidation(FormElements);
        }

        private void ovCMB_ProducaoEnergia_Click(object sender, EventArgs e)
        {
            if (ovCMB_ProducaoEnergia.Checked)
            {
                ovTXT_ProducaoEnergiaKws.attr_isRequired = true;
            }
            else
            {
                ovTXT_ProducaoEnergiaKws.attr_isRequired = false;
            }
            fv.PrepareValidation(FormElements);
        }



        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.confirmar, menu);
            // The inflated menu is kept in a field; the confirm item is made visible explicitly.
            this.menu = menu;

            menu.FindItem(Resource.Id.mn_confirmar).SetVisible(true);
            return base.OnCreateOptionsMenu(menu);
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Only the confirm item is handled. When salvar returns false the activity stays open,
            // and the base handler is called in every case.
            if (item.ItemId == Resource.Id.mn_confirmar)
            {
                if (salvar())
                {
                    this.SetResult(Result.Ok);
                    Finish();
                }
            }
            return base.OnOptionsItemSelected(item);
        }

        private void ovTXT_GrupoUsina_Click(object sender, EventArgs e)
        {
            // Creating an empty group here gives the selection callback an object to store the
            // chosen group id in when no group was loaded.
            if (grupoUsina == null)
                grupoUsina = new GrupoUsina();
            abreSeletorPopup(Resource.Layout.seletor_dialog, listUsina, (View)sender, (object s1, AdapterView.ItemClickEventArgs e1) =>
            {
                // The clicked item is cast to Usina; its description is shown in the field and its
                // idGrupoUsina replaces the group id being edited, while the usina field keeps the
                // last selection.
                var item = e1.Parent.GetItemAtPosition(e1.Position);
                usina = ObjectTypeHelper.Cast<Usina>(item);
                ovTXT_GrupoUsina.Text = usina.descricao;
                grupoUsina.IdGrupoUsina = usina.idGrupoUsina;
            }, () => DBNull.Value);
        }

        /// <summary>
        /// Returns false when validation or an area check fails, which keeps the screen open.
        /// After the save call it returns what result.Item1 reports, and result.Item2 is shown.
        /// </summary>
        private bool salvar()
        {
            // Validation runs first, using the required flags that the checkbox handlers set.
            if (!fv.Validate(FormElements))
                return false;

            //Texto Area total e área usina
            var areaTotal =  ovTXT_AreaTotal.Text.ToDecimal().Value;
            var areaUsina = ovTXT_AreaUsina.Text.ToDecimal().Value;
            // Example: with a property area of 100 and an entered total area of 120, the message
            // is shown and the save is refused.
            if (areaTotal > RegraPropriedade.propriedade.areaTotal)
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.msg_active_activity_areatotal_alert), DCMessagePosition.Bottom);
                return false;
            }
            // Example: with a total area of 100 and a mill area of 110, the save is refused; equal
            // values pass both checks.
            if (areaUsina > areaTotal)
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.msg_active_activity_areacoletada_alert), DCMessagePosition.Bottom);
                return false;
            }


            // The mill name is taken from the field text, which is either the loaded group's Usina
            // value or the description of the chosen mill.
            grupoUsina.Usina = ovTXT_GrupoUsina.Text;
            grupoUsina.Areatotal = ovTXT_AreaTotal.Text.ToDecimal().Value;
            grupoUsina.AreaUsina = ovTXT_AreaUsina.Text.ToDecimal().Value;
            grupoUsina.MoagemAnual = ovTXT_MoagemAnual.Text.ToDecimal().Value;
            grupoUsina.AreaFornecedoresCana = ovTXT_AreaFornecedoresCana.Text.ToDecimal().Value;
            grupoUsina.NumeroFornecedoresCana = ovTXT_NumeroFornecedoresCana.Text.ToDecimal().Value;
            grupoUsina.ProducaoEtanol = ovCMB_ProducaoEtanol.Checked;
            // A blank or unparsable amount is stored as null, so turning a production type off and
            // clearing its field saves no value.
            grupoUsina.ProducaoEtanolAnidro = ovTXT_ProducaoEtanolAnidro.Text.ToDecimal() == null ? null : ovTXT_ProducaoEtanolAnidro.Text.ToDecimal();
            grupoUsina.ProducaoEtanolHidratado = ovTXT_ProducaoEtanolHidratado.Text.ToDecimal() == null ? null : ovTXT_ProducaoEtanolHidratado.Text.ToDecimal();
            grupoUsina.ProducaoAcucar = ovCMB_ProducaoAcucar.Checked;
            grupoUsina.ProducaoAcucarTon = ovTXT_ProducaoAcucarTO.Text.ToDecimal() == null ? null : ovTXT_ProducaoAcucarTO.Text.ToDecimal();
            grupoUsina.GeracaoEnergia = ovCMB_ProducaoEnergia.Checked;
            grupoUsina.GeracaoEnergiaKws = ovTXT_ProducaoEnergiaKws.Text.ToDecimal() == null ? null : ovTXT_ProducaoEnergiaKws.Text.ToDecimal();

            // Item1 of the returned tuple reports success and Item2 holds the message, which is
            // shown whether or not the save succeeded.
            var result = RegraPropriedade.SalvarGrupoUsina(grupoUsina);
            DCUtils.MostraMensagem(string.Empty, result.Item2, DCMessagePosition.Bottom);
            return result.Item1;
        }

    }
}
