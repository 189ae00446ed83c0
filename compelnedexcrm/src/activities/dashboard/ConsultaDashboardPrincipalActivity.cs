/*
 * Shows a dashboard as pages of a ViewPager, one page per entry that GetListEnum returns for the
 * CategoriaWidgetAbas enum. OnCreate inflates the layout and then awaits PreencheTela.
 * PreencheTela shows a loading overlay while SelecionaRegistrosAsync rebuilds the shared list
 * field and PreencheAdapter hands it to a new DashboardPrincipalAdapter. The same refresh runs
 * again when a started activity returns a result, and can also run when the search text is
 * cleared. After the first load, the tab strip is hidden and its background is colored by the
 * running app's package name. Errors are shown as a bottom message and are not rethrown.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.dashboard;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static com.pelnedex.crm.arquitetura.cm.geral.DCUtils;

namespace com.pelnedex.crm.activities.dashboard
{
	[Activity(Label = "ConsultaFluxoDeAtividadeAcompanhamentoPrincipalActivity", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
	public class ConsultaDashboardPrincipalActivity : CRMActivity
	{
		private object[] parametros;
		private List<ContainerBuscaFluxoDeAtividadeAcompanhamento> campos;
		private ViewPager viewPager;
		private List<EntidadeGenerica> list;

		public ConsultaDashboardPrincipalActivity() : base("Dashboard", "")
		{
		}

		/// <summary>
		/// Looked up on each access rather than cached, so it only resolves after SetContentView
		/// has run in OnCreate.
		/// </summary>
		private PagerTabStrip Tabs => FindViewById<PagerTabStrip>(Resource.Id.tabs);

		/// <summary>
		/// Declared async void so the awaits can run inside the lifecycle callback; nothing can
		/// await it, so its exceptions are caught here and shown as a message.
		/// </summary>
		protected override async void OnCreate(Bundle savedInstanceState)
		{
			try
			{
				base.OnCreate(savedInstanceState);

				SetContentView(Resource.Layout.activity_consulta_principal);

				// viewPager must be assigned before PreencheTela runs, because PreencheAdapter
				// writes its Adapter.
				viewPager = FindViewById<ViewPager>(Resource.Id.viewPager);

				await PreencheTela(true);

				// Runs only after the first load has completed.
				Tabs.Visibility = ViewStates.Gone;

				SetCorAbas();
			}
			catch (Exception e)
			{
				DCUtils.MostraMensagem(e.Message, DCMessagePosition.Bottom);
			}
		}

		/// <summary>
		/// Wraps the load in a loading overlay; the finally dismisses the overlay even when loading
		/// fails, and load errors are shown here instead of reaching the caller.
		/// </summary>
		private async Task PreencheTela(bool PrimeiraExec = false)
		{
			var tpd = new TransparentProgressDialog(this, Resource.Drawable.loading);
			tpd.Show();
			try
			{
				await SelecionaRegistrosAsync();
			}
			catch (Exception e)
			{
				DCUtils.MostraMensagem(e.Message, DCMessagePosition.Bottom);
			}
			finally
			{
				tpd.Dismiss();
			}
		}

		/// <summary>
		/// Reloads the whole dashboard whenever any started activity returns, whatever its
		/// requestCode or resultCode.
		/// </summary>
		protected override async void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{

			await PreencheTela();
			base.OnActivityResult(requestCode, resultCode, data);
		}

		private async Task SelecionaRegistrosAsync()
		{
			// Replaces list on each call, so each refresh starts from freshly built enum entries,
			// with true passed through to GetListEnum.
			list = CRM.Entidades.DCUtils.GetListEnum<CategoriaWidgetAbas>(true).ToList();

			await PreencheAdapter();
		}

		async Task PreencheAdapter()
		{
			// A null or empty list leaves whatever adapter the pager already has in place.
			if (list != null && list.Count > 0)
			{
				foreach (var item in list)
				{
					// Entries matching the partner placeholder get both Valor and ValorString set
					// to the text returned by getNomenclaturaProdutor, which receives the
					// nomenclatura_parceiro_de_negocio resource string.
					if (item.Valor == (object)"{{NOMENCLATURA_PARCEIRO_GERAL}}")
					{
						item.Valor = MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.nomenclatura_parceiro_de_negocio));
						item.ValorString = MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.nomenclatura_parceiro_de_negocio));
					}
				}

				// A new adapter is built on each refresh instead of updating the existing one.
				viewPager.Adapter = new DashboardPrincipalAdapter(this, list);
				viewPager.Adapter.NotifyDataSetChanged();
			}
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			// Returning false while the activity is closing keeps the menu from being shown.
			if (FechandoActivity())
				return false;

			// Keeps the inflated menu in the public iMenu field.
			iMenu = menu;
			MenuInflater.Inflate(Resource.Menu.itemsconsulta, menu);
			return base.OnCreateOptionsMenu(menu);
		}

		public SearchView searchView;
		public IMenu iMenu;

		/// <summary>
		/// Expects searchView to be assigned already. When the text trims to empty and the view has
		/// a nonzero width, a reload is started without being awaited, so this returns before
		/// loading ends; false leaves the query to default handling.
		/// </summary>
		public bool OnQueryTextChange(string newText)
		{
			if (searchView.Width > 0 && newText != null)
			{
				if (newText.Trim()?.Length == 0)
				{
					PreencheTela();
				}
			}
			return false;
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			return base.OnOptionsItemSelected(item);
		}

		/// <summary>
		/// Chooses the tab strip color resource by matching the running activity's package name.
		/// Several packages share the same color resource.
		/// </summary>
		private void SetCorAbas()
		{
			var corresource = 0;

			switch (Start.currentActivity.PackageName)
			{
				case "com.pelnedex.clovercrm": corresource = Resource.Color.corprincipal; break;
				case "com.pelnedex.elreno": corresource = Resource.Color.corprincipal; break;
				case "com.pelnedex.dortefen": corresource = Resource.Color.clover; break;
				case "com.pelnedex.tortalin": corresource = Resource.Color.cortortalin; break;
				case "com.pelnedex.cloverafv": corresource = Resource.Color.corprincipal; break;
				case "com.pelnedex.brarelia": corresource = Resource.Color.clover; break;
				case "com.pelnedex.garvotra": corresource = Resource.Color.corprincipal; break;
				case "com.pelnedex.dalvarex": corresource = Resource.Color.corprincipal; break;
				case "com.pelnedex.peltelix": corresource = Resource.Color.corprincipal; break;
				case "com.pelnedex.ixnelio": corresource = Resource.Color.corprincipal; break;
				case "com.pelnedex.calnenix": corresource = Resource.Color.corprincipal; break;
				case "com.pelnedex.crmquarotro": corresource = Resource.Color.corquarotro; break;
				case "com.pelnedex.nortania": corresource = Resource.Color.clover; break;
				case "com.pelnedex.crmelbefen": corresource = Resource.Color.corelbefen; break;
				case "com.pelnedex.consultorprivitro": corresource = Resource.Color.corprivitro; break;
				case "com.pelnedex.vellador": corresource = Resource.Color.corprincipal; break;
				case "com.pelnedex.obverio": corresource = Resource.Color.corprincipal; break;
				case "com.pelnedex.somaxcrm": corresource = Resource.Color.corprincipal; break;
				case "com.pelnedex.brinofen": corresource = Resource.Color.corprincipal; break;
				case "com.pelnedex.garrero": corresource = Resource.Color.corprincipal; break;
				case "com.pelnedex.crmac": corresource = Resource.Color.corprincipal; break;
				case "com.pelnedex.quadelia": corresource = Resource.Color.corprincipal; break;
				case "com.pelnedex.syvavan": corresource = Resource.Color.corprincipal; break;
				case "com.pelnedex.bramedex": corresource = Resource.Color.corprincipal; break;
				case "com.pelnedex.dorvobex": corresource = Resource.Color.corprincipal; break;
				case "com.pelnedex.midatix": corresource = Resource.Color.corprincipal; break;
				case "com.pelnedex.braverel": corresource = Resource.Color.corprincipal; break;
				case "com.pelnedex.pelretro": corresource = Resource.Color.corprincipal; break;
				case "com.pelnedex.daldedex": corresource = Resource.Color.corprincipal; break;
				case "com.pelnedex.solvifen": corresource = Resource.Color.corprincipal; break;
				case "com.pelnedex.dravefen": corresource = Resource.Color.corprincipal; break;
				case "com.pelnedex.cloverarq": corresource = Resource.Color.corprincipal; break;
				case "com.pelnedex.ixdarix": corresource = Resource.Color.corprincipal; break;
				case "com.pelnedex.velberia": corresource = Resource.Color.corprincipal; break;
				case "com.pelnedex.lanbelor": corresource = Resource.Color.corprincipal; break;
				case "com.pelnedex.telrerex": corresource = Resource.Color.corprincipal; break;
				case "com.pelnedex.clovercrmessencial": corresource = Resource.Color.corprincipal; break;
				case "com.pelnedex.obmera": corresource = Resource.Color.corprincipal; break;
				case "com.pelnedex.zalberex": corresource = Resource.Color.corprincipal; break;
				case "com.pelnedex.galrinix": corresource = Resource.Color.corgalrinix; break;
				case "com.pelnedex.aldatra": corresource = Resource.Color.corprincipal; break;
				case "com.pelnedex.pelnolor": corresource = Resource.Color.corcambai; break;
				case "com.pelnedex.somaxbrasil": corresource = Resource.Color.corquarotro; break;
				case "com.pelnedex.beldazo": corresource = Resource.Color.corprincipal; break;
				case "com.pelnedex.syratra": corresource = Resource.Color.corprincipal; break;
				case "com.pelnedex.altabex": corresource = Resource.Color.corprincipal; break;
				case "com.pelnedex.meltetec": corresource = Resource.Color.corprincipal; break;
				case "com.pelnedex.solbetro": corresource = Resource.Color.corprincipal; break;
				case "com.pelnedex.cynero": corresource = Resource.Color.corprincipal; break;
				case "com.pelnedex.prisarel": corresource = Resource.Color.corprincipal; break;
			}

			// Resolves the chosen resource id to a color and paints the tab strip background with
			// it.
			Tabs.SetBackgroundColor(Resources.GetColor(corresource));
		}
	}
}
