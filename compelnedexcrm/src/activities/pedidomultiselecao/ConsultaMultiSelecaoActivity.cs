/*
 * Drives a product browsing screen for a multi-selection order, laid out as a grid: a group class
 * picked from a popup in the action bar, then child classes as a row of top buttons and a column
 * of side buttons, and products listed with price columns per payment condition and price table.
 * OnCreate builds the user's product table, reads three level settings and loads the group list,
 * then InicializaNiveis starts a chain: the first top button's click runs PreencheNivel02, whose
 * first side button's click runs PreencheProdutos. Two ListViews share listProdutos and are kept
 * in step by scroll listeners that share two flags. The static listaResumo feeds the totals and
 * decides whether the cart and generate-order menu items may open. Static events from child
 * screens and OnActivityResult trigger refreshes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Text;
using Android.Views;
using Android.Widget;
using CRM.DAO;
using com.pelnedex.crm.adapters.pedido;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.pedido;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.domain.ClasseDeProduto;
using com.pelnedex.crm.domain.condicaopagamento;
using com.pelnedex.crm.domain.itemtabelapreco;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.domain.tabelapreco;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using Contexto = CRM.DAO.Contexto;

namespace com.pelnedex.crm.activities.pedidomultiselecao
{
	/// <summary>
	/// Orientation, keyboard and screen-size changes are declared as handled here, so rotating the
	/// device keeps this instance and its loaded lists instead of recreating the activity and
	/// running OnCreate again.
	/// </summary>
	[Activity(Label = "ItensMultiSeletorActivity", ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.KeyboardHidden | global::Android.Content.PM.ConfigChanges.ScreenSize, ScreenOrientation = ScreenOrientation.Unspecified)]
	public class ConsultaMultiSelecaoActivity : CRMActivity, global::Android.Widget.SearchView.IOnQueryTextListener
	{
		/// <summary>
		/// Each of these view properties calls FindViewById on every access instead of caching, so
		/// they return views of the layout set in OnCreate and only work after SetContentView has
		/// run.
		/// </summary>
		LinearLayout ovLL_Parent => FindViewById<LinearLayout>(Resource.Id.ovLL_Parent);
		Button ovBT_FiltroCondicaoPagamento => FindViewById<Button>(Resource.Id.ovBT_FiltroCondicaoPagamento);
		/// <summary>
		/// Kept as a field because this box lives in the custom action bar view inflated by
		/// SetupCustomActionBar, not in the content layout the properties above search.
		/// </summary>
		EditText ovTXT_SeletorGrupo;
		/// <summary>
		/// Left list, bound to ItemPedidoMultiSelecaoAdapter; the vertical click listener clears it
		/// and the right list's scroll listener moves it.
		/// </summary>
		public ListView ovLV_Itens => FindViewById<ListView>(Resource.Id.ovLV_Itens);
		/// <summary>
		/// Right list, bound to ItemProdutoPedidoMultiSelecaoAdapter over the same listProdutos;
		/// its scroll position is mirrored with ovLV_Itens so rows stay aligned.
		/// </summary>
		ListView ovLV_ItensProduto => FindViewById<ListView>(Resource.Id.ovLV_ItensProduto);
		/// <summary>
		/// Empty-state panel; its children tagged "TextViewEmpty" and "ImageViewEmpty" also serve
		/// as the loading and error message area during OnCreate.
		/// </summary>
		LinearLayout empty => FindViewById<LinearLayout>(Resource.Id.empty);

		//menus superiores
		LinearLayout llBotoesSuperiores => FindViewById<LinearLayout>(Resource.Id.id_llBotoesSuperiores);
		Button btnSuperiorPesquisar => FindViewById<Button>(Resource.Id.btnSuperiorPesquisar);

		//menus laterais
		LinearLayout llBotoesLaterais => FindViewById<LinearLayout>(Resource.Id.id_llBotoesLaterais);
		LinearLayout ovLL_MenuHorizontal => FindViewById<LinearLayout>(Resource.Id.ovLL_MenuHorizontal);
		LinearLayout ovLL_MenuVertical => FindViewById<LinearLayout>(Resource.Id.ovLL_MenuVertical);
		Button btnLateralPesquisar => FindViewById<Button>(Resource.Id.btnLateralPesquisar);
		/// <summary>
		/// Top-row buttons in list order; each button's Tag is its index in listSeletorHorizontal,
		/// which the top search popup and the click listener rely on.
		/// </summary>
		public List<Button> botoesHorizontal = new List<Button>();
		/// <summary>
		/// Side buttons built from listSeletorVertical; each Tag is likewise the index into that
		/// list.
		/// </summary>
		public List<VerticalTextView> botoesVertical = new List<VerticalTextView>();
		/// <summary>
		/// Scroll-sync flags: isRightListEnabled is cleared while the left list is touch-scrolled
		/// and isLeftListEnabled while the right one is, each set again on idle, so only the list
		/// being dragged moves the other.
		/// </summary>
		public bool isLeftListEnabled = true;
		public bool isRightListEnabled = true;
		TextView ovTXT_TotalItens => FindViewById<TextView>(Resource.Id.ovTXT_TotalItens);
		TextView ovTXT_ValorTotal => FindViewById<TextView>(Resource.Id.ovTXT_ValorTotal);
		View ovPB_TotalItens => FindViewById(Resource.Id.ovPB_TotalItens);
		View ovPB_ValorTotal => FindViewById(Resource.Id.ovPB_ValorTotal);
		View ovPB_Itens => FindViewById(Resource.Id.ovPB_Itens);
		View ovLL_Rodape => FindViewById(Resource.Id.ovLL_Rodape);
		HorizontalScrollView horizontalScrollView => FindViewById<HorizontalScrollView>(Resource.Id.horizontalScrollView);
		ScrollView verticalScrollView => FindViewById<ScrollView>(Resource.Id.verticalScrollView);
		View vLL_Titulos => FindViewById(Resource.Id.ovLL_Titulos);
		View ovTXT_Produto => FindViewById(Resource.Id.ovTXT_Produto);
		LinearLayout ovLV_PaiMenuCondPgto => FindViewById<LinearLayout>(Resource.Id.ovLV_PaiMenuCondPgto);
		LinearLayout ovLV_PaiMenu => FindViewById<LinearLayout>(Resource.Id.ovLV_PaiMenu);
		/// <summary>
		/// Search text from the SearchView; while non-empty, PreencheProdutos searches by it
		/// instead of by class id. Picking a group sets it to null.
		/// </summary>
		string descricaoPesquisaPorProduto = string.Empty;

		//SeletorGrupo
		ClasseDeProduto classeDeProduto;

		// Configurações das Classes
		int? configuracaoNivelSeletorDeGrupo = null;
		/// <summary>
		/// Classes offered by the group popup; OnCreate fills it, so the null check in
		/// InicializaNiveis normally finds it already loaded.
		/// </summary>
		List<ClasseDeProduto> listSeletorDeGrupo;
		/// <summary>
		/// Id of the group class currently in use, set in InicializaNiveis and handed to the
		/// side-button listeners and the left adapter.
		/// </summary>
		long idClasseProdutoSeletor = 0;

		// Configurações dos botões horizontais
		int? configuracaoNivelSeletorHorizontal = null;
		/// <summary>
		/// Children of the group class at the NIVEL_SELETORVERTICAL level, sorted by description;
		/// these become the top buttons.
		/// </summary>
		List<ClasseDeProduto> listSeletorHorizontal;

		// Configurações dos botões verticais
		int? configuracaoNivelSeletorVertical = null;
		/// <summary>
		/// Children of the chosen top-button class at the NIVEL_SELETORHORIZONTAL level; these
		/// become the side buttons.
		/// </summary>
		List<ClasseDeProduto> listSeletorVertical;

		/// <summary>
		/// -1 means no top-button class has been chosen yet; PreencheNivel02 uses this to tell the
		/// first load from a later change.
		/// </summary>
		long idClasseDeProdutoNivel02UltimaEscolhida = -1;

		//Conteúdo do Produto e do Item
		List<ItemPedidoMultiSelecao> listProdutos;
		/// <summary>
		/// Static, so it outlives this instance; OnCreate resets it to null and
		/// AtualizaTotalizadores replaces it. Both menu actions require its quantity sum to be
		/// above zero.
		/// </summary>
		static List<ResumoGerarPedido> listaResumo;
		ItemPedidoMultiSelecaoAdapter adapter;
		ItemProdutoPedidoMultiSelecaoAdapter adapterProduto;
		public static ItemTabelaPreco itemTabelaPreco;
		public static decimal qtdeItens;
		public static int numeroColuna;
		/// <summary>
		/// Captured in OnCreateOptionsMenu; several methods dereference it without a null check and
		/// so expect the options menu to exist already.
		/// </summary>
		IMenu menu;
		SearchView searchView;

		//Guardar o Id da ultima classe escolhida para não recarregar a listagem ao selecionar a classe já esolhida.
		long idClasseDeProdutoUltimoEscolhido;

		/*cria o menu superior, colocando o titulo, icone e seta para voltar.*/
		void SetupCustomActionBar()
		{
			var actionBar = ActionBar;
			actionBar.SetDisplayShowCustomEnabled(true);
			actionBar.SetDisplayShowTitleEnabled(true);
			actionBar.SetIcon(DroidUtils.GetIconeDoTema(Start.currentActivity.PackageName));

			// The custom view is inflated with no parent and placed centered in the action bar;
			// the group selector box is taken from this inflated view.
			var view = ((LayoutInflater)GetSystemService(LayoutInflaterService)).Inflate(Resource.Layout.activity_multiselecao_listagem, null);
			ovTXT_SeletorGrupo = view.FindViewById<EditText>(Resource.Id.ovTXT_SeletorGrupo);
			// Italic loading text, with the box disabled until OnCreate finishes and enables it,
			// so the popup cannot open before listSeletorDeGrupo is loaded.
			ovTXT_SeletorGrupo.TextFormatted = Html.FromHtml(
					string.Format("<i>{0}</i>",
					Application.Context.GetString(Resource.String.ovCarregandoNiveisProduto)));
			ovTXT_SeletorGrupo.Enabled = false;
			ovTXT_SeletorGrupo.Click += OvTXT_SeletorGrupo_Click;
			actionBar.SetCustomView(view, new global::Android.App.ActionBar.LayoutParams(GravityFlags.Center));

			actionBar.SetDisplayHomeAsUpEnabled(false);
		}

		public ConsultaMultiSelecaoActivity() : base(Resource.String.ovActionBarItensMultiselecao, string.Empty, false, false) { }

		/// <summary>
		/// Runs the whole initial load under a progress dialog. Any exception is logged and its
		/// message shown both as a message and in the empty panel; the finally block dismisses the
		/// dialog on every path, early returns included.
		/// </summary>
		protected async override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);


			// Nothing is built when FechandoActivity reports true.
			if (FechandoActivity())
				return;
			SetContentView(Resource.Layout.activity_multiselecao);

			SetupCustomActionBar();

			btnSuperiorPesquisar.Click += btnHorizontalPesquisar_Click;
			btnLateralPesquisar.Click += btnLateralPesquisar_Click;
			ovBT_FiltroCondicaoPagamento.Click += OvBT_FiltroCondicaoPagamento_Click;

			var progressDialog = new TransparentProgressDialog(this, Resource.Drawable.loading);
			try
			{
				progressDialog.Show();

				// These static events receive child-screen signals to re-enable menu items and
				// refresh values. OnDestroy detaches the handlers.
				MultiSelecaoCarrinhoActivity.CarregouMultiSelecaoCarrinhoActivityEvent += HdcCarregouMultiSelecaoCarrinhoActivityEvent;
				MultiSelecaoGerarPedidoActivity.CarregouMultiSelecaoGerarPedidoActivityEvent += HdcCarregouMultiSelecaoGerarPedidoActivityEvent;
				MultiSelecaoDetalhadoActivity.atualizaValoresListagemActivityEvent += Hdc_atualizaValoresListagemActivityEvent;

				// The empty panel's original text is saved here and restored once loading ends,
				// after showing a loading text in the meantime.
				var tagTextView = empty.FindViewWithTag("TextViewEmpty");
				var tagImageView = empty.FindViewWithTag("ImageViewEmpty");

				var stringTextView = ((TextView)tagTextView).Text;
				tagImageView.Visibility = ViewStates.Gone;
				((TextView)tagTextView).Text = GetString(Resource.String.ovCarregandoNiveisProduto);

				//produtos do cliente
				var carregouProdutos = await RegraPedidoMultiSelecao.CriaTabelaTemporariaProdutosVigentesPorUsuarioAsync(RegraPedidoMultiSelecao.pedidoMultiSelecao.idFilialEntrega_itens, RegraPedidoMultiSelecao.pedidoMultiSelecao.pedIdLocalFaturamento);
				// Without the product table, the totals spinners are hidden, a message is shown
				// and loading stops; the search item and the group selector stay disabled.
				if (carregouProdutos == false)
				{
					ovPB_TotalItens.Visibility = ViewStates.Gone;
					ovPB_ValorTotal.Visibility = ViewStates.Gone;
					((TextView)tagTextView).Text = "Não foi possível carregar seus produtos.";
					return;
				}

				//niveis
				int? configNiveisSeletorDeGrupo = (await ConfiguracaoRepository.Instance.GetConfiguracaoAsync("NIVEL_SELETORDEGRUPO"))?.valor.ToInt();
				configuracaoNivelSeletorDeGrupo = configNiveisSeletorDeGrupo ?? (DroidUtils.isDebug() ? 1 : (int?)null);

				int? configNiveisSeletorVertical = (await ConfiguracaoRepository.Instance.GetConfiguracaoAsync("NIVEL_SELETORVERTICAL"))?.valor.ToInt();
				configuracaoNivelSeletorVertical = configNiveisSeletorVertical ?? (DroidUtils.isDebug() ? 2 : (int?)null);

				int? configNiveisSeletorHorizontal = (await ConfiguracaoRepository.Instance.GetConfiguracaoAsync("NIVEL_SELETORHORIZONTAL"))?.valor.ToInt();
				configuracaoNivelSeletorHorizontal = configNiveisSeletorHorizontal ?? (DroidUtils.isDebug() ? 3 : (int?)null);

				// The group level is required: without it a message is shown and nothing else
				// loads.
				if (configuracaoNivelSeletorDeGrupo != null)
				{
					this.SetProgressBarIndeterminateVisibility(true);

					// The group list is loaded for the user and filial at that level; null becomes
					// an empty list so later Count checks work. An empty list only warns here, and
					// InicializaNiveis then hides the spinners and returns.
					listSeletorDeGrupo = await ProdutoRepository.Instance.GetClassesDeProdutoDeProdutosPorUsuarioEFilial((int)configuracaoNivelSeletorDeGrupo);

					this.SetProgressBarIndeterminateVisibility(false);

					if (listSeletorDeGrupo == null)
					{
						DCUtils.MostraMensagem("", "Nenhum nível de Classe de Produto encontrada, verifique se foi configurado corretamente para o usuário.", DCMessagePosition.Bottom);
						listSeletorDeGrupo = new List<ClasseDeProduto>();
					}
					else if (listSeletorDeGrupo.Count == 0)
						DCUtils.MostraMensagem("", "Nenhum nível de Classe de Produto encontrada, verifique se foi configurado corretamente para o usuário.", DCMessagePosition.Bottom);
				}
				else
				{
					DCUtils.MostraMensagem("", Resource.String.ovErroClassesProduto, DCMessagePosition.Bottom);
					ovPB_TotalItens.Visibility = ViewStates.Gone;
					ovPB_ValorTotal.Visibility = ViewStates.Gone;
					return;
				}

				// Cleared so that neither menu action uses a previous instance's resume until
				// AtualizaTotalizadores reloads it.
				listaResumo = null;
				//carregando apenas o primeiro nivel para o <seletor de grupo>
				await InicializaNiveis();

				SharedObjects.Instance.removeAllObservacoes();

				// The search item is revealed only after the levels are loaded; menu was set by
				// OnCreateOptionsMenu while the awaits above were pending.
				menu.FindItem(Resource.Id.orNavegaMultiSelecaoPesquisar).SetVisible(true);
				vLL_Titulos.Visibility = ViewStates.Visible;
				ovTXT_Produto.Visibility = ViewStates.Visible;
				ovTXT_SeletorGrupo.Enabled = true;

				// Restores the empty panel's image and saved text, which the loading phase had
				// replaced.
				empty.FindViewWithTag("ImageViewEmpty").Visibility = ViewStates.Visible;
				((TextView)tagTextView).Text = stringTextView;
			}
			catch (System.Exception ex)
			{
				// Totals spinners are hidden here because AtualizaTotalizadores may never run when
				// loading fails.
				DCUtils.EnviaInsights(ex, "OnCreate ConsultaMultiSelecaoActivity");
				DCUtils.MostraMensagem(string.Empty, ex.Message, DCMessagePosition.Bottom);
				ovPB_TotalItens.Visibility = ViewStates.Gone;
				ovPB_ValorTotal.Visibility = ViewStates.Gone;
				((TextView)empty.FindViewWithTag("TextViewEmpty")).Text = ex.Message;
				this.SetProgressBarIndeterminateVisibility(false);
			}
			finally
			{
				progressDialog.Dismiss();
			}
		}



		/// <summary>
		/// Keeps the menu for later enable and disable calls and pins both the cart and the
		/// generate-order items to the action bar.
		/// </summary>
		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			if (FechandoActivity())
				return false;
			this.menu = menu;
			this.MenuInflater.Inflate(Resource.Menu.activity_multiselecao, this.menu);

			menu.FindItem(Resource.Id.orNavegaItensMultiSelecaoVisualizar).SetVisible(true);
			menu.FindItem(Resource.Id.orNavegaItensMultiSelecaoVisualizar).SetShowAsAction(ShowAsAction.Always);
			menu.FindItem(Resource.Id.orNavegaItensMultiSelecaoGerarPedido).SetVisible(true);
			menu.FindItem(Resource.Id.orNavegaItensMultiSelecaoGerarPedido).SetShowAsAction(ShowAsAction.Always);

			return base.OnCreateOptionsMenu(menu);
		}

		public override bool OnPrepareOptionsMenu(IMenu menu)
		{
			// Runs on every menu preparation, rewiring the search view as this activity's query
			// listener with a submit button.
			searchView = (SearchView)MenuItemCompat.GetActionView(menu.FindItem(Resource.Id.orNavegaMultiSelecaoPesquisar));
			searchView.SubmitButtonEnabled = true;
			searchView.SetOnQueryTextListener(this);
			searchView.SetBackgroundColor(Android.Graphics.Color.White);

			return base.OnPrepareOptionsMenu(menu);
		}

		public bool OnQueryTextChange(string newText)
		{
			// Returning false leaves the SearchView's default handling; typing does not filter,
			// only submitting runs a search.
			return false;
		}

		public bool OnQueryTextSubmit(string query)
		{
			// An empty or null query does nothing; the method always returns false.
			if (!query.IsNullOrEmpty())
			{
				descricaoPesquisaPorProduto = query.Trim();
				// The trimmed query must be longer than three characters: "abc" is refused with a
				// message, "abcd" starts the search.
				if (descricaoPesquisaPorProduto.Length <= 3)
				{
					DCUtils.MostraMensagem(string.Empty, Resource.String.ovMultiSelecao_lePesquisa_Min3Letters, DCMessagePosition.Bottom);
					return false;
				}
				// Both adapters are dropped so the old rows disappear before the search results
				// arrive.
				ovLV_Itens.Adapter = null;
				ovLV_ItensProduto.Adapter = null;
				// -1 reuses the last class id, but with search text set the class is ignored. Not
				// awaited, so the keyboard is hidden while the search runs.
				PreencheProdutos(false, -1, null, -1);

				DroidUtils.EscondeTeclado(Application, searchView);
				DroidUtils.ClearFocus();
			}

			return false;
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
				case Resource.Id.orNavegaItensMultiSelecaoVisualizar:
					// Null-lifted sum: a null listaResumo gives null, which compares as false and
					// shows the no-items message; lines summing to 0 do the same.
					if (listaResumo?.Sum(s => s.qtde) > 0)
					{
						// Disabled to block repeat taps; the child screen's static load event or
						// OnActivityResult enables it again.
						menu.FindItem(item.ItemId).SetEnabled(false);

						Intent activityIntent = new Intent(this, typeof(MultiSelecaoCarrinhoActivity));
						StartActivityForResult(activityIntent, 12);
					}
					else
					{
						DCUtils.MostraMensagem(string.Empty, Resource.String.ovMultiSelecao_semItensResumo, DCMessagePosition.Bottom);
					}
					break;

				case Resource.Id.orNavegaItensMultiSelecaoGerarPedido:
					if (listaResumo?.Sum(s => s.qtde) > 0)
					{
						menu.FindItem(item.ItemId).SetEnabled(false);

						// Stock check before opening the generate screen: a non-empty result shows
						// messages centered, enables the item again and returns false without
						// calling base.
						string itensSemEstoque = RegraPedidoMultiSelecao.RecuperaItensSemEstoque(RegraPedidoMultiSelecao.pedidoMultiSelecao.idPedidoMultiSelecao);
						if (!itensSemEstoque.IsNullOrEmpty())
						{
							MostrarMensagens(GravityFlags.Center);
							menu.FindItem(item.ItemId).SetEnabled(true);
							return false;
						}

						Intent i = new Intent(this, typeof(MultiSelecaoGerarPedidoActivity));
						StartActivityForResult(i, 12);
					}
					else
					{
						DCUtils.MostraMensagem(string.Empty, Resource.String.ovMultiSelecao_semItensResumo, DCMessagePosition.Bottom);
					}
					break;

				// The Home arrow behaves like the back button.
				case Android.Resource.Id.Home:
					OnBackPressed();
					break;


			}
			return base.OnOptionsItemSelected(item);
		}



		/// <summary>
		/// Resolves the group class (the chosen one or the first in the list), builds the top
		/// buttons and clicks the first to start the chain; with no top classes it lists products
		/// straight under the group class. Errors become a message, and finally hides the progress
		/// indicator on every path.
		/// </summary>
		async Task InicializaNiveis()
		{
			try
			{
				SetProgressBarIndeterminateVisibility(true);

				//carregando apenas o primeiro nivel para o <seletor de grupo>
				if (configuracaoNivelSeletorDeGrupo != null)
				{

					//se for dúvigada ver implementação em.. https://stackoverflow.com/a/9402406
					listSeletorDeGrupo = listSeletorDeGrupo ?? (listSeletorDeGrupo = await ProdutoRepository.Instance.GetClassesPorNivelEClasseSuperiorAsync(RegraPedidoMultiSelecao.pedidoMultiSelecao.dataInicio, (int)configuracaoNivelSeletorDeGrupo, RegraPedidoMultiSelecao.pedidoMultiSelecao.pedIdLocalFaturamento));

					// With no group classes, the spinners are hidden and nothing is listed.
					if (listSeletorDeGrupo.Count > 0)
					{
						//carrega a primera opção...
						if (classeDeProduto == null)
							ovTXT_SeletorGrupo.Text = listSeletorDeGrupo.Select(s => s.descricao).FirstOrDefault();
					}
					else
					{
						SetProgressBarIndeterminateVisibility(false);
						//esconde o progressobar da parte superior da tela.
						ovPB_TotalItens.Visibility = ViewStates.Gone;
						ovPB_ValorTotal.Visibility = ViewStates.Gone;
						return;
					}

					// Chosen group class or, on first load, the first in the list; e.g. classes
					// with ids 5 and 8 and none chosen gives 5.
					long nivel01 = classeDeProduto != null ? classeDeProduto.idClasseDeProduto : listSeletorDeGrupo.Select(s => s.idClasseDeProduto).FirstOrDefault();

					idClasseProdutoSeletor = nivel01;

					if (configuracaoNivelSeletorVertical != null)
					{
						// Children of nivel01 at the NIVEL_SELETORVERTICAL level fill the top
						// button row, sorted by description.
						var classeHorizontal = await ProdutoRepository.Instance.GetClassesPorNivelEClasseSuperiorAsync(RegraPedidoMultiSelecao.pedidoMultiSelecao.dataInicio, (int)configuracaoNivelSeletorVertical, null, nivel01);
						listSeletorHorizontal = classeHorizontal.OrderBy(s => s.descricao).ToList();
						if ((listSeletorHorizontal?.Count ?? 0) > 0)
						{
							AdicionarBotoesHorizontal();

							// Clicking the first button runs MenuHorizontalClickListener, which
							// calls PreencheNivel02 and so builds the side buttons and lists the
							// first class's products.
							if (botoesHorizontal.Count > 0)
								botoesHorizontal[0].PerformClick();
						}
					}

					// No top classes, or no vertical level setting: the menus are hidden and
					// products are listed directly under nivel01.
					if ((listSeletorHorizontal?.Count ?? 0) == 0 || configuracaoNivelSeletorVertical == null)
					{
						ovLV_Itens.Adapter = null;
						ovLV_ItensProduto.Adapter = null;

						ovPB_Itens.Visibility = ViewStates.Visible;
						//esconde os menus laterais e de rodapé
						ovLL_MenuHorizontal.Visibility = ViewStates.Gone;
						ovLL_MenuVertical.Visibility = ViewStates.Gone;

						btnLateralPesquisar.Visibility = ViewStates.Gone;
						btnSuperiorPesquisar.Visibility = ViewStates.Gone;

						await PreencheProdutos(false, nivel01);
						return;
					}

					//mostra os menus laterais e de rodapé
					ovLL_MenuHorizontal.Visibility = ViewStates.Visible;
					ovLL_MenuVertical.Visibility = ViewStates.Visible;

					btnLateralPesquisar.Visibility = ViewStates.Visible;
					btnSuperiorPesquisar.Visibility = ViewStates.Visible;
				}
			}
			catch (System.Exception e)
			{
				DCUtils.MostraMensagem("Falha ao buscar classes de produto", e.Message, DCMessagePosition.Bottom);
				this.SetProgressBarIndeterminateVisibility(false);
			}
			finally
			{
				this.SetProgressBarIndeterminateVisibility(false);
			}
		}

		/// <summary>
		/// Used by the search path: clears the group label and hides both menus and their search
		/// buttons; the button lists themselves are left as they are.
		/// </summary>
		void RemoveMenus()
		{
			ovTXT_SeletorGrupo.Text = null;
			ovPB_Itens.Visibility = ViewStates.Visible;
			//esconde os menus laterais e de rodapé
			ovLL_MenuHorizontal.Visibility = ViewStates.Gone;
			ovLL_MenuVertical.Visibility = ViewStates.Gone;

			btnLateralPesquisar.Visibility = ViewStates.Gone;
			btnSuperiorPesquisar.Visibility = ViewStates.Gone;
		}


		/// <summary>
		/// Metodo que atualiza o botão.. lateral na esquerda..
		/// </summary>
		/// <param name="idClasseDeProduto"></param>
		/// <returns></returns>
		public async Task PreencheNivel02(long idClasseDeProduto)
		{
			// The first call records the id, so it does not count as a change; e.g. first call
			// with 7 stores 7 and filtouClasseDeProduto is false, then a call with 9 compares
			// against 7, gives true and stores 9.
			idClasseDeProdutoNivel02UltimaEscolhida = (idClasseDeProdutoNivel02UltimaEscolhida == -1 ? idClasseDeProduto : idClasseDeProdutoNivel02UltimaEscolhida);
			var filtouClasseDeProduto = idClasseDeProduto != idClasseDeProdutoNivel02UltimaEscolhida;

			this.SetProgressBarIndeterminateVisibility(true);

			// Without a horizontal level setting, listSeletorVertical keeps whatever list it held
			// before.
			if (configuracaoNivelSeletorHorizontal != null)
				listSeletorVertical = await ProdutoRepository.Instance.GetClassesPorNivelEClasseSuperiorAsync(RegraPedidoMultiSelecao.pedidoMultiSelecao.dataInicio, (int)configuracaoNivelSeletorHorizontal, null, idClasseDeProduto, filtouClasseDeProduto);

			idClasseDeProdutoNivel02UltimaEscolhida = idClasseDeProduto;

			// Clicking the first side button lets MenuVerticalClickListener load that class's
			// products.
			if (listSeletorVertical?.Count > 0)
			{
				AdicionarBotoesVertical();

				ovLL_MenuVertical.Visibility = ViewStates.Visible;
				btnLateralPesquisar.Visibility = ViewStates.Visible;

				//vai chamar o click do primeiro botão, passando o filtro de posição 0
				botoesVertical[0].PerformClick();
			}
			else
			{
				//caso não carreguou nada, esconder o menu e passar para o próximo nivel (3)
				ovLL_MenuVertical.Visibility = ViewStates.Gone;
				btnLateralPesquisar.Visibility = ViewStates.Gone;

				// The vertical list is empty here, so products are listed straight under the
				// chosen horizontal class.
				await PreencheProdutos(false, idClasseDeProduto, null, idClasseProdutoSeletor);
			}
			this.SetProgressBarIndeterminateVisibility(false);
		}

		/// <summary>
		/// Metodo que adiciona botões horizontais na parte superior da tela
		/// </summary>
		void AdicionarBotoesHorizontal()
		{
			// Views and list are both cleared so each Tag index matches the rebuilt
			// listSeletorHorizontal.
			llBotoesSuperiores.RemoveAllViews();

			botoesHorizontal.Clear();
			// 250 dp converted to pixels and rounded; at density 2, 250 × 2 + 0.5 = 500.5 gives
			// 500.
			var width = (int)(250f * Resources.DisplayMetrics.Density + 0.5f);

			//adiciona botões com base na lista horizontal
			foreach (ClasseDeProduto item in listSeletorHorizontal)
			{
				Button button = new Button(this);
				// The index stored in Tag is how the popup search and the highlight loop find this
				// button again.
				button.Tag = listSeletorHorizontal.IndexOf(item);
				button.LayoutParameters = new ViewGroup.LayoutParams(width, ViewGroup.LayoutParams.MatchParent);
				button.SetBackgroundResource(Resource.Drawable.txt_secao_barra);
				button.SetTextColor(Android.Graphics.Color.White);
				button.SetText(item.descricao, TextView.BufferType.Normal);
				button.SetTextSize(Android.Util.ComplexUnitType.Sp, 12);
				// Each listener captures its class id, so one click loads only that class's side
				// buttons.
				button.SetOnClickListener(new MenuHorizontalClickListener(this, item.idClasseDeProduto));

				botoesHorizontal.Add(button);
				llBotoesSuperiores.AddView(button);
			}
		}

		/// <summary>
		/// Metodo que adiciona botões verticais no nível inferior da tela, horizontalmente
		/// </summary>
		void AdicionarBotoesVertical()
		{
			// Clears the old side buttons so the Tag indexes match the new listSeletorVertical.
			llBotoesLaterais.RemoveAllViews();

			botoesVertical.Clear();
			var width = (int)(250f * Resources.DisplayMetrics.Density + 0.5f);
			// 60 dp in pixels; at density 2 this gives 120.
			var height = (int)(60f * Resources.DisplayMetrics.Density + 0.5f);

			foreach (ClasseDeProduto item in listSeletorVertical)
			{
				VerticalTextView button = new VerticalTextView(this);
				button.Tag = listSeletorVertical.IndexOf(item);
				button.LayoutParameters = new ViewGroup.LayoutParams(width, height);
				button.Gravity = GravityFlags.Center;
				button.SetBackgroundResource(Resource.Drawable.bg_btn_sec);
				button.Text = item.descricao;

				
				// idClasseProdutoSeletor is captured when the buttons are built, so later group
				// changes only reach buttons built afterwards.
				button.SetOnClickListener(new MenuVerticalClickListener(this, item.idClasseDeProduto, idClasseProdutoSeletor));

				llBotoesLaterais.AddView(button);
				botoesVertical.Add(button);
			}
		}


		private void OvTXT_SeletorGrupo_Click(object sender, EventArgs e)
		{
			// Picking a group sets classeDeProduto, shows its description, clears any search text
			// and reruns InicializaNiveis, which rebuilds every level from that class.
			this.abreSeletorPopup(Resource.String.ovSeletorDistancia,
									listSeletorDeGrupo,
									(View)sender,
									async (s1, e1) =>
									{
										classeDeProduto = e1.Parent.GetItemAtPosition(e1.Position).Cast<ClasseDeProduto>();
										ovTXT_SeletorGrupo.Text = classeDeProduto.descricao;

										descricaoPesquisaPorProduto = null;

										await InicializaNiveis();
									}, () => DBNull.Value, null, null, null, true, false);
		}

		/// <summary>
		/// Carrega os produtos no frame que simula um gridview..
		/// passa o id da classe para consulta dos produtos, e o valores lista resumo para atualizar a lista. (parte da implementação está no fragment MultiSelecaoSuperiorFragment e ItemPedidoMultiSelecaoAdapter )
		/// </summary>
		/// <param name="idClasseDeProduto"></param>
		/// <param name="valoresLista"></param>
		/// <returns></returns>
		public async Task PreencheProdutos(bool isUpdate, long idClasseDeProduto = -1, ValoresLista valoresLista = null, long idClaseDeProdutoSeletor = -1)
		{
			// Loads listProdutos for a class or for the search text, rebuilds or updates both
			// adapters and the header columns, and refreshes totals when needed. Buttons and menu
			// items are disabled during the load and enabled again afterwards, also on failure.
			try
			{
				// Totals are refreshed when the value text is still empty, which holds on the
				// first load.
				bool atualizaTotalizadores = ovTXT_ValorTotal.Text.IsNullOrEmpty();
				// An update only goes on when MultiSelecaoDetalhadoActivity flagged changed
				// records, and it clears that flag; otherwise nothing is reloaded.
				if (isUpdate)
				{
					if (MultiSelecaoDetalhadoActivity.registrosAlterados)
						MultiSelecaoDetalhadoActivity.registrosAlterados = false;
					else
						return;
				}

				// Controls are disabled so clicks cannot start another load while this one is
				// pending.
				this.SetProgressBarIndeterminateVisibility(true);
				if (menu != null)
				{
					menu?.FindItem(Resource.Id.orNavegaItensMultiSelecaoGerarPedido)?.SetEnabled(false);
					menu?.FindItem(Resource.Id.orNavegaItensMultiSelecaoVisualizar)?.SetEnabled(false);
				}

				foreach (Button btn in botoesHorizontal)
					btn.Enabled = false;

				foreach (VerticalTextView btn in botoesVertical)
					btn.Enabled = false;

				// -1 reloads the last class and forces a totals refresh; e.g. after class 42 was
				// shown, -1 loads 42 again with the totals spinners visible.
				if (idClasseDeProduto == -1)
				{
					idClasseDeProduto = idClasseDeProdutoUltimoEscolhido;
					idClasseDeProdutoUltimoEscolhido = idClasseDeProduto;
					atualizaTotalizadores = true;
					ovPB_TotalItens.Visibility = ViewStates.Visible;
					ovPB_ValorTotal.Visibility = ViewStates.Visible;
				}
				else
					ovPB_Itens.Visibility = ViewStates.Visible;

				idClasseDeProdutoUltimoEscolhido = idClasseDeProduto;

				empty.Visibility = ViewStates.Gone;

				// Search path: the menus are removed and products are matched by description in
				// place of a class id.
				if (!descricaoPesquisaPorProduto.IsNullOrEmpty())
				{
					RemoveMenus();
					// listCondicaoDePagamentoRemovidas is passed as a filter; it stays null until
					// the payment-condition popup is first opened.
					listProdutos = await ItemPedidoMultiSelecaoRepository.Instance.findProdutosDaClasseComTabelaPrecoAsync(RegraPedidoMultiSelecao.pedidoMultiSelecao.idPedidoMultiSelecao, (int)RegraPedidoMultiSelecao.pedidoMultiSelecao.idFilialEntrega_itens, RegraPedidoMultiSelecao.pedidoMultiSelecao.pedIdLocalFaturamento, descricaoPesquisaPorProduto, RegraPedidoMultiSelecao.pedidoMultiSelecao.dataInicio, listCondicaoDePagamentoRemovidas);
				}
				else
					listProdutos = await ItemPedidoMultiSelecaoRepository.Instance.findProdutosDaClasseComTabelaPrecoAsync(idClasseDeProduto, RegraPedidoMultiSelecao.pedidoMultiSelecao.idPedidoMultiSelecao, (int)RegraPedidoMultiSelecao.pedidoMultiSelecao.idFilialEntrega_itens, RegraPedidoMultiSelecao.pedidoMultiSelecao.pedIdLocalFaturamento, RegraPedidoMultiSelecao.pedidoMultiSelecao.dataInicio, listCondicaoDePagamentoRemovidas);

				// AtualizaTotalizadores is async void, so the list work continues while the totals
				// load.
				if (atualizaTotalizadores)
					AtualizaTotalizadores();

				if (listProdutos != null && listProdutos.Count > 0)
				{
					// The update path only calls Update on the existing adapter, so a full load
					// must have created it earlier.
					if (isUpdate)
						adapter.Update(valoresLista);
					else
					{
						// Header columns are built from the loaded items before the adapters so
						// the columns match the rows.
						CriarColunaTituloCondicaoPagamento(listProdutos);

						//adicionando evento de scroll para a lista da esquerda
						ovLV_Itens.SetOnScrollListener(new ItensScrollListener(this));
						// Scroll listeners tie the two lists together; overscroll is off on both
						// and the right list hides its scrollbar.
						ovLV_Itens.OverScrollMode = OverScrollMode.Never;

						//adicionando evento de scroll para a lista da direita
						ovLV_ItensProduto.SetOnScrollListener(new ItensProdutoScrollListener(this));
						ovLV_ItensProduto.OverScrollMode = OverScrollMode.Never;
						ovLV_ItensProduto.VerticalScrollBarEnabled = false;

						adapterProduto = new ItemProdutoPedidoMultiSelecaoAdapter(this, listProdutos);
						ovLV_ItensProduto.Adapter = adapterProduto;

						adapter = new ItemPedidoMultiSelecaoAdapter(this, listProdutos, RegraPedidoMultiSelecao.pedidoMultiSelecao.DistanciaEntrega.GetValueOrDefault(), idClasseProdutoSeletor);
						ovLV_Itens.Adapter = adapter;
						adapterProduto.NotifyDataSetChanged();

						empty.Visibility = ViewStates.Gone;
					}
				}
				else
				{
					// With no products, both lists are cleared, the empty panel is shown and the
					// header rows are kept invisible so they still hold their space.
					ovLV_Itens.Adapter = null;
					ovLV_ItensProduto.Adapter = null;

					empty.Visibility = ViewStates.Visible;
					ovLV_PaiMenuCondPgto.Visibility = ViewStates.Invisible;
					ovLV_PaiMenu.Visibility = ViewStates.Invisible;
				}

				ovPB_Itens.Visibility = ViewStates.Gone;

				foreach (Button btn in botoesHorizontal)
					btn.Enabled = true;
				foreach (VerticalTextView btn in botoesVertical)
					btn.Enabled = true;

				if (menu != null)
				{
					menu?.FindItem(Resource.Id.orNavegaItensMultiSelecaoGerarPedido)?.SetEnabled(true);
					menu?.FindItem(Resource.Id.orNavegaItensMultiSelecaoVisualizar)?.SetEnabled(true);
				}
				this.SetProgressBarIndeterminateVisibility(false);
			}
			catch (System.Exception e)
			{
				// On failure controls are enabled again so the user can retry.
				DCUtils.MostraMensagem("Falha ao buscar produtos", e.Message, DCMessagePosition.Bottom);
				foreach (Button btn in botoesHorizontal)
					btn.Enabled = true;
				foreach (VerticalTextView btn in botoesVertical)
					btn.Enabled = true;
				menu?.FindItem(Resource.Id.orNavegaItensMultiSelecaoGerarPedido)?.SetEnabled(true);
				menu?.FindItem(Resource.Id.orNavegaItensMultiSelecaoVisualizar)?.SetEnabled(true);
				this.SetProgressBarIndeterminateVisibility(false);
			}
		}

		/// <summary>
		/// Async void: callers cannot await it. Reloads listaResumo and writes the item count and
		/// value total, then switches the cart icon.
		/// </summary>
		private async void AtualizaTotalizadores()
		{
			var configMonetaria = DCConfiguracoesMonetarias.GetNumberFormatter();
			//Moeda Selecionada
			var simboloMonetario = DCConfiguracoesMonetarias.GetNumberFormatter(blnSimbolo: true).CurrencySymbol;

			ovPB_TotalItens.Visibility = ViewStates.Visible;
			ovPB_ValorTotal.Visibility = ViewStates.Visible;

			// Replaces the static resume that both menu actions check.
			listaResumo = await RegraPedidoMultiSelecao.GetItensResumoAsync(idPedidoMultiSelecao: RegraPedidoMultiSelecao.pedidoMultiSelecao.idPedidoMultiSelecao);

			var qtdeItens = listaResumo.Sum(s => s.qtde);
			// Decimal places come from a setting parsed to CasasDecimais and cast to int; a
			// missing setting gives 4.
			int casasDecimais = (int?)ConfiguracaoRepository.Instance.GetConfiguracao("QUANTIDADE_CASAS_DECIMAIS_PEDIDOMULTISELECAO")?.valor.StringToEnum<CasasDecimais>() ?? 4;

			ovTXT_TotalItens.Text = $"{GetString(Resource.String.ovTotalItens)} : {qtdeItens.ToNumero(casasDecimais)}";
			// The symbol is trimmed and shown in parentheses, while the amount uses the monetary
			// formatter's currency format.
			ovTXT_ValorTotal.Text = $"{GetString(Resource.String.ovValorTotal)} ({simboloMonetario.Trim()}): {string.Format(configMonetaria, "{0:C}", listaResumo.Sum(s => s.valor))}";

			ovPB_TotalItens.Visibility = ViewStates.Gone;
			ovPB_ValorTotal.Visibility = ViewStates.Gone;

			// Cart icon: full when the quantity sum is above zero, empty otherwise.
			if (qtdeItens > 0)
				menu.FindItem(Resource.Id.orNavegaItensMultiSelecaoVisualizar).SetIcon(Resources.GetDrawable(Resource.Drawable.ic_carrinho_cheio));
			else
				menu.FindItem(Resource.Id.orNavegaItensMultiSelecaoVisualizar).SetIcon(Resources.GetDrawable(Resource.Drawable.ic_carrinho_vazio));
		}

		//chamado ao voltar de outras activitys...
		protected async override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);
			// Both actions are enabled again, since they were disabled before the child screen was
			// opened.
			menu?.FindItem(Resource.Id.orNavegaItensMultiSelecaoVisualizar).SetEnabled(true);
			menu?.FindItem(Resource.Id.orNavegaItensMultiSelecaoGerarPedido).SetEnabled(true);

			// Request code 13 reloads the list as an update and then the totals; any other request
			// with Ok closes this screen with Ok as its own result.
			if (requestCode == 13)
			{
				await PreencheProdutos(true);
				AtualizaTotalizadores();
			}
			else if (resultCode == Result.Ok)
			{
				SetResult(Result.Ok);
				base.OnActivityResult(requestCode, resultCode, data);
				Finish();
			}
			base.OnActivityResult(requestCode, resultCode, data);
		}

		/// <summary>
		/// Botão de pesquisa superior
		/// </summary>
		private void btnHorizontalPesquisar_Click(object sender, EventArgs e)
		{
			// Picking a class in the popup finds its top button by Tag index, scrolls to it and
			// clicks it, which loads that class's side buttons.
			this.abreSeletorPopup("Nível Horizontal", listSeletorHorizontal,
				(View)sender,
				(s1, e1) =>
				{
					classeDeProduto = e1.Parent.GetItemAtPosition(e1.Position).Cast<ClasseDeProduto>();
					
					for (int i = 0; i < llBotoesSuperiores.ChildCount; i++)
					{
						Button btn = llBotoesSuperiores.GetChildAt(i) as Button;
						if (listSeletorHorizontal[int.Parse(btn.Tag.ToString())].idClasseDeProduto == classeDeProduto.idClasseDeProduto)
						{
							// Offset assumes equal button widths, which AdicionarBotoesHorizontal
							// sets; e.g. the fourth button at 500 px scrolls to 1500.
							horizontalScrollView.ScrollTo(i * btn.Width, 0);
							btn.PerformClick();
							break;
						}
					}
				}, () => DBNull.Value, null, null, null, true, false);
		}

		//Botão de pesquisa lateral
		private void btnLateralPesquisar_Click(object sender, EventArgs e)
		{
			// Same as the top search, for side buttons; the offset uses button height, e.g. the
			// third at 120 px scrolls to 240.
			this.abreSeletorPopup("Nível Vertical", listSeletorVertical,
				(View)sender,
				(s1, e1) =>
				{
					classeDeProduto = e1.Parent.GetItemAtPosition(e1.Position).Cast<ClasseDeProduto>();
					for (int i = 0; i < llBotoesLaterais.ChildCount; i++)
					{
						VerticalTextView btn = llBotoesLaterais.GetChildAt(i) as VerticalTextView;
						if (listSeletorVertical[int.Parse(btn.Tag.ToString())].idClasseDeProduto == classeDeProduto.idClasseDeProduto)
						{
							verticalScrollView.ScrollTo(0, i * btn.Height);
							btn.PerformClick();
							break;
						}
					}
				}, () => DBNull.Value, null, null, null, true, false);
		}

		/// <summary>
		/// Click handler of one top button: highlights the clicked one by comparing Tags, then
		/// loads side buttons for its class.
		/// </summary>
		private class MenuHorizontalClickListener : Java.Lang.Object, Android.Views.View.IOnClickListener
		{
			private ConsultaMultiSelecaoActivity itensMultiSelecaoActivity;
			private long idClasseDeProduto;

			public MenuHorizontalClickListener(ConsultaMultiSelecaoActivity itensMultiSelecaoActivity, long idClasseDeProduto)
			{
				this.itensMultiSelecaoActivity = itensMultiSelecaoActivity;
				this.idClasseDeProduto = idClasseDeProduto;
			}

			public async void OnClick(View v)
			{
				foreach (Button item in itensMultiSelecaoActivity.botoesHorizontal)
				{
					if (v.Tag.Equals(item.Tag))
						item.SetBackgroundResource(Resource.Drawable.txt_secao_barra);
					else
						item.SetBackgroundResource(Resource.Color.bg_category);
				}

				//recarrega apenas o segundo nivel da vertical.
				await itensMultiSelecaoActivity.PreencheNivel02(idClasseDeProduto);
			}
		}

		/// <summary>
		/// Click handler of one side button: highlights it and loads its class's products unless
		/// that class is already shown.
		/// </summary>
		private class MenuVerticalClickListener : Java.Lang.Object, Android.Views.View.IOnClickListener
		{
			private ConsultaMultiSelecaoActivity itensMultiSelecaoActivity;
			private long idClasseDeProduto;
			private long idClaseDeProdutoSeletor;

			public MenuVerticalClickListener(ConsultaMultiSelecaoActivity itensMultiSelecaoActivity, long idClasseDeProduto, long idClaseDeProdutoSeletor)
			{
				this.itensMultiSelecaoActivity = itensMultiSelecaoActivity;
				this.idClasseDeProduto = idClasseDeProduto;
				this.idClaseDeProdutoSeletor = idClaseDeProdutoSeletor;
			}

			public async void OnClick(View v)
			{
				foreach (VerticalTextView item in itensMultiSelecaoActivity.botoesVertical)
				{
					if (v.Tag.Equals(item.Tag))
						item.SetBackgroundResource(Resource.Drawable.bg_btn_sec);
					else
						item.SetBackgroundResource(Resource.Color.bg_category);
				}

				// Selecting the class already shown only changes the highlight and skips the
				// reload.
				if (itensMultiSelecaoActivity.idClasseDeProdutoUltimoEscolhido == idClasseDeProduto)
					return;

				// Old rows are cleared and the item spinner shown before the possibly slow load
				// starts.
				itensMultiSelecaoActivity.ovLV_Itens.Adapter = null;
				itensMultiSelecaoActivity.ovLV_ItensProduto.Adapter = null;

				itensMultiSelecaoActivity.ovPB_Itens.Visibility = ViewStates.Visible;
				itensMultiSelecaoActivity.empty.Visibility = ViewStates.Gone;
				await itensMultiSelecaoActivity.PreencheProdutos(false, idClasseDeProduto, null, idClaseDeProdutoSeletor);
			}
		}

		/// <summary>
		/// Scroll listener of the left list: while the left list is dragged, copies its position to
		/// the right list.
		/// </summary>
		class ItensScrollListener : Java.Lang.Object, AbsListView.IOnScrollListener
		{
			ConsultaMultiSelecaoActivity context;

			public ItensScrollListener(ConsultaMultiSelecaoActivity itensMultiSelecaoActivity)
			{
				context = itensMultiSelecaoActivity;
			}

			public void OnScroll(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount)
			{
				// A list with no visible child has nothing to align.
				View c = view.GetChildAt(0);
				if (c == null)
					return;

				// Uses the first visible row and its top offset so partially scrolled rows line up
				// too.
				if (context.isLeftListEnabled && !context.isRightListEnabled)
					context.ovLV_ItensProduto.SetSelectionFromTop(firstVisibleItem, c.Top);
			}

			/// <summary>
			/// Touch scrolling here makes the right list a follower; idle ends that.
			/// </summary>
			public void OnScrollStateChanged(AbsListView view, [GeneratedEnum] ScrollState scrollState)
			{
				if (scrollState == ScrollState.TouchScroll)
					context.isRightListEnabled = false;
				else if (scrollState == ScrollState.Idle)
					context.isRightListEnabled = true;
			}
		}

		/// <summary>
		/// Mirror of ItensScrollListener for the right list driving the left one.
		/// </summary>
		class ItensProdutoScrollListener : Java.Lang.Object, AbsListView.IOnScrollListener
		{
			ConsultaMultiSelecaoActivity context;

			public ItensProdutoScrollListener(ConsultaMultiSelecaoActivity itensMultiSelecaoActivity)
			{
				context = itensMultiSelecaoActivity;
			}

			public void OnScroll(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount)
			{
				View c = view.GetChildAt(0);
				if (c == null)
					return;

				if (context.isRightListEnabled && !context.isLeftListEnabled)
				{
					context.ovLV_Itens.SetSelectionFromTop(firstVisibleItem, c.Top);
				}
			}

			public void OnScrollStateChanged(AbsListView view, [GeneratedEnum] ScrollState scrollState)
			{
				if (scrollState == ScrollState.TouchScroll)
				{
					context.isLeftListEnabled = false;
				}
				else if (scrollState == ScrollState.Idle)
				{
					context.isLeftListEnabled = true;
				}
			}
		}

		/// <summary>
		/// Conditions hidden by the filter popup; static, so the filter lasts across instances and
		/// reaches the product queries.
		/// </summary>
		public static List<CondicaoDePagamento> listCondicaoDePagamentoRemovidas;
		/// <summary>
		/// Conditions offered by the popup, loaded once and reused while non-empty.
		/// </summary>
		public static List<CondicaoDePagamento> listCondicaoDePagamentoOriginais;
		async void OvBT_FiltroCondicaoPagamento_Click(object sender, EventArgs e)
		{
			this.SetProgressBarIndeterminateVisibility(true);

			listCondicaoDePagamentoOriginais = listCondicaoDePagamentoOriginais?.Count > 0 ? listCondicaoDePagamentoOriginais : await ItemPedidoMultiSelecaoRepository.Instance.findCondicaoDePagamentoMultiSelecaoAsync(RegraPedidoMultiSelecao.pedidoMultiSelecao.pedIdLocalFaturamento, (int)RegraPedidoMultiSelecao.pedidoMultiSelecao.idFilialEntrega_itens, Contexto.Instance.DataHoraAtual);

			this.SetProgressBarIndeterminateVisibility(false);

			// Created empty on first use so the popup's handler can add and remove entries.
			listCondicaoDePagamentoRemovidas = listCondicaoDePagamentoRemovidas ?? new List<CondicaoDePagamento>();

			abreSeletorPopupCondicaoPagamento(GetString(Resource.String.ovFiltroCondicaoPgto),
				listCondicaoDePagamentoOriginais,
				listCondicaoDePagamentoRemovidas,
				(ev, ar) => //eventHandler
				{
					var check = (CheckedTextView)ar.View;

					// The "All" row is found by its text: unchecking it marks every row as removed
					// and unchecked, checking it clears the removed list and checks every row.
					if (!check.Checked && check.Text == base.GetString(Resource.String.ovMultiSelecao_All))
					{
						for (int i = 0; i < ar.Parent.Count; i++)
						{
							var itemCondPgto = ar.Parent.GetItemAtPosition(i).Cast<CondicaoDePagamento>();
							if (!listCondicaoDePagamentoRemovidas.Contains(itemCondPgto))
								listCondicaoDePagamentoRemovidas.Add(itemCondPgto);
							((ListView)ar.Parent).SetItemChecked(i, false);
						}
					}
					else if (check.Checked && check.Text == base.GetString(Resource.String.ovMultiSelecao_All))
					{
						for (int i = 0; i < ar.Parent.Count; i++)
						{
							var itemCondPgto = ar.Parent.GetItemAtPosition(i).Cast<CondicaoDePagamento>();
							listCondicaoDePagamentoRemovidas.Remove(itemCondPgto);
							((ListView)ar.Parent).SetItemChecked(i, true);
						}
					}
					else
					{
						// A single row is matched to its condition by description, taking the
						// first match.
						var itemCondPgto = listCondicaoDePagamentoOriginais.Where(s2 => s2.descricao == check.Text).FirstOrDefault();
						if (check.Checked)
							listCondicaoDePagamentoRemovidas.Remove(itemCondPgto);
						else
							listCondicaoDePagamentoRemovidas.Add(itemCondPgto);

						// The "All" row (position 0) stays checked only while no condition other
						// than "All" itself is removed.
						if (listCondicaoDePagamentoRemovidas.Where(s => s.descricao != Resources.GetString(Resource.String.ovMultiSelecao_All)).Count() > 0)
							((ListView)ar.Parent).SetItemChecked(0, false);
						else
							((ListView)ar.Parent).SetItemChecked(0, true);
					}
				},
				async (s1, e1) => //Click
				{
					// Confirming clears the adapter's static list and reloads the last class with
					// the new filter.
					ItemPedidoMultiSelecaoAdapter.listView.Clear();
					await PreencheProdutos(false, -1);
				});
		}

		/// <summary>
		/// Builds two header rows: payment conditions on top, each spanning its price tables, and
		/// price-table titles below, then matches the left header heights to them after layout.
		/// </summary>
		private void CriarColunaTituloCondicaoPagamento(List<ItemPedidoMultiSelecao> listItemPedidoMultiSelecao)
		{
			var listTituloCondPgto = new List<Tuple<int, string>>();
			ovLV_PaiMenuCondPgto.RemoveAllViews(); //menu superior, com descrição da condição de pagamento.
			ovLV_PaiMenu.RemoveAllViews(); //menu inferior, a descricao das tabelas de preco

			ovLV_PaiMenuCondPgto.Visibility = ViewStates.Visible;
			ovLV_PaiMenu.Visibility = ViewStates.Visible;

			View faktor = null;
			View faktor2 = null;
			// Payment conditions of all items, one per id, keeping the first occurrence.
			var lstCondPgto = listItemPedidoMultiSelecao.SelectMany(s => s.listCondicaoPagamento).GroupBy(s => s.idCondicaoPagamento).Select(s => s.FirstOrDefault()).ToList();

			//Caso tenha só 1 condição de pagamento e idCondicaoPagametno seja 0 e descricao be null, esconde o menu.
			if (lstCondPgto.Count == 1)
			{
				var condPgto = lstCondPgto.FirstOrDefault();
				// A single condition with id 0 and no description shrinks the top header to zero
				// size.
				if (condPgto != null && condPgto.idCondicaoPagamento == 0 && condPgto.descricao.IsNullOrEmpty())
				{
					ovLV_PaiMenuCondPgto.LayoutParameters.Width = 0;
					ovLV_PaiMenuCondPgto.LayoutParameters.Height = 0;
				}
			}

			// Each condition produces a spacer and a title cell in the top row and one cell per
			// price table in the bottom row.
			foreach (var itemCondPgto in lstCondPgto.ToList())
			{
				var indexCondPg = lstCondPgto.IndexOf(itemCondPgto);


				//tabela de preco dentro da cond pgto  
				foreach (var itemCondPgtoTbPreco in itemCondPgto.listTabelaPreco)
				{
					// Id made by joining the digits, e.g. table 12 and condition 5 give "125" →
					// 125; a joined value beyond int range makes Convert.ToInt32 throw.
					var id = Convert.ToInt32(itemCondPgtoTbPreco.IDTabelaDePreco.ToString() + itemCondPgto.idCondicaoPagamento.ToString());
					// Each table-and-condition pair is added once.
					if (listTituloCondPgto.Where(s => s.Item1 == id).Count() == 0)
						listTituloCondPgto.Add(new Tuple<int, string>(id, itemCondPgtoTbPreco.Descricao));
				}

				if (ovLV_PaiMenuCondPgto.FindViewById(indexCondPg) == null)
				{
					// Spacer ids put "10" before the index, e.g. index 2 → 102, apart from the
					// title cell's id 2.
					ovLV_PaiMenuCondPgto.AddView(CriarTextViewCondicaoPagamento("", Convert.ToInt32("10" + indexCondPg.ToString()), listTituloCondPgto.Count));
					ovLV_PaiMenuCondPgto.AddView(CriarTextViewCondicaoPagamento(itemCondPgto.descricao, indexCondPg, listTituloCondPgto.Count));
					// Only after the last condition is a trailing blank cell added.
					if (indexCondPg == lstCondPgto.Count - 1)
						ovLV_PaiMenuCondPgto.AddView(CriarTextViewCondicaoPagamento("", indexCondPg, listTituloCondPgto.Count, true));

					if (faktor == null)
						faktor = FindViewById(indexCondPg);

					foreach (var item in listTituloCondPgto)
					{
						ovLV_PaiMenu.AddView(CriarTextView(item.Item1, item.Item2));
						if (faktor2 == null)
							faktor2 = FindViewById(item.Item1);
					}
				}

				// Cleared so the next condition's span counts only its own tables.
				listTituloCondPgto.Clear();
			}
			//conserta o width da primeira linha.
			var txt_ovTXTProduto = FindViewById<TextView>(Resource.Id.ovTXT_Produto);
			var layoutParameters_Prod = txt_ovTXTProduto.LayoutParameters;

			var layoutCondicaoPagamentoVazia = FindViewById<LinearLayout>(Resource.Id.ovLL_CondicaoPagamentoVazia);
			var layoutParameters_CondicaoPagamentoVazia = layoutCondicaoPagamentoVazia.LayoutParameters;

			// Posted so the heights are read after layout has measured the header rows.
			ovLV_PaiMenuCondPgto.Post(() =>
			{
				layoutParameters_CondicaoPagamentoVazia.Height = ovLV_PaiMenuCondPgto.Height;
				layoutCondicaoPagamentoVazia.LayoutParameters = layoutParameters_CondicaoPagamentoVazia;
				layoutCondicaoPagamentoVazia.Visibility = ViewStates.Visible;
				ovBT_FiltroCondicaoPagamento.Visibility = ViewStates.Visible;
			});

			ovLV_PaiMenu.Post(() =>
			{
				layoutParameters_Prod.Height = ovLV_PaiMenu.Height;
				txt_ovTXTProduto.LayoutParameters = layoutParameters_Prod;
				txt_ovTXTProduto.Visibility = ViewStates.Visible;
			});
		}

		TextView CriarTextViewCondicaoPagamento(string condPgto, int id, int qtdeColunas, bool UltimaCondicao = false)
		{
			// Created with a themed context so the header style applies.
			TextView novoTextView = new TextView(new Android.Views.ContextThemeWrapper(this, Resource.Style.ovTxtViewSecaoCondPgto), null, 0);
			float k0 = this.Resources.DisplayMetrics.Density;

			//Primeira celula em branco
			if (condPgto.IsNullOrEmpty())
			{
				/*
				 * Se a ultima condição de pagamento e a celula ficou em branco (sem descricao..)
				 * acrescentar mais 2 de largura (igual as outras colunas..) para ficar igual as demais.
				 */
				int w = (int)(2 * k0 + 0.5f);
				// A spacer is 2 dp wide; at density 2 that is 4 px, and after the last condition 2
				// more, so 6 px.
				if (UltimaCondicao)
					w += 2;

				novoTextView.LayoutParameters = new LinearLayout.LayoutParams(w, ViewGroup.LayoutParams.MatchParent);
				novoTextView.SetBackgroundColor(Android.Graphics.Color.White);
				novoTextView.Id = id;
			}
			else
			{
				// Spans one cell per price table: two tables at density 2 give 170 × 2 × 2 + 1 =
				// 681 px, with a left margin of 3 × 2 − 1 − 2 = 3 px.
				LinearLayout.LayoutParams layoutParameters = new LinearLayout.LayoutParams((int)(170 * qtdeColunas * k0 + 1), ViewGroup.LayoutParams.MatchParent);
				layoutParameters.LeftMargin = ((3 * qtdeColunas) - 1) - 2;
				layoutParameters.Gravity = GravityFlags.Center;
				novoTextView.LayoutParameters = layoutParameters;

				novoTextView.Id = id;
				novoTextView.Text = condPgto;
				novoTextView.SetTextColor(Android.Graphics.Color.White);
				novoTextView.Gravity = GravityFlags.Center;

				novoTextView.SetPadding(3, 3, 0, 3);

			}
			return novoTextView;
		}

		TextView CriarTextView(int id, string descricao)
		{
			// A cell is 120 dp plus 50 dp; at density 1.5 that is 180 + 75 = 255 px, with a 2 dp
			// left margin.
			var density = (int)(120 * Resources.DisplayMetrics.Density + 0.5f);
			var percentual = (int)(50f * Resources.DisplayMetrics.Density + 0.5f);
			LinearLayout.LayoutParams layoutParameters = new LinearLayout.LayoutParams(density + percentual, ViewGroup.LayoutParams.MatchParent);
			layoutParameters.LeftMargin = (int)(2 * Resources.DisplayMetrics.Density + 0.5f);
			layoutParameters.Gravity = GravityFlags.CenterVertical;

			TextView novoTextView = new TextView(new Android.Views.ContextThemeWrapper(this, Resource.Style.ovTxtViewSecaoCondPgto), null, 0)
			{
				LayoutParameters = layoutParameters,
				Id = id,
				Text = descricao
			};
			novoTextView.SetPadding(3, 3, 0, 3);

			// Background comes from a color resource used as a drawable.
			novoTextView.Background = Resources.GetDrawable(Resource.Color.desconto_borderwithshadow);

			return novoTextView;
		}

		public override void OnBackPressed()
		{
			base.OnBackPressed();
		}

		protected override void OnDestroy()
		{
			// Handlers are detached before base.OnDestroy so the static events do not keep this
			// instance alive or call into a destroyed screen.
			MultiSelecaoCarrinhoActivity.CarregouMultiSelecaoCarrinhoActivityEvent -= HdcCarregouMultiSelecaoCarrinhoActivityEvent;
			MultiSelecaoGerarPedidoActivity.CarregouMultiSelecaoGerarPedidoActivityEvent -= HdcCarregouMultiSelecaoGerarPedidoActivityEvent;
			MultiSelecaoDetalhadoActivity.atualizaValoresListagemActivityEvent -= Hdc_atualizaValoresListagemActivityEvent;
			base.OnDestroy();
		}

		/// <summary>
		/// The cart screen's load event enables the view-cart item again.
		/// </summary>
		void HdcCarregouMultiSelecaoCarrinhoActivityEvent(object e, bool a)
		{
			menu.FindItem(Resource.Id.orNavegaItensMultiSelecaoVisualizar).SetEnabled(true);
		}

		/// <summary>
		/// The generate screen's load event enables the generate-order item again.
		/// </summary>
		void HdcCarregouMultiSelecaoGerarPedidoActivityEvent(object e, bool a)
		{
			menu.FindItem(Resource.Id.orNavegaItensMultiSelecaoGerarPedido).SetEnabled(true);
		}

		/// <summary>
		/// The detail screen's values drive an update reload, which runs only if the detail screen
		/// flagged changes, followed by a totals refresh.
		/// </summary>
		async void Hdc_atualizaValoresListagemActivityEvent(object e, ValoresLista a)
		{
			await PreencheProdutos(true, -1, a);
			AtualizaTotalizadores();
		}
	}
}
