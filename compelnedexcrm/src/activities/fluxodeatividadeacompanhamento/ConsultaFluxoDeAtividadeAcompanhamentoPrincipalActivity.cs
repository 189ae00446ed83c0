/*
 * Shows an activity flow's follow-up records in a ViewPager, either as a plain list or as tabbed
 * pages. On creation it reads the last flow ID saved for the user in the configuration store. If
 * none is saved, it opens the filter dialog instead. The dialog fills a
 * FluxoDeAtividadeAcompanhamentoFiltrosTela through picker popups, saves the chosen flow ID on OK,
 * and returns the filters through a TaskCompletionSource. PreencheTela then queries records from
 * those filters, and PreencheAdapter rebuilds the pager. The fields
 * fluxoDeAtividadeAcompanhamentoFiltros, list and ModoLista carry state between these steps, and
 * the options menu flips ModoLista and redraws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using CRM;
using CRM.DAO;
using CRM.DAO.utils;
using CRM.Entidades;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using EnumDescription = CRM.Entidades.EnumDescription;
using CRM.Regras.regras;
using com.pelnedex.crm;
using com.pelnedex.crm.adapters.fluxodeatividadeacompanhamento;
using com.pelnedex.crm.arquitetura.cm.geral;
using DCUtils = global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using Xamarin.Essentials;
using SystemColor = System.Drawing.Color;
using DCConfiguracao = com.pelnedex.crm.arquitetura.cm.geral.DCConfiguracao;

namespace com.pelnedex.crm.activities.fluxodeatividadeacompanhamento
{
	// Inside the namespace, so it is not hidden by com.pelnedex.crm.ConfiguracaoApp.
	using ConfiguracaoApp = global::com.pelnedex.crm.domain.configuracao.Configuracao;
	/// <summary>
	/// The listed ConfigChanges make Android deliver rotation and screen-size changes to the
	/// running activity instead of recreating it, so OnCreate's load and any open filter dialog are
	/// not rerun on rotation.
	/// </summary>
	[Activity(Label = "ConsultaFluxoDeAtividadeAcompanhamentoPrincipalActivity", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.ScreenLayout)]
	public class ConsultaFluxoDeAtividadeAcompanhamentoPrincipalActivity : CRMActivity {

		/// <summary>
		/// A getter, not a cached field: each read performs a fresh FindViewById on the current
		/// content view.
		/// </summary>
		private PagerTabStrip Tabs => FindViewById<PagerTabStrip>(Resource.Id.pager_title_strip);

		object[] parametros;
		List<ContainerBuscaFluxoDeAtividadeAcompanhamento> campos;
		/// <summary>
		/// Shared between the filter dialog and SelecionaRegistrosAsync; it stays null until the
		/// first-run branch of PreencheTela or the filter dialog creates it.
		/// </summary>
		internal FluxoDeAtividadeAcompanhamentoFiltrosTela fluxoDeAtividadeAcompanhamentoFiltros;
		ViewPager viewPager;
		/// <summary>
		/// Result of the last query; PreencheAdapter and the map action read it, and it is null
		/// until the first query completes.
		/// </summary>
		List<ContainerBuscaFluxoDeAtividadeAcompanhamento> list;
		/// <summary>
		/// Empty-state panel; PreencheAdapter only toggles it when this reference is non-null.
		/// </summary>
		LinearLayout ovLL_empty = null;
		public SearchView searchView;
		/// <summary>
		/// Kept from OnCreateOptionsMenu so the menu handlers and the filter-icon tint can find
		/// items later.
		/// </summary>
		public IMenu iMenu;

		/// <summary>
		/// True shows the records as a list with the tab strip hidden; false shows the tabbed
		/// pages. It is passed to every new adapter.
		/// </summary>
		private bool ModoLista = true;

		public ConsultaFluxoDeAtividadeAcompanhamentoPrincipalActivity() : base("Fluxo de Atividades") { }

		/// <summary>
		/// The layout must be set before the ViewPager lookup. The initial load is awaited before
		/// the tab strip is hidden and coloured, and AjustaOrdemAtividadesDosFluxos runs only after
		/// that.
		/// </summary>
		protected override async void OnCreate(Bundle savedInstanceState) {
			base.OnCreate(savedInstanceState);

			ovLL_empty = FindViewById<LinearLayout>(Resource.Id.ovLL_empty);

			SetContentView(Resource.Layout.consulta_fluxodeatividadeacompanhamento_principal);

			this.viewPager = FindViewById<ViewPager>(Resource.Id.viewpager);

			// Passing true makes PreencheTela read the saved flow ID instead of relying on filters
			// already in memory.
			await PreencheTela(true);

			Tabs.Visibility = ViewStates.Gone;
			SetCorAbas();

			new FluxoDeAtividadeBO().AjustaOrdemAtividadesDosFluxos();
		}

		/// <summary>
		/// Preenche a partir de uma seleção prévia de configuração de fluxo de atividade para popular o adapter
		/// </summary>
		private async Task PreencheTela(bool PrimeiraExec = false) {
			// Stays null on non-first calls, so SelecionaRegistrosAsync then uses the flow already
			// held in the filters.
			long? IDFluxoSalvo = null;

			ConfiguracaoApp cfgApp = new ConfiguracaoApp();

			// The finally block dismisses this overlay on every exit, including the early return
			// when no configuration exists and any exception.
			TransparentProgressDialog tpd = new TransparentProgressDialog(this, Resource.Drawable.load16);
			tpd.Show();

			try {
				if (PrimeiraExec) {
					// The key is per user: the value is the flow ID stored by the filter dialog's
					// OK button.
					cfgApp = await ConfiguracaoRepository.Instance.GetConfiguracaoAsync(DCConfiguracao.ID_ULTIMO_IDFLUXOATIVIDADEACOMPANHAMENTO, Contexto.Instance.IDUsuario);

					// Nothing saved yet: the filter dialog runs on its own through the async void
					// overload and reloads the screen when confirmed, so this call ends without
					// loading data.
					if (cfgApp == null) {
						AbrirFiltros();
						return;
					}

					// Convert.ToInt64 throws on a non-numeric stored value; the catch below shows
					// that message to the user.
					IDFluxoSalvo = Convert.ToInt64(cfgApp.valor);

					if (fluxoDeAtividadeAcompanhamentoFiltros == null) {
						fluxoDeAtividadeAcompanhamentoFiltros = new FluxoDeAtividadeAcompanhamentoFiltrosTela();
					}

					// SelecionaRegistrosAsync, given the same ID, fetches the flow again with
					// GetAsync's default arguments and overwrites this value.
					fluxoDeAtividadeAcompanhamentoFiltros.FluxoDeAtividade = await new FluxoDeAtividadeBO().GetAsync((long)IDFluxoSalvo, false, false, true);

					await SelecionaRegistrosAsync(IDFluxoSalvo);
				} else {
					// IDFluxoSalvo is null here, so the query runs with whatever filters the
					// dialog last produced.
					await SelecionaRegistrosAsync(IDFluxoSalvo);
				}
			} catch (Exception e) {
				// Any failure in loading is only shown as a message; the pager keeps its previous
				// adapter.
				DCUtils.MostraMensagem(e.Message);
			} finally {
				tpd.Dismiss();
			}
		}

		/// <summary>
		/// Every returning activity triggers a reload, whatever the request or result code,
		/// including the new-item screen started with request code 0. The reload is not awaited.
		/// </summary>
		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data) {
			PreencheTela();

			base.OnActivityResult(requestCode, resultCode, data);
		}

		/// <summary>
		/// Seleciona os registros para populá-lo na lista de acompanhamento
		/// </summary>
		async Task SelecionaRegistrosAsync(long? IDFluxoSalvo = null) {
			// Only the first-run path passes an ID; it replaces the flow in the filters, which
			// must already exist at this point.
			if (IDFluxoSalvo.HasValue) {
				fluxoDeAtividadeAcompanhamentoFiltros.FluxoDeAtividade = await new FluxoDeAtividadeBO().GetAsync((long)IDFluxoSalvo);
			}

			// Without a chosen flow no query runs, and the pager and empty panel stay as they
			// were.
			if (fluxoDeAtividadeAcompanhamentoFiltros.FluxoDeAtividade == null) {
				return;
			}

			// Each filter is optional: an unset object yields a null ID. For example, choosing
			// only flow 12 with status Todas sends IDFluxoDeAtividade 12, the other IDs null and
			// Situacao Todas.
			ContainerBuscaFluxoDeAtividadeAcompanhamentoParam parametrosBusca = new ContainerBuscaFluxoDeAtividadeAcompanhamentoParam();

			parametrosBusca.IDFluxoDeAtividade = fluxoDeAtividadeAcompanhamentoFiltros?.FluxoDeAtividade?.IDFluxoDeAtividade;
			parametrosBusca.IDParceiro = fluxoDeAtividadeAcompanhamentoFiltros?.Parceiro?.IDParceiro;
			parametrosBusca.IDPlanoSafra = fluxoDeAtividadeAcompanhamentoFiltros?.PlanoSafra?.IDPlanoSafra;
			parametrosBusca.IDPropriedade = fluxoDeAtividadeAcompanhamentoFiltros?.Propriedade?.IDPropriedade;
			parametrosBusca.IDSafra = fluxoDeAtividadeAcompanhamentoFiltros?.Safra?.IDSafra;
			parametrosBusca.Situacao = fluxoDeAtividadeAcompanhamentoFiltros?.Situacao;
			// Replaces the shared list that PreencheAdapter and the map action read.
			list = await new ContainerBuscaFluxoDeAtividadeAcompanhamentoBO().GetListAsync(parametrosBusca);

			PreencheAdapter();
		}

		/// <summary>
		/// A new adapter is built on every call, so reloading or switching ModoLista always redraws
		/// all pages from the current list.
		/// </summary>
		void PreencheAdapter() {
			viewPager.Adapter = new FluxoDeAtividadeAcompanhamentoPrincipalAdapter(this, list, ModoLista);

			// The empty panel shows when the list is null or has zero records and hides otherwise.
			if (ovLL_empty != null) {
				if (list != null && list.Count > 0) {
					ovLL_empty.Visibility = ViewStates.Gone;
				} else {
					ovLL_empty.Visibility = ViewStates.Visible;
				}
			}
		}

		public override bool OnCreateOptionsMenu(IMenu menu) {
			// Returning false while the activity is closing means no menu is shown.
			if (FechandoActivity()) return false;

			iMenu = menu;

			MenuInflater.Inflate(Resource.Menu.menu_lista_fluxodeatividadeacompanhamento, menu);

			// Filter is always an action button; map and new item are turned visible here, and
			// action_list is shown only by the map action below.
			menu.FindItem(Resource.Id.action_filter).SetVisible(true).SetShowAsAction(ShowAsAction.Always);
			menu.FindItem(Resource.Id.action_map).SetVisible(true);
			menu.FindItem(Resource.Id.action_new_item).SetVisible(true);

			return base.OnCreateOptionsMenu(menu);
		}

		/// <summary>
		/// The Width check skips the first event raised when search opens. Clearing the text to
		/// blanks reloads with the current filters; non-blank text triggers nothing here.
		/// </summary>
		public bool OnQueryTextChange(string newText) {
			if (searchView.Width > 0) { //não pega a informação no primeiro time que clica em pesquisar
				if (newText != null) {
					if (newText.Trim()?.Length == 0) {
						PreencheTela();
					}
				}
			}

			return false; //falso pq envia outro evento se true
		}

		public override bool OnOptionsItemSelected(IMenuItem item) {
			switch (item.ItemId) {
				case Resource.Id.action_filter:
					AbrirFiltros();
					break;
				case Resource.Id.action_new_item:
					// Opens the editor with request code 0; on return, OnActivityResult reloads
					// this screen.
					Intent editItemTela = new Intent(this, typeof(FluxoDeAtividadeAcompanhamentoActivity));
					StartActivityForResult(editItemTela, 0);
					break;
				case Resource.Id.action_map:
					// Map mode is entered only when there are records. It swaps the menu icons,
					// reveals the tab strip and rebuilds the pager with ModoLista false.
					if (list != null && list.Count > 0) {
						// item is reassigned here, so the base call below receives the last item
						// looked up rather than the tapped one.
						item = iMenu.FindItem(Resource.Id.action_list).SetVisible(true);
						item = iMenu.FindItem(Resource.Id.action_map).SetVisible(false);

						ModoLista = false;
						Tabs.Visibility = ViewStates.Visible;

						PreencheAdapter();
					}
					break;
				// List mode is restored unconditionally, even with an empty list, hiding the tabs
				// and rebuilding the pager.
				case Resource.Id.action_list:
					item = iMenu.FindItem(Resource.Id.action_map).SetVisible(true);
					item = iMenu.FindItem(Resource.Id.action_list).SetVisible(false); //Setando invisivel o botão atual

					Tabs.Visibility = ViewStates.Gone;

					ModoLista = true;

					PreencheAdapter();
					break;
			}

			return base.OnOptionsItemSelected(item);
		}

		/// <summary>
		/// Awaits the dialog, keeps its filters, tints the filter icon and reloads. Cancel never
		/// completes the dialog's task, so these steps follow only an OK.
		/// </summary>
		private async void AbrirFiltros() {
			this.fluxoDeAtividadeAcompanhamentoFiltros = await AbrirFiltros(fluxoDeAtividadeAcompanhamentoFiltros);

			var teste = iMenu.FindItem(Resource.Id.action_filter).Icon;
			// Mutate gives this drawable its own state, so the colour filter does not change other
			// drawables loaded from the same icon resource.
			teste.Mutate();

			// Only partner, status and season count as active filters; flow and property do not.
			// Example: status changed from Todas alone gives light sky blue, while all defaults
			// give white.
			bool preenchido = this.fluxoDeAtividadeAcompanhamentoFiltros?.Parceiro != null;

			if (!preenchido) {
				preenchido = this.fluxoDeAtividadeAcompanhamentoFiltros?.Situacao != FluxoDeAtividadeAcompanhamentoSituacao.Todas;
			}

			if (!preenchido) {
				preenchido = this.fluxoDeAtividadeAcompanhamentoFiltros?.Safra != null;
			}

			teste.SetColorFilter(preenchido ? Android.Graphics.Color.LightSkyBlue : Android.Graphics.Color.White, PorterDuff.Mode.SrcIn);

			await PreencheTela();
		}

		/// <summary>
		/// Holds the dialog's choices. Every reference starts null, and Situacao starts at Todas,
		/// which is treated as no status filter.
		/// </summary>
		public class FluxoDeAtividadeAcompanhamentoFiltrosTela {
			public Parceiro Parceiro { get; set; }
			public FluxoDeAtividade FluxoDeAtividade { get; set; }
			public Propriedade Propriedade { get; set; }
			public Safra Safra { get; set; }
			public PlanoSafra PlanoSafra { get; set; }
			public FluxoDeAtividadeAcompanhamentoSituacao Situacao { get; set; } = FluxoDeAtividadeAcompanhamentoSituacao.Todas;

			public FluxoDeAtividadeAcompanhamentoFiltrosTela() { }
		}

		#region Modal Filtros

		/// <summary>
		/// The parameter is replaced by a new object when null, and every picker lambda captures
		/// this local. The object returned through tcs is therefore the one the pickers filled. Any
		/// exception while building the dialog returns null instead of a task.
		/// </summary>
		private Task<FluxoDeAtividadeAcompanhamentoFiltrosTela> AbrirFiltros(FluxoDeAtividadeAcompanhamentoFiltrosTela fluxoDeAtividadeAcompanhamentoFiltros) {
			fluxoDeAtividadeAcompanhamentoFiltros = fluxoDeAtividadeAcompanhamentoFiltros ?? new FluxoDeAtividadeAcompanhamentoFiltrosTela();

			var tcs = new TaskCompletionSource<FluxoDeAtividadeAcompanhamentoFiltrosTela>();

			try {
				using (LayoutInflater inflater = LayoutInflater) {
					using (View v = inflater.Inflate(Resource.Layout.modal_filtro_fluxodeatividadeacompanhamento, null)) {
						TableLayout ln_00 = v.FindViewById<TableLayout>(Resource.Id.ln_00);
						TextView ovTXT_Parceiro = v.FindViewById<TextView>(Resource.Id.ovTXT_Parceiro);
						CustomFormEditText ovTXT_Parceiro2 = v.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Parceiro2);
						CustomFormEditText ovTXT_Situacao = v.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Situacao);
						CustomFormEditText ovTXT_Fluxo = v.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Fluxo);
						CustomFormEditText ovTXT_Propriedade = v.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Propriedade);
						CustomFormEditText ovTXT_Safra = v.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Safra);

						v.FindViewById<TextView>(Resource.Id.txtEstCultOpFiltro).Text += " *";

						ovTXT_Parceiro.Text = Drarator.Commom.TZ.TXT_PARCEIRO().Traduz();

						FormElements = el.ItensMenu(ln_00, incluirEditText: false, incluirCheckBox: false, incluirRadioButton: false);
						fv.PrepareValidation(FormElements, false);

						// The partner picker first loads up to 100 partners asynchronously for the
						// current branch, user and business group. Its search callback re-queries
						// synchronously by name, and its clear callback also resets the property.
						ovTXT_Parceiro2.Click += async (sender, e) => {
							ContainerBuscaParceiro parametrosBusca = new ContainerBuscaParceiro() {
								IDFilial = Contexto.Instance.IDFilial,
								IDUsuario = Contexto.Instance.IDUsuario,
								IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial,
								Limit = 100
							};

							List<Parceiro> parceiros = await DroidUtils.EditText<List<Parceiro>>(async () => {
								return (await new BuscaParceiroBO().BuscaParceiroFluxoAsync(parametrosBusca)).ReturnListParceiro;
							}, sender, true);

							abreSeletorPopupLimitado(MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.parceiro_txt)), parceiros, (View)sender, (s1, e1) => {
								fluxoDeAtividadeAcompanhamentoFiltros.Parceiro = ObjectTypeHelper.Cast<Parceiro>(e1.Parent.GetItemAtPosition(e1.Position));
								((EditText)sender).Text = fluxoDeAtividadeAcompanhamentoFiltros.Parceiro.nome;
							}, descricao => {
								// Each search builds fresh parameters with the typed text as
								// IlikeNomeParceiro, keeping the 100-record limit.
								parametrosBusca = new ContainerBuscaParceiro() {
									IDFilial = Contexto.Instance.IDFilial,
									IDUsuario = Contexto.Instance.IDUsuario,
									IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial,
									IlikeNomeParceiro = descricao,
									Limit = 100
								};

								return new BuscaParceiroBO().BuscaParceiro(parametrosBusca, null).ReturnListParceiro;
							}, null, (ev, ar) => {
								// Property lists are filtered by partner, so clearing the partner
								// also clears the property choice and its field text.
								fluxoDeAtividadeAcompanhamentoFiltros.Parceiro = null;
								ovTXT_Propriedade.Text = "";
								fluxoDeAtividadeAcompanhamentoFiltros.Propriedade = null;
							}, null, true, null);
						};

						// Prefills each field from the current filters so a reopened dialog shows
						// the earlier choices.
						ovTXT_Parceiro2.Text = fluxoDeAtividadeAcompanhamentoFiltros.Parceiro?.nome;

						// Initial flow list uses an empty description, true and the current
						// branch; searches pass the typed text, false and no branch. Selecting
						// stores the flow, and clearing nulls it and empties the field.
						ovTXT_Fluxo.Click += async (sender, e) => {
							List<FluxoDeAtividade> fluxos = await DroidUtils.EditText<List<FluxoDeAtividade>>(async () => {
								return await new FluxoDeAtividadeBO().GetListaFluxoDeAtividadeAsync("", true, Contexto.Instance.IDFilial);
							}, sender, true);

							await abreSeletorPopupLimitadoAsync(GetString(Resource.String.fluxo_atividade_txt), fluxos, (View)sender, (s1, e1) => {
								fluxoDeAtividadeAcompanhamentoFiltros.FluxoDeAtividade = ObjectTypeHelper.Cast<FluxoDeAtividade>(e1.Parent.GetItemAtPosition(e1.Position));
								((EditText)sender).Text = fluxoDeAtividadeAcompanhamentoFiltros.FluxoDeAtividade.Descricao;
							}, async descricao => {
								return await new FluxoDeAtividadeBO().GetListaFluxoDeAtividadeAsync(descricao, false, null);
							}, null, (ev, ar) => {
								fluxoDeAtividadeAcompanhamentoFiltros.FluxoDeAtividade = null;
								ovTXT_Fluxo.Text = "";
							}, null, true, null);
						};
						ovTXT_Fluxo.Text = fluxoDeAtividadeAcompanhamentoFiltros.FluxoDeAtividade?.Descricao;

						// Initial seasons come from GetListPorFluxoDeAtividadeAsync, and searches
						// come from GetListPorGrupoEmpresarial with the typed text. Clearing nulls
						// the season and its field.
						ovTXT_Safra.Click += async (sender, e) => {
							List<Safra> safras = await DroidUtils.EditText<List<Safra>>(async () => {
								return await new SafraBO().GetListPorFluxoDeAtividadeAsync();
							}, sender, true);

							abreSeletorPopupLimitado(GetString(Resource.String.safra_txt), safras, (View)sender, (s1, e1) => {
								fluxoDeAtividadeAcompanhamentoFiltros.Safra = ObjectTypeHelper.Cast<Safra>(e1.Parent.GetItemAtPosition(e1.Position));
								((EditText)sender).Text = fluxoDeAtividadeAcompanhamentoFiltros.Safra.Descricao;
							}, descricao => {
								return new SafraBO().GetListPorGrupoEmpresarial(descricao);
							}, null, (ev, ar) => {
								fluxoDeAtividadeAcompanhamentoFiltros.Safra = null;
								ovTXT_Safra.Text = "";
							}, null, true, null);
						};
						ovTXT_Safra.Text = fluxoDeAtividadeAcompanhamentoFiltros.Safra?.Descricao;

						ovTXT_Propriedade.Click += async (sender, e) => {
							List<Propriedade> propriedades = await DroidUtils.EditText<List<Propriedade>>(async () => {
								// With no partner chosen, -1 is passed as the partner ID.
								return await new PropriedadeBO().GetListPorParceiroAsync(fluxoDeAtividadeAcompanhamentoFiltros.Parceiro?.IDParceiro ?? -1, null, true, true, false, true, -1, true);
							}, sender, true);

							abreSeletorPopupLimitado(GetString(Resource.String.propriedade_txt), propriedades, (View)sender, async (s1, e1) => {
								fluxoDeAtividadeAcompanhamentoFiltros.Propriedade = ObjectTypeHelper.Cast<Propriedade>(e1.Parent.GetItemAtPosition(e1.Position));
								((EditText)sender).Text = fluxoDeAtividadeAcompanhamentoFiltros.Propriedade.descricao;
								// After the field shows the picked description, the property is
								// fetched again by its own ID with the full flag set, and the
								// first match replaces it; an empty result leaves null.
								fluxoDeAtividadeAcompanhamentoFiltros.Propriedade = (await new PropriedadeBO().GetListPorParceiroAsync(fluxoDeAtividadeAcompanhamentoFiltros.Parceiro?.IDParceiro ?? -1, fluxoDeAtividadeAcompanhamentoFiltros.Propriedade.IDPropriedade, true, true, false, true, -1, true)).FirstOrDefault();
							}, descricao => {
								// Search filters locally with a case-insensitive contains on
								// DescricaoLocal; for example "faz" matches "Fazenda Sul".
								return new PropriedadeBO().GetListPorParceiro(fluxoDeAtividadeAcompanhamentoFiltros.Parceiro?.IDParceiro ?? -1, null, true, true, false, true, false)
									.Where(p => p.DescricaoLocal.ToUpper().Contains(descricao.ToUpper()))
									.ToList();
							}, null, (ev, ar) => {
								fluxoDeAtividadeAcompanhamentoFiltros.Propriedade = null;
							}, null, true, null);
						};
						ovTXT_Propriedade.Text = fluxoDeAtividadeAcompanhamentoFiltros.Propriedade?.descricao;

						ovTXT_Situacao.Click += async (sender, e) => {
							// The status choices are the enum's values listed with their
							// descriptions.
							List<EnumDescription.EnumValues> situacoes = await DroidUtils.EditText<EnumDescription.EnumValues>(() => {
								return ObjectExtensions.ToList<FluxoDeAtividadeAcompanhamentoSituacao>(typeof(FluxoDeAtividadeAcompanhamentoSituacao));
							}, sender, true);

							abreSeletorPopup<DBNull>(GetString(Resource.String.situacao_txt), situacoes, (View)sender, (s1, e1) => {
								// The picked entry's ID is cast back to the enum, and the field
								// shows that value's description; clearing resets the status to
								// Todas.
								fluxoDeAtividadeAcompanhamentoFiltros.Situacao = (FluxoDeAtividadeAcompanhamentoSituacao)ObjectTypeHelper.Cast<EnumDescription.EnumValues>(e1.Parent.GetItemAtPosition(e1.Position)).ID;
								((EditText)sender).Text = ObjectExtensions.GetEnumDescription(fluxoDeAtividadeAcompanhamentoFiltros.Situacao);
							}, () => DBNull.Value, null, (ev, ar) => {
								fluxoDeAtividadeAcompanhamentoFiltros.Situacao = FluxoDeAtividadeAcompanhamentoSituacao.Todas;
							}, null, true, false);
						};
						ovTXT_Situacao.Text = ObjectExtensions.GetEnumDescription(fluxoDeAtividadeAcompanhamentoFiltros.Situacao);

						ovTXT_Propriedade.Text = fluxoDeAtividadeAcompanhamentoFiltros.Propriedade?.descricao;

						// Non-cancelable, so the dialog closes only through OK or Cancel.
						AlertDialog.Builder builder = new AlertDialog.Builder(this);
						builder.SetView(v);
						builder.SetTitle(Resource.String.filter_txt);
						builder.SetCancelable(false);

						AlertDialog dialog = builder.Create();
						// On OK with a flow chosen, the per-user configuration is updated or
						// created with the flow ID, so the next OnCreate reopens that flow.
						dialog.SetButton(GetString(Resource.String.ok_txt), async delegate {
							if (fluxoDeAtividadeAcompanhamentoFiltros.FluxoDeAtividade != null) {
								var configuracoesBO = new ConfiguracoesBO();

								Configuracao configuracao = await configuracoesBO.GetConfiguracaoAsync(DCConfiguracao.ID_ULTIMO_IDFLUXOATIVIDADEACOMPANHAMENTO, Contexto.Instance.IDUsuario);

								if (configuracao != null) {
									configuracao.Valor = fluxoDeAtividadeAcompanhamentoFiltros.FluxoDeAtividade.IDFluxoDeAtividade.ToString();
								} else {
									// IDConfiguracao -1 marks a record not yet stored, for
									// SalvarAsync to insert.
									configuracao = new Configuracao() {
										IDConfiguracao = -1,
										IDUsuario = Contexto.Instance.IDUsuario,
										Chave = DCConfiguracao.ID_ULTIMO_IDFLUXOATIVIDADEACOMPANHAMENTO,
										Valor = fluxoDeAtividadeAcompanhamentoFiltros.FluxoDeAtividade.IDFluxoDeAtividade.ToString()
									};
								}

								await configuracoesBO.SalvarAsync(configuracao);

								configuracoesBO = null;
							}

							// Completing the task resumes the caller, which tints the icon and
							// reloads; this happens even when no flow was chosen.
							tcs.SetResult(fluxoDeAtividadeAcompanhamentoFiltros);

							dialog.Dismiss();

							// Without a flow the user is warned and a fresh dialog opens,
							// repeating until a flow is picked or Cancel is used.
							if (fluxoDeAtividadeAcompanhamentoFiltros.FluxoDeAtividade == null) {
								DCUtils.MostraMensagem("Selecione um Fluxo de Atividades");

								AbrirFiltros();
							}
						});

						// Cancel closes the whole screen when no flow was ever saved, since
						// nothing could be shown; otherwise it only dismisses the dialog. In both
						// cases the filters task is left uncompleted.
						dialog.SetButton2(GetString(Resource.String.cancel_txt), async (s, ev) => {
							var configuracoesBO = new ConfiguracoesBO();

							if (await configuracoesBO.GetConfiguracaoAsync(DCConfiguracao.ID_ULTIMO_IDFLUXOATIVIDADEACOMPANHAMENTO, Contexto.Instance.IDUsuario) == null) {
								DCUtils.MostraMensagem("É necessário informar um Fluxo de Atividade para gravar nas configurações iniciais.");

								Finish();
							} else {
								((AlertDialog)s).Dismiss();
							}
						});

						dialog.Show();
					}
				}

				return tcs.Task;
			} catch {
				return null;
			}
		}

		/// <summary>
		/// Picks the tab strip's background colour by the running application's package name; most
		/// packages share one colour and a few map to their own. A package not listed leaves cor at
		/// 0.
		/// </summary>
		private void SetCorAbas() {
			int cor = 0;
			switch (Start.currentActivity.PackageName) {
				case "com.pelnedex.clovercrm":
					cor = Resource.Color.ColorPrimaryDarkClover;
					break;
				case "com.pelnedex.elreno":
					cor = Resource.Color.ColorPrimaryDarkClover;
					break;
				case "com.pelnedex.dortefen":
					cor = Resource.Color.ColorPrimaryDarkEldario;
					break;
				case "com.pelnedex.norlenixvip":
					cor = Resource.Color.ColorPrimaryDarkNorlenix;
					break;
				case "com.pelnedex.cloverafv":
					cor = Resource.Color.ColorPrimaryDarkClover;
					break;
				case "com.pelnedex.crmeldario":
					cor = Resource.Color.ColorPrimaryDarkEldario;
					break;
				case "com.pelnedex.garvotra":
					cor = Resource.Color.ColorPrimaryDarkClover;
					break;
				case "com.pelnedex.crmcamda":
					cor = Resource.Color.ColorPrimaryDarkClover;
					break;
				case "com.pelnedex.crmrenridex":
					cor = Resource.Color.ColorPrimaryDarkClover;
					break;
				case "com.pelnedex.kurosucrm":
					cor = Resource.Color.ColorPrimaryDarkClover;
					break;
				case "com.pelnedex.torrodorcrm":
					cor = Resource.Color.ColorPrimaryDarkClover;
					break;
				case "com.pelnedex.crmquarotro":
					cor = Resource.Color.ColorPrimaryDarkQuaroTro;
					break;
				case "com.pelnedex.nortania":
					cor = Resource.Color.ColorPrimaryDarkEldario;
					break;
				case "com.pelnedex.crmelbefen":
					cor = Resource.Color.ColorPrimaryDarkElbeFen;
					break;
				case "com.pelnedex.consultorprivitro":
					cor = Resource.Color.ColorPrimaryDarkConsultorPrivitro;
					break;
				case "com.pelnedex.crmcocari":
					cor = Resource.Color.ColorPrimaryDarkClover;
					break;
				case "com.pelnedex.obverio":
					cor = Resource.Color.ColorPrimaryDarkClover;
					break;
				case "com.pelnedex.somaxcrm":
					cor = Resource.Color.ColorPrimaryDarkQuaroTro;
					break;
				case "com.pelnedex.quavifencrm":
					cor = Resource.Color.ColorPrimaryDarkClover;
					break;
				case "com.pelnedex.garrero":
					cor = Resource.Color.ColorPrimaryDarkClover;
					break;
				case "com.pelnedex.crmac":
					cor = Resource.Color.ColorPrimaryDarkClover;
					break;
				case "com.pelnedex.crmcotram":
					cor = Resource.Color.ColorPrimaryDarkClover;
					break;
				case "com.pelnedex.crmevnonix":
					cor = Resource.Color.ColorPrimaryDarkClover;
					break;
				case "com.pelnedex.bramedex":
					cor = Resource.Color.ColorPrimaryDarkClover;
					break;
				case "com.pelnedex.sellenixcrm":
					cor = Resource.Color.ColorPrimaryDarkClover;
					break;
				case "com.pelnedex.loydercrm":
					cor = Resource.Color.ColorPrimaryDarkClover;
					break;
				case "com.pelnedex.bionatcrm":
					cor = Resource.Color.ColorPrimaryDarkClover;
					break;
				case "com.pelnedex.draveniacrm":
					cor = Resource.Color.ColorPrimaryDarkClover;
					break;
				case "com.pelnedex.zalnetocrm":
					cor = Resource.Color.ColorPrimaryDarkClover;
					break;
				case "com.pelnedex.talnorocrm":
					cor = Resource.Color.ColorPrimaryDarkClover;
					break;
				case "com.pelnedex.zaldetraagrocrm":
					cor = Resource.Color.ColorPrimaryDarkClover;
					break;
				case "com.pelnedex.wellenex":
					cor = Resource.Color.ColorPrimaryDarkClover;
					break;
				case "com.pelnedex.iriedicrm":
					cor = Resource.Color.ColorPrimaryDarkClover;
					break;
				case "com.pelnedex.velberia":
					cor = Resource.Color.ColorPrimaryDarkClover;
					break;
				case "com.pelnedex.grupovittiacrm":
					cor = Resource.Color.ColorPrimaryDarkClover;
					break;
				case "com.pelnedex.crmmellano":
					cor = Resource.Color.ColorPrimaryDarkClover;
					break;
				case "com.pelnedex.clovercrmessencial":
					cor = Resource.Color.ColorPrimaryDarkClover;
					break;
				case "com.pelnedex.crmgalvalor":
					cor = Resource.Color.ColorPrimaryDarkClover;
					break;
				case "com.pelnedex.zecaocrm":
					cor = Resource.Color.ColorPrimaryDarkClover;
					break;
				case "com.pelnedex.galrinix":
					cor = Resource.Color.ColorPrimaryDarkGalrinix;
					break;
				case "com.pelnedex.crmevretro":
					cor = Resource.Color.ColorPrimaryDarkClover;
					break;
				case "com.pelnedex.pelnolor":
					cor = Resource.Color.ColorPrimaryDarkPelnolor;
					break;
				case "com.pelnedex.somaxbrasil":
					cor = Resource.Color.ColorPrimaryDarkClover;
					break;
				case "com.pelnedex.calvonixcrm":
					cor = Resource.Color.ColorPrimaryDarkClover;
					break;
				case "com.pelnedex.norratracrm":
					cor = Resource.Color.ColorPrimaryDarkClover;
					break;
				case "com.pelnedex.dallatocrm":
					cor = Resource.Color.ColorPrimaryDarkClover;
					break;
				case "com.pelnedex.crmvelvetec":
					cor = Resource.Color.ColorPrimaryDarkClover;
					break;
				case "com.pelnedex.crmobmera":
					cor = Resource.Color.ColorPrimaryDarkClover;
					break;
				case "com.pelnedex.crmsyritix":
					cor = Resource.Color.ColorPrimaryDarkClover;
					break;
				case "com.pelnedex.larpycrm":
					cor = Resource.Color.ColorPrimaryDarkClover;
					break;
			}

			// cor is a colour resource ID, resolved to an actual colour value through
			// Resources.GetColor.
			Tabs.SetBackgroundColor(Resources.GetColor(cor));
		}
		#endregion
	}
}
