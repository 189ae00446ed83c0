/*
 * Repeats a stored order as a new one, and holds the edit, approval, freight-grouping and
 * interest-rate rules around it, all working on the static RegraPedido.pedido shared across this
 * partial class. Repetir loads the source order, gives it a new id, a new code and today's date,
 * and reprices each item against the price tables. It drops items that fail the price checks and
 * collects blocking reasons into pedido.regraBloqueio. It sets RegraPedido.pedido before saving,
 * so PedidoPodeSerEditado and validaDataVencimentoDataAtendimento see the repeated order and its
 * repetindoPedido flag. recuperaItemPedido spreads freight values over industrialized items, and
 * the getTaxa methods turn a payment condition's average term into an adjustment rate.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using CRM_Mobile.Domain;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.regras.geral;
using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.domain.vendedor;
using com.pelnedex.crm.domain.itemtabelapreco;
using com.pelnedex.crm.domain.condicaopagamento;
using com.pelnedex.crm.domain.tiponegociacao;
#endregion

namespace com.pelnedex.crm.arquitetura.regras.pedido
{
    public partial class RegraPedido
    {
        #region Validações

        /// <summary>
        /// Verifica se foram informados vencimentos para o pedido
        /// </summary>
        public static bool ExistemVencimentosNoPedido(long idPedido, bool notificarUsuario = true)
        {
            if (!PedidoPodeSerEditado())
            {
                //O usuário não pode editar o pedido, por esse motivo nenhuma validação é feita.
                return true;
            }

            // The due dates are read by the id of the static RegraPedido.pedido, so the idPedido
            // argument does not change what is checked.
            List<PedidoVencimento> vencimentos = pedidoVencimentoDAO.GetPorIDPedido(RegraPedido.pedido.idPedido);

            // A null list and an empty list are treated the same, and either one fails the check.
            if (vencimentos == null || vencimentos.Count == 0)
            {
                // With notificarUsuario false the method only reports the result, so callers can
                // test silently without adding a validation message.
                if(notificarUsuario)
                    RegraGeral.AddMensagemValidacao("Informe os Vencimentos do Pedido.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Follows the same pattern as ExistemVencimentosNoPedido, applied to the order's items. It
        /// passes when the order cannot be edited, and fails, with an optional message, when the
        /// current static order has no items.
        /// </summary>
        public static bool ExistemItensNoPedido(long idPedido, bool notificarUsuario = true)
        {
            if (!PedidoPodeSerEditado())
            {
                //O usuário não pode editar o pedido, por esse motivo nenhuma validação é feita.
                return true;
            }

            // Like the due-date check, this reads items by RegraPedido.pedido.idPedido, not by the
            // argument.
            List<ItemPedido> itensPedido = itemPedidoDAO.GetPorIDPedido(RegraPedido.pedido.idPedido);

            if (itensPedido == null || itensPedido.Count == 0)
            {
                if(notificarUsuario)
                    RegraGeral.AddMensagemValidacao("Informe os Itens do Pedido.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Asks etapaProcessoDAO whether the given negotiation type is approved directly within the
        /// order-approval process configured under PARAM_IDPROCESSO_APROVACAOPEDIDOS.
        /// </summary>
        public static bool TipoNegociacaoAprovacaoDireta(TipoNegociacao tipoNegociacao)
        {
            try
            {
                Configuracao configuracao = configuracaoDAO.GetConfiguracao(DCConfiguracao.PARAM_IDPROCESSO_APROVACAOPEDIDOS);
                // The value is parsed with Convert.ToInt32. A missing row or an empty value gives
                // null, and an unparsable value throws into the catch below.
                long? idProcessoAprovacaoPedido = configuracao != null && !configuracao.valor.IsNullOrEmpty() ? Convert.ToInt32(configuracao.valor) : (long?)null;
                if (!idProcessoAprovacaoPedido.HasValue)
                {
                    return false;
                }
                return etapaProcessoDAO.TipoNegociacaoAprovacaoDireta(idProcessoAprovacaoPedido.Value, tipoNegociacao.idTipoNegociacao);
            }
            catch
            {
                // Any exception, including from a null tipoNegociacao or a bad configuration
                // value, yields false, so a failure reads as not direct approval.
                return false;
            }
        }
        #endregion

        #region public Methods
        /// <summary>
        /// Returns (true, new order id) once the new order header is saved, and (false, -1) when
        /// the header save fails or anything throws; problems with single items only add messages.
        /// With manterDescontosEComissoes false, discounts, commissions, premiums and agent data
        /// are cleared on every copied item before repricing.
        /// </summary>
        public static Tuple<bool, long> Repetir(long idPedido, bool manterDescontosEComissoes = false)
        {
            try
            {
                bool PEDIDO_BLOQUEADO = false;
                try
                {
                    // Only the exact string "1" turns blocking on. Any other value, or a failure
                    // reading the parameter, starts the repeated order unblocked.
                    PEDIDO_BLOQUEADO = DCParametro.getParameterValue("PEDIDO_BLOQUEADO") == "1";
                }
                catch
                {
                    PEDIDO_BLOQUEADO = false;
                }

                long? idProcessoAprovacaoPedidos = null;
                decimal? descontoMinimoPorProcesso = null;
                try
                {
                    // If the configuration row is missing or its value does not parse, the catch
                    // leaves both approval values null, which turns off the discount-under-review
                    // and premium checks further down.
                    string sidProcessoAprovacaoPedidos = configuracaoDAO.GetConfiguracao(DCConfiguracao.PARAM_IDPROCESSO_APROVACAOPEDIDOS).valor;
                    idProcessoAprovacaoPedidos = Convert.ToInt32(sidProcessoAprovacaoPedidos);
                    if (idProcessoAprovacaoPedidos.HasValue)
                    {
                        // An item discount above descontoMinimoPorProcesso sends the order into
                        // approval analysis below.
                        descontoMinimoPorProcesso = etapaProcessoDAO.findDescontoMinimoPorIDProcesso(idProcessoAprovacaoPedidos.Value);
                    }
                }
                catch
                {
                    idProcessoAprovacaoPedidos = null;
                    descontoMinimoPorProcesso = null;
                }

                Pedido pedidoOriginal = pedidoDAO.GetPorID(idPedido);
                // pedido and pedidoOriginal refer to the same object, so every change below edits
                // the loaded order in memory.
                Pedido pedido = pedidoOriginal;
                pedido.idPedido = DralaTra.getInstance().getNextID("PEDIDO");
                // The code is the absolute id followed by "P"; for example, id -57 gives "57P".
                pedido.codigo = Math.Abs(pedido.idPedido).ToString() + "P";
                // The old registration date is kept as the base for shifting the delivery dates of
                // the order and its items.
                DateTime dataRelativo = pedido.dataCadastro.Date;
                pedido.dataCadastro = Contexto.Instance.DataHoraAtual.Date;
                if (pedido.dataEntrega != null)
                {
                    // The offset is taken as delivery minus registration, then added to today, so
                    // a delivery 5 days after the old registration lands 5 days after today.
                    TimeSpan diferencaData = (pedido.dataEntrega.Value.Date - dataRelativo.Date);
                    pedido.dataEntrega = (pedido.dataCadastro + diferencaData).Date;
                }
                List<Parceiro> parceirosDoUsuarioSuperior = parceiroDAO.findParceirosDoUsuarioSuperior(pedido.idParceiro);
                // A partner outside the user's portfolio only adds a warning, and the repeat
                // continues.
                if (parceirosDoUsuarioSuperior == null || parceirosDoUsuarioSuperior.Count == 0)
                {
                    RegraGeral.AddMensagemValidacao(string.Format("O {0} {1} não faz parte da sua carteira.",
                        MobileContext.Instance.getNomenclaturaProdutor("Parceiro"), pedido.parceiro_nome));
                }
                pedido.sincronizado = false;
                pedido.finalizado = false;
                // Blocked and approved start as opposites, set from the parameter. The item checks
                // and the margin check below can only move the order to blocked, never back.
                pedido.bloqueado = PEDIDO_BLOQUEADO;
                pedido.aprovado = !PEDIDO_BLOQUEADO;
                List<string> regraBloqueios = new List<string>();
                if (PEDIDO_BLOQUEADO)
                {
                    regraBloqueios.Add("PARÂMETRO PEDIDO_BLOQUEADO HABILITADO");
                }
                pedido.atendido = false;
                pedido.parcialmenteAtendido = false;
                pedido.cancelado = false;
                try
                {
                    string enviarExpedicao = DCParametro.getParameterValue("ENVIAR_EXPEDICAO");
                    // integrado becomes -1 when ENVIAR_EXPEDICAO is "1", and 0 otherwise,
                    // including when reading the parameter throws.
                    pedido.integrado = enviarExpedicao == "1" ? -1 : 0;
                }
                catch
                {
                    pedido.integrado = 0;
                }
                pedido.expedido = null;


                // The seller is found by the current attendance start date, so
                // RegraAtendimento.atendimento must be set before Repetir is called.
                Vendedor vendedor = vendedorDAO.findVendedor(RegraAtendimento.atendimento.dataInicio);
                List<ItemPedido> itensPedido = itemPedidoDAO.GetPorIDPedido(idPedido);
                List<int> indexItensIgnorados = new List<int>();
                // Items are edited in place and failures are only recorded as indexes, because
                // removing from itensPedido inside this foreach would throw.
                foreach (ItemPedido item in itensPedido)
                {
                    item.idPedido = pedido.idPedido;
                    item.origem = "Item Repetido";
                    // The stored rate is a percentage and the item's save scales a fraction to
                    // it, so it is read back as a fraction, as the order screens do.
                    item.taxaPostergacaoAntecipacao = item.taxaPostergacaoAntecipacao / 100;

                    #region Busca Valores de Desconto e Comissão
                    long idProduto = Convert.ToInt32(item.idProduto);
                    decimal quantidade = item.quantidade;
                    decimal percentualDesconto = item.percentualDesconto;
                    decimal percentualComissao = item.percentualComissao;
                    decimal? percentualPremiacao = item.percentualPremiacao;
                    decimal? valorPremiacao = item.valorPremiacao;
                    long? idAgente = item.idAgente;
                    decimal? valorComissaoAgente = item.valorComissaoAgente;
                    if (!manterDescontosEComissoes)
                    {
                        percentualDesconto = 0;
                        percentualComissao = 0;
                        percentualPremiacao = null;
                        valorPremiacao = null;
                        idAgente = null;
                        valorComissaoAgente = null;
                    }
                    long? IDItemTabelaDePreco = item.idItemTabelaDePreco;

                    decimal valorLiquidoUnitario = item.valorLiquidoUnitario;

                    decimal? valorTabelaPreco = item.valorItemTabelaPreco;
                    decimal? descontoMaximo = item.descontoMaximo;
                    // These are the bounds used when no price table row is applied: the smaller
                    // and larger of the stored table price and the net price. For example, table
                    // 10.00 and net 9.50 give min 9.50 and max 10.00; the net price is used for
                    // both when the table price is null.
                    decimal? precoMinimo = Math.Min(item.valorItemTabelaPreco ?? item.valorLiquidoUnitario, item.valorLiquidoUnitario);
                    decimal? precoMaximo = Math.Max(item.valorItemTabelaPreco ?? item.valorLiquidoUnitario, item.valorLiquidoUnitario);
                    decimal? percentualPremiacaoItemTabelaDePreco = item.percentualPremiacaoItemTabelaDePreco;
                    decimal? valorPremiacaoItemTabelaDePreco = item.valorPremiacaoItemTabelaDePreco;

                    // produtoSempreco is true only when the seller may sell unpriced products and
                    // the item had no price table row. Such items skip all repricing and keep
                    // their stored values.
                    bool produtoSempreco = (IDItemTabelaDePreco == null && vendedor.vendeProdutoSemPreco);

                    // Sellers who cannot sell without a price must find a current price table row
                    // for the product and the order's payment condition.
                    if (!vendedor.vendeProdutoSemPreco)
                    {
                        #region Verifica se o Produto está disponível na Tabela de Preços
                        List<ItemTabelaPreco> tabelasDeProduto = tabelaPrecoDAO.findTabelaPrecoPorVendedorProdutoCondicaoDePagamentoPedido(idProduto, pedido.idCondicaoPagamento);

                        // For associated partners, every returned row's preco is replaced by
                        // precoCooperado, so the cooperative price drives both selection and
                        // pricing.
                        if (tabelasDeProduto != null && parceiroAssociadoDAO.IsParceiroAssociado(pedido.idParceiro))
                        {
                            foreach (ItemTabelaPreco item1 in tabelasDeProduto)
                            {
                                item1.preco = item1.precoCooperado;
                            }
                        }
                        if (tabelasDeProduto == null || tabelasDeProduto.Count == 0)
                        {
                            RegraGeral.AddMensagemValidacao(string.Format(
                                "O produto {0} não possui Tabela de Preço vigente para a Condição de Pagamento selecionada e, portanto, não foi adicionado ao Pedido.",
                                item.produto));
                            // IndexOf finds the item's position in the list as loaded; the removal
                            // happens after the loop.
                            indexItensIgnorados.Add(itensPedido.IndexOf(item));
                            continue;
                        }
                        #endregion
                        ItemTabelaPreco produtoSelecionado = null;
                        if (IDItemTabelaDePreco != null)
                        {
                            // If the item's original table row is no longer among the current
                            // rows, produtoSelecionado stays null.
                            produtoSelecionado = tabelasDeProduto.Where(t => t.IDItemTabelaDePreco == IDItemTabelaDePreco.Value).FirstOrDefault();
                        }
                        else
                        {
                            // Items without a table row take the cheapest current row.
                            produtoSelecionado = tabelasDeProduto.OrderBy(s => s.preco).FirstOrDefault();
                        }

                        // When the original row is not current, the item gets a new id and is kept
                        // with its stored prices, skipping repricing and the block checks.
                        if (produtoSelecionado == null)
                        {
                            item.idItemPedido = DralaTra.getInstance().getNextID("ITEMPEDIDO");
                            continue;
                        }

                        IDItemTabelaDePreco = produtoSelecionado.IDItemTabelaDePreco;
                        valorTabelaPreco = produtoSelecionado.preco;
                        // Missing premiums in the table row become 0, so any item premium above
                        // zero counts as exceeding it below.
                        percentualPremiacaoItemTabelaDePreco = produtoSelecionado.percentualPremiacao ?? 0;
                        valorPremiacaoItemTabelaDePreco = produtoSelecionado.valorPremiacao ?? 0;
                        descontoMaximo = produtoSelecionado.descontoMaximo;
                        precoMinimo = produtoSelecionado.precoMinimo;
                        precoMaximo = produtoSelecionado.precoMaximo;

                    }

                    if (!produtoSempreco)
                    {
                        // Worked example: table price 50, quantity 4 and discount 10% give gross
                        // 200 and discount value 20. Commission is taken on the same 200 gross,
                        // and the net unit price is 45.
                        decimal valorTotalBruto = ((decimal)valorTabelaPreco) * quantidade;
                        decimal valorTotalDesconto = valorTotalBruto * (percentualDesconto / 100);
                        decimal valorTotalComissao = valorTotalBruto * (percentualComissao / 100);

                        valorLiquidoUnitario = (decimal)valorTabelaPreco - ((decimal)valorTabelaPreco * (percentualDesconto / 100));

                        // In C#, a comparison against a null precoMinimo or precoMaximo is false,
                        // so a missing bound skips its check.
                        if (valorLiquidoUnitario < precoMinimo)
                        {
                            RegraGeral.AddMensagemValidacao(string.Format("O valor unitário do produto {0} é inferior ao preço mínimo estipulado na Tabela de Preço e, portanto, não foi adicionado ao Pedido.",
                                item.produto));
                            indexItensIgnorados.Add(itensPedido.IndexOf(item));
                            continue;
                        }
                        if (valorLiquidoUnitario > precoMaximo)
                        {
                            RegraGeral.AddMensagemValidacao(string.Format("O valor unitário do produto {0} é superior ao preço máximo estipulado na Tabela de Preço e, portanto, não foi adicionado ao Pedido.",
                                item.produto));
                            indexItensIgnorados.Add(itensPedido.IndexOf(item));
                            continue;
                        }

                        // The discount percentage of the line is compared against descontoMaximo,
                        // and exceeding it blocks the order instead of dropping the item.
                        if (percentualDesconto > descontoMaximo)
                        {
                            pedido.aprovado = false;
                            pedido.bloqueado = true;
                            string bloqueio = "ITEM COM DESCONTO SUPERIOR AO MÁXIMO DA TABELA DE PREÇO";
                            if (!regraBloqueios.Contains(bloqueio))
                            {
                                regraBloqueios.Add(bloqueio);
                            }
                        }
                        // Each blocking reason enters regraBloqueios once, and its message is
                        // added only the first time, so several items over the limit produce one
                        // message.
                        if (idProcessoAprovacaoPedidos.HasValue && descontoMinimoPorProcesso.HasValue && percentualDesconto > descontoMinimoPorProcesso.Value)
                        {
                            pedido.aprovado = false;
                            pedido.bloqueado = true;
                            string bloqueio = "ITEM COM DESCONTO SOB ANÁLISE";
                            if (!regraBloqueios.Contains(bloqueio))
                            {
                                regraBloqueios.Add(bloqueio);
                                RegraGeral.AddMensagemValidacao("O Percentual de Desconto do Item é superior ao Desconto Mínimo configurado no Processo de Aprovação de Pedidos. O Pedido será Bloqueado.");
                            }
                        }
                        if (idProcessoAprovacaoPedidos.HasValue)
                        {
                            // Blocks when the item's premium value or percentage exceeds the
                            // table's, provided at least one of the item's premiums is set. A null
                            // item value counts as 0, and a null percentage makes its comparison
                            // false.
                            bool exibirBloqueioPremiacao = ((valorPremiacao.GetValueOrDefault() > valorPremiacaoItemTabelaDePreco) || (percentualPremiacao > percentualPremiacaoItemTabelaDePreco)) && (valorPremiacao.HasValue || percentualPremiacao.HasValue);
                            if (exibirBloqueioPremiacao)
                            {
                                pedido.aprovado = false;
                                pedido.bloqueado = true;
                                string bloqueio = "ITEM COM PREMIAÇÃO SUPERIOR AO ESTIPULADO NA TABELA DE PREÇO";
                                if (!regraBloqueios.Contains(bloqueio))
                                {
                                    regraBloqueios.Add(bloqueio);
                                    RegraGeral.AddMensagemValidacao("O Percentual ou Valor de Premiação é superior ao estipulado na Tabela de Preço selecionada. O Pedido será Bloqueado.");
                                }
                            }
                        }
                        // total uses the net unit price, so the example above gives 45 × 4 = 180,
                        // while valorDesconto stays based on the gross.
                        valorTotalBruto = valorLiquidoUnitario * quantidade;
                        item.idItemTabelaDePreco = null;
                        if (IDItemTabelaDePreco.HasValue)
                            item.idItemTabelaDePreco = (long)IDItemTabelaDePreco;
                        item.valorItemTabelaPreco = valorTabelaPreco;
                        item.valorLiquidoUnitario = valorLiquidoUnitario;
                        item.percentualDesconto = percentualDesconto;
                        item.valorDesconto = valorTotalDesconto;
                        item.percentualPremiacao = null;
                        if (percentualPremiacao.HasValue)
                            item.percentualPremiacao = (decimal)percentualPremiacao;
                        item.valorPremiacao = null;
                        if (valorPremiacao.HasValue)
                            item.valorPremiacao = (decimal)valorPremiacao;
                        item.percentualPremiacaoItemTabelaDePreco = percentualPremiacaoItemTabelaDePreco;
                        item.valorPremiacaoItemTabelaDePreco = valorPremiacaoItemTabelaDePreco;
                        item.percentualComissao = percentualComissao;
                        item.valorComissao = valorTotalComissao;
                        item.total = valorTotalBruto;
                        item.idAgente = null;
                        if (idAgente.HasValue)
                            item.idAgente = (long)idAgente;
                        item.valorComissaoAgente = null;
                        if (valorComissaoAgente.HasValue)
                            item.valorComissaoAgente = (decimal)valorComissaoAgente;
                        if (item.dataEntrega != null)
                        {
                            // Item delivery dates get the same offset shift as the order's
                            // delivery date, and only for repriced items.
                            TimeSpan diferencaData = (item.dataEntrega.Value.Date - dataRelativo.Date);
                            item.dataEntrega =
                                (pedido.dataCadastro + diferencaData).Date;
                        }
                    }

                    #endregion

                    // Every kept item reaches this line, including those of sellers who sell
                    // unpriced products, and each gets a new id.
                    item.idItemPedido = DralaTra.getInstance().getNextID("ITEMPEDIDO");

                }

                // Removing from the highest index down keeps the lower stored indexes valid; for
                // example, ignored indexes 1 and 3 are removed as 3, then 1.
                foreach (int index in indexItensIgnorados.OrderByDescending(i => i))
                {
                    itensPedido.RemoveAt(index);
                }

                // Only the part before the first '|' of AvaliarMargemDeLucro's result is used, and
                // "BLOQUEIA" blocks the order.
                string margemTratada = AvaliarMargemDeLucro(itensPedido).Split('|')[0];
                if (margemTratada == "BLOQUEIA")
                {
                    pedido.aprovado = false;
                    pedido.bloqueado = true;
                    regraBloqueios.Add("MARGEM DE LUCRO EXCEDIDA");
                }

                pedido.status = pedido.bloqueado == true ? "BLOQUEADO" : "APROVADO";
                // Sorting before joining with CRLF makes the same set of reasons produce the same
                // text whatever the item order, which is the text AtualizaStatus compares.
                regraBloqueios.Sort();
                pedido.regraBloqueio = String.Join("\r\n", regraBloqueios.ToArray());
                pedido.repetindoPedido = true;

                // The static order is replaced before saving because the validation methods in
                // this class, such as PedidoPodeSerEditado and
                // validaDataVencimentoDataAtendimento, read RegraPedido.pedido.
                RegraPedido.pedido = pedido;
                if (!pedidoDAO.Salvar(pedido))
                {
                    RegraGeral.AddMensagemValidacao(
                        "Não foi possível repetir o Pedido selecionado.");
                    return new Tuple<bool, long>(false, -1);
                }
                else
                {
                    // Runs only after the header is saved, using the current attendance's id,
                    // partner and start date.
                    RegraPedido.SalvarOuAtualizar(RegraAtendimento.atendimento.idAtendimento,
                        RegraAtendimento.atendimento.idParceiro, RegraAtendimento.atendimento.dataInicio, false, false);
                }
                // An item failure only adds a message; the method still returns true.
                foreach (ItemPedido itemPedido in itensPedido)
                {
                    // Items are saved only after the header save succeeded, since a failed header
                    // returns before this loop.
                    if (!itemPedidoDAO.Salvar(itemPedido))
                    {
                        RegraGeral.AddMensagemValidacao(
                       string.Format("Não foi possível salvar o Item: {0}", itemPedido.produto));
                    }
                    else
                    {
                        RegraItemPedido.SalvarOuAtualizar(itemPedido, RegraAtendimento.atendimento.idAtendimento, RegraAtendimento.atendimento.idParceiro, RegraAtendimento.atendimento.dataInicio, true);
                    }
                }

                return new Tuple<bool, long>(true, pedido.idPedido);
            }
            catch
            {
                // Any exception in the steps above ends here with (false, -1).
                return new Tuple<bool, long>(false, -1);
            }

        }

        #endregion

        #region validacoes

        /// <summary>
        /// Valida se o usuario pode alterar o pedido
        /// </summary>
        /// <returns>Caso positivo, retorna verdadeiro. Senão, retorna falso.</returns>
        public static bool PedidoPodeSerEditado(bool exibeMensagem = false)
        {
            // A null static order counts as editable.
            if (pedido == null)
            {
                //O objeto pedido é nulo. Por esse motivo, nenhuma validação é feita.
                return true;
            }
            // With PEDIDO_FINALIZAR_DIGITACAO on, only finalizado blocks editing and sincronizado
            // is ignored; with it off, only sincronizado blocks.
            if (PEDIDO_FINALIZAR_DIGITACAO)
            {
                if (pedido.finalizado)
                {
                    if (exibeMensagem)
                        RegraGeral.AddMensagemValidacao(String.Format("O Pedido {0} está Finalizado e não pode ser Editado.", pedido.codigo));
                    return false;
                }
                return true;
            }
            if (pedido.sincronizado)
            {
                if (exibeMensagem)
                    RegraGeral.AddMensagemValidacao(String.Format("O Pedido {0} está Sincronizado e não pode ser Editado.", pedido.codigo));
                return false;
            }
            return true;
        }

        /// <summary>
        /// pedidoRecuperado is compared with the in-memory static order. Only fields that differ
        /// are written, and status and blocking text each go through their own update.
        /// </summary>
        public static void AtualizaStatus(Pedido pedidoRecuperado)
        {
            if (!pedidoRecuperado.aprovado.Equals(pedido.aprovado) || !pedidoRecuperado.bloqueado.Equals(pedido.bloqueado))
            {
                pedidoDAO.UpdateStatus(pedido.idPedido, pedido.aprovado, pedido.bloqueado);
            }

            // Null and empty blocking text are treated as equal, so neither one triggers a write.
            if (!(pedidoRecuperado.regraBloqueio ?? "").Equals(pedido.regraBloqueio ?? ""))
            {
                pedidoDAO.UpdateRegraBloqueio(pedido.idPedido, pedido.regraBloqueio);
            }
        }

        #endregion

        #region frete

        public static bool DevePermitirAcessoFrete()
        {
            return true;
        }

        public static bool PodeAlterarFrete()
        {
            Vendedor vendedor = vendedorDAO.findVendedor(RegraAtendimento.atendimento.dataInicio);
            // A missing seller means freight cannot be changed.
            return vendedor?.alteraFrete ?? false;
        }

        public static void limpaIDAgrupamentos()
        {
            // Clears the grouping ids, so the next geraIDAgrupamento call starts again at 1.
            tempIdAgrupamento.Clear();
        }

        /// <summary>
        /// Gives each distinct combination of freight type, branch and delivery date a sequential
        /// id and reuses it for repeats: keys A, B, A give 1, 2, 1. The id is Count + 1, so ids
        /// follow the number of entries added here since the last limpaIDAgrupamentos.
        /// </summary>
        public static int geraIDAgrupamento(decimal tipofrete, long? idfilial, DateTime? dataentrega)
        {
            // idfilial is stored in the key as decimal?.
            Tuple<decimal, decimal?, DateTime?> chave = new Tuple<decimal, decimal?, DateTime?>(tipofrete, idfilial, dataentrega);
            if (tempIdAgrupamento.ContainsKey(chave))
            {
                return tempIdAgrupamento[chave];
            }

            int ID = tempIdAgrupamento.Count + 1;
            tempIdAgrupamento.Add(chave, ID);

            return ID;
        }

        public static List<ItemPedido> recuperaItemPedido(List<ItemPedido> itens, bool persistirItensNoBanco = true)
        {
            // Returns the list unchanged when there is no payment condition, or when the condition
            // reprocesses base prices by due dates.
            if (condicaoDePagamento == null || condicaoDePagamento.ReprocessarPrecoBaseVencimentos)
            {
                return itens;
            }

            // Freight is spread only when the FOB-industrialized parameter is on and the order is
            // not CIF.
            if (VALOR_FRETE_NO_PRODUTO_INDUSTRIALIZADO_FRETE_FOB == false || pedido.freteCif)
            {
                return itens;
            }

            List<PedidoFrete> pedidoFrete = recuperaPedidoFrete(itens);
            if (pedidoFrete == null)
                return itens;
            
            foreach (PedidoFrete pf in pedidoFrete)
            {
                // Matches industrialized items on delivery date, product and branch. After the
                // early returns above, the branch compared is the item's origin branch, or the
                // context branch when that is null.
                List<ItemPedido> itensModificados = 
                    itens
                        .AsEnumerable()
                        .Where(
                            i =>
                                i.dataEntrega.Equals(pf.DataEntrega)
                                    && (VALOR_FRETE_NO_PRODUTO_INDUSTRIALIZADO_FRETE_FOB && !pedido.freteCif && i.industrializado ? i.idFilialOrigem ?? MobileContext.Instance.getIdFilial() : i.idFilialEntrega).Equals(pf.IDFilial)
                                    && i.idProduto.Equals(pf.IDProduto)
                                    && i.industrializado)
                        .ToList();

                if (itensModificados.Count == 0) continue;

                // The total is at least 1, so the division below never divides by zero; a total
                // quantity of 0.4, for example, becomes 1.
                decimal quantidadeTotalItens =
                    Math.Max(
                        itensModificados.Sum(
                            drip => Convert.ToDecimal(drip.quantidade)),
                        1);

                // Freight is summed over the rows of the same product, date and branch.
                decimal valorFreteTotal =
                    pedidoFrete
                        .Where(i => i.IDProduto == pf.IDProduto && i.DataEntrega.Equals(pf.DataEntrega) && i.IDFilial.Equals(pf.IDFilial))
                        .Sum(drip => drip.Valor ?? 0);

                foreach (ItemPedido ip in itensModificados)
                {
                    // This is the item's share of the total quantity, used only to zero the
                    // freight of items whose share rounds to 0.
                    decimal percentualQuantdadeProduto =
                        RegraGeral.ajustaValor(ip.quantidade / quantidadeTotalItens);
                    // Every unit carries the same freight: total freight 100 over quantities 30
                    // and 20 gives 100 / 50 = 2 per unit for both items.
                    ip.valorFreteUnitario =
                        (percentualQuantdadeProduto == 0)
                            ? 0
                            : RegraGeral.ajustaValor(valorFreteTotal / quantidadeTotalItens);
                    // total is recalculated from valorItemUnitario and quantity, rounded through
                    // RegraGeral.ajustaValor.
                    ip.total = RegraGeral.ajustaValor(ip.valorItemUnitario * ip.quantidade);

                    if (persistirItensNoBanco)
                    {
                        // Items carrying freight are marked read-only (1) when saved. With
                        // persistirItensNoBanco false, only the in-memory values change.
                        ip.somenteLeitura = ( ip.valorFreteUnitario > 0 ? 1 : 0 );
                        itemPedidoDAO.Salvar(ip);
                    }
                }
            }

            // The same list is returned, with its matching items modified in place.
            return itens;
        }

        #endregion

        #region dataVencimentoParcelaUnica

        public static DateTime? dataVencimentoParcelaUnica { get; set; }

        public static double? taxa { get; set; }

        public static bool validaDataVencimentoDataAtendimento(DateTime? dataDeVencimento, DateTime dataInicioAtendimento)
        {
            // A due date before the attendance start fails for any order, and a null due date
            // passes.
            if (dataDeVencimento.HasValue && dataDeVencimento.Value.Date < dataInicioAtendimento.Date)
            {
                RegraGeral.AddMensagemValidacao("A Data de Vencimento do Pedido não pode ser anterior à Data de Início do Atendimento.");
                return false;
            }

            //Regra para novos pedidos ou pedidos que foram repetidos
            if (pedido.novo || pedido.repetindoPedido)
            {
                // New or repeated orders also cannot be due before today. The full value is
                // compared with today's date at midnight, so any time today passes.
                if (dataDeVencimento != null && dataDeVencimento.HasValue)
                {
                    if (dataDeVencimento.Value < Contexto.Instance.DataHoraAtual.Date)
                    {
                        RegraGeral.AddMensagemValidacao("A Data de Vencimento do Pedido não pode ser anterior à data de hoje.");
                        return false;
                    }
                }
            }

            return true;
        }

        private static double getTaxaJuroSimples(decimal taxaJuroDiaria, decimal numeroDeDias)
        {
            // Simple-interest factor, 1 + rate × days; for example, 0.001 daily over 30 days gives
            // 1.03.
            return 1d + ((double)taxaJuroDiaria * (double)numeroDeDias);
        }

        private static double getTaxaJuroComposto(decimal taxaJuroDiaria, decimal numeroDeDias)
        {
            // Compound factor, (1 + rate)^days; for example, 0.001 daily over 30 days gives about
            // 1.0304.
            return Math.Pow((1d + (double)taxaJuroDiaria), (double)numeroDeDias);
        }

        public static double getTaxaJurosComercial(decimal descontoDeAntecipacao, decimal numeroDeDiasParaOCalculoDeJurosOuDesconto)
        {
            // Turns a monthly percentage into a daily factor by the 30th root, then raises it to
            // the number of days; for example, 3% over 30 days gives 1.03.
            double numerador = Math.Pow(Math.Pow((double)(descontoDeAntecipacao / 100M) + 1, 1 / 30d), (double)numeroDeDiasParaOCalculoDeJurosOuDesconto);
            // This equals 1/numerador − 1, a negative discount rate: 1/1.03 − 1 ≈ −0.0291.
            return -1d - (-1d / numerador);
        }

        private static double getTaxaAjustePorPrazoMedio(CondicaoDePagamento condicaoDePagamento, decimal prazoMedioDasParcelasDoPedido)
        {
            // Orders flagged naoAplicarJuros get no adjustment.
            if (pedido.naoAplicarJuros)
                return 0;

            double juros = 0;

            // Without JurosSobrePrazoMedio the rate stays 0.
            if (condicaoDePagamento.JurosSobrePrazoMedio)
            {
                decimal prazoMedio = condicaoDePagamento.prazoMedio.Value;
                // This is the distance in days between the averages; for example, an order average
                // of 45 and a condition average of 30 give 15.
                decimal numeroDiasPrazoMedioPedido = Math.Abs(prazoMedioDasParcelasDoPedido - prazoMedio);
                if (prazoMedioDasParcelasDoPedido > prazoMedio && condicaoDePagamento.acrescimoPostergacao > 0)
                {
                    // Postponement subtracts the tolerance, giving 15 − 5 = 10 with a tolerance of
                    // 5. A set PrazoInicialCobrancaJuros replaces that result with the order
                    // average minus the start, for example 45 − 20 = 25, ignoring the tolerance.
                    numeroDiasPrazoMedioPedido = numeroDiasPrazoMedioPedido - (decimal)condicaoDePagamento.toleranciaDiasVencimento.GetValueOrDefault();
                    if (condicaoDePagamento.PrazoInicialCobrancaJuros.HasValue)
                        numeroDiasPrazoMedioPedido = prazoMedioDasParcelasDoPedido - condicaoDePagamento.PrazoInicialCobrancaJuros.Value;
                    if (numeroDiasPrazoMedioPedido < 0)
                        numeroDiasPrazoMedioPedido = 0;

                    decimal taxaJuroDiaria = RegraPedido.getTaxaJuroDiaria((decimal)condicaoDePagamento.acrescimoPostergacao);
                    // Postponement returns factor − 1, a positive surcharge rate.
                    juros = (condicaoDePagamento.calculoCompostoPostergacao ? RegraPedido.getTaxaJuroComposto(taxaJuroDiaria, numeroDiasPrazoMedioPedido) : RegraPedido.getTaxaJuroSimples(taxaJuroDiaria, numeroDiasPrazoMedioPedido)) - 1;
                }
                else if (prazoMedioDasParcelasDoPedido < prazoMedio && condicaoDePagamento.descontoAntecipacao > 0)
                {
                    // Early payment gives a negative rate, either through the commercial formula
                    // or as 1 − factor. The non-commercial branch reads calculoCompostoPostergacao
                    // to choose between the compound and simple factors.
                    if (condicaoDePagamento.calculoComercialAntecipacao)
                    {
                        juros = RegraPedido.getTaxaJurosComercial((decimal)condicaoDePagamento.descontoAntecipacao, numeroDiasPrazoMedioPedido);
                    }
                    else
                    {
                        decimal taxaJuroDiaria = RegraPedido.getTaxaJuroDiaria((decimal)condicaoDePagamento.descontoAntecipacao);
                        juros = 1 - (condicaoDePagamento.calculoCompostoPostergacao ? RegraPedido.getTaxaJuroComposto(taxaJuroDiaria, numeroDiasPrazoMedioPedido) : RegraPedido.getTaxaJuroSimples(taxaJuroDiaria, numeroDiasPrazoMedioPedido));
                    }
                }
            }

            // The rate is rounded to five decimals with banker's rounding before it is returned.
            juros = Math.Round(juros, 5, MidpointRounding.ToEven);
            return juros;
        }

        #endregion
    }
}
