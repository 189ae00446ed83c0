/*
 * Lists order items for substitution, filtered by an optional partner and product chosen in a
 * dialog. PreencheTela calls SelecionaRegistrosAsync, which fetches the full list for the current
 * filters and returns a page of 50 rows starting at the offset held in parametros. When a page has
 * more than 40 rows, the adapter is wrapped in an endless adapter that calls
 * SelecionaRegistrosAsync again with its own offset arguments. The filter object and parametros
 * are shared between the dialog, the loader and the paging adapter. Submitting a search, clearing
 * it, closing the filter dialog or returning from an opened order each reload the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using CRM.Entidades;
using CRM.Entidades.container;
using com.pelnedex.crm.adapters.endless;
using com.pelnedex.crm.adapters.pvpedido;
using com.pelnedex.crm.arquitetura.cm.geral;
using DCUtils = global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils;
using CRM.Regras.regras;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.utils;
using Android.Graphics.Drawables;
using CRM.DAO;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;

namespace com.pelnedex.crm.activities.pvpedido
{
    [Activity(Label = "ConsultaPVPedidoSubstituicaoItensActivity",
        ConfigurationChanges = ConfigChanges.ScreenSize
                               | ConfigChanges.Orientation
                               | ConfigChanges.KeyboardHidden)]
    public class ConsultaPVPedidoSubstituicaoItensActivity : CRMActivity, SearchView.IOnQueryTextListener
    {
        private ListView ovLV_Listagem => FindViewById<ListView>(Resource.Id.lvListagem);
        private LinearLayout empty => FindViewById<LinearLayout>(Resource.Id.empty);

        internal SubstituicaoItensFiltros substituicaoItensFiltros;
        private object[] parametros;
        public SearchView searchView;
        public IMenu iMenu;

        /// <summary>
        /// Row limit passed to the partner and product lookups in the filter dialog. It is separate
        /// from the page size of 50.
        /// </summary>
        private int LIMITE_RESULTADOS { get; } = 100;

        public class SubstituicaoItensFiltros
        {
            public Parceiro Parceiro { get; set; }
            public Produto Produto { get; set; }
        }
        /// <summary>
        /// The base is given the grid layout with an empty title, the menu enabled and photos
        /// disabled. OnCreate then replaces the layout with its own.
        /// </summary>
        public ConsultaPVPedidoSubstituicaoItensActivity()
            : base(Resource.Layout.GridPadrao, _titulo: "", _habilitaMenu: true, _habilitaFotos: false) { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // When FechandoActivity reports true, setup stops before any content view is set or
            // any data is loaded.
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.ConsultaPVPedidoSubstituicaoItensActivity);

            // PreencheTela is not awaited here, so the indicator is turned off as soon as that
            // call yields at its first await, not when loading ends.
            this.SetProgressBarIndeterminateVisibility(true);

            this.PreencheTela();

            this.SetProgressBarIndeterminateVisibility(false);

            // The click handler is attached while the first load may still be in progress.
            ovLV_Listagem.ItemClick += ovLV_Listagem_ItemClick;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            // The menu is stored so AbrirFiltros can recolor the filter icon later; until this
            // runs, iMenu is null.
            iMenu = menu;

            MenuInflater.Inflate(Resource.Menu.ConsultaPVPedidoSubstituicaoItensMenu, menu);

            IMenuItem search = menu.FindItem(Resource.Id.menu_search);
            searchView = (SearchView)MenuItemCompat.GetActionView(search);
            search.SetVisible(true).SetShowAsAction(ShowAsAction.Always);

            // The platform's internal search text view is looked up by its resource name only to
            // tint its background.
            var searchText = (TextView)searchView.FindViewById(searchView.Context
                .Resources.GetIdentifier("android:id/search_src_text", null, null));
            searchText.SetBackgroundColor(Color.ParseColor("#eceff1"));

            searchView.SubmitButtonEnabled = true;
            // This activity handles both submit and text-change callbacks.
            searchView.SetOnQueryTextListener(this);

            search = menu.FindItem(Resource.Id.menu_filtros);
            search.SetVisible(true).SetShowAsAction(ShowAsAction.Always);

            return base.OnCreateOptionsMenu(menu);
        }

        public bool OnQueryTextSubmit(string query)
        {
            if (!query.IsNullOrEmpty())
            {
                // A short query such as "ab" shows the minimum-length message and does not reload.
                // An empty or null query skips the whole block.
                if (query.Length < 3)
                {
                    DCUtils.MostraMensagem(String.Empty, Resource.String.info_minimo_3_caracteres_busca);
                    return false;
                }

                // The query text itself is not passed on; the reload uses the current partner and
                // product filters.
                PreencheTela();

                DroidUtils.EscondeTeclado(this.Application, searchView);
                DroidUtils.ClearFocus();
            }

            // Returning false leaves the SearchView's default submit handling in place.
            return false;
        }

        public bool OnQueryTextChange(string newText)
        {
            //Voltou ao estado inicial
            if (searchView.Width > 0 && newText != null && newText.Trim()?.Length == 0)
                PreencheTela();

            return false;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.menu_filtros)
                AbrirFiltros();

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// async void, so the caller returns immediately. If the dialog is cancelled, the stored
        /// filters become null.
        /// </summary>
        private async void AbrirFiltros()
        {
            substituicaoItensFiltros = await AbrirFiltros(substituicaoItensFiltros);

            var drawableMenu = iMenu.FindItem(Resource.Id.menu_filtros).Icon;
            // Mutate gives this icon its own drawable state, so the tint does not spread to other
            // users of the same resource.
            drawableMenu.Mutate();

            // Example: a partner set with no product gives true and a light green icon; no
            // filters, or a cancelled dialog, gives a white icon.
            bool existeFiltroAplicado = substituicaoItensFiltros?.Parceiro != null || substituicaoItensFiltros?.Produto != null;

            drawableMenu.SetColorFilter(existeFiltroAplicado ? Color.LightGreen : Color.White, PorterDuff.Mode.SrcIn);

            await PreencheTela();
        }

        /// <summary>
        /// Any returning activity result, including the order screen opened with request code 1,
        /// reloads the list under a spinner. Exceptions are swallowed, and the spinner is dismissed
        /// in finally.
        /// </summary>
        protected override async void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
            TransparentProgressDialog tpd = new TransparentProgressDialog(this, Resource.Drawable.spinner);

            try
            {
                tpd.Show();

                await PreencheTela();

                base.OnActivityResult(requestCode, resultCode, data);
            }
            catch
            {}
            finally
            {
                tpd.Dismiss();
            }
        }

        /// <summary>
        /// Builds the filter dialog and returns a task that completes only when one of its two
        /// buttons is pressed. The pickers write straight into the filter object, so choices made
        /// before Cancel are still on it.
        /// </summary>
        public Task<SubstituicaoItensFiltros> AbrirFiltros(SubstituicaoItensFiltros substituicaoItensFiltros)
        {
            Android.Views.View view = null;

            // A null argument starts from an empty filter, so the pickers always have an object to
            // write to.
            substituicaoItensFiltros = substituicaoItensFiltros ?? new SubstituicaoItensFiltros();

            var tcs = new TaskCompletionSource<SubstituicaoItensFiltros>();
            try
            {
                using var inflator = this.LayoutInflater;
                using (view = inflator.Inflate(Resource.Layout.PVPedidoConsultaSubstituicaoFiltro, null))
                {
                    var etParceiro = view.FindViewById<EditText>(Resource.Id.etParceiro);
                    var etProduto = view.FindViewById<EditText>(Resource.Id.etProduto);

                    // On a tap, the first batch of up to 100 partners is loaded and a limited
                    // picker opens. Picking a row stores the partner and shows its description.
                    // Typing in the picker re-queries by name through the function callback, and
                    // clearing drops the partner filter.
                    etParceiro.Click += async (sender, e) =>
                    {
                        var parametrosBusca = new ContainerBuscaParceiro()
                        {
                            IDFilial = Contexto.Instance.IDFilial,
                            IDUsuario = Contexto.Instance.IDUsuario,
                            IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial,
                            Limit = LIMITE_RESULTADOS
                        };

                        var parceiros = await DroidUtils.EditText(async () =>
                        {
                            return (await new BuscaParceiroBO().BuscaParceiroAsync(parametrosBusca)).ReturnListParceiro;
                        }, sender, true);

                        abreSeletorPopupLimitado(
                            MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.produtor)),
                                                   parceiros,
                                                   sender as View,
                                                   evento: (s1, e1) => {

                                                       substituicaoItensFiltros.Parceiro = ObjectTypeHelper.Cast<Parceiro>(e1.Parent.GetItemAtPosition(e1.Position));
                                                       etParceiro.Text = substituicaoItensFiltros.Parceiro.Descricao;
                                                   },
                                                   function: descricao => {
                                                       // Reassigns the captured search parameters, so later
                                                       // lookups in this dialog use the typed name.
                                                       parametrosBusca = new ContainerBuscaParceiro()
                                                       {
                                                           IDFilial = Contexto.Instance.IDFilial,
                                                           IDUsuario = Contexto.Instance.IDUsuario,
                                                           IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial,
                                                           IlikeNomeParceiro = descricao,
                                                           Limit = LIMITE_RESULTADOS
                                                       };

                                                       // This path uses the synchronous lookup, while the
                                                       // first load above uses the async one.
                                                       return		new BuscaParceiroBO().BuscaParceiro(parametrosBusca, null).ReturnListParceiro;
                                                   },
                                                   eventoLimpar: ((ev, ar) => { substituicaoItensFiltros.Parceiro = null; }));
                     };

                    // Same flow as the partner field, but the product lookup is capped at
                    // LIMITE_RESULTADOS, and typed text goes into ChaveBusca.
                    etProduto.Click += async (sender, e) =>
                     {
                         var parametrosBusca = new ContainerBuscaProdutoParametro()
                         {
                             IDFilial = Contexto.Instance.IDFilial,
                             IDUsuario = Contexto.Instance.IDUsuario
                         };

                         var produtos = await DroidUtils.EditText(() =>
                         {
                             return new BuscaProdutoBO(null, null, LIMITE_RESULTADOS).BuscaProduto(parametrosBusca, true, false);
                         }, sender, true);

                         abreSeletorPopupLimitado(
                            GetString(Resource.String.produto),
                                                   produtos,
                                                   sender as View,
                                                   evento: (s1, e1) =>
                                                   {
                                                       substituicaoItensFiltros.Produto = ObjectTypeHelper.Cast<Produto>(e1.Parent.GetItemAtPosition(e1.Position));
                                                       etProduto.Text = substituicaoItensFiltros.Produto.Descricao;
                                                   },
                                                   function: descricao =>
                                                   {
                                                       parametrosBusca = new ContainerBuscaProdutoParametro()
                                                       {
                                                           IDFilial = Contexto.Instance.IDFilial,
                                                           IDUsuario = Contexto.Instance.IDUsuario,
                                                           ChaveBusca = descricao
                                                       };

                                                       return new BuscaProdutoBO(null, null, LIMITE_RESULTADOS).BuscaProduto(parametrosBusca, true, false);
                                                   },
                                                   eventoLimpar: ((ev, ar) => { substituicaoItensFiltros.Produto = null; }));
                     };

                    // Prefills the fields from filters already applied, so reopening the dialog
                    // shows the current choices.
                    etParceiro.Text = substituicaoItensFiltros.Parceiro?.Descricao;
                    etProduto.Text = substituicaoItensFiltros.Produto?.Descricao;

                    var alert = new AlertDialog.Builder(this);

                    alert.SetView(view);
                    alert.SetTitle(Resource.String.TXT_Filtrar_por);
                    // Not cancelable, so only the two buttons end the dialog and complete the task
                    // the caller is awaiting.
                    alert.SetCancelable(false);

                    var dialog = alert.Create();
                    dialog.SetButton(GetString(Resource.String.filtrar), (sender, args) =>
                    {
                        // Filter returns the same object the pickers modified.
                        tcs.SetResult(substituicaoItensFiltros);
                        dialog.Dismiss();
                    });
                    dialog.SetButton2(GetString(Resource.String.cancelar), (sender, args) =>
                    {
                        // Cancel returns null, and the caller stores that, which clears both
                        // filters.
                        tcs.SetResult(null);
                        dialog.Dismiss();
                    });
                    dialog.Show();
                }

                return tcs.Task;
            }
            catch
            {
                return null;
            }
        }

        private void ovLV_Listagem_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Each row is a ContainerBuscaPVPedidoItemSubstituicao, and only its order id is sent
            // on.
            var container = ObjectTypeHelper.Cast<ContainerBuscaPVPedidoItemSubstituicao>(e.Parent.GetItemAtPosition(e.Position));

            var IntentPVPedido = new Intent(this, typeof(PVPedidoPrincipalActivity));
            IntentPVPedido.PutExtra("idPVPedido", container.IDPVPedido);
            IntentPVPedido.PutExtra("ModoVisualizacao", true);
            // The order opens in view mode and in substitution mode.
            IntentPVPedido.PutExtra("ModoPedidoDeSubstituicao", true);

            // Request code 1 leads back to OnActivityResult, which reloads this list.
            DroidUtils.AbreActivity(IntentPVPedido, 1);
        }

        public async Task PreencheTela()
        {
            try
            {
                // Called without arguments, so the offset is reset to 0 and the first page is
                // loaded.
                var dados = await SelecionaRegistrosAsync();

                // A null result leaves the current adapter and empty view unchanged.
                if (dados != null)
                {
                    IListAdapter adapter = new ConsultaPVPedidoItemSubstituicaoAdapter(this, dados);

                    // Example: a first page of 50 rows is wrapped for endless paging, while 30
                    // rows stay in the plain adapter. The endless adapter uses
                    // SelecionaRegistrosAsync as its loader and is given the current parametros.
                    if (dados.Count > 40)
                        adapter = new InfinitoAdapterAsync<ContainerBuscaPVPedidoItemSubstituicao>(adapter,
                                                                                                    batchSize: 50,
                                                                                                    selectionAction: SelecionaRegistrosAsync,
                                                                                                    parametros: parametros);

                    ovLV_Listagem.Adapter = adapter;

                    if (ovLV_Listagem.Adapter.Count > 0)
                        empty.Visibility = ViewStates.Gone;
                    else
                        empty.Visibility = ViewStates.Visible;
                }
            }
            catch (Exception ex)
            {
                // Rethrows with only the message, so the original exception type and stack trace
                // are lost to callers.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// With no arguments, parametros is reset to { 0 }. Paging calls pass their own arguments,
        /// which are stored for the endless adapter. The query uses the partner and product
        /// filters; the page of 50 rows is taken from the offset in parametros.
        /// </summary>
        private async Task<List<ContainerBuscaPVPedidoItemSubstituicao>> SelecionaRegistrosAsync(params object[] param)
        {
            if (param == null || param.Length == 0)
                parametros = new object[] { 0 };
            else
                parametros = param;

            var parametro = new ContainerBuscaPVPedidoItemSubstituicaoParam();

            // With no filter object, or no selection, both ids are null.
            parametro.IDParceiro = substituicaoItensFiltros?.Parceiro?.IDParceiro;
            parametro.IDProduto = substituicaoItensFiltros?.Produto?.IDProduto;

            // The full list is fetched on every call and then sliced. Example: parametros { 100 }
            // skips 100 rows and returns rows 101 to 150, or fewer at the end of the list.
            return (await new ContainerBuscaPVPedidoItemSubstituicaoBO().GetListParaGridSubstituicaoItensAsync(parametro)).Skip(Convert.ToInt32(parametros[0])).Take(50).ToList();
        }
    }
}
