/*
 * Lists the RebanhoLeiteiro records of one vistoria and forwards to RebanhoLeiteiroActivity,
 * either for a tapped record or for a new one from the menu. OnCreate reads
 * IDVistoriaRebanhoLeiteiro and IDTipoAnimal from the Intent, sets the layout, hooks the row click
 * and fills the list. Both IDs are forwarded to the editor on both paths, and a tapped record also
 * adds IDRebanhoLeiteiro. An Ok result reloads the list from RebanhoLeiteiroRepository.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.rebanholeiteiro;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using com.pelnedex.crm.domain.rebanholeiteiro;
using com.pelnedex.crm.utils;
using System;
using System.Linq;

namespace com.pelnedex.crm.activities.rebanholeiteiro
{
    [Activity(Label = "ConsultaRebanhoLeiteiroActivity", ConfigurationChanges =
      ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ConsultaRebanhoLeiteiroActivity : CRMActivity
    {
        long? IDVistoriaRebanhoLeiteiro;
        /// <summary>
        /// Plays no part in the query here; it is only carried through to RebanhoLeiteiroActivity.
        /// </summary>
        long? IDTipoAnimal;
        RebanhoLeiteiroRepository rebanhoLeiteiroDAO = RebanhoLeiteiroRepository.Instance;
        /// <summary>
        /// Computed once at construction from RegraAtendimento.atendimento and read only by
        /// OnCreateOptionsMenu.
        /// </summary>
        bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);

        #region Widgets

        private global::Android.Widget.ListView ovLV_RebanhoLeiteiro
        {
            get { return this.FindViewById<global::Android.Widget.ListView>(2131302408); }
        }

        private global::Android.Widget.LinearLayout ovEmpty
        {
            get { return this.FindViewById<global::Android.Widget.LinearLayout>(2131303961); }
        }

        #endregion

        public ConsultaRebanhoLeiteiroActivity() : base(2131558997, "", false, false)
        {
        }

        protected override void OnCreate(global::Android.OS.Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);

                if (FechandoActivity())
                    return;

                if (!string.IsNullOrEmpty(this.Intent.GetStringExtra("IDVistoriaRebanhoLeiteiro")))
                    IDVistoriaRebanhoLeiteiro = Convert.ToInt64(this.Intent.GetStringExtra("IDVistoriaRebanhoLeiteiro"));

                if (!string.IsNullOrEmpty(this.Intent.GetStringExtra("IDTipoAnimal")))
                    IDTipoAnimal = Convert.ToInt64(this.Intent.GetStringExtra("IDTipoAnimal"));

                SetContentView(2131427849);

                ovLV_RebanhoLeiteiro.ItemClick += ovLV_RebanhoLeiteiro_ItemClick;

                PreencheTela();
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.CENTER);
            }
        }

        private void ovLV_RebanhoLeiteiro_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                var rebanhoLeiteiro = e.Parent.GetItemAtPosition(e.Position).Cast<RebanhoLeiteiro>();

                var intent = new Intent(this, typeof(RebanhoLeiteiroActivity));

                // The record's ID comes from the tapped row, while the vistoria and animal-type
                // IDs come from this screen's own Intent. A null ID becomes an empty string
                // through Nullable ToString.
                intent.PutExtra("IDRebanhoLeiteiro", rebanhoLeiteiro.IDRebanhoLeiteiro.ToString());
                intent.PutExtra("IDVistoriaRebanhoLeiteiro", IDVistoriaRebanhoLeiteiro.ToString());
                intent.PutExtra("IDTipoAnimal", IDTipoAnimal.ToString());


                DroidUtils.AbreActivity(intent);
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.CENTER);
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(2131492954, menu);
            // The item stays in the menu but is hidden unless retroactive editing is allowed.
            menu.FindItem(2131302372).SetVisible(permiteEditarAtendimentoRetroativo);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The add path sends no IDRebanhoLeiteiro; that is the only difference from the launch
            // made by a row tap.
            if (item.ItemId == 2131302372)
            {
                var intent = new Intent(this, typeof(RebanhoLeiteiroActivity));

                intent.PutExtra("IDVistoriaRebanhoLeiteiro", IDVistoriaRebanhoLeiteiro.ToString());
                intent.PutExtra("IDTipoAnimal", IDTipoAnimal.ToString());

                DroidUtils.AbreActivity(intent);
            }

            return base.OnOptionsItemSelected(item);
        }

        private void PreencheTela()
        {
            // Filters by vistoria only, with "" as the second argument, so IDTipoAnimal does not
            // affect which rows appear.
            var listRebanhoLeiteiro = rebanhoLeiteiroDAO.SelectPorIDVistoriaRebanhoLeiteiro(IDVistoriaRebanhoLeiteiro.Value, "").ToList();

            ovLV_RebanhoLeiteiro.Adapter = new RebanhoLeiteiroAdapter(this, listRebanhoLeiteiro);

            // Visible only for zero rows: an empty vistoria shows the panel, and one with 3
            // records hides it.
            ovEmpty.Visibility = ovLV_RebanhoLeiteiro.Adapter == null || ovLV_RebanhoLeiteiro.Adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Only Ok triggers a reload; a cancelled or any other result leaves the current list
            // as it is.
            if (resultCode == Result.Ok)
            {
                PreencheTela();

            }

            base.OnActivityResult(requestCode, resultCode, data);
        }
    }
}
