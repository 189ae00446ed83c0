/*
 * Shows a list of ContainerBuscaEscoamentoParceiro records and lets the user narrow it, create a
 * record, or open one in EscoamentoParceiroActivity. PreencheTela() loads rows through
 * SelecionaRegistrosAsync, which builds its query from the shared escoamentoProdutoFiltros field
 * rather than from its arguments. The filter dialog in AbrirFiltros(EscoamentoProdutoFiltros)
 * edits a filter object and hands it back through a Task, and AbrirFiltros() stores it in that
 * field, tints the menu icon and reloads. Large results are wrapped in InfinitoAdapterAsync, which
 * pages through SelecionaRegistrosAsync again using the parametros field. The list reloads
 * whenever a started activity returns and when the search text is submitted or cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.escoamentoProdutos;
using com.pelnedex.crm.adapters.endless;
using com.pelnedex.crm.arquitetura.cm.geral;
using DCUtils = global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils;
using CRM;
using CRM.DAO;
using CRM.Entidades;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.utils;
using CRM.Entidades.EnumDescription;

namespace com.pelnedex.crm.activities.escoamentoProduto
{
	/// <summary>
	/// Orientation, keyboard and screen-size changes are declared as handled, so Android does not
	/// recreate the activity on rotation and the chosen filters held in fields survive it.
	/// </summary>
	[Activity(Label = "ConsultaEscoamentoParceiroActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
	public class ConsultaEscoamentoParceiroActivity : CRMActivity, SearchView.IOnQueryTextListener
	{
		/// <summary>
		/// Each access calls FindViewById, so the view is looked up again every time rather than
		/// cached.
		/// </summary>
		ListView ovLV_Listagem { get { return FindViewById<ListView>(Resource.Id.OV_LV_Listagem); } }
		LinearLayout empty { get { return FindViewById<LinearLayout>(Resource.Id.empty); } }
        /// <summary>
        /// Shared by the filter dialog and SelecionaRegistrosAsync; null means no filter at all.
        /// </summary>
        internal EscoamentoProdutoFiltros escoamentoProdutoFiltros;
        /// <summary>
        /// Used as the row limit of the parceiro search and, halved to 50, as the page size of the
        /// endless adapter.
        /// </summary>
        private readonly int LIMITE_RESULTADOS = 100;
        /// <summary>
        /// Arguments of the most recent SelecionaRegistrosAsync call, passed to
        /// InfinitoAdapterAsync so later pages are requested with the same arguments.
        /// </summary>
        private object[] parametros;

        public SearchView searchView;

        /// <summary>
        /// Kept so AbrirFiltros() can reach the filter item's icon; it is only set once
        /// OnCreateOptionsMenu has run.
        /// </summary>
        public IMenu iMenu;

        public ConsultaEscoamentoParceiroActivity() : base(Drarator.Commom.TZ.MENU_ESCOAMENTO_DE_PRODUTOS())
		{
		}

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // If the base class reports the activity is closing, no layout or handlers are set up.
            if (FechandoActivity())
            {
                return;
            }
            SetContentView(Resource.Layout.activity_generica);
            SetProgressBarIndeterminateVisibility(true);
            PreencheTela();

            SetProgressBarIndeterminateVisibility(false);
            // The click handler is attached after PreencheTela() is called, and that load finishes
            // asynchronously.
            ovLV_Listagem.ItemClick += ovLV_Listagem_ItemClick;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
            {
                return false;
            }
            iMenu = menu;
            MenuInflater.Inflate(Resource.Menu.ovMConsultaEscoamentoProduto, menu);
            var searchViewMenuItem = menu.FindItem(Resource.Id.OVMI_ConsultaEscoamentoProduto_Consultar);
            searchView = (SearchView)MenuItemCompat.GetActionView(searchViewMenuItem);
            searchViewMenuItem.SetVisible(true).SetShowAsAction(ShowAsAction.Always);
            // The search text field is found by the platform's internal id name so its background
            // can be recoloured.
            var searchViewFilter = (TextView)searchView.FindViewById(searchView.Context.Resources.GetIdentifier("android:id/search_src_text", null, null));
            searchViewFilter.SetBackgroundColor(Color.ParseColor("#eceff1"));
            searchView.SubmitButtonEnabled = true;
            // This activity receives submit and text-change events through the
            // IOnQueryTextListener methods below.
            searchView.SetOnQueryTextListener(this);

            IMenuItem item = menu.FindItem(Resource.Id.OVMI_ConsultaEscoamentoProduto_Filtros);
            item.SetVisible(true).SetShowAsAction(ShowAsAction.Always);

            IMenuItem item2 = menu.FindItem(Resource.Id.OVMI_ConsultaEscoamentoProduto_Novo);
            item2.SetVisible(true);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
				case Resource.Id.OVMI_ConsultaEscoamentoProduto_Filtros:
					AbrirFiltros();
					break;
				case Resource.Id.OVMI_ConsultaEscoamentoProduto_Novo:
					// A new record always opens editable, so the static view-only flag is cleared
					// before starting the editor.
					EscoamentoParceiroController.ModoVisualizacao = false;
                    Intent myIntent = new Intent(this, typeof(EscoamentoParceiroActivity));
                    myIntent.PutExtra("RegistroNovo", "1");
                    // Request code 0; OnActivityResult reloads the list for any returning
                    // activity.
                    StartActivityForResult(myIntent, 0);
					break;
			}
			return base.OnOptionsItemSelected(item);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // Called without arguments, yet the current escoamentoProdutoFiltros field still
            // applies, because SelecionaRegistrosAsync reads the field, not its parameter; the
            // result code is ignored.
            PreencheTela();
            base.OnActivityResult(requestCode, resultCode, data);
        }

        async void AbrirFiltros()
        {
            // Cancel in the dialog yields null, so the field becomes null and every filter is
            // dropped on the next load.
            escoamentoProdutoFiltros = await this.AbrirFiltros(escoamentoProdutoFiltros);
            var drawable = iMenu.FindItem(Resource.Id.OVMI_ConsultaEscoamentoProduto_Filtros).Icon;
            // Mutate gives this drawable its own state, so the tint does not spread to other users
            // of the same icon resource.
            drawable.Mutate();
            // VendaDireta is not counted, so only a chosen canal, parceiro or propriedade turns
            // the icon light green; otherwise it goes back to white.
            bool isFiltrosAtivos = escoamentoProdutoFiltros?.Canal != null ||
                escoamentoProdutoFiltros?.Parceiro != null ||
                escoamentoProdutoFiltros?.Propriedade != null;
            drawable.SetColorFilter(isFiltrosAtivos ? Color.LightGreen : Color.White, PorterDuff.Mode.SrcIn);
            PreencheTela(escoamentoProdutoFiltros);
        }

        public async void PreencheTela(EscoamentoProdutoFiltros escoamentoProdutoFiltros = null)
        {
            // A null return leaves the current adapter and empty view unchanged.
            List<ContainerBuscaEscoamentoParceiro> ret = await this.SelecionaRegistrosAsync(new object[] { escoamentoProdutoFiltros });
            if (ret != null)
            {
                IListAdapter a = new ConsultaEscoamentoDeProdutoAdapter(this, ret);
                // Results of up to 40 rows are shown as they are; above that the adapter is
                // wrapped so further rows load in pages of 50 as the user scrolls, using
                // parametros just stored by the call above.
                if (ret.Count > 40)
                {

                    a = new InfinitoAdapterAsync<ContainerBuscaEscoamentoParceiro>(a, LIMITE_RESULTADOS / 2, SelecionaRegistrosAsync, parametros);

                }
                ovLV_Listagem.Adapter = a;

                // The empty-state layout is shown only when the final adapter has no rows.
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

        public Task<EscoamentoProdutoFiltros> AbrirFiltros(EscoamentoProdutoFiltros escoamentoProdutoFiltros)
        {
            // A null filter becomes a fresh one, whose VendaDireta defaults to AMBOS.
            escoamentoProdutoFiltros = escoamentoProdutoFiltros ?? new EscoamentoProdutoFiltros();
            // The returned Task completes only when the user taps OK or Cancel; the selectors
            // below change this same filter object in place as choices are made.
            var tcs = new TaskCompletionSource<EscoamentoProdutoFiltros>();
            View view = null;
            try
            {
                using (LayoutInflater li = LayoutInflater)
                using(view = li.Inflate(Resource.Layout.custom_dialog_escoamento_produto, null))
                {
                        var etVendaDireta = view.FindViewById<EditText>(Resource.Id.OV_ET_Filtros_VendaDireta);
                        var etParceiro = view.FindViewById<EditText>(Resource.Id.OV_ET_Filtros_Parceiro);
                        var etPropriedade = view.FindViewById<EditText>(Resource.Id.OV_ET_Filtros_Propriedade);
                        var etCanal = view.FindViewById<EditText>(Resource.Id.OV_ET_Filtros_ParceiroCanal);

                        // The venda direta field opens a popup of every
                        // EscoamentoProdutoVendaDiretaComAmbos value; picking one stores the enum
                        // from the item's ID and shows its description, and clearing resets the
                        // filter to AMBOS.
                        etVendaDireta.Click += async (sender, e) =>
                        {
                            var seletor = await DroidUtils.EditText<EnumValues>(() => ObjectExtensions.ToList<EscoamentoProdutoVendaDiretaComAmbos>(typeof(EscoamentoProdutoVendaDiretaComAmbos)), (View)sender, ordenar: true);
                            this.abreSeletorPopup<DBNull>(
                                GetString(Resource.String.seletor_venda_direta),
                                seletor,
                                (View)sender,
                                (s1, e1) =>
                                {
                                    escoamentoProdutoFiltros.VendaDireta = (EscoamentoProdutoVendaDiretaComAmbos)e1.Parent.GetItemAtPosition(e1.Position).Cast<EnumValues>().ID;
                                    etVendaDireta.Text = escoamentoProdutoFiltros.VendaDireta.GetEnumDescription();
                                },
                                () => DBNull.Value,
                                eventoLimpar: (ev, ar) => escoamentoProdutoFiltros.VendaDireta = EscoamentoProdutoVendaDiretaComAmbos.AMBOS,
                                ordenar: true);
                        };

                        // Fields start with the current filter's values, so reopening the dialog
                        // shows earlier choices; unset ones show empty text.
                        etParceiro.Text = escoamentoProdutoFiltros.Parceiro?.Descricao;
                        etVendaDireta.Text = escoamentoProdutoFiltros.VendaDireta.GetEnumDescription();
                        etPropriedade.Text = escoamentoProdutoFiltros.Propriedade?.descricao;
                        etCanal.Text = escoamentoProdutoFiltros.Canal?.nomeCliente;



                        // The first list holds up to 100 parceiros of the current branch, user and
                        // business group; typing in the popup reruns the query with the text as
                        // IlikeNomeParceiro. Clearing sets Parceiro to null.
                        etParceiro.Click += async (sender, e) =>
                        {
                            var parametrosBusca = new ContainerBuscaParceiro
                            {
                                IDFilial = Contexto.Instance.IDFilial,
                                IDUsuario = Contexto.Instance.IDUsuario,
                                IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial,
                                Limit = LIMITE_RESULTADOS
                            };

                            var seletor = await DroidUtils.EditText<Parceiro>(() => new BuscaParceiroBO().BuscaParceiro(parametrosBusca).ReturnListParceiro, (View)sender, ordenar: true);
                            this.abreSeletorPopupLimitado(
                                MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.OV_L_Nav_Parceiros)),
                                seletor,
                                (View)sender,
                                (s1, e1) =>
                                {
                                    escoamentoProdutoFiltros.Parceiro = e1.Parent.GetItemAtPosition(e1.Position).Cast<Parceiro>();
                                    etParceiro.Text = escoamentoProdutoFiltros.Parceiro.Descricao;
                                },
                                (descricao) =>
                                {
                                    parametrosBusca = new ContainerBuscaParceiro
                                    {
                                        IDFilial = Contexto.Instance.IDFilial,
                                        IDUsuario = Contexto.Instance.IDUsuario,
                                        IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial,
                                        IlikeNomeParceiro = descricao,
                                        Limit = LIMITE_RESULTADOS
                                    };
                                    return new BuscaParceiroBO().BuscaParceiro(parametrosBusca).ReturnListParceiro;
                                },
                                eventoLimpar: (ev, ar) => escoamentoProdutoFiltros.Parceiro = null);
                        };

                        etPropriedade.Click += async (sender, e) =>
                        {
                            var parametrosBusca = new ContainerBuscaPropriedade();
                            var seletor = new List<Propriedade>();
                            // Properties are listed only after a parceiro is chosen; otherwise the
                            // popup opens with an empty list.
                            if (escoamentoProdutoFiltros.Parceiro != null)
                            {
                                parametrosBusca = new ContainerBuscaPropriedade
                                {
                                    IDFilial = Contexto.Instance.IDFilial,
                                    IDUsuario = Contexto.Instance.IDUsuario,
                                    IDParceiro = escoamentoProdutoFiltros.Parceiro.IDParceiro
                                };
                                seletor = await DroidUtils.EditText<Propriedade>(() => new BuscaPropriedadeBO().BuscaPropriedade(parametrosBusca).ReturnListPropriedade, (View)sender, ordenar: true);
                            }
                            this.abreSeletorPopupLimitado(
                                GetString(Resource.String.OV_L_Nav_Propriedades),
                                seletor,
                                (View)sender,
                                (s1, e1) =>
                                {
                                    escoamentoProdutoFiltros.Propriedade = e1.Parent.GetItemAtPosition(e1.Position).Cast<Propriedade>();
                                    etPropriedade.Text = escoamentoProdutoFiltros.Propriedade.descricao;
                                },
                                (descricao) =>
                                {
                                    // The search callback queries by branch and user only, with no
                                    // IDParceiro.
                                    parametrosBusca = new ContainerBuscaPropriedade
                                    {
                                        IDFilial = Contexto.Instance.IDFilial,
                                        IDUsuario = Contexto.Instance.IDUsuario
                                    };
                                    return new BuscaPropriedadeBO().BuscaPropriedade(parametrosBusca).ReturnListPropriedade;
                                },
                                eventoLimpar: (ev, ar) => escoamentoProdutoFiltros.Propriedade = null);
                        };

                        etCanal.Click += async (sender, e) =>
                        {
                            var parametrosBusca = new ContainerBuscaParceiroCanal();
                            var seletor = new List<ParceiroCanal>();
                            // As with propriedade, the initial canal list is loaded only for a
                            // chosen parceiro and is filtered by its IDParceiro.
                            if (escoamentoProdutoFiltros.Parceiro != null)
                            {
                                parametrosBusca = new ContainerBuscaParceiroCanal
                                {
                                    IDFilial = Contexto.Instance.IDFilial,
                                    IDUsuario = Contexto.Instance.IDUsuario,
                                    IDParceiro = escoamentoProdutoFiltros.Parceiro.IDParceiro
                                };
                                seletor = await DroidUtils.EditText<ParceiroCanal>(() => new ParceiroCanalBO().BuscaParceiroCanal(parametrosBusca).ReturnListParceiroCanal, (View)sender, ordenar: true);
                            }
                            this.abreSeletorPopupLimitado(
                                GetString(Resource.String.OV_L_Nav_Parceiros_Canais),
                                seletor,
                                (View)sender,
                                (s1, e1) =>
                                {
                                    escoamentoProdutoFiltros.Canal = e1.Parent.GetItemAtPosition(e1.Position).Cast<ParceiroCanal>();
                                    etCanal.Text = escoamentoProdutoFiltros.Canal.Descricao;
                                },
                                (descricao) =>
                                {
                                    // The search callback queries by branch and user only, with no
                                    // IDParceiro.
                                    parametrosBusca = new ContainerBuscaParceiroCanal
                                    {
                                        IDFilial = Contexto.Instance.IDFilial,
                                        IDUsuario = Contexto.Instance.IDUsuario
                                    };
                                    return new ParceiroCanalBO().BuscaParceiroCanal(parametrosBusca).ReturnListParceiroCanal;
                                },
                                eventoLimpar: (ev, ar) => escoamentoProdutoFiltros.Canal = null);
                        };



                        AlertDialog.Builder dialog = new AlertDialog.Builder(this);
                        dialog.SetView(view);
                        dialog.SetTitle(Resource.String.dlg_titulo_filtros);
                        // Not cancelable, so back or an outside tap cannot close the dialog
                        // without OK or Cancel completing the Task.
                        dialog.SetCancelable(false);
                        AlertDialog alert = dialog.Create();

                        alert.SetButton(GetString(Resource.String.OK), (sender, args) =>
                        {
                            // OK hands back the same object the selectors changed.
                            tcs.SetResult(escoamentoProdutoFiltros);
                            alert.Dismiss();
                        });
                        alert.SetButton2(GetString(Resource.String.Cancelar), (sender, args) =>
                        {
                            // Cancel completes with null rather than the edited object.
                            tcs.SetResult(null);
                            alert.Dismiss();
                        });

                        alert.Show();
                }



                return tcs.Task;
            }
            catch
            {
                // If building the dialog throws, the method returns null instead of a Task.
                return null;
            }
        }

        void ovLV_Listagem_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The clicked row supplies the IDEscoamentoParceiro of the record to open.
            var at = e.Parent.GetItemAtPosition(e.Position).Cast<ContainerBuscaEscoamentoParceiro>();
            try
            {
                var bo = new EscoamentoParceiroBO();
                var escoamentoParceiro = bo.Get(at.IDEscoamentoParceiro);
                // If the record may not be edited, this call or the load before it throws, and the
                // catch below switches the editor to view-only and shows the exception message.
                bo.ValidaEdicaoEscoamento(escoamentoParceiro);
                EscoamentoParceiroController.ModoVisualizacao = false;
            }
            catch (Exception ex)
            {
                EscoamentoParceiroController.ModoVisualizacao = true;
                ex.Message.MostraMensagem(GravityFlags.Center);
            }

            Intent myIntent = new Intent(this, typeof(EscoamentoParceiroActivity));
            myIntent.PutExtra("IDEscoamentoParceiro", at.IDEscoamentoParceiro);
            // The editor is opened in both cases, passing the record ID and the Insert edit mode
            // value.
            myIntent.AbreActivity((int)DroidUtils.EditMode.Insert);
            
        }

        /// <summary>
        /// Loads the grid rows for the current filters. The parameters are only recorded in
        /// parametros; the query itself comes from the escoamentoProdutoFiltros field.
        /// </summary>
        async Task<List<ContainerBuscaEscoamentoParceiro>> SelecionaRegistrosAsync(params object[] param)
        {
            if (param == null || param.Length == 0)
            {
                // A null or empty argument list is recorded as a single 0.
                parametros = new object[] { 0 };
            }
            else
            {
                parametros = param;
            }

            var parametrosBusca = new ContainerBuscaEscoamentoParceiroParam();

            if (escoamentoProdutoFiltros != null)
            {
                // AMBOS leaves VendaDireta null so both kinds are returned; SIM maps to true and
                // NAO to false.
                if (escoamentoProdutoFiltros.VendaDireta == EscoamentoProdutoVendaDiretaComAmbos.AMBOS)
                {
                    parametrosBusca.VendaDireta = null;
                }
                else
                {
                    parametrosBusca.VendaDireta = escoamentoProdutoFiltros.VendaDireta == EscoamentoProdutoVendaDiretaComAmbos.SIM ? true : false;
                }
                // Each ID is set only for a chosen filter, so unset filters leave their query
                // fields at default.
                if (escoamentoProdutoFiltros.Parceiro != null)
                {
                    parametrosBusca.IDParceiro = escoamentoProdutoFiltros.Parceiro.IDParceiro;
                }
                if (escoamentoProdutoFiltros.Propriedade != null)
                {
                    parametrosBusca.IDPropriedade = escoamentoProdutoFiltros.Propriedade.IDPropriedade;
                }
                if (escoamentoProdutoFiltros.Canal != null)
                {
                    parametrosBusca.IDParceiroCanal = escoamentoProdutoFiltros.Canal.IDParceiroCanal;
                }
            }


            return await new ContainerBuscaEscoamentoParceiroBO().GetListParaGridEscoamentoProduto(parametrosBusca);
        }

        public bool OnQueryTextSubmit(string query)
        {
            // Empty submissions do nothing; returning false lets the SearchView carry out its
            // default submit handling.
            if (!query.IsNullOrEmpty())
            {
                // A query of 1 or 2 characters shows the minimum-length message and does not
                // reload.
                if (query.Length < 3)
                {
                    DCUtils.MostraMensagem(string.Empty, Resource.String.PesquisaPor3Caracteres, DCMessagePosition.Bottom);
                    return false;
                }
                // Reloads with the dialog's current filters, then hides the keyboard and clears
                // focus.
                PreencheTela();
                Application.EscondeTeclado(searchView);
                DroidUtils.ClearFocus();
            }
            return false;
        }

        public bool OnQueryTextChange(string newText)
        {
            // Width 0 means the search view is not laid out yet; text changes in that state are
            // ignored.
            if (searchView.Width > 0)
            {
                if (newText != null)
                {
                    // Only clearing the text (empty or whitespace only) triggers a reload, so the
                    // list comes back after a search is erased.
                    if (newText.Trim()?.Length == 0)
                        PreencheTela();
                }
            }
            return false;
        }

        /// <summary>
        /// AMBOS stands for no venda direta restriction; SelecionaRegistrosAsync turns it into a
        /// null query value.
        /// </summary>
        public enum EscoamentoProdutoVendaDiretaComAmbos
        {
            [EnumDescription("Sim")]
            SIM,
            [EnumDescription("Não")]
            NAO,
            [EnumDescription("Ambos")]
            AMBOS
        }

        /// <summary>
        /// Filter values chosen in the dialog; null references mean the matching filter is unset.
        /// </summary>
        public class EscoamentoProdutoFiltros
        {
            public Parceiro Parceiro { get; set; }
            public Propriedade Propriedade { get; set; }
            public ParceiroCanal Canal { get; set; }
            public EscoamentoProdutoVendaDiretaComAmbos VendaDireta { get; set; } = EscoamentoProdutoVendaDiretaComAmbos.AMBOS;
        }

		
    }
}
