using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.colheita;
using com.pelnedex.crm.arquitetura.repository.plantiocolheita;
using com.pelnedex.crm.utils;
using Colheita = com.pelnedex.crm.domain.colheita.Colheita;

namespace com.pelnedex.crm.activities.colheita
{
    /// <summary>
    /// The harvests of the partner of a visit (extras "idParceiro" and "idAtendimento", as text).
    /// A tap opens the harvest in ColheitaActivity; the menu starts a new one for the visit.
    /// </summary>
    [Activity(Label = "ConsultaColheitaActivity", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ConsultaColheitaActivity : CRMActivity
    {
        private ListView ovLV_Colheita => FindViewById<ListView>(Resource.Id.ovLV_ConsultaColheita);
        private LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.ovLL_EmptyConsultaColheita);

        private long idParceiro;
        private long idAtendimento;
        private List<Colheita> lista = new List<Colheita>();

        public ConsultaColheitaActivity() : base(Resource.String.consulta_colheita_titulo, string.Empty, true, false) { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.consulta_colheita);

            long.TryParse(Intent.GetStringExtra("idParceiro"), out idParceiro);
            long.TryParse(Intent.GetStringExtra("idAtendimento"), out idAtendimento);

            ovLV_Colheita.ItemClick += (sender, e) => AbreColheita(lista[e.Position].idColheita ?? 0);
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (FechandoActivity()) return;
            lista = PlantioColheitaRepository.Instance.findColheitaDoParceiro(idParceiro) ?? new List<Colheita>();
            ovLV_Colheita.Adapter = new ColheitaAdapter(this, lista);
            ovEmpty.Visibility = lista.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
        }

        /// <summary>
        /// idColheita 0 opens a new harvest (ColheitaActivity's default).
        /// </summary>
        private void AbreColheita(long idColheita)
        {
            var intent = new Intent(this, typeof(ColheitaActivity));
            intent.PutExtra("idColheita", idColheita);
            intent.PutExtra("idParceiro", idParceiro);
            intent.PutExtra("idAtendimento", idAtendimento);
            StartActivityForResult(intent, 0);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;
            MenuInflater.Inflate(Resource.Menu.mnu_consulta_colheita, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.mnu_colheita_nova)
            {
                AbreColheita(0);
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
