using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using com.pelnedex.crm.adapters.Formulador;
using CRM.DAO.dao;
using CRM.Entidades.entidades;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.formulador
{
    /// <summary>
    /// A saved formulation (FormuladorDAO.Formulado, set by the formulations list before it opens
    /// this screen): its formulation, partner, city and date, and its chosen formula (the first
    /// one when none is chosen) with the nutrients asked for and obtained and the raw materials
    /// it takes.
    /// </summary>
    [Activity(Label = "FormuladorVisualizarFormulaActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class FormuladorVisualizarFormulaActivity : CRMActivity
    {
        public FormuladorVisualizarFormulaActivity() : base(Resource.String.formulador_visualizar_titulo, "")
        {
        }

        protected override async void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.formulador_visualizar_formula);

            var formulado = FormuladorDAO.Formulado;
            if (formulado == null)
            {
                Finish();
                return;
            }

            FindViewById<TextView>(Resource.Id.ovTXT_FormuladoFormulacao).Text = formulado.Formulacao ?? formulado.Codificacao;
            FindViewById<TextView>(Resource.Id.ovTXT_FormuladoParceiro).Text = formulado.Parceiro;
            FindViewById<TextView>(Resource.Id.ovTXT_FormuladoCidade).Text = formulado.Cidade;
            FindViewById<TextView>(Resource.Id.ovTXT_FormuladoData).Text = formulado.DataHora.ToString("dd/MM/yyyy HH:mm");

            var bo = new FormuladorBO();
            var formulas = await bo.GetFormulasAsync(formulado.IDFormulador);
            var formula = formulas.FirstOrDefault();
            if (formula == null)
            {
                FindViewById<TextView>(Resource.Id.ovTXT_FormuladoFormula).Text = GetString(Resource.String.formulador_sem_formula);
                return;
            }

            FindViewById<TextView>(Resource.Id.ovTXT_FormuladoFormula).Text = GetString(Resource.String.formulador_formula_filial,
                formulado.Filial ?? formula.IDFilial?.ToString(), (formula.ValorFinal ?? formula.Valor ?? 0m).ToString("N2"));
            FindViewById<ListView>(Resource.Id.ovLV_FormuladoNutrientes).Adapter =
                new FormuladorResultadoNutrienteAdapter(this, await bo.GetResultadoPorNutrienteAsync(formula.IDFormulador_Formula) ?? new List<ResultadoPorNutriente>());
            FindViewById<ListView>(Resource.Id.ovLV_FormuladoMateriasPrimas).Adapter =
                new FormuladorResultadoMateriaPrimaAdapter(this, await bo.GetResultadoPorMateriaPrimaAsync(formula.IDFormulador_Formula) ?? new List<ResultadoPorMateriaPrima>());
        }
    }
}
