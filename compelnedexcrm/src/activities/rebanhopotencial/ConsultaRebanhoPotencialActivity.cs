/*
 * Shows RebanhoPotencial totals for one property in a list, and opens entry and detail screens
 * from it. OnCreate reads the IDs from string intent extras and attaches the row-click handler.
 * PreencheTela then loads the totals from the shared repository into the adapter and toggles the
 * empty-state layout. The options menu offers insert, allowed only after a repository check on the
 * property's area allocation, and a detail item shown only when the list has rows. Any activity
 * result reloads the list.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.rebanhopotencial;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.rebanhopotencial;
using com.pelnedex.crm.utils;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.rebanhopotencial;

namespace com.pelnedex.crm.activities.rebanhopotencial
{
    [Activity(Label = "ConsultaRebanhoPotencialActivity", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ConsultaRebanhoPotencialActivity : CRMActivity
    {
        #region Variaveis Globais

        /// <summary>
        /// These fields are filled from string intent extras in OnCreate; a missing or empty extra
        /// leaves 0, or null for the nullable ones.
        /// </summary>
        Int64 IDPropriedade;
        Int64 IDParceiro;
        Int64 IDVinculoImobiliario;
        DateTime DataLevantmento;
        Int64? IDTipoAnimal;
        Int64? IDPropriedadeRebanhoPotencial;

        /// <summary>
        /// Each access calls FindViewById again, so these properties work only after SetContentView
        /// has run in OnCreate.
        /// </summary>
        ListView ovLV_RebanhoPotencial { get { return FindViewById<ListView>(Resource.Id.LV_RebanhoPotencial); } }
        LinearLayout ovEmpty { get { return FindViewById<LinearLayout>(Resource.Id.ovLL_LinhasEmpty); } }
        #endregion

        #region Acesso ao Banco
        /// <summary>
        /// Shares the repository's single Instance rather than creating its own.
        /// </summary>
        RebanhoPotencialRepository rebanhoPotencialDAO = RebanhoPotencialRepository.Instance;
        #endregion
        public ConsultaRebanhoPotencialActivity() : base(2131559001
                                                       , ""
                                                       , true
                                                       , false) { }


        #region Eventos Android
        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);

                // Returns before the layout is set when the base class reports the activity is
                // closing; OnCreateOptionsMenu uses the same guard.
                if (FechandoActivity())
                    return;
                SetContentView(Resource.Layout.consultarrebanhopotencial);

                // Extras arrive as text, so non-numeric text makes Convert.ToInt64 throw
                // FormatException. The catch below then handles it, and later extras, the click
                // handler and the list fill are all skipped.
                if (!String.IsNullOrEmpty(Intent.GetStringExtra("IDPropriedade")))
                    IDPropriedade = Convert.ToInt64(Intent.GetStringExtra("IDPropriedade"));
                if (!String.IsNullOrEmpty(Intent.GetStringExtra("IDParceiro")))
                    IDParceiro = Convert.ToInt64(Intent.GetStringExtra("IDParceiro"));
                if (!String.IsNullOrEmpty(Intent.GetStringExtra("IDTipoAnimal")))
                    IDTipoAnimal = Convert.ToInt64(Intent.GetStringExtra("IDTipoAnimal"));
                if (!String.IsNullOrEmpty(Intent.GetStringExtra("IDVinculoImobiliario")))
                    IDVinculoImobiliario = Convert.ToInt64(Intent.GetStringExtra("IDVinculoImobiliario"));
                if (!String.IsNullOrEmpty(Intent.GetStringExtra("DataLevantmento")))
                    DataLevantmento = Convert.ToDateTime(Intent.GetStringExtra("DataLevantmento"));

                // The handler is attached before PreencheTela sets the adapter, which it then
                // replaces on every reload.
                ovLV_RebanhoPotencial.ItemClick += ovLV_RebanhoPotencial_ItemClick;
                PreencheTela();
            }
            catch (Exception ex)
            {
                // Errors are reported through EnviaInsights and shown to the user instead of
                // crashing the activity.
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message);
                return;
            }
        }
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.menux_inserir_asterisco, menu);
            menu.FindItem(Resource.Id.menux_inserir).SetVisible(true);
            // The asterisk item shows only when the list has at least one row. This reads the
            // adapter that PreencheTela set in OnCreate, so the count reflects the last fill.
            if (ovLV_RebanhoPotencial.Adapter.Count > 0)
                menu.FindItem(Resource.Id.menu_asterisco).SetVisible(true);
            else
                menu.FindItem(Resource.Id.menu_asterisco).SetVisible(false);
            return base.OnCreateOptionsMenu(menu);


        }
        public void ovLV_RebanhoPotencial_ItemClick(Object sender, AdapterView.ItemClickEventArgs e)
        {
            try {
                // The row comes back from the AdapterView as an object and is cast to
                // RebanhoPotencial. The row supplies IDTipoAnimal and DataLevantamento, while the
                // other IDs come from this screen's fields.
                RebanhoPotencial objresult = ObjectTypeHelper.Cast<RebanhoPotencial>(e.Parent.GetItemAtPosition(e.Position));
                Intent it = new Intent(this, typeof(RebanhoPotencialActivity));
                it.PutExtra("IDPropriedade", IDPropriedade.ToString());
                it.PutExtra("IDParceiro", IDParceiro.ToString());
                it.PutExtra("IDTipoAnimal", objresult.IDTipoAnimal.ToString());
                it.PutExtra("IDVinculoImobiliario", IDVinculoImobiliario.ToString());
                it.PutExtra("DataLevantamento", objresult.DataLevantamento.ToString());
                DroidUtils.AbreActivity(it);
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message);
                return;
            }
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {

                case Resource.Id.menux_inserir:
                    {
                        // Insert goes ahead only when the area-allocation query for this property
                        // returns rows. With zero rows, the MSGCertifiqueInformadaAreaPropriedade
                        // message is shown instead and nothing opens. ToList materialises the
                        // whole result just to count it.
                        if (rebanhoPotencialDAO.GetRebanhoPotencialVerificarAreaAlocacao(IDPropriedade).ToList().Count > 0)
                        {
                            // Unlike a row tap, this passes no IDTipoAnimal or date, so the opened
                            // screen starts without them.
                            Intent it = new Intent(this, typeof(RebanhoPotencialActivity));
                            it.PutExtra("IDPropriedade", IDPropriedade.ToString());
                            it.PutExtra("IDParceiro", IDParceiro.ToString());
                            it.PutExtra("IDVinculoImobiliario", IDVinculoImobiliario.ToString());
                            DroidUtils.AbreActivity(it);
                        }
                        else
                            DCUtils.MostraMensagem(string.Empty, Resource.String.MSGCertifiqueInformadaAreaPropriedade);


                        break;
                    }
                case Resource.Id.menu_asterisco:
                    {
                        Intent it = new Intent(this, typeof(ConsultaRebanhoPotencialDetalhamentoActivity));
                        it.PutExtra("IDPropriedade", IDPropriedade.ToString());
                        it.PutExtra("IDParceiro", IDParceiro.ToString());
                        it.PutExtra("IDVinculoImobiliario", IDVinculoImobiliario.ToString());
                        DroidUtils.AbreActivity(it);
                        break;
                    }
            }
            // Both handled cases still fall through to the base call, whose result is returned.
            return base.OnOptionsItemSelected(item);
        }
        #endregion
        #region Métodos

        private void PreencheTela()
        {
            // Fetches the totals for IDPropriedade and builds a fresh adapter from them on every
            // call.
            var temp = rebanhoPotencialDAO.GetRebanhoPotencialTotalGeral(IDPropriedade).ToList();
            ovLV_RebanhoPotencial.Adapter = new RebanhoPotencialTotalAdapter(this, temp);
            // With zero rows the empty-state layout becomes visible; with one or more it is
            // removed from the layout with Gone.
            if (ovLV_RebanhoPotencial.Adapter.Count > 0)
                ovEmpty.Visibility = ViewStates.Gone;
            else
                ovEmpty.Visibility = ViewStates.Visible;
            ovEmpty.Enabled = true;
            ovLV_RebanhoPotencial.Enabled = true;
        }

        #endregion

        /// <summary>
        /// Reloads the list whatever the request or result code, so the rows reflect the
        /// repository's current data when a result arrives.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            PreencheTela();
            base.OnActivityResult(requestCode, resultCode, data);
        }
    }

}
