/*
 * Lists the ObraCroquiPonto records of the obra held in RegraObra.obra and opens
 * ObraCroquiActivity to add or edit one. The loaded list is kept in listPedidoVenda. Both the add
 * action and a row click count its entries whose tipo is "AREA" and pass that count as the
 * quantidadeArea extra. The list loads on create and again after any child activity returns.
 */
using Android;
using Android.OS;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;

using Java.Interop;

using com.pelnedex.crm.adapters.endless;
using com.pelnedex.crm.adapters.obra;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.obra;
using com.pelnedex.crm.arquitetura.repository.obra;
using com.pelnedex.crm.domain.obracroqui;
using com.pelnedex.crm.utils;
using ClientRocket = com.pelnedex.crm;

namespace com.pelnedex.crm.activities.obra
{
    [Activity(Label = "ConsultaObraCroquiActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ConsultaObraCroquiActivity : CRMActivity
    {
        public ConsultaObraCroquiActivity() : base(
            _layout: ClientRocket.Resource.String.ObraCroquis,
            _titulo: string.Empty,
            _habilitaMenu: false,
            _habilitaFotos: false)
        { }

        #region Object[]

        /// <summary>
        /// Last arguments of SelecionaRegistrosAsync. The query does not read them, but they are
        /// handed to the endless adapter.
        /// </summary>
        private object[] parametros;   

		/// <summary>
		/// Points from the last load, kept so the AREA count is taken without a new query; each
		/// reload replaces it with whatever the repository returns.
		/// </summary>
		private List<ObraCroquiPonto> listPedidoVenda = new List<ObraCroquiPonto>();

		#endregion

		#region Android.Widget
		private LinearLayout ovLL_Parent { get { return FindViewById<LinearLayout>(ClientRocket.Resource.Id.linearLayoutPrincipal); } }
        private ListView ovLV_Croquis { get { return FindViewById<ListView>(ClientRocket.Resource.Id.listViewObraCroqui); } }
        private LinearLayout empty { get { return FindViewById<LinearLayout>(ClientRocket.Resource.Id.emptyListView); } }
        #endregion

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (FechandoActivity())
                return;            

            SetContentView(ClientRocket.Resource.Layout.ObraCroquiLista);
            SetProgressBarIndeterminateVisibility(true);

            await PreencheListObraCroqui();

            SetProgressBarIndeterminateVisibility(false);

            // The row click handler is attached only after the first load finishes.
            ovLV_Croquis.ItemClick += OvLV_Croquis_ItemClick;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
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

                    intent = new Intent(this, typeof(ObraCroquiActivity));

                    // Counts points whose tipo is exactly "AREA" (case-sensitive). With two AREA
                    // points and three others, the extra is "2".
                    var quantidadeArea = listPedidoVenda.Where(x => x.tipo == "AREA").Select(x => x).Count();

                    intent.PutExtra("quantidadeArea", quantidadeArea.ToString());

                    // Uses request code 0. OnActivityResult reloads for any code, so a new point
                    // appears on return.
                    StartActivityForResult(intent, 0);
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        private void OvLV_Croquis_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Row is cast back to ObraCroquiPonto; its id, area name and tipo go as string extras.
            ObraCroquiPonto mov = e.Parent.GetItemAtPosition(e.Position).Cast<ObraCroquiPonto>();

            Intent intent = new Intent(this, typeof(ObraCroquiActivity));
            intent.PutExtra("idObraCroquiPonto", mov.idObraCroquiPonto.ToString());
            intent.PutExtra("nomeArea", mov.nomeArea);
            intent.PutExtra("tipo", mov.tipo);

            // Same count as the add action, so the edit screen also gets the current number of
            // AREA points.
            var quantidadeArea = listPedidoVenda.Where(x => x.tipo == "AREA").Select(x => x).Count();

            intent.PutExtra("quantidadeArea", quantidadeArea.ToString());

            DroidUtils.AbreActivity(intent);
        }

        private async Task PreencheListObraCroqui()
        { 
            Android.Widget.IListAdapter adapter;

            // Stored in the field first so the menu and click handlers count from this load.
            listPedidoVenda = await SelecionaRegistrosAsync();

            if (listPedidoVenda != null)
            {
                adapter = new ObraCroquiAdapter(this, listPedidoVenda);
                // Above 40 rows the endless adapter takes over. The query below already returns
                // the full list, so further pages hold no rows.
                if (listPedidoVenda.Count > 40)
                {
                    adapter = new InfinitoAdapterAsync<ObraCroquiPonto>(
                        actualAdapter: adapter,
                        batchSize: 50,
                        selectionAction: p => Task.FromResult(new List<ObraCroquiPonto>()),
                        parametros: parametros);
                }

                // Adapter and empty placeholder are set on the UI thread; the placeholder shows
                // only when there are no rows.
                RunOnUiThread(() =>
                {
                    ovLV_Croquis.Adapter = adapter;
                    if (ovLV_Croquis.Adapter.Count > 0)
                        empty.Visibility = ViewStates.Gone;
                    else
                        empty.Visibility = ViewStates.Visible;
                });
            }
        }

        async Task<List<ObraCroquiPonto>> SelecionaRegistrosAsync(params object[] param)
        {
            if(param == null || param.Length ==0)
                parametros = new object[] { 0 };  
            else
                parametros = param;

            // Loads every point for RegraObra.obra.idObra in one call with a null second argument.
            // parametros is assigned above but not used in this query.
            return await ObraCroquiPontoRepository.Instance.GetObraCroquiPontos(RegraObra.obra.idObra, null);
        }

        protected override async void OnActivityResult(int requestCode, [Android.Runtime.GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Reloads after any child activity returns, which also refreshes the AREA count used
            // by the next add or click.
            await PreencheListObraCroqui();
        }

        [Export("OnTipoMapaGroupItemClick")]
        public void OnTipoMapaGroupItemClick(IMenuItem item)
        {
        }
    }
}
