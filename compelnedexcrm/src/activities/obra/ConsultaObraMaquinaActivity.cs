/*
 * Lists the ObraMaquina records of the obra held in RegraObra.obra and opens ObraMaquinaActivity
 * to add or view one. PreencheListObraMaquina loads rows through SelecionaRegistrosAsync and wraps
 * them in InfinitoAdapterAsync above 40 rows, using the same query method. It shows the empty
 * placeholder when there are none. The list loads on create and again after any child activity
 * returns.
 */
using Android;
using Android.OS;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

using System;
using System.Threading.Tasks;
using System.Collections.Generic;

using Java.Interop;

using com.pelnedex.crm.adapters.endless;
using com.pelnedex.crm.adapters.obra;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.obra;
using com.pelnedex.crm.domain.obra;
using com.pelnedex.crm.domain.obramaquina;
using com.pelnedex.crm.utils;
using ClientRocket = com.pelnedex.crm;
using com.pelnedex.crm.arquitetura.repository.obramaquina;

namespace com.pelnedex.crm.activities.obra
{
    [Activity(Label = "ConsultaMaquinaActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ConsultaObraMaquinaActivity : CRMActivity
    {
        public ConsultaObraMaquinaActivity() : base(
            _layout: ClientRocket.Resource.String.ObraMaquinas,
            _titulo: string.Empty,
            _habilitaMenu: false,
            _habilitaFotos: false)
        { }

        #region Object[]   
        /// <summary>
        /// Last arguments of SelecionaRegistrosAsync. It is { 0 } when none are given, and it is
        /// handed to the endless adapter when that adapter is built.
        /// </summary>
        object[] parametros;
        #endregion

        #region Android.Widget
        private LinearLayout ovLL_Parent { get { return FindViewById<LinearLayout>(ClientRocket.Resource.Id.linearLayoutPrincipal); } }
        private ListView ovLV_Maquinas { get { return FindViewById<ListView>(ClientRocket.Resource.Id.listViewObraMaquina); } }
        private LinearLayout empty { get { return FindViewById<LinearLayout>(ClientRocket.Resource.Id.emptyListView); } }
        #endregion

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Leaves before SetContentView when the base class reports the activity is closing.
            if (FechandoActivity())
                return;            

            SetContentView(ClientRocket.Resource.Layout.ObraMaquinaLista);
            SetProgressBarIndeterminateVisibility(true);

            // The row click handler is attached only after this first load finishes.
            await PreencheListObraMaquina();

            SetProgressBarIndeterminateVisibility(false);

            ovLV_Maquinas.ItemClick += OvLV_Maquinas_ItemClick;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Returning false keeps the menu from being shown while the activity is closing.
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(ClientRocket.Resource.Menu.PadraoMenu, menu);
            menu.FindItem(ClientRocket.Resource.Id.action_adicionar).SetVisible(true);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            Intent intent = null;

            switch (item.ItemId)
            {
                case ClientRocket.Resource.Id.action_adicionar:

                    intent = new Intent(this, typeof(ObraMaquinaActivity));
                    // Uses request code 0. OnActivityResult reloads for any code, so a new record
                    // appears on return.
                    StartActivityForResult(intent, 0);

                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        private void OvLV_Maquinas_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Row is cast back to ObraMaquina, and its id is sent as the string extra
            // idObraMaquina.
            ObraMaquina mov = e.Parent.GetItemAtPosition(e.Position).Cast<ObraMaquina>();

            Intent intent = new Intent(this, typeof(ObraMaquinaActivity));
            intent.PutExtra("idObraMaquina", mov.idObraMaquina.ToString());

            DroidUtils.AbreActivity(intent);
        }

        private async Task PreencheListObraMaquina()
        { 
            Android.Widget.IListAdapter adapter;

            var lista = await SelecionaRegistrosAsync();

            // A null result leaves the current adapter and the empty view untouched.
            if (lista != null)
            {
                adapter = new ObraMaquinaAdapter(this, lista);
                // More than 40 rows are wrapped with batch size 50 and this query method as the
                // fetcher; 45 rows are wrapped, 12 are not.
                if (lista.Count > 40)
                {
                    adapter = new InfinitoAdapterAsync<ObraMaquina>(
                        actualAdapter: adapter,
                        batchSize: 50,
                        selectionAction: SelecionaRegistrosAsync,
                        parametros: parametros);
                }

                // Adapter and empty placeholder are set on the UI thread; the placeholder is
                // hidden when rows exist.
                RunOnUiThread(() =>
                {
                    ovLV_Maquinas.Adapter = adapter;
                    if (ovLV_Maquinas.Adapter.Count > 0)
                        empty.Visibility = ViewStates.Gone;
                    else
                        empty.Visibility = ViewStates.Visible;
                });
            }
        }

        async Task<List<ObraMaquina>> SelecionaRegistrosAsync(params object[] param)
        {
            // With no arguments parametros becomes { 0 }, so the first load sends 0 as the second
            // query argument.
            if(param == null || param.Length ==0)
                parametros = new object[] { 0 };  
            else
                parametros = param;

            // Needs RegraObra.obra set before this screen loads; parametros[0] converted to int
            // and a fixed 50 follow the obra id.
            return await ObraMaquinaRepository.Instance.GetObraMaquinas(
                RegraObra.obra.idObra,
                Convert.ToInt32(parametros[0]),
                50
                );
        }

        protected override async void OnActivityResult(int requestCode, [Android.Runtime.GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Reloads after any child activity returns, whatever the request or result code.
            await PreencheListObraMaquina();
        }

        [Export("OnTipoMapaGroupItemClick")]
        public void OnTipoMapaGroupItemClick(IMenuItem item)
        {
        }
    }
}
