/*
 * Decides whether the current sales order must be held for approval, and records why. The order is
 * read from RegraPedidoVendaNegociacao.pedidoVenda. SetPedidoVendaBloqueado clears the static
 * listaBloqueios, then runs a fixed series of checks: exchange, credit limit, item discount, class
 * discount, overall discount, class margin, price-table margin, negotiation type and the two
 * segmentation checks. Each check that fires sets the order's bloqueado flag and its own flag. It
 * then finds or builds a PedidoVendaBloqueio and pairs it with a list of pending
 * PedidoVendaBloqueioAprovacao rows for the process steps that must approve it. The whole
 * dictionary is handed to the block repository in one Salvar call at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.repository.faixadescontogrupoprodutorepository;
using com.pelnedex.crm.arquitetura.repository.etapaprocesso;
using com.pelnedex.crm.arquitetura.repository.limitecreditoparceiro;
using com.pelnedex.crm.domain.etapaprocesso;
using com.pelnedex.crm.domain.faixadescontogrupoproduto;
using com.pelnedex.crm.domain.limitecreditoparceiro;
using com.pelnedex.crm.domain.pedidovenda;
using com.pelnedex.crm.domain.processo;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.enuns;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using CRM_Mobile.Domain;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.segmentacao2;
using com.pelnedex.crm.arquitetura.repository.processo;
using com.pelnedex.crm.domain.segmentacao2;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.domain.atendimento;
using com.pelnedex.crm.arquitetura.repository.atendimento;
using com.pelnedex.crm.arquitetura.repository.segmentacao2;
using com.pelnedex.crm.arquitetura.repository.pedidovenda;
using com.pelnedex.crm.arquitetura.repository.safra;

namespace com.pelnedex.crm.arquitetura.regras.pedidovenda
{
    /// <summary>
    /// All members are static and work on the one order held by RegraPedidoVendaNegociacao, so the
    /// class has no instances and no per-call state other than listaBloqueios.
    /// </summary>
    public class RegraPedidoVendaBloqueios
    {
        /// <summary>
        /// Maps each block found or built during a run to the approval rows that go with it.
        /// Dictionary.Add throws if an equal key is already present, so each block should be added
        /// at most once per run.
        /// </summary>
        private static Dictionary<PedidoVendaBloqueio, List<PedidoVendaBloqueioAprovacao>> listaBloqueios { get; set; }

        /// <summary>
        /// Entry point for the checks. It must be the method that starts a run, because it is the
        /// only place the dictionary is recreated; the private check methods only add to it. It
        /// returns whatever PedidoVendaBloqueioRepository.Salvar returns for the collected blocks.
        /// </summary>
        public static async Task<bool> SetPedidoVendaBloqueado()
        {
            // Starting from an empty dictionary means blocks from an earlier run are not saved
            // again and cannot collide with keys added now.
            listaBloqueios = new Dictionary<PedidoVendaBloqueio, List<PedidoVendaBloqueioAprovacao>>();

            // The exchange and credit-limit checks read only order-level data, so they run before
            // the item list is fetched.
            await SetPedidoVendaBloqueadoTroca();
            await SetPedidoVendaBloqueadoLimiteCredito();

            // The items are loaded once and the same list is passed to every item-based check, so
            // all of them see the same values and totals.
            List<ItemPedidoVenda> itens = await ItemPedidoVendaRepository.Instance.GetItemPedidoVendaAsync(RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda, null, 0, 900000);
            await SetPedidoVendaBloqueadoDesconto(itens);
            await SetPedidoVendaBloqueadoDescontoSubGrupo(itens);
            await SetPedidoVendaBloqueadoDescontoGeral(itens);
            await SetPedidoVendaBloqueadoMargemSubGrupoProduto(itens);
            await SetPedidoVendaBloqueadoMargemTabelaDePreco(itens);
            // The negotiation-type check depends only on the payment condition and negotiation
            // type, not on the items.
            await SetPedidoVendaBloqueadoTipoNegociacao();

            // The bool from the segmentation checks is not used here. An exception from them, such
            // as the missing-segmentation one, ends the run before Salvar is called.
            await SetPedidoVendaBloqueadoSegmentacao(itens);

            await SetPedidoVendaBloqueadoSegmentacaoClasseProduto(itens);

            // Saving happens only here, after every check has run, so a block is stored only if
            // the whole sequence completes.
            return PedidoVendaBloqueioRepository.Instance.Salvar(listaBloqueios);
        }

        /// <summary>
        /// Blocks exchange orders when the first process linked to the payment condition has a step
        /// flagged as an exchange check. It does nothing for orders whose troca flag is false.
        /// </summary>
        private static async Task SetPedidoVendaBloqueadoTroca()
        {
            if (RegraPedidoVendaNegociacao.pedidoVenda.troca)
            {
                // A missing payment condition becomes -1 and is passed to the repository like any
                // other id. The same ?? -1 pattern is used for every nullable id in this class.
                List<Processo> processos = await ProcessoRepository.Instance.GetCondicoesDePagamentoProcesso(RegraPedidoVendaNegociacao.pedidoVenda.idCondicaoDePagamento ?? -1);
                if (processos.Count > 0)
                {
                    List<EtapaProcesso> etapas = null;
                    // Only the first process returned is examined; any further processes for the
                    // same condition are ignored by this check.
                    etapas = EtapaProcessoRepository.Instance.GetEtapasProcesso(processos[0].Idprocesso);
                    if (etapas.Any(x => x.VerificaPedidoTroca == 1))//Verifica se alguma etapa é de troca
                    {
                        RegraPedidoVendaNegociacao.pedidoVenda.bloqueado = true;
                        RegraPedidoVendaNegociacao.pedidoVenda.bloqueadoPorTroca = true;
                        // Reuses the order's saved exchange block if one exists, otherwise builds
                        // a new unsaved one.
                        PedidoVendaBloqueio PedidoVendaBloqueio = SetPedidoVendaBloqueioBD(TipoBloqueioPedidoVenda.troca);
                        // The approval goes to the first step with VerificaPedidoTroca == 1. First
                        // cannot throw here because Any has just confirmed such a step exists.
                        // Unlike the other checks, this one does not look at approvals already
                        // saved for the block.
                        PedidoVendaBloqueioAprovacao paraBloqueio = new PedidoVendaBloqueioAprovacao
                        {
                            IDEtapaProcesso = etapas.First(x => x.VerificaPedidoTroca == 1).IDEtapaProcesso,
                            IDPedidoVendaBloqueio = PedidoVendaBloqueio.Idpedidovendabloqueio,
                            Situacao = PedidoVendaBloqueioAprovacaoSituacao.pendente.ToString()
                        };
                        List<PedidoVendaBloqueioAprovacao> listaAprovacaoBloqueio = new List<PedidoVendaBloqueioAprovacao>();
                        listaAprovacaoBloqueio.Add(paraBloqueio);
                        listaBloqueios.Add(PedidoVendaBloqueio, listaAprovacaoBloqueio);
                    }
                }
            }
        }

        /// <summary>
        /// Blocks the order when the payment condition's first process has Processofaixalimite == 1
        /// and the order total exceeds the partner's available credit.
        /// </summary>
        private static async Task SetPedidoVendaBloqueadoLimiteCredito()
        {
            List<Processo> processos = await ProcessoRepository.Instance.GetCondicoesDePagamentoProcesso(RegraPedidoVendaNegociacao.pedidoVenda.idCondicaoDePagamento ?? -1);
            if (processos.Count > 0 && processos[0].Processofaixalimite == 1)// A etapa do processo é bloqueio LimiteCredito
            {
                // When the partner has no credit-limit record, an empty LimiteCreditoParceiro is
                // used so the subtraction below still runs instead of dereferencing null.
                LimiteCreditoParceiro limiteCreditoParceiro = LimiteCreditoParceiroRepository.Instance.findLimiteCredito(RegraAtendimento.atendimento.idParceiro) ?? new LimiteCreditoParceiro();
                decimal valorDisponivel = limiteCreditoParceiro.valorLimite - limiteCreditoParceiro.valorUtilizado;
                decimal totalPedidoVenda = await RegraPedidoVendaNegociacao.GetTotalItens(RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda, false);
                // Example: valorLimite 1000 and valorUtilizado 800 give 200 available. An order
                // total of 300 then gives a difference of -100, which triggers the block. A total
                // of exactly 200 gives 0, which does not.
                decimal diferenca = valorDisponivel - totalPedidoVenda;
                if (diferenca < 0)//Excedeu o limite de credito
                {
                    RegraPedidoVendaNegociacao.pedidoVenda.bloqueado = true;
                    RegraPedidoVendaNegociacao.pedidoVenda.bloqueadoPorLimite = true;
                    // Passes the amount already used and the signed negative difference; the sign
                    // is removed later when the values are stored.
                    SetPedidoVendaBloqueioLimiteNegativo(limiteCreditoParceiro.valorUtilizado, diferenca);
                }
            }
        }

        /// <summary>
        /// Builds the credit-exceeded block and its single approval row, then registers the pair in
        /// the dictionary.
        /// </summary>
        private static void SetPedidoVendaBloqueioLimiteNegativo(decimal _LimiteUtilizado, decimal _LimiteNegativo)
        {
            // Valorlimitedisponivel receives the used amount passed in, and Valorlimitediferenca
            // receives the absolute excess. With the example above, these are 800 and 100.
            PedidoVendaBloqueio PedidoVendaBloqueio = SetPedidoVendaBloqueioBD(TipoBloqueioPedidoVenda.creditoExcedido, null, _LimiteUtilizado, _LimiteNegativo);
            List<PedidoVendaBloqueioAprovacao> ListaPedidoVendaBloqueioAprovacao = SetPedidoVendaBloqueioAprovacaoLimiteBD(_LimiteNegativo, PedidoVendaBloqueio);
            listaBloqueios.Add(PedidoVendaBloqueio, ListaPedidoVendaBloqueioAprovacao);
        }

        /// <summary>
        /// Finds the order's saved block of the given type, narrowed to one item when
        /// ItemPedidoVenda is given, or builds a new unreleased one (Liberado = 0) stamped with the
        /// context's current time. A block that is found is returned unchanged, so its stored limit
        /// values are not refreshed from the new arguments.
        /// </summary>
        private static PedidoVendaBloqueio SetPedidoVendaBloqueioBD(TipoBloqueioPedidoVenda TipoBloqueioPedidoVenda, ItemPedidoVenda ItemPedidoVenda = null, decimal? _LimiteUtilizado = null, decimal? _LimiteNegativo = null)
        {
            PedidoVendaBloqueio PedidoVendaBloqueio = null;
            // The repository query is further filtered by the enum name stored in Tipobloqueio, so
            // blocks of other types for the same order or item are not reused. A null item passes
            // a null item id to the repository.
            PedidoVendaBloqueio = PedidoVendaBloqueioRepository.Instance.getPedidosVendaBloqueio(RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda, ItemPedidoVenda?.idItemPedidoVenda).Where(x => x.Tipobloqueio == TipoBloqueioPedidoVenda.ToString()).ToList().FirstOrDefault();
            // Only a missing block gets the limit values. Math.Abs keeps Valorlimitediferenca
            // positive, and a null excess stays null.
            if (PedidoVendaBloqueio == null)
            {
                PedidoVendaBloqueio = new PedidoVendaBloqueio
                {
                    Idpedidovenda = RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda,
                    Iditempedidovenda = ItemPedidoVenda?.idItemPedidoVenda,
                    Datahorabloqueio = Contexto.Instance.DataHoraAtual,
                    Liberado = 0,
                    Tipobloqueio = TipoBloqueioPedidoVenda.ToString(),
                    Valorlimitedisponivel = _LimiteUtilizado,
                    Valorlimitediferenca = (_LimiteNegativo.HasValue ? Math.Abs(_LimiteNegativo.Value) : _LimiteNegativo)
                };
            }
            return PedidoVendaBloqueio;
        }

        /// <summary>
        /// Same find-or-build logic as SetPedidoVendaBloqueioBD, but the lookup and the new block
        /// are keyed by product class instead of item. Iditempedidovenda is always null.
        /// </summary>
        private static PedidoVendaBloqueio SetPedidoVendaBloqueioSubGrupoBD(TipoBloqueioPedidoVenda TipoBloqueioPedidoVenda, long? IDClasseDeProduto = null, decimal? _LimiteUtilizado = null, decimal? _LimiteNegativo = null)
        {
            PedidoVendaBloqueio PedidoVendaBloqueio = null;
            // The class lookup is narrowed by type name. For the class discount check that type is
            // desconto, so a class-level discount block is found separately from the item-level
            // ones fetched through getPedidosVendaBloqueio.
            PedidoVendaBloqueio = PedidoVendaBloqueioRepository.Instance.getPedidosVendaBloqueioSubGrupo(RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda, IDClasseDeProduto).Where(x => x.Tipobloqueio == TipoBloqueioPedidoVenda.ToString()).ToList().FirstOrDefault();
            if (PedidoVendaBloqueio == null)
            {
                PedidoVendaBloqueio = new PedidoVendaBloqueio
                {
                    Idpedidovenda = RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda,
                    Iditempedidovenda = null,
                    Datahorabloqueio = Contexto.Instance.DataHoraAtual,
                    Liberado = 0,
                    Tipobloqueio = TipoBloqueioPedidoVenda.ToString(),
                    Valorlimitedisponivel = _LimiteUtilizado,
                    Valorlimitediferenca = (_LimiteNegativo.HasValue ? Math.Abs(_LimiteNegativo.Value) : _LimiteNegativo),
                    Idclassedeproduto = IDClasseDeProduto
                };
            }
            return PedidoVendaBloqueio;
        }

        /// <summary>
        /// Picks the one process step that must approve a credit excess of the given size and
        /// returns it as a new pending approval. The list is empty when no step fits or a pending
        /// approval already exists.
        /// </summary>
        private static List<PedidoVendaBloqueioAprovacao> SetPedidoVendaBloqueioAprovacaoLimiteBD(decimal _LimiteNegativo, PedidoVendaBloqueio PedidoVendaBloqueio)
        {
            // The excess arrives negative from the credit check, so it is made positive before it
            // is compared with the step ranges.
            _LimiteNegativo = Math.Abs(_LimiteNegativo);
            List<PedidoVendaBloqueioAprovacao> ListaPedidoVendaBloqueioAprovacao = null;
            List<PedidoVendaBloqueioAprovacao> ListaPedidoVendaBloqueioAprovacaoRetorno = new List<PedidoVendaBloqueioAprovacao>();
            ListaPedidoVendaBloqueioAprovacao = PedidoVendaBloqueioAprovacaoRepository.Instance.getPedidosVendaBloqueioAprovacao(PedidoVendaBloqueio.Idpedidovendabloqueio);
            List<EtapaProcesso> ListaEtapaProcesso = null;
            ListaEtapaProcesso = EtapaProcessoRepository.Instance.GetEtapasProcessoFaixaLimite(RegraPedidoVendaNegociacao.pedidoVenda.idCondicaoDePagamento ?? -1);
            // Takes the lowest-starting step whose upper bound covers the excess. Example: steps
            // 0-50, 50-500 and 500-5000 with an excess of 100 pick 50-500. An excess above every
            // upper bound matches nothing, and no approval row is made.
            EtapaProcesso EtapaProcesso = ListaEtapaProcesso.Where(x => x.ValorFinalLimiteCreditoExcedido >= _LimiteNegativo).OrderBy(x => x.ValorInicialLimiteCreditoExcedido).FirstOrDefault();
            if (EtapaProcesso != null)
            {
                // An approval that is already pending for that step is not added again.
                PedidoVendaBloqueioAprovacao pedidoVendaBloqueioAprovacao = ListaPedidoVendaBloqueioAprovacao.Where(x => x.IDEtapaProcesso == EtapaProcesso.IDEtapaProcesso && x.Situacao == PedidoVendaBloqueioAprovacaoSituacao.pendente.ToString()).FirstOrDefault();
                if (pedidoVendaBloqueioAprovacao == null)
                {
                    pedidoVendaBloqueioAprovacao = new PedidoVendaBloqueioAprovacao
                    {
                        IDEtapaProcesso = EtapaProcesso.IDEtapaProcesso,
                        IDPedidoVendaBloqueio = PedidoVendaBloqueio.Idpedidovendabloqueio,
                        Situacao = PedidoVendaBloqueioAprovacaoSituacao.pendente.ToString()
                    };
                    // Only new rows are returned. An approval that is already pending stays in
                    // storage and is not placed in the dictionary entry.
                    ListaPedidoVendaBloqueioAprovacaoRetorno.Add(pedidoVendaBloqueioAprovacao);
                }
            }
            return ListaPedidoVendaBloqueioAprovacaoRetorno;
        }

        /// <summary>
        /// Checks each item on its own against the smallest discount range in force for its product
        /// under the order's payment condition. Every item that reaches that range adds its own
        /// item-level block.
        /// </summary>
        private static async Task SetPedidoVendaBloqueadoDesconto(List<ItemPedidoVenda> ListaItemPedidoVenda)
        {
            foreach (ItemPedidoVenda itemPedidoVenda in ListaItemPedidoVenda)
            {
                // Only the first Processo returned is used for the threshold.
                List<Processo> ListProcesso = await ProcessoRepository.Instance.GetMenorFaixaDescontoByIDCondicaoPagamentoIDProduto(RegraPedidoVendaNegociacao.pedidoVenda.idCondicaoDePagamento ?? -1, itemPedidoVenda.idProduto);
                if (ListProcesso.Count > 0)
                {
                    // A null Menorfaixadescontovigente means no range is in force for the product,
                    // so the item is never blocked.
                    if (ListProcesso[0].Menorfaixadescontovigente != null)
                    {
                        // The comparison is inclusive. Example: a smallest range of 5 blocks an
                        // item discounted 5 or more, but not one discounted 4.99.
                        if (itemPedidoVenda.percentualDesconto >= (ListProcesso[0].Menorfaixadescontovigente ?? 0)) // O percentual de desconto é maior que o da faixa de desconto
                        {
                            RegraPedidoVendaNegociacao.pedidoVenda.bloqueado = true;
                            RegraPedidoVendaNegociacao.pedidoVenda.bloqueadoPorDesconto = true;
                            await GravaPedidoVendaBloqueioDesconto(itemPedidoVenda);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Repeats the discount check per product class, using the class's summed list and charged
        /// totals instead of each item's own percentage.
        /// </summary>
        private static async Task SetPedidoVendaBloqueadoDescontoSubGrupo(List<ItemPedidoVenda> ListaItemPedidoVenda)
        {
            // Items are grouped by idClasseDeProduto, and the first item of each group supplies
            // the class id.
            var z = ListaItemPedidoVenda.GroupBy(line => new { line.idClasseDeProduto }).Select(g => new
            {
                IdClasse = g.First().idClasseDeProduto,
                ClasseProduto = g.First().classeDeProduto,
                ValorTabela = g.Sum(a => a.totalSemDesconto),
                ValorPraticado = g.Sum(a => a.valorTotal)
            });

            foreach (var classe in z)
            {
                // The threshold query is per payment condition and class, and again only the first
                // Processo returned counts.
                List<Processo> ListProcesso = await ProcessoRepository.Instance.GetMenorFaixaDescontoByIDCondicaoPagamentoIDClasse(RegraPedidoVendaNegociacao.pedidoVenda.idCondicaoDePagamento ?? -1, classe.IdClasse);
                if (ListProcesso.Count > 0)
                {
                    // Discount on the class totals. Example: list 200, charged 150, so 100 - 75 =
                    // 25%. A class whose list total is 0 is skipped, because decimal division by
                    // zero throws.
                    if (classe.ValorTabela == 0) { continue; }
                    decimal percentualDesconto = 100 - ((classe.ValorPraticado / classe.ValorTabela) * 100);
                    if (ListProcesso[0].Menorfaixadescontovigente != null)
                    {
                        // As with items, reaching the smallest range, inclusive, is enough to
                        // block.
                        if (percentualDesconto >= (ListProcesso[0].Menorfaixadescontovigente ?? 0)) // O percentual de desconto é maior que o da faixa de desconto
                        {
                            RegraPedidoVendaNegociacao.pedidoVenda.bloqueado = true;
                            RegraPedidoVendaNegociacao.pedidoVenda.bloqueadoPorDescontoSubGrupo = true;
                            // Passes the computed class percentage on, because the approval steps
                            // are chosen from it rather than from any single item.
                            await GravaPedidoVendaBloqueioDescontoSubGrupo(classe.IdClasse, percentualDesconto);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pairs an item-level discount block with the approval rows for the ranges the item's
        /// discount reaches, and registers both.
        /// </summary>
        private static async Task GravaPedidoVendaBloqueioDesconto(ItemPedidoVenda ItemPedidoVenda)
        {
            PedidoVendaBloqueio PedidoVendaBloqueio = SetPedidoVendaBloqueioBD(TipoBloqueioPedidoVenda.desconto, ItemPedidoVenda);
            List<PedidoVendaBloqueioAprovacao> ListaPedidoVendaBloqueioAprovacao = await SetPedidoVendaBloqueioAprovacaoDescontoBD(ItemPedidoVenda, PedidoVendaBloqueio);
            listaBloqueios.Add(PedidoVendaBloqueio, ListaPedidoVendaBloqueioAprovacao);
        }

        /// <summary>
        /// Class-level counterpart of GravaPedidoVendaBloqueioDesconto, keyed by product class and
        /// using the class percentage.
        /// </summary>
        private static async Task GravaPedidoVendaBloqueioDescontoSubGrupo(long IDClasseDeProduto, decimal percentualDesconto)
        {
            PedidoVendaBloqueio PedidoVendaBloqueio = SetPedidoVendaBloqueioSubGrupoBD(TipoBloqueioPedidoVenda.desconto, IDClasseDeProduto);
            List<PedidoVendaBloqueioAprovacao> ListaPedidoVendaBloqueioAprovacao = await SetPedidoVendaBloqueioAprovacaoDescontoSubGrupoBD(IDClasseDeProduto, percentualDesconto, PedidoVendaBloqueio);
            listaBloqueios.Add(PedidoVendaBloqueio, ListaPedidoVendaBloqueioAprovacao);
        }

        /// <summary>
        /// Returns new pending approvals for every discount range up to and including the one that
        /// holds the item's discount, skipping steps that already have a pending approval on this
        /// block.
        /// </summary>
        private static async Task<List<PedidoVendaBloqueioAprovacao>> SetPedidoVendaBloqueioAprovacaoDescontoBD(ItemPedidoVenda ItemPedidoVenda, PedidoVendaBloqueio PedidoVendaBloqueio)
        {
            List<PedidoVendaBloqueioAprovacao> ListaPedidoVendaBloqueioAprovacaoRetorno = new List<PedidoVendaBloqueioAprovacao>();
            List<PedidoVendaBloqueioAprovacao> ListaPedidoVendaBloqueioAprovacao = PedidoVendaBloqueioAprovacaoRepository.Instance.getPedidosVendaBloqueioAprovacao(PedidoVendaBloqueio.Idpedidovendabloqueio);


            // The ranges come from the payment condition and the item's product.
            List<FaixaDescontoGrupoProduto> ListaFaixa = await FaixaDescontoGrupoProdutoRepository.Instance.GetFaixaDescontoGrupoProdutos(RegraPedidoVendaNegociacao.pedidoVenda.idCondicaoDePagamento ?? -1, ItemPedidoVenda.idProduto);
            // Example: ranges 0-5 (step A), 5-10 (step B) and 10-20 (step C) with a 7% discount. A
            // ends at 5, below 7, so B is the first range, ordered by start, that reaches 7.
            FaixaDescontoGrupoProduto FaixaDescontoGrupoProduto = ListaFaixa.Where(x => x.Faixafinal >= ItemPedidoVenda.percentualDesconto).OrderBy(x => x.Faixainicial).FirstOrDefault();
            // Keeps ranges that start at or below the chosen one, so the 7% example needs A and B.
            // A discount above every range, such as 25%, leaves nothing chosen, and then all
            // ranges A, B and C are kept.
            ListaFaixa = ListaFaixa.Where(x => FaixaDescontoGrupoProduto == null ? true : x.Faixainicial <= FaixaDescontoGrupoProduto.Faixainicial).ToList();

            foreach (FaixaDescontoGrupoProduto _FaixaDescontoGrupoProduto in ListaFaixa)
            {
                // Existing approvals count only when pending. A step whose earlier approval was
                // decided gets a fresh pending row.
                PedidoVendaBloqueioAprovacao pedidoVendaBloqueioAprovacao = ListaPedidoVendaBloqueioAprovacao.Where(x => x.IDEtapaProcesso == _FaixaDescontoGrupoProduto.Idetapaprocesso && x.Situacao == PedidoVendaBloqueioAprovacaoSituacao.pendente.ToString()).FirstOrDefault();
                if (pedidoVendaBloqueioAprovacao == null)
                {
                    pedidoVendaBloqueioAprovacao = new PedidoVendaBloqueioAprovacao
                    {
                        IDEtapaProcesso = _FaixaDescontoGrupoProduto.Idetapaprocesso,
                        IDPedidoVendaBloqueio = PedidoVendaBloqueio.Idpedidovendabloqueio,
                        Situacao = PedidoVendaBloqueioAprovacaoSituacao.pendente.ToString()
                    };
                    ListaPedidoVendaBloqueioAprovacaoRetorno.Add(pedidoVendaBloqueioAprovacao);
                }
            }
            return ListaPedidoVendaBloqueioAprovacaoRetorno;
        }

        /// <summary>
        /// Same range selection as SetPedidoVendaBloqueioAprovacaoDescontoBD, but the ranges are
        /// read per product class and compared with the class percentage.
        /// </summary>
        private static async Task<List<PedidoVendaBloqueioAprovacao>> SetPedidoVendaBloqueioAprovacaoDescontoSubGrupoBD(long IDClasseDeProduto, decimal PercentualDesconto, PedidoVendaBloqueio PedidoVendaBloqueio)
        {
            List<PedidoVendaBloqueioAprovacao> ListaPedidoVendaBloqueioAprovacaoRetorno = new List<PedidoVendaBloqueioAprovacao>();
            List<PedidoVendaBloqueioAprovacao> ListaPedidoVendaBloqueioAprovacao = PedidoVendaBloqueioAprovacaoRepository.Instance.getPedidosVendaBloqueioAprovacao(PedidoVendaBloqueio.Idpedidovendabloqueio);


            List<FaixaDescontoGrupoProduto> ListaFaixa = await FaixaDescontoGrupoProdutoRepository.Instance.GetFaixaDescontoGrupoProdutosSubGrupo(RegraPedidoVendaNegociacao.pedidoVenda.idCondicaoDePagamento ?? -1, IDClasseDeProduto);
            // With the example ranges 0-5, 5-10 and 10-20, a class discount of 12% picks 10-20,
            // and the next filter keeps all three.
            FaixaDescontoGrupoProduto FaixaDescontoGrupoProduto = ListaFaixa.Where(x => x.Faixafinal >= PercentualDesconto).OrderBy(x => x.Faixainicial).FirstOrDefault();
            ListaFaixa = ListaFaixa.Where(x => FaixaDescontoGrupoProduto == null ? true : x.Faixainicial <= FaixaDescontoGrupoProduto.Faixainicial).ToList();

            foreach (FaixaDescontoGrupoProduto _FaixaDescontoGrupoProduto in ListaFaixa)
            {
                PedidoVendaBloqueioAprovacao pedidoVendaBloqueioAprovacao = ListaPedidoVendaBloqueioAprovacao.Where(x => x.IDEtapaProcesso == _FaixaDescontoGrupoProduto.Idetapaprocesso && x.Situacao == PedidoVendaBloqueioAprovacaoSituacao.pendente.ToString()).FirstOrDefault();
                if (pedidoVendaBloqueioAprovacao == null)
                {
                    pedidoVendaBloqueioAprovacao = new PedidoVendaBloqueioAprovacao
                    {
                        IDEtapaProcesso = _FaixaDescontoGrupoProduto.Idetapaprocesso,
                        IDPedidoVendaBloqueio = PedidoVendaBloqueio.Idpedidovendabloqueio,
                        Situacao = PedidoVendaBloqueioAprovacaoSituacao.pendente.ToString()
                    };
                    ListaPedidoVendaBloqueioAprovacaoRetorno.Add(pedidoVendaBloqueioAprovacao);
                }
            }
            return ListaPedidoVendaBloqueioAprovacaoRetorno;
        }


        /// <summary>
        /// Checks the discount of the whole order against the overall-discount ranges of the
        /// payment condition. If a range step is found, all non-exchange steps of that step's
        /// process up to the required level are put on one order-level desconto block.
        /// </summary>
        private static async Task SetPedidoVendaBloqueadoDescontoGeral(List<ItemPedidoVenda> ListaItemPedidoVenda)
        {
            // An order whose list total is 0 has no meaningful percentage and is skipped here,
            // which also avoids a decimal division by zero.
            decimal totalTabela = ListaItemPedidoVenda.Sum(i => i.totalSemDesconto);

            if (totalTabela == 0) { return; }

            decimal totalPraticado = ListaItemPedidoVenda.Sum(i => i.valorTotal);
            // Example: a list total of 1000 charged at 850 gives 100 - 85 = 15%.
            decimal descontoGeral = 100 - ((totalPraticado / totalTabela) * 100);

            // The repository chooses the step for this condition and discount; null means the
            // discount falls in no overall range, and nothing is blocked.
            var _etapa = await EtapaProcessoRepository.Instance.GetFaixaDescontoGeralPorCondicaoDePagamentoEDescontoAsync(
                RegraPedidoVendaNegociacao.pedidoVenda.idCondicaoDePagamento ?? -1,
                descontoGeral
            );

            if (_etapa != null)
            {
                RegraPedidoVendaNegociacao.pedidoVenda.bloqueado = true;
                RegraPedidoVendaNegociacao.pedidoVenda.bloqueadoPorDescontoGeral = true;

                // Uses the order-level desconto block, with no item, through the same
                // find-or-build path as the other checks.
                var paraBloqueio = SetPedidoVendaBloqueioBD(
                        TipoBloqueioPedidoVenda.desconto
                    );
                var etapas = EtapaProcessoRepository.Instance.GetEtapasProcesso(_etapa.IDProcesso);
                // Exchange-check steps are excluded, because exchange approval is handled by
                // SetPedidoVendaBloqueadoTroca.
                etapas = etapas.Where(x => x.VerificaPedidoTroca == 0).ToList();

                // Finds the step with the smallest DescontoMinimo that is still at or above the
                // order's discount. Example: minimums 5, 10, 20 and 30 with a 15% discount pick
                // 20.
                var _etapaFiltrada = etapas.OrderBy(x => x.DescontoMinimo).Where(x => x.DescontoMinimo >= descontoGeral).FirstOrDefault();
                // Keeps every step up to that minimum, so the example needs the steps at 5, 10 and
                // 20. If no minimum reaches the discount, all non-exchange steps are kept.
                etapas = etapas.Where(x => _etapaFiltrada != null ? x.DescontoMinimo <= _etapaFiltrada.DescontoMinimo : true).ToList();

                var novoBloqueio = new List<PedidoVendaBloqueioAprovacao>();
                // Approvals already saved on the block are read once, before the loop, and
                // combined with the rows built so far in the loop.
                var aprovacoesExistentes = PedidoVendaBloqueioAprovacaoRepository.Instance.getPedidosVendaBloqueioAprovacao(paraBloqueio.Idpedidovendabloqueio);
                foreach (var __etapa in etapas)
                {
                    // Repeats are checked against the list built in this loop and against
                    // approvals already saved on the block. So only steps with no pending
                    // approval get a new pending row.
                    var bloqueioExistente = novoBloqueio.Concat(aprovacoesExistentes).FirstOrDefault(
                        x => x.IDEtapaProcesso == __etapa.IDEtapaProcesso &&
                        x.Situacao == PedidoVendaBloqueioAprovacaoSituacao.pendente.ToString());
                    if (bloqueioExistente == null)
                    {
                        bloqueioExistente = new PedidoVendaBloqueioAprovacao
                        {
                            IDEtapaProcesso = __etapa.IDEtapaProcesso,
                            IDPedidoVendaBloqueio = paraBloqueio.Idpedidovendabloqueio,
                            Situacao = PedidoVendaBloqueioAprovacaoSituacao.pendente.ToString()
                        };
                        novoBloqueio.Add(bloqueioExistente);
                    }
                }
                // The block is registered even when every step already had a pending approval, in
                // which case its list is empty.
                listaBloqueios.Add(paraBloqueio, novoBloqueio);
            }
        }

        /// <summary>
        /// Computes each product class's margin over its items and blocks the order for every class
        /// whose margin falls inside one of the class's margin ranges for the payment condition.
        /// </summary>
        private static async Task SetPedidoVendaBloqueadoMargemSubGrupoProduto(List<ItemPedidoVenda> itens)
        {
            //Faz um group by por classe de produto e faz a soma dos itens e custos
            var subGrupos = itens.GroupBy(item => new { item.idClasseDeProduto }).Select(g => new
            {
                IDClasseDeProduto = g.First().idClasseDeProduto,
                ClasseDeProduto = g.First().classeDeProduto,
                ValorTotal = g.Sum(a => a.valorTotal),//utiliza somente o valor total, pois independente do custo é o valor total do item
                CustoTotal = g.Sum(a => (a.CustoUnitario ?? 0) * a.quantidade)
            }).ToList();

            // Each class is decided on its own, so several classes can each add their own margin
            // block in one run.
            foreach (var classe in subGrupos)
            {
                //Obtem a margem dos itens
                decimal itemsTotal = classe.ValorTotal;
                decimal itemsCustoTotal = classe.CustoTotal;
                decimal margem = 0;
                if (itemsTotal != 0)
                {
                    // Margin is profit over the charged total. Example: 1000 charged against 800
                    // cost gives (1000 - 800) / 1000 * 100 = 20%. A class whose charged total is 0
                    // keeps margin 0.
                    margem = ((itemsTotal - itemsCustoTotal) / itemsTotal) * 100;
                }
                
                // Set by the first matching range, after which the range loop stops.
                bool bloquear = false;
                //obtem as faixas de margem de cada grupo produto
                var faixas = await FaixaMargemSubGrupoProdutoRepository.Instance.GetListFaixaMargemSubGrupoProdutoPorCondicaoDePagamentoEClasseDeProduto(RegraPedidoVendaNegociacao.pedidoVenda.idCondicaoDePagamento ?? -1, classe.IDClasseDeProduto);

                //obtem cada faixa de uma condição de pagamento, verifica se está a margem do subgrupo está em alguma faixa
                //se estiver será necessario aprovação e será added a faixa para ser gravado no banco
                foreach (var faixa in faixas)
                {
                    //obtem a etapa que aprova ou executa
                    var etapaAprobacao = await EtapaProcessoRepository.Instance.GetAsync(faixa.IDEtapaProcesso);
                    // For a negative margin, the step owning the range decides how it is tested.
                    // When that step considers negative margins, only a range starting at 0 whose
                    // end is at or above the margin can match. Example: -5% against 0-10 matches.
                    // Steps that do not consider negative margins fall through to the ordinary
                    // range test below.
                    if (margem < 0)
                    {
                        //Verificar se a etapa leva o tipo negativo em consideração
                        //Se a etapa for negativa verifica se a faixa inicial ta zerada e se a margem se enquadra na faixa
                        //Se as condições forem atendidas o bloqueio da pra ser gerado
                        //Não desenvolvi mais validações pois a intenção la na página de adicionar faixa é para que o valor esteja coretto
                        //Mas, é possivel adicionar valor negativo sem estar zerado, dessa forma se não zerar da erro.
                        if (1.Equals(etapaAprobacao.ConsiderarMargemNegativa))
                        {
                            // A range that does not start at 0 never matches a negative margin for
                            // such a step; continue moves on to the next range without the
                            // ordinary test.
                            if (faixa.FaixaInicial == 0 && margem <= faixa.FaixaFinal)
                            {
                                bloquear = true;
                                break;
                            }
                            continue;
                        }
                    }
                    // Ordinary inclusive test on both ends. Example: 20% lies in 10-20 but not in
                    // 20.01-30.
                    if (margem >= faixa.FaixaInicial && margem <= faixa.FaixaFinal)
                    {
                        bloquear = true;
                        break;
                    }
                }
                //Caso haja alguma faixa de margem para aprovação / execução, bloqueia apenas 1 vez por pedido
                if (bloquear) {
                    // Reached at most once per class, because the range loop breaks on the first
                    // match.
                    RegraPedidoVendaNegociacao.pedidoVenda.bloqueado = true;
                    RegraPedidoVendaNegociacao.pedidoVenda.bloqueadoPorMargemSubGrupo = true;
                    await GravaPedidoVendaBloqueioMargemSubGrupo(classe.IDClasseDeProduto, margem);
                }
               
            }
        }

        /// <summary>
        /// Finds or builds the segmentation-by-class block for one class and performs the
        /// dictionary insert through its approval method, which is why it does not add the pair
        /// itself.
        /// </summary>
        private static async Task GravaPedidoVendaBloqueioDescontoSegmentacaoClasseProduto(long IDClasseDeProduto, decimal Desconto, long IDPotencialFaturamentoAnual)
        {
            PedidoVendaBloqueio PedidoVendaBloqueio = SetPedidoVendaBloqueioDescontoSegmentacaoClasseProdutoBD(TipoBloqueioPedidoVenda.DescontoSegmentacaoPorClasseProduto, IDClasseDeProduto, IDPotencialFaturamentoAnual);
            // Set again here because a block found in storage keeps whatever potential value it
            // held before.
            PedidoVendaBloqueio.IDPotencialFaturamentoAnual = IDPotencialFaturamentoAnual;
            await SetPedidoVendaBloqueioAprovacaoDescontoSegmentacaoClasseProdutoBD(IDClasseDeProduto, Desconto, PedidoVendaBloqueio, IDPotencialFaturamentoAnual);
        }

        /// <summary>
        /// Pairs the class-margin block with the approval rows for the margin ranges the class's
        /// margin reaches.
        /// </summary>
        private static async Task GravaPedidoVendaBloqueioMargemSubGrupo(long IDClasseDeProduto, decimal margem)
        {
            PedidoVendaBloqueio PedidoVendaBloqueio = SetPedidoVendaBloqueioMargemSubGrupoBD(TipoBloqueioPedidoVenda.MargemSubGrupoProduto, IDClasseDeProduto);
            List<PedidoVendaBloqueioAprovacao> ListaPedidoVendaBloqueioAprovacao = await SetPedidoVendaBloqueioAprovacaoMargemSubGrupoBD(IDClasseDeProduto, margem, PedidoVendaBloqueio);
            listaBloqueios.Add(PedidoVendaBloqueio, ListaPedidoVendaBloqueioAprovacao);
        }

        /// <summary>
        /// Find-or-build for a class margin block. It uses the same class lookup as the other class
        /// checks, with the MargemSubGrupoProduto type name telling them apart.
        /// </summary>
        private static PedidoVendaBloqueio SetPedidoVendaBloqueioMargemSubGrupoBD(TipoBloqueioPedidoVenda TipoBloqueioPedidoVenda, long IDClasseDeProduto)
        {
            PedidoVendaBloqueio PedidoVendaBloqueio = null;
            PedidoVendaBloqueio = PedidoVendaBloqueioRepository.Instance.getPedidosVendaBloqueioSubGrupo(RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda, IDClasseDeProduto).Where(x => x.Tipobloqueio == TipoBloqueioPedidoVenda.ToString()).ToList().FirstOrDefault();
            if (PedidoVendaBloqueio == null)
            {
                PedidoVendaBloqueio = new PedidoVendaBloqueio
                {
                    Idpedidovenda = RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda,
                    Iditempedidovenda = null,
                    Datahorabloqueio = Contexto.Instance.DataHoraAtual,
                    Liberado = 0,
                    Tipobloqueio = TipoBloqueioPedidoVenda.ToString(),
                    Valorlimitedisponivel = null,
                    Valorlimitediferenca = null,
                    Idclassedeproduto = IDClasseDeProduto
                };
            }
            return PedidoVendaBloqueio;
        }

        /// <summary>
        /// Find-or-build for a segmentation-by-class block. A new block carries both the class and
        /// the potential-revenue id, but a block that is found is returned as stored.
        /// </summary>
        private static PedidoVendaBloqueio SetPedidoVendaBloqueioDescontoSegmentacaoClasseProdutoBD(TipoBloqueioPedidoVenda TipoBloqueioPedidoVenda, long IDClasseDeProduto, long IDPotencialFaturamentoAnual)
        {
            PedidoVendaBloqueio PedidoVendaBloqueio = null;
            PedidoVendaBloqueio = PedidoVendaBloqueioRepository.Instance.getPedidosVendaBloqueioSubGrupo(RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda, IDClasseDeProduto).Where(x => x.Tipobloqueio == TipoBloqueioPedidoVenda.ToString()).ToList().FirstOrDefault();
            if (PedidoVendaBloqueio == null)
            {
                PedidoVendaBloqueio = new PedidoVendaBloqueio
                {
                    Idpedidovenda = RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda,
                    Iditempedidovenda = null,
                    Datahorabloqueio = Contexto.Instance.DataHoraAtual,
                    Liberado = 0,
                    Tipobloqueio = TipoBloqueioPedidoVenda.ToString(),
                    Valorlimitedisponivel = null,
                    Valorlimitediferenca = null,
                    Idclassedeproduto = IDClasseDeProduto,
                    IDPotencialFaturamentoAnual = IDPotencialFaturamentoAnual
                };
            }
            return PedidoVendaBloqueio;
        }

        /// <summary>
        /// Same range selection as the discount approvals, applied to margin ranges. Example:
        /// ranges 0-10, 10-20 and 20-30 with a 15% margin pick 10-20 and keep 0-10 and 10-20.
        /// </summary>
        private static async Task<List<PedidoVendaBloqueioAprovacao>> SetPedidoVendaBloqueioAprovacaoMargemSubGrupoBD(long IDClasseDeProduto, decimal Margem, PedidoVendaBloqueio PedidoVendaBloqueio)
        {
            List<PedidoVendaBloqueioAprovacao> ListaPedidoVendaBloqueioAprovacaoRetorno = new List<PedidoVendaBloqueioAprovacao>();
            List<PedidoVendaBloqueioAprovacao> ListaPedidoVendaBloqueioAprovacao = PedidoVendaBloqueioAprovacaoRepository.Instance.getPedidosVendaBloqueioAprovacao(PedidoVendaBloqueio.Idpedidovendabloqueio);

            //obtem as faixas de bloqueio da margem de um subgrupo/classe de produto
            var faixas = await FaixaMargemSubGrupoProdutoRepository.Instance.GetListFaixaMargemSubGrupoProdutoPorCondicaoDePagamentoEClasseDeProduto(RegraPedidoVendaNegociacao.pedidoVenda.idCondicaoDePagamento ?? -1, IDClasseDeProduto);
            //Obtem a primeira faixa que atende a condição entre as obtidas
            FaixaMargemSubGrupoProduto FaixaMargemSubGrupoProduto = faixas.Where(
                x => x.FaixaFinal >= Margem).OrderBy(x => x.FaixaInicial).FirstOrDefault();
            //filtra as faixas que ficam abaixo dessa
            faixas = faixas.Where(
                x => FaixaMargemSubGrupoProduto == null ? true : x.FaixaInicial <= FaixaMargemSubGrupoProduto.FaixaInicial).ToList();

            //obtem cada epata solicitando para adicinoar o pedido de venda bloqueio aprovação se for necessario
            foreach (var _FaixaMargemSubGrupoProduto in faixas)
            {
                // As elsewhere, only a pending approval for the same step prevents a new row.
                PedidoVendaBloqueioAprovacao pedidoVendaBloqueioAprovacao = ListaPedidoVendaBloqueioAprovacao.Where(x => x.IDEtapaProcesso == _FaixaMargemSubGrupoProduto.IDEtapaProcesso && x.Situacao == PedidoVendaBloqueioAprovacaoSituacao.pendente.ToString()).FirstOrDefault();
                if (pedidoVendaBloqueioAprovacao == null)
                {
                    pedidoVendaBloqueioAprovacao = new PedidoVendaBloqueioAprovacao
                    {
                        IDEtapaProcesso = _FaixaMargemSubGrupoProduto.IDEtapaProcesso,
                        IDPedidoVendaBloqueio = PedidoVendaBloqueio.Idpedidovendabloqueio,
                        Situacao = PedidoVendaBloqueioAprovacaoSituacao.pendente.ToString()
                    };
                    ListaPedidoVendaBloqueioAprovacaoRetorno.Add(pedidoVendaBloqueioAprovacao);
                }
            }
            return ListaPedidoVendaBloqueioAprovacaoRetorno;
        }

        /// <summary>
        /// Creates approvals for every class range under the segment's potential value, whether or
        /// not that range held the discount. It then adds the block and the approvals to the
        /// dictionary.
        /// </summary>
        private static async Task SetPedidoVendaBloqueioAprovacaoDescontoSegmentacaoClasseProdutoBD(long IDClasseDeProduto, decimal Desconto, PedidoVendaBloqueio PedidoVendaBloqueio, long IDPotencialFaturamentoAnual)
        {
            long IDCondicaoDePagamento = RegraPedidoVendaNegociacao.pedidoVenda.idCondicaoDePagamento ?? -1;
            // The lookup uses GetPedidosVendaBloqueioAprovacao, with a capital G; the other checks
            // call getPedidosVendaBloqueioAprovacao.
            List<PedidoVendaBloqueioAprovacao> ListaPedidoVendaBloqueioAprovacao = PedidoVendaBloqueioAprovacaoRepository.Instance.GetPedidosVendaBloqueioAprovacao(PedidoVendaBloqueio.Idpedidovendabloqueio);

            // The Desconto parameter is not used to narrow these ranges.
            List<FaixaDescontoSegmentacao> Lista = await Segmentacao2Repository.Instance.GetListFaixaSegmentacaoClasseProduto(IDCondicaoDePagamento, IDPotencialFaturamentoAnual, IDClasseDeProduto);


            List<PedidoVendaBloqueioAprovacao> ListaPedidoVendaBloqueioAprovacaoRetorno = new List<PedidoVendaBloqueioAprovacao>();


            foreach (FaixaDescontoSegmentacao item in Lista)
            {
                // IDEtapaProcesso.Value throws if a range has no step id.
                PedidoVendaBloqueioAprovacao pedidoVendaBloqueioAprovacao = ListaPedidoVendaBloqueioAprovacao.Where(
                    x => x.IDEtapaProcesso == item.IDEtapaProcesso.Value &&
                    x.Situacao.Equals(PedidoVendaBloqueioAprovacaoSituacao.pendente.ToString())).FirstOrDefault();
                if (pedidoVendaBloqueioAprovacao == null)
                {
                    // AlteraPedidoVendaBloqueioAprovacao is called with no existing approval here,
                    // so it always returns a new pending row.
                    pedidoVendaBloqueioAprovacao = AlteraPedidoVendaBloqueioAprovacao(PedidoVendaBloqueio, item.IDEtapaProcesso.Value);
                }
                // Unlike the other approval builders, this list also takes approvals that were
                // already pending, so the block's entry lists every pending step.
                ListaPedidoVendaBloqueioAprovacaoRetorno.Add(pedidoVendaBloqueioAprovacao);
            }

            listaBloqueios.Add(PedidoVendaBloqueio, ListaPedidoVendaBloqueioAprovacaoRetorno);
        }

        /// <summary>
        /// Computes the margin of the whole order and blocks it once when that margin falls inside
        /// any margin range for the order's payment condition and price table.
        /// </summary>
        private static async Task SetPedidoVendaBloqueadoMargemTabelaDePreco(List<ItemPedidoVenda> itens)
        {
            //Soma o valor total dos itens
            decimal itemsTotal = itens.Sum(i => i.valorTotal);
            //Soma o custo dos itens
            decimal itemsCustoTotal = itens.Sum(i => (i.CustoUnitario ?? 0) * i.quantidade);

            decimal margem = 0;

            //Obtem a margem dos itens
            if(itemsTotal != 0)
            {
                // Same formula as the class margin: 1000 charged against 800 cost gives 20%, and
                // an order with a charged total of 0 keeps margin 0.
                margem = ((itemsTotal - itemsCustoTotal) / itemsTotal) * 100;
            }
            
            // Set by the first matching range, after which the range loop stops.
            bool bloquear = false;

            //obtem as faixas de margem de cada tabela de preco
            var faixas = await FaixaMargemTabelaDePrecoRepository.Instance.GetListFaixaMargemTabelaDePrecoPorCondicaoDePagamentoETabelaDePreco(RegraPedidoVendaNegociacao.pedidoVenda.idCondicaoDePagamento ?? -1, RegraPedidoVendaNegociacao.pedidoVenda.idTabelaDePreco ?? -1);

            //obtem cada faixa de uma condição de pagamento, verifica se está a margem da tabela de preco está em alguma faixa
            //se estiver será necessario aprovação e será added a faixa para ser gravado no banco
            foreach (var faixa in faixas)
            {
                //obtem a etapa que aprova ou executa
                var etapaAprobacao = await EtapaProcessoRepository.Instance.GetAsync(faixa.IDEtapaProcesso);
                // Same negative-margin rule as the class check. For steps that consider negative
                // margins, only ranges starting at 0 can match, and a -5% margin matches 0-10.
                if (margem < 0)
                {
                    //Verificar se a etapa leva o tipo negativo em consideração
                    //Se a etapa for negativa verifica se a faixa inicial ta zerada e se a margem se enquadra na faixa
                    //Se as condições forem atendidas o bloqueio da pra ser gerado
                    //Não desenvolvi mais validações pois a intenção la na página de adicionar faixa é para que o valor esteja coretto
                    //Mas, é possivel adicionar valor negativo sem estar zerado, dessa forma se não zerar da erro.
                    if (1.Equals(etapaAprobacao.ConsiderarMargemNegativa))
                    {
                        if (faixa.FaixaInicial == 0 && margem <= faixa.FaixaFinal)
                        {
                            bloquear = true;
                            break;
                        }
                        continue;
                    }
                }
                // Inclusive on both ends, as in the class check.
                if (margem >= faixa.FaixaInicial && margem <= faixa.FaixaFinal)
                {
                    bloquear = true;
                    break;
                }
            }
            //Caso haja alguma faixa de margem para aprovação / execução, bloqueia apenas 1 vez por pedido
            if (bloquear)
            {
                // The block is keyed by price table; a missing price table is passed as -1.
                RegraPedidoVendaNegociacao.pedidoVenda.bloqueado = true;
                RegraPedidoVendaNegociacao.pedidoVenda.bloqueadoPorMargemTabelaDePreco = true;
                await GravaPedidoVendaBloqueioMargemTabelaDePreco(RegraPedidoVendaNegociacao.pedidoVenda.idTabelaDePreco ?? -1, margem);
            }
        }

        /// <summary>
        /// Blocks the order whenever the repository returns at least one process for its payment
        /// condition and negotiation type. No amount is compared.
        /// </summary>
        private static async Task SetPedidoVendaBloqueadoTipoNegociacao()
        {
            var processo = await ProcessoRepository.Instance.GetProcessoPorTipoNegociacao(RegraPedidoVendaNegociacao.pedidoVenda.idCondicaoDePagamento ?? -1, RegraPedidoVendaNegociacao.pedidoVenda.idTipoNegociacao ?? -1);
            if (processo != null)
            {
                // A null result and an empty list are both treated as no process, so the order is
                // not blocked.
                if (processo.Count > 0)
                {
                    RegraPedidoVendaNegociacao.pedidoVenda.bloqueado = true;
                    RegraPedidoVendaNegociacao.pedidoVenda.bloqueadoPorTipoNegociacao = true;
                    await GravaPedidoVendaBloqueioTipoNegociacao(RegraPedidoVendaNegociacao.pedidoVenda.idTipoNegociacao ?? -1);
                }
            }
        }

        /// <summary>
        /// Pairs the negotiation-type block with one approval per step listed for the condition and
        /// negotiation type.
        /// </summary>
        private static async Task GravaPedidoVendaBloqueioTipoNegociacao(long IDTipoNegociacao)
        {
            PedidoVendaBloqueio PedidoVendaBloqueio = SetPedidoVendaBloqueioTipoNegociacaoBD(TipoBloqueioPedidoVenda.TipoNegociacao, IDTipoNegociacao);
            List<PedidoVendaBloqueioAprovacao> ListaPedidoVendaBloqueioAprovacao = await SetPedidoVendaBloqueioAprovacaoTipoNegociacaoBD(PedidoVendaBloqueio);
            listaBloqueios.Add(PedidoVendaBloqueio, ListaPedidoVendaBloqueioAprovacao);
        }

        /// <summary>
        /// Find-or-build for a block keyed by negotiation type. The type name filters the
        /// repository result, as in the other lookups.
        /// </summary>
        private static PedidoVendaBloqueio SetPedidoVendaBloqueioTipoNegociacaoBD(TipoBloqueioPedidoVenda TipoBloqueioPedidoVenda, long IDTipoNegociacao)
        {
            PedidoVendaBloqueio PedidoVendaBloqueio = null;
            PedidoVendaBloqueio = PedidoVendaBloqueioRepository.Instance.getPedidosVendaBloqueioTipoNegociacao(RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda, IDTipoNegociacao).Where(x => x.Tipobloqueio == TipoBloqueioPedidoVenda.ToString()).ToList().FirstOrDefault();

            if (PedidoVendaBloqueio == null)
            {
                PedidoVendaBloqueio = new PedidoVendaBloqueio
                {
                    Idpedidovenda = RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda,
                    Iditempedidovenda = null,
                    Datahorabloqueio = Contexto.Instance.DataHoraAtual,
                    Liberado = 0,
                    Tipobloqueio = TipoBloqueioPedidoVenda.ToString(),
                    Valorlimitedisponivel = null,
                    Valorlimitediferenca = null,
                    IDTipoNegociacao = IDTipoNegociacao
                };
            }
            return PedidoVendaBloqueio;
        }

        /// <summary>
        /// Pairs the price-table margin block with the approval rows for the ranges the order
        /// margin reaches.
        /// </summary>
        private static async Task GravaPedidoVendaBloqueioMargemTabelaDePreco(long IDTabelaDePreco, decimal margem)
        {
            PedidoVendaBloqueio PedidoVendaBloqueio = SetPedidoVendaBloqueioMargemTabelaDePrecoBD(TipoBloqueioPedidoVenda.MargemTabelaDePreco, IDTabelaDePreco);
            List<PedidoVendaBloqueioAprovacao> ListaPedidoVendaBloqueioAprovacao = await SetPedidoVendaBloqueioAprovacaoMargemTabelaDePrecoBD(IDTabelaDePreco, margem, PedidoVendaBloqueio);
            listaBloqueios.Add(PedidoVendaBloqueio, ListaPedidoVendaBloqueioAprovacao);
        }

        /// <summary>
        /// Find-or-build for a block keyed by price table.
        /// </summary>
        private static PedidoVendaBloqueio SetPedidoVendaBloqueioMargemTabelaDePrecoBD(TipoBloqueioPedidoVenda TipoBloqueioPedidoVenda, long IDTabelaDePreco)
        {
            PedidoVendaBloqueio PedidoVendaBloqueio = null;
            PedidoVendaBloqueio = PedidoVendaBloqueioRepository.Instance.getPedidosVendaBloqueioTabelaDePreco(RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda, IDTabelaDePreco).Where(x => x.Tipobloqueio == TipoBloqueioPedidoVenda.ToString()).ToList().FirstOrDefault();
            if (PedidoVendaBloqueio == null)
            {
                PedidoVendaBloqueio = new PedidoVendaBloqueio
                {
                    Idpedidovenda = RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda,
                    Iditempedidovenda = null,
                    Datahorabloqueio = Contexto.Instance.DataHoraAtual,
                    Liberado = 0,
                    Tipobloqueio = TipoBloqueioPedidoVenda.ToString(),
                    Valorlimitedisponivel = null,
                    Valorlimitediferenca = null,
                    IDTabelaDePreco = IDTabelaDePreco
                };

            }
            return PedidoVendaBloqueio;
        }

        /// <summary>
        /// Same range selection as the class margin, using the price table's ranges. A margin above
        /// every range keeps all ranges.
        /// </summary>
        private static async Task<List<PedidoVendaBloqueioAprovacao>> SetPedidoVendaBloqueioAprovacaoMargemTabelaDePrecoBD(long IDTabelaDePreco, decimal Margem, PedidoVendaBloqueio PedidoVendaBloqueio)
        {
            List<PedidoVendaBloqueioAprovacao> ListaPedidoVendaBloqueioAprovacaoRetorno = new List<PedidoVendaBloqueioAprovacao>();
            List<PedidoVendaBloqueioAprovacao> ListaPedidoVendaBloqueioAprovacao = PedidoVendaBloqueioAprovacaoRepository.Instance.getPedidosVendaBloqueioAprovacao(PedidoVendaBloqueio.Idpedidovendabloqueio);

            //obtem as faixas de bloqueio da margem da tabela de pedido
            var faixas = await FaixaMargemTabelaDePrecoRepository.Instance.GetListFaixaMargemTabelaDePrecoPorCondicaoDePagamentoETabelaDePreco(RegraPedidoVendaNegociacao.pedidoVenda.idCondicaoDePagamento ?? -1, IDTabelaDePreco);
            //Obtem a primeira faixa que atende a condição entre as obtidas
            FaixaMargemTabelaDePreco FaixaMargemTabelaDePreco = faixas.Where(
                x => x.FaixaFinal >= Margem).OrderBy(x => x.FaixaInicial).FirstOrDefault();
            //filtra as faixas que ficam abaixo dessa
            faixas = faixas.Where(
                x => FaixaMargemTabelaDePreco == null ? true : x.FaixaInicial <= FaixaMargemTabelaDePreco.FaixaInicial).ToList();

            //obtem cada epata solicitando para adicinoar o pedido de venda bloqueio aprovação se for necessario
            foreach (var _FaixaMargemTabelaDePreco in faixas)
            {
                PedidoVendaBloqueioAprovacao pedidoVendaBloqueioAprovacao = ListaPedidoVendaBloqueioAprovacao.Where(x => x.IDEtapaProcesso == _FaixaMargemTabelaDePreco.IDEtapaProcesso && x.Situacao == PedidoVendaBloqueioAprovacaoSituacao.pendente.ToString()).FirstOrDefault();
                if (pedidoVendaBloqueioAprovacao == null)
                {
                    pedidoVendaBloqueioAprovacao = new PedidoVendaBloqueioAprovacao
                    {
                        IDEtapaProcesso = _FaixaMargemTabelaDePreco.IDEtapaProcesso,
                        IDPedidoVendaBloqueio = PedidoVendaBloqueio.Idpedidovendabloqueio,
                        Situacao = PedidoVendaBloqueioAprovacaoSituacao.pendente.ToString()
                    };
                    ListaPedidoVendaBloqueioAprovacaoRetorno.Add(pedidoVendaBloqueioAprovacao);
                }
            }
            return ListaPedidoVendaBloqueioAprovacaoRetorno;
        }

        /// <summary>
        /// Unlike the range-based builders, this needs no amount. Every step returned for the
        /// condition and negotiation type gets a pending row unless it already has one.
        /// </summary>
        private static async Task<List<PedidoVendaBloqueioAprovacao>> SetPedidoVendaBloqueioAprovacaoTipoNegociacaoBD(PedidoVendaBloqueio PedidoVendaBloqueio)
        {
            List<PedidoVendaBloqueioAprovacao> ListaPedidoVendaBloqueioAprovacaoRetorno = new List<PedidoVendaBloqueioAprovacao>();

            List<PedidoVendaBloqueioAprovacao> ListaPedidoVendaBloqueioAprovacao = PedidoVendaBloqueioAprovacaoRepository.Instance.getPedidosVendaBloqueioAprovacao(PedidoVendaBloqueio.Idpedidovendabloqueio);

            // The condition and negotiation type are read again from the order instead of from the
            // block.
            var lista = await EtapaProcessoRepository.Instance.GetListPorTipoNegociacao(RegraPedidoVendaNegociacao.pedidoVenda.idCondicaoDePagamento ?? -1, RegraPedidoVendaNegociacao.pedidoVenda.idTipoNegociacao ?? -1);

            foreach (var _FaixaMargemTabelaDePreco in lista)
            {
                PedidoVendaBloqueioAprovacao pedidoVendaBloqueioAprovacao = ListaPedidoVendaBloqueioAprovacao.Where(x => x.IDEtapaProcesso == _FaixaMargemTabelaDePreco.IDEtapaProcesso && x.Situacao == PedidoVendaBloqueioAprovacaoSituacao.pendente.ToString()).FirstOrDefault();
                if (pedidoVendaBloqueioAprovacao == null)
                {
                    pedidoVendaBloqueioAprovacao = new PedidoVendaBloqueioAprovacao
                    {
                        IDEtapaProcesso = _FaixaMargemTabelaDePreco.IDEtapaProcesso,
                        IDPedidoVendaBloqueio = PedidoVendaBloqueio.Idpedidovendabloqueio,
                        Situacao = PedidoVendaBloqueioAprovacaoSituacao.pendente.ToString()
                    };
                    ListaPedidoVendaBloqueioAprovacaoRetorno.Add(pedidoVendaBloqueioAprovacao);
                }
            }
            return ListaPedidoVendaBloqueioAprovacaoRetorno;
        }

        /// <summary>
        /// Compares the whole order's discount with the discount ranges of the partner's segment
        /// for the order's crop season. It returns false when the check does not apply and true
        /// once it has run, whether or not it blocked.
        /// </summary>
        private static async Task<bool> SetPedidoVendaBloqueadoSegmentacao(List<ItemPedidoVenda> itens)
        {

            // An order without an attendance has no partner to segment, so the check does not
            // apply.
            if (RegraPedidoVendaNegociacao.pedidoVenda.idAtendimento == null)
                return false;

            Atendimento atendimento = await AtendimentoRepository.Instance.GetPorIDAsync((long)RegraPedidoVendaNegociacao.pedidoVenda.idAtendimento);

            // Payment conditions with no segmentation process skip the rest. This test runs before
            // the season and partner are read.
            if (!(Segmentacao2Repository.Instance.TemProcessoDeSegmentacaoPorCondicaoDePagamento(RegraPedidoVendaNegociacao.pedidoVenda.idCondicaoDePagamento ?? -1)))
                return false;

            Safra safra = SafraRepository.Instance.GetPorID(RegraPedidoVendaNegociacao.pedidoVenda.iDSafra ?? -1);
            Parceiro parceiro = ParceiroRepository.Instance.GetPorID(atendimento.idParceiro);

            // The segment is looked up by partner and by a period key made from the season's start
            // and end years joined by a slash. A null year leaves its side of the slash empty.
            Segmentacao2 Segmentacao = Segmentacao2Repository.Instance.GetSegmentacaoPorParceiro(atendimento.idParceiro, safra.dataInicio?.Year + "/" + safra.dataFim?.Year);

            if (Segmentacao == null)
            {
                // A partner with no segment for the period stops the whole run with this message,
                // which names the partner and the period key.
                throw new Exception(String.Format(
                    "Não foi encontrado Segmentação para {0} no Período {1}.",
                    parceiro.nome, safra.dataInicio?.Year + "/" + safra.dataFim?.Year));
            }

            bool bloqueia = false;

            decimal TotalItens = itens.Sum(i => i.totalSemDesconto);
            // An order whose list total is 0 returns false before any percentage is computed,
            // which also avoids a decimal division by zero.
            if (TotalItens == 0) { return false; }
            decimal totalItensComDesconto = itens.Sum(i => i.valorTotal);

            //Acha o percentual de desconto
            decimal Desconto = 100 - ((totalItensComDesconto / TotalItens) * 100);

            // A segment without a potential-revenue id has no ranges to compare, so the check does
            // not apply.
            if (Segmentacao.idpotencialfaturamentoanual == null)
            {
                return false;
            }

            // The ranges come from the payment condition and the segment's potential-revenue id.
            foreach (var segmento in Segmentacao2Repository.Instance.GetListFaixaSegmentacao(RegraPedidoVendaNegociacao.pedidoVenda.idCondicaoDePagamento ?? -1, (long)Segmentacao.idpotencialfaturamentoanual))
            {
                // Inclusive on both ends. Example: a list total of 1000 charged at 880 gives 12%,
                // which matches a 10-15 range.
                if (Desconto >= segmento.FaixaInicial && Desconto <= segmento.FaixaFinal)
                {
                    bloqueia = true;
                    break;
                }

            }

            if (bloqueia)
            {
                RegraPedidoVendaNegociacao.pedidoVenda.bloqueado = true;
                RegraPedidoVendaNegociacao.pedidoVenda.BloqueadoPorSegmentacao = true;

                // This call is synchronous, so the block and its approvals are in the dictionary
                // before the method returns.
                GravaPedidoVendaBloqueioSegmentacaoENotificaAprovadores((long)Segmentacao.idpotencialfaturamentoanual, Desconto);
            }

            return true;
        }

        /// <summary>
        /// Same flow as SetPedidoVendaBloqueadoSegmentacao, but the discount is computed per
        /// product class and compared with that class's ranges under the segment.
        /// </summary>
        private static async Task<bool> SetPedidoVendaBloqueadoSegmentacaoClasseProduto(List<ItemPedidoVenda> itens)
        {
            if (RegraPedidoVendaNegociacao.pedidoVenda.idAtendimento == null)
                return false;

            Atendimento atendimento = await AtendimentoRepository.Instance.GetPorIDAsync((long)RegraPedidoVendaNegociacao.pedidoVenda.idAtendimento);

            // Uses the class-specific process test. A condition can have order-level segmentation,
            // class-level segmentation, both or neither.
            if (!(Segmentacao2Repository.Instance.TemProcessoDeSegmentacaoClasseProdutoPorCondicaoDePagamento(RegraPedidoVendaNegociacao.pedidoVenda.idCondicaoDePagamento ?? -1)))
                return false;

            Safra safra = SafraRepository.Instance.GetPorID(RegraPedidoVendaNegociacao.pedidoVenda.iDSafra ?? -1);
            Parceiro parceiro = ParceiroRepository.Instance.GetPorID(atendimento.idParceiro);

            Segmentacao2 Segmentacao = Segmentacao2Repository.Instance.GetSegmentacaoPorParceiro(atendimento.idParceiro, safra.dataInicio?.Year + "/" + safra.dataFim?.Year);

            if (Segmentacao == null)
            {
                throw new Exception(String.Format(
                    "Não foi encontrado Segmentação para {0} no Período {1}.",
                    parceiro.nome, safra.dataInicio?.Year + "/" + safra.dataFim?.Year));
            }

            if (Segmentacao.idpotencialfaturamentoanual == null)
            {
                return false;
            }

            // Items are grouped by class as in the class discount check, but the groups are
            // materialized with ToList here.
            var z = itens.GroupBy(item => new { item.idClasseDeProduto }).Select(g => new
            {
                IdClasse = g.First().idClasseDeProduto,
                ClasseProduto = g.First().classeDeProduto,
                ValorTabela = g.Sum(a => a.totalSemDesconto),
                ValorPraticado = g.Sum(a => a.valorTotal)
            }).ToList();


            foreach (var classe in z)
            {
                // Example: a class listed at 400 and charged at 360 gives 100 - 90 = 10%.
                decimal percentualDesconto = 100 - ((classe.ValorPraticado / classe.ValorTabela) * 100);

                bool bloqueia = false;
                // The ranges are fetched per class, so each class is matched only against its own
                // ranges.
                foreach (var segmento in await Segmentacao2Repository.Instance.GetListFaixaSegmentacaoClasseProduto(RegraPedidoVendaNegociacao.pedidoVenda.idCondicaoDePagamento ?? -1, (long)Segmentacao.idpotencialfaturamentoanual, classe.IdClasse))
                {
                    if (percentualDesconto >= segmento.FaixaInicial && percentualDesconto <= segmento.FaixaFinal)
                    {
                        bloqueia = true;
                        break;
                    }
                }

                if (bloqueia)
                {
                    RegraPedidoVendaNegociacao.pedidoVenda.bloqueado = true;
                    RegraPedidoVendaNegociacao.pedidoVenda.BloqueadoPorSegmentacaoClasseProduto = true;

                    // Each matching class adds its own block, keyed by class and type.
                    await GravaPedidoVendaBloqueioDescontoSegmentacaoClasseProduto(classe.IdClasse, percentualDesconto, (long)Segmentacao.idpotencialfaturamentoanual);
                }
            }

            return true;
        }

        /// <summary>
        /// Builds or updates the order-level DescontoSegmentacao block and passes it on for
        /// approvals and registration. The body itself contains no notification code.
        /// </summary>
        private static void GravaPedidoVendaBloqueioSegmentacaoENotificaAprovadores(long IDPotencialFaturamentoAnual, decimal Desconto)
        {
            //Verifica se já tem esse bloqueio para o pedido de venda
            PedidoVendaBloqueio PedidoVendaBloqueio = PedidoVendaBloqueioRepository.Instance.getPedidosVendaBloqueio(RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda, -1).Where(o => o.Tipobloqueio == TipoBloqueioPedidoVenda.DescontoSegmentacao.ToString()).FirstOrDefault();

            //se não existir esse registro então cria novo
            if (PedidoVendaBloqueio == null)
            {
                // A new block has no item and no class, and it records the potential-revenue id it
                // was blocked under.
                PedidoVendaBloqueio = new PedidoVendaBloqueio
                {
                    Idpedidovenda = RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda,
                    Iditempedidovenda = null,
                    Datahorabloqueio = Contexto.Instance.DataHoraAtual,
                    Liberado = 0,
                    Tipobloqueio = TipoBloqueioPedidoVenda.DescontoSegmentacao.ToString(),
                    Valorlimitedisponivel = null,
                    Valorlimitediferenca = null,
                    IDPotencialFaturamentoAnual = IDPotencialFaturamentoAnual
                };
            }
            //se já existir apenas altera a informação da segmentação
            else
            {
                // A stored block keeps its other values; only the potential-revenue id is updated
                // to the current segment.
                PedidoVendaBloqueio.IDPotencialFaturamentoAnual = IDPotencialFaturamentoAnual;
            }

            // The approvals are built for every range of this condition and potential value.
            GravaPedidoVendaBloqueioAprovacaoSegmentacaoBD(RegraPedidoVendaNegociacao.pedidoVenda.idCondicaoDePagamento ?? -1, IDPotencialFaturamentoAnual, PedidoVendaBloqueio);
        }

        /// <summary>
        /// Builds one approval per segmentation range, reusing pending ones and adding new ones. It
        /// then registers the block with the full list in the dictionary.
        /// </summary>
        private static void GravaPedidoVendaBloqueioAprovacaoSegmentacaoBD(long IDCondicaoDePagamento, long IDPotencialFaturamentoAnual, PedidoVendaBloqueio PedidoVendaBloqueio)
        {
            List<PedidoVendaBloqueioAprovacao> ListaPedidoVendaBloqueioAprovacao = PedidoVendaBloqueioAprovacaoRepository.Instance.GetPedidosVendaBloqueioAprovacao(PedidoVendaBloqueio.Idpedidovendabloqueio);
            // All ranges are taken, not only the one that held the discount, so every step named
            // in the segment's ranges must approve.
            List<FaixaDescontoSegmentacao> Lista = Segmentacao2Repository.Instance.GetListFaixaSegmentacao(IDCondicaoDePagamento, IDPotencialFaturamentoAnual);
            List<PedidoVendaBloqueioAprovacao> ListaPedidoVendaBloqueioAprovacaoRetorno = new List<PedidoVendaBloqueioAprovacao>();


            foreach (FaixaDescontoSegmentacao item in Lista)
            {
                // IDEtapaProcesso.Value throws if a range has no step id.
                PedidoVendaBloqueioAprovacao pedidoVendaBloqueioAprovacao = ListaPedidoVendaBloqueioAprovacao.Where(x => x.IDEtapaProcesso == item.IDEtapaProcesso.Value && x.Situacao.Equals(PedidoVendaBloqueioAprovacaoSituacao.pendente.ToString())).FirstOrDefault();
                if (pedidoVendaBloqueioAprovacao == null)
                {
                    pedidoVendaBloqueioAprovacao = AlteraPedidoVendaBloqueioAprovacao(PedidoVendaBloqueio, item.IDEtapaProcesso.Value);
                }
                // Existing pending approvals are included in the list alongside new ones, as in
                // the class segmentation builder.
                ListaPedidoVendaBloqueioAprovacaoRetorno.Add(pedidoVendaBloqueioAprovacao);
            }

            // The same block object must not already be a key, or Dictionary.Add throws.
            listaBloqueios.Add(PedidoVendaBloqueio, ListaPedidoVendaBloqueioAprovacaoRetorno);
        }


        /// <summary>
        /// Returns an approval row in the pending state for the given block and step. With no
        /// existing row it builds a new one; otherwise it resets the given row.
        /// </summary>
        private static PedidoVendaBloqueioAprovacao AlteraPedidoVendaBloqueioAprovacao(PedidoVendaBloqueio PedidoVendaBloqueio, long IDEtapaProcesso, PedidoVendaBloqueioAprovacao PedidoVendaBloqueioAprovacao = null)
        {
            // Every call in this class passes two arguments, so only this branch runs from here.
            if (PedidoVendaBloqueioAprovacao == null)
            {
                PedidoVendaBloqueioAprovacao = new PedidoVendaBloqueioAprovacao
                {
                    IDEtapaProcesso = IDEtapaProcesso,
                    IDPedidoVendaBloqueio = PedidoVendaBloqueio.Idpedidovendabloqueio,
                    Situacao = PedidoVendaBloqueioAprovacaoSituacao.pendente.ToString()
                };
            }
            else
            {
                // Resetting an existing row clears its decision time, reason, user and opinion, so
                // it reads as undecided again.
                PedidoVendaBloqueioAprovacao.Situacao = PedidoVendaBloqueioAprovacaoSituacao.pendente.ToString();
                PedidoVendaBloqueioAprovacao.DataHora = null;
                PedidoVendaBloqueioAprovacao.IDMotivoAprovacaoReprovacaoPedido = null;
                PedidoVendaBloqueioAprovacao.IDUsuario = null;
                PedidoVendaBloqueioAprovacao.Parecer = null;
            }
            return PedidoVendaBloqueioAprovacao;
        }
    }
}
