using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.Formulador;

namespace com.pelnedex.crm.activities.formulador
{
    /// <summary>
    /// A formula of the solver's result ("IndexFilial", "IndexFormula" as text, "LinhaProduto"):
    /// the nutrients asked for and obtained, and the kilograms of each raw material in a ton.
    /// </summary>
    [Activity(Label = "FormuladorResultadoDetalhadoFormulaActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class FormuladorResultadoDetalhadoFormulaActivity : CRMActivity
    {
        public FormuladorResultadoDetalhadoFormulaActivity() : base(Resource.String.formulador_visualizar_titulo, "")
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.formulador_visualizar_formula);
            int indexFilial;
            int.TryParse(Intent.GetStringExtra("IndexFilial"), out indexFilial);

            var resultado = Solver.Resultados.Find(r => r.Index == indexFilial);
            FindViewById<TextView>(Resource.Id.ovTXT_FormuladoFormulacao).Text = Intent.GetStringExtra("LinhaProduto");
            FindViewById<TextView>(Resource.Id.ovTXT_FormuladoParceiro).Text = RegraFormulador.ParceiroSelecionado?.nome;
            FindViewById<TextView>(Resource.Id.ovTXT_FormuladoCidade).Text = RegraFormulador.CidadeSelecionada?.Descricao;
            FindViewById<TextView>(Resource.Id.ovTXT_FormuladoData).Visibility = ViewStates.Gone;
            FindViewById<TextView>(Resource.Id.ovTXT_FormuladoFormula).Text = resultado?.Filial?.Descricao;

            Solver.DetalheFormula detalhe;
            if (!Solver.Detalhes.TryGetValue(indexFilial, out detalhe))
                detalhe = new Solver.DetalheFormula();
            FindViewById<ListView>(Resource.Id.ovLV_FormuladoNutrientes).Adapter = new FormuladorResultadoNutrienteAdapter(this, detalhe.Nutrientes);
            FindViewById<ListView>(Resource.Id.ovLV_FormuladoMateriasPrimas).Adapter = new FormuladorResultadoMateriaPrimaAdapter(this, detalhe.MateriasPrimas);
        }
    }
}
