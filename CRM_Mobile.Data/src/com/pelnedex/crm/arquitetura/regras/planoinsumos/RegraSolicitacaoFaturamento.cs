/*
 * Keeps billing requests and their items either written through repositories or staged in memory,
 * and totals how much of a partner input plan is already ordered or still pending. The request and
 * item being edited sit in static properties, and the in-memory paths attach them to the plan held
 * by RegraPlanoDeInsumoParceiro. SalvarOuAtualizar and SalvarOuAtualizarItem stage a record only
 * when it differs from the stored copy. Item saving first stages the parent request if the
 * repository has no row for it. In memory, deletions only set the excluido flag, and the summary
 * skips flagged records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.planoinsumos;
using com.pelnedex.crm.arquitetura.regras.geral;
using com.pelnedex.crm.domain.planoinsumos;

namespace com.pelnedex.crm.arquitetura.regras.planoinsumos
{
    public class RegraSolicitacaoFaturamento
    {
        /// <summary>
        /// Repository singletons are captured once when the type initializes and are shared by
        /// every static method.
        /// </summary>
        private static PlanoDeInsumoParceiroRepository planoDeInsumoParceiroDAO = PlanoDeInsumoParceiroRepository.Instance;
        private static SolicitacaoFaturamentoRepository solicitacaoFaturamentoDAO = SolicitacaoFaturamentoRepository.Instance;
        private static ItemPlanoDeInsumoParceiroRepository itemPlanoDeInsumoParceiroDAO = ItemPlanoDeInsumoParceiroRepository.Instance;
        private static ItemSolicitacaoFaturamentoRepository itemSolicitacaoFaturamentoDAO =  ItemSolicitacaoFaturamentoRepository.Instance;
        
        /// <summary>
        /// The request currently being edited is read by SalvarOuAtualizar, SalvarOuAtualizarItem,
        /// alterouRegistro and the in-memory item paths, so it must be set before any of them runs.
        /// </summary>
        public static SolicitacaoFaturamento solicitacaoFaturamento { get; set; }

        /// <summary>
        /// The item currently being edited is read by alterouRegistroItem and
        /// SalvarOuAtualizarItem; limparMemoria leaves it untouched.
        /// </summary>
        public static ItemSolicitacaoFaturamento itemSolicitacaoFaturamento { get; set; }

        /// <summary>
        /// Only the current request is cleared; any later call that reads it without a new
        /// assignment will dereference null.
        /// </summary>
        public static void limparMemoria()
        {
            solicitacaoFaturamento = null;
        }

        /// <summary>
        /// When the request is unchanged, there is nothing to stage, and that counts as success.
        /// Otherwise the request is staged in memory, not written to the repository.
        /// </summary>
        public static bool SalvarOuAtualizar()
        {
            if (!alterouRegistro())
                return true;

            return SalvarOuAtualizarSolicitacaoFaturamento(solicitacaoFaturamento, true);
        }
        /// <summary>
        /// With emMemoria false, the request is written through the repository and a failure adds a
        /// validation message. With emMemoria true, it is placed in the request list of
        /// RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro, which must already be set.
        /// </summary>
        public static bool SalvarOuAtualizarSolicitacaoFaturamento(SolicitacaoFaturamento _solicitacaoFaturamento, bool emMemoria = false)
        {
            if (!emMemoria)
            {
                if (!solicitacaoFaturamentoDAO.Salvar(_solicitacaoFaturamento))
                {
                    RegraGeral.AddMensagemValidacao("Não foi possível salvar a Solicitação de Faturamento.");
                    return false;
                }
            }
            else
            {
                PlanoDeInsumoParceiro _planoDeInsumoParceiro = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro;

                // Both 0 and -1 mark an unsaved request. Such a request gets a fresh ID from
                // DralaTra, is flagged novo and is appended to the plan's list.
                if (_solicitacaoFaturamento.IDSolicitacaoFaturamento == 0 || _solicitacaoFaturamento.IDSolicitacaoFaturamento == -1)
                {
                    _solicitacaoFaturamento.IDSolicitacaoFaturamento = DralaTra.getInstance().getNextID("SOLICITACAOFATURAMENTO");

                    _solicitacaoFaturamento.novo = true;
                    if (_planoDeInsumoParceiro.ListSolicitacaoFaturamento == null)
                        _planoDeInsumoParceiro.ListSolicitacaoFaturamento = new List<SolicitacaoFaturamento>() { _solicitacaoFaturamento };
                    else
                        _planoDeInsumoParceiro.ListSolicitacaoFaturamento.Add(_solicitacaoFaturamento);
                }
                else
                {
                    // For an existing ID, the list is loaded from the repository if the plan has
                    // none yet, so stored sibling requests are kept alongside the edited one.
                    _solicitacaoFaturamento.alterado = true;
                    if (_planoDeInsumoParceiro.ListSolicitacaoFaturamento == null)
                        _planoDeInsumoParceiro.ListSolicitacaoFaturamento = solicitacaoFaturamentoDAO.GetPorIDPlanoDeInsumoParceiro(_planoDeInsumoParceiro.IDPlanoDeInsumoParceiro) ?? new List<SolicitacaoFaturamento>();
                    // Any entry with the same ID is replaced, so the list holds one entry per ID.
                    // If nothing matches, Remove gets null and changes nothing. Example: with IDs
                    // [5, 7], editing 5 gives [7, 5] here.
                    _planoDeInsumoParceiro.ListSolicitacaoFaturamento.Remove(_planoDeInsumoParceiro.ListSolicitacaoFaturamento.Where(s => s.IDSolicitacaoFaturamento == _solicitacaoFaturamento.IDSolicitacaoFaturamento).FirstOrDefault());
                    _planoDeInsumoParceiro.ListSolicitacaoFaturamento.Add(_solicitacaoFaturamento);

                    // Sorting by ID restores the order after the replacement, so [7, 5] becomes
                    // [5, 7] again.
                    _planoDeInsumoParceiro.ListSolicitacaoFaturamento = _planoDeInsumoParceiro.ListSolicitacaoFaturamento.OrderBy(s => s.IDSolicitacaoFaturamento).ToList();
                }
            }
            return true;
        }

        /// <summary>
        /// A missing stored row means the request is new and counts as changed. Otherwise the
        /// result depends on how SolicitacaoFaturamento defines Equals.
        /// </summary>
        private static bool alterouRegistro()
        {
            SolicitacaoFaturamento _SolicitacaoFaturamento = solicitacaoFaturamentoDAO.GetPorID(solicitacaoFaturamento.IDSolicitacaoFaturamento);
            if (_SolicitacaoFaturamento == null)
                return true;

            return !_SolicitacaoFaturamento.Equals(solicitacaoFaturamento);
        }

        /// <summary>
        /// The repository path deletes the row. The in-memory path only flags the matching request
        /// in the plan's list as excluido, and the entry stays in the list. The method returns
        /// false when the list is null or no ID matches.
        /// </summary>
        public static bool excluir(SolicitacaoFaturamento solicitacaoFaturamento, bool emMemoria = false)
        {
            bool excluiu = false;
            if (!emMemoria)
            {
                excluiu = solicitacaoFaturamentoDAO.Excluir(solicitacaoFaturamento.IDSolicitacaoFaturamento);
            }
            else
            {
                if (RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.ListSolicitacaoFaturamento != null)
                {
                    SolicitacaoFaturamento _solicitacaoFaturamento = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.ListSolicitacaoFaturamento.Where(s => s.IDSolicitacaoFaturamento == solicitacaoFaturamento.IDSolicitacaoFaturamento).FirstOrDefault();
                    excluiu = _solicitacaoFaturamento != null;
                    if (excluiu)
                        _solicitacaoFaturamento.excluido = true;
                }
            }
            return excluiu;
        }

        /// <summary>
        /// This mirrors excluir for items, searching the current request's item list.
        /// GetListItensSolicitacaoFaturamentoPorPlanoDeInsumoParceiro later drops flagged items.
        /// </summary>
        public static bool excluirItem(ItemSolicitacaoFaturamento itemSolicitacaoFaturamento, bool emMemoria = false)
        {
            bool excluiu = false;
            if (!emMemoria)
            {
                excluiu = itemSolicitacaoFaturamentoDAO.Excluir(itemSolicitacaoFaturamento.IDItemSolicitacaoFaturamento);
            }
            else
            {
                if (RegraSolicitacaoFaturamento.solicitacaoFaturamento.ListItemSolicitacaoFaturamento != null)
                {
                    ItemSolicitacaoFaturamento _itemSolicitacaoFaturamento = RegraSolicitacaoFaturamento.solicitacaoFaturamento.ListItemSolicitacaoFaturamento.Where(s => s.IDItemSolicitacaoFaturamento == itemSolicitacaoFaturamento.IDItemSolicitacaoFaturamento).FirstOrDefault();
                    excluiu = _itemSolicitacaoFaturamento != null;
                    if (excluiu)
                        _itemSolicitacaoFaturamento.excluido = true;
                }
            }
            return excluiu;
        }

        /// <summary>
        /// The ordered amount is the attended value and quantity of request items, plus plan items
        /// in situation "FATURADO" that no request item references. The pending amount is the plan
        /// total minus the ordered amount. Example: a plan worth 1000 with item quantities 10 and
        /// 5, request items attended for 300 and 4, and one unreferenced FATURADO item of 200 and
        /// 5. This gives ordered 500 and 9, and pending 500 and 6.
        /// </summary>
        public static ResumoSolicitacaoFaturamento GetResumoSolicitacaoFaturamento(PlanoDeInsumoParceiro planoDeInsumoParceiro)
        {
            List<long> idsItemPlanoDeInsumoParceiro = new List<long>();
            List<ItemSolicitacaoFaturamento> listItensSolicitacaoFaturamento = GetListItensSolicitacaoFaturamentoPorPlanoDeInsumoParceiro(planoDeInsumoParceiro);
            List<ItemPlanoDeInsumoParceiro> listItemPlanoDeInsumoParceiro = new List<ItemPlanoDeInsumoParceiro>();
            
            // These IDs keep a FATURADO plan item from being counted twice when a request item
            // already covers it.
            idsItemPlanoDeInsumoParceiro = listItensSolicitacaoFaturamento.Select(x => x.IDItemPlanoDeInsumoParceiro).ToList();

            // The plan items are loaded lazily and cached on the plan, so later summaries reuse
            // them.
            if(planoDeInsumoParceiro.ListItemPlanoDeInsumoParceiro == null)
                planoDeInsumoParceiro.ListItemPlanoDeInsumoParceiro = itemPlanoDeInsumoParceiroDAO.GetPorIDPlanoDeInsumoParceiro(planoDeInsumoParceiro.IDPlanoDeInsumoParceiro);
            
            foreach (var itemPlanoDeInsumoParceiro in planoDeInsumoParceiro.ListItemPlanoDeInsumoParceiro)
            {
                if (!idsItemPlanoDeInsumoParceiro.Contains(itemPlanoDeInsumoParceiro.IDItemPlanoDeInsumoParceiro) && itemPlanoDeInsumoParceiro.Situacao == "FATURADO")
                {
                    listItemPlanoDeInsumoParceiro.Add(itemPlanoDeInsumoParceiro);
                }
            }

            // GetValueOrDefault makes missing values count as zero in every sum.
            decimal ValorEmPedidoDeAtendimento = listItensSolicitacaoFaturamento != null ? listItensSolicitacaoFaturamento.Sum(x => x.ValorAtendido.GetValueOrDefault()) : decimal.Zero;
            decimal ValorEmPedidoDeItemPlanoDeInsumoParceiro = listItemPlanoDeInsumoParceiro != null ? listItemPlanoDeInsumoParceiro.Sum(x => x.ValorTotalLiquido.GetValueOrDefault()) : decimal.Zero;
            decimal QuantidadeEmPedidoDeAtendimento = listItensSolicitacaoFaturamento != null ? listItensSolicitacaoFaturamento.Sum(x => x.QuantidadeAtendida.GetValueOrDefault()) : decimal.Zero;
            decimal QuantidadeEmPedidoDeItemPlanoDeInsumoParceiro = listItemPlanoDeInsumoParceiro != null ? listItemPlanoDeInsumoParceiro.Sum(x => x.Quantidade.GetValueOrDefault()) : decimal.Zero;
            // The plan quantity sums every plan item whatever its situation, while ValorPlano
            // comes from the plan's own ValorTotalLiquido.
            decimal QuantidadePlano = planoDeInsumoParceiro.ListItemPlanoDeInsumoParceiro != null ? planoDeInsumoParceiro.ListItemPlanoDeInsumoParceiro.Sum(x => x.Quantidade.GetValueOrDefault()) : decimal.Zero;

            decimal ValorEmPedido = ValorEmPedidoDeItemPlanoDeInsumoParceiro + ValorEmPedidoDeAtendimento;
            decimal QuantidadeEmPedido = QuantidadeEmPedidoDeAtendimento + QuantidadeEmPedidoDeItemPlanoDeInsumoParceiro;
            // Pending values can come out negative when more is ordered than planned, and they
            // stay negative unless the quantity pending is exactly zero.
            decimal ValorPendente = planoDeInsumoParceiro.ValorTotalLiquido - ValorEmPedido;
            decimal QuantidadePendente = QuantidadePlano - QuantidadeEmPedido;
            ResumoSolicitacaoFaturamento resumo =  new ResumoSolicitacaoFaturamento()
            {
                IDPlanoDeInsumoParceiro = planoDeInsumoParceiro.IDPlanoDeInsumoParceiro,
                ValorPlano = planoDeInsumoParceiro.ValorTotalLiquido,
                QuantidadePlano = QuantidadePlano,
                ValorEmPedido = ValorEmPedido,
                QuantidadeEmPedido = QuantidadeEmPedido,
                ValorPendente = ValorPendente,
                QuantidadePendente = QuantidadePendente
            };

            // When no quantity is pending, any leftover value is moved into ValorEmPedido.
            // Example: ordered 987.50 with 12.50 pending becomes ordered 1000 with 0 pending.
            if (resumo != null && resumo.QuantidadePendente == 0)
            {
                resumo.ValorEmPedido = resumo.ValorEmPedido + resumo.ValorPendente;
                resumo.ValorPendente = 0.00M;
            }
            
            return resumo;
        }

        /// <summary>
        /// This collects the non-excluded items of every non-excluded request of the plan. Requests
        /// and items are loaded lazily and cached on the objects they belong to.
        /// </summary>
        private static List<ItemSolicitacaoFaturamento> GetListItensSolicitacaoFaturamentoPorPlanoDeInsumoParceiro(PlanoDeInsumoParceiro planoDeInsumoParceiro)
        {
            List<ItemSolicitacaoFaturamento> listItensSolicitacaoFaturamento = new List<ItemSolicitacaoFaturamento>();
            
            if (planoDeInsumoParceiro.ListSolicitacaoFaturamento == null)
                planoDeInsumoParceiro.ListSolicitacaoFaturamento = solicitacaoFaturamentoDAO.GetPorIDPlanoDeInsumoParceiro(planoDeInsumoParceiro.IDPlanoDeInsumoParceiro);

            // A plan with no stored requests depends on the repository returning a list here,
            // because the loop dereferences it.
            foreach (SolicitacaoFaturamento sf in planoDeInsumoParceiro.ListSolicitacaoFaturamento)
            {
                if (!sf.excluido)
                {
                    if (sf.ListItemSolicitacaoFaturamento == null)
                        sf.ListItemSolicitacaoFaturamento = itemSolicitacaoFaturamentoDAO.GetPorIDPlanoDeInsumoParceiro(planoDeInsumoParceiro.IDPlanoDeInsumoParceiro);

                    if (sf.ListItemSolicitacaoFaturamento != null)
                    {
                        // Items flagged by excluirItem in memory are left out, so they no longer
                        // count as ordered.
                        listItensSolicitacaoFaturamento.AddRange(sf.ListItemSolicitacaoFaturamento.Where(x => x.excluido == false).ToList());
                    }
                }
            }
            return listItensSolicitacaoFaturamento;
        }

        /// <summary>
        /// This is the item counterpart of alterouRegistro. A missing stored row counts as changed,
        /// and otherwise the result depends on ItemSolicitacaoFaturamento.Equals.
        /// </summary>
        private static bool alterouRegistroItem()
        {
            ItemSolicitacaoFaturamento _itemSolicitacaoFaturamento = itemSolicitacaoFaturamentoDAO.GetPorID(itemSolicitacaoFaturamento.IDItemSolicitacaoFaturamento);
            if (_itemSolicitacaoFaturamento == null)
                return true;

            return !_itemSolicitacaoFaturamento.Equals(itemSolicitacaoFaturamento);
        }

        /// <summary>
        /// The parent request is staged first when the repository has no row for its ID. If that
        /// fails, the item is not staged.
        /// </summary>
        public static bool SalvarOuAtualizarItem()
        {
            if (!solicitacaoFaturamentoDAO.existe(solicitacaoFaturamento.IDSolicitacaoFaturamento))
            {
                if (!SalvarOuAtualizar())
                    return false;
            }

            // An item equal to its stored copy is left alone and reported as success.
            if (!alterouRegistroItem())
                return true;
            
            return SalvarOuAtualizarItemSolicitacaoFaturamento(itemSolicitacaoFaturamento, true);
        }

        /// <summary>
        /// With emMemoria false, the item is written through the repository. With emMemoria true,
        /// it goes into the item list of the current request, which must be set.
        /// </summary>
        public static bool SalvarOuAtualizarItemSolicitacaoFaturamento(ItemSolicitacaoFaturamento _itemSolicitacaoFaturamento, bool emMemoria = false)
        {
            if (!emMemoria)
            {
                if (!itemSolicitacaoFaturamentoDAO.Salvar(_itemSolicitacaoFaturamento))
                {
                    RegraGeral.AddMensagemValidacao("Não foi possível salvar a Solicitação de Faturamento.");
                    return false;
                }
            }
            else
            {
                // Both 0 and -1 mark an unsaved item. Such an item gets a fresh ID from DralaTra,
                // is flagged novo and is appended, and the list is created if absent.
                if (_itemSolicitacaoFaturamento.IDItemSolicitacaoFaturamento == 0 || _itemSolicitacaoFaturamento.IDItemSolicitacaoFaturamento == -1)
                {
                    _itemSolicitacaoFaturamento.IDItemSolicitacaoFaturamento = DralaTra.getInstance().getNextID("ITEMSOLICITACAOFATURAMENTO");

                    _itemSolicitacaoFaturamento.novo = true;
                    if (RegraSolicitacaoFaturamento.solicitacaoFaturamento.ListItemSolicitacaoFaturamento == null)
                        RegraSolicitacaoFaturamento.solicitacaoFaturamento.ListItemSolicitacaoFaturamento = new List<ItemSolicitacaoFaturamento>() { _itemSolicitacaoFaturamento };
                    else
                        RegraSolicitacaoFaturamento.solicitacaoFaturamento.ListItemSolicitacaoFaturamento.Add(_itemSolicitacaoFaturamento);
                }
                else
                {
                    // For an existing ID, the current request's item list must already be loaded,
                    // since it is used without a null check. The matching entry is replaced and
                    // the list re-sorted by ID.
                    _itemSolicitacaoFaturamento.alterado = true;
                    RegraSolicitacaoFaturamento.solicitacaoFaturamento.ListItemSolicitacaoFaturamento.Remove(RegraSolicitacaoFaturamento.solicitacaoFaturamento.ListItemSolicitacaoFaturamento.Where(s => s.IDItemSolicitacaoFaturamento == _itemSolicitacaoFaturamento.IDItemSolicitacaoFaturamento).FirstOrDefault());
                    RegraSolicitacaoFaturamento.solicitacaoFaturamento.ListItemSolicitacaoFaturamento.Add(_itemSolicitacaoFaturamento);

                    RegraSolicitacaoFaturamento.solicitacaoFaturamento.ListItemSolicitacaoFaturamento = RegraSolicitacaoFaturamento.solicitacaoFaturamento.ListItemSolicitacaoFaturamento.OrderBy(s => s.IDItemSolicitacaoFaturamento).ToList();
                }
            }
            return true;
        }
    }
}
