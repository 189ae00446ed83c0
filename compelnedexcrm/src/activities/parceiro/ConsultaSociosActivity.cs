/*
 * Lists the partner's associates (ParceiroSocio) and opens SocioActivity to add or edit one. The
 * records are held in RegraParceiro.parceiro.listSocio and fetched from the repository by the
 * partner's id only while that list is null. Every return from another activity rebuilds the list
 * from what is held in memory at that point.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System.Linq;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.adapters.parceiro;
using com.pelnedex.crm.domain.parceirosocio;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.contracts.parceiro;

namespace com.pelnedex.crm.activities.parceiro
{
    [Activity(Label = "ConsultaSociosActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
	public class ConsultaSociosActivity : CRMActivity
	{
		private ListView ovLV_Socios => FindViewById<ListView>(Resource.Id.lvSocios);
		private LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.v_empty);

		private IParceiroRepository parceiroRep = ParceiroRepository.Instance;

		public ConsultaSociosActivity() : base(Resource.Layout.activity_consultasocios)
		{

		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			if (FechandoActivity())
				return;

			// Create your application here
			this.SetContentView(Resource.Layout.ConsultaSocios);

			ovLV_Socios.ItemClick += ovLV_Socios_ItemClick;

			preencheListSocios();
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			if (FechandoActivity())
				return false;
			MenuInflater.Inflate(Resource.Menu.MenuDefault, menu);

			// Adding is hidden while the partner is locked for editing.
			menu.FindItem(Resource.Id.action_menu_adicionar).SetVisible(!RegraParceiro.parceiro.bloquearEdicao);

			return base.OnCreateOptionsMenu(menu);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if (item.ItemId == Resource.Id.action_menu_adicionar)
			{
				Intent intent = new Intent(this, typeof(SocioActivity));
				StartActivityForResult(intent, 0);
			}
			return base.OnOptionsItemSelected(item);
		}

		void ovLV_Socios_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			ParceiroSocio socioSelecionado = ObjectTypeHelper.Cast<ParceiroSocio>(e.Parent.GetItemAtPosition(e.Position));

			var intent = new Intent(this, typeof(SocioActivity));
			// The associate's id is sent as a string; the add path sends no id.
			intent.PutExtra("idParceiroSocio", socioSelecionado.idParceiroSocio.ToString());
			DroidUtils.AbreActivity(intent, 0);
		}

		public void preencheListSocios()
		{
			// Fetched only when null, so after the first load the in-memory list, including its
			// excluido flags, is what gets shown and the repository is not asked again.
			if (RegraParceiro.parceiro.listSocio == null)
				RegraParceiro.parceiro.listSocio = this.parceiroRep.GetParceiroSocio(RegraParceiro.parceiro.idParceiro);

			// The count includes associates marked excluido, while the adapter receives only the
			// others; with entries that are all excluded, the empty view is hidden and the list
			// shows nothing.
			if (RegraParceiro.parceiro.listSocio.Count() > 0)
			{
				ovEmpty.Visibility = ViewStates.Gone;

				var itemAdapter = new ParceiroSocioAdapter(this, RegraParceiro.parceiro.listSocio.Where(s => !s.excluido).ToList());
				ovLV_Socios.Adapter = itemAdapter;
			}
			else
			{
				ovEmpty.Visibility = ViewStates.Visible;
			}	
		}

       protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);
			// Reloads on any return, whatever the request code or result, using the cached list
			// unless it is null.
			preencheListSocios();
		}
	}
}
