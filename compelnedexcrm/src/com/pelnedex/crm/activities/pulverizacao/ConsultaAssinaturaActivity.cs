/*
 * Shows a menu screen for spray-application signatures. After it sets an explanatory message, it
 * offers three menu items. Each item opens PulverizacaoAssinaturaActivity with an integer "tipo"
 * extra that tells that screen which signature to capture. No state is kept here: the opened
 * screen reads and writes the shared signature list itself.
 */
using Android.OS;
using Android.App;
using Drarator.Commom;
using Android.Widget;
using Android.Views;
using Android.Content;
using com.pelnedex.crm.activities;
using Android.Content.PM;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.pulverizacao
{
    [Activity(Label = "ConsultaAssinaturaActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ConsultaAssinaturaActivity : CRMActivity
    {
        TextView ovTxt_Assinatura_Msg => FindViewById<TextView>(Resource.Id.Txt_Assinatura_Msg);
        public ConsultaAssinaturaActivity() : base(Resource.String.PulverizacaoPadraoActivity,"",true){ }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.PulverizacaoAssinaturaListagem);
            ovTxt_Assinatura_Msg.Text = TZ.MSG_MENUASSINATURAPULVERIZACAO();
        }
        
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Returning false stops Android from showing the menu while FechandoActivity reports
            // true, so no signature screen can be opened then.
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.AssinaturaListagemMenu, menu);
            menu.FindItem(Resource.Id.item_Receita).SetVisible(true);
            menu.FindItem(Resource.Id.item_ResponsavelTecnico).SetVisible(true);
            menu.FindItem(Resource.Id.item_Cliente).SetVisible(true);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            Intent intent = null;
            switch (item.ItemId)
            {
                // Receita sends 0, ResponsavelTecnico 1 and Cliente 2. The receiving screen casts
                // this integer straight to PulverizacaoNovaImagemEnum, so each number has to match
                // the intended value of that enum.
                case Resource.Id.item_Receita:
                    intent = new Intent(this, typeof(PulverizacaoAssinaturaActivity));
                    intent.PutExtra("tipo", 0);
                    // All three items start the same activity with the same request code 0; only
                    // the "tipo" extra differs.
                    StartActivityForResult(intent, 0);
                    break;
                case Resource.Id.item_ResponsavelTecnico:
                    intent = new Intent(this, typeof(PulverizacaoAssinaturaActivity));
                    intent.PutExtra("tipo", 1);
                    StartActivityForResult(intent, 0);
                    break;
                case Resource.Id.item_Cliente:
                    intent = new Intent(this, typeof(PulverizacaoAssinaturaActivity));
                    intent.PutExtra("tipo", 2);
                    StartActivityForResult(intent, 0);
                    break;
            }

            // The base handler runs for every selection, including the three items handled above.
            return base.OnOptionsItemSelected(item);
        }
    }
}
