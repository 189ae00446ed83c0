/*
 * Edits the consultant's opinion text for the current partner, keeping the accepted text in the
 * static parecerConsultor rather than on the partner object. OnCreate shows that static text, or
 * the partner's stored parecerConsultor when the static value is null or empty. It also shows,
 * read-only, the name of the user who last changed the opinion. Salvar calls SalvarOuAtualizar
 * and, when that returns true, closes the screen with Result.Ok.
 */
using Android.App;
using Android.Content.PM;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.arquitetura.regras.parceiro;

namespace com.pelnedex.crm.activities.parceiro
{
    [Activity(Label = "ConsultaConsultorActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
	public class ConsultaConsultorActivity : CRMActivity
    {
        /// <summary>
        /// This field is static, so it outlives the screen and is shared by every instance. Once it
        /// is set, later opens show it instead of the partner's own text.
        /// </summary>
        public static string parecerConsultor;

        TableLayout ovTBL_Parent => FindViewById<TableLayout>(Resource.Id.ovTBL_Parent);
        EditText ovTXT_Observacao => FindViewById<EditText>(Resource.Id.ovTXT_Observacao);
        CustomFormEditText ovTXT_Usuario => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Usuario);

        public ConsultaConsultorActivity() : base(Resource.String.consulta_consultor, _habilitaMenu: false, _habilitaFotos: false) { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Returning here skips the layout, so none of the view properties are touched.
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.frm_consultor_cabec);

            ovTXT_Observacao.Text = parecerConsultor;
            if (string.IsNullOrEmpty(parecerConsultor))
            {
                ovTXT_Observacao.Text = RegraParceiro.parceiro.parecerConsultor;
            }

            ovTXT_Usuario.Text = RegraParceiro.parceiro.NomeUsuarioUltimaAlteracaoParecerConsultor;
            // Disabled so the last-editor name can't be edited here.
            ovTXT_Usuario.Enabled = false;

            // SalvarOuAtualizar later checks this same FormElements set.
            FormElements = el.ItensMenu(ovTBL_Parent, incluirEditText: false, incluirCheckBox: false, incluirRadioButton: false);
            fv.PrepareValidation(FormElements, RegraParceiro.parceiro.bloquearEdicao, true);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;

            MenuInflater.Inflate(Resource.Menu.salvar_form, menu);
            // Salvar is visible only while bloquearEdicao is false.
            menu.FindItem(Resource.Id.ovMnu_Salvar).SetVisible(!RegraParceiro.parceiro.bloquearEdicao);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The && means SalvarOuAtualizar runs only for the Salvar item. If it returns false,
            // the screen stays open.
            if (item.ItemId == Resource.Id.ovMnu_Salvar && SalvarOuAtualizar())
            {
                SetResult(Result.Ok);
                Finish();
            }

            return base.OnOptionsItemSelected(item);
        }

        public bool SalvarOuAtualizar()
        {
            if (!fv.Validate(FormElements)) return false;

            // Only the static field changes; RegraParceiro.parceiro.parecerConsultor keeps its old
            // value.
            parecerConsultor = ovTXT_Observacao.Text;

            return true;
        }
    }
}
