using System.Collections.Generic;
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
    /// The attachments of the lead held by LeadController. A tap opens the attachment in
    /// LeadAnexoActivity; the menu adds a new one.
    /// </summary>
    [Activity(Label = "LeadAnexoListagemActivity")]
    public class LeadAnexoListagemActivity : CRMActivity
    {
        private ListView ovLV_Anexos => FindViewById<ListView>(Resource.Id.ovLV_LeadAnexos);
        private LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.ovLL_EmptyLeadAnexos);

        private List<LeadAnexo> anexos = new List<LeadAnexo>();

        public LeadAnexoListagemActivity() : base(Resource.String.lead_anexos_titulo, string.Empty, true, false) { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.lead_anexo_listagem);
            ovLV_Anexos.ItemClick += (sender, e) => AbreAnexo(anexos[e.Position].IDLeadAnexo);
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (FechandoActivity()) return;
            anexos = LeadController.ContainerCadastroLead?.Lead?.LeadAnexos?.ToList() ?? new List<LeadAnexo>();
            ovLV_Anexos.Adapter = new LeadAnexoListagemAdapter(this, anexos);
            ovEmpty.Visibility = anexos.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
        }

        private void AbreAnexo(long? IDLeadAnexo)
        {
            LeadController.AnexoSelecionado = IDLeadAnexo;
            StartActivityForResult(new Intent(this, typeof(LeadAnexoActivity)), 0);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;
            MenuInflater.Inflate(Resource.Menu.mnu_lead_anexo_listagem, menu);
            menu.FindItem(Resource.Id.mnu_lead_anexo_novo).SetVisible(!LeadController.IsVisualizar);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.mnu_lead_anexo_novo)
            {
                AbreAnexo(null);
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
