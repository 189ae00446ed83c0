using System;

using Android.App;
using Android.OS;
using Android.Widget;

using CRM.Regras.regras;

using com.pelnedex.crm.activities;
using com.pelnedex.crm.activities.pvpedido;
using com.pelnedex.crm.arquitetura.repository;

namespace com.pelnedex.crm.adapters.pvpedido
{
    [Activity(Label = "ConsultaGerarPVPedidoOportunidadeActivity")]
    public class ConsultaGerarPVPedidoOportunidadeActivity : CRMActivity
    {
        private ExpandableListView ovELV_Principal { get { return (ExpandableListView) FindViewById(Resource.Id.ovELV_Principal); } }
        private LinearLayout empty { get { return (LinearLayout) FindViewById(Resource.Id.empty); } }

		long IDOportunidade { get { return Intent.GetLongExtra("idOportunidade", -1L); } }

        private object[] parametros;

        public ConsultaGerarPVPedidoOportunidadeActivity() : base(Resource.String.PVPedido, "", false, false) { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.pvpedido_consultapvpedido_ovelv);
            PreencheTela();
        }

        async private void PreencheTela()                                                                                          
        {
            SetProgressBarIndeterminateVisibility(true);
            var pedidos = await new PVPedidoBO().GetListPVPedidoByIDOportunidade(this.IDOportunidade, true);
            SetProgressBarIndeterminateVisibility(false);

            if (pedidos != null)
            {
                var adapterPrincipal = new ConsultaPVPedidoOportunidadeAdapter(this, pedidos);
                ovELV_Principal.SetAdapter(adapterPrincipal);

                if (ovELV_Principal.Adapter.Count > 0)
                    empty.Visibility = Android.Views.ViewStates.Gone;
                else
                    empty.Visibility = Android.Views.ViewStates.Visible;
            }

        }

    }

}
