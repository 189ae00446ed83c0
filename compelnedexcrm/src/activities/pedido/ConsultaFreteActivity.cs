/*
 * Lists the freight entries of the order held in RegraPedido.pedido in an expandable list, and
 * opens PedidoFreteActivity either to edit a tapped entry or, from the menu, to add one. On
 * creation the list is filled and the child click handler is attached. When the order has no
 * freight entries, RegraPedido.RemontarFreteVencimento is called first to rebuild them. When a
 * launched screen returns, the list is refilled only if RegraPedido.PedidoPodeSerEditado returns
 * true.
 */
using Android.App;
using Android.Widget;
using Android.OS;
using System.Linq;
using com.pelnedex.crm.domain;
using Android.Views;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.adapters.pedido;
using Android.Content.PM;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.arquitetura.regras.pedido;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.activities.pedido
{
	[Activity(Label = "ConsultaFreteActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
	public class ConsultaFreteActivity : CRMActivity
	{

		/// <summary>
		/// FindViewById runs on every access, so this returns null until SetContentView has run in
		/// OnCreate.
		/// </summary>
		ExpandableListView ovELV_Fretes { get { return this.FindViewById<ExpandableListView> (Resource.Id.ELV_Fretes); } }
		LinearLayout ovEmpty { get { return this.FindViewById<LinearLayout> (Resource.Id.Empty); } }
		PedidoFreteRepository pedidoFreteDAO = PedidoFreteRepository.Instance;

		public ConsultaFreteActivity () : base (Resource.String.consulta_fretes, string.Empty)
		{
		}

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			// When FechandoActivity returns true, the layout is never set, so this early return
			// also keeps the view lookups and list filling below from running.
			if (FechandoActivity ())
				return;
			SetContentView (Resource.Layout.ConsultaFretes);
			PreencheListFretes ();
			// The handler is attached after the adapter is set, so clicks always reach a bound
			// list.
			ovELV_Fretes.ChildClick += OvELV_Fretes_ChildClick;
		}

		public override bool OnCreateOptionsMenu (IMenu menu)
		{
			// Returning false shows no menu while the screen is closing.
			if (FechandoActivity ())
				return false;
			MenuInflater.Inflate (Resource.Menu.menu_add, menu);

			return base.OnCreateOptionsMenu (menu);

		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			Android.Content.Intent intent = null;
			//Opções do Menu

			switch (item.ItemId) {
			case Resource.Id.action_new:
				intent = new Android.Content.Intent (this, typeof(PedidoFreteActivity));
				// Request code 0; OnActivityResult reacts the same way to every request code.
				StartActivityForResult (intent, 0);
				break;
			}
			return base.OnOptionsItemSelected (item);
		}

		void OvELV_Fretes_ChildClick (object sender, ExpandableListView.ChildClickEventArgs e)
		{
			// Takes the adapter's child at the clicked group and child positions and converts it
			// to PedidoFrete with Cast.
			PedidoFrete pedidoFrete = e.Parent.ExpandableListAdapter.GetChild (e.GroupPosition, e.ChildPosition).Cast<PedidoFrete> ();
			// Entries with TipoFrete -1 are the type the message calls "do not calculate freight".
			// For them a message is shown at the bottom and the edit screen is not opened.
			if (pedidoFrete.TipoFrete == -1) {
				DCUtils.MostraMensagem (string.Empty, "Não é possível editar frete do tipo Não calcular Frete!", DCMessagePosition.Bottom);
				return;
			}
			var intent = new Android.Content.Intent (this, typeof(PedidoFreteActivity));
			// Both ids are sent as strings, so the receiving screen has to parse them back.
			intent.PutExtra ("IDAgrupamento", pedidoFrete.IDAgrupamento.ToString ());
			intent.PutExtra ("IDPedidoFrete", pedidoFrete.IDPedidoFrete.ToString ());
			DroidUtils.AbreActivity (intent, 0);
		}

		private void PreencheListFretes ()
		{
			// A null or empty list triggers a rebuild. For example, an order with zero freight
			// entries is rebuilt before the check below.
			if (RegraPedido.pedido.listPedidoFrete == null || RegraPedido.pedido.listPedidoFrete.Count () == 0) {
				RegraPedido.RemontarFreteVencimento ();
			}

			// Checked again because the rebuild may still leave the list null or empty, and then
			// only the empty view is shown.
			if (RegraPedido.pedido.listPedidoFrete != null && RegraPedido.pedido.listPedidoFrete.Count () > 0) {
				ovEmpty.Visibility = Android.Views.ViewStates.Gone;
				// Removing both indicators hides the default expand arrows on groups and children.
				ovELV_Fretes.SetChildIndicator (null);
				ovELV_Fretes.SetGroupIndicator (null);
				// The adapter gets a ToList copy of the order's freight sequence.
				ovELV_Fretes.SetAdapter (new FreteAdapter (this, RegraPedido.pedido.listPedidoFrete.ToList ()));
			} else {
				ovEmpty.Visibility = Android.Views.ViewStates.Visible;
			}
		}

		protected override void OnActivityResult (int requestCode, Android.App.Result resultCode, Android.Content.Intent data)
		{
			base.OnActivityResult (requestCode, resultCode, data);
			// The list is refilled only while the order is still editable.
			if (RegraPedido.PedidoPodeSerEditado ())
				PreencheListFretes ();
		}

	}
}
