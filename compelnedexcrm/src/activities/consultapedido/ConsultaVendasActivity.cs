/*
 * Lets the user filter sales orders by partner, status, issue date, order code and missing
 * signature, then pick orders from a list with running totals and build a PDF order report for a
 * long-pressed order. The partner and status pickers store their choices in fields; the consult
 * button validates the form and calls PreencheListVendas, which re-queries only when the filter
 * key changes. A long press opens a confirmation dialog whose choices either go straight to
 * gerarPedidoDeVenda or first open the signature activity with request code 201. OnActivityResult
 * then reloads that order, builds its report and forces a fresh list query.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.pedido;
using com.pelnedex.crm.adapters.vendas;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.enuns;
using Environment = System.Environment;

namespace com.pelnedex.crm.activities.consultapedido
{
    [Activity(Label = "ConsultaVendasActivity", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ConsultaVendasActivity : CRMActivity, AdapterView.IOnItemClickListener, AdapterView.IOnItemLongClickListener
    {
        /// <summary>
        /// Repository singletons shared by every method. PedidoDAO feeds the list and the report
        /// rows, ParceiroDAO feeds the partner picker, and ConfiguracaoDAO supplies report titles,
        /// models and conditions texts.
        /// </summary>
        private PedidoRepository PedidoDAO = PedidoRepository.Instance;
        private ParceiroRepository ParceiroDAO = ParceiroRepository.Instance;
        private ConfiguracaoRepository ConfiguracaoDAO = ConfiguracaoRepository.Instance;
        /// <summary>
        /// Partner options are cached here after the first load, so later clicks on the partner
        /// field reuse them instead of querying again.
        /// </summary>
        private List<Parceiro> listSeletorParceiro = new List<Parceiro>();
        private List<Pedido> listPedidos = new List<Pedido>();
        /// <summary>
        /// Orders the user has ticked. SomaValores totals only this list, and OnItemClick adds or
        /// removes entries by toggling each row.
        /// </summary>
        private List<Pedido> pedidosSelecionados = new List<Pedido>();
        /// <summary>
        /// Partner chosen in the picker. Null means no partner id is passed to the query.
        /// </summary>
        private Parceiro Parceiro;
        /// <summary>
        /// Status text sent to the query, set from the position of the chosen status. Null when the
        /// first option is chosen or the picker's dialog callback clears it.
        /// </summary>
        private String SituacaoDescricao;
        /// <summary>
        /// Set from the partner-member checkbox in the long-press dialog, then read by every report
        /// builder when it fetches the order rows.
        /// </summary>
        private Boolean ExibirSocio;
        /// <summary>
        /// Order that was long-pressed. It is kept in a field because OnActivityResult needs its
        /// partner and code after the signature activity returns.
        /// </summary>
        private Pedido Pedido = null;
        /// <summary>
        /// Hash of the last filter values queried. PreencheListVendas compares against it to skip
        /// repeat queries, and setting it to 0 forces the next call to query again.
        /// </summary>
        private long CONTROLE_HASH_PARAMETROS;

        /// <summary>
        /// Each of these properties calls FindViewById on every access, so they return null until
        /// SetContentView has run in OnCreate.
        /// </summary>
        TableLayout ovTL_Parent => FindViewById<TableLayout>(Resource.Id.tl_parent);
        TextView ovTXT_Parceiro => FindViewById<TextView>(Resource.Id.txt_parceiro);
        TextView ovTXT_Status => FindViewById<TextView>(Resource.Id.txt_status);
        TextView ovTXT_DataInicio => FindViewById<TextView>(Resource.Id.txt_datainicio);
        TextView ovTXT_Pedido => FindViewById<TextView>(Resource.Id.txt_pedido);
        ListView ovLV_Vendas => FindViewById<ListView>(Resource.Id.list_vendas);
        Button ovBTN_Consultar => FindViewById<Button>(Resource.Id.btn_consultar);
        TextView ovLBL_Parceiro => FindViewById<TextView>(Resource.Id.lbl_parceiro);
        LinearLayout ovLL_empty => FindViewById<LinearLayout>(Resource.Id.ll_empty);
        CheckBox ovCB_SemAssinatura => FindViewById<CheckBox>(Resource.Id.cb_SemAssinatura);
        CheckBox ovCB_SelecionarTodos => FindViewById<CheckBox>(Resource.Id.ck_selecionarTodos);

        public ConsultaVendasActivity() : base(Resource.Layout.cab, "", true, false)
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Returns before the layout is set when FechandoActivity reports the activity is
            // closing, so none of the view properties below are touched in that case.
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.activity_consultapedido);

            // Long-press state is reset on creation, so a new report flow never starts with a
            // previous order or partner-member choice.
            Pedido = null;
            ExibirSocio = false;

            ovTXT_Parceiro.Click += ovTXT_Parceiro_Click;
            ovTXT_Status.Click += ovTXT_Status_Click;
            ovBTN_Consultar.Click += ovBTN_Consultar_ClickAsync;
            ovLV_Vendas.OnItemClickListener = this;
            ovLV_Vendas.OnItemLongClickListener = this;
            ovCB_SelecionarTodos.Click += ovCB_SelecionarTodos_Click;

            ovLBL_Parceiro.Text = MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.parceiros));
            ovLV_Vendas.EmptyView = ovLL_empty;

            // Collects the form elements inside tl_parent and prepares them for validation; the
            // consult button then validates this same set before any query runs.
            CRMActivity.FormElements = CRMActivity.el.ItensMenu(ovTL_Parent, false, false, false);
            CRMActivity.fv.PrepareValidation(CRMActivity.FormElements);

            // The hint about recovering orders appears only when the user holds the permission
            // that also enables the long-press report flow.
            if (DCItemMenuPocket.getItensMenuPermissao(DCPermissao.PEDIDO_CONSULTA_EDITARPEDIDOS))
            {
                DCUtils.MostraMensagem(GetString(Resource.String.comorecuperarPedido), GetString(Resource.String.comorecuperarPedido_desc), DCMessagePosition.Bottom);
            }
        }

        /// <summary>
        /// async void because it is a click handler. The sender must be an EditText, since it is
        /// cast to one for the loading task.
        /// </summary>
        private async void ovTXT_Parceiro_Click(object sender, EventArgs e)
        {
            // Partners are fetched only while the cache is empty, so an empty result is fetched
            // again on the next click.
            if (listSeletorParceiro.Count == 0)
                listSeletorParceiro = await DroidUtils.EditTextTask<Parceiro>(async () =>
                {
                    return await this.ParceiroDAO.findParceirosDoUsuarioAsync(null, "", true, false);
                }, (EditText)sender);

            // The item callback stores the chosen partner and shows its name. The last callback
            // sets Parceiro back to null, which removes the partner filter, though the field text
            // is left as it was.
            this.abreSeletorPopup(MobileContext.Instance.getNomenclaturaProdutor(this.GetString(Resource.String.parceiros)), (IList)listSeletorParceiro, (View)sender, (object s1, AdapterView.ItemClickEventArgs e1) =>
            {
                Java.Lang.Object item = e1.Parent.GetItemAtPosition(e1.Position);
                Parceiro = ObjectTypeHelper.Cast<Parceiro>(item);
                ovTXT_Parceiro.Text = Parceiro.nome;
            }, () =>
            {
                return DBNull.Value;
            }, null, (object s1, Android.Content.DialogClickEventArgs e1) =>
            {
                Parceiro = null;
            });
        }

        private void ovTXT_Status_Click(object sender, EventArgs e)
        {
            // Reads the status string array through an ArrayAdapter only to copy its entries into
            // a plain list of strings.
            ArrayAdapter adapter = ArrayAdapter.CreateFromResource(this, Resource.Array.status_pedido, Android.Resource.Layout.SimpleSpinnerItem);
            List<string> optionsAdapter = new List<string>();
            for (int i = 0; i < adapter.Count; i++)
            {
                optionsAdapter.Add((string)adapter.GetItem(i));
            }

            this.abreSeletorPopup(Resource.String.status, optionsAdapter.Where(s => s != GetString(Resource.String.todos)).ToList(), (View)sender, (object s1, AdapterView.ItemClickEventArgs e1) =>
            {
                string item = e1.Parent.GetItemAtPosition(e1.Position).ToString();
                ovTXT_Status.Text = item;

                // The status is chosen by position and not by the shown text. For example, picking
                // the third entry (position 2) sends "BLOQUEADO" to the query. Position 0 sends no
                // status, and positions above 7 leave the previous value in place.
                switch (e1.Position)
                {
                    case 0:
                        this.SituacaoDescricao = null;
                        break;
                    case 1:
                        this.SituacaoDescricao = "APROVADO";
                        break;
                    case 2:
                        this.SituacaoDescricao = "BLOQUEADO";
                        break;
                    case 3:
                        this.SituacaoDescricao = "ATENDIDO";
                        break;
                    case 4:
                        this.SituacaoDescricao = "PARC. ATEND.";
                        break;
                    case 5:
                        this.SituacaoDescricao = "CANCELADO";
                        break;
                    case 6:
                        this.SituacaoDescricao = "EM ABERTO";
                        break;
                    case 7:
                        this.SituacaoDescricao = "FINALIZADO";
                        break;
                    default:
                        break;
                }

            }, () =>
            {
                return DBNull.Value;
            }, null, (object s1, Android.Content.DialogClickEventArgs e1) =>
            {
                // The popup's dialog callback clears the status filter, while the text already
                // shown in the status field stays.
                this.SituacaoDescricao = null;
            });
        }

        private async void ovBTN_Consultar_ClickAsync(object sender, EventArgs e)
        {
            // Failing form validation stops the click here, so no query runs and the list keeps
            // its previous contents.
            if (!CRMActivity.fv.Validate(CRMActivity.FormElements))
                return;

            await PreencheListVendas();
        }

        /// <summary>
        /// Reads every filter from the fields and views at call time, queries only when these
        /// values differ from the last query, and always clears the selection and refreshes the
        /// totals.
        /// </summary>
        private async System.Threading.Tasks.Task PreencheListVendas()
        {
            var parceiroId = Parceiro?.idParceiro;
            var status = SituacaoDescricao;
            // ?.Date keeps only the day part of the parsed value and leaves a null result as null.
            var dtEmissao = ovTXT_DataInicio.Text.ParseDateTime()?.Date;
            var code = ovTXT_Pedido.Text.Trim();
            var exibirApenasPedidosSemAssinatura = ovCB_SemAssinatura.Checked;

            // The filter values are joined into one string and hashed. For example, partner 15, no
            // date, code "A1", no status and the checkbox off give "15__A1__False", because null
            // values print as empty text.
            var mHash = $"{parceiroId}_{dtEmissao}_{code}_{status}_{exibirApenasPedidosSemAssinatura}".GetHashCode();
            if (CONTROLE_HASH_PARAMETROS != mHash)
            {
                CONTROLE_HASH_PARAMETROS = mHash;
                // The list is replaced only on a real query, so a repeated click with the same
                // filters keeps the current list objects.
                listPedidos = await PedidoDAO.GetListPedidosAsync(parceiroId, dtEmissao, null, code, status);

                // The signature filter runs on the client after the query: an order counts as
                // unsigned when its signature is null or has zero length.
                if (exibirApenasPedidosSemAssinatura)
                { listPedidos = listPedidos.Where(x => x.assinatura == null || x.assinatura.Length == 0).ToList();}

                this.ovLV_Vendas.Adapter = new VendasAdapter(this, listPedidos);
            }

            // Selection and totals are reset on every call, even when no new query ran.
            pedidosSelecionados.Clear();
            SomaValores();

            if (this.ovLV_Vendas.Adapter != null)
            {
                ((VendasAdapter)this.ovLV_Vendas.Adapter).NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Toggles the row's own checkbox and mirrors the new state into pedido.check. That flag is
        /// what SomaValores tests before adding an order's value and weight.
        /// </summary>
        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {
            Pedido pedido = ObjectTypeHelper.Cast<Pedido>(parent.GetItemAtPosition(position));
            CheckBox checkBoxCheck = view.FindViewById<CheckBox>(Resource.Id.ck_selecioanr);
            checkBoxCheck.Checked = !checkBoxCheck.Checked;
            pedido.check = checkBoxCheck.Checked;

            // An order is removed only when it was just unchecked and an order with the same id is
            // already selected. Every other case adds it.
            if (!checkBoxCheck.Checked && this.pedidosSelecionados.Where(s => s.idPedido == pedido.idPedido).Count() > 0)
                this.pedidosSelecionados.Remove(pedido);
            else
                this.pedidosSelecionados.Add(pedido);

            // Keeps the select-all box in step with the selection. It is cleared when nothing is
            // selected and set when the selected count equals the list count, for example 3 of 3
            // orders.
            if (pedidosSelecionados.Count() == 0)
                this.ovCB_SelecionarTodos.Checked = false;

            if (pedidosSelecionados.Count() > 0 && pedidosSelecionados.Count() == listPedidos.Count())
                this.ovCB_SelecionarTodos.Checked = true;

            SomaValores();
        }

        public void ovCB_SelecionarTodos_Click(object sender, EventArgs e)
        {
            SelecionarTodos(this.ovCB_SemAssinatura.Checked);
        }

        /// <summary>
        /// Writes the selected count, the money total in the default currency format and the weight
        /// total with "KG" into three labels. Orders whose check flag is false, and null values,
        /// add zero. For example, 100.50 plus an order with a null value gives 100.50.
        /// </summary>
        private void SomaValores()
        {
            NumberFormatInfo moeda = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(), TipoMonetario.CURRENCY);

            FindViewById<TextView>(Resource.Id.tv_pedidosSelecioandos).Text = " " + this.pedidosSelecionados.Count.ToString();
            FindViewById<TextView>(Resource.Id.tv_valorSelecionado).Text = String.Format(moeda, " {0:C}", pedidosSelecionados.Sum(x => x.check ? (x.valorTotal == null ? decimal.Zero : x.valorTotal.Value) : decimal.Zero));
            FindViewById<TextView>(Resource.Id.tv_kgSelecioando).Text = String.Format(" {0} {1}", pedidosSelecionados.Sum(x => x.check ? (x.pesoTotal == null ? decimal.Zero : x.pesoTotal.Value) : decimal.Zero), "KG");
        }

        /// <summary>
        /// Rebuilds the selection from the select-all checkbox state. The selection is cleared
        /// first, so unticking the box leaves it empty, and ticking it adds every adapter item. The
        /// totals are recomputed at the end.
        /// </summary>
        private void SelecionarTodos(bool selecionar = true)
        {
            this.pedidosSelecionados.Clear();

            // With no adapter, nothing has been queried yet; the selection stays empty and the
            // totals are not recomputed.
            if (this.ovLV_Vendas.Adapter == null)
                return;

            for (int i = 0; i < this.ovLV_Vendas.Adapter.Count; i++)
            {
                this.ovLV_Vendas.SetItemChecked(i, this.ovCB_SelecionarTodos.Checked);

                Java.Lang.Object item = this.ovLV_Vendas.Adapter.GetItem(i);
                Pedido pc = ObjectTypeHelper.Cast<Pedido>(item);

                // listPedidos is searched by id for each adapter row, so the check flag is set on
                // the list's own instance while the adapter item is what gets added to the
                // selection.
                listPedidos.ForEach(x =>
                {
                    if (x.idPedido == pc.idPedido)
                    {
                        x.check = this.ovCB_SelecionarTodos.Checked;
                        if (this.ovCB_SelecionarTodos.Checked) this.pedidosSelecionados.Add(pc);
                    }
                });
            }

            SomaValores();
        }

        /// <summary>
        /// Starts the report flow for the pressed order. It returns false, leaving the press
        /// unhandled, when the permission is missing or the order is not finalized. It returns true
        /// once the confirmation dialog has been shown.
        /// </summary>
        public bool OnItemLongClick(AdapterView parent, View view, int position, long id)
        {
            if (!DCItemMenuPocket.getItensMenuPermissao(DCPermissao.PEDIDO_CONSULTA_EDITARPEDIDOS))
                return false;

            this.Pedido = ObjectTypeHelper.Cast<Pedido>(parent.GetItemAtPosition(position));

            if (!this.Pedido.finalizado)
            {
                DCUtils.MostraMensagem("", string.Format(GetString(Resource.String.naopermitidoregeracaopdf), this.Pedido.codigo));
                return false;
            }

            // When the order has no signature, the dialog is opened with permitirAssinar set,
            // which relabels its barter checkbox.
            var semAssinatura = this.Pedido.assinatura == null || this.Pedido.assinatura.Length == 0;
            // Runs after the dialog's own Sim handler, because abreConfirmacaoCustom combines the
            // two delegates. The checkboxes are read from the dialog passed as sender.
            EventHandler<DialogClickEventArgs> eventoSim = (sender, args) =>
            {
                bool incluirBarter = ((CheckBox)((AlertDialog)sender).FindViewById(Resource.Id.ck_somentebartercrm)).Checked;
                var exibirSocio = ((CheckBox)((AlertDialog)sender).FindViewById(Resource.Id.ck_socio)).Checked;
                // Stored before the check below, so the report builders read the partner-member
                // choice through this field.
                this.ExibirSocio = exibirSocio;

                // Asking for the partner member on an order without one stops here with a message,
                // before any report is built.
                if (exibirSocio && Pedido.idSocio == null)
                {
                    DCUtils.MostraMensagem("", GetString(Resource.String.socionaoinformado));
                    return;
                }

                // Faz a geração sem exigir assinatura do produtor
                if (!semAssinatura || !incluirBarter)
                {
                    // The barter checkbox value is passed on as the report's signature flag.
                    gerarPedidoDeVenda(this.Pedido, incluirBarter);
                    return;
                }

                // Solicita a assinatura do PRODUTOR e inicia a geração do PDF em "PedidoColetarAssinaturaActivity"
                Intent intent = new Intent(this, typeof(PedidoColetarAssinaturaActivity));
                intent.PutExtra("fromConsultaVendas", true);
                intent.PutExtra("idpedido", this.Pedido.idPedido.ToString());
                // Request code 201 is what OnActivityResult matches to build the report once a
                // signature has been collected.
                StartActivityForResult(intent, 201);
            };
            // With no handler of its own, the Não button only runs the dialog's built-in handler.
            EventHandler<DialogClickEventArgs> eventoNao = null;

            this.abreConfirmacaoCustom(GetString(Resource.String.consultarVendas), string.Format(GetString(Resource.String.exibirRelatorio), this.Pedido.codigo), eventoSim, eventoNao, false, false, semAssinatura);

            return true;
        }

        /// <summary>
        /// The order of the checks matters: a barter order always gets the barter layout, whatever
        /// model is configured; then the model values "1" or "RENRIDEX" select the customer layout,
        /// and anything else, including a missing setting, selects the general one.
        /// </summary>
        public void gerarPedidoDeVenda(Pedido pedido, bool exibirAssinatura)
        {
            // The model setting is read once here and passed to whichever builder is chosen. Each
            // builder sends its value to GetDados_PedidoDeVenda along with the partner-member
            // flag.
            Configuracao modeloPedidoDeVenda = this.ConfiguracaoDAO.GetConfiguracao(ConfiguracaoRelatorioPedidoDeVenda.CHAVE_MODELO);

            if (pedido.troca)
            {
                this.MontaRelatorioBarter(pedido, modeloPedidoDeVenda, exibirAssinatura);
            }
            else if (modeloPedidoDeVenda?.valor == "1" || modeloPedidoDeVenda?.valor == "RENRIDEX")
            {
                this.MontaRelatorioRenridex(pedido, modeloPedidoDeVenda, exibirAssinatura);
            }
            else
            {
                this.MontaRelatorioGeral(pedido, modeloPedidoDeVenda, exibirAssinatura);
            }
        }

        /// <summary>
        /// Fetches the order's report rows, draws the header from the first row, one line per row,
        /// then the footer, and finally opens the PDF in a viewer.
        /// </summary>
        private void MontaRelatorioGeral(Pedido pedido, Configuracao modeloPedidoDeVenda, bool exibirAssinatura)
        {
            // busca dados do pedido
            List<PedidoDeVenda> pedidoDeVenda = this.PedidoDAO.GetDados_PedidoDeVenda(pedido.idPedido, modeloPedidoDeVenda?.valor, this.ExibirSocio);

            // A null or empty result stops before any PDF is started, because the header and
            // footer both need pedidoDeVenda[0].
            if (pedidoDeVenda == null || pedidoDeVenda.Count == 0)
            {
                DCUtils.MostraMensagem("", "Não foi possível recuperar os dados do Pedido selecionado. Por gentileza, entre em contato com o Administrador do Sistema.");
                return;
            }

            // monta relatorio
            RelatorioPedidoDeVenda relatorioVenda = new RelatorioPedidoDeVenda(this, string.Format("Pedido_{0}A.pdf", pedido.codigo));
            relatorioVenda.BeginPDF();
            try
            {
                // Cabeçalho
                Configuracao configTitulo = this.ConfiguracaoDAO.GetConfiguracao(ConfiguracaoRelatorioPedidoDeVenda.CHAVE_TITULO);
                // SubstituiNomenclatura returns null for a missing or empty setting, so the
                // resource title is used in that case.
                string titulo = this.SubstituiNomenclatura(configTitulo?.valor) ?? this.Resources.GetString(Resource.String.titulo_relatorio_padrao);
                Configuracao configSubtitulo = this.ConfiguracaoDAO.GetConfiguracao(ConfiguracaoRelatorioPedidoDeVenda.CHAVE_SUBTITULO);
                string subtitulo = this.SubstituiNomenclatura(configSubtitulo?.valor) ?? string.Empty;
                relatorioVenda.CreateReportHeader(titulo.ToUpper(), subtitulo.ToUpper(), pedidoDeVenda[0]);

                // Itens do pedido
                float posY = relatorioVenda.PosicaoY;
                foreach (PedidoDeVenda pedidoDeVendaItem in pedidoDeVenda)
                {
                    // Each row is drawn at the current vertical position and returns the next one,
                    // so posY threads the layout from the header through the items to the footer.
                    posY = relatorioVenda.AdicionaLinhaValoresXY(pedidoDeVendaItem, posY, 20);
                }

                // Rodapé
                Configuracao configCondicoesGerais = this.ConfiguracaoDAO.GetConfiguracao(ConfiguracaoRelatorioPedidoDeVenda.CHAVE_CONDICOESGERAISDEVENDA);
                relatorioVenda.CreateFooter(posY, configCondicoesGerais?.valor ?? "(texto não configurado)", exibirAssinatura, pedido.assinatura, pedidoDeVenda[0]);
            }
            finally
            {
                // EndPDF sits in finally, so the document is closed even when a header, line or
                // footer call throws.
                relatorioVenda.EndPDF();
            }

            // Exibe o relatorio
            try
            {
                StartActivity(relatorioVenda.GetIntent());
            }
            catch (Exception)
            {
                // Any failure to start the viewer activity is reported with this message and not
                // rethrown.
                DCUtils.MostraMensagem("", "No Application Available to View PDF");
            }
        }

        /// <summary>
        /// Same flow as the general report, but with the barter titles and conditions settings,
        /// trade campaign data in the header, and a footer that also receives the first row's
        /// commercial unit value.
        /// </summary>
        private void MontaRelatorioBarter(Pedido pedido, Configuracao modeloPedidoDeVenda, bool exibirAssinatura)
        {
            // busca dados do pedido
            List<PedidoDeVenda> pedidoDeVenda = this.PedidoDAO.GetDados_PedidoDeVenda(pedido.idPedido, modeloPedidoDeVenda?.valor, this.ExibirSocio);

            if (pedidoDeVenda == null || pedidoDeVenda.Count == 0)
            {
                DCUtils.MostraMensagem("", "Não foi possível recuperar os dados do Pedido selecionado. Por gentileza, entre em contato com o Administrador do Sistema.");
                return;
            }

            // monta relatorio
            RelatorioPedidoDeVendaBarter relatorioVenda = new RelatorioPedidoDeVendaBarter(this, string.Format("Pedido_{0}A.pdf", pedido.codigo));
            relatorioVenda.BeginPDF();
            try
            {
                // Cabeçalho
                Configuracao configTitulo = this.ConfiguracaoDAO.GetConfiguracao(ConfiguracaoRelatorioPedidoDeVenda.CHAVE_BARTER_TITULO);
                string titulo = this.SubstituiNomenclatura(configTitulo?.valor) ?? this.Resources.GetString(Resource.String.titulo_relatorio_padrao);
                // The campaign text is cleared first, so the subtitle is empty when GetDadosTroca
                // returns nothing. The empty string then becomes null in SubstituiNomenclatura and
                // string.Empty through ??.
                pedidoDeVenda[0].descricaoCampanhaTroca = "";

                var resul = this.PedidoDAO.GetDadosTroca(long.Parse(pedido.idPedido.ToString()));

                if (resul != null)
                {
                    pedidoDeVenda[0].descricaoCampanhaTroca = resul.descricaoCampanhaTroca.ToString();
                    pedidoDeVenda[0].unidadeMedidaTroca = resul.unidadeMedidaTroca.ToUpper();
                }

                relatorioVenda.CreateReportHeader(titulo.ToUpper(), (SubstituiNomenclatura(pedidoDeVenda[0].descricaoCampanhaTroca) ?? string.Empty).ToUpper(), pedidoDeVenda[0]);

                // Itens do pedido
                float posY = relatorioVenda.PosicaoY;

                foreach (PedidoDeVenda pedidoDeVendaItem in pedidoDeVenda)
                {
                    posY = relatorioVenda.AdicionaLinhaValoresXY(pedidoDeVendaItem, posY, 20);
                }

                // Rodapé
                Configuracao configCondicoesGerais = this.ConfiguracaoDAO.GetConfiguracao(ConfiguracaoRelatorioPedidoDeVenda.CHAVE_BARTER_CONDICOESGERAISDEVENDA);

                // Base barter conditions text. A missing setting becomes an empty string, so the
                // separator logic below starts from nothing.
                var condicoesGerais = configCondicoesGerais?.valor ?? "";

                Configuracao idCondicoesGeraisPorItem = this.ConfiguracaoDAO.GetConfiguracao(ConfiguracaoRelatorioPedidoDeVenda.PEDIDODEVENDABARTER_IDCONDICOESGERAISPORITEM);

                // Product conditions are appended only when this setting is exactly "1".
                if (idCondicoesGeraisPorItem?.valor == "1")
                {
                    var objCondicoes = new CRM.Regras.regras.CondicoesGeraisProdutoBO().GetList(false);

                    foreach (PedidoDeVenda pedidoDeVenda1 in pedidoDeVenda)
                    {
                        // For each report row, the first product-conditions entry with the row's
                        // product id is taken. Rows without a match add nothing.
                        var condigoesProduto = objCondicoes.Where(x => x.IDProduto == Convert.ToInt64(pedidoDeVenda1.IDProduto)).FirstOrDefault();

                        if (condigoesProduto != null)
                        {
                            // A blank line is added only when text already exists. For example,
                            // base "A" followed by product texts "B" and "C" gives "A", blank
                            // line, "B", blank line, "C", and an empty base gives "B", blank line,
                            // "C".
                            if (!string.IsNullOrEmpty(condicoesGerais))
                                condicoesGerais = condicoesGerais + Environment.NewLine + Environment.NewLine;

                            condicoesGerais = condicoesGerais + condigoesProduto.CondicoesGeraisDeVendaProduto;
                        }
                    }
                }

                // The footer's unit value is taken from the first row only.
                decimal valorUndBarter = pedidoDeVenda[0].valorUndComercial;
                relatorioVenda.CreateFooter(posY, condicoesGerais, exibirAssinatura, pedido.assinatura, pedidoDeVenda[0], valorUndBarter);
            }
            finally
            {
                relatorioVenda.EndPDF();
            }

            // Exibe o relatorio
            try
            {
                StartActivity(relatorioVenda.GetIntent());
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem("", "No Application Available to View PDF");
                // Only the barter report also logs the exception when no viewer can be started.
                Utils.SalvaLogErro("medidor.gerarPdf", ex);
            }
        }

        /// <summary>
        /// Same flow as the general report. Its footer combines either product-class conditions or
        /// the general conditions text with the sales-conditions text of the segment linked to each
        /// product class on the order.
        /// </summary>
        private void MontaRelatorioRenridex(Pedido pedido, Configuracao modeloPedidoDeVenda, bool exibirAssinatura)
        {
            // busca dados do pedido
            List<PedidoDeVenda> pedidoDeVenda = this.PedidoDAO.GetDados_PedidoDeVenda(pedido.idPedido, modeloPedidoDeVenda?.valor, this.ExibirSocio);

            if (pedidoDeVenda == null || pedidoDeVenda.Count == 0)
            {
                DCUtils.MostraMensagem("", "Não foi possível recuperar os dados do Pedido selecionado. Por gentileza, entre em contato com o Administrador do Sistema.");
                return;
            }

            // monta relatorio
            RelatorioPedidoDeVendaRenridex relatorioVenda = new RelatorioPedidoDeVendaRenridex(this, string.Format("Pedido_{0}A.pdf", pedido.codigo));
            relatorioVenda.BeginPDF();
            try
            {
                // Cabeçalho
                Configuracao configTitulo = this.ConfiguracaoDAO.GetConfiguracao(ConfiguracaoRelatorioPedidoDeVenda.CHAVE_TITULO);
                string titulo = this.SubstituiNomenclatura(configTitulo?.valor) ?? this.Resources.GetString(Resource.String.titulo_relatorio_padrao);
                Configuracao configSubtitulo = this.ConfiguracaoDAO.GetConfiguracao(ConfiguracaoRelatorioPedidoDeVenda.CHAVE_SUBTITULO);
                string subtitulo = this.SubstituiNomenclatura(configSubtitulo?.valor) ?? string.Empty;
                relatorioVenda.CreateReportHeader(titulo.ToUpper(), subtitulo.ToUpper(), pedidoDeVenda[0]);

                // Itens do pedido
                float posY = relatorioVenda.PosicaoY;
                foreach (PedidoDeVenda pedidoDeVendaItem in pedidoDeVenda)
                {
                    posY = relatorioVenda.AdicionaLinhaValoresXY(pedidoDeVendaItem, posY, 20);
                }

                // Rodapé
                string condicoesGerais = string.Empty; //Considerações Gerais
                // Class conditions are used only when the setting converts to exactly 1. A missing
                // setting becomes "0", which leads to the else branch.
                if (decimal.One == Convert.ToDecimal(this.ConfiguracaoDAO.GetConfiguracao(ConfiguracaoRelatorioPedidoDeVenda.CHAVE_EXIBIRCONDICOESGERAISCLASSEPRODUTO)?.valor ?? "0"))
                {
                    // The class-level count falls back to 1 when the setting is missing or empty.
                    var nivel = this.ConfiguracaoDAO.GetConfiguracao(DCConfiguracao.NUMERO_NIVEIS_CLASSES)?.valor ?? "1";//CONFIGURAÇÃO PARA DEFINIR O NUMERO DE NIVEIS DA CLASSE 

                    condicoesGerais = PedidoDAO.ConsideracoesGeraisClasseProdutoPaiDosItens(pedido.idPedido, Convert.ToInt32(String.IsNullOrEmpty(nivel) ? "1" : nivel));
                    // When the classes yield no text, the general sales conditions setting is used
                    // instead.
                    if (string.IsNullOrEmpty(condicoesGerais))
                        condicoesGerais = this.ConfiguracaoDAO.GetConfiguracao(ConfiguracaoRelatorioPedidoDeVenda.CHAVE_CONDICOESGERAISDEVENDA)?.valor;
                }
                else
                {
                    condicoesGerais = this.ConfiguracaoDAO.GetConfiguracao(ConfiguracaoRelatorioPedidoDeVenda.CHAVE_CONDICOESGERAISDEVENDA)?.valor;
                }

                // Each distinct product class on the order is looked up once, however many rows
                // share it.
                var RetornarClasses = pedidoDeVenda.Select(x => Convert.ToInt64(x.IDClasseDeProduto)).Distinct().ToList();

                foreach (var itemClasse in RetornarClasses)
                {
                    // The group-selector level is read on every loop pass and falls back to 1 when
                    // DCExtension.ToInt returns null.
                    int NumeroNivelDoSeletorDeGrupo = DCExtension.ToInt(this.ConfiguracaoDAO.GetValorConfiguracao(DCConfiguracao.NIVEL_SELETORDEGRUPO)) ?? 1;
                    var Classe = new CRM.Regras.regras.ClasseDeProdutoBO().GetClasseComSuperiores(NumeroNivelDoSeletorDeGrupo, itemClasse);
                    // The superior class ids come as one '|'-separated string. Blank parts are
                    // dropped and the rest are joined with commas, so "|12|34|" becomes "12,34".
                    var getSegmento = new CRM.Regras.regras.SegmentoCondicaoGeralVendaBO().GetByListIDClasseDeProduto(string.Join(",", Classe.Superiores.Split('|').Where(z => !string.IsNullOrWhiteSpace(z))));
                    if (getSegmento != null)
                    {
                        // Each segment found adds a line break and then its text, so a null
                        // starting text is simply followed by the appended lines.
                        condicoesGerais += Environment.NewLine;
                        condicoesGerais += getSegmento.CondicoesGeraisPedidoDeVenda;
                    }
                }

                relatorioVenda.CreateFooter(posY, condicoesGerais, exibirAssinatura, pedido.assinatura, pedidoDeVenda[0]);
            }
            finally
            {
                relatorioVenda.EndPDF();
            }

            // Exibe o relatorio
            try
            {
                StartActivity(relatorioVenda.GetIntent());
            }
            catch (Exception)
            {
                DCUtils.MostraMensagem("", "No Application Available to View PDF");
            }
        }

        /// <summary>
        /// Replaces the nomenclature placeholders in a configured text with the terms MobileContext
        /// returns. A null or empty input returns null, which is what lets callers use ?? to fall
        /// back to a default.
        /// </summary>
        private string SubstituiNomenclatura(string texto)
        {
            if (string.IsNullOrEmpty(texto)) { return null; }

            // Each placeholder is replaced only when present. For example,
            // "{{NOMENCLATURA_FILIAL}} responsável" gets its first token replaced by the branch
            // nomenclature, and the rest is kept.
            if (texto.Contains("{{NOMENCLATURA_PARCEIRO_GERAL}}"))
                texto = texto.Replace("{{NOMENCLATURA_PARCEIRO_GERAL}}", MobileContext.Instance.getNomenclaturaProdutor(this.Resources.GetString(Resource.String.parceiros)));

            if (texto.Contains("{{NOMENCLATURA_PARCEIROS_GERAL}}"))
                texto = texto.Replace("{{NOMENCLATURA_PARCEIROS_GERAL}}", MobileContext.Instance.getNomenclaturaProdutores(this.Resources.GetString(Resource.String.parceiros)));

            if (texto.Contains("{{NOMENCLATURA_PARCEIRO_ASSTECNICA}}"))
                texto = texto.Replace("{{NOMENCLATURA_PARCEIRO_ASSTECNICA}}", MobileContext.Instance.getNomenclaturaProdutorAT(this.Resources.GetString(Resource.String.parceiros)));

            if (texto.Contains("{{NOMENCLATURA_PARCEIROS_ASSTECNICA}}"))
                texto = texto.Replace("{{NOMENCLATURA_PARCEIROS_ASSTECNICA}}", MobileContext.Instance.getNomenclaturaProdutoresAT(this.Resources.GetString(Resource.String.parceiros)));

            if (texto.Contains("{{NOMENCLATURA_FILIAL}}"))
                texto = texto.Replace("{{NOMENCLATURA_FILIAL}}", MobileContext.Instance.getNomenclaturaFilial(this.Resources.GetString(Resource.String.filiais)));

            if (texto.Contains("{{NOMENCLATURA_FILIAIS}}"))
                texto = texto.Replace("{{NOMENCLATURA_FILIAIS}}", MobileContext.Instance.getNomenclaturaFiliais(this.Resources.GetString(Resource.String.filiais)));

            return texto;
        }

        /// <summary>
        /// Builds a Sim/Não dialog on Start.currentActivity with the custom view for the report
        /// options. When both handlers are null it shows a single OK button instead.
        /// </summary>
        public void abreConfirmacaoCustom(String Title, String Mensagem, EventHandler<DialogClickEventArgs> eventoSim, EventHandler<DialogClickEventArgs> eventoNao, Boolean permitirFechar = false, Boolean exibirCancelar = false, Boolean permitirAssinar = false)
        {

            AlertDialog.Builder alertBuilder = new AlertDialog.Builder(Start.currentActivity); //Inicio
            // With permitirFechar false, the default, the dialog cannot be dismissed with back or
            // an outside touch, so the user has to choose a button.
            alertBuilder.SetCancelable(permitirFechar);
            alertBuilder.SetTitle(Title);
            alertBuilder.SetMessage(Mensagem);
            using (View promptsView = LayoutInflater.Inflate(Resource.Layout.dialog_custom_consulta_vendas, null))
            {
                // Only the barter checkbox text changes here; the partner-member checkbox keeps
                // its layout text.
                if (permitirAssinar)
                {
                    var checkboxIncluirBarter = promptsView.FindViewById<CheckBox>(Resource.Id.ck_somentebartercrm);
                    var checkBoxExibirSocio = promptsView.FindViewById<CheckBox>(Resource.Id.ck_socio);

                    checkboxIncluirBarter.Text = GetString(Resource.String.includecrm);
                }

                alertBuilder.SetView(promptsView);

                if (eventoSim == null && eventoNao == null)
                    alertBuilder.SetPositiveButton(Resource.String.ok, delegate (Object sender, DialogClickEventArgs args)
                    {
                        if (sender is AlertDialog dlg)
                            dlg.Dismiss();

                        alertBuilder = null; //Finaliza
                    });
                else
                {
                    // The neutral cancel button is added only on request and calls no caller
                    // handler.
                    if (exibirCancelar)
                        alertBuilder.SetNeutralButton(Resource.String.cancelar, delegate (Object sender, DialogClickEventArgs args)
                        {
                            if (sender is AlertDialog dlg)
                                dlg.Dismiss();

                            alertBuilder = null; //Finaliza
                        });

                    // Combining the built-in delegate with eventoSim through + runs the built-in
                    // one first, then the caller's. A null eventoSim leaves only the built-in
                    // handler. The built-in handler disables Não before dismissing.
                    alertBuilder.SetPositiveButton(Resource.String.sim,
                        new EventHandler<DialogClickEventArgs>(delegate (Object sender, DialogClickEventArgs args)
                        {
                            ((AlertDialog)sender).GetButton((int)DialogButtonType.Negative).Enabled = false;

                            if (sender is AlertDialog dlg)
                                dlg.Dismiss();

                            alertBuilder = null; //Finaliza
                        }) + eventoSim);

                    // Mirrors the Sim button: it disables Sim, dismisses the dialog and then runs
                    // eventoNao when one is given.
                    alertBuilder.SetNegativeButton(Resource.String.nao,
                        new EventHandler<DialogClickEventArgs>(delegate (Object sender, DialogClickEventArgs args)
                        {
                            ((AlertDialog)sender).GetButton((int)DialogButtonType.Positive).Enabled = false;

                            if (sender is AlertDialog dlg)
                                dlg.Dismiss();

                            alertBuilder = null; //Finaliza
                        }) + eventoNao);
                }
                alertBuilder.Create().Show();
            }
        }

        /// <summary>
        /// Every return from a started activity ends with the filter hash set to 0 and the list
        /// queried again. A successful signature result (201 with Ok) first reloads the stored
        /// order and builds its report.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (requestCode == 201 && resultCode == Result.Ok)
            {
                // The order is fetched again by partner, the current date field and code, with an
                // empty status, so its fresh data, including the new signature, is used for the
                // report. The first match is taken.
                this.Pedido = this.PedidoDAO.GetListPedidos(Pedido.idParceiro, ovTXT_DataInicio.Text.ParseDateTime()?.Date, null, Pedido.codigo, "").FirstOrDefault();
                // The signature flag is true here, since this path is reached only after a
                // signature was collected.
                gerarPedidoDeVenda(this.Pedido, true);
            }

            // Zero never matches a stored hash by chance here, so the next PreencheListVendas call
            // always queries again.
            CONTROLE_HASH_PARAMETROS = 0;
            PreencheListVendas();
        }
    }
}
