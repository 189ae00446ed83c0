/*
 * Drives the screen that creates a billing request ("solicitação de faturamento") for the current
 * plan, or shows an existing one read-only. OnCreate picks the mode from the intent extra, builds
 * or looks up the request in the shared RegraSolicitacaoFaturamento.solicitacaoFaturamento, and
 * then calls preencheTela. preencheTela fills the summary through preencheResumo and the item list
 * through preencheLista, which in turn calls atualizaLista. Item taps, "select all" and save each
 * run associaValoresCampos first, because it needs a chosen branch and copies the form values and
 * totals onto the request. Tapping an item opens ItemSolicitacaoFaturamentoActivity, and
 * OnActivityResult redraws the whole screen when it returns.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.planoinsumos;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.planoinsumos;
using com.pelnedex.crm.arquitetura.repository.filial;
using com.pelnedex.crm.arquitetura.repository.planoinsumos;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.domain.filial;
using com.pelnedex.crm.domain.planoinsumos;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Timers;

namespace com.pelnedex.crm.activities.planoinsumos
{
    /// <summary>
    /// Rotation, keyboard and screen-size changes do not recreate the activity, so modoConsulta,
    /// the selected branch and the split item lists survive them.
    /// </summary>
    [Activity(Label = "SolicitacaoFaturamentoActivity", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class SolicitacaoFaturamentoActivity : CRMActivity, AdapterView.IOnItemClickListener
    {
        /// <summary>
        /// Each of these view properties calls FindViewById on every access; nothing is cached.
        /// </summary>
        private TableLayout ovTL_Parent => FindViewById<TableLayout>(Resource.Id.ovTL_Parent);

        private EditText ovTXT_ValorPlano => FindViewById<EditText>(Resource.Id.ovTXT_ValorPlano);

        private EditText ovTXT_QuantidadePlano => FindViewById<EditText>(Resource.Id.ovTXT_QuantidadePlano);

        private EditText ovTXT_ValorEmPedido => FindViewById<EditText>(Resource.Id.ovTXT_ValorEmPedido);

        private EditText ovTXT_QuantidadeEmPedido => FindViewById<EditText>(Resource.Id.ovTXT_QuantidadeEmPedido);

        private EditText ovTXT_ValorPendente => FindViewById<EditText>(Resource.Id.ovTXT_ValorPendente);

        private EditText ovTXT_QuantidadePendente => FindViewById<EditText>(Resource.Id.ovTXT_QuantidadePendente);

        private CustomFormEditText ovTXT_FilialSolicitacao => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_FilialSolicitacao);

        private EditText ovTXT_FiltroProduto => FindViewById<EditText>(Resource.Id.ovTXT_FiltroProduto);

        private Button ovBTN_SelecionarTodos => FindViewById<Button>(Resource.Id.ovBTN_SelecionarTodos);

        private CustomFormEditText ovTXT_ObservacaoSolicitacao => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ObservacaoSolicitacao);

        private ListView ovLV_ItemSolicitacaoFaturamento => FindViewById<ListView>(Resource.Id.ovLV_ItemSolicitacaoFaturamento);

        private LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.ovEmpty);

        /// <summary>
        /// True when the screen was opened with an existing request id. It disables the branch and
        /// note fields, hides the filter and "select all", ignores item taps and limits the list to
        /// that request's items.
        /// </summary>
        private bool modoConsulta;

        /// <summary>
        /// The trimmed currency symbol from the prefixed formatter, substituted for the
        /// SIMBOLO_MONETARIO placeholder in form labels.
        /// </summary>
        private string simboloMonetario => formatacaoPedidoComPrefixo.CurrencySymbol.Trim();

        private SolicitacaoFaturamentoRepository solicitacaoFaturamentoDAO = SolicitacaoFaturamentoRepository.Instance;

        private ItemSolicitacaoFaturamentoRepository itemSolicitacaoFaturamentoDAO = ItemSolicitacaoFaturamentoRepository.Instance;

        /// <summary>
        /// Used by preencheResumo for the three "{0:C}" values, so they carry the default
        /// currency's symbol.
        /// </summary>
        private NumberFormatInfo formatacaoPedidoComPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(), TipoMonetario.VALORPEDIDO);

        private NumberFormatInfo formatacaoPedidoSemPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(), TipoMonetario.VALORPEDIDO);

        /// <summary>
        /// Debounces the product filter: ovTXT_FiltroProduto_TextChanged starts it, and 500 ms
        /// later TimerFiltro_Elapsed stops it and runs the filter once.
        /// </summary>
        private System.Timers.Timer timerFiltro = new System.Timers.Timer();

        #region [FILIAL]
        private FilialRepository filialDAO = FilialRepository.Instance;

        /// <summary>
        /// A null value means no branch is chosen yet, and associaValoresCampos then refuses every
        /// save or selection.
        /// </summary>
        private Filial filialSolicitacaoSelecionada { get; set; }

        /// <summary>
        /// Cached by aceleraSeletorFilial and reloaded on every branch-field click.
        /// </summary>
        private List<Filial> listSeletorFiliais;

        #endregion

        /// <summary>
        /// Non-deleted items whose IDSolicitacaoFaturamento is -1, meaning they are not attached to
        /// any request yet; the edit-mode list shows these.
        /// </summary>
        private List<ItemSolicitacaoFaturamento> itensDisponiveis;

        /// <summary>
        /// Non-deleted items attached to some request; consultation mode narrows them to the
        /// current request.
        /// </summary>
        private List<ItemSolicitacaoFaturamento> itensSolicitados;

        public SolicitacaoFaturamentoActivity() : base(Resource.String.title_solicitacao_faturamento, string.Empty)
        { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Stops before the layout is set when FechandoActivity() reports that the activity is
            // closing.
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.planoinsumos_solicitacao_fatura_view);
            // Labels that contain the placeholder get the currency symbol in its place, so one
            // layout serves any default currency.
            FormElements = el.ItensMenu(ovTL_Parent);
            foreach (var formElement in FormElements)
            {
                if (formElement.Label.Text.Contains("SIMBOLO_MONETARIO"))
                    formElement.Label.Text = formElement.Label.Text.ReplaceDC("SIMBOLO_MONETARIO", simboloMonetario);
            }

            // A non-empty "IDSolicitacaoFaturamento" extra selects consultation mode.
            // Convert.ToInt32 throws on text that is not a number or falls outside the int range.
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDSolicitacaoFaturamento")))
            {
                long IDSolicitacaoFaturamento = Convert.ToInt32(Intent.GetStringExtra("IDSolicitacaoFaturamento"));
                RegraSolicitacaoFaturamento.solicitacaoFaturamento = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.ListSolicitacaoFaturamento.Where(x => x.IDSolicitacaoFaturamento == IDSolicitacaoFaturamento).FirstOrDefault();

                // When the id is not found in the plan's request list, a blank request with a new
                // id is built instead. modoConsulta is still set to true, so the screen stays
                // read-only.
                if (RegraSolicitacaoFaturamento.solicitacaoFaturamento == null)
                {
                    DCUtils.MostraMensagem(string.Empty, "Ocorreu um erro inesperado ao recuperar os dados da Solicitação de Faturamento selecionada.", DCMessagePosition.BOTTOM);

                    RegraSolicitacaoFaturamento.solicitacaoFaturamento = new SolicitacaoFaturamento();
                    RegraSolicitacaoFaturamento.solicitacaoFaturamento.IDSolicitacaoFaturamento = DralaTra.getInstance().getNextID("SOLICITACAOFATURAMENTO");
                    RegraSolicitacaoFaturamento.solicitacaoFaturamento.IDPlanoDeInsumoParceiro = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.IDPlanoDeInsumoParceiro;
                }

                // Rebuilds the branch selection from the id and description stored on the request.
                inicializaSeletores();
                modoConsulta = true;
            }
            else
            {
                RegraSolicitacaoFaturamento.solicitacaoFaturamento = new SolicitacaoFaturamento();
                RegraSolicitacaoFaturamento.solicitacaoFaturamento.IDSolicitacaoFaturamento = DralaTra.getInstance().getNextID("SOLICITACAOFATURAMENTO");
                RegraSolicitacaoFaturamento.solicitacaoFaturamento.IDPlanoDeInsumoParceiro = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.IDPlanoDeInsumoParceiro;
                // A new request leaves the branch empty unless the user has exactly one branch,
                // which is then preselected.
                aceleraSeletorFilial();
                modoConsulta = false;
            }

            // Runs after modoConsulta is set, because preencheTela and preencheLista read it to
            // choose fields and rows.
            preencheTela();

            this.timerFiltro.Interval = 500d;
            this.ovTXT_FilialSolicitacao.Click += ovTXT_FilialSolicitacao_Click;
            this.ovTXT_FiltroProduto.TextChanged += ovTXT_FiltroProduto_TextChanged;
            this.timerFiltro.Elapsed += this.TimerFiltro_Elapsed;
            ovBTN_SelecionarTodos.Click += ovBTN_SelecionarTodos_Click;
            ovLV_ItemSolicitacaoFaturamento.OnItemClickListener = this;
        }

        private void aceleraSeletorFilial()
        {
            // Returns without change if a branch is already chosen. With zero or several branches
            // the selection stays null, and the user must pick one from the popup.
            if (filialSolicitacaoSelecionada != null) return;
            if (listSeletorFiliais == null)
                listSeletorFiliais = filialDAO.getFilialPorUsuario_PlanoDeInsumo("");

            if (listSeletorFiliais != null && listSeletorFiliais.Count == 1)
            {
                filialSolicitacaoSelecionada = listSeletorFiliais[0];
                ovTXT_FilialSolicitacao.Text = filialSolicitacaoSelecionada.descricaoLocal;
            }
        }

        /// <summary>
        /// Toggles an item in edit mode. A checked row is removed from the request through
        /// excluirItem. An unchecked row is marked selected, and its details are entered in
        /// ItemSolicitacaoFaturamentoActivity, which reads the shared itemSolicitacaoFaturamento
        /// set here.
        /// </summary>
        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {
            if (modoConsulta) return;
            // Needs a branch, and copies the form onto the request before anything changes.
            if (!associaValoresCampos()) return;

            RegraSolicitacaoFaturamento.itemSolicitacaoFaturamento = parent.GetItemAtPosition(position).Cast<ItemSolicitacaoFaturamento>();

            CheckBox chkSelecionado = view.FindViewById<CheckBox>(Resource.Id.chkSelecione);
            if (chkSelecionado.Checked)
            {
                if (!RegraSolicitacaoFaturamento.excluirItem(RegraSolicitacaoFaturamento.itemSolicitacaoFaturamento, true))
                {
                    DCUtils.MostraMensagem(string.Empty, "Não foi possível Excluir o registro selecionado.", DCMessagePosition.BOTTOM);
                    return;
                }

                chkSelecionado.Checked = false;
                RegraSolicitacaoFaturamento.itemSolicitacaoFaturamento.Selecionado = false;
                itensDisponiveis[position].Selecionado = false;
                // Redraws from the lists already in memory (false) and then refreshes the totals.
                preencheLista(false);

                preencheResumo();
            }
            else
            {
                // Items with nothing pending can't be requested; a pending quantity of 0 stops
                // here with a message.
                if (RegraSolicitacaoFaturamento.itemSolicitacaoFaturamento.QuantidadePendente == decimal.Zero)
                {
                    DCUtils.MostraMensagem(string.Empty, "Não há Quantidade Pendente disponível para o item selecionado!", DCMessagePosition.BOTTOM);
                    return;
                }

                chkSelecionado.Checked = true;
                RegraSolicitacaoFaturamento.itemSolicitacaoFaturamento.Selecionado = true;

                var intent = new Intent(this, typeof(ItemSolicitacaoFaturamentoActivity));
                // Request code 0; OnActivityResult refreshes the screen whatever result comes
                // back.
                StartActivityForResult(intent, 0);
            }
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a pool thread, so the timer is stopped first to
        /// fire once and the filter then runs on the UI thread, where views may be touched.
        /// </summary>
        private void TimerFiltro_Elapsed(object sender, ElapsedEventArgs e)
        {
            this.timerFiltro.Stop();
            RunOnUiThread(() =>
            {
                this.filtraProdutos();
            });
        }

        /// <summary>
        /// Case-insensitive substring match on Produto over the available items only: the filter
        /// "sem" keeps "SEMENTE A" and "Sementes B". An empty filter shows every available item.
        /// </summary>
        private void filtraProdutos()
        {
            List<ItemSolicitacaoFaturamento> lstItemFiltro = this.itensDisponiveis;
            string filtro = this.ovTXT_FiltroProduto.Text.ToString();
            if (!string.IsNullOrEmpty(filtro))
            {
                lstItemFiltro = itensDisponiveis.Where(i => i.Produto.ToUpperInvariant().Contains(filtro.ToUpperInvariant())).ToList();
            }

            this.atualizaLista(lstItemFiltro);
        }

        /// <summary>
        /// Requests the full pending amount of every available item in one transaction. Each item
        /// gets a new item id and the current request's id, and its pending quantity and value move
        /// into both the requested and attended fields. Pending 10 units worth 250 gives requested
        /// 10/250, attended 10/250 and pending 0/0. A false result from any item save throws, which
        /// rolls back every item saved so far and shows the messages.
        /// </summary>
        private void ovBTN_SelecionarTodos_Click(object sender, EventArgs e)
        {
            if (modoConsulta) return;
            if (!associaValoresCampos()) return;

            itemSolicitacaoFaturamentoDAO.BeginTransaction();
            try
            {
                foreach (var item in itensDisponiveis)
                {
                    item.IDItemSolicitacaoFaturamento = DralaTra.getInstance().getNextID("ITEMSOLICITACAOFATURAMENTO");
                    item.IDSolicitacaoFaturamento = RegraSolicitacaoFaturamento.solicitacaoFaturamento.IDSolicitacaoFaturamento;
                    item.QuantidadeSolicitada = item.QuantidadePendente;
                    item.ValorSolicitado = item.ValorPendente;
                    item.QuantidadeAtendida = item.QuantidadeSolicitada;
                    item.ValorAtendido = item.ValorSolicitado;
                    item.QuantidadePendente = decimal.Zero;
                    item.ValorPendente = decimal.Zero;
                    item.Selecionado = true;

                    RegraSolicitacaoFaturamento.itemSolicitacaoFaturamento = item;

                    if (!RegraSolicitacaoFaturamento.SalvarOuAtualizarItem())
                        throw new Exception();
                }

                itemSolicitacaoFaturamentoDAO.Commit();
            }
            catch
            {
                itemSolicitacaoFaturamentoDAO.Rollback();
                MostrarMensagens();
            }
            finally
            {
                // Runs on success and on failure alike, redrawing from the in-memory lists without
                // reloading.
                preencheResumo();
                preencheLista(false);
            }
        }

        /// <summary>
        /// Reloads the user's branches off the UI thread on every click and then opens the popup
        /// selector. Picking an entry sets filialSolicitacaoSelecionada and writes its description
        /// into the clicked field.
        /// </summary>
        private async void ovTXT_FilialSolicitacao_Click(object sender, EventArgs e)
        {
            listSeletorFiliais = await DroidUtils.ExecuteTask(() => { return filialDAO.getFilialPorUsuario_PlanoDeInsumo(""); });

            this.abreSeletorPopup<DBNull>(Resource.Layout.seletor_item_consulta_objeto
                                    , listSeletorFiliais
                                    , (View)sender
                                    , ((s1, e1) =>
                                    {
                                        filialSolicitacaoSelecionada = e1.Parent.GetItemAtPosition(e1.Position).Cast<Filial>();
                                        ((TextView)sender).Text = filialSolicitacaoSelecionada.descricaoLocal;
                                    })
                                    , () => DBNull.Value);
        }

        /// <summary>
        /// Clearing the text filters at once; any other change starts the 500 ms timer instead.
        /// </summary>
        private void ovTXT_FiltroProduto_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            if (e.Text.ToString().Length == 0)
            {
                this.filtraProdutos();
                return;
            }

            this.timerFiltro.EndInit();
            this.timerFiltro.Start();
        }

        /// <summary>
        /// Save is always visible, while delete appears only for an existing request (consultation
        /// mode).
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;
            MenuInflater.Inflate(Resource.Menu.faturamentoObra_menu_itens, menu);

            menu.FindItem(Resource.Id.menu_salvar).SetVisible(true);
            menu.FindItem(Resource.Id.menu_excluir).SetVisible(modoConsulta);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menu_excluir:
                    // After a successful delete the plan is saved again when
                    // permiteEditarPlanoDeInsumo(false) returns false, the same step Salvar takes
                    // after saving, and the screen closes.
                    if (RegraSolicitacaoFaturamento.excluir(RegraSolicitacaoFaturamento.solicitacaoFaturamento, true))
                    {
                        if (!RegraPlanoDeInsumoParceiro.permiteEditarPlanoDeInsumo(false))
                            RegraPlanoDeInsumoParceiro.SalvarOuAtualizar(false, true);

                        Finish();
                    }
                    break;
                case Resource.Id.menu_salvar:
                    if (Salvar())
                        Finish();
                    break;
            }
            // The base handler runs for every item, including after Finish().
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Totals come from the whole plan rather than this request. Values use the prefixed
        /// currency format, and quantities use two decimals in the current culture, so 1234.5 shows
        /// as "1,234.50" under en-US. A null summary leaves the fields unchanged and shows a
        /// message.
        /// </summary>
        private void preencheResumo()
        {
            ResumoSolicitacaoFaturamento resumoSolicitacaoFaturamento = RegraSolicitacaoFaturamento.GetResumoSolicitacaoFaturamento(RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro);
            if (resumoSolicitacaoFaturamento != null)
            {
                ovTXT_ValorPlano.Text = string.Format(formatacaoPedidoComPrefixo, "{0:C}", resumoSolicitacaoFaturamento.ValorPlano);
                ovTXT_QuantidadePlano.Text = string.Format("{0:N2}", resumoSolicitacaoFaturamento.QuantidadePlano);
                ovTXT_ValorEmPedido.Text = string.Format(formatacaoPedidoComPrefixo, "{0:C}", resumoSolicitacaoFaturamento.ValorEmPedido);
                ovTXT_QuantidadeEmPedido.Text = string.Format("{0:N2}", resumoSolicitacaoFaturamento.QuantidadeEmPedido);
                ovTXT_ValorPendente.Text = string.Format(formatacaoPedidoComPrefixo, "{0:C}", resumoSolicitacaoFaturamento.ValorPendente);
                ovTXT_QuantidadePendente.Text = string.Format("{0:N2}", resumoSolicitacaoFaturamento.QuantidadePendente);
            }
            else
            {
                DCUtils.MostraMensagem(string.Empty, "Não foi possível recuperar os dados do Plano de Insumo Parceiro.", DCMessagePosition.BOTTOM);
                return;
            }
        }

        /// <summary>
        /// With true (the default) the plan's items are loaded from the repository only while the
        /// request's item list is null. Deleted items are dropped, and the rest are split on
        /// IDSolicitacaoFaturamento == -1. With false the existing split is reused, so in-memory
        /// changes to the lists stay visible.
        /// </summary>
        private void preencheLista(bool recuperaListaDoBancoDeDados = true)
        {
            if (recuperaListaDoBancoDeDados)
            {
                if (RegraSolicitacaoFaturamento.solicitacaoFaturamento.ListItemSolicitacaoFaturamento == null)
                    RegraSolicitacaoFaturamento.solicitacaoFaturamento.ListItemSolicitacaoFaturamento = itemSolicitacaoFaturamentoDAO.GetPorIDPlanoDeInsumoParceiro(RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.IDPlanoDeInsumoParceiro);

                List<ItemSolicitacaoFaturamento> resumo = RegraSolicitacaoFaturamento.solicitacaoFaturamento.ListItemSolicitacaoFaturamento.Where(x => !x.excluido).ToList();

                itensDisponiveis = resumo.Where(i => i.IDSolicitacaoFaturamento == -1L).ToList();
                itensSolicitados = resumo.Where(i => i.IDSolicitacaoFaturamento != -1L).ToList();
            }

            // Consultation shows only the items attached to this request; edit mode shows the
            // unattached ones.
            if (modoConsulta)
                atualizaLista(itensSolicitados.Where(i => i.IDSolicitacaoFaturamento == RegraSolicitacaoFaturamento.solicitacaoFaturamento.IDSolicitacaoFaturamento).ToList());
            else
                atualizaLista(itensDisponiveis);
        }

        /// <summary>
        /// Builds a Filial holding only the id and description stored on the request, which is
        /// enough for display and for associaValoresCampos.
        /// </summary>
        private void inicializaSeletores()
        {
            filialSolicitacaoSelecionada = new Filial();
            filialSolicitacaoSelecionada.idFilial = RegraSolicitacaoFaturamento.solicitacaoFaturamento.IDFilialSolicitacao;
            filialSolicitacaoSelecionada.descricaoLocal = RegraSolicitacaoFaturamento.solicitacaoFaturamento.FilialSolicitacao;
        }

        /// <summary>
        /// The summary is filled before the list, and preencheLista runs here with its default, so
        /// every call re-splits the item lists.
        /// </summary>
        private void preencheTela()
        {
            preencheResumo();
            if (filialSolicitacaoSelecionada != null)
            {
                ovTXT_FilialSolicitacao.Text = filialSolicitacaoSelecionada.descricaoLocal;
                ovTXT_FilialSolicitacao.Enabled = !modoConsulta;
            }

            ovTXT_FiltroProduto.Visibility = modoConsulta ? ViewStates.Gone : ViewStates.Visible;

            ovBTN_SelecionarTodos.Visibility = modoConsulta ? ViewStates.Gone : ViewStates.Visible;

            preencheLista();

            ovTXT_ObservacaoSolicitacao.Text = RegraSolicitacaoFaturamento.solicitacaoFaturamento.Observacao;
            ovTXT_ObservacaoSolicitacao.Enabled = !modoConsulta;
        }

        private void atualizaLista(List<ItemSolicitacaoFaturamento> itens)
        {
            // An empty list shows the empty view and clears any rows already in the adapter.
            if (itens == null || itens.Count == 0)
            {
                this.ovEmpty.Visibility = ViewStates.Visible;
                if (ovLV_ItemSolicitacaoFaturamento.Adapter != null)
                    ((ItemSolicitacaoFaturamentoAdapter)ovLV_ItemSolicitacaoFaturamento.Adapter).update(new List<ItemSolicitacaoFaturamento>());
                return;
            }
            else
                this.ovEmpty.Visibility = ViewStates.Gone;

            // The adapter is created once with the modoConsulta in effect at that moment; later
            // calls only replace its rows.
            if (ovLV_ItemSolicitacaoFaturamento.Adapter == null)
                ovLV_ItemSolicitacaoFaturamento.Adapter = new ItemSolicitacaoFaturamentoAdapter(this, itens, modoConsulta);
            else
                ((ItemSolicitacaoFaturamentoAdapter)ovLV_ItemSolicitacaoFaturamento.Adapter).update(itens);
        }

        /// <summary>
        /// The result code and data are ignored: every return from the item screen refreshes the
        /// summary, the branch field and the list.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            preencheTela();
        }

        private bool associaValoresCampos()
        {
            // Moves focus off any edit field before its values are read.
            ovTL_Parent.RequestFocus();

            if (filialSolicitacaoSelecionada == null)
            {
                DCUtils.MostraMensagem(string.Empty, "Selecione a Filial.", DCMessagePosition.BOTTOM);
                return false;
            }

            // Copies the plan id, branch and note onto the shared request; Salvar and the item
            // saves rely on these being current.
            RegraSolicitacaoFaturamento.solicitacaoFaturamento.IDPlanoDeInsumoParceiro = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.IDPlanoDeInsumoParceiro;
            RegraSolicitacaoFaturamento.solicitacaoFaturamento.IDFilialSolicitacao = filialSolicitacaoSelecionada.idFilial;
            RegraSolicitacaoFaturamento.solicitacaoFaturamento.FilialSolicitacao = filialSolicitacaoSelecionada.descricaoLocal;
            RegraSolicitacaoFaturamento.solicitacaoFaturamento.Observacao = ovTXT_ObservacaoSolicitacao.Text;
            // The counts cover only the items of this request that are not deleted. Products 7, 7
            // and 9 give 2 distinct products.
            var itensDaSolicitacao = RegraSolicitacaoFaturamento.solicitacaoFaturamento.ListItemSolicitacaoFaturamento.Where(x => !x.excluido && x.IDSolicitacaoFaturamento == RegraSolicitacaoFaturamento.solicitacaoFaturamento.IDSolicitacaoFaturamento).ToList();
            RegraSolicitacaoFaturamento.solicitacaoFaturamento.QuantidadeProdutos = itensDaSolicitacao.Select(x => x.IDProduto).ToArray().Distinct().Count();
            // Nulls are skipped by Sum, and an empty set gives 0. Convert.ToInt32 rounds half to
            // even, so a total of 3.5 becomes 4 and 2.5 becomes 2.
            RegraSolicitacaoFaturamento.solicitacaoFaturamento.QuantidadeItens = Convert.ToInt32(itensDaSolicitacao.Sum(x => x.QuantidadeAtendida).GetValueOrDefault());
            RegraSolicitacaoFaturamento.solicitacaoFaturamento.Valor = itensDaSolicitacao.Sum(x => x.ValorAtendido).GetValueOrDefault();
            return true;
        }

        /// <summary>
        /// Saving stops with no message if no branch is chosen, because associaValoresCampos has
        /// already shown one. A failed request save shows the collected messages and keeps the
        /// screen open. On success the plan is saved again under the same condition as after a
        /// delete.
        /// </summary>
        private bool Salvar()
        {
            if (!associaValoresCampos())
                return false;

            if (!RegraSolicitacaoFaturamento.SalvarOuAtualizar())
            {
                MostrarMensagens();
                return false;
            }

            if (!RegraPlanoDeInsumoParceiro.permiteEditarPlanoDeInsumo(false))
                RegraPlanoDeInsumoParceiro.SalvarOuAtualizar(false, true);

            return true;
        }
    }
}
