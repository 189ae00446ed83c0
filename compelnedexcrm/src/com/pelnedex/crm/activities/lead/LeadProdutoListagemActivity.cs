using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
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
    /// The products of the lead held by LeadController. The adapter removes a product and calls
    /// back here to redraw the list; the menu adds a product in LeadProdutoActivity.
    /// </summary>
    [Activity(Label = "LeadProdutoListagemActivity")]
    public class LeadProdutoListagemActivity : CRMActivity, LeadProdutoListagemAdapter.EventListener
    {
        private ListView ovLV_Produtos => FindViewById<ListView>(Resource.Id.ovLV_LeadProdutos);
        private LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.ovLL_EmptyLeadProdutos);

        public LeadProdutoListagemActivity() : base(Resource.String.lead_produtos_titulo, string.Empty, true, false) { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;
            SetContentView(Resource.Layout.lead_produto_listagem);
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (FechandoActivity()) return;
            PreencheProdutos();
        }

        public Task onEvent(int data)
        {
            PreencheProdutos();
            return Task.CompletedTask;
        }

        private void PreencheProdutos()
        {
            var produtos = LeadController.ContainerCadastroLead?.Lead?.LeadProdutos?.ToList() ?? new List<LeadProduto>();
            ovLV_Produtos.Adapter = new LeadProdutoListagemAdapter(this, produtos, this);
            ovEmpty.Visibility = produtos.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;
            MenuInflater.Inflate(Resource.Menu.mnu_lead_produto_listagem, menu);
            menu.FindItem(Resource.Id.mnu_lead_produto_novo).SetVisible(!LeadController.IsVisualizar);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.mnu_lead_produto_novo)
            {
                LeadController.ProdutoSelecionado = null;
                StartActivityForResult(new Intent(this, typeof(LeadProdutoActivity)), 0);
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
