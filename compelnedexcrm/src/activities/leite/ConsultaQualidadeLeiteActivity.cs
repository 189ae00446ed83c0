/*
 * Loads the milk quality records from the repository once, when the screen is created, and shows
 * them in a list. When the query returns null or no rows, the empty-state layout is shown instead.
 * No date or partner filter is applied in this screen.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.leite;
using com.pelnedex.crm.adapters.leite;
using com.pelnedex.crm.domain.leite;
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Android.Content;


namespace com.pelnedex.crm.activities.leite
{
	[Activity(Label = "ConsultaQualidadeLeiteActivity")]
	public class ConsultaQualidadeLeiteActivity : CRMActivity
	{
        private ListView ovLV_QualidadeLeite { get { return FindViewById<ListView>(Resource.Id.LV_QualidadeLeite); } }
		private LinearLayout ovEmpty { get { return FindViewById<LinearLayout>(Resource.Id.LL_Empty); } }

        private List<QualidadeLeite> _listQualidadeLeite;

        private QualidadeLeiteRepository _repQualidadeLeite = QualidadeLeiteRepository.Instance;

        public ConsultaQualidadeLeiteActivity() : base(Resource.String.ccm_AnaliseDoLeite, "Qualidade do Leite", true, false) { }

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			//Caso tenha fechado a Activity
			if (FechandoActivity())
			{
				// No layout is set when closing, so PreencheConsulta must not run on this path.
				return;
			}

            SetContentView(Resource.Layout.cfg_consulta_qualidadeleite);

            PreencheConsulta();

		}
		private void PreencheConsulta()
		{
            // The query takes no arguments, so any filtering of which records appear happens
            // inside the repository.
            _listQualidadeLeite =  _repQualidadeLeite.findQualideLeite();

            if (_listQualidadeLeite != null && _listQualidadeLeite.Count > 0)
			{
                ovLV_QualidadeLeite.Adapter = new QualidadeLeiteAdapter(this, _listQualidadeLeite);
				ovEmpty.Visibility = ViewStates.Gone;
			}
			else
			{
				// No adapter is set on this path, so the list stays empty behind the visible empty
				// layout.
				ovEmpty.Visibility = ViewStates.Visible;
			}
		}
	}
}
