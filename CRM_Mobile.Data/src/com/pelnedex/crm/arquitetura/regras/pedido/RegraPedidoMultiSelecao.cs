/*
 * Holds the business rules for a multi-selection order. A working order lives in the static
 * pedidoMultiSelecao field, and each of its items is tied to a payment term and a delivery place;
 * the items are validated, priced and stored through singleton repositories, then turned into
 * regular orders. Callers must set pedidoMultiSelecao first, because SalvarOuAtualizar, both
 * delivery-date validators, GerarAtendimento, GerarPedidos and SalvarPedidos all read it.
 * GerarPedidos drives the conversion: it ensures an attendance record exists, groups the stored
 * items by payment term and delivery place, builds one Pedido per group, copies due dates, saves
 * everything and deletes the multi-selection record. Most rule failures are reported through
 * RegraGeral.AddMensagemValidacao together with a false or null result.
 */
using System;
using System.Collections.Generic;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.geral;
using com.pelnedex.crm.arquitetura.repository.atendimento;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.domain.atendimento;
using com.pelnedex.crm.domain.pedido;
using CRM_Mobile.Domain;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.arquitetura.repository.local;

namespace com.pelnedex.crm.arquitetura.regras.pedido {
    /// <summary>
    /// Every member is static, so the working order and the repository handles are shared by every
    /// caller in the process. Any screen that sets pedidoMultiSelecao changes what the other
    /// methods here read.
    /// </summary>
    public class RegraPedidoMultiSelecao {
        /// <summary>
        /// Repository singletons are captured once, when the class is first used. Methods here use
        /// these fields, except RestringirUmItemPorPedido, which reads
        /// ConfiguracaoRepository.Instance directly.
        /// </summary>
        private static AtendimentoRepository atendimentoDAO = AtendimentoRepository.Instance;
        private static LocalRepository localDAO = LocalRepository.Instance;
        private static ConfiguracaoRepository configuracaoDAO = ConfiguracaoRepository.Instance;
        private static PedidoMultiSelecaoRepository pedidoMultiSelecaoDAO = PedidoMultiSelecaoRepository.Instance;
        private static ItemPedidoMultiSelecaoRepository itemPedidoMultiSelecaoDAO = ItemPedidoMultiSelecaoRepository.Instance;
        private static PedidoMultiSelecaoVencimentoRepository pedidoMultiSelecaoVencimentoDAO = PedidoMultiSelecaoVencimentoRepository.Instance;

        /// <summary>
        /// The working order that most methods below read and update. It must be assigned before
        /// calling SalvarOuAtualizar, the delivery-date validators, GerarAtendimento or
        /// GerarPedidos, or those calls dereference null.
        /// </summary>
        public static PedidoMultiSelecao pedidoMultiSelecao;

        /// <summary>
        /// Persists the shared working order as it currently stands and returns the repository's
        /// success flag.
        /// </summary>
        public static bool SalvarOuAtualizar() {
            return pedidoMultiSelecaoDAO.Salvar(pedidoMultiSelecao);
        }

