/*
 * Reads the item rows of a multi-selection order from the local database and maps them into domain
 * objects, all through the Repository base's Select and SelectAsync helpers with positional ?
 * parameters. Two async queries return a single aggregate: an item count, and a quantity sum over
 * sibling items. The synchronous queries return either one fully described item or every item of
 * an order, shaped for editing, for the cart, or as ItemPedido rows. Every query reads only, and
 * the methods share no state beyond the SQL text each one builds. They can be called in any order.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.arquitetura.repository.pedido
{
    public partial class ItemPedidoMultiSelecaoRepository : Repository
    {
        /// <summary>
        /// Returns how many item rows belong to the given multi-selection order. The count is
        /// aliased QUANTIDADE, and the value read back is the entity's quantidade member, so the
        /// number travels through an ItemPedidoMultiSelecao instead of a dedicated type.
        /// </summary>
        public async Task<decimal> findCountItensPedidoMultiSelecaoAsync(long idPedidoMultiSelecao)
        {
            // COUNT always yields exactly one row, so an order with no items produces 0 rather
            // than an empty result.
            string sql = @"SELECT COUNT(IPMS.IDITEMPEDIDOMULTISELECAO) AS QUANTIDADE
                        FROM ITEMPEDIDOMULTISELECAO AS IPMS
                        WHERE IPMS.IDPEDIDOMULTISELECAO = ?";
            // FirstOrDefault picks that single row. If the helper ever returned no rows, the
            // result would be decimal's default of 0, the same as an order with no items.
            return (from s in await SelectAsync<ItemPedidoMultiSelecao>(sql, idPedidoMultiSelecao)
                    select s.quantidade).FirstOrDefault();
        }

        /// <summary>
        /// Sums the quantities already placed on other lines of the same order that share the
        /// product, payment condition and delivery branch. Lines pointing at the given price-table
        /// item are left out, so the caller gets what exists apart from the line being edited. For
        /// example, lines of 10, 5 and 3, where the 3 uses the excluded price-table item, give 15.
        /// </summary>
        public async Task<decimal?> findCountItensAdicionadosPorFilialCondicaoDePagamentoAsync(long idPedidoMultiSelecao, long idProduto, long idFilial, long idCondicaoDePagamento, long idItemTabelaDePreco)
        {
            // SUM over no matching rows is NULL, which is why the return type is decimal?. The <>
            // test is also NULL for rows whose IDITEMTABELADEPRECO is NULL, so those rows never
            // count toward the sum.
            string sql = @"SELECT SUM(IPMS.QUANTIDADE) AS QUANTIDADEESTOQUE FROM ITEMPEDIDOMULTISELECAO AS IPMS
                         WHERE IPMS.IDPEDIDOMULTISELECAO = ? AND  IPMS.IDPRODUTO = ? AND IPMS.IDCONDICAODEPAGAMENTO = ? AND IPMS.IDFILIALENTREGA = ? AND IPMS.IDITEMTABELADEPRECO <> ?";
            // The placeholders are positional, and the SQL asks for the payment condition before
            // the branch. The array follows that SQL order, not the method's parameter order, and
            // swapping the two entries would silently filter on the wrong columns.
            return (from s in await SelectAsync<ItemPedidoMultiSelecao>(sql, new object[] { idPedidoMultiSelecao, idProduto, idCondicaoDePagamento, idFilial, idItemTabelaDePreco })
                    select s.quantidadeEstoque).FirstOrDefault();
        }

        /// <summary>
        /// Loads one item by its own id, together with the descriptions of every lookup it
        /// references, for display or editing. Every join is LEFT, so the item comes back even when
        /// a referenced row is absent, and that lookup's columns are NULL. The method returns null
        /// only when no item has that id.
        /// </summary>
        public ItemPedidoMultiSelecao findItemPedidoMultiSelecao(long idItemPedidoMultiSelecao)
        {
            // Builds the delivery location label from location, address, city and state
            // abbreviation. For example, "Fazenda", "Estrada 1", "Campinas" and "SP" give "Fazenda
            // - Estrada 1 - Campinas - SP". With ||, a NULL in any part makes the whole label
            // NULL, for instance when the location has no city.
            var expressaoSqlDescricaoLocalEntrega = "(L.DESCRICAO || ' - ' || L.ENDERECO || ' - ' || C.DESCRICAO || ' - ' || UF.SIGLA) AS DESCRICAOLOCALENTREGA";
            // LOCAL is joined twice. L is the item's own delivery location, and LFE is the
            // location of the delivery branch. The DISTINCT subqueries on the bank and
            // financing-mode tables collapse fully identical rows so they do not repeat the item
            // row. COALESCE gives a fraction quantity of 1 when the product has none or is
            // missing.
            var sql = @"SELECT IPMS.IDITEMPEDIDOMULTISELECAO AS IDITEMPEDIDOMULTISELECAO,
	                               IPMS.IDPEDIDOMULTISELECAO AS IDPEDIDOMULTISELECAO,
	                               IPMS.IDCLASSEPRODUTO AS IDCLASSEPRODUTO,
	                               IPMS.IDPRODUTO AS IDPRODUTO,
	                               IPMS.IDSAFRA AS IDSAFRA,
	                               IPMS.IDFILIALENTREGA AS IDFILIALENTREGA,
	                               IPMS.IDCONDICAODEPAGAMENTO AS IDCONDICAODEPAGAMENTO,
	                               IPMS.IDITEMTABELADEPRECO AS IDITEMTABELADEPRECO,
	                               IPMS.IDTABELADEPRECO AS IDTABELADEPRECO,
	                               IPMS.IDLOCALENTREGA AS IDLOCALENTREGA,
	                               IPMS.IDPARCEIROENTREGA AS IDPARCEIROENTREGA,
	                               IPMS.VALORLIQUIDOUNITARIO AS VALORLIQUIDOUNITARIO,
	                               IPMS.QUANTIDADE AS QUANTIDADE,
	                               IPMS.DATAENTREGA AS DATAENTREGA,
                                   IPMS.DATAENTREGAMESANO AS DATAENTREGAMESANO,
                                   IPMS.QUINZENA AS QUINZENA,
	                               IPMS.OBSERVACAO AS OBSERVACAO,
	                               IPMS.VALORDESCONTO AS VALORDESCONTO,
	                               IPMS.PERCENTUALDESCONTO AS PERCENTUALDESCONTO,
	                               IPMS.VALORITEMTABELAPRECO AS VALORITEMTABELAPRECO,
                                   IPMS.PERCENTUALDESCONTOFORNECEDOR AS PERCENTUALDESCONTOFORNECEDOR,
                                   IPMS.PERCENTUALDESCONTOADICIONAL AS PERCENTUALDESCONTOADICIONAL,
                                   IPMS.PERCENTUALFINANCIAMENTO AS PERCENTUALFINANCIAMENTO,

                                   IPMS.PERCENTUALTROCA AS PERCENTUALTROCA,
                                   IPMS.TROCA AS TROCA,

                                   IPMS.FINANCIADO AS FINANCIADO,
                                   IPMS.IDBANCOCOOPERATIVA AS IDBANCOCOOPERATIVA,                                   
	                               BC.CODIGO AS CODIGOBANCOCOOPERATIVA, 
                                   IPMS.IDMODALIDADEFINANCIAMENTO AS IDMODALIDADEFINANCIAMENTO,
                                   MF.DESCRICAO AS DESCRICAOMODALIDADEFINANCIAMENTO,
	                               "+ expressaoSqlDescricaoLocalEntrega + @",
	                               LFE.DESCRICAO AS DESCRICAOFILIALENTREGA,
	                               S.DESCRICAO AS DESCRICAOSAFRA,
                                   L.ENDERECO AS ENDERECO,
                                   C.DESCRICAO AS CIDADE_DESCRICAO,
                                   UF.SIGLA AS SIGLAUF, 
                                   ITP.DESCONTOMAXIMO AS DESCONTOMAXIMOTABELADEPRECO,
                                   ITP.PRECOMAXIMO AS PRECOMAXIMOTABELADEPRECO,
                                   COALESCE(P.QUANTIDADEFRACAO, 1) AS QUANTIDADEFRACAOPRODUTO,
                                   P.DESCRICAO AS DESCRICAO,
                                   IPMS.VALORPOSTERGACAOUNITARIO,
                                   IPMS.VALORFRETEUNITARIO,
                                   IPMS.TAXAPOSTERGACAO,
                                   IPMS.TIPODEORDEM,
                                   IPMS.IDEMBALAGEM,
                                   EMB.DESCRICAO AS EMBALAGEM,
                                   IPMS.IDTIPODOCUMENTOCOBRANCA,
                                   TDC.DESCRICAO AS TIPODOCUMENTOCOBRANCA,
                                   IPMS.TIPODEENTREGA,
                                   IPMS.ROTEIRO,
                                   IPMS.CONTATO,
                                   IPMS.IDTIPODEVENDA,
                                   TDV.DESCRICAO AS DESCRICAOTIPODEVENDA,
                                   IPMS.DATAPREVISAOENTREGA,
                                   IPMS.IDTIPODEORDEM,
                                   TDO.DESCRICAO AS DESCRICAOTIPODEORDEM,
                                   IPMS.NUMERODOPROJETO,
                                   IPMS.IDTIPODEPROFISSIONAL,
                                   TDPRO.DESCRICAO AS DESCRICAOTIPODEPROFISSIONAL,
                                   IPMS.NOMEDOPROFISSIONAL,
                                   IPMS.RECEITUARIOAGRONOMICO,
                                   IPMS.IDTIPODEPAGAMENTO,
                                   TDP.DESCRICAO AS DESCRICAOTIPODEPAGAMENTO
                              FROM ITEMPEDIDOMULTISELECAO AS IPMS
                              LEFT JOIN LOCAL L ON (L.IDLOCAL = IPMS.IDLOCALENTREGA)
                              LEFT JOIN CIDADE C ON (C.IDCIDADE = L.IDCIDADE)
                              LEFT JOIN UNIDADEFEDERATIVA UF ON (UF.IDUNIDADEFEDERATIVA = C.IDUNIDADEFEDERATIVA)
                              LEFT JOIN FILIAL F ON (F.IDFILIAL = IPMS.IDFILIALENTREGA)
                              LEFT JOIN LOCAL LFE ON (LFE.IDLOCAL = F.IDLOCAL)
                              LEFT JOIN SAFRA S ON (S.IDSAFRA = IPMS.IDSAFRA)
                              LEFT JOIN PRODUTO P ON (P.IDPRODUTO = IPMS.IDPRODUTO)
                              LEFT JOIN ITEMTABELADEPRECO ITP ON (ITP.IDITEMTABELADEPRECO = IPMS.IDITEMTABELADEPRECO)
                              LEFT JOIN (SELECT DISTINCT * FROM BANCOCOOPERATIVA) BC ON (BC.IDBANCOCOOPERATIVA = IPMS.IDBANCOCOOPERATIVA)
                              LEFT JOIN (SELECT DISTINCT * FROM MODALIDADEFINANCIAMENTO) MF ON (MF.IDMODALIDADEFINANCIAMENTO = IPMS.IDMODALIDADEFINANCIAMENTO)
                              LEFT JOIN EMBALAGEM EMB ON EMB.IDEMBALAGEM = IPMS.IDEMBALAGEM
                              LEFT JOIN TIPODOCUMENTOCOBRANCA TDC ON TDC.IDTIPODOCUMENTOCOBRANCA = IPMS.IDTIPODOCUMENTOCOBRANCA
                              LEFT JOIN TIPODEVENDA TDV ON TDV.IDTIPODEVENDA = IPMS.IDTIPODEVENDA
                              LEFT JOIN TIPODEORDEM TDO ON TDO.IDTIPODEORDEM = IPMS.IDTIPODEORDEM
                              LEFT JOIN TIPODEPROFISSIONAL TDPRO ON TDPRO.IDTIPODEPROFISSIONAL = IPMS.IDTIPODEPROFISSIONAL
                              LEFT JOIN TIPODEPAGAMENTO TDP ON TDP.IDTIPODEPAGAMENTO = IPMS.IDTIPODEPAGAMENTO
                             WHERE IPMS.IDITEMPEDIDOMULTISELECAO = ?";

            // Select returns a list, and FirstOrDefault yields its first element or null when the
            // id matches nothing.
            return (from it in Select<ItemPedidoMultiSelecao>(sql, idItemPedidoMultiSelecao)
                    select it).FirstOrDefault();
        }

        /// <summary>
        /// Loads every item of one multi-selection order. Alongside the item's own fields, it reads
        /// the order-level branch and harvest that apply to all items. It adds price-table price,
        /// premium and maximum discount, the product code and the BLOQUEADO flag. For type-of-sale,
        /// order, professional and payment it brings only the ids, without their descriptions.
        /// </summary>
        public List<ItemPedidoMultiSelecao> findItensPedidoMultiSelecaoPorId(long idPedidoMultiSelecao)
        {
            // Each parenthesised subquery reads the parent PEDIDOMULTISELECAO row again for the
            // current item, so every item of the order carries the same _ITENS values. Inside
            // them, F and LFE refer to the subquery's own joins, not the outer ones. IDSAFRA_ITENS
            // comes from the joined SAFRA row, so it is NULL when the order's harvest id has no
            // matching SAFRA row. The delivery location here is the plain L.DESCRICAO, not the
            // composed label used for a single item.
            var sql = @"SELECT IPMS.IDITEMPEDIDOMULTISELECAO AS IDITEMPEDIDOMULTISELECAO,
	                              IPMS.IDPEDIDOMULTISELECAO AS IDPEDIDOMULTISELECAO,
	                              IPMS.IDCLASSEPRODUTO AS IDCLASSEPRODUTO,
	                              IPMS.IDPRODUTO AS IDPRODUTO,
                                  P.CODIGO AS CODIGOPRODUTO,
	                              IPMS.IDSAFRA AS IDSAFRA,
	                              IPMS.IDFILIALENTREGA AS IDFILIALENTREGA,
	                              IPMS.IDCONDICAODEPAGAMENTO AS IDCONDICAODEPAGAMENTO,
	                              IPMS.IDITEMTABELADEPRECO AS IDITEMTABELADEPRECO,
	                              IPMS.IDTABELADEPRECO AS IDTABELADEPRECO,
                                  ITP.PRECO AS PRECOTABELAPRECO,
                                  ITP.VALORPREMIACAO AS VALORPREMIACAOTABELADEPRECO,
                                  ITP.PERCENTUALPREMIACAO AS PERCENTUALPREMIACAOTABELADEPRECO,
                                  ITP.DESCONTOMAXIMO AS  DESCONTOMAXIMOTABELADEPRECO,                                             
	                              IPMS.IDLOCALENTREGA AS IDLOCALENTREGA,
	                              IPMS.IDPARCEIROENTREGA AS IDPARCEIROENTREGA,
	                              IPMS.VALORLIQUIDOUNITARIO AS VALORLIQUIDOUNITARIO,
	                              IPMS.QUANTIDADE AS QUANTIDADE,
	                              IPMS.DATAENTREGA AS DATAENTREGA,
                                  IPMS.DATAENTREGAMESANO AS DATAENTREGAMESANO,
                                  IPMS.QUINZENA AS QUINZENA,
	                              IPMS.OBSERVACAO AS OBSERVACAO,
	                              IPMS.VALORDESCONTO AS VALORDESCONTO,
	                              IPMS.PERCENTUALDESCONTO AS PERCENTUALDESCONTO,
                                  IPMS.PERCENTUALDESCONTOFORNECEDOR AS PERCENTUALDESCONTOFORNECEDOR,
                                  IPMS.PERCENTUALDESCONTOADICIONAL AS PERCENTUALDESCONTOADICIONAL,
	                              IPMS.VALORITEMTABELAPRECO AS VALORITEMTABELAPRECO,
                                  IPMS.PERCENTUALFINANCIAMENTO AS PERCENTUALFINANCIAMENTO,
                                  IPMS.FINANCIADO AS FINANCIADO,
                                  IPMS.PERCENTUALTROCA AS PERCENTUALTROCA,
                                  IPMS.TROCA AS TROCA,
                                  IPMS.BLOQUEADO AS BLOQUEADO,
                                  IPMS.IDBANCOCOOPERATIVA AS IDBANCOCOOPERATIVA,
                                  IPMS.VALORPOSTERGACAOUNITARIO,
                                  IPMS.VALORFRETEUNITARIO,
                                  IPMS.TAXAPOSTERGACAO,
	                              BC.CODIGO AS CODIGOBANCOCOOPERATIVA, 
                                  IPMS.IDMODALIDADEFINANCIAMENTO AS IDMODALIDADEFINANCIAMENTO,
                                  MF.DESCRICAO AS DESCRICAOMODALIDADEFINANCIAMENTO,                                       
                                  L.DESCRICAO AS DESCRICAOLOCALENTREGA,
	                              LFE.DESCRICAO AS DESCRICAOFILIALENTREGA,
	                              S.DESCRICAO AS DESCRICAOSAFRA,
	                              (
	                              	SELECT PMS.IDFILIALENTREGA_ITENS
	                              	FROM PEDIDOMULTISELECAO AS PMS
	                              	WHERE PMS.IDPEDIDOMULTISELECAO = IPMS.IDPEDIDOMULTISELECAO
	                              	) AS IDFILIALENTREGA_ITENS,
	                              (
	                              	SELECT LFE.DESCRICAO AS DESCRICAOFILIALENTREGA_ITENS
	                              	FROM PEDIDOMULTISELECAO AS PMS
	                              	LEFT JOIN FILIAL F ON (F.IDFILIAL = PMS.IDFILIALENTREGA_ITENS)
	                              	LEFT JOIN LOCAL LFE ON (LFE.IDLOCAL = F.IDLOCAL)
	                              	WHERE PMS.IDPEDIDOMULTISELECAO = IPMS.IDPEDIDOMULTISELECAO
	                              	) AS DESCRICAOFILIALENTREGA_ITENS,
	                              (
	                              	SELECT SI.IDSAFRA
	                              	FROM PEDIDOMULTISELECAO AS PMS
	                              	LEFT JOIN SAFRA SI ON (SI.IDSAFRA = PMS.IDSAFRA_ITENS)
	                              	WHERE PMS.IDPEDIDOMULTISELECAO = IPMS.IDPEDIDOMULTISELECAO
	                              	) AS IDSAFRA_ITENS,
	                              (
	                              	SELECT SI.DESCRICAO AS DESCRICAOSAFRA_ITENS
	                              	FROM PEDIDOMULTISELECAO AS PMS
	                              	LEFT JOIN SAFRA SI ON (SI.IDSAFRA = PMS.IDSAFRA_ITENS)
	                              	WHERE PMS.IDPEDIDOMULTISELECAO = IPMS.IDPEDIDOMULTISELECAO
	                              	) AS DESCRICAOSAFRA_ITENS,
                                  IPMS.TIPODEORDEM,
                                  IPMS.IDEMBALAGEM,
                                  EMB.DESCRICAO AS EMBALAGEM,
                                  IPMS.IDTIPODOCUMENTOCOBRANCA,
                                  TDC.DESCRICAO AS TIPODOCUMENTOCOBRANCA,
                                  IPMS.TIPODEENTREGA,
                                  IPMS.ROTEIRO,
                                  IPMS.CONTATO,
                                  IPMS.IDTIPODEVENDA,
                                  IPMS.DATAPREVISAOENTREGA,
                                  IPMS.IDTIPODEORDEM,
                                  IPMS.NUMERODOPROJETO,
                                  IPMS.IDTIPODEPROFISSIONAL,
                                  IPMS.NOMEDOPROFISSIONAL,
                                  IPMS.RECEITUARIOAGRONOMICO,
                                  IPMS.IDTIPODEPAGAMENTO
                             FROM ITEMPEDIDOMULTISELECAO AS IPMS
                             LEFT JOIN LOCAL L ON (L.IDLOCAL = IPMS.IDLOCALENTREGA)
                             LEFT JOIN FILIAL F ON (F.IDFILIAL = IPMS.IDFILIALENTREGA)
                             LEFT JOIN LOCAL LFE ON (LFE.IDLOCAL = F.IDLOCAL)
                             LEFT JOIN SAFRA S ON (S.IDSAFRA = IPMS.IDSAFRA)
                             LEFT JOIN PRODUTO P ON (P.IDPRODUTO = IPMS.IDPRODUTO)
                             LEFT JOIN ITEMTABELADEPRECO ITP ON (ITP.IDITEMTABELADEPRECO = IPMS.IDITEMTABELADEPRECO)
                             LEFT JOIN (SELECT DISTINCT * FROM BANCOCOOPERATIVA) BC ON (BC.IDBANCOCOOPERATIVA = IPMS.IDBANCOCOOPERATIVA)
                             LEFT JOIN (SELECT DISTINCT * FROM MODALIDADEFINANCIAMENTO) MF ON (MF.IDMODALIDADEFINANCIAMENTO = IPMS.IDMODALIDADEFINANCIAMENTO)
                             LEFT JOIN EMBALAGEM EMB ON EMB.IDEMBALAGEM = IPMS.IDEMBALAGEM
                             LEFT JOIN TIPODOCUMENTOCOBRANCA TDC ON TDC.IDTIPODOCUMENTOCOBRANCA = IPMS.IDTIPODOCUMENTOCOBRANCA
                            WHERE IPMS.IDPEDIDOMULTISELECAO = ?";

            // An order with no items yields an empty list.
            return Select<ItemPedidoMultiSelecao>(sql, idPedidoMultiSelecao);
        }
        /// <summary>
        /// Projects the order's items into the lighter ItemCarrinho shape used for a cart listing.
        /// Each row has the product, product-class, location, payment condition and price-table
        /// descriptions, plus the ids needed to act on the item.
        /// </summary>
        public List<ItemCarrinho> findItensPedidoMultiSelecaoPorIdParaCarrinho(long idPedidoMultiSelecao)
        {
            // VALOR is the unit net value times the quantity. For example, 12.50 × 4 gives 50.00,
            // and a NULL in either factor gives NULL. The price-table name is reached in two
            // steps, through ITEMTABELADEPRECO to TABELADEPRECO, so it is NULL when the item has
            // no price-table item. NIVEL_VERTICAL carries the product-class description.
            var sql = @"SELECT
                                IPMS.IDITEMPEDIDOMULTISELECAO AS IDITEMPEDIDOMULTISELECAO,
                                CP.DESCRICAO AS NIVEL_VERTICAL,
                                P.DESCRICAO AS DESCRICAO, 
                                L.DESCRICAO AS DESCRICAOLOCALENTREGA,
                                IPMS.QUANTIDADE AS QUANTIDADE,
                                IPMS.VALORLIQUIDOUNITARIO AS VALOR_UNITARIO,
                                (IPMS.VALORLIQUIDOUNITARIO * IPMS.QUANTIDADE) AS VALOR,
                                PGTO.DESCRICAO AS CONDICAO_PGTO,
                                TP.DESCRICAO AS TABELA_PRECO,
                                IPMS.IDITEMTABELADEPRECO AS IDITEMTABELADEPRECO,
                                IPMS.IDCONDICAODEPAGAMENTO AS IDCONDICAODEPAGAMENTO,
                                IPMS.IDLOCALENTREGA AS IDLOCALENTREGA,
                                IPMS.IDPRODUTO AS IDPRODUTO,
                                IPMS.IDCLASSEPRODUTO AS IDCLASSEPRODUTO     
                        FROM ITEMPEDIDOMULTISELECAO AS IPMS
                        LEFT JOIN PRODUTO AS P ON (P.IDPRODUTO = IPMS.IDPRODUTO)
                        LEFT JOIN LOCAL L ON (L.IDLOCAL = IPMS.IDLOCALENTREGA) 
                        LEFT JOIN CLASSEDEPRODUTO AS CP ON (CP.IDCLASSEDEPRODUTO = IPMS.IDCLASSEPRODUTO)
                        LEFT JOIN CONDICAODEPAGAMENTO AS PGTO ON (PGTO.IDCONDICAODEPAGAMENTO = IPMS.IDCONDICAODEPAGAMENTO)
                        LEFT JOIN ITEMTABELADEPRECO AS ITP ON (ITP.IDITEMTABELADEPRECO = IPMS.IDITEMTABELADEPRECO)
                        LEFT JOIN TABELADEPRECO TP ON (TP.IDTABELADEPRECO = ITP.IDTABELADEPRECO)                        
                        WHERE IPMS.IDPEDIDOMULTISELECAO = ?";

            // All joins are LEFT, so every item of the order appears, even with missing lookups.
            return Select<ItemCarrinho>(sql, idPedidoMultiSelecao);
        }

        /// <summary>
        /// Returns multi-selection items that match a payment condition and a delivery location,
        /// mapped into ItemPedido rows with product weight, volume and undiscounted totals. No
        /// order id is in the filter, so matching items from every multi-selection order are
        /// returned.
        /// </summary>
        public List<ItemPedido> findItemPedidoPorPorCondicaoLocal(long idCondicaoDePagamento, long idLocalEntrega)
        {
            // Default product label is the description alone. The parameter below may widen it to
            // code plus description.
            string expressaoSqlProduto = "PRO.DESCRICAO";

            // Any failure while reading the parameter is swallowed, and the label stays as the
            // plain description. A parameter lookup problem therefore never stops the query.
            try
            {
                // A missing value is treated as "0", and only the exact string "1" switches the
                // label.
                if ((DCParametro.getParameterValue("EXIBIR_CODIGO_DESCRICAO_PRODUTO") ?? "0") == "1")
                {
                    // For example, code "123" and description "Adubo" give "123 - Adubo". A NULL
                    // code or description makes the label NULL.
                    expressaoSqlProduto = "(PRO.CODIGO || ' - ' || PRO.DESCRICAO)";
                }
            }
            catch { }

            // The INNER JOINs drop items without a parent order, product, unit of measure,
            // delivery branch or branch location, while price table and harvest are optional. The
            // item id is aliased IDITEMPEDIDO to fit ItemPedido. TOTALSEMDESCONTO uses the table
            // price, falling back to the net unit value. For example, no table price, net 10 and
            // quantity 3 give 30. Weight and volume totals multiply by quantity the same way.
            // INDUSTRIALIZADO is a comparison that yields 1 or 0, with NULL counting as 0.
            // DESCONTOMAXIMO is always 0 here. DISTINCT removes identical rows that the joins may
            // produce.
            return Select<ItemPedido>(@"SELECT DISTINCT IP.IDITEMPEDIDOMULTISELECAO AS IDITEMPEDIDO, 
                                                                               TP.IDTABELADEPRECO AS IDTABELADEPRECO, 
                                                                               TP.DESCRICAO AS ITEMTABELADEPRECO,
                                                                               IP.IDITEMTABELADEPRECO AS IDITEMTABELADEPRECO, 
                                                                               IP.VALORITEMTABELAPRECO AS VALORITEMTABELAPRECO, 
                                                                               IP.VALORLIQUIDOUNITARIO AS VALORLIQUIDOUNITARIO, 
                                                                                IP.QUANTIDADE AS QUANTIDADE, 
                                                                               ((COALESCE(IP.VALORITEMTABELAPRECO, IP.VALORLIQUIDOUNITARIO)) * IP.QUANTIDADE) AS TOTALSEMDESCONTO,
                                              
                                                                               IP.IDFILIALENTREGA AS IDFILIALENTREGA, 
                                                                               L.DESCRICAO AS FILIALENTREGA,
                                                                               IP.DATAENTREGA AS DATAENTREGA, 
                                                                               IP.DATAENTREGAMESANO AS DATAENTREGAMESANO,
                                                                               IP.QUINZENA AS QUINZENA,
                                                                               IP.OBSERVACAO AS OBSERVACAO, 
                                                                               
                                                                               PRO.IDPRODUTO AS IDPRODUTO, 
                                                                               PRO.CODIGO AS CODIGO_PRODUTO,
                                                                               " + expressaoSqlProduto + @" AS PRODUTO, 
                                                                               PRO.PESO AS PESO,
                                                                               (PRO.PESO * IP.QUANTIDADE) AS PESO_TOTAL,
                                                                               PRO.VOLUMECUBICO AS VOLUME,
                                                                               (PRO.VOLUMECUBICO * IP.QUANTIDADE) AS VOLUME_TOTAL,
                                                                               PRO.TIPOFRETE AS TIPOFRETE,
                                                                               (COALESCE(PRO.INDUSTRIALIZADO, 0) = 1) AS INDUSTRIALIZADO,
                                                                               UM.SIGLA AS SIGLA, 
                                                                               IP.VALORDESCONTO AS VALORDESCONTO, 
                                                                               IP.PERCENTUALDESCONTO AS PERCENTUALDESCONTO,
                                                                               S.IDSAFRA AS IDSAFRA, 
                                                                               S.DESCRICAO AS SAFRA,
                                                                               CAST(0 AS NUMERIC(15,3)) AS DESCONTOMAXIMO                                                                         
                                                                FROM ITEMPEDIDOMULTISELECAO IP
                                                                INNER JOIN PEDIDOMULTISELECAO PED USING(IDPEDIDOMULTISELECAO)
                                                                INNER JOIN PRODUTO PRO USING(IDPRODUTO)
                                                                INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = PRO.IDUNIDADEDEMEDIDAVENDA
                                                                INNER JOIN FILIAL F ON F.IDFILIAL = IP.IDFILIALENTREGA
                                                                INNER JOIN LOCAL L ON L.IDLOCAL = F.IDLOCAL
                                                                 LEFT JOIN ITEMTABELADEPRECO ITP USING(IDITEMTABELADEPRECO) 
                                                                 LEFT JOIN TABELADEPRECO TP USING(IDTABELADEPRECO) 
                                                                 LEFT JOIN SAFRA S ON S.IDSAFRA = IP.IDSAFRA
                                                                WHERE IP.IDCONDICAODEPAGAMENTO = ? AND IP.IDLOCALENTREGA = ?", new object[] { idCondicaoDePagamento, idLocalEntrega });
        }
    }
}
