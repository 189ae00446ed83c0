/*
 * Lets the user create, edit or delete one planted area belonging to the partner held in
 * RegraParceiro.parceiro. OnCreate reads an optional idArea extra, loads that record through
 * RegraArea and fills the crop, area, leased area and share boxes; without the extra a blank Area
 * is edited. The crop box opens a picker over the crop list loaded once in OnCreate, and the
 * chosen Cultura stays in a field until save. The save action runs SalvarOuAtualizar, which copies
 * the boxes and a resolved unit of measure into the Area and sends it to RegraArea, closing with
 * Result.Ok only when that succeeds; a confirmed delete also closes with Result.Ok.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.area;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.contracts.area;
using com.pelnedex.crm.contracts.cultura;
using com.pelnedex.crm.domain.area;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.domain.cultura;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.utils;
using System;
using System.Collections.Generic;
using System.Linq;
using Java.Lang;

namespace com.pelnedex.crm.activities.parceiro
{
    [Activity(Label = "AreaActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class AreaActivity : CRMActivity
    {
        private string _descricaoUnidadeMedidaArea;
        private string descricaoUnidadeMedidaArea
        {
            get
            {
                // Loaded lazily from MobileContext; an empty result is fetched again on the next
                // read.
                if (string.IsNullOrEmpty(_descricaoUnidadeMedidaArea))
                {
                    _descricaoUnidadeMedidaArea = MobileContext.Instance.getUnidadeMedidaAreaConfig();
                }
                return _descricaoUnidadeMedidaArea;
            }
            set { _descricaoUnidadeMedidaArea = value; }
        }
        IAreaRepository areaDAO = global::com.pelnedex.crm.arquitetura.repository.area.AreaRepository.Instance;
        ICulturaRepository culturaDAO = global::com.pelnedex.crm.arquitetura.repository.cultura.CulturaRepository.Instance;
        Parceiro parceiro = new Parceiro();
        Area area = new Area();
        Cultura cultura = new Cultura();
        List<Cultura> listCultura = new List<Cultura>();
        /// <summary>
        /// Read once per activity instance; "0" hides the leased area row, and "1" enables filling
        /// and saving it.
        /// </summary>
        string AREA_ARRENDADA = DCUtils.GetValorConfiguracao(DCConfiguracao.AREA_ARRENDADA);

        private TableLayout ovParent { get { return FindViewById<TableLayout>(Resource.Id.ParentTL); } }
        private LinearLayout ovEmpty { get { return FindViewById<LinearLayout>(Resource.Id.Empty); } }
        #region [Campos]
        private LinearLayout ovLBL_AreaArrendada { get { return FindViewById<LinearLayout>(Resource.Id.LLAreaArrendada); } }
        private EditText ovTXT_Cultura { get { return FindViewById<EditText>(Resource.Id.TXTCultura); } }
        private EditText ovTXT_Area { get { return FindViewById<EditText>(Resource.Id.TXTArea); } }
        private EditText ovTXT_AreaArrendada { get { return FindViewById<EditText>(Resource.Id.TXTAreaArrendada); } }
        private EditText ovTXT_Participacao { get { return FindViewById<EditText>(Resource.Id.TXTParticipacao); } }
        #endregion
        private Android.App.AlertDialog.Builder builder;
        public AreaActivity() : base(Resource.String.title_area)
        {
            // The partner being edited is shared static state; the area is saved under its
            // idParceiro and its bloquearEdicao flag locks the form and hides the toolbar actions.
            parceiro = RegraParceiro.parceiro;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity()) return;
            SetContentView(Resource.Layout.area_activity);

            // Gathers the form's input rows so the validator and the label text replacement below
            // can walk them.
            FormElements = el.ItensMenu(ovParent, false);
            if (AREA_ARRENDADA == "0")
                ovLBL_AreaArrendada.Visibility = ViewStates.Gone;

            listCultura = culturaDAO.findCulturas();
            ovTXT_Cultura.Click += ovTXT_Area_Click;

            // The id arrives as text; with no extra, idArea stays 0 and the screen works on a new
            // Area.
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("idArea")))
            {
                area.idArea = Convert.ToInt64(Intent.GetStringExtra("idArea"));
            }

            if (area.idArea != 0)
            {
                //identifica existencia da area na base de dados
                var _area = RegraArea.FindArea(this.area.idArea);
                // The lookup's message is shown before its success flag is checked, so the user
                // sees it either way; on failure the fields stay blank.
                DCUtils.MostraMensagem($@"", $@"{_area.Item3}");
                if (!_area.Item2)
                    return;

                area = _area.Item1;
                // If the stored crop is no longer in listCultura, the area's own crop data is used.
                cultura = listCultura.Where(s => s.idCultura == area.idCultura).FirstOrDefault()
                    ?? new Cultura { descricao = area.cultura_descricao };

                // Copied explicitly so that a fallback Cultura built only from the description
                // still carries the stored id, and a save without a new pick writes the same crop
                // back.
                cultura.idCultura = area.idCultura;
                ovTXT_Cultura.Text = area.cultura_descricao;
                ovTXT_Area.Text = area.area.ToMetros();
                if (AREA_ARRENDADA == "1")
                    ovTXT_AreaArrendada.Text = area.areaArrendada.ToMetros();
                ovTXT_Participacao.Text = area.participacao.ToPercentual(plusSymbol: false);
            }

            foreach (var item in FormElements)
            {
                // Each label's MEDIDA_AREA token is replaced with the unit description, so labels
                // show the configured area unit.
                item.Label.Text = item.Label.Text.ReplaceDC("MEDIDA_AREA", descricaoUnidadeMedidaArea);
            }

            // Passing bloquearEdicao puts the fields in read-only mode for a locked partner.
            fv.PrepareValidation(FormElements, parceiro.bloquearEdicao, true);

        }



        private void ovTXT_Area_Click(object sender, EventArgs e)
        {
            // Despite its name, this handler is attached to the crop box; picking an item replaces
            // the cultura that SalvarOuAtualizar copies into the area.
            abreSeletorPopup(Resource.String.txt_title_cultura, listCultura, (View)sender, (s1, e1) =>
            {
                var a = e1.Parent.GetItemAtPosition(e1.Position);
                cultura = a.Cast<Cultura>();
                (sender as EditText).Text = cultura.descricao;
            },
            () => DBNull.Value);
        }
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;

            MenuInflater.Inflate(Resource.Menu.toolbar_main_menu, menu);
            // Delete is offered only for an area loaded from storage, since a new one has nothing
            // to remove.
            if (area.idArea != 0)
                menu.FindItem(Resource.Id.action_delete).SetVisible(!parceiro.bloquearEdicao);
            menu.FindItem(Resource.Id.action_save).SetVisible(!parceiro.bloquearEdicao);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_delete:
                    {
                        // Only the positive button deletes; the activity then shows RegraArea's
                        // message and closes with Ok without reading the delete's success flag.
                        abreConfirmacao(ref builder, Resource.String.btnExcluir, Resource.String.excluir_confirmation, (s1, e1) =>
                        {
                            var retorno = RegraArea.Excluir(area.idArea);
                            DCUtils.MostraMensagem($@"", $@"{retorno.Item2}");
                            SetResult(Result.Ok);
                            Finish();

                        }, (s1, e1) => { });
                        break;
                    }
                case Resource.Id.action_save:
                    {
                        // A failed validation or save leaves the activity open with the user's
                        // input intact.
                        if (SalvarOuAtualizar())
                        {
                            SetResult(Result.Ok);
                            Finish();
                        }
                        break;
                    }
            }
            return base.OnOptionsItemSelected(item);
        }

        public bool SalvarOuAtualizar()
        {
            // Nothing is written to area when validation fails.
            if (!fv.Validate(FormElements)) return false;

            area.idParceiro = parceiro.idParceiro;
            area.idCultura = cultura.idCultura;
            area.cultura_descricao = cultura.descricao;

            // An empty box leaves the value the loaded record or new Area already held.
            if (ovTXT_Area.Text != "")
                area.area = ovTXT_Area.Text.ToDecimal().Value;

            if (AREA_ARRENDADA == "1" && ovTXT_AreaArrendada.Text != "")
                area.areaArrendada = ovTXT_AreaArrendada.Text.ToDecimal().Value;

            // The unit id is taken from the AREA configuration, then from the AREA parameter, then
            // from the MobileContext default; for example, an empty configuration value and a
            // parameter of "5" give unit 5.
            var _config = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.AREA);
            long? idUnidadeDeMedida;

            if (string.IsNullOrEmpty(_config?.valor))
            {
                string auxIdUnidadeMedida = DCParametro.getParameterValue("AREA");
                if (string.IsNullOrEmpty(auxIdUnidadeMedida))
                    idUnidadeDeMedida = MobileContext.Instance.getUnidadeDeMedidaArea().idUnidadeDeMedida;
                else
                    idUnidadeDeMedida = Convert.ToInt64(auxIdUnidadeMedida);
            }
            else
                idUnidadeDeMedida = Convert.ToInt64(_config.valor);

            area.idUnidadeMedida = idUnidadeDeMedida.Value;

            if (ovTXT_Participacao.Text != "")
                area.participacao = ovTXT_Participacao.Text.ToDecimal().Value;
            // Item1 of the result is the success flag returned to the caller and Item2 is the
            // message shown to the user.
            var retorno = RegraArea.SalvarOuAtualizar(area);

            DCUtils.MostraMensagem($@"", $@"{retorno.Item2}");
            return retorno.Item1;
        }
    }
}
