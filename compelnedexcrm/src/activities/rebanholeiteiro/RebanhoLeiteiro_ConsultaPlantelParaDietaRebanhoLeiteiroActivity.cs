/*
 * Lists the dairy herds of one inspection and opens the diet screen for a tapped herd. OnCreate
 * reads the inspection ID from a string extra, wires the click handler and fills the list through
 * PreencheTela. The click handler passes that herd's inspection and herd IDs on as string extras.
 * Errors in either step are reported through DCUtils and shown as a message rather than
 * propagating.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.rebanholeiteiro;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using com.pelnedex.crm.utils;
using System;
using System.Collections.Generic;
using System.Linq;
using static Android.Widget.AdapterView;

namespace com.pelnedex.crm.activities.rebanholeiteiro
{
    [Activity(Label = "RebanhoLeiteiro_ConsultaPlantelParaDietaRebanhoLeiteiroActivity")]
    public class RebanhoLeiteiro_ConsultaPlantelParaDietaRebanhoLeiteiroActivity : CRMActivity
    {
        private long? IDVistoriaRebanhoLeiteiro;

        private RebanhoLeiteiroRepository rebanhoLeiteiroDAO = RebanhoLeiteiroRepository.Instance;
        private ListView ovLV_RebanhoLeiteiro => FindViewById<ListView>(Resource.Id.ovLV_RebanhoLeiteiro);
        private LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.ovEmpty);
        public RebanhoLeiteiro_ConsultaPlantelParaDietaRebanhoLeiteiroActivity() : base(2131558997, "", false, false) { }

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);

                if (FechandoActivity()) { return; }
                // The ID stays null when the extra is missing or empty; PreencheTela then reads
                // .Value, which throws InvalidOperationException and lands in the catch below.
                if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDVistoriaRebanhoLeiteiro")))
                {
                    IDVistoriaRebanhoLeiteiro = Convert.ToInt64(Intent.GetStringExtra("IDVistoriaRebanhoLeiteiro"));
                }
                // The view properties call FindViewById on each use, so they only resolve after
                // this layout is set, and it must contain ovLV_RebanhoLeiteiro and ovEmpty.
                SetContentView(Resource.Layout.ConsultaActivity);
                ovLV_RebanhoLeiteiro.ItemClick += ovLV_RebanhoLeiteiro_ItemClick;
                PreencheTela();
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(String.Empty, $"ex.Message: {ex.Message}");
            }

        }
        private void ovLV_RebanhoLeiteiro_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                var rebanhoConsulta = ObjectTypeHelper.Cast<domain.rebanholeiteiro.RebanhoLeiteiro>(e.Parent.GetItemAtPosition(e.Position));
                var intent = new Android.Content.Intent(this, typeof(ConsultaDietaRebanhoLeiteiroActivity));
                // Both IDs are sent as strings, the same form in which this screen reads its own
                // inspection ID.
                intent.PutExtra("IDVistoriaRebanhoLeiteiro", rebanhoConsulta.IDVistoriaRebanhoLeiteiro.ToString());
                intent.PutExtra("IDRebanhoLeiteiro", rebanhoConsulta.IDRebanhoLeiteiro.ToString());
                DroidUtils.AbreActivity(intent);
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(String.Empty, $"ex.Message: {ex.Message}");
            }

        }
        private void PreencheTela()
        {
            List<domain.rebanholeiteiro.RebanhoLeiteiro> listRebanhoLeiteiro = rebanhoLeiteiroDAO.SelectPorIDVistoriaRebanhoLeiteiro(IDVistoriaRebanhoLeiteiro.Value, "").ToList();
            ovLV_RebanhoLeiteiro.Adapter = new RebanhoLeiteiroAdapter(this, listRebanhoLeiteiro);
            // The empty view shows only when the adapter exists and has zero rows.
            ovEmpty.Visibility = ovLV_RebanhoLeiteiro.Adapter == null || ovLV_RebanhoLeiteiro.Adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
        }
    }
}