        /// <summary>
        /// Runs two checks, and each adds its own validation message before returning false. The
        /// first applies whenever a delivery date is given. The second applies only while the order
        /// has not been stored yet.
        /// </summary>
        public static bool ValidaDataEntregaDataAtendimento(DateTime? dataEntrega, DateTime dataInicioAtendimento) {
            if (dataEntrega != null) {
                // Only the date part of the delivery is taken, at midnight, and it is compared
                // with the attendance start value exactly as passed in.
                if (dataEntrega.Value.Date < dataInicioAtendimento) {
                    RegraGeral.AddMensagemValidacao("A data de entrega do pedido não pode ser menor que a data de início do atendimento.");
                    return false;
                }
            }

            // An idPedidoMultiSelecao of -1 marks an order not yet stored. Only such an order is
            // held to "not before today"; an existing order may keep a delivery date that has
            // since passed.
            if (pedidoMultiSelecao.idPedidoMultiSelecao == -1 && dataEntrega != null) {
                if (dataEntrega.Value < Contexto.Instance.DataHoraAtual.Date) {
                    RegraGeral.AddMensagemValidacao("A Data de Entrega do Pedido não pode ser anterior à Data Atual.");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Item-level counterpart of ValidaDataEntregaDataAtendimento. A null date passes without
        /// any check.
        /// </summary>
        public static bool ValidaDataEntregaItemPedido(DateTime? dataEntrega, DateTime dataInicioAtendimento) {
            if (dataEntrega != null) {
                // Compares the full values including the time of day, unlike the order-level
                // check, which truncates the delivery to its date.
                if (dataEntrega < dataInicioAtendimento) {
                    RegraGeral.AddMensagemValidacao("A Data de Entrega do Item do Pedido não pode ser anterior à Data de Início do Atendimento.");
                    return false;
                }

                // For a new order (id -1), the date compared against today is the shared order's
                // dataEntrega_Itens, read through .Value, so that field must hold a value whenever
                // a date is passed in.
                if (pedidoMultiSelecao.idPedidoMultiSelecao == -1) {
                    if (pedidoMultiSelecao.dataEntrega_Itens.Value < Contexto.Instance.DataHoraAtual.Date) {
                        RegraGeral.AddMensagemValidacao("A Data de Entrega do Item do Pedido não pode ser anterior à Data Atual.");
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true when the item breaks the branch's one-item-per-order rule, which is the
        /// opposite sense of the Valida methods. Callers treat true as "refuse". With no branch
        /// configuration, or with the flag off, it returns false.
        /// </summary>
        public static async Task<bool> RestringirUmItemPorPedido(ItemPedidoMultiSelecao itemPedidoMultiSelecao) {
            var configuracaoFilial = await ConfiguracaoRepository.Instance.GetConfiguracaoPorFilial(MobileContext.Instance.getIdFilial());
            if (configuracaoFilial != null && configuracaoFilial.restringirUmItemPorPedido) {
                // Looks for other stored items with the same payment term and delivery place. The
                // item itself is excluded by its id, so re-saving an existing item does not count
                // as a conflict. The item must have a payment term, because .Value is read.
                if (itemPedidoMultiSelecaoDAO.findItemPedidoPorPorCondicaoLocal(itemPedidoMultiSelecao.idCondicaoDePagamento.Value, itemPedidoMultiSelecao.idLocalEntrega).Where(s => s.idItemPedido != itemPedidoMultiSelecao.idItemPedidoMultiSelecao).Count() > 0) {
                    RegraGeral.AddMensagemValidacao("Na atual Filial de Contexto é permitido apenas um Item por Pedido.");
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks the batch of items being added, in order: duplicates within the batch, per-item
        /// duplicate rules, then the payment term's schedule. It stops at the first failure.
        /// </summary>
        public static bool ValidarDados(List<ItemPedidoMultiSelecao> listItemPedidoMultiSelecaoAdicionados,
                                        long idCondicaoDePagamento) {

            // Two items with the same delivery place and payment term would map to the same
            // generated order line group. Example: items (place 3, term 9) and (place 3, term 9)
            // fail, while (3, 9) and (3, 10) pass.
            if (listItemPedidoMultiSelecaoAdicionados.GroupBy(x => new {
                IdLocalEntrega = x.idLocalEntrega,
                IdCondicaoPagamento = x.idCondicaoDePagamento
            }).Any(g => g.Count() > 1)) {
                RegraGeral.AddMensagemValidacao("Item já adicionado para este Local de Entrega e Condição de Pagamento.");
                return false;
            }

            foreach (var item in listItemPedidoMultiSelecaoAdicionados) {
                if (!ValidaItemPedidoMultiSelecao(item))
                    return false;

                // An excessive discount does not reject the item. It only marks the item as
                // blocked and adds a message, and GetPedido later turns any blocked item into a
                // blocked order.
                item.bloqueado = !ValidaCampoPercentualDescontoMaximo(item.descontoMaximoTabelaDePreco, item.percentualDesconto);
            }

            // Runs after the item loop, so blocked flags have already been set on the items even
            // when this check fails.
            if (!RegraPedidoMultiSelecaoVencimento.ExistePrazoCondicaoDePagamento(idCondicaoDePagamento)) {
                RegraGeral.AddMensagemValidacao("Não foi possível salvar, condição sem Prazo cadastrado.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Ensures the shared order has an attendance id. Every return is true; failures in the
        /// lookups or the insert surface as exceptions, which GerarPedidos catches.
        /// </summary>
        public static bool GerarAtendimento() {
            if (pedidoMultiSelecao.idAtendimento == null) {
                var atendimento = new Atendimento();

                // When branch parameter RESTRINGIR_UM_ATENDIMENTO_DIA is "1", the partner's
                // existing attendance for the day is reused and nothing new is inserted.
                // Otherwise, or when none is found, a new attendance is built below.
                bool flagRestringirUmAtendimentoPorDia = "1".Equals(DCParametro.getParameterValue("RESTRINGIR_UM_ATENDIMENTO_DIA", MobileContext.Instance.getIdFilial(), true));
                if (flagRestringirUmAtendimentoPorDia) {
                    pedidoMultiSelecao.idAtendimento = atendimentoDAO.findAtendimentoNaData(pedidoMultiSelecao.pedIdParceiroAtendimento.Value);
                    if (pedidoMultiSelecao.idAtendimento != null) {
                        atendimento = atendimentoDAO.GetPorID(pedidoMultiSelecao.idAtendimento.Value);
                        return true;
                    }
                }

                // The attendance type comes from the multi-selection configuration, falling back
                // to the producer configuration. If both are missing, configuracao is null and
                // reading its valor throws.
                var configuracao = configuracaoDAO.GetConfiguracao(DCConfiguracao.IDATENDIMENTO_PEDIDOMULTISELECAO);
                if (configuracao == null)//Não achou a Configuracao. Tenta com a configuração antiga
                    configuracao = configuracaoDAO.GetConfiguracao(DCConfiguracao.IDATENDIMENTO_PRODUTOR);

                atendimento.idParceiro = pedidoMultiSelecao.pedIdParceiroAtendimento.Value;
                atendimento.idTipoAtendimento = configuracao.valor == null ? (long?)null : Convert.ToInt64(configuracao.valor);
                atendimento.idLocal = pedidoMultiSelecao.pedIdLocalFaturamento;

                // The address is taken from whichever of the partner's places matches the billing
                // place. FirstOrDefault yields null when none matches, and the next line then
                // throws.
                var LocalAtendimento = localDAO.findLocaisPorParceiroAtendimento(pedidoMultiSelecao.pedIdParceiroAtendimento.Value).Where(x => x.idLocal == atendimento.idLocal).FirstOrDefault();
                atendimento.endereco = LocalAtendimento.endereco;

                atendimento.dataInicio = pedidoMultiSelecao.dataInicio;
                // Times are stored as hours and minutes text. For example, 14:05:37 becomes
                // "14:05". The start comes from the order, while the end is the current moment.
                atendimento.horaInicio = pedidoMultiSelecao.horaInicio.TimeOfDay.ToString(@"hh\:mm");
                atendimento.dataFim = Contexto.Instance.DataHoraAtual;
                atendimento.horaFim = Contexto.Instance.DataHoraAtual.TimeOfDay.ToString(@"hh\:mm");
                atendimento.latitude = pedidoMultiSelecao.latitudeAtendimento;
                atendimento.longitude = pedidoMultiSelecao.longitudeAtendimento;
                atendimento.altitude = pedidoMultiSelecao.altitudeAtendimento;
                atendimento.statusgps = pedidoMultiSelecao.statusgpsAtendimento;

                // insertAtendimento returns the new id, which is stored on the shared order so
                // later saves in SalvarPedidos can pass it to each item.
                pedidoMultiSelecao.idAtendimento = atendimentoDAO.insertAtendimento(atendimento);
            }
            return true;
        }


        /// <summary>
        /// Gera o(s) Pedido(s) e retorna a o(s) Pedidos(s) com a flag de Sucesso
        /// </summary>
        /// <param name="listResumoGerarPedido"></param>
        /// <returns>Item1: Se deu sucesso; Item2: O(s) Pedido(s)</returns>
        public static Tuple<bool, List<Pedido>> GerarPedidos(List<ResumoGerarPedido> listResumoGerarPedido) {
            // Everything below runs inside one try block. An exception anywhere adds its message
            // as a validation message, is sent to DCUtils.EnviaInsights, and yields (false, null).
            try {
                if (!GerarAtendimento()) {
                    throw new Exception("Erro ao gerar Atendimento.");
                }

                // The order and its items are read back from storage by id, not taken from the
                // in-memory working order, so the items must have been saved before this runs.
                var pedidoMulti = pedidoMultiSelecaoDAO.findPedidoMultiSelecao(pedidoMultiSelecao.idPedidoMultiSelecao);
                var listItensPedidoMultiSelecao = itemPedidoMultiSelecaoDAO.findItensPedidoMultiSelecaoPorId(pedidoMulti.idPedidoMultiSelecao);
                // Each distinct (payment term, delivery place) pair becomes one order. Example:
                // items on (5, 1), (5, 1) and (7, 1) give two orders, the first with two items.
                // Every item needs a payment term, since .Value throws otherwise.
                var itensAgrupados = listItensPedidoMultiSelecao.GroupBy(s => new { idCondicaoDePagamento = s.idCondicaoDePagamento.Value, s.idLocalEntrega });

                List<Pedido> pedidos = new List<Pedido>();

                /* Para cada agrupamento condição de pag/local de entrega, um pedido deverá ser gerado */
                foreach (var itemAgrupado in itensAgrupados) {
                    // Re-filters the full list instead of using the group itself. The query is
                    // lazy, so it is evaluated again for GetPedido, for each First() call and for
                    // the item loop.
                    var itensFiltrados = listItensPedidoMultiSelecao.Where(s => s.idCondicaoDePagamento == itemAgrupado.Key.idCondicaoDePagamento && s.idLocalEntrega == itemAgrupado.Key.idLocalEntrega);

                    var pedido = GetPedido(pedidoMulti, itensFiltrados, listResumoGerarPedido);
                    // Stored due dates are looked up by the group's payment term and delivery
                    // place, so each generated order gets only the schedule entered for its own
                    // pair.
                    var listPedidoMultiVencimento = pedidoMultiSelecaoVencimentoDAO.findPedidoVencimentoPorCondicaoLocal(itensFiltrados.First().idCondicaoDePagamento.Value, itensFiltrados.First().idLocalEntrega);

                    if (listPedidoMultiVencimento?.Count > 0) {
                        // A due date without a term aborts the whole run before SalvarPedidos, so
                        // no order from this call has been saved yet when this returns.
                        if (listPedidoMultiVencimento.Any(x => !x.prazo.HasValue)) {
                            RegraGeral.AddMensagemValidacao("Existem vencimentos sem prazo informado. Verifique!");
                            return new Tuple<bool, List<Pedido>>(false, null);
                        }

                        pedido.listPedidoVencimento = listPedidoMultiVencimento.Select(s => new PedidoVencimento {
                            prazo = s.prazo,
                            dataVencimento = s.dataVencimento,
                            valor = s.valor,
                            valorTotal = s.valorTotal,
                            idCondicaoDePagamento = s.idCondicaoDePagamento,
                            idPrazoCondicaoDePagamento = s.idPrazoCondicaoDePagamento
                        }).ToList();
                        // Set to false only when stored due dates were copied; otherwise the
                        // Pedido keeps whatever value it was built with. The flag is passed to
                        // RegraItemPedido.SalvarOuAtualizar for every item of the order.
                        pedido.deveRemontarFreteVencimentos = false;
                    }

                    if (pedido.listItemPedido == null) {
                        pedido.listItemPedido = new List<ItemPedido>();
                    }
                    foreach (var itemPedidoMultiSelecao in itensFiltrados) {
                        var itemPedido = GetItemPedido(pedido, itemPedidoMultiSelecao);
                        pedido.listItemPedido.Add(itemPedido);
                    }

                    pedidos.Add(pedido);
                }

                // Saving happens only after every order has been built. A failure here leaves the
                // multi-selection record in place, because the delete below is skipped.
                if (!SalvarPedidos(pedidos))
                    return new Tuple<bool, List<Pedido>>(false, null);

                // The multi-selection record is removed only after every order and its due dates
                // were saved.
                pedidoMultiSelecaoDAO.Excluir(pedidoMulti);

                return new Tuple<bool, List<Pedido>>(true, pedidos);
            } catch (Exception ex) {
                RegraGeral.AddMensagemValidacao(ex.Message);
                DCUtils.EnviaInsights(ex, null);
                return new Tuple<bool, List<Pedido>>(false, null);
            }
        }

        /// <summary>
        /// Every order is validated before any is saved. A validation failure saves nothing, and a
        /// failed save of an item or due date adds a message and returns false.
        /// </summary>
        static bool SalvarPedidos(List<Pedido> listPedidos) {
            // Rejects the whole list if any order has a null or empty item list, before any
            // validation or saving.
            if (listPedidos.Where(s => (s.listItemPedido?.Count ?? 0) == 0).Count() > 0) {
                RegraGeral.AddMensagemValidacao("Um ou mais Pedidos sem Itens adicionados, por favor volte tente novamente.");
                return false;
            }

            foreach (var pedido in listPedidos) {
                // Validation uses the shared order's attendance start date for every generated
                // order.
                if (!ValidarPedidoMulti(pedido, pedidoMultiSelecao.dataInicio))
                    return false;
            }

            foreach (var pedido in listPedidos) {
                // RegraPedido.pedido is a shared field, and it is set to the order whose items and
                // due dates are saved next. It therefore changes on each pass and ends pointing at
                // the last order.
                RegraPedido.pedido = pedido;
                foreach (var itemPedido in pedido.listItemPedido) {
                    // The attendance id and partner come from the shared order, so
                    // GerarAtendimento must already have filled idAtendimento, or .Value throws.
                    if (!RegraItemPedido.SalvarOuAtualizar(itemPedido, pedidoMultiSelecao.idAtendimento.Value, pedidoMultiSelecao.pedIdParceiroAtendimento.Value, pedidoMultiSelecao.dataInicio, pedido.deveRemontarFreteVencimentos, true)) {
                        RegraGeral.AddMensagemValidacao("Pedido com o Item: " + itemPedido.produto + " não foi salvo.");
                        return false;
                    }
                }

                if (!RegraPedido.SalvarVencimentos(pedido.listPedidoVencimento, true)) {
                    RegraGeral.AddMensagemValidacao("Não foi possível salvar os vencimentos do Pedido.");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Maps one stored multi-selection item onto a new order line for the given order. Values
        /// are rounded by RegraGeral.ajustaValor with the digits shown: quantity to 4, net unit
        /// price to 5, percentages to 3, and the discount value and totals with its default.
        /// </summary>
        private static ItemPedido GetItemPedido(Pedido pedido, ItemPedidoMultiSelecao itemPedidoMultiSelecao) {
            var itemPedido = new ItemPedido {
                idProduto = itemPedidoMultiSelecao.idProduto,
                codigo_produto = itemPedidoMultiSelecao.codigoProduto,
                idItemTabelaDePreco = itemPedidoMultiSelecao.idItemTabelaDePreco,
                idTabelaDePreco = itemPedidoMultiSelecao.idTabelaDePreco,
                itemTabelaDePreco = itemPedidoMultiSelecao.descricaoItemTabelaPreco,
                valorItemTabelaPreco = itemPedidoMultiSelecao.valorItemTabelaPreco,
                valorPremiacaoItemTabelaDePreco = itemPedidoMultiSelecao.valorPremiacaoTabelaDePreco,
                percentualPremiacaoItemTabelaDePreco = itemPedidoMultiSelecao.percentualPremiacaoTabelaDePreco,
                descontoMaximo = itemPedidoMultiSelecao.descontoMaximoTabelaDePreco,
                valorPremiacao = 0,
                percentualPremiacao = 0,
                quantidade = RegraGeral.ajustaValor(itemPedidoMultiSelecao.quantidade, 4),
                valorLiquidoUnitario = RegraGeral.ajustaValor(itemPedidoMultiSelecao.valorLiquidoUnitario, 5),
                percentualDesconto = RegraGeral.ajustaValor(itemPedidoMultiSelecao.percentualDesconto, 3),
                valorDesconto = RegraGeral.ajustaValor(itemPedidoMultiSelecao.valorDesconto),
                percentualDescontoFornecedor = RegraGeral.ajustaValor(itemPedidoMultiSelecao.percentualDescontoFornecedor, 3),
                percentualDescontoAdicional = RegraGeral.ajustaValor(itemPedidoMultiSelecao.percentualDescontoAdicional, 3),
                observacao = itemPedidoMultiSelecao.observacao,
                idFilialEntrega = itemPedidoMultiSelecao.idFilialEntrega,
                dataEntrega = itemPedidoMultiSelecao.dataEntrega,
                idSafra = itemPedidoMultiSelecao.idSafra,
                dataEntregaMesAno = itemPedidoMultiSelecao.dataEntregaMesAno,
                quinzena = itemPedidoMultiSelecao.quinzena,
                novo = true,
                financiado = itemPedidoMultiSelecao.financiado,
                percentualFinanciamento = RegraGeral.ajustaValor(itemPedidoMultiSelecao.percentualFinanciamento, 3),
                troca = itemPedidoMultiSelecao.troca,
                percentualTroca = RegraGeral.ajustaValor(itemPedidoMultiSelecao.percentualTroca, 3),
                idBancoCooperativa = itemPedidoMultiSelecao.idBancoCooperativa,
                idModalidadeFinanciamento = itemPedidoMultiSelecao.idModalidadeFinanciamento
            };
            // The seller's unit price and the line total are derived from the already rounded
            // values. Example: quantity 2.5 times net price 10.12345 gives 25.308625, which
            // ajustaValor then rounds with its default precision.
            itemPedido.valorLiquidoUnitarioVendedor = RegraGeral.ajustaValor(itemPedido.valorLiquidoUnitario);
            itemPedido.total = RegraGeral.ajustaValor((itemPedido.quantidade * itemPedido.valorLiquidoUnitario));
            // A new id is taken from the ITEMPEDIDO sequence only when the line still holds -1;
            // any other value is kept.
            itemPedido.idItemPedido = itemPedido.idItemPedido == -1 ? DralaTra.getInstance().getNextID("ITEMPEDIDO") : itemPedido.idItemPedido;
            itemPedido.valorPostergacaoAntecipacao = itemPedidoMultiSelecao.ValorPostergacaoUnitario ?? 0;
            itemPedido.valorFreteUnitario = itemPedidoMultiSelecao.ValorFreteUnitario ?? 0;
            itemPedido.DistanciaFrete = pedido.DistanciaEntrega;
            // The stored deferral rate is a percentage and is turned into a fraction. For example,
            // 2.5 becomes 0.025, and a null rate becomes 0.
            itemPedido.taxaPostergacaoAntecipacao = Convert.ToDouble(itemPedidoMultiSelecao.TaxaPostergacao ?? 0) / 100;
            itemPedido.TipoDeOrdem = itemPedidoMultiSelecao.TipoDeOrdem;
            itemPedido.IDEmbalagem = itemPedidoMultiSelecao.IDEmbalagem;
            // An item without its own collection document type (null or -1) takes the order's type
            // instead.
            itemPedido.IDTipoDocumentoCobranca = itemPedidoMultiSelecao.IDTipoDocumentoCobranca == null || itemPedidoMultiSelecao.IDTipoDocumentoCobranca == -1 ? (long?)pedido.idTipoDocumentoCobranca : (long?)itemPedidoMultiSelecao.IDTipoDocumentoCobranca;
            itemPedido.TipoDeEntrega = itemPedidoMultiSelecao.TipoDeEntrega;
            itemPedido.Roteiro = itemPedidoMultiSelecao.Roteiro;
            itemPedido.Contato = itemPedidoMultiSelecao.Contato;
            itemPedido.IDTipoDeVenda = itemPedidoMultiSelecao.IDTipoDeVenda;
            itemPedido.DataPrevisaoEntrega = itemPedidoMultiSelecao.DataPrevisaoEntrega;
            itemPedido.IDTipoDeOrdem = itemPedidoMultiSelecao.IDTipoDeOrdem;
            itemPedido.ReceituarioAgronomico = itemPedidoMultiSelecao.receituarioAgronomico;
            itemPedido.IDTipoDeProfissional = itemPedidoMultiSelecao.IDTipoDeProfissional;
            itemPedido.NumeroDoProjeto = itemPedidoMultiSelecao.numeroDoProjeto;
            itemPedido.NomeDoProfissional = itemPedidoMultiSelecao.nomeDoProfissional;
            itemPedido.IDTipoDePagamento = itemPedidoMultiSelecao.IDTipoDePagamento;

            return itemPedido;
        }

        /// <summary>
        /// Builds the order header for one payment term and delivery place group. The term, the
        /// place come from the group's first item; the order is blocked if any item is blocked.
        /// </summary>
        private static Pedido GetPedido(PedidoMultiSelecao pedidoMultiSelecao, IEnumerable<ItemPedidoMultiSelecao> listItemAgrupado, List<ResumoGerarPedido> listResumoGerarPedido) {
            // Called once per (payment term, delivery place) group from GerarPedidos, with the
            // group's items and the summary rows that carry per-group notes.
            var pedido = new Pedido();
            pedido.multiSelecaoPedido = true;

            try {
                // A blocked item in any position blocks the order.
                if (listItemAgrupado.Any(s => s.bloqueado)) {
                    pedido.pedidoBloqueado = true;
                } else {
                    // With no blocked item, the branch parameter PEDIDO_BLOQUEADO set to "1" still
                    // blocks the order. A missing parameter counts as "0", and an exception while
                    // reading it leaves pedidoBloqueado at its default.
                    pedido.pedidoBloqueado = (DCParametro.getParameterValue("PEDIDO_BLOQUEADO", MobileContext.Instance.getIdFilial(), false) ?? "0").Equals("1");
                }
            } catch { }

            // The code is the absolute id followed by "P". For example, id -42 gives code "42P"
            // and id 42 also gives "42P".
            pedido.idPedido = DralaTra.getInstance().getNextID("PEDIDO");
            pedido.codigo = Math.Abs(pedido.idPedido).ToString() + "P";

            pedido.bloqueado = pedido.pedidoBloqueado;
            // Approval and status mirror the blocked flag: unblocked orders start approved with
            // status "APROVADO", and blocked ones get "BLOQUEADO".
            pedido.aprovado = pedido.pedidoBloqueado == false;
            pedido.status = pedido.pedidoBloqueado == false ? "APROVADO" : "BLOQUEADO";
            try {
                pedido.finalizado = "1".Equals(DCParametro.getParameterValue("PEDIDO_FINALIZAR_DIGITACAO", MobileContext.Instance.getIdFilial(), false));
            } catch { }
            try {
                // integrado becomes -1 when the global parameter ENVIAR_EXPEDICAO is "1", and 0
                // otherwise or when it is missing. A failed read leaves the field untouched.
                pedido.integrado = Convert.ToDecimal((DCParametro.getParameterValue("ENVIAR_EXPEDICAO", null, true) ?? "0").Equals("1") ? -1 : 0);
            } catch { }
            pedido.freteCif = true;
            pedido.dataCadastro = Contexto.Instance.DataHoraAtual;
            pedido.idLocalFaturamento = pedidoMultiSelecao.pedIdLocalFaturamento;
            pedido.idLocalEntrega = listItemAgrupado.Select(s => s.idLocalEntrega).FirstOrDefault();
            pedido.idParceiroEntrega = pedidoMultiSelecao.pedIdParceiroEntrega;
            pedido.idTipoNegociacao = pedidoMultiSelecao.pedIdTipoNegociacao;
            pedido.idCondicaoPagamento = listItemAgrupado.Select(s => s.idCondicaoDePagamento.Value).FirstOrDefault();
            pedido.idTipoDocumentoCobranca = pedidoMultiSelecao.pedIdTipoDocumentoCobranca;
            // A safra of null or -1 is stored as null; any other id is copied.
            pedido.idSafra = pedidoMultiSelecao.pedIdSafra.GetValueOrDefault(-1) == -1 ? (long?)null : pedidoMultiSelecao.pedIdSafra;
            pedido.dataEntrega = pedidoMultiSelecao.pedDataEntrega;
            pedido.freteCif = false;
            pedido.vencimentoNoFaturamento = pedidoMultiSelecao.pedVencimentoNoFaturamento;
            // The note comes from the summary row with the same payment term and delivery place.
            // If there is no such row, the note is null.
            pedido.observacao = listResumoGerarPedido.Where(s => s.idCondicaoDePagamento == pedido.idCondicaoPagamento && s.idLocalEntrega == pedido.idLocalEntrega).Select(s => s.observacao).FirstOrDefault();
            pedido.assinatura = pedidoMultiSelecao.pedAssinatura;
            pedido.entregaRetirada = pedidoMultiSelecao.pedEntregaRetirada;
            pedido.novo = true;
            pedido.feira = pedidoMultiSelecao.pedRealizadoFeira;
            pedido.idSocio = pedidoMultiSelecao.idSocio;
            pedido.DistanciaEntrega = pedidoMultiSelecao.DistanciaEntrega;

            return pedido;
        }

        /// <summary>
        /// Delegates to the repository's build of the products table for the user, with -1 passed
        /// through when no branch or place is given.
        /// </summary>
        public static async Task<bool> CriaTabelaTemporariaProdutosVigentesPorUsuarioAsync(long idFilial = -1, long idLocal = -1) {
            return await pedidoMultiSelecaoDAO.CriaTabelaTemporariaProdutosVigentesPorUsuario_Revamp_Async(idFilial, idLocal);
        }

        // The products table is built for the current date, as its build script reads it;
        // the attendance and reference dates name the day the caller searches for.
        public static async Task<bool> CriaTabelaTemporariaProdutosAsync(DateTime dataInicioAtendimento, long? idLocalFaturamento, long idProduto = 0, string descricao = "", DateTime dataReferencia = default(DateTime), string tipoConsulta = "")
        {
            // Only the billing place, product id, description and query type are forwarded to the
            // repository.
            return await pedidoMultiSelecaoDAO.CriaTabelaTemporariaProdutosAsync(idLocalFaturamento, idProduto, descricao, tipoConsulta);
        }

        /// <summary>
        /// Prices one product row of the price-table search (its table price already carries the
        /// payment term's correction). The row has no valid price, and null is returned, when the
        /// table price is missing or zero or lies outside the table's minimum and maximum (a null
        /// or zero bound sets no limit). Otherwise a copy is returned with the price rounded, the
        /// net unit price after the row's discount percentage, the total for its quantity, and the
        /// stock of the product at the user's branch for the term whose expiry is not before the
        /// service date (read through repositoryJoin). A given payment term replaces the row's.
        /// </summary>
        public static ItemPedidoMultiSelecao CalcularPrecoItemDeAcordoComTabela(ItemPedidoMultiSelecao item, DateTime dataAtendimento,
                                                                                domain.condicaopagamento.CondicaoDePagamento condicaoDePagamento,
                                                                                repository.Repository repositoryJoin) {
            // A null item, a null table price, and zero or negative prices all yield null.
            if (item == null || item.valorItemTabelaPreco.GetValueOrDefault() <= 0)
                return null;

            decimal preco = RegraGeral.ajustaValor(item.valorItemTabelaPreco.Value);

            if (item.precoMinimoTabelaDePreco.GetValueOrDefault() > 0 && preco < RegraGeral.ajustaValor(item.precoMinimoTabelaDePreco.Value))
                return null;

            if (item.precoMaximoTabelaDePreco.GetValueOrDefault() > 0 && preco > RegraGeral.ajustaValor(item.precoMaximoTabelaDePreco.Value))
                return null;

            ItemPedidoMultiSelecao itemCalculado = new ItemPedidoMultiSelecao(item);

            if (condicaoDePagamento != null) {
                itemCalculado.idCondicaoDePagamento = condicaoDePagamento.idCondicaoPagamento;
                itemCalculado.descricaoCondicaoDePagamento = condicaoDePagamento.descricao;
            }

            itemCalculado.valorItemTabelaPreco = preco;
            // Example: a price of 100 with a 10% discount and quantity 3 gives a net unit price of
            // 90, a discount value of (100 − 90) × 3 = 30 and a total of 90 × 3 = 270, each passed
            // through ajustaValor.
            itemCalculado.valorLiquidoUnitario = RegraGeral.ajustaValor(preco * (1 - item.percentualDesconto / 100));
            // The discount and total use the net unit price already rounded on the line above, so
            // they match what is stored on the copy.
            itemCalculado.valorDesconto = RegraGeral.ajustaValor((preco - itemCalculado.valorLiquidoUnitario) * item.quantidade);
            itemCalculado.total = RegraGeral.ajustaValor(itemCalculado.valorLiquidoUnitario * item.quantidade);

            if (repositoryJoin != null) {
                // Stock rows with no payment term or no expiry count for every term and date. The
                // sum is read into Estoque.quantidade, and when no row is returned
                // quantidadeEstoque gets the default from FirstOrDefault. A missing payment term
                // is passed as 0.
                itemCalculado.quantidadeEstoque = repositoryJoin.Select<domain.estoque.Estoque>(@"SELECT SUM(E.QUANTIDADE) AS QUANTIDADE
                                                                                                 FROM ESTOQUE E
                                                                                                WHERE E.IDPRODUTO = ?
                                                                                                  AND E.IDFILIAL = ?
                                                                                                  AND (E.IDCONDICAODEPAGAMENTO IS NULL OR E.IDCONDICAODEPAGAMENTO = ?)
                                                                                                  AND (E.DATAVENCIMENTO IS NULL OR DATE(E.DATAVENCIMENTO) >= DATE(?))",
                                                                                              new object[] { item.idProduto, MobileContext.Instance.getIdFilial(),
                                                                                                             itemCalculado.idCondicaoDePagamento.GetValueOrDefault(), dataAtendimento })
                                                             .Select(e => e.quantidade).FirstOrDefault();
            }

            return itemCalculado;
        }

        /// <summary>
        /// Delegates to the repository's build of the temporary table of product classes the seller
        /// may sell, from the given list.
        /// </summary>
        public static async Task CriaTabelaTemporariaClassesQueOVendedorPodeVenderAsync(IEnumerable<domain.ClasseDeProduto.ClasseDeProduto> listClasseDeProduto) {
            await pedidoMultiSelecaoDAO.CriaTabelaTemporariaClassesQueOVendedorPodeVenderAsync(listClasseDeProduto);
        }

        /// <summary>
        /// A null or zero maximum means there is no limit. Otherwise the rounded discount must not
        /// exceed it. For example, a maximum of 10 with a discount of 12.5 adds a message and
        /// returns false. A null discount counts as 0.
        /// </summary>
        public static bool ValidaCampoPercentualDescontoMaximo(decimal? descontoMaximo, decimal? percentualDesconto) {
            if (descontoMaximo == null || descontoMaximo.Value == 0)
                return true;

            if (RegraGeral.ajustaValor(percentualDesconto.GetValueOrDefault()) > descontoMaximo) {
                RegraGeral.AddMensagemValidacao(string.Format("O Percentual de Desconto informado é superior ao Desconto Máximo definido na Tabela de Preço para este produto ({0}%). O Pedido será Bloqueado.", descontoMaximo));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Applies the same rule and message as ValidaCampoPercentualDescontoMaximo: a null or zero
        /// maximum passes, and a rounded discount above the maximum fails.
        /// </summary>
        public static bool ValidaCampoPercentualDescontoDoValor(decimal? descontoMaximo, decimal? percentualDesconto) {
            if (descontoMaximo == null || descontoMaximo.Value == 0)
                return true;

            if (RegraGeral.ajustaValor(percentualDesconto.GetValueOrDefault()) > descontoMaximo) {
                RegraGeral.AddMensagemValidacao(string.Format("O Percentual de Desconto informado é superior ao Desconto Máximo definido na Tabela de Preço para este produto ({0}%). O Pedido será Bloqueado.", descontoMaximo));
                return false;
            }

            return true;
        }

        /// <summary>
        /// The duplicate check applies only when the global parameter BLOQUEAR_ITEMPEDIDO_DUPLICADO
        /// is "1". If it is missing or cannot be read, duplicates are allowed.
        /// </summary>
        public static bool ValidaItemPedidoMultiSelecao(ItemPedidoMultiSelecao itemPedidoMultiSelecao) {
            var bloquearItemDuplicado = false;

            try {
                bloquearItemDuplicado = (DCParametro.getParameterValue("BLOQUEAR_ITEMPEDIDO_DUPLICADO", null, true) ?? "0").Equals("1");
            } catch {

            }

            if (bloquearItemDuplicado && itemPedidoMultiSelecaoDAO.ExisteItemPedidoMultiSelecao(itemPedidoMultiSelecao)) {
                RegraGeral.AddMensagemValidacao("Produto já foi adicionado na mesma Condição de Pag. e Local de Entrega.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Totals the stored items of one payment term and delivery place, returning 0 when the
        /// repository returns null.
        /// </summary>
        public static decimal GetTotalItens(long idCondicaoDePagamento, long idLocalEntrega, bool totalSemAjuste = false) {
            var listItemPedido = itemPedidoMultiSelecaoDAO.findItensPedidoMultiSelecao(idCondicaoDePagamento, idLocalEntrega);

            if (totalSemAjuste) {
                if (listItemPedido == null)
                    return 0;
                // The unadjusted total uses the table price, falling back to the net unit price.
                // Example: table price 10, net price 9 and quantity 3 give 30, where the adjusted
                // total below would use the stored totals.
                return listItemPedido.Sum(ip => (ip.valorItemTabelaPreco ?? ip.valorLiquidoUnitario) * ip.quantidade);
            }

            if (listItemPedido == null)
                return 0;
            return listItemPedido.Sum(ip => ip.total);
        }

        /// <summary>
        /// Only null fails; any string, including an empty one, is accepted as a choice.
        /// </summary>
        public static bool ValidaTipoEntrega(string pedEntregaRetirada) {
            if (pedEntregaRetirada == null) {
                RegraGeral.AddMensagemValidacao("Defina se o Pedido será Entrega ou Retirada.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only null fails, so a value of 0 still counts as an answer.
        /// </summary>
        public static bool ValidaRealizadoFeira(decimal? pedRealizadoFeira) {
            if (pedRealizadoFeira == null) {
                RegraGeral.AddMensagemValidacao("Defina se o Pedido está sendo efetuado na Feira.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true when the repository counts at least one item for the order.
        /// </summary>
        public static async Task<bool> ExistemItensNoPedidoAsync(long idPedidoMultiSelecao) {
            var cont = await itemPedidoMultiSelecaoDAO.findCountItensPedidoMultiSelecaoAsync(idPedidoMultiSelecao);
            return cont > 0;
        }

        /// <summary>
        /// Returns null when every item has enough stock. Otherwise it returns the same text it
        /// adds as a validation message.
        /// </summary>
        public static string RecuperaItensSemEstoque(long idPedidoMultiSelecao) {
            string itens = null;

            // Rows with a null stock quantity are skipped, so products without stock control never
            // appear. An item is listed when the quantity added exceeds the quantity available.
            var itensSemEstoque = itemPedidoMultiSelecaoDAO.findProdutoEstoquePedido(idPedidoMultiSelecao).Where(s => s.quantidadeEstoque != null && s.quantidadeAdicionada > s.quantidadeDisponivel);

            if (itensSemEstoque.Count() > 0) {
                foreach (var item in itensSemEstoque)
                    itens += $"{Environment.NewLine} {item.produtoDescricao} : Disponível: {item.quantidadeDisponivel}";

                // Each item adds a line such as " X : Disponível: 3", and the heading is put in
                // front before the text is both stored in itens and added as a message.
                RegraGeral.AddMensagemValidacao(itens = "Itens Sem Estoque Disponível:" + itens);
            }
            return itens;
        }

        public static async Task<List<ResumoGerarPedido>> GetItensResumoAsync(long idPedidoMultiSelecao) {
            return await itemPedidoMultiSelecaoDAO.findItensPedidoMultiSelecaoAsync(idPedidoMultiSelecao);
        }

        public static List<ResumoGerarPedido> GetItensResumo(long idPedidoMultiSelecao) {
            return itemPedidoMultiSelecaoDAO.findItensPedidoMultiSelecao(idPedidoMultiSelecao);
        }

        /// <summary>
        /// Compares a pending edit with the stored copy, field by field, and returns true at the
        /// first difference. A missing stored item also counts as changed, so callers treat it as
        /// needing a save.
        /// </summary>
        public static bool AlterouRegistros(ItemPedidoMultiSelecao itemPedidoMultiSelecaoAlterado) {
            var itemPedidoMultiSelecao = itemPedidoMultiSelecaoDAO.findItemPedidoMultiSelecao(itemPedidoMultiSelecaoAlterado.idItemPedidoMultiSelecao);

            if (itemPedidoMultiSelecao == null) return true;
            if (!itemPedidoMultiSelecao.idCondicaoDePagamento.Equals(itemPedidoMultiSelecaoAlterado.idCondicaoDePagamento)) return true;
            if (!itemPedidoMultiSelecao.idLocalEntrega.Equals(itemPedidoMultiSelecaoAlterado.idLocalEntrega)) return true;
            // Nullable ids, dates and limits are compared through GetValueOrDefault, so null and
            // the type's default (for example 0) count as equal.
            if (!itemPedidoMultiSelecao.idSafra.GetValueOrDefault().Equals(itemPedidoMultiSelecaoAlterado.idSafra.GetValueOrDefault())) return true;
            if (!itemPedidoMultiSelecao.idFilialEntrega.Equals(itemPedidoMultiSelecaoAlterado.idFilialEntrega)) return true;
            if (!itemPedidoMultiSelecao.idCondicaoDePagamento.GetValueOrDefault().Equals(itemPedidoMultiSelecaoAlterado.idCondicaoDePagamento.GetValueOrDefault())) return true;
            if (!itemPedidoMultiSelecao.idItemTabelaDePreco.GetValueOrDefault().Equals(itemPedidoMultiSelecaoAlterado.idItemTabelaDePreco.GetValueOrDefault())) return true;
            if (!itemPedidoMultiSelecao.dataEntrega.GetValueOrDefault().Equals(itemPedidoMultiSelecaoAlterado.dataEntrega.GetValueOrDefault())) return true;
            if (!itemPedidoMultiSelecao.quantidade.Equals(itemPedidoMultiSelecaoAlterado.quantidade)) return true;
            if (!itemPedidoMultiSelecao.valorLiquidoUnitario.Equals(itemPedidoMultiSelecaoAlterado.valorLiquidoUnitario)) return true;
            if (!itemPedidoMultiSelecao.percentualDescontoFornecedor.Equals(itemPedidoMultiSelecaoAlterado.percentualDescontoFornecedor)) return true;
            if (!itemPedidoMultiSelecao.percentualDescontoAdicional.Equals(itemPedidoMultiSelecaoAlterado.percentualDescontoAdicional)) return true;
            // Text fields are compared with null read as empty, so null and "" count as unchanged.
            if (!(itemPedidoMultiSelecao.observacao ?? string.Empty).Equals(itemPedidoMultiSelecaoAlterado.observacao ?? string.Empty)) return true;
            if (!itemPedidoMultiSelecao.descontoMaximoTabelaDePreco.GetValueOrDefault().Equals(itemPedidoMultiSelecaoAlterado.descontoMaximoTabelaDePreco.GetValueOrDefault())) return true;
            if (!itemPedidoMultiSelecao.valorDesconto.Equals(itemPedidoMultiSelecaoAlterado.valorDesconto)) return true;
            if (!itemPedidoMultiSelecao.percentualDesconto.Equals(itemPedidoMultiSelecaoAlterado.percentualDesconto)) return true;

            if (!itemPedidoMultiSelecao.financiado.Equals(itemPedidoMultiSelecaoAlterado.financiado)) return true;
            if (!itemPedidoMultiSelecao.percentualFinanciamento.Equals(itemPedidoMultiSelecaoAlterado.percentualFinanciamento)) return true;

            if (!itemPedidoMultiSelecao.troca.Equals(itemPedidoMultiSelecaoAlterado.troca)) return true;
            if (!itemPedidoMultiSelecao.percentualTroca.Equals(itemPedidoMultiSelecaoAlterado.percentualTroca)) return true;

            if (!itemPedidoMultiSelecao.idBancoCooperativa.Equals(itemPedidoMultiSelecaoAlterado.idBancoCooperativa)) return true;

            if (!itemPedidoMultiSelecao.TipoDeOrdem.Equals(itemPedidoMultiSelecaoAlterado.TipoDeOrdem)) return true;

            if (!itemPedidoMultiSelecao.IDEmbalagem.Equals(itemPedidoMultiSelecaoAlterado.IDEmbalagem)) return true;

            if (!itemPedidoMultiSelecao.IDTipoDocumentoCobranca.Equals(itemPedidoMultiSelecaoAlterado.IDTipoDocumentoCobranca)) return true;

            if (!itemPedidoMultiSelecao.TipoDeEntrega.Equals(itemPedidoMultiSelecaoAlterado.TipoDeEntrega)) return true;

            // The stored Roteiro is set to empty when it is null or empty, so Equals can be called
            // on it. Only the stored copy is normalized here, not the edited one.
            if (itemPedidoMultiSelecao.Roteiro.IsNullOrEmpty()) itemPedidoMultiSelecao.Roteiro = "";
            if (!itemPedidoMultiSelecao.Roteiro.Equals(itemPedidoMultiSelecaoAlterado.Roteiro)) return true;

            // Same treatment as Roteiro: the stored Contato is normalized to empty before Equals
            // is called.
            if (itemPedidoMultiSelecao.Contato.IsNullOrEmpty()) itemPedidoMultiSelecao.Contato = "";
            if (!itemPedidoMultiSelecao.Contato.Equals(itemPedidoMultiSelecaoAlterado.Contato)) return true;

            if (!itemPedidoMultiSelecao.IDTipoDeVenda.Equals(itemPedidoMultiSelecaoAlterado.IDTipoDeVenda)) return true;
            if (!itemPedidoMultiSelecao.DataPrevisaoEntrega.Equals(itemPedidoMultiSelecaoAlterado.DataPrevisaoEntrega)) return true;

            if (!itemPedidoMultiSelecao.IDTipoDeOrdem.Equals(itemPedidoMultiSelecaoAlterado.IDTipoDeOrdem)) return true;

            if (!(itemPedidoMultiSelecao.numeroDoProjeto ?? string.Empty).Equals(itemPedidoMultiSelecaoAlterado.numeroDoProjeto ?? string.Empty)) return true;

            if (!itemPedidoMultiSelecao.IDTipoDeProfissional.Equals(itemPedidoMultiSelecaoAlterado.IDTipoDeProfissional)) return true;

            if (!(itemPedidoMultiSelecao.nomeDoProfissional ?? string.Empty).Equals(itemPedidoMultiSelecaoAlterado.nomeDoProfissional ?? string.Empty)) return true;

            if (!(itemPedidoMultiSelecao.receituarioAgronomico ?? string.Empty).Equals(itemPedidoMultiSelecaoAlterado.receituarioAgronomico ?? string.Empty)) return true;

            if (!(itemPedidoMultiSelecao.dataEntregaMesAno ?? string.Empty).Equals(itemPedidoMultiSelecaoAlterado.dataEntregaMesAno ?? string.Empty)) return true;

            if (!itemPedidoMultiSelecao.IDTipoDePagamento.Equals(itemPedidoMultiSelecaoAlterado.IDTipoDePagamento)) return true;

            if (!itemPedidoMultiSelecao.quinzena.Equals(itemPedidoMultiSelecaoAlterado.quinzena)) return true;

            if (!itemPedidoMultiSelecao.TipoDeEntrega.Equals(itemPedidoMultiSelecaoAlterado.TipoDeEntrega)) return true;

            return false;
        }

        /// <summary>
        /// Returns true when a multi-selection attendance configuration exists. Otherwise it tries
        /// the producer configuration, and it fails only if that one is missing too, or if it has
        /// an empty value while REQUER_TIPODEATENDIMENTO is "1".
        /// </summary>
        public static bool ExisteTipoDeAtendimentoConfigurado() {
            bool flagRestringirUmAtendimentoPorDia = false;
            try {
                // A failure reading the branch parameter leaves the requirement off, so an empty
                // configuration value is then accepted.
                flagRestringirUmAtendimentoPorDia = "1".Equals(DCParametro.getParameterValue("REQUER_TIPODEATENDIMENTO", MobileContext.Instance.getIdFilial(), true));
            } catch {

            }

            var configuracao = configuracaoDAO.GetConfiguracao(DCConfiguracao.IDATENDIMENTO_PEDIDOMULTISELECAO);
            // Without braces, this if governs only the nested if on the next line. When the
            // multi-selection configuration exists, the method goes straight to return true.
            if (configuracao == null || (flagRestringirUmAtendimentoPorDia && configuracao.valor.IsNullOrEmpty()))
                if (configuracao == null) {
                    configuracao = configuracaoDAO.GetConfiguracao(DCConfiguracao.IDATENDIMENTO_PRODUTOR);
                    if (configuracao == null || (flagRestringirUmAtendimentoPorDia && configuracao.valor.IsNullOrEmpty())) {
                        RegraGeral.AddMensagemValidacao("É necessário um Tipo de Atendimento configurado." + "\n " + "GERAL -> Pedido Multi-Seleção");
                        return false;
                    }
                }
            return true;
        }

        /// <summary>
        /// Validates the order header first, then each line against that order, and returns at the
        /// first failure. Any message comes from RegraPedido or RegraItemPedido.
        /// </summary>
        public static bool ValidarPedidoMulti(Pedido pedido, DateTime dataInicioAtendimento) {
            if (!RegraPedido.ValidaPedido(pedido, dataInicioAtendimento))
                return false;

            foreach (var itemPedido in pedido.listItemPedido) {
                if (!RegraItemPedido.ValidaItemPedido(itemPedido, pedido))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Builds a numeric key for a screen element from its name and the product, price-table
        /// item and payment term. The absolute value of the string hash is returned.
        /// </summary>
        public static int geraIDComponente(string componente, long IDProduto, long IDItemTabelaDePreco, long IDCondicaoDePagamento) {
            bool precosPorTabelaECondicao = false;
            try {
                if ("1".Equals(DCParametro.getParameterValue("HABILITAR_PRECOS_POR_TABELA_E_CONDICAO_PEDIDO_MULTI_SELECAO", null, true)))
                    precosPorTabelaECondicao = true;
            } catch {

            }

            // The payment term is part of the key only when the user has more than one price table
            // or the global parameter is "1". Example: "qtd" with 10, 20 and 30 hashes
            // "qtd_10_20_30" in that case, and "qtd_10_20_0" otherwise.
            if (ItemPedidoMultiSelecaoRepository.maisDeUmaTabelaVinculadaParaUsuario.GetValueOrDefault() || precosPorTabelaECondicao)
                return Math.Abs($"{componente}_{IDProduto}_{IDItemTabelaDePreco}_{IDCondicaoDePagamento}".GetHashCode());
            else
                return Math.Abs($"{componente}_{IDProduto}_{IDItemTabelaDePreco}_0".GetHashCode());
        }
    }
}
