/*
 * Lists the monitor-support records of one machine and opens MaquinaSuportaMonitorActivity, either
 * to edit a tapped record or to create a new one. The records come from the in-memory list held in
 * MaquinaSuportaMonitorController.listmaquinaSuportaMonitor, filtered by the machine id received
 * in the intent. PreencheTela rebuilds the screen on create and again whenever a launched activity
 * returns, switching to the empty-state layout when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.parceiro;
using com.pelnedex.crm.com.pelnedex.crm.adapters.parceiro;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.maquina;
using CRM_Mobile.Domain;
using CRM_Mobile.Domain.com.pelnedex.cm.contracts.maquinasuportamonitor;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.maquinasuportamonitor;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;

using Xamarin.Essentials;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.parceiro
{
    [Activity(Label = "ConsultaMaquinaSuportaMonitorActivity")]
    public class ConsultaMaquinaSuportaMonitorActivity : global::com.pelnedex.crm.activities.CRMActivity
    {
        #region Componentes de Tela
        ListView ovLV_MaquinaSuportaMonitor { get { return FindViewById<ListView>(Resource.Id.ovLV_Listagem); } }
        LinearLayout ovLV_empty { get { return FindViewById<LinearLayout>(Resource.Id.ovLV_empty); } }
        #endregion

        #region Variaveis
        /// <summary>
        /// Initial value -1, so the check in OnCreate always reads the extra on a new instance.
        /// </summary>
        long IDMaquinaSuportaMonitor = -1;
        long IdMaquina;
        object[] parametros;
        private IMaquinaSuportaMonitorRepository maquinaSuportaMonitorDAO = MaquinaSuportaMonitorRepository.Instance;
        private List<MaquinaSuportaMonitor> listMaquinaSuportaMonitor;
        #endregion

        public ConsultaMaquinaSuportaMonitorActivity() : base(Resource.String.MaquinaSuportaMonitor, "", false, false)
        {
            listMaquinaSuportaMonitor = new List<MaquinaSuportaMonitor>();
        }
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            if (FechandoActivity())
            {
                return;
            }
            SetContentView(Resource.Layout.generic_listview);

            // A missing idMaquina extra gives Convert.ToInt64 a null string, which yields 0 rather
            // than throwing.
            IdMaquina = Convert.ToInt64(Intent.GetStringExtra("idMaquina"));
            if (IDMaquinaSuportaMonitor.Equals(-1))
            {
                // As with idMaquina, a missing extra yields 0 here.
                IDMaquinaSuportaMonitor = Convert.ToInt64(Intent.GetStringExtra("IDMaquinaSuportaMonitor"));
            }

            ovLV_MaquinaSuportaMonitor.ItemClick += ovLV_Listagem_ItemClick;

            PreencheTela();
        }

        private void ovLV_Listagem_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Opens the editor for the tapped record's own id, using request code 2.
            MaquinaSuportaMonitor mSuportaMonitor = e.Parent.GetItemAtPosition(e.Position).Cast<MaquinaSuportaMonitor>();

            Intent intent = new Intent(this, typeof(MaquinaSuportaMonitorActivity));
            intent.PutExtra("IDMaquinaSuportaMonitor", mSuportaMonitor.IDMaquinaSuportaMonitor);
            DroidUtils.AbreActivity(intent, 2);
        }

        public void PreencheTela()
        {
            try
            {
                // Rebuilds the list from the controller's shared in-memory collection instead of
                // querying storage, keeping only this machine's records.
                listMaquinaSuportaMonitor = MaquinaSuportaMonitorController.listmaquinaSuportaMonitor.Where(x => x.IdMaquina == IdMaquina).ToList();


                // Resets the controller's editing flag on every refresh, including each return
                // from the editor.
                MaquinaSMController.editando = false;
                if (listMaquinaSuportaMonitor.Count > 0)
                {
                    ovLV_empty.Visibility = ViewStates.Gone;
                    // A new adapter is created on each refresh, so changes made in the editor
                    // appear after OnActivityResult.
                    ovLV_MaquinaSuportaMonitor.Adapter = new MaquinaSuportaMonitorAdapter(this, listMaquinaSuportaMonitor);
                }
                else {
                    ovLV_empty.Visibility = ViewStates.Visible;
                }
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(ex.Message);
            }
        }

        /// <summary>
        /// Refreshes on every returning result, whatever the request code or result code.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            PreencheTela();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
            {
                return false;
            }

            this.MenuInflater.Inflate(Resource.Menu.toolbar_consulta, menu);
            var options = menu.FindItem(Resource.Id.menu_novo);
            options.SetVisible(true);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menu_novo:
                    Intent intent = new Intent(this, typeof(MaquinaSuportaMonitorActivity));
                    // Sends the id held by this screen as a long. The machine id below is sent as
                    // a string, matching how OnCreate reads idMaquina.
                    intent.PutExtra("IDMaquinaSuportaMonitor", IDMaquinaSuportaMonitor); // Envia a maquina pra ser salvo o relacionamento
                    intent.PutExtra("idMaquina", IdMaquina.ToString());
                    // Uses request code 0, and OnActivityResult refreshes the list when the editor
                    // returns.
                    StartActivityForResult(intent, 0);
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
