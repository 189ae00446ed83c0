using System.Linq;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;

using com.pelnedex.crm.adapters.Formulador;

namespace com.pelnedex.crm.activities.formulador
{
    /// <summary>
    /// The formulator's product lines (RegraFormulador.LinhasProduto, loaded by FormuladorActivity), one of
    /// them ticked: a tap ticks that one and unticks the rest, then the screen closes and
    /// FormuladorActivity reads the ticked one back.
    /// </summary>
    [Activity(Label = "FormuladorLinhaProdutoActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class FormuladorLinhaProdutoActivity : CRMActivity
    {
        ListView ovLV_FormuladorSeletor => FindViewById<ListView>(Resource.Id.ovLV_FormuladorSeletor);

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.formulador_seletor_lista);
            Title = GetString(Resource.String.ProductLineHorticaltureCulture60);

            var itens = RegraFormulador.LinhasProduto ?? new System.Collections.Generic.List<CRM.Entidades.entidades.LinhaProduto>();
            ovLV_FormuladorSeletor.Adapter = new FormuladorLinhaProdutoAdapter(this, itens);
            ovLV_FormuladorSeletor.ItemClick += (s, e) =>
            {
                foreach (var item in itens)
                    item.Checked = false;
                itens[e.Position].Checked = true;

                SetResult(Result.Ok);
                Finish();
            };
        }
    }
}
