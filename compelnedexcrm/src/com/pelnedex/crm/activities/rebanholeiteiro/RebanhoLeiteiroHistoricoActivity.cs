/*
 * Lists the history entries of one dairy-herd inspection. OnCreate reads the inspection ID from
 * the intent; it stays 0 when the extra is missing. It then starts PreencheHistorico without
 * awaiting it. The first load picks a list adapter based on the number of entries and shows the
 * empty-state view when there are no rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.adapters.endless;
using com.pelnedex.crm.com.pelnedex.crm.adapters.rebanholeiteiro;
using CRM.Entidades.entidades;
using CRM.Regras.regras;


namespace com.pelnedex.crm.com.pelnedex.crm.activities.rebanholeiteiro
{
    [Activity(Label = "RebanhoLeiteiroHistoricoActivity")]
    public class RebanhoLeiteiroHistoricoActivity : CRMActivity
    {
        RebanhoLeiteiroHistoricoBO LeiteiroHistoricoBO = new RebanhoLeiteiroHistoricoBO();
        List<RebanhoLeiteiroHistorico> Historico { get; set; }
        long IdVistoria { get; set; }
        TableLayout ovEmpty => FindViewById<TableLayout>(Resource.Id.ovEmpty);
        ListView ovList => FindViewById<ListView>(Resource.Id.ovList);

        public RebanhoLeiteiroHistoricoActivity() : base(Resource.Layout.content_list_sync, "", false) { }
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDVistoriaRebanhoLeiteiro")))
            {
                IdVistoria = Convert.ToInt64(Intent.GetStringExtra("IDVistoriaRebanhoLeiteiro"));
            }

            SetContentView(Resource.Layout.activity_rebanho_historico);
            // The task is discarded, so OnCreate returns before the history is loaded.
            _ = PreencheHistorico();
        }

        private async Task PreencheHistorico()
        {
            // Loads only when nothing is held yet. A list that is already filled just hides the
            // empty view.
            if (Historico == null || Historico.Count() == 0)
            {
                Historico = await LeiteiroHistoricoBO.GetHistoricosPorIdVistoriaAsync(IdVistoria);
                if (Historico != null)
                {

                    IListAdapter adapter = new RebanhoLeiteiroHistoricoAdapter(this, Historico);

                    // Large histories are wrapped in the incremental adapter; for example, 41
                    // entries take this branch, while 40 use the plain adapter.
                    if (Historico.Count > 40)
                    {
                        adapter = new InfinitoAdapterAsync<RebanhoLeiteiroHistorico>(adapter, 50);
                    }

                    RunOnUiThread(() =>
                    {
                        ovList.Adapter = adapter;
                        // The empty view is shown only when the adapter exists and has zero rows.
                        ovEmpty.Visibility = ovList.Adapter == null || ovList.Adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
                    });
                }
            }
            else
            {
                ovEmpty.Visibility = ViewStates.Gone;
            }

        }
    }
}
