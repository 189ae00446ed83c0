/*
 * Lists the RebanhoLactantes entries of one RebanhoLeiteiro and opens RebanhoLactantesActivity,
 * either to edit a tapped entry or to add a new one. OnCreate takes IDRebanhoLeiteiro from the
 * Intent, sets the layout, hooks the row click and loads the list through PreencheTela. Both the
 * row click and the menu item pass IDRebanhoLeiteiro on, and only a row click can add
 * IDRebanhoLactantes. The add item's visibility comes from permiteEditarAtendimentoRetroativo, and
 * an Ok result from a launched screen reloads the list.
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
using com.pelnedex.crm.arquitetura.repository.atendimento;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using com.pelnedex.crm.domain.rebanholeiteiro;
using com.pelnedex.crm.utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.activities.rebanholeiteiro
{
    [Activity(Label = "ConsultaRebanhoLactantesActivity", ConfigurationChanges =
      ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ConsultaRebanhoLactantesActivity : CRMActivity
    {

        private List<RebanhoLactantes> listRebanhoLactantes;
        RebanhoLactantesRepository rebanhoLactantesDAO = RebanhoLactantesRepository.Instance;
        long? IDRebanhoLeiteiro;
        /// <summary>
        /// Evaluated once, when the activity object is built, from the current
        /// RegraAtendimento.atendimento; this screen does not pick up later changes to that
        /// atendimento.
        /// </summary>
        bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);

        private global::Android.Widget.ListView ovLV_RebanhoLactantes
        {
            get { return this.FindViewById<global::Android.Widget.ListView>(2131302347); }
        }

        private global::Android.Widget.LinearLayout ovLL_Vazio
        {
            get { return this.FindViewById<global::Android.Widget.LinearLayout>(2131304268); }
        }

        public ConsultaRebanhoLactantesActivity() : base(2131558996, "", false, false)
        {
        }

        protected override void OnCreate(global::Android.OS.Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);

                // When FechandoActivity returns true, OnCreate stops before the layout is set, so
                // no views, click handler or data exist.
                if (FechandoActivity())
                    return;

                if (!string.IsNullOrEmpty(this.Intent.GetStringExtra("IDRebanhoLeiteiro")))
                    IDRebanhoLeiteiro = Convert.ToInt64(this.Intent.GetStringExtra("IDRebanhoLeiteiro"));

                SetContentView(2131427848);

                // The handler is added only here; PreencheTela only swaps the adapter, so reloads
                // do not attach it a second time.
                ovLV_RebanhoLactantes.ItemClick += ovLV_RebanhoLactantes_ItemClick;

                PreencheTela();
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.CENTER);
            }
        }



        private void PreencheTela()
        {

            // Throws InvalidOperationException if the IDRebanhoLeiteiro extra was absent or empty;
            // when called from OnCreate, that exception lands in its catch.
            listRebanhoLactantes = rebanhoLactantesDAO.GetPorIDRebanhoLeiteiro(IDRebanhoLeiteiro.Value).ToList();

            ovLV_RebanhoLactantes.Adapter = new RebanhoLactantesAdapter(this, listRebanhoLactantes);

            // Shows the empty panel only at zero rows. For example, 0 rows gives Visible and 2
            // rows gives Gone.
            ovLL_Vazio.Visibility = ovLV_RebanhoLactantes.Adapter == null || ovLV_RebanhoLactantes.Adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible;

        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(2131492953, menu);
            // When retroactive editing of the atendimento is not allowed, the add item stays in
            // the menu but is invisible.
            menu.FindItem(2131302342).SetVisible(permiteEditarAtendimentoRetroativo);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == 2131302342)
            {
                var intent = new Intent(this, typeof(RebanhoLactantesActivity));
                intent.PutExtra("IDRebanhoLeiteiro", IDRebanhoLeiteiro.ToString());
                DroidUtils.AbreActivity(intent);
            }

            return base.OnOptionsItemSelected(item);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (resultCode == Result.Ok)
            {
                PreencheTela();

            }

            base.OnActivityResult(requestCode, resultCode, data);
        }

        private void ovLV_RebanhoLactantes_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                // Reads the bound object back from the adapter at the clicked position rather than
                // indexing listRebanhoLactantes.
                var rebanhoLactantes = e.Parent.GetItemAtPosition(e.Position).Cast<RebanhoLactantes>();

                var intent = new Intent(this, typeof(RebanhoLactantesActivity));

                // A row whose ID is -1 gets no IDRebanhoLactantes extra, so the editor is opened
                // just as the add menu item opens it.
                if (rebanhoLactantes.IDRebanhoLactantes != -1)
                    intent.PutExtra("IDRebanhoLactantes", rebanhoLactantes.IDRebanhoLactantes.ToString());

                intent.PutExtra("IDRebanhoLeiteiro", IDRebanhoLeiteiro.ToString());

                DroidUtils.AbreActivity(intent);
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.CENTER);
            }
        }


    }

}
