/*
 * Shows the guarantors (avalistas) of the order held in PVPedidoController.pvPedido. OnCreate
 * loads the order configuration and then fills the list from the store. It reloads the list
 * whenever an activity it started returns a result or the adapter raises its event. The menu opens
 * either a blank guarantor editor or the partner screen. Tapping a row opens the editor for that
 * row's ID.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Java.Interop;

using Xamarin.Essentials;

using com.pelnedex.crm.adapters.pvpedido;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using CRM.DAO;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;


namespace com.pelnedex.crm.activities.pvpedido
{
	[Activity(
		Label = "ConsultaPVPedidoAvalistaActivity",
		ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize
	)] 
	public class ConsultaPVPedidoAvalistaActivity : CRMActivity, PVPedidoAvalistaAdapter.EventListener
	{
		/// <summary>
		/// Both view properties call FindViewById on every access, so they resolve against
		/// whichever layout OnCreate last set as the content view.
		/// </summary>
		private ListView ovLV_Avalistas => FindViewById<ListView>(Resource.Id.ovLV_Avalistas);
		private LinearLayout empty => FindViewById<LinearLayout>(Resource.Id.empty);
		private ConfiguradorGeralDePedido ConfiguradorGeralDePedido { get; set; }

		public ConsultaPVPedidoAvalistaActivity() : base(Resource.Layout.consultaavalistas, "", true, false)
		{
		}

		protected async override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.activity_awesome_listview);

			ovLV_Avalistas.ItemClick += ovLV_Avalistas_ItemClick;

			// OnCreate is async void, so Android regards creation as finished at this await and
			// the screen appears before the configuration and the list have loaded.
			this.ConfiguradorGeralDePedido = await new ConfiguradorGeralDePedidoBO().GetByIDGrupoEmpresarialAsync(false);

			await this.PreencheTela();
		}
		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			// Returning false from OnCreateOptionsMenu tells Android not to show a menu, so
			// nothing is inflated while the activity is closing.
			if (FechandoActivity())
			{
				return false;
			}

			this.MenuInflater.Inflate(Resource.Menu.pventidadeavalista, menu);
			menu.FindItem(Resource.Id.add).SetVisible(true);
			// The site item shows only when the user has the permission with this ID.
			menu.FindItem(Resource.Id.action_abrirsite).SetVisible(new ItemMenuWebBO().GetExistsPermissaoPorID(612));

			return base.OnCreateOptionsMenu(menu);
		}
		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			Intent intent;
			if (item.ItemId == Resource.Id.action_abrirsite)
			{
				intent = new Intent(this, typeof(global::com.pelnedex.crm.activities.parceiro.ParceiroActivity));
				intent.PutExtra("idParceiro", PVPedidoController.pvPedido.IDParceiro.ToString());
				intent.PutExtra("cadastroAvalista", true);
				// Request code 0 is not checked; any return reaches OnActivityResult, which
				// reloads the list.
				this.StartActivityForResult(intent, 0);
			}
			else if (item.ItemId == Resource.Id.add)
			{
				intent = new Intent(this, typeof(PVPedidoAvalistaActivity));
				DroidUtils.AbreActivity(intent);
			}

			return base.OnOptionsItemSelected(item);
		}

		private void ovLV_Avalistas_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			// Java.Interop's Cast converts the Java-side list item back into the managed guarantor
			// entity.
			var itemValue = e.Parent.GetItemAtPosition(e.Position).Cast<PVPedidoAvalista>();
			var intent = new Intent(this, typeof(PVPedidoAvalistaActivity));
			intent.PutExtra("IDPVPedidoAvalista", itemValue.IDPVPedidoAvalista);
			DroidUtils.AbreActivity(intent);
		}

		private async System.Threading.Tasks.Task PreencheTela()
		{
			try
			{
				var pvPedido = PVPedidoController.pvPedido;
				var avalistas = await new PVPedidoAvalistaBO().GetListByPedidoAsync(PVPedidoController.pvPedido.IDPVPedido, true);
				// The fresh list replaces the order's in-memory guarantors, so the shared order
				// and the filter below read the same data.
				pvPedido.Avalistas = avalistas;

				// When the order type is InterFisico, only rows with an IDAvalista are kept;
				// otherwise only rows with an IDParceiroAvalista. For example, a partner-type
				// order with three rows, one lacking IDParceiroAvalista, shows two.
				var adapter = new PVPedidoAvalistaAdapter(this, PVPedidoController.pvPedido.Avalistas
							.Where((a) => PVPedidoController.pvPedido.TipoAvalista == TipoAvalistaEnum.InterFisico
												? a.IDAvalista != null
												: a.IDParceiroAvalista != null)
							.ToList(),
					this);

				// The awaited load may resume off the UI thread, so the view changes are posted to
				// it.
				RunOnUiThread(() =>
				{
					ovLV_Avalistas.Adapter = adapter;

					if (ovLV_Avalistas.Adapter.Count > 0)
					{
						empty.Visibility = ViewStates.Gone;
					}
					else
					{
						empty.Visibility = ViewStates.Visible;
					}
				});

			}
			catch (Exception ex)
			{
				// Errors from loading or filtering are shown as a message, and the list keeps its
				// previous adapter.
				DCUtils.MostraMensagem(ex.Message);
			}
		}

		protected override async void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);

			await this.PreencheTela();
		}

		/// <summary>
		/// The adapter's int argument is ignored; every event triggers a full reload.
		/// </summary>
		public async Task onEvent(int data)
		{
			await PreencheTela();
		}
	}
}
