/*
 * Computes the freight lines for the current order. Items are first grouped into per-product
 * PedidoFrete lines, and those lines are rolled up into PedidoFreteAgrupado aggregates per branch,
 * delivery place, date and freight type. Each aggregate is then priced, and its results are
 * written back onto the lines that match it. The method works on class-level state shared with the
 * rest of RegraPedido, chiefly pedido, condicaoDePagamento,
 * VALOR_FRETE_NO_PRODUTO_INDUSTRIALIZADO_FRETE_FOB, ControleFreteDistancias and the freight DAOs.
 * Distance comes from ControleFreteDistancias first and from the place-branch link second, the
 * price band is the cheapest one found across the candidate tables, and for CIF orders any gap
 * between an aggregate and its lines is absorbed by the largest line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.faixaprecofrete;
using com.pelnedex.crm.arquitetura.repository.faixaprecofrete;
using com.pelnedex.crm.domain.tabelaprecofrete;
using com.pelnedex.crm.arquitetura.repository.tabelaprecofrete;
using com.pelnedex.crm.arquitetura.regras.geral;
using com.pelnedex.crm.utils.enuns;
using com.pelnedex.crm.domain.vinculolocalfilial;
using com.pelnedex.crm.arquitetura.repository.vinculolocalfilial;


namespace com.pelnedex.crm.arquitetura.regras.pedido
{
    public partial class RegraPedido
    {

        #region Frete

        /// <summary>
        /// Returns the per-product freight lines for listItemPedido; the aggregates built inside
        /// are used only to find distance and price and are not returned.
        /// </summary>
        public static List<PedidoFrete> recuperaPedidoFrete(List<ItemPedido> listItemPedido)
        {
            // With no items there is nothing to regroup, so the freight list already held by
            // pedido is returned, or an empty list when that is null.
            if (listItemPedido == null || listItemPedido.Count == 0)
                return pedido.listPedidoFrete ?? new List<PedidoFrete>();

            // The same early return applies when no payment condition is set or it asks to
            // reprocess base price by due dates: the stored freight list is kept rather than
            // recomputed.
            if(condicaoDePagamento==null || condicaoDePagamento.ReprocessarPrecoBaseVencimentos)
                return pedido.listPedidoFrete ?? new List<PedidoFrete>();

            //atualiza os totais de peso e volume
            var t_itens = GetTotalItens(false);

            // IDLocalFilialContexto and LocalFilialContexto replace the order's delivery place for
            // industrialized items of FOB orders when
            // VALOR_FRETE_NO_PRODUTO_INDUSTRIALIZADO_FRETE_FOB is true.
            long IDLocalFilialContexto = MobileContext.Instance.getIdLocalFilial();
            string LocalFilialContexto = MobileContext.Instance.getFilialDescricao();

            //limpa o ID dos agrupamentos, eles serão gerados novamente.
            limpaIDAgrupamentos();

            //agrupar o pedido por descriçao do local de entrega e data entrega.
            var retorno_ = (
                                from item in listItemPedido
                                group item by new
                                {
                                    // Origin branch rule: an industrialized item uses its origin
                                    // branch, falling back to the context branch, when the order
                                    // is CIF, or when it is FOB and the FOB flag is true; every
                                    // other item uses its delivery branch. The description follows
                                    // the same rule, except that on FOB an empty origin
                                    // description is kept while on CIF it also falls back. The
                                    // industrializado key is true only when both the flag and the
                                    // item are true.
                                    idpedido = item.idPedido,
                                    idfilial = pedido.freteCif == false && VALOR_FRETE_NO_PRODUTO_INDUSTRIALIZADO_FRETE_FOB == true && item.industrializado == true ? (item.idFilialOrigem ?? MobileContext.Instance.getIdFilial()) : (pedido.freteCif == true && item.industrializado == true ? (item.idFilialOrigem ?? MobileContext.Instance.getIdFilial()) : item.idFilialEntrega),
                                    filial = pedido.freteCif == false && VALOR_FRETE_NO_PRODUTO_INDUSTRIALIZADO_FRETE_FOB == true && item.industrializado == true ? item.filialOrigem ?? MobileContext.Instance.getFilialDescricao() : (pedido.freteCif == true && item.industrializado == true ? (string.IsNullOrEmpty(item.filialOrigem) ? MobileContext.Instance.getFilialDescricao() : item.filialOrigem) : item.filialEntrega),
                                    dataentrega = item.dataEntrega,
                                    idproduto = item.idProduto,
                                    produto = item.produto,
                                    tipofrete = item.TipoFrete,
                                    industrializado = VALOR_FRETE_NO_PRODUTO_INDUSTRIALIZADO_FRETE_FOB == true && item.industrializado == true ? true : false
                                }
                                into grupo_fretes
                                select new PedidoFrete
                                {
                                    // IDAgrupamento is regenerated from freight type, branch and
                                    // date only, so lines for different products can share an id.
                                    // Agrupamento reads type|branch|place|?|date, and the ? slot
                                    // is replaced by the distance once one is found below. Peso,
                                    // Volume and ValorItem are quantity-weighted sums, and an item
                                    // with no volume counts as zero.
                                    IDAgrupamento = (long)geraIDAgrupamento(grupo_fretes.Key.tipofrete, grupo_fretes.Key.idfilial, grupo_fretes.Key.dataentrega),
                                    Agrupamento = string.Format("{0}|{1}|{2}|?|{3}", grupo_fretes.Key.tipofrete, grupo_fretes.Key.filial, (VALOR_FRETE_NO_PRODUTO_INDUSTRIALIZADO_FRETE_FOB == true && pedido.freteCif == false && grupo_fretes.Key.industrializado == true ? LocalFilialContexto : pedido.localEntrega_descricao), grupo_fretes.Key.dataentrega),
                                    IDPedido = grupo_fretes.Key.idpedido,
                                    IDFilial = grupo_fretes.Key.idfilial,
                                    Filial = grupo_fretes.Key.filial,
                                    DataEntrega = grupo_fretes.Key.dataentrega,
                                    IDLocalEntrega = VALOR_FRETE_NO_PRODUTO_INDUSTRIALIZADO_FRETE_FOB == true && pedido.freteCif == false && grupo_fretes.Key.industrializado == true ? IDLocalFilialContexto : pedido.idLocalEntrega,
                                    LocalEntrega = VALOR_FRETE_NO_PRODUTO_INDUSTRIALIZADO_FRETE_FOB == true && pedido.freteCif == false && grupo_fretes.Key.industrializado == true ? LocalFilialContexto : pedido.localEntrega_descricao,
                                    TipoFrete = Convert.ToInt32(grupo_fretes.Key.tipofrete),
                                    IDVinculoLocalFilial = null,
                                    Distancia_VinculoLocalFilial = null,
                                    Distancia = null,
                                    IDProduto = grupo_fretes.Key.idproduto,
                                    Produto = grupo_fretes.Key.produto,
                                    Peso = grupo_fretes.Sum(ip => ip.quantidade * ip.peso),
                                    Volume = grupo_fretes.Sum(ip => ip.quantidade * (ip.volume ?? 0)),
                                    Industrializado = grupo_fretes.Key.industrializado,
                                    ValorItem = grupo_fretes.Sum(ip => ip.quantidade * ip.valorLiquidoUnitario),
                                    IDTabelaPrecoFrete = null,
                                    TabelaPrecoFrete = null,
                                    TipoFrete_TabelaPrecoFrete = null,
                                    IDFaixaPrecoFrete = null,
                                    Valor_FaixaPrecoFrete = null,
                                    Valor = null                                    
                                }
                        ).ToList();


            //agrupar o pedido por descriçao do local de entrega, data entrega e tipo de frete.
            var retorno =
                    (
                        from frete in retorno_
                        group frete by new
                        {
                            // Builds the aggregates used for FOB orders. Peso and Volume are part
                            // of the key, so they are taken from the key rather than summed, lines
                            // that differ in weight or volume stay in separate aggregates, and
                            // ValorItem is summed.
                            idagrupamento = frete.IDAgrupamento,
                            agrupamento = frete.Agrupamento,
                            idfilial = frete.IDFilial,
                            filial = frete.Filial,
                            dataentrega = frete.DataEntrega,
                            tipofrete = frete.TipoFrete,
                            industrializado = frete.Industrializado,
                            peso = frete.Peso,
                            volume = frete.Volume

                        }
                        into grp
                        select new PedidoFreteAgrupado
                        {
                            // IDLocalEntrega and LocalEntrega come from the group's first line; a
                            // group always has at least one line, so FirstOrDefault does not yield
                            // null here.
                            IDAgrupamento = grp.Key.idagrupamento,
                            Agrupamento = grp.Key.agrupamento,
                            IDFilial = grp.Key.idfilial,
                            Filial = grp.Key.filial,
                            DataEntrega = grp.Key.dataentrega,
                            IDLocalEntrega = grp.FirstOrDefault().IDLocalEntrega,
                            LocalEntrega = grp.FirstOrDefault().LocalEntrega,
                            IDVinculoLocalFilial = null,
                            Distancia = null,
                            Peso = grp.Key.peso,
                            Volume = grp.Key.volume,
                            ValorItem = grp.Sum(g => g.ValorItem),
                            TipoFrete = Convert.ToInt32(grp.Key.tipofrete),
                            Industrializado = grp.Key.industrializado,
                            IDTabelaPrecoFrete = null,
                            IDFaixaPrecoFrete = null,
                            Valor = null
                        }
                    ).ToList();



            // CIF orders replace the aggregates with a coarser grouping that leaves Peso and
            // Volume out of the key and sums them, so all products sharing grouping, type,
            // industrialized flag, branch and date are priced together.
            if (pedido.freteCif)
            {
                retorno =
                        (
                            from frete in retorno_
                            group frete by new
                            {
                                idagrupamento = frete.IDAgrupamento,
                                agrupamento = frete.Agrupamento,
                                tipofrete = frete.TipoFrete,
                                industrializado = frete.Industrializado,
                                idfilial = frete.IDFilial,
                                filial = frete.Filial,
                                dataentrega = frete.DataEntrega

                            }
                            into grp
                            select new PedidoFreteAgrupado
                            {
                                IDAgrupamento = grp.Key.idagrupamento,
                                Agrupamento = grp.Key.agrupamento,
                                IDFilial = grp.Key.idfilial,
                                Filial = grp.Key.filial,
                                DataEntrega = grp.Key.dataentrega,
                                IDLocalEntrega = grp.FirstOrDefault().IDLocalEntrega,
                                LocalEntrega = grp.FirstOrDefault().LocalEntrega,
                                IDVinculoLocalFilial = null,
                                Distancia = null,
                                Peso = grp.Sum(g => g.Peso),
                                Volume = grp.Sum(g => g.Volume),
                                ValorItem = grp.Sum(g => g.ValorItem),
                                TipoFrete = Convert.ToInt32(grp.Key.tipofrete),
                                Industrializado = grp.Key.industrializado,
                                IDTabelaPrecoFrete = null,
                                IDFaixaPrecoFrete = null,
                                Valor = null
                            }
                        ).ToList();
            }



            // Each aggregate goes through these steps in order: distance, price band and aggregate
            // value, line values, and for CIF orders the reconciliation between the aggregate and
            // its lines.
            foreach (var pfa in retorno)
            {
                // Distance lookup order: an entry in ControleFreteDistancias from this branch to
                // this delivery place takes precedence over the stored place-branch link.
                var frete_distancia = ControleFreteDistancias != null ? ControleFreteDistancias.Where(o => o.origem == pfa.IDFilial && o.destino == pfa.IDLocalEntrega).FirstOrDefault() : null;

                // A controlled distance clears the link fields, since no link record supplied it,
                // and writes the distance into the fourth slot of Agrupamento.
                if (frete_distancia != null)
                {
                    pfa.IDVinculoLocalFilial = null;
                    pfa.Distancia_VinculoLocalFilial = null;
                    pfa.Distancia = frete_distancia.distancia;
                    pfa.Agrupamento = String.Format("{0}|{1}|{2}|{3}|{4}",
                                                               pfa.TipoFrete,
                                                               pfa.Filial,
                                                               pfa.LocalEntrega,
                                                               pfa.Distancia,
                                                               pfa.DataEntrega);
                }
                else
                {
                    // Without a controlled distance, the link between delivery place and branch
                    // supplies the link id and the distance; if there is no link, Distancia stays
                    // null and Agrupamento keeps its ? slot.
                    VinculoLocalFilial vinculolocalfilial = vinculoLocalFilialDAO.GetVinculoLocalFilialPorLocalEFilial((long)pfa.IDLocalEntrega, (long)pfa.IDFilial);

                    if (vinculolocalfilial != null)
                    {
                        pfa.IDVinculoLocalFilial = vinculolocalfilial.IDVinculoLocalFilial;
                        pfa.Distancia_VinculoLocalFilial = vinculolocalfilial.Distancia;
                        pfa.Distancia = vinculolocalfilial.Distancia;
                        pfa.Agrupamento = String.Format("{0}|{1}|{2}|{3}|{4}",
                                                                   pfa.TipoFrete,
                                                                   pfa.Filial,
                                                                   pfa.LocalEntrega,
                                                                   pfa.Distancia,
                                                                   pfa.DataEntrega);
                    }
                }


                // Type -1 aggregates, and non-industrialized aggregates of FOB orders, carry no
                // freight: Valor is zero and no band is chosen, so their lines are later valued at
                // zero.
                if (pfa.TipoFrete == -1 || (pfa.Industrializado == false && pedido.freteCif == false))
                {
                    pfa.Valor = 0;
                }
                else
                {
                    // Candidate price tables depend on the order's billing place, its payment
                    // condition and this aggregate's freight type; a null result leaves Valor
                    // null.
                    List<TabelaPrecoFrete> tabelaPrecoFrete = tabelaPrecoFreteDAO.findTabelaPrecoFretePorVendedorLocalCondicaoDePagamentoETipoFrete(pedido.idLocalFaturamento, pedido.idCondicaoPagamento, pfa.TipoFrete);

                    if (tabelaPrecoFrete != null)
                    {
                        TabelaPrecoFrete _tabelaPrecoFrete = null;
                        FaixaPrecoFrete _faixaPrecoFrete = null;
                        // preco starts at decimal.MaxValue so the first band found is always
                        // accepted. A later band replaces it when its price is lower or equal, so
                        // on a tie the later table wins.
                        decimal preco = decimal.MaxValue;
                        decimal? _distancia = null;
                        // pesoKG is Peso divided by 1000, e.g. a Peso of 2500 gives 2.5. It is the
                        // band lookup key for one type and a multiplier in several price formulas.
                        decimal pesoKG = (pfa.Peso / 1000);
                        long? idLocalEntrega = null;
                        long? idFilial = null;

                        // Chooses the band lookup key: weight for FOBFilialCIFCliente; distance
                        // for the distance, order value and volume types; branch and place ids for
                        // the multimodal type. Any other type sets no key and skips the lookup.
                        switch ((DCTipoFrete)pfa.TipoFrete)
                        {
                            case DCTipoFrete.FOBFilialCIFCliente:
                                _distancia = pesoKG;
                                break;

                            // These types look bands up by Distancia, so when no distance was
                            // found _distancia stays null and no band is searched.
                            case DCTipoFrete.FOBFilialCIFClienteComBaseNaDistancia:
                            case DCTipoFrete.FOBFilialCIFClienteComBaseNoValorDoPedido:
                            case DCTipoFrete.FOBFilialCIFClienteComBaseNoVolume:
                            case DCTipoFrete.FOBFilialCIFClienteParaItensIndustrializadoPedidoCIFComBaseNoValorDoPedido:
                            case DCTipoFrete.FOBFilialCIFClienteParaItensIndustrializadoPedidoCIFComBaseNoVolume:
                                _distancia = pfa.Distancia;
                                break;

                            case DCTipoFrete.FOBFilialCIFClienteParaItensIndustrializadoPedidoCIFComBaseNaDistanciaMultimodal:
                                idFilial = pfa.IDFilial;
                                idLocalEntrega = pfa.IDLocalEntrega;
                                break;
                        }

                        // This guard makes the (decimal)_distancia cast below run only with a
                        // value, and the multimodal lookup run only with both ids.
                        if ((_distancia != null) || (idFilial != null && idLocalEntrega != null))
                        {
                            foreach (var item in tabelaPrecoFrete)
                            {
                                FaixaPrecoFrete _faixaPrecoFrete_ = null;

                                // Multimodal bands are matched by branch and delivery place
                                // instead of by a numeric value.
                                if (pfa.TipoFrete == (int)DCTipoFrete.FOBFilialCIFClienteParaItensIndustrializadoPedidoCIFComBaseNaDistanciaMultimodal)
                                {
                                    _faixaPrecoFrete_ = faixaPrecoFreteDAO.findFaixaPrecoFretePorTabelaPrecoFrete(item.idTabelaPrecoFrete, null, idFilial, idLocalEntrega);
                                }
                                else
                                {                                    
                                    _faixaPrecoFrete_ = faixaPrecoFreteDAO.findFaixaPrecoFretePorTabelaPrecoFrete(item.idTabelaPrecoFrete, (decimal)_distancia, null, null);                                
                                }

                                if (_faixaPrecoFrete_ != null)
                                {
                                    // pfa.FaixaFrete follows the current best band; later it
                                    // decides whether line values are calculated or set to zero.
                                    if (_faixaPrecoFrete_.preco <= preco)
                                    {
                                        _tabelaPrecoFrete = item;
                                        _faixaPrecoFrete = _faixaPrecoFrete_;
                                        preco = _faixaPrecoFrete_.preco;
                                        pfa.FaixaFrete = _faixaPrecoFrete_;
                                    }
                                }
                            }
                        }

                        // Table and band fields are filled only when some band matched; otherwise
                        // they stay null.
                        if (_tabelaPrecoFrete != null)
                        {
                            pfa.IDTabelaPrecoFrete = _tabelaPrecoFrete.idTabelaPrecoFrete;
                            pfa.TabelaPrecoFrete = _tabelaPrecoFrete.descricao;
                            pfa.TipoFrete_TabelaPrecoFrete = _tabelaPrecoFrete.tipoFrete;
                        }

                        // Aggregate value by type, before ajustaValor: the flat band price for
                        // FOBFilialCIFCliente and the distance type; the price times pesoKG for
                        // the order value, volume and multimodal types, e.g. a price of 12 with a
                        // Peso of 2500 gives 30.
                        if (_faixaPrecoFrete != null)
                        {
                            pfa.IDFaixaPrecoFrete = _faixaPrecoFrete.idFaixaPrecoFrete;
                            switch ((DCTipoFrete)pfa.TipoFrete)
                            {
                                case DCTipoFrete.FOBFilialCIFCliente:
                                case DCTipoFrete.FOBFilialCIFClienteComBaseNaDistancia:
                                    pfa.Valor = RegraGeral.ajustaValor(_faixaPrecoFrete.preco);
                                    pfa.Valor_FaixaPrecoFrete = RegraGeral.ajustaValor(_faixaPrecoFrete.preco);
                                    break;

                                case DCTipoFrete.FOBFilialCIFClienteComBaseNoValorDoPedido:

                                    pfa.Valor = RegraGeral.ajustaValor((_faixaPrecoFrete.preco * pesoKG));
                                    pfa.Valor_FaixaPrecoFrete = RegraGeral.ajustaValor(_faixaPrecoFrete.preco * pesoKG);
                                    break;

                                // Here the band price is a percentage of ValorItem: a price of 5
                                // on a ValorItem of 2000 gives 0.05 × 2000 = 100. A null ValorItem
                                // counts as zero.
                                case DCTipoFrete.FOBFilialCIFClienteParaItensIndustrializadoPedidoCIFComBaseNoValorDoPedido://%
                                    pfa.Valor = RegraGeral.ajustaValor((_faixaPrecoFrete.preco / 100) * (pfa.ValorItem ?? 0));
                                    pfa.Valor_FaixaPrecoFrete = RegraGeral.ajustaValor((_faixaPrecoFrete.preco / 100) * (pfa.ValorItem ?? 0));
                                    break;

                                // The band price multiplies the summed Volume directly, with null
                                // counted as zero.
                                case DCTipoFrete.FOBFilialCIFClienteParaItensIndustrializadoPedidoCIFComBaseNoVolume:
                                    pfa.Valor = RegraGeral.ajustaValor((_faixaPrecoFrete.preco) * (pfa.Volume ?? 0));
                                    pfa.Valor_FaixaPrecoFrete = RegraGeral.ajustaValor((_faixaPrecoFrete.preco) * (pfa.Volume ?? 0));
                                    break;

                                case DCTipoFrete.FOBFilialCIFClienteComBaseNoVolume:
                                    pfa.Valor = RegraGeral.ajustaValor(_faixaPrecoFrete.preco * pesoKG);
                                    pfa.Valor_FaixaPrecoFrete = RegraGeral.ajustaValor(_faixaPrecoFrete.preco * pesoKG);
                                    break;

                                case DCTipoFrete.FOBFilialCIFClienteParaItensIndustrializadoPedidoCIFComBaseNaDistanciaMultimodal:
                                    pfa.Valor = RegraGeral.ajustaValor((_faixaPrecoFrete.preco * pesoKG));
                                    pfa.Valor_FaixaPrecoFrete = RegraGeral.ajustaValor(_faixaPrecoFrete.preco * pesoKG);
                                    break;

                                default:
                                    break;
                            }
                        }
                    }
                }

                // For the four non-industrialized types the aggregate's Valor is forced to zero
                // after pricing. Valor_FaixaPrecoFrete and FaixaFrete keep the band result, so the
                // lines can still be valued through CalcularFretes or NovoCalcularFretes.
                if ((pfa.TipoFrete == (int)DCTipoFrete.FOBFilialCIFCliente
                    || pfa.TipoFrete == (int)DCTipoFrete.FOBFilialCIFClienteComBaseNaDistancia
                    || pfa.TipoFrete == (int)DCTipoFrete.FOBFilialCIFClienteComBaseNoValorDoPedido
                    || pfa.TipoFrete == (int)DCTipoFrete.FOBFilialCIFClienteComBaseNoVolume))
                {
                    pfa.Valor = 0;
                }

                // Copies the aggregate's distance, grouping and price data onto every line with
                // the same branch, delivery place, date and freight type. The match ignores
                // product and the industrialized flag, so under the FOB grouping several
                // aggregates can write to the same line, and the last one in retorno prevails.
                foreach (var frete in retorno_)
                {
                    if (frete.IDFilial == pfa.IDFilial && frete.IDLocalEntrega == pfa.IDLocalEntrega && frete.DataEntrega == pfa.DataEntrega && frete.TipoFrete == pfa.TipoFrete)
                    {
                        frete.IDVinculoLocalFilial = pfa.IDVinculoLocalFilial;
                        frete.Distancia_VinculoLocalFilial = pfa.Distancia_VinculoLocalFilial;
                        frete.Distancia = pfa.Distancia;
                        frete.IDAgrupamento = pfa.IDAgrupamento;
                        frete.Agrupamento = pfa.Agrupamento;
                        frete.IDTabelaPrecoFrete = pfa.IDTabelaPrecoFrete;
                        frete.TabelaPrecoFrete = pfa.TabelaPrecoFrete;
                        frete.TipoFrete_TabelaPrecoFrete = pfa.TipoFrete_TabelaPrecoFrete;
                        frete.IDFaixaPrecoFrete = pfa.IDFaixaPrecoFrete;
                        frete.Valor_FaixaPrecoFrete = pfa.Valor_FaixaPrecoFrete;

                        // CarregaConfiguradores runs once per matching line, before
                        // AjustarCalculosFrete is read.
                        CarregaConfiguradores();

                        // AjustarCalculosFrete selects CalcularFretes or NovoCalcularFretes, both
                        // given the aggregate and the line. Without a band the line is set to zero
                        // either way, and the line's Valor after this step is copied into
                        // ValorCalculado.
                        if (AjustarCalculosFrete == false)
                        {
                            if (pfa.FaixaFrete == null)
                                frete.Valor = RegraGeral.ajustaValor(decimal.Zero);
                            else
                                CalcularFretes(pfa, frete);

                            frete.ValorCalculado = frete.Valor;
                        }
                        else
                        {
                            if (pfa.FaixaFrete == null)
                                frete.Valor = RegraGeral.ajustaValor(decimal.Zero);
                            else
                                NovoCalcularFretes(pfa, frete);

                            frete.ValorCalculado = frete.Valor;
                        }


                    }
                }

                if (pedido.freteCif)
                {
                    // CIF reconciliation: sums the Valor of this aggregate's lines, counting null
                    // as zero, and compares the total with the aggregate's Valor.
                    decimal soma_valor_frete_existente = RegraGeral.ajustaValor(retorno_.Where(pf => pf.IDFilial == pfa.IDFilial && pf.IDLocalEntrega == pfa.IDLocalEntrega && pf.DataEntrega == pfa.DataEntrega && pf.TipoFrete == pfa.TipoFrete).Sum(pf => pf.Valor ?? 0));

                    decimal? valorFreteGerado = RegraGeral.ajustaValor((pfa.Valor ?? 0) - soma_valor_frete_existente);

                    // Any difference goes to the line with the highest Valor, the first in list
                    // order on ties, so that the lines add up to the aggregate. For example, an
                    // aggregate of 100.00 over lines of 33.33, 33.33 and 33.33 adds 0.01 to the
                    // first line. For the four types zeroed above the aggregate is 0, so the
                    // difference is the negative of the line total.
                    if (valorFreteGerado != decimal.Zero)
                    {
                        PedidoFrete pf_similar = retorno_.Where(pf => pf.IDFilial == pfa.IDFilial && pf.IDLocalEntrega == pfa.IDLocalEntrega && pf.DataEntrega == pfa.DataEntrega && pf.TipoFrete == pfa.TipoFrete).OrderByDescending(pf => pf.Valor).FirstOrDefault();

                        if (pf_similar != null)
                            pf_similar.Valor = (pf_similar.Valor + valorFreteGerado);
                    }
                }


            }    
           
            // Returns a new list holding the per-product lines, with the values written to them
            // during the loop.
            return retorno_.ToList();
        }        


        #endregion

    }
}
