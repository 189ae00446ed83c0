/*
 * Runs an Android screen that edits one order entry inside a loading order, sharing that entry
 * through OrdemCarregamentoPedidoController.OrdemCarregamentoPedido and the parent through
 * OrdemCarregamentoController.OrdemCarregamento. OnCreate either starts a blank entry with ID -1
 * or loads the stored one, then fills the fields and decides whether the partner row is shown. The
 * user picks a product, a partner and an order; the order picker offers only orders not already in
 * this loading order that still have balance, and choosing one loads its items into the list.
 * Tapping an item opens the item screen, and OnActivityResult reloads everything afterwards.
 * Salvar validates, copies field values into the entry and saves parent and entry in one database
 * transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CRM.DAO;
using CRM.Entidades;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using com.pelnedex.crm.arquitetura.cm.geral;
using DCUtils = global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;

namespace com.pelnedex.crm.activities.ordemcarregamento
{
    [Activity(Label = "OrdemCarregamentoPedidoActivity", ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.KeyboardHidden | global::Android.Content.PM.ConfigChanges.ScreenSize)]
	public partial class OrdemCarregamentoPedidoActivity : CRMActivity
    {
        private Thread ThreadRelatorio = null;
        /// <summary>
        /// Each of these properties calls FindViewById on every read, so they return views only
        /// after SetContentView has run in OnCreate.
        /// </summary>
        private TableLayout ovTL_Parent => FindViewById<TableLayout>(Resource.Id.ovTL_Parent);
        private TableRow ovTR_Produto => FindViewById<TableRow>(Resource.Id.ovTR_Produto);
        private CustomFormEditText ovTXT_Produto => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Produto);
        private CustomFormEditText ovTXT_Pedido => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Pedido);
        private CustomFormEditText ovTXT_FreteTipo => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_FreteTipo);
        private CustomFormEditText ovTXT_SaldoPedido => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_SaldoPedido);
        private CustomFormEditText ovTXT_SaldoACarregar => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_SaldoACarregar);
        private ListView ovLV_Listagem => FindViewById<ListView>(Resource.Id.ovLV_Listagem);
        private CustomFormEditText ovTXT_Parceiro => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Parceiro);
        private TableRow ovTR_Parceiro => FindViewById<TableRow>(Resource.Id.ovTR_Parceiro);
        private TextView ovLBL_Parceiro => FindViewById<TextView>(Resource.Id.ovLBL_Parceiro);

        /// <summary>
        /// Picker selections: PedidoSelecionado must be set before Salvar will proceed,
        /// ProdutoSelecionado narrows the order picker, and ParceiroSelecionado is the fallback
        /// partner for the order search and is copied into the entry.
        /// </summary>
        private Produto ProdutoSelecionado = null;
        private PVPedido2 PedidoSelecionado = null;
        private Parceiro ParceiroSelecionado = null;

		/// <summary>
		/// Read once in the constructor; only ConcatenarVencimentoENumeroPedido and
		/// PermitirMultiplosParceirosNaOrdemDeCarregamento are read by this screen.
		/// </summary>
		private CRM.Entidades.entidades.ConfOrdemCarregamento ConfOrdemCarregamento { get; set; }
		private CRM.Regras.regras.OrdemCarregamentoBO OrdemCarregamentoBO { get; set; }
		private CRM.Regras.regras.OrdemCarregamentoPedidoBO OrdemCarregamentoPedidoBO { get; set; }
		private CRM.Regras.regras.PVPedidoBO PVPedidoBO { get; set; }
		private CRM.Regras.regras.PVPedidoItemBO PVPedidoItemBO { get; set; }
		private CRM.Regras.regras.ProdutoBO ProdutoBO { get; set; }
		private CRM.Regras.regras.BuscaParceiroBO BuscaParceiroBO { get; set; }

		/// <summary>
		/// -1 marks a new, unsaved entry; the value comes from the intent extra and is refreshed
		/// from the controller in OnActivityResult.
		/// </summary>
		private long IDOrdemCarregamentoPedido = -1;
        /// <summary>
        /// Caps the product and partner searches at 100 results each.
        /// </summary>
        private int LIMITE_RESULTADOS = 100;

        /// <summary>
        /// Kept so ControlesDaTela can toggle the save item; it stays null until
        /// OnCreateOptionsMenu runs, hence the null-conditional use.
        /// </summary>
        IMenu iMenu;

		private string nomenclaturaParceiro => MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.valores));

		/// <summary>
		/// These business objects carry no transaction; Salvar builds its own transactional
		/// instances for writing.
		/// </summary>
		public OrdemCarregamentoPedidoActivity() : base (2131558980)
		{
			OrdemCarregamentoBO = new CRM.Regras.regras.OrdemCarregamentoBO();
			OrdemCarregamentoPedidoBO = new CRM.Regras.regras.OrdemCarregamentoPedidoBO();
			PVPedidoBO = new CRM.Regras.regras.PVPedidoBO();
			PVPedidoItemBO = new CRM.Regras.regras.PVPedidoItemBO();
			ProdutoBO = new CRM.Regras.regras.ProdutoBO();
			BuscaParceiroBO = new CRM.Regras.regras.BuscaParceiroBO();

			ConfOrdemCarregamento = new ConfOrdemCarregamentoBO().GetFirst(true);
		}

		protected async override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// When FechandoActivity reports true, setup stops before the layout is set, so no view
			// or handler is prepared.
			if (FechandoActivity()) return;

			SetContentView(Resource.Layout.OrdemCarregamentoPedidoConteudo);

			// A missing extra yields -1, which selects the new-entry path below.
			IDOrdemCarregamentoPedido = Intent.GetLongExtra("IDOrdemCarregamentoPedido", -1);

			if (IDOrdemCarregamentoPedido == -1)
            {
				// A new entry gets an empty item list so the adapters and the item checks in
				// Salvar can run over it.
				OrdemCarregamentoPedidoController.OrdemCarregamentoPedido = new OrdemCarregamentoPedido();
				OrdemCarregamentoPedidoController.OrdemCarregamentoPedido.IDOrdemCarregamentoPedido = -1;
				OrdemCarregamentoPedidoController.OrdemCarregamentoPedido.ListaOrdemCarregamentoPedidoItem = new List<OrdemCarregamentoPedidoItem>();
			}
			else
			{
				// Awaited so the controller already holds the stored entry when PreencheTela reads
				// it.
				await CarregaOrdemAsync();
			}

			PreencheTela();
			ControlaComponentes();

			// Collects the form elements under the table layout and prepares validation over them;
			// AssociaValoresCampos later checks these through fv.Validate.
			CRMActivity.FormElements = CRMActivity.el.ItensMenu(ovTL_Parent);
			CRMActivity.fv.PrepareValidation(CRMActivity.FormElements);

			// Product picker: the first query has no search key, and the filter delegate below
			// re-queries with the typed text, both limited to LIMITE_RESULTADOS.
			ovTXT_Produto.Click += new EventHandler(async (sender, e) =>
			{
				ContainerBuscaProdutoParametro parametrosBusca = new ContainerBuscaProdutoParametro
				{
					IDFilial = Contexto.Instance.IDFilial,
					IDUsuario = Contexto.Instance.IDUsuario
				};

				List<Produto> Produtos = await DroidUtils.EditText(() =>
				{
					return new BuscaProdutoBO(null, null, LIMITE_RESULTADOS).BuscaProduto(parametrosBusca, true);
				}, sender);

				abreSeletorPopupLimitado(GetString(Resource.String.produto),
				   Produtos,
				   sender,
				   new EventHandler<Android.Widget.AdapterView.ItemClickEventArgs>((s1, e1) =>
				   {
					   // Changing the product clears the chosen order, its freight text and the
					   // item list, because the order picker's results depend on the product.
					   ProdutoSelecionado = ObjectTypeHelper.Cast<Produto>(e1.Parent.GetItemAtPosition(e1.Position));
					   (sender as EditText).Text = ProdutoSelecionado.Descricao;

					   PedidoSelecionado = null;
                       ovTXT_Pedido.Text = "";
                       ovTXT_FreteTipo.Text = "";

					   OrdemCarregamentoPedidoController.OrdemCarregamentoPedido.ListaOrdemCarregamentoPedidoItem = new List<OrdemCarregamentoPedidoItem>();
					   ovLV_Listagem.Adapter = new adapters.ordemcarregamento.OrdemCarregamentoPedidoItensAdapter(this, OrdemCarregamentoPedidoController.OrdemCarregamentoPedido.ListaOrdemCarregamentoPedidoItem.ToList());
				   }
				   ),
				  delegate (string descricao)
				  {
					  // Reassigning the captured variable also replaces the parameters held by the
					  // outer handler.
					  parametrosBusca = new ContainerBuscaProdutoParametro
					  {
						  IDFilial = Contexto.Instance.IDFilial,
						  IDUsuario = Contexto.Instance.IDUsuario,
						  ChaveBusca = descricao,
					  };

					  return new BuscaProdutoBO(null, null, LIMITE_RESULTADOS).BuscaProduto(parametrosBusca, true);
				  },
				  eventoFechar: null,
				  delegate (object ev, DialogClickEventArgs ar)
				  {
					  // A null product removes the product filter, so the order picker lists every
					  // available order again.
					  ProdutoSelecionado = null;
				  },
				   cancelable: true
				   );
			});

			ovTXT_Pedido.Click += new EventHandler(OvTXT_Pedido_Click);
            ovLV_Listagem.ItemClick += new EventHandler<Android.Widget.AdapterView.ItemClickEventArgs>(ovLV_Listagem_ItemClick);
            ovTXT_Parceiro.Click += new EventHandler(OvTXT_Parceiro_Click);
        }

		/// <summary>
		/// Builds the list of orders the user may pick for this loading order, then loads the
		/// chosen order's entry and items.
		/// </summary>
		private async void OvTXT_Pedido_Click(object sender, EventArgs e)
		{
			// The loading order's own partner wins over the picked one; for example, a loading
			// order with IDParceiro 10 searches partner 10 even if another partner was picked.
			long? IDParceiro = OrdemCarregamentoController.OrdemCarregamento.IDParceiro ?? ParceiroSelecionado?.IDParceiro;
			if (IDParceiro == null)
			{
				DroidUtils.MostraMensagem("Selecione um Parceiro!", Android.Views.GravityFlags.Center);
				return;
			}

			List<PVPedido> Pedidos = PVPedidoBO.GetPVPedidosPorParceiro((long)IDParceiro, true);
			List<PVPedido2> PedidosDisponiveis = new List<PVPedido2>();
			List<OrdemCarregamentoPedido> PedidosNaOrdemCarregamento = await OrdemCarregamentoPedidoBO.GetListPorOrdemCarregamentoAsync(OrdemCarregamentoController.OrdemCarregamento.IDOrdemCarregamento);
			foreach (PVPedido pedido in Pedidos)
			{
				if (ProdutoSelecionado != null)
				{
					// An order is skipped when this loading order already links it, unless that
					// link is flagged Excluido.
					if (!PedidosNaOrdemCarregamento.Any(x => x.IDPVPedido == pedido.IDPVPedido && !(x as EntityControle).Excluido))
					{
						// With a product chosen, only orders that have an item of that product are
						// kept; this runs one item query per order.
						if (PVPedidoItemBO.GetListByPedido(pedido.IDPVPedido).Any(i => i.IDProduto.Equals(ProdutoSelecionado.IDProduto)))
						{
							// Each PVPedido2 constructor runs its own order query, so every
							// available order costs one more lookup.
							PedidosDisponiveis.Add(new PVPedido2(pedido.IDPVPedido, this.ConfOrdemCarregamento));
						}
					}
				}
				else
				{
					if (!PedidosNaOrdemCarregamento.Any(x => x.IDPVPedido == pedido.IDPVPedido && !(x as EntityControle).Excluido))
					{
						PedidosDisponiveis.Add(new PVPedido2(pedido.IDPVPedido, this.ConfOrdemCarregamento));
					}
				}
			}

			// Keeps orders with balance: per item, quantity minus the SaldoACarregar of finalized
			// loading items for that item; an order is kept as soon as one item stays above zero,
			// and break stops the item loop there. Example: quantity 50 with finalized 30 and 20
			// gives 0, so that item does not count, but a second item at 10 keeps the order.
			List<PVPedido2> PedidosDisponiveisComSaldo = new List<PVPedido2>();
			foreach (PVPedido2 pedido in PedidosDisponiveis)
			{
				List<OrdemCarregamentoPedidoItem> ListItensFinalizados = await OrdemCarregamentoPedidoBO.GetListItensFinalizados(pedido.IDPVPedido);
				List<PVPedidoItem> ItensPedido = await PVPedidoItemBO.GetListByPedidoAsync(pedido.IDPVPedido);

				foreach (PVPedidoItem itemPedido in ItensPedido)
				{
					decimal saldoPedido = itemPedido.Quantidade;

					foreach (OrdemCarregamentoPedidoItem ordemCarregamento in ListItensFinalizados)
					{
						if (itemPedido.IDPVPedidoItem == ordemCarregamento.IDPVPedidoItem)
							saldoPedido -= ordemCarregamento.SaldoACarregar;
					}

					if (saldoPedido > 0)
					{
						PedidosDisponiveisComSaldo.Add(pedido);
						break;
					}
				}
			}

			abreSeletorPopupLimitado(GetString(Resource.String.pedido),
			PedidosDisponiveisComSaldo,
			(View)sender,
			new EventHandler<Android.Widget.AdapterView.ItemClickEventArgs>(async (s1, e1) =>
			 {
				 // The field shows PVPedido2.ToString, so the code may carry a date depending on
				 // configuration.
				 PedidoSelecionado = ObjectTypeHelper.Cast<PVPedido2>(e1.Parent.GetItemAtPosition(e1.Position));
				 ((EditText)sender).Text = PedidoSelecionado.ToString();
                 ovTXT_FreteTipo.Text = PedidoSelecionado.PVFreteTipoDescricao;

				 var tpd = new TransparentProgressDialog(this);
				 tpd.Show();

				 try
				 {
					 // Loads the entry for this order within the current loading order, then
					 // attaches each item's order item and product so the adapter can show them;
					 // an item with no order item found gets no product.
					 OrdemCarregamentoPedidoController.OrdemCarregamentoPedido = await OrdemCarregamentoPedidoBO.GetPorPedidoAsync(PedidoSelecionado.IDPVPedido, OrdemCarregamentoController.OrdemCarregamento.IDOrdemCarregamento);

					 foreach (OrdemCarregamentoPedidoItem item in OrdemCarregamentoPedidoController.OrdemCarregamentoPedido.ListaOrdemCarregamentoPedidoItem)
					 {
						 item.PVPedidoItemEntidade = await PVPedidoItemBO.GetAsync(item.IDPVPedidoItem);
						 if (item.PVPedidoItemEntidade != null)
						 {
							 item.PVPedidoItemEntidade.ProdutoEntidade = await ProdutoBO.GetAsync(item.PVPedidoItemEntidade.IDProduto);
						 }
					 }
				 }
				 catch
				 {
					 // On any failure the selection, texts and item list are reset so the screen
					 // shows no partly loaded order.
					 PedidoSelecionado = null;
					 ovTXT_Pedido.Text = "";
					 ovTXT_FreteTipo.Text = "";
					 OrdemCarregamentoPedidoController.OrdemCarregamentoPedido.ListaOrdemCarregamentoPedidoItem = new List<OrdemCarregamentoPedidoItem>();
				 }
				 finally
				 {
					 // Dismissed in finally so the progress dialog closes on success and on
					 // failure alike.
					 tpd.Dismiss();
				 }
				 // The adapter gets a copy of the list made by ToList.
				 ovLV_Listagem.Adapter = new adapters.ordemcarregamento.OrdemCarregamentoPedidoItensAdapter(this, OrdemCarregamentoPedidoController.OrdemCarregamentoPedido.ListaOrdemCarregamentoPedidoItem.ToList());
			 }
			),
			delegate (string descricao)
			 {
				 // Filters the already computed list by substring of the order code; typing "12"
				 // matches codes 120 and 312.
				 return PedidosDisponiveisComSaldo.Where(p => p.Codigo.ToString().Contains(descricao)).ToList();
			 },
			stub: null,
			delegate (object ev, DialogClickEventArgs ar)
			 {
				 // Clearing the picker resets the order, the freight text and the item list.
				 PedidoSelecionado = null;
				 ovTXT_Pedido.Text = "";
				 ovTXT_FreteTipo.Text = "";

				 OrdemCarregamentoPedidoController.OrdemCarregamentoPedido.ListaOrdemCarregamentoPedidoItem = new List<OrdemCarregamentoPedidoItem>();
				 ovLV_Listagem.Adapter = new adapters.ordemcarregamento.OrdemCarregamentoPedidoItensAdapter(this, OrdemCarregamentoPedidoController.OrdemCarregamentoPedido.ListaOrdemCarregamentoPedidoItem.ToList());
			 },
			 blinking: true
			 );
		}

		/// <summary>
		/// Partner picker: the initial query runs asynchronously, while the filter delegate below
		/// queries synchronously with the typed name; both are limited to LIMITE_RESULTADOS.
		/// </summary>
		private async void OvTXT_Parceiro_Click(object sender, EventArgs e)
		{
			ContainerBuscaParceiro parametrosBusca = new ContainerBuscaParceiro()
			{
				IDFilial = Contexto.Instance.IDFilial,
				IDUsuario = Contexto.Instance.IDUsuario,
				IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial,
				Limit = LIMITE_RESULTADOS
			};

			List<Parceiro> ListaParceiros = await DroidUtils.EditText(async () =>
			{
				return (await BuscaParceiroBO.BuscaParceiroAsync(parametrosBusca)).ReturnListParceiro;
			}, sender);

			abreSeletorPopupLimitado(MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.valores)),
			   ListaParceiros,
			   (View)sender,
			   new EventHandler<Android.Widget.AdapterView.ItemClickEventArgs>(async (s1, e1) =>
			   {
				   ParceiroSelecionado = ObjectTypeHelper.Cast<Parceiro>(e1.Parent.GetItemAtPosition(e1.Position));
				   (sender as EditText).Text = ParceiroSelecionado.nome;
			   }),
			   delegate (string descricao)
			   {
				   parametrosBusca = new ContainerBuscaParceiro()
				   {
					   IDFilial = Contexto.Instance.IDFilial,
					   IDUsuario = Contexto.Instance.IDUsuario,
					   IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial,
					   IlikeNomeParceiro = descricao,
					   Limit = LIMITE_RESULTADOS
				   };

				   return BuscaParceiroBO.BuscaParceiro(parametrosBusca).ReturnListParceiro;
			   },
			  eventoFechar: null,
			  delegate (object ev, DialogClickEventArgs ar)
			  {
				  // Clearing removes the partner and its text, so the order picker falls back to
				  // the loading order's own partner only.
				  ParceiroSelecionado = null;
				  ((TextView)sender).Text = "";
			  },
			   cancelable: true
			       );
		}

		/// <summary>
		/// Save is hidden for read-only loading orders; delete is hidden when read-only, when the
		/// entry is new, or when the loading order status is not ABERTA.
		/// </summary>
		public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;

            iMenu = menu;
            this.MenuInflater.Inflate(Resource.Menu.ordemcarregamentopedidomenu, menu);
			
			if (OrdemCarregamentoController.OrdemCarregamento.SomenteLeitura)
			{
				menu.FindItem(Resource.Id.acao_salvar).SetVisible(false);
			}
			if (OrdemCarregamentoController.OrdemCarregamento.SomenteLeitura || IDOrdemCarregamentoPedido == -1)
			{
				menu.FindItem(Resource.Id.acao_excluir).SetVisible(false);
			}
			if (OrdemCarregamentoController.OrdemCarregamento.Status != OrdemCarregamentoStatus.ABERTA)
			{
				menu.FindItem(Resource.Id.acao_excluir).SetVisible(false);
			}

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.acao_excluir:
                    // Only an entry that already has an ID is deleted through the business object;
                    // a new one is just dropped, and the screen closes either way.
                    this.abreConfirmacao(Resource.String.atencao, Resource.String.deseja_excluir, delegate (object s1, DialogClickEventArgs e1)
                    {
                        if (OrdemCarregamentoPedidoController.OrdemCarregamentoPedido.IDOrdemCarregamentoPedido != -1)
                        {
							OrdemCarregamentoPedidoBO.Excluir(OrdemCarregamentoPedidoController.OrdemCarregamentoPedido);
                        }
                        Finish();
                    },
                    delegate (object s1, DialogClickEventArgs e1)
                    {
                        //Final do delegate ao pressionar "Não"
                    }
                    );
                    break;
                case Resource.Id.acao_salvar:
                    // Writes to the database and closes the screen only when the callback reports
                    // success.
                    Salvar(true,false, (salvou) => { if (salvou) Finish(); });
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Loads every entry of the current loading order and keeps the one whose ID matches;
        /// FirstOrDefault yields null when none matches, which PreencheTela then reports as not
        /// found. Exceptions are swallowed, leaving the previous controller value.
        /// </summary>
        private async Task CarregaOrdemAsync()
        {
            var tpd = new TransparentProgressDialog(this);
            tpd.Show();
            try
            {
                List<OrdemCarregamentoPedido> ListaPedidosOrdem = await OrdemCarregamentoPedidoBO.GetListPorOrdemCarregamentoSmartAsync(OrdemCarregamentoController.OrdemCarregamento.IDOrdemCarregamento, true);
                OrdemCarregamentoPedidoController.OrdemCarregamentoPedido = ListaPedidosOrdem.Where(x => x.IDOrdemCarregamentoPedido == IDOrdemCarregamentoPedido).FirstOrDefault();

                // A stored entry cannot change its order or partner.
                ovTXT_Pedido.Enabled = false;
                ovTXT_Parceiro.Enabled = false;

                CRMActivity.FormElements = CRMActivity.el.ItensMenu(ovTL_Parent);
                CRMActivity.fv.PrepareValidation(CRMActivity.FormElements);
            }
            catch { }
            finally
            {
                tpd.Dismiss();
            }
        }

        /// <summary>
        /// Order of checks: an order must be chosen, then the form must validate and copy into the
        /// entity; with SalvarNoBanco false it stops there and reports success. Otherwise it writes
        /// in a transaction; on an exception the message is shown and the callback is not called.
        /// </summary>
        private async void Salvar(bool SalvarNoBanco = true, bool Finalizar = false, Action<bool> callback = null)
        {
			if (PedidoSelecionado == null)
			{
				DCUtils.MostraMensagem("Preencha o campo Número do Pedido.", DCMessagePosition.Center);
				callback?.Invoke(false);
				return;
            }

            bool AssociouValores = AssociaValoresCampos();

            if (!AssociouValores)
            {
				callback?.Invoke(false);
				return;
            }

            if (!SalvarNoBanco)
            {
				callback?.Invoke(true);
				return;
			}

			// The business objects created below share this transaction, so the parent save and
			// the entry save are committed or rolled back together.
			var TransactionDB = Contexto.Util.TransactionDBNewInstance();
            TransactionDB.BeginTransaction();
            bool InTransaction = true;

            // Disables save and shows progress while writing; the finally block re-enables them.
            ControlesDaTela(false);

            try
            {
                // Every item needs a non-zero SaldoACarregar, a delivery date, and either a
                // location ID or a location description; otherwise the thrown message is shown
                // after rollback.
                if (OrdemCarregamentoPedidoController.OrdemCarregamentoPedido.ListaOrdemCarregamentoPedidoItem.Any(pi => pi.SaldoACarregar == 0 || pi.DataEntrega == null || (pi.IDLocalEntrega == null && pi.DescricaoLocalEntrega == null)))
                {
                    throw new Exception("Preencha os campos do Pedido.");
                }

                CRM.Regras.regras.OrdemCarregamentoBO OrdemCarregamentoBO = new CRM.Regras.regras.OrdemCarregamentoBO(TransactionDB);
                CRM.Regras.regras.OrdemCarregamentoPedidoBO OrdemCarregamentoPedidoBO = new CRM.Regras.regras.OrdemCarregamentoPedidoBO(TransactionDB);

                // A new parent loading order is saved first; its IDOrdemCarregamento is then
                // copied into the new entry.
                if (OrdemCarregamentoController.OrdemCarregamento.IDOrdemCarregamento == -1)
                {
                    await OrdemCarregamentoBO.SalvarAsync(OrdemCarregamentoController.OrdemCarregamento, false);
                }

                // Only a new entry is written here; an existing entry is not saved by this method,
                // though its fields were already updated in memory.
                if (OrdemCarregamentoPedidoController.OrdemCarregamentoPedido.IDOrdemCarregamentoPedido == -1)
                {
                    OrdemCarregamentoPedidoController.OrdemCarregamentoPedido.IDOrdemCarregamento = OrdemCarregamentoController.OrdemCarregamento.IDOrdemCarregamento;
                    OrdemCarregamentoPedidoController.OrdemCarregamentoPedido.IDPVPedido = PedidoSelecionado.IDPVPedido;
                    await OrdemCarregamentoPedidoBO.SalvarAsync(OrdemCarregamentoPedidoController.OrdemCarregamentoPedido);
                }

                if (InTransaction)
                {
                    TransactionDB.Commit();
                }

                callback?.Invoke(true);
            }
            catch (Exception ex)
            {
                if (InTransaction)
                {
                    TransactionDB.Rollback();
                }
                DCUtils.MostraMensagem(ex.Message, DCMessagePosition.Center);
            }
            finally
            {
                if (InTransaction)
                {
                    TransactionDB.Dispose();
                }
                ControlesDaTela(true);
            }
        }

        /// <summary>
        /// false shows the progress indicator and disables save; true reverses both.
        /// </summary>
        private void ControlesDaTela(bool liberarControles)
        {
            this.SetProgressBarIndeterminateVisibility(!liberarControles);
            iMenu?.FindItem(Resource.Id.acao_salvar).SetEnabled(liberarControles);
        }

        /// <summary>
        /// Copies field values into the entry and returns false when validation fails or a
        /// conversion throws; exceptions are not shown to the user.
        /// </summary>
        private bool AssociaValoresCampos()
        {
            if (!CRMActivity.fv.Validate(CRMActivity.FormElements))
            {
                ControlesDaTela(true);
                return false;
            }

            try
            {
                // If PedidoSelecionado is null, this throws inside the try and the method returns
                // false; Salvar checks for null first, while OnBackPressed and the item click do
                // not.
                OrdemCarregamentoPedidoController.OrdemCarregamentoPedido.IDPVPedido = PedidoSelecionado.IDPVPedido;

				// An empty field leaves the stored SaldoPedido unchanged; Convert.ToDecimal parses
				// with the current culture.
				if (ovTXT_SaldoPedido.Text != null && ovTXT_SaldoPedido.Text != "")
				{
					OrdemCarregamentoPedidoController.OrdemCarregamentoPedido.SaldoPedido = Convert.ToDecimal(ovTXT_SaldoPedido.Text);
				}
				if (ovTXT_SaldoACarregar.Text != null && ovTXT_SaldoACarregar.Text != "")
				{
					// The field shows SaldoACarregarFixo minus SaldoACarregar, so for a stored
					// entry the stored SaldoACarregar is added back. Example: fixed 100 and loaded
					// 30 show 70; saving 70 gives 100 again.
					decimal saldoACarregarFixo = Convert.ToDecimal(ovTXT_SaldoACarregar.Text);
					if (IDOrdemCarregamentoPedido != -1)
					{
						saldoACarregarFixo += Convert.ToDecimal(OrdemCarregamentoPedidoController.OrdemCarregamentoPedido.SaldoACarregar);
					}
					OrdemCarregamentoPedidoController.OrdemCarregamentoPedido.SaldoACarregarFixo = saldoACarregarFixo;
				}

				// With no partner picked, both the ID and the entity become null.
				OrdemCarregamentoPedidoController.OrdemCarregamentoPedido.IDParceiro = ParceiroSelecionado?.IDParceiro;
				OrdemCarregamentoPedidoController.OrdemCarregamentoPedido.ParceiroEntidade = ParceiroSelecionado;

                return true;
            }
            catch (Exception ex)
            {
                string mensagem = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Fills the fields for a stored entry and then rebuilds the order selection; for a new
        /// entry only the selection is set. It is async void, so callers continue before the item
        /// lookups finish, and exceptions are swallowed.
        /// </summary>
        private async void PreencheTela()
        {
            try
            {
                // A null entry, as when the stored one was not found, shows a message and skips
                // InicializaSeletores, leaving PedidoSelecionado as it was.
                if (OrdemCarregamentoPedidoController.OrdemCarregamentoPedido == null)
                {
                    DCUtils.MostraMensagem(GetString(Resource.String.itemnaoencontrado), DCMessagePosition.Center);
                    return;
                }

                if (OrdemCarregamentoPedidoController.OrdemCarregamentoPedido.IDOrdemCarregamentoPedido != -1)
                {
					// The product row only filters the order picker, and a stored entry's order
					// cannot change.
					ovTR_Produto.Visibility = ViewStates.Gone;

                    // Same text rule as PVPedido2.ToString: code plus due date, else base date,
                    // else the code alone.
                    if (ConfOrdemCarregamento?.ConcatenarVencimentoENumeroPedido == true)
                    {
						var pedido = OrdemCarregamentoPedidoController.OrdemCarregamentoPedido.PVPedidoEntidade;
						if (pedido.DataVencimento != null || pedido.DataBaseCondicao != null)
						{
							ovTXT_Pedido.Text = pedido.Codigo + " - " + (pedido.DataVencimento != null ? pedido.DataVencimento.Value.ToShortDateString() : pedido.DataBaseCondicao.Value.ToShortDateString());
						}
						else
						{
							ovTXT_Pedido.Text = OrdemCarregamentoPedidoController.OrdemCarregamentoPedido.PVPedidoEntidade.Codigo;
						}
					}
                    else
                    {
						ovTXT_Pedido.Text = OrdemCarregamentoPedidoController.OrdemCarregamentoPedido.PVPedidoEntidade.Codigo;
                    }

                    ovTXT_Pedido.Enabled = false;
					// N4 shows four decimals with the current culture's separators.
					ovTXT_SaldoPedido.Text = OrdemCarregamentoPedidoController.OrdemCarregamentoPedido.SaldoPedido?.ToString("N4") ?? "";
					
					// Lifted subtraction: null when either value is null, which leaves the field
					// empty; 100 and 30 show 70.0000.
					decimal? _saldoNovo = OrdemCarregamentoPedidoController.OrdemCarregamentoPedido.SaldoACarregarFixo - OrdemCarregamentoPedidoController.OrdemCarregamentoPedido.SaldoACarregar;

					ovTXT_SaldoACarregar.Text = _saldoNovo?.ToString("N4") ?? "";
					ovTXT_FreteTipo.Text = OrdemCarregamentoPedidoController.OrdemCarregamentoPedido.PVPedidoEntidade.PVFreteTipoDescricao;

					foreach (OrdemCarregamentoPedidoItem item in OrdemCarregamentoPedidoController.OrdemCarregamentoPedido.ListaOrdemCarregamentoPedidoItem)
					{
						item.PVPedidoItemEntidade = await PVPedidoItemBO.GetAsync(item.IDPVPedidoItem);
						if (item.PVPedidoItemEntidade != null)
						{
							item.PVPedidoItemEntidade.ProdutoEntidade = await ProdutoBO.GetAsync(item.PVPedidoItemEntidade.IDProduto);
						}
					}

					// Restored so a later save copies the same partner back into the entry.
					ParceiroSelecionado = OrdemCarregamentoPedidoController.OrdemCarregamentoPedido.ParceiroEntidade;
					ovTXT_Parceiro.Text = ParceiroSelecionado?.nome;
					ovLV_Listagem.Adapter = new adapters.ordemcarregamento.OrdemCarregamentoPedidoItensAdapter(this, OrdemCarregamentoPedidoController.OrdemCarregamentoPedido.ListaOrdemCarregamentoPedidoItem.ToList());
                }

                InicializaSeletores(OrdemCarregamentoPedidoController.OrdemCarregamentoPedido);
            }
            catch (Exception ex)
            {
                string mensagem = ex.Message;
            }
        }

        /// <summary>
        /// The partner row is shown and required only when configuration allows multiple partners
        /// per loading order; validation is then re-prepared with the read-only flag.
        /// </summary>
        private void ControlaComponentes()
        {
			ovLBL_Parceiro.Text = nomenclaturaParceiro;

			if (ConfOrdemCarregamento.PermitirMultiplosParceirosNaOrdemDeCarregamento)
			{
				ovTXT_Parceiro.attr_isRequired = true;
				ovTR_Parceiro.Visibility = ViewStates.Visible;
			}
			else
			{
				ovTXT_Parceiro.attr_isRequired = false;
				ovTR_Parceiro.Visibility = ViewStates.Gone;
			}

			CRMActivity.FormElements = CRMActivity.el.ItensMenu(ovTL_Parent);
			CRMActivity.fv.PrepareValidation(CRMActivity.FormElements, OrdemCarregamentoController.OrdemCarregamento.SomenteLeitura);
        }

        /// <summary>
        /// Rebuilds PedidoSelecionado from the entry's IDPVPedido, which also runs an order query;
        /// -1 leaves no order selected.
        /// </summary>
        private void InicializaSeletores(OrdemCarregamentoPedido OrdemCarregamentoPedido)
        {
            if (OrdemCarregamentoPedido.IDPVPedido != -1)
            {
                PedidoSelecionado = new PVPedido2(OrdemCarregamentoPedido.IDPVPedido, this.ConfOrdemCarregamento);
            }
            else
            {
                PedidoSelecionado = null;
            }
        }

        /// <summary>
        /// Read-only screens or a missing entry leave at once. For a new entry whose fields copy
        /// cleanly, the user is asked whether to save a draft; yes saves and leaves only on
        /// success, no leaves without saving.
        /// </summary>
        public override void OnBackPressed()
        {
            if (OrdemCarregamentoPedidoController.OrdemCarregamentoPedido == null || OrdemCarregamentoController.OrdemCarregamento.SomenteLeitura)
            {
                base.OnBackPressed();
                return;
            }

            if (OrdemCarregamentoPedidoJaFoiSalvo())
            {
                ControlesDaTela(false);
                if (!ValidarOrdemCarregamento(OrdemCarregamentoPedidoController.OrdemCarregamento​Pedido))
                {
					ControlesDaTela(true);
					return;
                }
            }

            // AssociaValoresCampos runs first and writes field values into the entity even when
            // the entry is already stored, although only new entries trigger the prompt.
            if (AssociaValoresCampos() && OrdemCarregamentoPedidoController.OrdemCarregamentoPedido.IDOrdemCarregamentoPedido == -1)
			{
				this.abreConfirmacao(Resource.String.atencao, Resource.String.rascunho_salvo, (s, a) => {
					Salvar(true, false, (salvou) => { if (salvou) base.OnBackPressed(); });
				}, (s, a) => { base.OnBackPressed(); }
				);
			}
			else
            {
				base.OnBackPressed();
			}
        }

        /// <summary>
        /// Values are copied into the entry first, so the item screen sees current balances; if
        /// copying fails, nothing opens.
        /// </summary>
        private void ovLV_Listagem_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            var AssociouValores = AssociaValoresCampos();

            if (!AssociouValores)
            {
                return;
            }

            OrdemCarregamentoPedidoItem itemSelecionado = ObjectTypeHelper.Cast<OrdemCarregamentoPedidoItem>(e.Parent.GetItemAtPosition(e.Position));

            Intent intent = new Intent(this, typeof(OrdemCarregamentoPedidoItemActivity));
			intent.PutExtra("IDOrdemCarregamentoPedidoItem", itemSelecionado.IDOrdemCarregamentoPedidoItem);
            intent.PutExtra("IDPVPedidoItem", itemSelecionado.IDPVPedidoItem);

            // 2 is passed as the request code; OnActivityResult does not branch on it.
            DroidUtils.AbreActivity(intent, 2);
        }

		/// <summary>
		/// Compares the given loading order with the copy read through OrdemCarregamentoBO and
		/// returns true when the input is null, no copy is found, a read fails, or partner, status,
		/// type or carrier description differ; null and empty carrier descriptions count as equal.
		/// </summary>
		public async Task<bool> AlterouRegistro(OrdemCarregamento OrdemCarregamento)
		{
			try
			{
				if (OrdemCarregamento == null)
				{
					return true;
				}
				var local = await OrdemCarregamentoBO.GetAsync(OrdemCarregamento.IDOrdemCarregamento, true, false);
				if (local == null)
				{
					return true;
				}

				if (!local.IDParceiro.Equals(OrdemCarregamento.IDParceiro))
				{
					return true;
				}
				if (!local.Status.Equals(OrdemCarregamento.Status))
				{
					return true;
				}
				if (!local.TipoOrdemCarregamento.Equals(OrdemCarregamento.TipoOrdemCarregamento))
				{
					return true;
				}
				if (!(local.DescricaoTransportadora ?? "").Equals(OrdemCarregamento.DescricaoTransportadora ?? ""))
				{
					return true;
				}
				
				return false;
			} 
			catch (Exception ex)
			{
				string mensagem = ex.Message;
				return true;
			}
		}

		/// <summary>
		/// A stored entry is one whose ID is not -1.
		/// </summary>
		public bool OrdemCarregamentoPedidoJaFoiSalvo()
		{
			return !(OrdemCarregamentoPedidoController.OrdemCarregamentoPedido.IDOrdemCarregamentoPedido == -1);
		}

		public bool ValidarOrdemCarregamento(OrdemCarregamentoPedido ordemCarregamentoPedido)
		{
			
			return true;
		}
        /// <summary>
        /// Runs for any result code: re-reads the entry ID from the controller, reloads from
        /// storage when the entry is stored, refills the screen and recollects the form elements.
        /// </summary>
        protected async override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
			IDOrdemCarregamentoPedido = OrdemCarregamentoPedidoController.OrdemCarregamentoPedido.IDOrdemCarregamentoPedido;

			if (IDOrdemCarregamentoPedido != -1)
			{
				await CarregaOrdemAsync();
			}

            PreencheTela();

            base.OnActivityResult(requestCode, resultCode, data);

			CRMActivity.FormElements = CRMActivity.el.ItensMenu(ovTL_Parent);
		}

        /// <summary>
        /// Order wrapper used by the picker: the constructor runs a synchronous query through a new
        /// PVPedidoBO and copies the code, freight type and modality, base date and due date, and
        /// ToString gives the text shown in the popup and field.
        /// </summary>
        public class PVPedido2 : PVPedido
        {
            private CRM.Entidades.entidades.ConfOrdemCarregamento ConfOrdemCarregamento;

            public PVPedido2(long IDPVPedido, CRM.Entidades.entidades.ConfOrdemCarregamento ConfOrdemCarregamento)
			{
				this.ConfOrdemCarregamento = ConfOrdemCarregamento;

				PVPedido PVPedidoSelecionado = new CRM.Regras.regras.PVPedidoBO().GetPedidoSeletorOrdemCarregamento(IDPVPedido);
				this.IDPVPedido = IDPVPedido;
				this.Codigo = PVPedidoSelecionado.Codigo;
				this.PVFreteTipo = PVPedidoSelecionado.PVFreteTipo;
				this.PVFreteModalidade = PVPedidoSelecionado.PVFreteModalidade;
				this.DataBaseCondicao = PVPedidoSelecionado.DataBaseCondicao;
				this.DataVencimento = PVPedidoSelecionado.DataVencimento;
			}

			public override string ToString()
			{
				// With the option on, the due date is preferred over the base date; for example,
				// code 1234 with only a base date shows 1234 followed by that date in short
				// format.
				if (ConfOrdemCarregamento?.ConcatenarVencimentoENumeroPedido == true)
				{
					if (this.DataVencimento != null || this.DataBaseCondicao != null)
					{
						return this.Codigo.ToString() + " - " + (this.DataVencimento != null ? this.DataVencimento.Value.ToShortDateString() : this.DataBaseCondicao.Value.ToShortDateString());
					}
					else
					{
						return this.Codigo.ToString();
					}
				}
				else
				{
					return this.Codigo.ToString();
				}
			}
		}
    }
}
