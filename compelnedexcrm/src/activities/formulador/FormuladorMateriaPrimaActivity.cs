using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using com.pelnedex.crm.adapters.Formulador;
using com.pelnedex.crm.utils;
using CRM.Entidades.entidades;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.formulador
{
    /// <summary>
    /// The raw materials the formulation may use (RegraFormulador.Produtos; all the raw materials
    /// of the chosen product line when none were loaded yet), each ticked or not with a tap. The
    /// ticked ones are the ones the solver mixes; the screen closes with Ok.
    /// </summary>
    [Activity(Label = "FormuladorMateriaPrimaActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class FormuladorMateriaPrimaActivity : CRMActivity
    {
        ListView ovLV_FormuladorSeletor => FindViewById<ListView>(Resource.Id.ovLV_FormuladorSeletor);

        protected override async void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.formulador_seletor_lista);
            Title = GetString(Resource.String.formulador_materias_primas);

            if (RegraFormulador.Produtos == null)
            {
                if (RegraFormulador.LinhaProdutoSelecionada == null)
                {
                    DroidUtils.MostraMensagem(GetString(Resource.String.formulador_informe_linha));
                    Finish();
                    return;
                }
                RegraFormulador.Produtos = await new MateriaPrimaBO().GetMateriaPrimaFormuladorAsync(RegraFormulador.LinhaProdutoSelecionada.IDLinhaProduto);
            }

            var itens = RegraFormulador.Produtos ?? new List<MateriaPrima>();
            var adapter = new FormuladorMateriaPrimaSeletorAdapter(this, itens);
            ovLV_FormuladorSeletor.Adapter = adapter;
            ovLV_FormuladorSeletor.ItemClick += (s, e) =>
            {
                itens[e.Position].Checked = !itens[e.Position].Checked;
                adapter.NotifyDataSetChanged();
            };
            SetResult(Result.Ok);
        }
    }
}
