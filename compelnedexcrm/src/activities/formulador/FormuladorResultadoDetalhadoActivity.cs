using System.Collections.Generic;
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
    /// A centre's formula of the solver's result ("IndexFilial", "IndexFormula"): its value a ton
    /// for the product line formulated; a tap opens the formula's nutrients and raw materials
    /// (FormuladorResultadoDetalhado2Adapter).
    /// </summary>
    [Activity(Label = "FormuladorResultadoDetalhadoActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class FormuladorResultadoDetalhadoActivity : CRMActivity
    {
        ListView ovLV_FormuladorSeletor => FindViewById<ListView>(Resource.Id.ovLV_FormuladorSeletor);

        public FormuladorResultadoDetalhadoActivity() : base(Resource.String.formulador_resultado_detalhado_titulo, "")
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.formulador_seletor_lista);
            int indexFilial = Intent.GetIntExtra("IndexFilial", 0);
            int indexFormula = Intent.GetIntExtra("IndexFormula", 0);

            var resultado = Solver.Resultados.FirstOrDefault(r => r.Index == indexFilial);
            var formula = resultado?.Formulas?.FirstOrDefault(f => f.Index == indexFormula);
            var linhas = new List<DetalheFormulaPorLinhaProduto>();
            if (formula != null)
            {
                Title = resultado.Filial?.Descricao;
                linhas.Add(new DetalheFormulaPorLinhaProduto
                {
                    IndexFilial = indexFilial.ToString(),
                    IndexFormula = indexFormula.ToString(),
                    LinhaProduto = RegraFormulador.LinhaProdutoSelecionada?.Descricao,
                    Valor = formula.ValorTotal ?? 0m
                });
            }

            var adapter = new FormuladorResultadoDetalhado2Adapter(this, linhas);
            ovLV_FormuladorSeletor.Adapter = adapter;
            ovLV_FormuladorSeletor.OnItemClickListener = adapter;
        }
    }
}
