using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using com.pelnedex.crm.adapters.Formulador;
using CRM.Entidades.entidades;

namespace com.pelnedex.crm.activities.formulador
{
    /// <summary>
    /// The nutrients the formulation asks for (RegraFormulador.Nutrientes: N, PCNA and K above
    /// zero, in that order) with the percentage asked for each.
    /// </summary>
    [Activity(Label = "FormuladorNutrientesActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class FormuladorNutrientesActivity : CRMActivity
    {
        ListView ovLV_FormuladorSeletor => FindViewById<ListView>(Resource.Id.ovLV_FormuladorSeletor);

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.formulador_seletor_lista);
            Title = GetString(Resource.String.formulador_nutrientes);

            RegraFormulador.Nutrientes.ResetOrdem();
            var nutrientes = RegraFormulador.Nutrientes.GetOrdem()
                .Select(n => new ResultadoPorNutriente { Nutriente = n.Nutriente, Requisitado = n.Quantidade })
                .ToList();
            ovLV_FormuladorSeletor.Adapter = new FormuladorResultadoNutrienteAdapter(this, nutrientes);
        }
    }
}
