/*
 * Lets the user edit a justification text and return it to the calling screen. The field is
 * prefilled from the "justificativa" intent extra. Choosing the save menu item sends the text back
 * under the same extra key with Result.Ok and finishes. Both saving and the back key are refused
 * while the field is empty, and a blank-field warning is shown instead.
 */
using System;
using Android.Widget;
using Android.App;
using Android.OS;
using Android.Content.PM;
using Android.Content;
using Android.Views;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.activities.justificativa
{
    [Activity(Label = "JustificativaActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class JustificativaActivity : CRMActivity
    {
		public JustificativaActivity() : base(Resource.String.ccm_Justificativa, "Justificativa", false, false) { }

        /// <summary>
        /// Looks the view up on every access, so it only works after SetContentView has run in
        /// OnCreate.
        /// </summary>
        private EditText ovTXT_Justificativa { get { return FindViewById<EditText>(Resource.Id.TXT_Justificativa); } }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            //Caso tenha fechado a Activity
            if (FechandoActivity())
            {
                // The layout is never set on this path, so the view properties below must not be
                // touched.
                return;
            }

            SetContentView (Resource.Layout.cfg_justificativa);

            // A missing extra becomes an empty string, so the field starts blank instead of null.
            ovTXT_Justificativa.Text = Intent.GetStringExtra("justificativa") ?? "";
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
            {
                // Returning false means no menu is shown for an activity that is closing.
                return false;
            }

            MenuInflater.Inflate(Resource.Menu.menu_salvar, menu);
            menu.FindItem(Resource.Id.action_salvar).SetVisible(true);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_salvar)
            {
                // An empty field keeps the screen open, and the caller gets no result from this
                // path.
                if (ovTXT_Justificativa.Text.IsNullOrEmpty())
                {
                    string msg = GetString(Resource.String.msg_Validacao_Campo_Em_Branco, GetString(Resource.String.ccm_Justificativa));
                    DCUtils.MostraMensagem(Resource.String.msg_Atencao, msg, DCMessagePosition.Bottom); // ***** MENSAGEM *****
                }
                else
                {
                    Intent intent = new Intent();
                    intent.PutExtra("justificativa", ovTXT_Justificativa.Text);
                    // The caller reads the text from the "justificativa" extra of this result
                    // intent.
                    SetResult(Result.Ok, intent);
                    Finish();
                }
            }

            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            if (ovTXT_Justificativa.Text.IsNullOrEmpty())
            {
                string msg = GetString(Resource.String.msg_Validacao_Campo_Em_Branco, GetString(Resource.String.ccm_Justificativa));
                DCUtils.MostraMensagem(Resource.String.msg_Atencao, msg, DCMessagePosition.Bottom); // ***** MENSAGEM *****
            }
            else
            {
                // Leaving by back sets no result, so Android reports the default cancelled result
                // and the edited text is not returned.
                base.OnBackPressed();
            }
        }

    }
}
