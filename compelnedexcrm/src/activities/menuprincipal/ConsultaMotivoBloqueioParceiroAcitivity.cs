using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.parceiro;
using CRM.DAO.utils;
using CRM.Entidades.entidades;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.menuprincipal
{
    /// <summary>
    /// The user's partners blocked for the reasons the setting NOTIFICAR_BLOQUEIO_PARCEIRO_MOTIVO
    /// names (the main menu's notice opens it); a tap opens the partner.
    /// </summary>
    [Activity(Label = "ConsultaMotivoBloqueioParceiroAcitivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class ConsultaMotivoBloqueioParceiroAcitivity : CRMActivity
    {
        private ListView ovLV_Parceiros { get { return FindViewById<ListView>(Resource.Id.LV_ParceirosBloqueados); } }
        private LinearLayout empty { get { return FindViewById<LinearLayout>(Resource.Id.empty); } }

        private List<Parceiro> parceiros = new List<Parceiro>();

        public ConsultaMotivoBloqueioParceiroAcitivity() : base(Resource.String.parceiros_bloqueados_titulo, "", true)
        {
        }

        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.layout_consulta_motivo_bloqueio_parceiro);
            ovLV_Parceiros.ItemClick += (s, e) =>
            {
                var intent = new Intent(this, typeof(ParceiroActivity));
                intent.PutExtra("idParceiro", parceiros[e.Position].IDParceiro.ToString());
                StartActivityForResult(intent, 0);
            };
            await PreencheLista();
        }

        private async Task PreencheLista()
        {
            var motivos = new ConfiguracoesBO().GetValorConfiguracao(DCConfiguracao.NOTIFICAR_BLOQUEIO_PARCEIRO_MOTIVO, null);
            parceiros = await new MotivoBloqueioParceiroBO().GetListMotivoBloqueioParceiroAsync(motivos) ?? new List<Parceiro>();
            RunOnUiThread(() =>
            {
                ovLV_Parceiros.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1, parceiros.Select(p => p.Descricao).ToList());
                empty.Visibility = parceiros.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
            });
        }

        protected async override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            await PreencheLista();
        }
    }
}
