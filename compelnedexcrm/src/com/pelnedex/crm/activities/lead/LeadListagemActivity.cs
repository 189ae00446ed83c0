using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.View;
using Android.Views;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.adapters.lead;
using com.pelnedex.crm.utils;
using CRM.DAO;
using CRM.Entidades.container.Lead;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.lead
{
    /// <summary>
    /// The user's leads, as one list or as a kanban with a page for each active stage (the lost
    /// stage, -2, last). A tap on a lead opens LeadActivity on it; the menu adds a new lead.
    /// </summary>
    [Activity(Label = "LeadListagemActivity")]
    public class LeadListagemActivity : CRMActivity
    {
        private ViewPager ovVP_Listagem { get { return FindViewById<ViewPager>(Resource.Id.ovVP_LeadListagem); } }

        private bool modoLista = true;

        public LeadListagemActivity() : base(Resource.String.lead_listagem_titulo, string.Empty, true, false) { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.lead_listagem);
        }

        protected override async void OnResume()
        {
            base.OnResume();
            if (FechandoActivity()) return;
            // The lead screen may have saved, converted or removed a lead, so the list is read
            // again each time this screen comes back to the front.
            await PreencheListagem();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;
            MenuInflater.Inflate(Resource.Menu.mnu_lead_listagem, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.mnu_lead_novo:
                    LeadController.CleanUp();
                    LeadController.LeadSelecionado = null;
                    LeadController.IsVisualizar = false;
                    DroidUtils.AbreActivity(new Intent(this, typeof(LeadActivity)), 2);
                    return true;
                case Resource.Id.mnu_lead_kanban:
                    modoLista = !modoLista;
                    _ = PreencheListagem();
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        private async Task PreencheListagem()
        {
            SetProgressBarIndeterminateVisibility(true);
            var leads = await new LeadBO().GetLeadsAsync(TipocCadastroLeadEnum.Nenhum, Contexto.Instance.IDUsuario) ?? new List<Lead>();
            var etapas = new EtapaLeadBO().GetList() ?? new List<EtapaLead>();
            var config = new ConfiguradorLeadBO().GetByIDGrupoEmpresarial(Contexto.Instance.IDGrupoEmpresarial) ?? new ConfiguradorLead();

            var lista = leads.Select(l => new ContainerCadastroLeadListagem
            {
                IDLead = l.IDLead,
                IDEtapaLead = l.IDEtapaLead,
                Etapa = etapas.FirstOrDefault(e => e.IDEtapaLead == l.IDEtapaLead)?.Descricao,
                Nome = l.Nome,
                Email = l.Email,
                Telefone = l.Telefone,
                Celular = l.Celular,
                UltimaAtualizacao = l.UpdatedAt.ToString("dd/MM/yyyy HH:mm"),
                LeadEntidade = l
            }).ToList();

            var posicao = modoLista ? 0 : LeadController.KanbanUltimaPosicao;
            ovVP_Listagem.Adapter = new LeadListagemPrincipalAdapter(this, lista, config, modoLista);
            if (!modoLista && posicao < ovVP_Listagem.Adapter.Count)
                ovVP_Listagem.CurrentItem = posicao;
            SetProgressBarIndeterminateVisibility(false);
        }

        protected override void OnPause()
        {
            // The kanban page shown when leaving is where the kanban opens again.
            if (!modoLista && ovVP_Listagem != null)
                LeadController.KanbanUltimaPosicao = ovVP_Listagem.CurrentItem;
            base.OnPause();
        }
    }
}
