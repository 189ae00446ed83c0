/*
 * Shows a list of loading orders that can be filtered by status, partner and product, opens the
 * editor for a tapped order and builds a PDF report for a long-pressed one. PreencheTela is the
 * single reload path. It runs on create, on a search submit of three or more characters, when the
 * search box is emptied, after the filter dialog closes and after any child activity returns. It
 * gets rows from SelecionaRegistrosAsync, which reads the shared ordemCarregamentoFiltros object,
 * and binds them to the list. The filter dialog is exposed as a Task whose result replaces that
 * shared object. AbrirFiltros also reads iMenu, so the options menu must exist before filters are
 * opened.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using com.pelnedex.crm.adapters.endless;
using com.pelnedex.crm.adapters.ordemcarregamento;
using com.pelnedex.crm.activities.ordemcarregamento;
using com.pelnedex.crm.arquitetura.cm.geral;
using DCUtils = global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM;
using CRM.DAO;
using CRM.Entidades;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using EnumDescription = CRM.Entidades.EnumDescription;
using CRM.Regras.regras;
using static Android.Widget.AdapterView;

namespace com.pelnedex.crm.activities.ordemcarregamento
{
    [Activity(Label = "ConsultaOrdemCarregamentoActivity",
        ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation |
                    Android.Content.PM.ConfigChanges.KeyboardHidden |
                    Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ConsultaOrdemCarregamentoActivity : CRMActivity, SearchView.IOnQueryTextListener
    {
        /// <summary>
        /// Current filter choices, null until a filter dialog first completes; a null object means
        /// no filter, and SelecionaRegistrosAsync then sends null for status, partner and product.
        /// </summary>
        internal OrdemCarregamentoFiltros ordemCarregamentoFiltros;
        /// <summary>
        /// Arguments from the latest SelecionaRegistrosAsync call: { 0 } after a full load, or the
        /// page arguments it last received. PreencheTela hands this array to the endless adapter.
        /// </summary>
        private object[] parametros;

        /// <summary>
        /// Looked up again on every access rather than cached, so it is only usable after
        /// SetContentView in OnCreate.
        /// </summary>
        private ListView ovLV_Listagem
        {
            get
            {
                return FindViewById<ListView>(Resource.Id.consulta_tipo_exportacao_lSTORDEMCARREGAMENTO);
            }
        }
        /// <summary>
        /// Layout shown in place of the list when the bound adapter has no rows; also looked up on
        /// every access.
        /// </summary>
        private LinearLayout empty
        {
            get
            {
                return FindViewById<LinearLayout>(Resource.Id.consulta_ordemcarregamento_empty);
            }
        }
        public SearchView searchView;
        /// <summary>
        /// Kept from OnCreateOptionsMenu so AbrirFiltros can later find the filter item and tint
        /// its icon.
        /// </summary>
        public IMenu iMenu = null;
        private BuscaParceiroBO BuscaParceiroBO { get; set; }
        private OrdemCarregamentoBO OrdemCarregamentoBO { get; set; }
        private ContainerBuscaOrdemCarregamentoBO ContainerBuscaOrdemCarregamentoBO { get; set; }
        /// <summary>
        /// Row cap passed to the partner and product searches in the filter dialog, both for the
        /// initial list and for each typed search.
        /// </summary>
        private int LIMITE_RESULTADOS = 100;

        /// <summary>
        /// The business objects are created once per activity instance and reused by every load,
        /// search and report.
        /// </summary>
        public ConsultaOrdemCarregamentoActivity()
            : base(2131558975, "", true, false)
        {
            BuscaParceiroBO = new BuscaParceiroBO(null, null);
            OrdemCarregamentoBO = new OrdemCarregamentoBO(null, null);
            ContainerBuscaOrdemCarregamentoBO = new ContainerBuscaOrdemCarregamentoBO();

        }
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // When the base class reports the activity is closing, the layout is never set and no
            // list handlers are attached.
            if (FechandoActivity())
            {
                return;
            }
            SetContentView(Resource.Layout.consulta_ordemcarregamento_layout);

            SetProgressBarIndeterminateVisibility(true);

            PreencheTela();
            SetProgressBarIndeterminateVisibility(false);
            // Handlers are attached after the first load is started; the list view exists once
            // SetContentView has run.
            ovLV_Listagem.ItemClick += OvLV_Listagem_ItemClick;
            ovLV_Listagem.ItemLongClick += OvLV_Listagem_LongClick;
        }


        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Returning false here means no menu is shown, so iMenu stays null.
            if (FechandoActivity()) { return false; }
            iMenu = menu;
            MenuInflater.Inflate(Resource.Menu.consulta_ordemcarregamento_menu, menu);

            IMenuItem search = menu.FindItem(Resource.Id.OrdemCarregamento_menu_pesquisa);
            this.searchView = (SearchView)MenuItemCompat.GetActionView(search);
            search.SetVisible(true)
                 .SetShowAsAction(ShowAsAction.Always);

            // The search box's inner text field is found through its framework resource name so
            // its background can be recoloured.
            var field = (TextView)this.searchView.FindViewById(searchView.Context.Resources.GetIdentifier("android:id/search_src_text", null, null));
            field.SetBackgroundColor(Android.Graphics.Color.ParseColor("#eceff1"));

            this.searchView.SubmitButtonEnabled = true;
            // This activity handles both submit and text-change events for the search box.
            this.searchView.SetOnQueryTextListener(this);

            search = menu.FindItem(Resource.Id.OrdemCarregamento_menu_filtro_avancado);
            search.SetVisible(true)
                 .SetShowAsAction(ShowAsAction.Always);

            search = menu.FindItem(Resource.Id.OrdemCarregamento_menu_nova_visita)
                .SetVisible(true);

            // The search and advanced-filter items are always shown in the action bar; the
            // new-order item is only made visible.
            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// A non-empty query shorter than three characters, e.g. "ab", shows an error and changes
        /// nothing. A query such as "abc" reloads the list, hides the keyboard and clears focus.
        /// Returning false leaves the SearchView's default submit handling in place.
        /// </summary>
        public bool OnQueryTextSubmit(string query)
        {
            if (!query.IsNullOrEmpty())
            {
                if (query.Length < 3)
                {
                    DCUtils.MostraMensagem(string.Empty, Resource.String.error_minimo_3_digito, DCMessagePosition.BOTTOM);
                    return false;
                }
                else
                {
                    PreencheTela();
                    DroidUtils.EscondeTeclado(Application, searchView);
                    DroidUtils.ClearFocus();
                }
            }
            return false;
        }
        public bool OnQueryTextChange(string newText)
        {
            // The null check lets a null text through safely. Only an empty or all-blank text,
            // e.g. after the user deletes the query, triggers a reload; other typing does nothing
            // here.
            if (searchView.Width > 0 && newText != null) //está inicilizado
            {
                if (newText.Trim()?.Length == 0)
                {
                    PreencheTela();
                }                
            }
            return false;
        }

        /// <summary>
        /// Both handled items fall through to the base implementation, and its result is returned.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.OrdemCarregamento_menu_filtro_avancado:
                    AbrirFiltros();
                    break;
                case Resource.Id.OrdemCarregamento_menu_nova_visita:
                    // Opens the order editor with no order id, for a new order; its result comes
                    // back through OnActivityResult.
                    Intent intent = new Intent(this, typeof(OrdemCarregamentoActivity));
                    StartActivityForResult(intent, 0);
                    break;
            }

            return base.OnOptionsItemSelected(item);

        }

        /// <summary>
        /// Holds the three filter choices. The dialog edits this object in place, and
        /// SelecionaRegistrosAsync turns it into query parameters.
        /// </summary>
        public class OrdemCarregamentoFiltros
        {
            public OrdemCarregamentoStatus Situacao { get; set; }
            public Parceiro Parceiro { get; set; }
            public Produto Produto { get; set; }
        }

        /// <summary>
        /// Awaits the dialog and stores its result even when it is null. Pressing cancel therefore
        /// clears every filter before the icon tint and reload below.
        /// </summary>
        private async void AbrirFiltros()
        {
            ordemCarregamentoFiltros = await AbrirFiltros(ordemCarregamentoFiltros);

            IMenuItem itemFiltro = iMenu.FindItem(Resource.Id.OrdemCarregamento_menu_filtro_avancado);
            Drawable filterIcon = itemFiltro.Icon;
            filterIcon.Mutate();
            // The icon is tinted white only when all three filter checks are null, e.g. after a
            // cancel; otherwise it turns light green to show filters are active. Mutate keeps the
            // tint from affecting other users of the same drawable.
            filterIcon.SetColorFilter((ordemCarregamentoFiltros?.Situacao == null && ordemCarregamentoFiltros?.Parceiro == null && ordemCarregamentoFiltros?.Produto == null)
                ? Android.Graphics.Color.White : Android.Graphics.Color.LightGreen, Android.Graphics.PorterDuff.Mode.SrcIn);

            PreencheTela();

        }

        /// <summary>
        /// Reloads the list whatever the request code or result, so returning from the order editor
        /// shows its changes.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {

            PreencheTela();
            base.OnActivityResult(requestCode, resultCode, data);
        }

        /// <summary>
        /// Turns the filter dialog into a Task. The TaskCompletionSource is completed only by the
        /// two buttons, and SetCancelable(false) keeps the user from dismissing the dialog any
        /// other way. A null input is replaced by a new empty filter object. Field selections write
        /// straight into that object, which confirm then returns.
        /// </summary>
        public Task<OrdemCarregamentoFiltros> AbrirFiltros(OrdemCarregamentoFiltros ordemCarregamentoFiltros)
        {
            View view = null;

            ordemCarregamentoFiltros = ordemCarregamentoFiltros ?? new OrdemCarregamentoFiltros();

            var tcs = new TaskCompletionSource<OrdemCarregamentoFiltros>();
            try
            {
                using (var inflater = this.LayoutInflater)
                {
                    using (view = inflater.Inflate(Resource.Layout.consulta_ordemcarregamento_alterar_filtros_layout, null))
                    {
                        var txtFiltroPorSituacao = view.FindViewById<EditText>(Resource.Id.consulta_ordemcarregamento_alterar_filtros_txtSituacao);
                        var txtFiltroPorParceiro = view.FindViewById<EditText>(Resource.Id.consulta_ordemcarregamento_alterar_filtros_txtParceiro);
                        var txtFiltroPorProduto = view.FindViewById<EditText>(Resource.Id.consulta_ordemcarregamento_alterar_filtros_txtProduto);

                        // The status picker lists the enum's values with their descriptions.
                        // Choosing one casts the item's ID back to OrdemCarregamentoStatus and
                        // shows its description. The clear callback resets the status to the
                        // enum's default value rather than null.
                        txtFiltroPorSituacao.Click += async (object sender, EventArgs e) =>
                        {
                            var lista = await global::com.pelnedex.crm.utils.DroidUtils.EditText<EnumDescription.EnumValues>(() => ObjectExtensions.ToList<OrdemCarregamentoStatus>(typeof(OrdemCarregamentoStatus))
                             , sender, true);

                            abreSeletorPopup<DBNull>(GetString(2131561420), lista, (View)sender, (s1, e1) =>
                            {
                                ordemCarregamentoFiltros.Situacao = (OrdemCarregamentoStatus)ObjectTypeHelper.Cast<EnumDescription.EnumValues>(e1.Parent.GetItemAtPosition(e1.Position)).ID;
                                ((EditText)sender).Text = ordemCarregamentoFiltros.Situacao.GetEnumDescription();
                            }, () => DBNull.Value, null, (ev, ar) =>
                            {
                                ordemCarregamentoFiltros.Situacao = default(OrdemCarregamentoStatus);
                            }, null, true, false);
                        };

                        txtFiltroPorParceiro.Click += async (object sender, EventArgs e) =>
                        {
                            // The first partner list uses only the session's branch, user and
                            // business group, capped at LIMITE_RESULTADOS.
                            var parametrosBusca = new ContainerBuscaParceiro()
                            {
                                IDFilial = Contexto.Instance.IDFilial,
                                IDUsuario = Contexto.Instance.IDUsuario,
                                IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial,
                                Limit = LIMITE_RESULTADOS
                            };

                            var lista = await global::com.pelnedex.crm.utils.DroidUtils.EditText<List<Parceiro>>(async () =>
                            {
                                var ret = await BuscaParceiroBO.BuscaParceiroAsync(parametrosBusca);
                                return ret.ReturnListParceiro;

                            }, sender, true);

                            // Typing in the popup rebuilds the search with the typed text as a
                            // name match and runs the synchronous partner search. Choosing a row
                            // stores the whole Parceiro and shows its description; clearing sets
                            // it back to null.
                            abreSeletorPopupLimitado(MobileContext.Instance.getNomenclaturaProdutor(GetString(2131558977)), lista, (View)sender, (s1, e1) =>
                            {
                                ordemCarregamentoFiltros.Parceiro = ObjectTypeHelper.Cast<Parceiro>(e1.Parent.GetItemAtPosition(e1.Position));
                                ((EditText)sender).Text = ordemCarregamentoFiltros.Parceiro.Descricao;
                            }, descricao =>
                            {
                                parametrosBusca = new ContainerBuscaParceiro()
                                {
                                    IDFilial = Contexto.Instance.IDFilial,
                                    IDUsuario = Contexto.Instance.IDUsuario,
                                    IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial,
                                    IlikeNomeParceiro = descricao,
                                    Limit = LIMITE_RESULTADOS
                                };
                                return BuscaParceiroBO.BuscaParceiro(parametrosBusca, null).ReturnListParceiro;
                            }, null, (ev, ar) =>
                            {
                                ordemCarregamentoFiltros.Parceiro = null;
                            }, null, true, null);
                        };

                        txtFiltroPorProduto.Click += async (object sender, EventArgs e) =>
                        {
                            // The product search sends only branch and user at first; the
                            // typed-text callback adds ChaveBusca. A new BuscaProdutoBO with the
                            // same row cap is created for each search.
                            var parametrosBusca = new ContainerBuscaProdutoParametro()
                            {
                                IDFilial = Contexto.Instance.IDFilial,
                                IDUsuario = Contexto.Instance.IDUsuario
                            };

                            var lista = await global::com.pelnedex.crm.utils.DroidUtils.EditText(() =>
                            {
                                return new BuscaProdutoBO(null, null, LIMITE_RESULTADOS).BuscaProduto(parametrosBusca, true, false);
                            }, sender, true);

                            abreSeletorPopupLimitado(GetString(2131558986), lista, (View)sender, (s1, e1) =>
                            {
                                ordemCarregamentoFiltros.Produto = ObjectTypeHelper.Cast<Produto>(e1.Parent.GetItemAtPosition(e1.Position));
                                ((EditText)sender).Text = ordemCarregamentoFiltros.Produto.Descricao;
                            }, descricao =>
                            {
                                parametrosBusca = new ContainerBuscaProdutoParametro()
                                {
                                    IDFilial = Contexto.Instance.IDFilial,
                                    IDUsuario = Contexto.Instance.IDUsuario,
                                    ChaveBusca = descricao
                                };
                                return new BuscaProdutoBO(null, null, LIMITE_RESULTADOS).BuscaProduto(parametrosBusca, true, false);
                            }, null, (ev, ar) =>
                            {
                                ordemCarregamentoFiltros.Produto = null;
                            }, null, true, null);
                        };


                        // Prefills the fields from the current filters so a reopened dialog shows
                        // the earlier choices; a missing partner or product leaves its field
                        // empty.
                        txtFiltroPorParceiro.Text = ordemCarregamentoFiltros.Parceiro?.Descricao;
                        txtFiltroPorSituacao.Text = ordemCarregamentoFiltros.Situacao.GetEnumDescription();
                       

                        txtFiltroPorProduto.Text = ordemCarregamentoFiltros.Produto?.Descricao;

                        var alert = new Android.App.AlertDialog.Builder(this);
                        alert.SetView(view);
                        alert.SetTitle(Resource.String.agendamento_alterarfiltros_titulo);
                        alert.SetCancelable(false);

                        Android.App.AlertDialog dlg = alert.Create();

                        dlg.SetButton(GetString(Resource.String.botao_confirmar), (ev, ar) =>
                        {

                            // Confirm completes the Task with the edited filter object, which the
                            // caller then stores and uses for the reload.
                            tcs.SetResult(ordemCarregamentoFiltros);

                            dlg.Dismiss();
                        });
                        dlg.SetButton2(GetString(Resource.String.botao_cancelar), (ev, ar) =>
                        {
                            // Cancel completes the Task with null, not with the earlier filters.
                            tcs.SetResult(null);
                            dlg.Dismiss();
                        });

                        dlg.Show();
                    }
                }
                // The Task is returned right after Show and stays pending until a button is
                // pressed.
                return tcs.Task;
            }
            catch
            {
                return null;
            }
        }


        private void OvLV_Listagem_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The tapped row's IDOrdemCarregamento goes to the editor as the "IDOrdemCarregamento"
            // extra.
            ContainerBuscaOrdemCarregamento container = ObjectTypeHelper.Cast<ContainerBuscaOrdemCarregamento>(e.Parent.GetItemAtPosition(e.Position));
            Intent intent = new Intent(this, typeof(OrdemCarregamentoActivity));

            intent.PutExtra("IDOrdemCarregamento", container.IDOrdemCarregamento);
            global::com.pelnedex.crm.utils.DroidUtils.AbreActivity(intent, 2);
        }

        /// <summary>
        /// Calling SelecionaRegistrosAsync with no arguments forces a full load and resets
        /// parametros to { 0 }. A null list leaves the current adapter and empty view as they are.
        /// Any other result replaces the adapter, even an empty list. Exceptions are rethrown with
        /// only the original message.
        /// </summary>
        public async void PreencheTela()
        {
            try
            {
                var lista = await SelecionaRegistrosAsync();
                if (lista != null)
                {
                    IListAdapter adapter = new ConsultaOrdemCarregamentoAdapter(this, lista);

                    // Only lists longer than 40 rows get wrapped in the endless adapter. The first
                    // load already holds every row, so its page requests return none.
                    if (lista.Count > 40)
                        adapter = new InfinitoAdapterAsync<ContainerBuscaOrdemCarregamento>(adapter, 50, SelecionaRegistrosAsync, parametros);

                    ovLV_Listagem.Adapter = adapter;

                    // Counts through the final adapter, so the empty layout shows only when zero
                    // rows came back.
                    if (ovLV_Listagem.Adapter.Count > 0)
                    {
                        empty.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        empty.Visibility = ViewStates.Visible;
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);                 
            }            
        }

        /// <summary>
        /// With no arguments this is a full load; with any arguments it is a page request from the
        /// endless adapter. Either way the arguments are stored in parametros.
        /// </summary>
        private async Task<List<ContainerBuscaOrdemCarregamento>> SelecionaRegistrosAsync(params object[] param)
        {
            if (param == null || param.Length == 0)
            {
                parametros = new object[] { 0 };
            }
            else
            {
                parametros = param;
                // The query below has no paging, so the first load already holds every row.
                return new List<ContainerBuscaOrdemCarregamento>();
            }

            // Null-conditional access sends null for every criterion when no filters exist, and
            // null for a partner or product that was never chosen.
            var containerBusca = new ContainerBuscaOrdemCarregamentoParam()
            {
                Status = ordemCarregamentoFiltros?.Situacao,
                IDParceiro = ordemCarregamentoFiltros?.Parceiro?.IDParceiro,
                IDProduto = ordemCarregamentoFiltros?.Produto?.IDProduto,
            };

            return await ContainerBuscaOrdemCarregamentoBO.GetListParaGridOrdemCarregamentoAsync(containerBusca);
        }


        /// <summary>
        /// Loads the full order by id and turns it into a PDF. The progress dialog is dismissed in
        /// finally, so it closes even when loading or the report fails. Any error message is shown
        /// centred.
        /// </summary>
        private async void OvLV_Listagem_LongClick(object sender, ItemLongClickEventArgs e)
        {
            ContainerBuscaOrdemCarregamento container = ObjectTypeHelper.Cast<ContainerBuscaOrdemCarregamento>(e.Parent.GetItemAtPosition(e.Position));
                       
            TransparentProgressDialog tpd = new TransparentProgressDialog(this, 2131165882);
            tpd.Show();
            try
            {
                // The two true flags are passed to GetAsync for this report load.
                OrdemCarregamento ordemCarregamento = await OrdemCarregamentoBO.GetAsync(container.IDOrdemCarregamento, true, true);
                await MontaRelatorio(ordemCarregamento);
            }
            catch (Exception xpt)
            {
                DroidUtils.MostraMensagem(xpt.Message, GravityFlags.Center);
            }
            finally
            {
                tpd.Dismiss();
            }
        }
        /// <summary>
        /// A null order, e.g. one the lookup could not find, shows a message and builds no file.
        /// The file name comes from the order code, e.g. code 123 gives
        /// "OrdemCarregamento_123.pdf".
        /// </summary>
        private async System.Threading.Tasks.Task MontaRelatorio(OrdemCarregamento ordemCarregamento)
        {
            if (ordemCarregamento == null)
            {
                DCUtils.MostraMensagem(string.Empty, $"Não foi possível recuperar os dados da Ordem Carregamento selecionada. Por gentileza, entre em contato com o Administrador do Sistema.", DCMessagePosition.BOTTOM);
                return;
            }

            OrdemCarregamentoPDF pdf = new OrdemCarregamentoPDF(this, $"OrdemCarregamento_{ordemCarregamento.Codigo}.pdf");
            // BeginPDF runs before the try, and EndPDF runs in finally after every attempt to
            // create or open the report.
            pdf.BeginPDF();
            try
            {                
                await pdf.CreateReport(ordemCarregamento);
                StartActivity(pdf.GetIntent());                
            }
            catch (Exception)
            {
                // Any exception from building the report or starting the viewer shows this same
                // message.
                DCUtils.MostraMensagem(string.Empty, $"No Application Available to View PDF", DCMessagePosition.BOTTOM);
            }
            finally
            {
                pdf.EndPDF();
            }

        }

    }

}
