/*
 * Lists the orders attached to the current load order held by OrdemCarregamentoController and
 * shows the total balance still to load. OnCreate sets the layout and starts PreencheTela, which
 * awaits SelecionaRegistrosAsync and binds the rows through a
 * ConsultaOrdemCarregamentoDadosAdapter. Tapping a row opens OrdemCarregamentoPedidoActivity with
 * that row's IDOrdemCarregamentoPedido. The "novo" menu item opens the same activity with no ID
 * and is hidden when the load order is read-only. Any activity result reloads the list. The
 * parametros field keeps the last arguments SelecionaRegistrosAsync received and is handed to the
 * paging adapter.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.endless;
using com.pelnedex.crm.adapters.ordemcarregamento;
using com.pelnedex.crm.utils;
using CRM.DAO;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;


namespace com.pelnedex.crm.activities.ordemcarregamento
{
    [Activity(Label = "ConsultaOrdemCarregamentoDadosActivity", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class ConsultaOrdemCarregamentoDadosActivity : CRMActivity
    {
        /// <summary>
        /// Both views are looked up again on every access, so they work only after SetContentView
        /// in OnCreate.
        /// </summary>
        private ListView ovLV_Listagem => FindViewById<ListView>(Resource.Id.ConsultaOrdemCarregamentoListView_LV_Listagem);
        private LinearLayout empty => FindViewById<LinearLayout>(Resource.Id.RelatorioListaEmptyView);

        /// <summary>
        /// After a first load this holds { 0 }; after a page request it holds the arguments the
        /// paging adapter passed.
        /// </summary>
        object[] parametros;

        /// <summary>
        /// Holds the menu given to OnCreateOptionsMenu and stays null until that runs.
        /// </summary>
        public IMenu iMenu;

        private OrdemCarregamentoPedidoBO OrdemCarregamentoPedidoBO { get; set; }

        public ConsultaOrdemCarregamentoDadosActivity() : base(2131560087, "", true, false)
        {
            OrdemCarregamentoPedidoBO = new OrdemCarregamentoPedidoBO();
        }
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // When FechandoActivity reports true, no layout, data load or click handler is set up.
            if (FechandoActivity()) return;
            SetContentView(Resource.Layout.ConsultaOrdemCarregamentoListView);

            SetProgressBarIndeterminateVisibility(true);

            PreencheTela();

            SetProgressBarIndeterminateVisibility(false);

            ovLV_Listagem.ItemClick += ovLV_Listagem_ItemClick;

        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;
            iMenu = menu;

            MenuInflater.Inflate(Resource.Menu.acoesradio, menu);
            // The menu item is visible only while the current load order's SomenteLeitura is
            // false.
            menu.FindItem(Resource.Id.acoesradio_mnu_novo).SetVisible(!OrdemCarregamentoController.OrdemCarregamento.SomenteLeitura);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.acoesradio_mnu_novo:
                    {
                        Intent intent = new Intent(this, typeof(OrdemCarregamentoPedidoActivity));
                        // Request code 0 leads back to OnActivityResult, which reloads the list
                        // after the new order screen returns.
                        StartActivityForResult(intent, 0);
                        break;
                    }
                default:
                    return base.OnOptionsItemSelected(item);
            }
            return base.OnOptionsItemSelected(item);
        }


        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // The list reloads whatever requestCode or resultCode arrive, so the rows and the
            // total reflect changes made in the child screen.
            PreencheTela();
            base.OnActivityResult(requestCode, resultCode, data);
        }

        private void ovLV_Listagem_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The item is read through the list view at the tapped position, so this works whether
            // the adapter is the plain one or the endless wrapper.
            OrdemCarregamentoPedido oOrdemCarregamentoPedido = ObjectTypeHelper.Cast<OrdemCarregamentoPedido>(((ListView)e.Parent).GetItemAtPosition(e.Position));


            Intent iOrdemCarregamentoPedido = new Intent(this, typeof(OrdemCarregamentoPedidoActivity));
            iOrdemCarregamentoPedido.PutExtra("IDOrdemCarregamentoPedido", oOrdemCarregamentoPedido.IDOrdemCarregamentoPedido);
            DroidUtils.AbreActivity(iOrdemCarregamentoPedido, 2, null);
        }


        /// <summary>
        /// Async void, so OnCreate hides the progress indicator and attaches the click handler
        /// before the list is filled; a failed fetch is shown as a message.
        /// </summary>
        public async void PreencheTela()
        {
            List<OrdemCarregamentoPedido> res = null;
            try
            {
                res = await SelecionaRegistrosAsync();
            }
            catch (Exception e)
            {
                Toast.MakeText(this, e.Message, ToastLength.Long).Show();
                return;
            }
            // A null result only comes from SelecionaRegistrosAsync when the load order ID is -1.
            if (res != null)
            {
                IListAdapter eadapter = new ConsultaOrdemCarregamentoDadosAdapter(this, res);
                // Endless paging is only wrapped on when the first fetch returns more than 40
                // rows; the first fetch already holds every row, so its page requests return none.
                if (res.Count > 40)
                    eadapter = new InfinitoAdapterAsync<OrdemCarregamentoPedido>(eadapter, 50, SelecionaRegistrosAsync, parametros);

                ovLV_Listagem.Adapter = eadapter;

                // The empty view is shown only when the bound adapter reports no rows.
                if (ovLV_Listagem.Adapter.Count > 0)
                {
                    empty.Visibility = ViewStates.Gone;
                }
                else
                {
                    empty.Visibility = ViewStates.Visible;
                }
            }
            else
            {

                IListAdapter eadapter = new ConsultaOrdemCarregamentoDadosAdapter(this, new List<OrdemCarregamentoPedido>());

                eadapter = new InfinitoAdapterAsync<OrdemCarregamentoPedido>(eadapter, 50, SelecionaRegistrosAsync, parametros);
            }
        }

        private async Task<List<OrdemCarregamentoPedido>> SelecionaRegistrosAsync(params object[] param)
        {
            // A call with no arguments is a first load: parametros becomes { 0 } and the query
            // runs. A call with any arguments comes from the paging adapter, and only its
            // arguments are stored.
            if (param == null || param.Length == 0)
            {
                parametros = new object[] { 0 };
            }
            else
            {
                parametros = param;
                // The query below has no paging, so the first load already holds every row.
                return new List<OrdemCarregamentoPedido>();
            }
            // An ID of -1 returns null before querying, so the total text keeps its previous
            // value.
            if (OrdemCarregamentoController.OrdemCarregamento.IDOrdemCarregamento == -1)
            {
                return null;
            }
            try
            {


                // Only rows with a nonzero IDPVPedido are listed and summed.
                var ListaOrdemCarregamentoPedido = (await OrdemCarregamentoPedidoBO.GetListPorOrdemCarregamentoSmartAsync(OrdemCarregamentoController.OrdemCarregamento.IDOrdemCarregamento, true)).Where(x => x.IDPVPedido != 0).ToList();
                // The total is rewritten from the current fetch on each call. Example: balances
                // 10, 5.5 and 0 display as 15.5.
                FindViewById<TextView>(Resource.Id.ConsultaOrdemCarregamentoListView_TonelagemACarregarTXT).Text = ListaOrdemCarregamentoPedido.Sum(x => x.SaldoACarregar).ToString();
                return ListaOrdemCarregamentoPedido;

            }
            catch (Exception e)
            {
                // The new exception carries only the original message, which PreencheTela's catch
                // shows as a toast.
                throw new Exception(e.Message);
            }

        }

        
    }
}
