using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using com.pelnedex.crm.adapters.Formulador;

namespace com.pelnedex.crm.activities.formulador
{
    /// <summary>
    /// The solver's result (Solver.Resultados): one line a distribution centre with its freight
    /// and cost a ton; a tap opens the centre's formula (FormuladorResultadoInicialAdapter).
    /// </summary>
    [Activity(Label = "FormuladorResultadoInicialActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class FormuladorResultadoInicialActivity : CRMActivity
    {
        ListView ovLV_FormuladorSeletor => FindViewById<ListView>(Resource.Id.ovLV_FormuladorSeletor);

        public FormuladorResultadoInicialActivity() : base(Resource.String.formulador_resultado_titulo, "")
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.formulador_seletor_lista);
            var adapter = new FormuladorResultadoInicialAdapter(this, Solver.Resultados);
            ovLV_FormuladorSeletor.Adapter = adapter;
            ovLV_FormuladorSeletor.OnItemClickListener = adapter;
        }
    }
}
