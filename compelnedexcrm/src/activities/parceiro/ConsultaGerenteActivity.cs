/*
 * Shows and edits the manager's opinion text for the partner held in RegraParceiro.parceiro. On
 * creation the text box is filled from the static parecerGerente, or from the partner's stored
 * opinion when that field is null or empty, and the last editor's name is shown read-only. Saving
 * validates the form and, only if it passes, copies the text into parecerGerente and closes with
 * Result.Ok; this activity does not write the text to the partner object.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.arquitetura.regras.parceiro;

namespace com.pelnedex.crm.activities.parceiro
{
    [Activity(Label = "ConsultaGerenteActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
	public class ConsultaGerenteActivity : CRMActivity
	{
		/// <summary>
		/// Static, so the saved text outlives this activity instance; it is the only way the edited
		/// text leaves this screen, and it takes priority over the partner's stored opinion the
		/// next time the screen opens.
		/// </summary>
		public static string parecerGerente;

		private TableLayout ovTBL_Parent => FindViewById<TableLayout>(Resource.Id.tblParent);
		private EditText ovTXT_Observacao => FindViewById<EditText>(Resource.Id.edtxt_Observacao);
		private CustomFormEditText ovTXT_Usuario => FindViewById<CustomFormEditText>(Resource.Id.ttxt_Usuario);

		public ConsultaGerenteActivity() : base(Resource.Layout.activity_consultagerente)
		{

		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			if (FechandoActivity())
				return;

			// Create your application here
			this.SetContentView(Resource.Layout.ConsultaGerente);

            ovTXT_Observacao.Text = parecerGerente;
            // Example: after an earlier save of "ok" the box shows "ok"; with null or "" it shows
            // the partner's stored opinion instead.
            if (string.IsNullOrEmpty(parecerGerente))
                ovTXT_Observacao.Text = RegraParceiro.parceiro.parecerGerente;

            ovTXT_Usuario.Text = RegraParceiro.parceiro.NomeUsuarioUltimaAlteracaoParecerGerente;
            ovTXT_Usuario.Enabled = false;
            // FormElements must be collected before PrepareValidation, and SalvarOuAtualizar later
            // validates this same list; the partner's edit lock is passed as bloqueia.
            FormElements = el.ItensMenu(ovTBL_Parent);
            fv.PrepareValidation(FormElements, bloqueia: RegraParceiro.parceiro.bloquearEdicao);
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			if (FechandoActivity())
				return false;
			MenuInflater.Inflate(Resource.Menu.MenuDefault, menu);
			// The save action is hidden while the partner is locked for editing.
			menu.FindItem(Resource.Id.action_menu_salvar).SetVisible(!RegraParceiro.parceiro.bloquearEdicao);
			return base.OnCreateOptionsMenu(menu);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if (item.ItemId == Resource.Id.action_menu_salvar)
			{
				// On failed validation the screen stays open and no result is set.
				if (SalvarOuAtualizar())
				{
					SetResult(Result.Ok);
					Finish();
				}
			}
			return base.OnOptionsItemSelected(item);
		}

		public bool SalvarOuAtualizar()
		{
			// On failure parecerGerente keeps its previous value.
			if (!fv.Validate(FormElements))
				return false;

			parecerGerente = ovTXT_Observacao.Text;

			return true;
		}
	}
}
