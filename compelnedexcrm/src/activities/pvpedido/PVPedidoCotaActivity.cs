using System;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.activities.pvpedido
{
    /// <summary>
    /// The quotas carried into an order item (PVPedidoController.listCotaParaOEditar): one line
    /// a quota, with its product and the quantity it takes.
    /// </summary>
    [Activity(Label = "PVPedidoCotaActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class PVPedidoCotaActivity : CRMActivity
    {
        /// <summary>Key under which the item screen hands over the item's quotas.</summary>
        public const string PVPEDIDO_ITEM__COTA = "PVPEDIDO_ITEM__COTA";

        private ListView ovLV_Cotas => FindViewById<ListView>(Resource.Id.ovLV_Avalistas);
        private LinearLayout empty => FindViewById<LinearLayout>(Resource.Id.empty);

        public PVPedidoCotaActivity() : base(Resource.Layout.activity_awesome_listview, "", false, false)
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_awesome_listview);

            var cotas = PVPedidoController.listCotaParaOEditar ?? new System.Collections.Generic.List<CRM.Entidades.container.ContainerCotaPedidoItem>();
            var produtos = new CRM.Regras.regras.ProdutoBO().GetListProdutoByListaIDProdutoAsync(
                cotas.Select(c => long.TryParse(c.IDProduto, out long id) ? id : 0).Where(id => id > 0).Distinct()).Result;
            var linhas = cotas.Select(c =>
                (produtos.FirstOrDefault(p => p.IDProduto.ToString() == c.IDProduto)?.Descricao ?? c.IDProduto) + ": " + c.Quantidade.ToNumero(4)).ToList();

            ovLV_Cotas.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1, linhas);
            empty.Visibility = linhas.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
        }
    }
}
