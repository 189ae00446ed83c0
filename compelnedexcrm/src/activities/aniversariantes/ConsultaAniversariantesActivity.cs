using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.parceiro;
using com.pelnedex.crm.adapters.aniversariantes;
using com.pelnedex.crm.arquitetura.repository.aniversariantes;
using com.pelnedex.crm.domain.aniversariantes;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.activities.aniversariantes
{
    /// <summary>
    /// Today's birthdays and founding anniversaries of the user's partners and contacts, filtered
    /// by the name typed. A tap opens the partner in ParceiroActivity.
    /// </summary>
    [Activity(Label = "ConsultaAniversariantesActivity", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ConsultaAniversariantesActivity : CRMActivity
    {
        private EditText ovTXT_Nome => FindViewById<EditText>(Resource.Id.ovTXT_NomeAniversariante);
        private ListView ovLV_Aniversariantes => FindViewById<ListView>(Resource.Id.ovLV_Aniversariantes);
        private LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.ovLL_EmptyAniversariantes);

        private List<Aniversariante> lista = new List<Aniversariante>();

        public ConsultaAniversariantesActivity() : base(Resource.String.consulta_aniversariantes_titulo, string.Empty, true, false) { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.consulta_aniversariantes);

            ovTXT_Nome.EditorAction += (sender, e) => PreencheLista();
            ovLV_Aniversariantes.ItemClick += (sender, e) =>
            {
                Intent intent = new Intent(this, typeof(ParceiroActivity));
                intent.PutExtra("idParceiro", lista[e.Position].idParceiro.ToString());
                DroidUtils.AbreActivity(intent, 0);
            };

            PreencheLista();
        }

        private void PreencheLista()
        {
            // The repository gives null when its query fails; that shows as an empty list.
            lista = AniversariantesRepository.Instance.findParceirosAniversariantes(string.IsNullOrWhiteSpace(ovTXT_Nome.Text) ? null : ovTXT_Nome.Text) ?? new List<Aniversariante>();
            ovLV_Aniversariantes.Adapter = new AniversariantesAdapter(this, lista);
            ovEmpty.Visibility = lista.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
        }
    }
}
