using System;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.domain.planodeinsumo;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.originacao
{
    /// <summary>
    /// Origination by goal (PLANOSAFRA_FORMATODEORIGINACAO other than "2"): the share of the
    /// plan's forecast production to deliver under CIF, FOB and third-party freight, kept on the
    /// plan of the current visit (metaCif, metaFob, metaTerceiro) and stored when the season plan
    /// is saved. Extras as for ConsultaOriginacaoActivity (idPlanoInsumo, siglasafra, IDSafra,
    /// acao); "consultar" opens it read-only.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, Label = "OriginacaoMetaActivity")]
    public class OriginacaoMetaActivity : CRMActivity
    {
        private PlanoDeInsumo planoDeInsumo;
        private string acao = "";

        TableLayout ovParent => FindViewById<TableLayout>(Resource.Id.ovParent);
        TextView ovLBL_ProducaoTotal => FindViewById<TextView>(Resource.Id.ovLBL_ProducaoTotal);
        CustomFormEditText ovTXT_ProducaoTotal => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ProducaoTotal);
        CustomFormEditText ovTXT_MetaCif => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_MetaCif);
        CustomFormEditText ovTXT_MetaFob => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_MetaFob);
        CustomFormEditText ovTXT_MetaTerceiro => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_MetaTerceiro);

        public OriginacaoMetaActivity() : base("Originação", "", false, false) { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;
            SetContentView(Resource.Layout.originacao_meta);

            if (!string.IsNullOrEmpty(Intent.GetStringExtra("acao")))
                acao = Intent.GetStringExtra("acao");

            if (!string.IsNullOrEmpty(Intent.GetStringExtra("idPlanoInsumo")))
            {
                long idPlanoInsumo = Convert.ToInt64(Intent.GetStringExtra("idPlanoInsumo"));
                planoDeInsumo = RegraAtendimento.atendimento?.listPlanoDeInsumo?.FirstOrDefault(s => s.idPlanoDeInsumo == idPlanoInsumo);
            }

            ovLBL_ProducaoTotal.Text = "Prod. Total (" + Intent.GetStringExtra("siglasafra") + ")";

            FormElements = el.ItensMenu(ovParent);
            fv.PrepareValidation(FormElements, "consultar".Equals(acao));

            if (planoDeInsumo != null)
            {
                ovTXT_ProducaoTotal.Text = planoDeInsumo.produtividadePrevistaTotal.GetValueOrDefault().ToNumero(3, false, false, false);
                ovTXT_MetaCif.Text = planoDeInsumo.metaCif?.ToString();
                ovTXT_MetaFob.Text = planoDeInsumo.metaFob?.ToString();
                ovTXT_MetaTerceiro.Text = planoDeInsumo.metaTerceiro?.ToString();
            }
            ovTXT_ProducaoTotal.Enabled = false;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;
            MenuInflater.Inflate(Resource.Menu.form, menu);
            menu.FindItem(Resource.Id.menu_add).SetVisible(false);
            menu.FindItem(Resource.Id.menu_remove).SetVisible(false);
            menu.FindItem(Resource.Id.menu_save).SetVisible(planoDeInsumo != null && !"consultar".Equals(acao));
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.menu_save)
                Salvar();
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Each goal is a percentage from 0 to 100 and together they cannot pass 100%.
        /// </summary>
        private void Salvar()
        {
            if (!fv.Validate(FormElements))
                return;

            decimal? cif = ovTXT_MetaCif.Text.ToDecimal();
            decimal? fob = ovTXT_MetaFob.Text.ToDecimal();
            decimal? terceiro = ovTXT_MetaTerceiro.Text.ToDecimal();

            if (new[] { cif, fob, terceiro }.Any(x => x < 0 || x > 100)
                || cif.GetValueOrDefault() + fob.GetValueOrDefault() + terceiro.GetValueOrDefault() > 100)
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.originacao_meta_percentual_invalido));
                return;
            }

            planoDeInsumo.metaCif = cif;
            planoDeInsumo.metaFob = fob;
            planoDeInsumo.metaTerceiro = terceiro;
            SetResult(Result.Ok);
            Finish();
        }
    }
}
