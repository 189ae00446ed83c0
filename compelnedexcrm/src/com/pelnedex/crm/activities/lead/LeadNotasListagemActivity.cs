using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.adapters.lead;
using CRM.Entidades.entidades;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.lead
{
    /// <summary>
    /// The notes of the lead held by LeadController: the timeline's written entries (no separators,
    /// no automatic operations, none removed). A tap opens the note in LeadNotasActivity; the menu
    /// writes a new one.
    /// </summary>
    [Activity(Label = "LeadNotasListagemActivity")]
    public class LeadNotasListagemActivity : CRMActivity
    {
        private ListView ovLV_Notas => FindViewById<ListView>(Resource.Id.ovLV_LeadNotas);
        private LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.ovLL_EmptyLeadNotas);

        private System.Collections.Generic.List<ItemDCTimeLineLead> notas = new System.Collections.Generic.List<ItemDCTimeLineLead>();

        public LeadNotasListagemActivity() : base(Resource.String.lead_notas_titulo, string.Empty, true, false) { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.lead_notas_listagem);
            ovLV_Notas.ItemClick += (sender, e) => AbreNota(notas[e.Position].IdOrigem);
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (FechandoActivity()) return;
            PreencheNotas();
        }

        private void AbreNota(long? IDNota)
        {
            LeadController.NotaSelecionada = IDNota;
            StartActivityForResult(new Intent(this, typeof(LeadNotasActivity)), 0);
        }

        private void PreencheNotas()
        {
            notas = (LeadController.ContainerCadastroLead?.LinhaDoTempo ?? new System.Collections.Generic.List<ItemDCTimeLineLead>())
                .Where(x => !x.Excluido && x.Tipo != ItemDCTimeLine.TipoItemTimeLine.Separador && x.TipoOperacao == null)
                .OrderByDescending(x => x.DataHoraAlteracao)
                .ToList();
            ovLV_Notas.Adapter = new LeadNotasListagemAdapter(this, notas);
            ovEmpty.Visibility = notas.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;
            MenuInflater.Inflate(Resource.Menu.mnu_lead_notas_listagem, menu);
            menu.FindItem(Resource.Id.mnu_lead_nota_nova).SetVisible(!LeadController.IsVisualizar);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.mnu_lead_nota_nova)
            {
                AbreNota(null);
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
