using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;

using com.pelnedex.crm.adapters.Formulador;
using CRM.Entidades.entidades;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.formulador
{
    /// <summary>
    /// The formulator's distribution centres (RegraFormulador.Filiais), each tapped in or out.
    /// Under CIF ("freteFOB" false) FormuladorActivity has already loaded and ticked every centre
    /// of the packaging; under FOB the list starts empty, so the centres serving the ticked
    /// packaging are loaded here, none ticked. FormuladorActivity reads the ticked ones back when
    /// the screen closes.
    /// </summary>
    [Activity(Label = "FormuladorCentroDistribuicaoActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class FormuladorCentroDistribuicaoActivity : CRMActivity
    {
        ListView ovLV_FormuladorSeletor => FindViewById<ListView>(Resource.Id.ovLV_FormuladorSeletor);

        protected override async void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.formulador_seletor_lista);
            Title = GetString(Resource.String.DistributionCenter);

            if (RegraFormulador.Filiais == null && Intent.GetBooleanExtra("freteFOB", false))
            {
                var IDEmbalagem = RegraFormulador.Embalagens?.FirstOrDefault(f => f.Checked)?.IDEmbalagem;
                if (IDEmbalagem.HasValue)
                    RegraFormulador.Filiais = await new FilialBO().GetFiliaisDaEmpresaDoUsuarioPorEmbalagemAsync(IDEmbalagem, true, true);
            }
            RegraFormulador.Filiais = RegraFormulador.Filiais ?? new List<Filial>();

            var adapter = new FormuladorFilialAdapter(this, RegraFormulador.Filiais);
            ovLV_FormuladorSeletor.Adapter = adapter;
            ovLV_FormuladorSeletor.ItemClick += (s, e) =>
            {
                var filial = RegraFormulador.Filiais[e.Position];
                filial.Checked = !filial.Checked;
                adapter.NotifyDataSetChanged();
            };
        }

        public override void OnBackPressed()
        {
            SetResult(Result.Ok);
            base.OnBackPressed();
        }
    }
}
