using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.solicitacao;
using com.pelnedex.crm.arquitetura.regras.solicitacao;
using com.pelnedex.crm.arquitetura.repository.solicitacaoproduto;
using com.pelnedex.crm.domain.solicitacaoproduto;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.activities.sincronizacao.solicitacao
{
    /// <summary>
    /// Lists the products of the current request (RegraSolicitacao.solicitacao); a tap opens the
    /// product, the menu adds one while the request may still be edited.
    /// </summary>
    [Activity(Label = "ConsultaSolicitacaoProdutoActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class ConsultaSolicitacaoProdutoActivity : CRMActivity
    {
        private ListView ovLV_Produto { get { return FindViewById<ListView>(Resource.Id.LV_SolicitacaoProduto); } }
        private LinearLayout empty { get { return FindViewById<LinearLayout>(Resource.Id.empty); } }

        public ConsultaSolicitacaoProdutoActivity() : base(Resource.String.solicitacao_produtos_titulo, "", true)
        {
        }

        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.layout_consulta_solicitacao_produto);

            await PreencheListProdutos();
            ovLV_Produto.ItemClick += OvLV_Produto_ItemClick;

            executeAfterLoadMenu = () =>
            {
                if (RegraSolicitacao.DeveBloquearEdicao(RegraSolicitacao.solicitacao))
                    menuOption.FindItem(Resource.Id.consulta_item_adicionar).SetVisible(false);
            };
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;
            MenuInflater.Inflate(Resource.Menu.menu_consulta, menu);
            menu.FindItem(Resource.Id.consulta_item_adicionar).SetVisible(true);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.consulta_item_adicionar)
                StartActivityForResult(new Intent(this, typeof(SolicitacaoProdutoActivity)), 0);
            return base.OnOptionsItemSelected(item);
        }

        private void OvLV_Produto_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var produto = e.Parent.GetItemAtPosition(e.Position).Cast<SolicitacaoProduto>();
            var intent = new Intent(this, typeof(SolicitacaoProdutoActivity));
            intent.PutExtra("IDSolicitacaoProduto", produto.IDSolicitacaoProduto.ToString());
            StartActivityForResult(intent, 0);
        }

        private async Task PreencheListProdutos()
        {
            var produtos = await SolicitacaoProdutoRepository.Instance.GetSolicitacaoProdutosAsync(RegraSolicitacao.solicitacao.IDSolicitacao);
            RunOnUiThread(() =>
            {
                ovLV_Produto.Adapter = new SolicitacaoProdutoAdapter(this, produtos ?? new System.Collections.Generic.List<SolicitacaoProduto>());
                empty.Visibility = ovLV_Produto.Adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
            });
        }

        protected async override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            await PreencheListProdutos();
        }
    }
}
