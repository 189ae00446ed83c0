using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.lead;
using CRM.DAO;
using CRM.Entidades.entidades;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.gestaodeeventos
{
    /// <summary>
    /// Event management (main menu): the events of the user's business group, soonest first,
    /// with their dates, place, status and invitation counts.
    /// </summary>
    [Activity(Label = "GestaoDeEventosListagemActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class GestaoDeEventosListagemActivity : CRMActivity
    {
        private ListView ovLV_Eventos { get { return FindViewById<ListView>(Resource.Id.LV_Eventos); } }
        private LinearLayout empty { get { return FindViewById<LinearLayout>(Resource.Id.empty); } }

        public GestaoDeEventosListagemActivity() : base(Resource.String.gestao_de_eventos_titulo, "", true)
        {
        }

        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.activity_gestao_de_eventos_listagem);
            await PreencheLista();
        }

        private async Task PreencheLista()
        {
            var eventos = await new EventoBO().GetListByIDGrupoEmpresarialAsync(Contexto.Instance.IDGrupoEmpresarial) ?? new List<Evento>();
            RunOnUiThread(() =>
            {
                ovLV_Eventos.Adapter = new GestaoDeEventosPrincipalAdapter(this, eventos);
                empty.Visibility = eventos.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
            });
        }
    }
}
