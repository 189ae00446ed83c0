using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.adapters.pvpedido;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using CRM.DAO;
using CRM.Entidades.container;
using CRM.Entidades.enums;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.pvpedido
{
    /// <summary>
    /// Lists the sales orders the logged user registered in the context branch, newest first,
    /// with ConsultaPVPedidoPrincipalAdapter; the search box narrows them by order number. With the
    /// extra "abaEmCorrecao" only orders under correction are listed. A row opens
    /// PVPedidoPrincipalActivity on that order; the add item opens it for a new one. The list
    /// reloads on return.
    /// </summary>
    [Activity(Label = "ConsultaPVPedidoPrincipalActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class ConsultaPVPedidoPrincipalActivity : CRMActivity
    {
        private EditText ovTXT_Busca => FindViewById<EditText>(Resource.Id.TXT_BuscaPVPedido);
        private ListView ovLV_Pedidos => FindViewById<ListView>(Resource.Id.lvPedidos);
        private LinearLayout empty => FindViewById<LinearLayout>(Resource.Id.empty);
        private bool abaEmCorrecao;

        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.consulta_pvpedido_principal);

            abaEmCorrecao = Intent.GetBooleanExtra("abaEmCorrecao", false);
            ovLV_Pedidos.ItemClick += ovLV_Pedidos_ItemClick;
            ovTXT_Busca.TextChanged += async (s, e) => await PreencheTela();

            await PreencheTela();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.consulta_pvpedido_lista, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.add)
                StartActivityForResult(new Intent(this, typeof(PVPedidoPrincipalActivity)), 0);

            return base.OnOptionsItemSelected(item);
        }

        private void ovLV_Pedidos_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var pedido = e.Parent.GetItemAtPosition(e.Position).Cast<ContainerBuscaPVPedido>();
            var intent = new Intent(this, typeof(PVPedidoPrincipalActivity));
            intent.PutExtra("idPVPedido", pedido.IDPVPEDIDO);
            StartActivityForResult(intent, 0);
        }

        private async Task PreencheTela()
        {
            try
            {
                var parametros = new ContainerBuscaPVPedidoParam
                {
                    ListIDUsuarioCadastro = new List<long> { Contexto.Instance.IDUsuario },
                    ListIDFiliais = new List<long> { Contexto.Instance.IDFilial },
                    PVPedidoSituacao = abaEmCorrecao ? PVPedidoSituacao.EmCorrecao : (PVPedidoSituacao?)null,
                    chaveBusca = ovTXT_Busca.Text
                };
                var pedidos = await new ContainerBuscaPVPedidoBO().GetListParaGridPedido(parametros);
                var adapter = new ConsultaPVPedidoPrincipalAdapter(this, pedidos);

                RunOnUiThread(() =>
                {
                    ovLV_Pedidos.Adapter = adapter;
                    empty.Visibility = adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
                });
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(ex.Message);
            }
        }

        protected override async void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            await PreencheTela();
        }
    }
}
