/*
 * Lists the correction justifications recorded for the demonstration field held by
 * CampoDemonstrativoController. PreencheTela loads them asynchronously, binds them through
 * ConsultaCampoDemonstrativoCorrecaoDesejadaAdapter and toggles the empty view. It runs when the
 * activity is created and again whenever a started activity returns. The exit menu item is made
 * visible and finishes the activity.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.com.pelnedex.crm.adapters.campodemonstrativo;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using com.pelnedex.crm.activities.campodemonstrativo;
using Drarator.Commom;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.campodemonstrativo
{
    [ActivityAttribute(Label = "ConsultaDadosCorrecaoCampoDemonstrativoActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden)]
    public class ConsultaDadosCorrecaoCampoDemonstrativoActivity : CRMActivity
    {
        public IMenu iMenu;

        /// <summary>
        /// These properties call FindViewById on every access, so they resolve only after
        /// SetContentView has run.
        /// </summary>
        private ListView ovLV_Listagem { get { return FindViewById<ListView>(Resource.Id.ovLV_Listagem); } }
        private LinearLayout empty { get { return FindViewById<LinearLayout>(Resource.Id.empty); } }

        public ConsultaDadosCorrecaoCampoDemonstrativoActivity() : base(TZ.TXT_APROVACAO_CORRECAODESEJADA(), "", true, false)
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;
            SetContentView(Resource.Layout.consultacampodemonstrativo_dados_correcao_activity);
            SetProgressBarIndeterminateVisibility(true);
            PreencheTela();
            SetProgressBarIndeterminateVisibility(false);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;
            iMenu = menu;
            MenuInflater.Inflate(Resource.Menu.CRM, menu);

            // Makes the exit item visible; its selection is handled in OnOptionsItemSelected.
            menu.FindItem(Resource.Id.sair_option_menu).SetVisible(true);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.sair_option_menu:
                    // Finishes the activity, and the event still goes on to the base handler.
                    Finish();
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
            // Reloads the list on any returning activity, whatever the requestCode or resultCode.
            PreencheTela();
            base.OnActivityResult(requestCode, resultCode, data);
        }

        /// <summary>
        /// Runs as async void, so callers continue before loading ends. A null result leaves the
        /// current adapter and empty view unchanged.
        /// </summary>
        public async void PreencheTela()
        {
            var list = await new CampoDemonstrativoBloqueioEtapaAprovacaoBO().GetListJustificativaCorrecao(CampoDemonstrativoController.CampoDemonstrativo.IDCampoDemonstrativo);

            if (list != null)
            {
                var itemListSelecaoAdapter= new ConsultaCampoDemonstrativoCorrecaoDesejadaAdapter(this, list);
                ovLV_Listagem.Adapter = itemListSelecaoAdapter;
                // The empty layout is shown only when the adapter holds zero items and hidden
                // otherwise.
                if (ovLV_Listagem.Adapter.Count > 0)
                {
                    empty.Visibility = ViewStates.Gone;
                }
                else
                {
                    empty.Visibility = ViewStates.Visible;
                }
            }
        }
    }
}
