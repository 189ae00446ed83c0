/*
 * Shows two totals lists for one input plan: its packages, and the per-crop totals looked up by
 * the plan's harvest, the partner and the plan id. The ids arrive as string extras. Without
 * idPlanoInsumo nothing is loaded and the placeholder keeps its visibility from the layout.
 * Rotation and screen-size changes are declared as handled, so they do not recreate the activity
 * or repeat the queries.
 */
using Android.App;
using Android.OS;

using com.pelnedex.crm.adapters.planosafra;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.planosafra;
using com.pelnedex.crm.arquitetura.repository.planodeinsumo;
using com.pelnedex.crm.contracts.planodeinsumo;
using com.pelnedex.crm.domain.pacote;
using com.pelnedex.crm.domain.planodeinsumo;

using System;

using Convert = System.Convert;

namespace com.pelnedex.crm.activities.planosafra
{
	[Activity(Label = "TotaisActivity", ConfigurationChanges = (global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize))]
	public class TotaisActivity : CRMActivity
	{
		#region [ ATRIBUTOS / PROPRIEDADES ]

		private IPlanoDeInsumoRepository planoDeInsumoRepository { get; set; } = PlanoDeInsumoRepository.Instance;

		private Android.Widget.ListView ovLV_Totais => (Android.Widget.ListView) FindViewById(Resource.Id.ovLV_planosafra_totais);

		private Android.Widget.ListView ovLV_TotaisCultura => (Android.Widget.ListView) FindViewById(Resource.Id.ovLV_planosafra_totais_cultura);

		private Android.Widget.LinearLayout ovEmpty => (Android.Widget.LinearLayout) FindViewById(Resource.Id.ovLL_empty);

		#endregion [ ATRIBUTOS / PROPRIEDADES ]

		public TotaisActivity() : base(2131561046, string.Empty, false, false) { }

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			if (FechandoActivity()) return;

			SetContentView(Resource.Layout.activity_planosafra_totais);

			long idPlanoInsumo = 0L;

			if (!string.IsNullOrEmpty(Intent.GetStringExtra("idPlanoInsumo")))
			{
				idPlanoInsumo = Convert.ToInt64(Intent.GetStringExtra("idPlanoInsumo"));

				// Read only when idPlanoInsumo is present; a missing idParceiro becomes 0.
				long idParceiro = Convert.ToInt64(Intent.GetStringExtra("idParceiro"));

				var pacotes = planoDeInsumoRepository.findPacotesDoPlanoDeInsumo(idPlanoInsumo);
				// Item1 of the returned tuple supplies the idSafra and idPlanoDeInsumo for the
				// crop totals query.
				var planoSafra = RegraPlanoSafra.FindPlanoDeInsumo(idPlanoInsumo, true);
				var totaisCultura = planoDeInsumoRepository.findTotaisCultura(planoSafra.Item1.idSafra, idParceiro, planoSafra.Item1.idPlanoDeInsumo);

				// If either list has rows, both adapters are set; the placeholder shows only when
				// both lists are empty.
				if (pacotes.Count > 0 || totaisCultura.Count > 0)
				{
					ovEmpty.Visibility = Android.Views.ViewStates.Gone;
					ovLV_Totais.Adapter = new TotaisAdapter(this, pacotes);
					ovLV_TotaisCultura.Adapter = new TotaisCulturaAdapter(this, totaisCultura);
				} else ovEmpty.Visibility = Android.Views.ViewStates.Visible;
			}
		}
	}
}
