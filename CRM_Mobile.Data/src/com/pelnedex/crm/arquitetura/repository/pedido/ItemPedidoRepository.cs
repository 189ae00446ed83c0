/*
 * Reads and writes ITEMPEDIDO rows through the inherited Select, SelectAsync, ExecuteScalar,
 * Insert, Execute and Delete helpers, and every caller reaches them through one shared Instance.
 * Four readers build almost the same join query, and each first picks a product label from the
 * EXIBIR_CODIGO_DESCRICAO_PRODUTO parameter and splices it into the SQL. GetPorID adds columns and
 * computes the undiscounted total its own way. Salvar checks the delivery date, chooses insert or
 * update by probing for an existing row, then binds one ordered value list to either statement.
 * Excluir and VerificaDataEntrega both read the current order from RegraPedido.pedido, and
 * rejected saves and failed deletions report their reason through RegraGeral.AddMensagemValidacao.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.geral;
using com.pelnedex.crm.arquitetura.regras.pedido;
using com.pelnedex.crm.contracts.pedido;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.utils.enuns;
using CRM_Mobile.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace com.pelnedex.crm.arquitetura.repository.pedido
{
    /// <summary>
    /// Repository for ITEMPEDIDO rows. Reads join product, branch, price table and approval data
    /// for display; writes go through Salvar and Excluir.
    /// </summary>
    public class ItemPedidoRepository : Repository<ItemPedido>, IItemPedidoRepository
    {
        #region Singleton

        /// <summary>
        /// Created on the first read of Instance and reused afterwards.
        /// </summary>
        private static ItemPedidoRepository _Instance;

        /// <summary>
        /// Every caller that goes through this property gets the same object. The repository has no
        /// public constructor in the shown code, so this property is how callers reach it.
        /// </summary>
        public static ItemPedidoRepository Instance
        {
            // The getter does the lazy creation and returns the stored reference, so it never
            // hands back null.
            get
            {
                // The object is built on the first read. Nothing in this class resets _Instance,
                // so later reads return that same object for the rest of the process.
                if (_Instance == null)
                    _Instance = new ItemPedidoRepository();

                // From the second read on, this returns the object stored by the first read
                // without building a new one.
                return _Instance;
            }
        }

        #endregion

        #region METODOS COM PARAMETROS

        /// <summary>
        /// Pesquisa os itens de um pedido
        /// </summary>
        /// <param name="idPedido">ID do Pedido</param>
        /// <returns>List ItemPedido</returns>
        public List<ItemPedido> GetPorIDPedido(long idPedido)
        {
            // Only one of two fixed column expressions is spliced into the SQL. With
            // EXIBIR_CODIGO_DESCRICAO_PRODUTO equal to "1", code 123 and description "Seed" show
            // as "123 - Seed". A NULL parameter counts as "0", and any exception while reading it
            // keeps the plain description.
            string produtoView = "PRO.DESCRICAO";
            // The try covers only the parameter lookup. A failure in the Select call below is not
            // caught in this method and goes to the caller.
            try
            {
                // The check is an exact string match, so values such as " 1", "01" or "true" keep
                // the plain description. For example, "1" switches to code plus description, and
                // "0", NULL or "2" do not.
                if ((DCParametro.getParameterValue("EXIBIR_CODIGO_DESCRICAO_PRODUTO") ?? "0") == "1")
                {
                    // This value is SQL text, not a bound parameter. The concatenation sits inside
                    // the SELECT list, and under standard SQL rules a NULL code or description
                    // makes the whole label NULL for that row.
                    produtoView = "(PRO.CODIGO || ' - ' || PRO.DESCRICAO)";
                }
            }
            catch{ }

            // This is the reference query for the item list, and GetPorIDPedidoAsync and
            // findItemPedidoPorPedidoEProduto repeat its columns and joins. DISTINCT keeps one row
            // per item. The join to ETAPAPROCESSO returns one row for each stage of the approval
            // process, and because no EP column is selected those rows are identical and collapse.
            // Selecting any EP column, or dropping DISTINCT, repeats each item once per stage. The
            // INNER JOINs drop an item whose order has no payment condition, or whose product,
            // sale unit, delivery branch or branch location is missing, so this list can be
            // shorter than countItensPorPedido. TOTALSEMDESCONTO uses the net unit price whenever
            // it is not NULL. Only when it is NULL does it fall back to table price +
            // deferral/advance + freight + surcharge, and then any NULL term makes the total NULL.
            // For example, net NULL, table 10, deferral 0.5, freight 1, surcharge 0 and quantity 4
            // give (10 + 0.5 + 1 + 0) × 4 = 46.
            return Select<ItemPedido>(@"SELECT DISTINCT IP.IDITEMPEDIDO AS IDITEMPEDIDO, 
                                                                               IP.IDPEDIDO AS IDPEDIDO, 
                                                                               TP.IDTABELADEPRECO AS IDTABELADEPRECO, 
                                                                               TP.DESCRICAO AS ITEMTABELADEPRECO,
                                                                               IP.IDITEMTABELADEPRECO AS IDITEMTABELADEPRECO, 
                                                                               IP.VALORITEMTABELAPRECO AS VALORITEMTABELAPRECO, 
                                                                               IP.VALORLIQUIDOUNITARIO AS VALORLIQUIDOUNITARIO, 
                                                                               COALESCE(IP.VALORLIQUIDOUNITARIOVENDEDOR, IP.VALORLIQUIDOUNITARIO) AS VALORLIQUIDOUNITARIOVENDEDOR, 
                                                                               IP.VALORFRETEUNITARIO AS VALORFRETEUNITARIO,
                                                                               (IP.VALORLIQUIDOUNITARIO) AS VALORITEMUNITARIO,
                                                                               IP.QUANTIDADE AS QUANTIDADE,

                                                                               --CASE COALESCE(CDP.REPROCESSARPRECOBASEVENCIMENTOS, 0) 
                                                                                 --WHEN 1 THEN ((IP.VALORLIQUIDOUNITARIO) * IP.QUANTIDADE)
                                                                                 --ELSE ((IP.VALORLIQUIDOUNITARIO) * IP.QUANTIDADE) 
                                                                               --END AS TOTAL,

                                                                               (IP.VALORLIQUIDOUNITARIO) * IP.QUANTIDADE AS TOTAL,
                                                                               ((COALESCE(IP.VALORLIQUIDOUNITARIO, IP.VALORITEMTABELAPRECO + IP.VALORPOSTERGACAOANTECIPACAO + IP.VALORFRETEUNITARIO + IP.VALORACRESCIMO) ) * IP.QUANTIDADE) AS TOTALSEMDESCONTO,
                                                                               IP.IDFILIALENTREGA AS IDFILIALENTREGA, 
                                                                               L.DESCRICAO AS FILIALENTREGA,
                                                                               IP.DATAENTREGA AS DATAENTREGA, 
                                                                               IP.OBSERVACAO AS OBSERVACAO, 
                                                                               PRO.IDPRODUTO AS IDPRODUTO, 
                                                                               PRO.CODIGO AS CODIGO_PRODUTO,
                                                                               " + produtoView + @" AS PRODUTO, 
                                                                               PRO.PESO AS PESO,
                                                                               (PRO.PESO * IP.QUANTIDADE) AS PESO_TOTAL,
                                                                               PRO.VOLUMECUBICO AS VOLUME,
                                                                               (PRO.VOLUMECUBICO * IP.QUANTIDADE) AS VOLUME_TOTAL,
                                                                               PRO.TIPOFRETE AS TIPOFRETE,
                                                                               (COALESCE(PRO.INDUSTRIALIZADO, 0) = 1) AS INDUSTRIALIZADO,
                                                                               UM.SIGLA AS SIGLA, 
                                                                               IP.VALORDESCONTO AS VALORDESCONTO, 
                                                                               IP.PERCENTUALDESCONTO AS PERCENTUALDESCONTO,
                                                                               IP.PERCENTUALDESCONTOFORNECEDOR AS PERCENTUALDESCONTOFORNECEDOR,
                                                                               IP.PERCENTUALDESCONTOADICIONAL AS PERCENTUALDESCONTOADICIONAL,
                                                                               IP.PERCENTUALDESCONTOPONTUALIDADE AS PERCENTUALDESCONTOPONTUALIDADE,
                                                                               IP.VALORCOMISSAO AS VALORCOMISSAO, 
                                                                               IP.PERCENTUALCOMISSAO AS PERCENTUALCOMISSAO, 
                                                                               S.IDSAFRA AS IDSAFRA, 
                                                                               S.DESCRICAO AS SAFRA,
                                                                               IP.ORIGEM AS ORIGEM,
                                                                               IP.QUANTIDADEEXPEDIDA AS QUANTIDADEEXPEDIDA,
                                                                               IP.VOLUMEEXPEDIDO AS VOLUMEEXPEDIDO,
                                                                               CAST(0 AS NUMERIC(15,3)) AS DESCONTOMAXIMO,
                                                                               PED.CODIGO AS PEDIDO_CODIGO,
                                                                               IP.VALORPREMIACAO AS VALORPREMIACAO,
                                                                               IP.PERCENTUALPREMIACAO AS PERCENTUALPREMIACAO,
                                                                               IP.PERCENTUALPREMIACAOITEMTABELADEPRECO AS PERCENTUALPREMIACAOITEMTABELADEPRECO,
                                                                               IP.VALORPREMIACAOITEMTABELADEPRECO AS VALORPREMIACAOITEMTABELADEPRECO,
                                                                               IP.IDAGENTE AS IDAGENTE,
                                                                               AG.NOME AS AGENTE,
                                                                               IP.VALORCOMISSAOAGENTE AS VALORCOMISSAOAGENTE,
                                                                               CASE 
                                                                                 WHEN PR.IDPROCESSO IS NOT NULL 
                                                                                  AND ((IP.PERCENTUALPREMIACAO > IP.PERCENTUALPREMIACAOITEMTABELADEPRECO) OR 
                                                                                       (IP.VALORPREMIACAO > IP.VALORPREMIACAOITEMTABELADEPRECO)) THEN 1 
                                                                                 ELSE 0
                                                                               END AS BLOQUEADO_POR_PREMIACAO,
                                                                               CASE WHEN COALESCE(IP.VALORFRETEUNITARIO, 0) = 0 THEN 0 ELSE 1 END AS SOMENTELEITURA,
                                                                               PRO.IDFILIALORIGEM,
                                                                               LO.DESCRICAO AS FILIALORIGEM,
                                                                               CASE 
                                                                                 WHEN IP.VALORLIQUIDOUNITARIOVENDEDOR <> IP.VALORLIQUIDOUNITARIO THEN 1
                                                                                 ELSE 0
                                                                               END PRECOBASEREPROCESSADO,
                                                                               IP.VALORDESCONTOUNITARIO,
                                                                               IP.VALORPOSTERGACAOANTECIPACAO,
                                                                               IP.TAXAPOSTERGACAOANTECIPACAO,
                                                                               IP.VALORACRESCIMO
                                                                 FROM ITEMPEDIDO IP
                                                                INNER JOIN PEDIDO PED USING(IDPEDIDO)
                                                                INNER JOIN CONDICAODEPAGAMENTO CDP USING(IDCONDICAODEPAGAMENTO)
                                                                INNER JOIN PRODUTO PRO USING(IDPRODUTO)
                                                                INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = PRO.IDUNIDADEDEMEDIDAVENDA
                                                                INNER JOIN FILIAL F ON F.IDFILIAL = IP.IDFILIALENTREGA
                                                                INNER JOIN LOCAL L ON L.IDLOCAL = F.IDLOCAL
                                                                 LEFT JOIN ITEMTABELADEPRECO ITP USING(IDITEMTABELADEPRECO) 
                                                                 LEFT JOIN TABELADEPRECO TP USING(IDTABELADEPRECO) 
                                                                 LEFT JOIN SAFRA S ON S.IDSAFRA = IP.IDSAFRA
                                                                 LEFT JOIN AGENTE AG USING(IDAGENTE)
                                                                 LEFT JOIN PROCESSO PR ON PR.IDPROCESSO = (SELECT CAST(VALOR AS NUMERIC(18,0)) 
                                                                                                             FROM CONFIGURACOES 
                                                                                                            WHERE CHAVE = 'PARAM_IDPROCESSO_APROVACAOPEDIDOS')
                                                                 LEFT JOIN ETAPAPROCESSO EP ON EP.IDPROCESSO = PR.IDPROCESSO
                                                                 LEFT JOIN FILIAL FO ON FO.IDFILIAL = PRO.IDFILIALORIGEM
                                                                 LEFT JOIN LOCAL LO ON LO.IDLOCAL = FO.IDLOCAL
                                                                WHERE IP.IDPEDIDO = ?", idPedido);
        }

        /// <summary>
        /// Pesquisa os itens de um pedido
        /// </summary>
        /// <param name="idPedido">ID do Pedido</param>
        /// <returns>List ItemPedido</returns>
        public async Task<List<ItemPedido>> GetPorIDPedidoAsync(long idPedido)
        {
            // Same product label rule as in GetPorIDPedido.
            string produtoView = "PRO.DESCRICAO";
            // The parameter is read synchronously before the await, so only the query itself runs
            // asynchronously. A slow parameter lookup therefore blocks the calling thread.
            try
            {
                // Same exact match on "1" as in the synchronous reader. If the rule changes in one
                // reader and not the others, the async list labels products differently from the
                // rest.
                if ((DCParametro.getParameterValue("EXIBIR_CODIGO_DESCRICAO_PRODUTO") ?? "0") == "1")
                {
                    // Only the PRODUTO column changes. CODIGO_PRODUTO is still selected on its
                    // own, so callers have the code in both label modes.
                    produtoView = "(PRO.CODIGO || ' - ' || PRO.DESCRICAO)";
                }
            }
            catch { }

            // This is the same query text as GetPorIDPedido, run asynchronously. Keep the two
            // identical, including the DISTINCT that collapses the ETAPAPROCESSO rows.
            return await SelectAsync<ItemPedido>(@"SELECT DISTINCT IP.IDITEMPEDIDO AS IDITEMPEDIDO, 
                                                                               IP.IDPEDIDO AS IDPEDIDO, 
                                                                               TP.IDTABELADEPRECO AS IDTABELADEPRECO, 
                                                                               TP.DESCRICAO AS ITEMTABELADEPRECO,
                                                                               IP.IDITEMTABELADEPRECO AS IDITEMTABELADEPRECO, 
                                                                               IP.VALORITEMTABELAPRECO AS VALORITEMTABELAPRECO, 
                                                                               IP.VALORLIQUIDOUNITARIO AS VALORLIQUIDOUNITARIO, 
                                                                               COALESCE(IP.VALORLIQUIDOUNITARIOVENDEDOR, IP.VALORLIQUIDOUNITARIO) AS VALORLIQUIDOUNITARIOVENDEDOR, 
                                                                               IP.VALORFRETEUNITARIO AS VALORFRETEUNITARIO,
                                                                               (IP.VALORLIQUIDOUNITARIO) AS VALORITEMUNITARIO,
                                                                               IP.QUANTIDADE AS QUANTIDADE,

                                                                               --CASE COALESCE(CDP.REPROCESSARPRECOBASEVENCIMENTOS, 0) 
                                                                                 --WHEN 1 THEN ((IP.VALORLIQUIDOUNITARIO) * IP.QUANTIDADE)
                                                                                 --ELSE ((IP.VALORLIQUIDOUNITARIO) * IP.QUANTIDADE) 
                                                                               --END AS TOTAL,

                                                                               (IP.VALORLIQUIDOUNITARIO) * IP.QUANTIDADE AS TOTAL,
                                                                               ((COALESCE(IP.VALORLIQUIDOUNITARIO, IP.VALORITEMTABELAPRECO + IP.VALORPOSTERGACAOANTECIPACAO + IP.VALORFRETEUNITARIO + IP.VALORACRESCIMO) ) * IP.QUANTIDADE) AS TOTALSEMDESCONTO,
                                                                               IP.IDFILIALENTREGA AS IDFILIALENTREGA, 
                                                                               L.DESCRICAO AS FILIALENTREGA,
                                                                               IP.DATAENTREGA AS DATAENTREGA, 
                                                                               IP.OBSERVACAO AS OBSERVACAO, 
                                                                               PRO.IDPRODUTO AS IDPRODUTO, 
                                                                               PRO.CODIGO AS CODIGO_PRODUTO,
                                                                               " + produtoView + @" AS PRODUTO, 
                                                                               PRO.PESO AS PESO,
                                                                               (PRO.PESO * IP.QUANTIDADE) AS PESO_TOTAL,
                                                                               PRO.VOLUMECUBICO AS VOLUME,
                                                                               (PRO.VOLUMECUBICO * IP.QUANTIDADE) AS VOLUME_TOTAL,
                                                                               PRO.TIPOFRETE AS TIPOFRETE,
                                                                               (COALESCE(PRO.INDUSTRIALIZADO, 0) = 1) AS INDUSTRIALIZADO,
                                                                               UM.SIGLA AS SIGLA, 
                                                                               IP.VALORDESCONTO AS VALORDESCONTO, 
                                                                               IP.PERCENTUALDESCONTO AS PERCENTUALDESCONTO,
                                                                               IP.PERCENTUALDESCONTOFORNECEDOR AS PERCENTUALDESCONTOFORNECEDOR,
                                                                               IP.PERCENTUALDESCONTOADICIONAL AS PERCENTUALDESCONTOADICIONAL,
                                                                               IP.PERCENTUALDESCONTOPONTUALIDADE AS PERCENTUALDESCONTOPONTUALIDADE,
                                                                               IP.VALORCOMISSAO AS VALORCOMISSAO, 
                                                                               IP.PERCENTUALCOMISSAO AS PERCENTUALCOMISSAO, 
                                                                               S.IDSAFRA AS IDSAFRA, 
                                                                               S.DESCRICAO AS SAFRA,
                                                                               IP.ORIGEM AS ORIGEM,
                                                                               IP.QUANTIDADEEXPEDIDA AS QUANTIDADEEXPEDIDA,
                                                                               IP.VOLUMEEXPEDIDO AS VOLUMEEXPEDIDO,
                                                                               CAST(0 AS NUMERIC(15,3)) AS DESCONTOMAXIMO,
                                                                               PED.CODIGO AS PEDIDO_CODIGO,
                                                                               IP.VALORPREMIACAO AS VALORPREMIACAO,
                                                                               IP.PERCENTUALPREMIACAO AS PERCENTUALPREMIACAO,
                                                                               IP.PERCENTUALPREMIACAOITEMTABELADEPRECO AS PERCENTUALPREMIACAOITEMTABELADEPRECO,
                                                                               IP.VALORPREMIACAOITEMTABELADEPRECO AS VALORPREMIACAOITEMTABELADEPRECO,
                                                                               IP.IDAGENTE AS IDAGENTE,
                                                                               AG.NOME AS AGENTE,
                                                                               IP.VALORCOMISSAOAGENTE AS VALORCOMISSAOAGENTE,
                                                                               CASE 
                                                                                 WHEN PR.IDPROCESSO IS NOT NULL 
                                                                                  AND ((IP.PERCENTUALPREMIACAO > IP.PERCENTUALPREMIACAOITEMTABELADEPRECO) OR 
                                                                                       (IP.VALORPREMIACAO > IP.VALORPREMIACAOITEMTABELADEPRECO)) THEN 1 
                                                                                 ELSE 0
                                                                               END AS BLOQUEADO_POR_PREMIACAO,
                                                                               CASE WHEN COALESCE(IP.VALORFRETEUNITARIO, 0) = 0 THEN 0 ELSE 1 END AS SOMENTELEITURA,
                                                                               PRO.IDFILIALORIGEM,
                                                                               LO.DESCRICAO AS FILIALORIGEM,
                                                                               CASE 
                                                                                 WHEN IP.VALORLIQUIDOUNITARIOVENDEDOR <> IP.VALORLIQUIDOUNITARIO THEN 1
                                                                                 ELSE 0
                                                                               END PRECOBASEREPROCESSADO,
                                                                               IP.VALORDESCONTOUNITARIO,
                                                                               IP.VALORPOSTERGACAOANTECIPACAO,
                                                                               IP.TAXAPOSTERGACAOANTECIPACAO,
                                                                               IP.VALORACRESCIMO
                                                                 FROM ITEMPEDIDO IP
                                                                INNER JOIN PEDIDO PED USING(IDPEDIDO)
                                                                INNER JOIN CONDICAODEPAGAMENTO CDP USING(IDCONDICAODEPAGAMENTO)
                                                                INNER JOIN PRODUTO PRO USING(IDPRODUTO)
                                                                INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = PRO.IDUNIDADEDEMEDIDAVENDA
                                                                INNER JOIN FILIAL F ON F.IDFILIAL = IP.IDFILIALENTREGA
                                                                INNER JOIN LOCAL L ON L.IDLOCAL = F.IDLOCAL
                                                                 LEFT JOIN ITEMTABELADEPRECO ITP USING(IDITEMTABELADEPRECO) 
                                                                 LEFT JOIN TABELADEPRECO TP USING(IDTABELADEPRECO) 
                                                                 LEFT JOIN SAFRA S ON S.IDSAFRA = IP.IDSAFRA
                                                                 LEFT JOIN AGENTE AG USING(IDAGENTE)
                                                                 LEFT JOIN PROCESSO PR ON PR.IDPROCESSO = (SELECT CAST(VALOR AS NUMERIC(18,0)) 
                                                                                                             FROM CONFIGURACOES 
                                                                                                            WHERE CHAVE = 'PARAM_IDPROCESSO_APROVACAOPEDIDOS')
                                                                 LEFT JOIN ETAPAPROCESSO EP ON EP.IDPROCESSO = PR.IDPROCESSO
                                                                 LEFT JOIN FILIAL FO ON FO.IDFILIAL = PRO.IDFILIALORIGEM
                                                                 LEFT JOIN LOCAL LO ON LO.IDLOCAL = FO.IDLOCAL
                                                                WHERE IP.IDPEDIDO = ?", idPedido);
        }

        /// <summary>
        /// Busca ItemPedido por IdPedido e IdProduto
        /// </summary>
        /// <param name="idPedido">ID do Pedido</param>
        /// <param name="idProduto">ID do Produto</param>
        /// <returns>List ItemPedido</returns>
        public List<ItemPedido> findItemPedidoPorPedidoEProduto(long idPedido, long idProduto)
        {
            // Starts from the plain description, which is what this reader returns whenever the
            // parameter does not switch the label.
            string produtoView = "PRO.DESCRICAO";
            // As in the other readers, any exception from the parameter lookup is swallowed and
            // the query still runs with the default label.
            try
            {
                // A NULL parameter value is turned into "0" before the comparison, so a missing
                // parameter behaves the same as an explicit "0".
                if ((DCParametro.getParameterValue("EXIBIR_CODIGO_DESCRICAO_PRODUTO") ?? "0") == "1")
                {
                    // With code 123 and description "Seed", this reader labels the product "123 -
                    // Seed", the same as the list readers.
                    produtoView = "(PRO.CODIGO || ' - ' || PRO.DESCRICAO)";
                }
            }
            catch { }

            // This is the same query as GetPorIDPedido with a product filter added. Several rows
            // come back when the order holds the product on more than one item.
            var query = @"SELECT DISTINCT IP.IDITEMPEDIDO AS IDITEMPEDIDO, 
                                                                               IP.IDPEDIDO AS IDPEDIDO, 
                                                                               TP.IDTABELADEPRECO AS IDTABELADEPRECO, 
                                                                               TP.DESCRICAO AS ITEMTABELADEPRECO,
                                                                               IP.IDITEMTABELADEPRECO AS IDITEMTABELADEPRECO, 
                                                                               IP.VALORITEMTABELAPRECO AS VALORITEMTABELAPRECO, 
                                                                               IP.VALORLIQUIDOUNITARIO AS VALORLIQUIDOUNITARIO, 
                                                                               COALESCE(IP.VALORLIQUIDOUNITARIOVENDEDOR, IP.VALORLIQUIDOUNITARIO) AS VALORLIQUIDOUNITARIOVENDEDOR, 
                                                                               IP.VALORFRETEUNITARIO AS VALORFRETEUNITARIO,
                                                                               (IP.VALORLIQUIDOUNITARIO) AS VALORITEMUNITARIO,
                                                                               IP.QUANTIDADE AS QUANTIDADE,

                                                                               --CASE COALESCE(CDP.REPROCESSARPRECOBASEVENCIMENTOS, 0) 
                                                                                 --WHEN 1 THEN ((IP.VALORLIQUIDOUNITARIO) * IP.QUANTIDADE)
                                                                                 --ELSE ((IP.VALORLIQUIDOUNITARIO) * IP.QUANTIDADE) 
                                                                               --END AS TOTAL,

                                                                               (IP.VALORLIQUIDOUNITARIO) * IP.QUANTIDADE AS TOTAL,
                                                                               ((COALESCE(IP.VALORLIQUIDOUNITARIO, IP.VALORITEMTABELAPRECO + IP.VALORPOSTERGACAOANTECIPACAO + IP.VALORFRETEUNITARIO + IP.VALORACRESCIMO) ) * IP.QUANTIDADE) AS TOTALSEMDESCONTO,
                                                                               IP.IDFILIALENTREGA AS IDFILIALENTREGA, 
                                                                               L.DESCRICAO AS FILIALENTREGA,
                                                                               IP.DATAENTREGA AS DATAENTREGA, 
                                                                               IP.OBSERVACAO AS OBSERVACAO, 
                                                                               PRO.IDPRODUTO AS IDPRODUTO, 
                                                                               PRO.CODIGO AS CODIGO_PRODUTO,
                                                                               " + produtoView + @" AS PRODUTO, 
                                                                               PRO.PESO AS PESO,
                                                                               (PRO.PESO * IP.QUANTIDADE) AS PESO_TOTAL,
                                                                               PRO.VOLUMECUBICO AS VOLUME,
                                                                               (PRO.VOLUMECUBICO * IP.QUANTIDADE) AS VOLUME_TOTAL,
                                                                               PRO.TIPOFRETE AS TIPOFRETE,
                                                                               (COALESCE(PRO.INDUSTRIALIZADO, 0) = 1) AS INDUSTRIALIZADO,
                                                                               UM.SIGLA AS SIGLA, 
                                                                               IP.VALORDESCONTO AS VALORDESCONTO, 
                                                                               IP.PERCENTUALDESCONTO AS PERCENTUALDESCONTO,
                                                                               IP.PERCENTUALDESCONTOFORNECEDOR AS PERCENTUALDESCONTOFORNECEDOR,
                                                                               IP.PERCENTUALDESCONTOADICIONAL AS PERCENTUALDESCONTOADICIONAL,
                                                                               IP.PERCENTUALDESCONTOPONTUALIDADE AS PERCENTUALDESCONTOPONTUALIDADE,
                                                                               IP.VALORCOMISSAO AS VALORCOMISSAO, 
                                                                               IP.PERCENTUALCOMISSAO AS PERCENTUALCOMISSAO, 
                                                                               S.IDSAFRA AS IDSAFRA, 
                                                                               S.DESCRICAO AS SAFRA,
                                                                               IP.ORIGEM AS ORIGEM,
                                                                               IP.QUANTIDADEEXPEDIDA AS QUANTIDADEEXPEDIDA,
                                                                               IP.VOLUMEEXPEDIDO AS VOLUMEEXPEDIDO,
                                                                               CAST(0 AS NUMERIC(15,3)) AS DESCONTOMAXIMO,
                                                                               PED.CODIGO AS PEDIDO_CODIGO,
                                                                               IP.VALORPREMIACAO AS VALORPREMIACAO,
                                                                               IP.PERCENTUALPREMIACAO AS PERCENTUALPREMIACAO,
                                                                               IP.PERCENTUALPREMIACAOITEMTABELADEPRECO AS PERCENTUALPREMIACAOITEMTABELADEPRECO,
                                                                               IP.VALORPREMIACAOITEMTABELADEPRECO AS VALORPREMIACAOITEMTABELADEPRECO,
                                                                               IP.IDAGENTE AS IDAGENTE,
                                                                               AG.NOME AS AGENTE,
                                                                               IP.VALORCOMISSAOAGENTE AS VALORCOMISSAOAGENTE,
                                                                               CASE 
                                                                                 WHEN PR.IDPROCESSO IS NOT NULL 
                                                                                  AND ((IP.PERCENTUALPREMIACAO > IP.PERCENTUALPREMIACAOITEMTABELADEPRECO) OR 
                                                                                       (IP.VALORPREMIACAO > IP.VALORPREMIACAOITEMTABELADEPRECO)) THEN 1 
                                                                                 ELSE 0
                                                                               END AS BLOQUEADO_POR_PREMIACAO,
                                                                               CASE WHEN COALESCE(IP.VALORFRETEUNITARIO, 0) = 0 THEN 0 ELSE 1 END AS SOMENTELEITURA,
                                                                               PRO.IDFILIALORIGEM,
                                                                               LO.DESCRICAO AS FILIALORIGEM,
                                                                               CASE 
                                                                                 WHEN IP.VALORLIQUIDOUNITARIOVENDEDOR <> IP.VALORLIQUIDOUNITARIO THEN 1
                                                                                 ELSE 0
                                                                               END PRECOBASEREPROCESSADO,
                                                                               IP.VALORDESCONTOUNITARIO,
                                                                               IP.VALORPOSTERGACAOANTECIPACAO,
                                                                               IP.TAXAPOSTERGACAOANTECIPACAO,
                                                                               IP.VALORACRESCIMO
                                                                 FROM ITEMPEDIDO IP
                                                                INNER JOIN PEDIDO PED USING(IDPEDIDO)
                                                                INNER JOIN CONDICAODEPAGAMENTO CDP USING(IDCONDICAODEPAGAMENTO)
                                                                INNER JOIN PRODUTO PRO USING(IDPRODUTO)
                                                                INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = PRO.IDUNIDADEDEMEDIDAVENDA
                                                                INNER JOIN FILIAL F ON F.IDFILIAL = IP.IDFILIALENTREGA
                                                                INNER JOIN LOCAL L ON L.IDLOCAL = F.IDLOCAL
                                                                 LEFT JOIN ITEMTABELADEPRECO ITP USING(IDITEMTABELADEPRECO) 
                                                                 LEFT JOIN TABELADEPRECO TP USING(IDTABELADEPRECO) 
                                                                 LEFT JOIN SAFRA S ON S.IDSAFRA = IP.IDSAFRA
                                                                 LEFT JOIN AGENTE AG USING(IDAGENTE)
                                                                 LEFT JOIN PROCESSO PR ON PR.IDPROCESSO = (SELECT CAST(VALOR AS NUMERIC(18,0)) 
                                                                                                             FROM CONFIGURACOES 
                                                                                                            WHERE CHAVE = 'PARAM_IDPROCESSO_APROVACAOPEDIDOS')
                                                                 LEFT JOIN ETAPAPROCESSO EP ON EP.IDPROCESSO = PR.IDPROCESSO
                                                                 LEFT JOIN FILIAL FO ON FO.IDFILIAL = PRO.IDFILIALORIGEM
                                                                 LEFT JOIN LOCAL LO ON LO.IDLOCAL = FO.IDLOCAL
                                                                WHERE IP.IDPEDIDO = ? AND PRO.IDPRODUTO = ?";

            // The arguments follow the placeholders: order ID, then product ID.
            return Select<ItemPedido>(query, new object[] { idPedido, idProduto });
        }

        /// <summary>
        /// Busca ItemPedido por IdItemPedido
        /// </summary>
        /// <param name="idItemPedido">ID do ItemPedido</param>
        /// <returns>ItemPedido</returns>
        public ItemPedido GetPorID(long idItemPedido)
        {
            // Same product label rule as in GetPorIDPedido.
            string produtoView = "PRO.DESCRICAO";
            // GetPorID reads the parameter on every call. A change to
            // EXIBIR_CODIGO_DESCRICAO_PRODUTO applies to the next lookup without rebuilding the
            // repository.
            try
            {
                // Exact match on "1", as in the list readers, so a single item and the list show
                // the same label for the same product.
                if ((DCParametro.getParameterValue("EXIBIR_CODIGO_DESCRICAO_PRODUTO") ?? "0") == "1")
                {
                    // The spliced label replaces only PRODUTO. The extra columns this query adds,
                    // such as EMBALAGEM and QUANTIDADEFRACAO, come straight from PRODUTO whatever
                    // the label mode.
                    produtoView = "(PRO.CODIGO || ' - ' || PRO.DESCRICAO)";
                }
            }
            catch { }
            // This query differs from the list queries. TOTALSEMDESCONTO is always table price +
            // deferral/advance + freight + surcharge times quantity and ignores the net price, so
            // the same item can show different values. For example, net 9, table 10, deferral 0.5,
            // freight 1, surcharge 0 and quantity 4 give 46 here but 36 in the list. It also
            // returns fraction quantity, packaging, and the sale, order, professional and payment
            // types with their descriptions. Those four joins are LEFT, so an item without them is
            // still found. The INNER JOINs still apply, so an item whose product, payment
            // condition or delivery branch chain is missing gives null even though its row exists.
            // DISTINCT collapses the ETAPAPROCESSO rows as in the list query.
            return Select<ItemPedido>(@"SELECT DISTINCT IP.IDITEMPEDIDO AS IDITEMPEDIDO, 
                                                                         IP.IDPEDIDO AS IDPEDIDO, 
                                                                         TP.IDTABELADEPRECO AS IDTABELADEPRECO, 
                                                                         TP.DESCRICAO AS ITEMTABELADEPRECO,
                                                                         IP.IDITEMTABELADEPRECO AS IDITEMTABELADEPRECO, 
                                                                         IP.VALORITEMTABELAPRECO AS VALORITEMTABELAPRECO, 
                                                                         IP.VALORLIQUIDOUNITARIO AS VALORLIQUIDOUNITARIO, 
                                                                         COALESCE(IP.VALORLIQUIDOUNITARIOVENDEDOR, IP.VALORLIQUIDOUNITARIO) AS VALORLIQUIDOUNITARIOVENDEDOR, 
                                                                         IP.VALORFRETEUNITARIO AS VALORFRETEUNITARIO,
                                                                         (IP.VALORLIQUIDOUNITARIO) AS VALORITEMUNITARIO,
                                                                         IP.QUANTIDADE AS QUANTIDADE, 

                                                                         --CASE COALESCE(CDP.REPROCESSARPRECOBASEVENCIMENTOS, 0) 
                                                                         --  WHEN 1 THEN ((IP.VALORLIQUIDOUNITARIO + IP.VALORFRETEUNITARIO) * IP.QUANTIDADE)
                                                                         --  ELSE ((IP.VALORLIQUIDOUNITARIO + IP.VALORFRETEUNITARIO) * IP.QUANTIDADE) 
                                                                         --END AS TOTAL,

                                                                         (IP.VALORLIQUIDOUNITARIO) * IP.QUANTIDADE AS TOTAL,

                                                                         --((COALESCE(IP.VALORLIQUIDOUNITARIO, IP.VALORITEMTABELAPRECO + IP.VALORPOSTERGACAOANTECIPACAO + IP.VALORFRETEUNITARIO + IP.VALORACRESCIMO) ) * IP.QUANTIDADE) AS TOTALSEMDESCONTO,
                                                                         (
                                                                           (
                                                                              IP.VALORITEMTABELAPRECO + IP.VALORPOSTERGACAOANTECIPACAO + IP.VALORFRETEUNITARIO + IP.VALORACRESCIMO
                                                                           ) * IP.QUANTIDADE
                                                                         ) AS TOTALSEMDESCONTO,

                                                                         IP.IDFILIALENTREGA AS IDFILIALENTREGA, 
                                                                         L.DESCRICAO AS FILIALENTREGA,
                                                                         IP.DATAENTREGA AS DATAENTREGA, 
                                                                         IP.OBSERVACAO AS OBSERVACAO, 
                                                                         PRO.IDPRODUTO AS IDPRODUTO, 
                                                                         PRO.CODIGO AS CODIGO_PRODUTO,
                                                                         " + produtoView + @" AS PRODUTO, 
                                                                         PRO.PESO AS PESO,
                                                                         (PRO.PESO * IP.QUANTIDADE) AS PESO_TOTAL,
                                                                         PRO.VOLUMECUBICO AS VOLUME,
                                                                         (PRO.VOLUMECUBICO * IP.QUANTIDADE) AS VOLUME_TOTAL,
                                                                         PRO.TIPOFRETE AS TIPOFRETE,
                                                                         (COALESCE(PRO.INDUSTRIALIZADO, 0) = 1) AS INDUSTRIALIZADO,
                                                                         UM.SIGLA AS SIGLA, 
                                                                         IP.VALORDESCONTO AS VALORDESCONTO, 
                                                                         IP.PERCENTUALDESCONTO AS PERCENTUALDESCONTO,
                                                                         IP.PERCENTUALDESCONTOFORNECEDOR AS PERCENTUALDESCONTOFORNECEDOR,
                                                                         IP.PERCENTUALDESCONTOADICIONAL AS PERCENTUALDESCONTOADICIONAL,
                                                                         IP.PERCENTUALDESCONTOPONTUALIDADE AS PERCENTUALDESCONTOPONTUALIDADE,
                                                                         IP.VALORCOMISSAO AS VALORCOMISSAO, 
                                                                         IP.PERCENTUALCOMISSAO AS PERCENTUALCOMISSAO, 
                                                                         S.IDSAFRA AS IDSAFRA, 
                                                                         S.DESCRICAO AS SAFRA,
                                                                         IP.ORIGEM AS ORIGEM,
                                                                         IP.QUANTIDADEEXPEDIDA AS QUANTIDADEEXPEDIDA,
                                                                         IP.VOLUMEEXPEDIDO AS VOLUMEEXPEDIDO,
                                                                         CAST(0 AS NUMERIC(15,3)) AS DESCONTOMAXIMO,
                                                                         PED.CODIGO AS PEDIDO_CODIGO,
                                                                         IP.VALORPREMIACAO AS VALORPREMIACAO,
                                                                         IP.PERCENTUALPREMIACAO AS PERCENTUALPREMIACAO,
                                                                         IP.PERCENTUALPREMIACAOITEMTABELADEPRECO AS PERCENTUALPREMIACAOITEMTABELADEPRECO,
                                                                         IP.VALORPREMIACAOITEMTABELADEPRECO AS VALORPREMIACAOITEMTABELADEPRECO,
                                                                         IP.IDAGENTE AS IDAGENTE,
                                                                         AG.NOME AS AGENTE,
                                                                         IP.VALORCOMISSAOAGENTE AS VALORCOMISSAOAGENTE,
                                                                         CASE 
                                                                           WHEN PR.IDPROCESSO IS NOT NULL 
                                                                            AND ((IP.PERCENTUALPREMIACAO > IP.PERCENTUALPREMIACAOITEMTABELADEPRECO) OR 
                                                                                 (IP.VALORPREMIACAO > IP.VALORPREMIACAOITEMTABELADEPRECO)) THEN 1 
                                                                           ELSE 0
                                                                         END AS BLOQUEADO_POR_PREMIACAO,
                                                                         CASE WHEN COALESCE(IP.VALORFRETEUNITARIO, 0) = 0 THEN 0 ELSE 1 END AS SOMENTELEITURA,
                                                                         PRO.IDFILIALORIGEM,
                                                                         PRO.QUANTIDADEFRACAO AS QUANTIDADEFRACAO,
                                                                         LO.DESCRICAO AS FILIALORIGEM,
                                                                         CASE 
                                                                           WHEN IP.VALORLIQUIDOUNITARIOVENDEDOR <> IP.VALORLIQUIDOUNITARIO THEN 1
                                                                           ELSE 0
                                                                         END PRECOBASEREPROCESSADO,
                                                                         PRO.EMBALAGEM,
                                                                         IP.VALORDESCONTOUNITARIO,
                                                                         IP.VALORPOSTERGACAOANTECIPACAO,
                                                                         IP.TAXAPOSTERGACAOANTECIPACAO,
                                                                         IP.VALORACRESCIMO,
                                                                         IP.IDTIPODEVENDA,
                                                                         TDV.DESCRICAO AS DESCRICAOTIPODEVENDA,
                                                                         IP.DATAPREVISAOENTREGA,
                                                                         IP.IDTIPODEORDEM,
                                                                         TDO.DESCRICAO AS DESCRICAOTIPODEORDEM,
                                                                         IP.IDTIPODEPROFISSIONAL,
                                                                         TDPRO.DESCRICAO AS DESCRICAOTIPODEPROFISSIONAL,
                                                                         IP.NUMERODOPROJETO,
                                                                         IP.NOMEDOPROFISSIONAL,
                                                                         IP.IDTIPODEPAGAMENTO,
                                                                         TDP.DESCRICAO AS DESCRICAOTIPODEPAGAMENTO,
                                                                         IP.RECEITUARIOAGRONOMICO
                                                           FROM ITEMPEDIDO IP
                                                          INNER JOIN PEDIDO PED USING(IDPEDIDO)
                                                          INNER JOIN CONDICAODEPAGAMENTO CDP USING(IDCONDICAODEPAGAMENTO)
                                                          INNER JOIN PRODUTO PRO USING(IDPRODUTO)
                                                          INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = PRO.IDUNIDADEDEMEDIDAVENDA
                                                          INNER JOIN FILIAL F ON F.IDFILIAL = IP.IDFILIALENTREGA
                                                          INNER JOIN LOCAL L ON L.IDLOCAL = F.IDLOCAL
                                                           LEFT JOIN ITEMTABELADEPRECO ITP USING(IDITEMTABELADEPRECO) 
                                                           LEFT JOIN TABELADEPRECO TP USING(IDTABELADEPRECO) 
                                                           LEFT JOIN SAFRA S ON S.IDSAFRA = IP.IDSAFRA
                                                           LEFT JOIN AGENTE AG USING(IDAGENTE)
                                                           LEFT JOIN PROCESSO PR ON PR.IDPROCESSO = (SELECT CAST(VALOR AS NUMERIC(18,0)) 
                                                                                                       FROM CONFIGURACOES 
                                                                                                      WHERE CHAVE = 'PARAM_IDPROCESSO_APROVACAOPEDIDOS')
                                                           LEFT JOIN ETAPAPROCESSO EP ON EP.IDPROCESSO = PR.IDPROCESSO
                                                           LEFT JOIN FILIAL FO ON FO.IDFILIAL = PRO.IDFILIALORIGEM
                                                           LEFT JOIN LOCAL LO ON LO.IDLOCAL = FO.IDLOCAL
                                                           LEFT JOIN TIPODEVENDA TDV ON TDV.IDTIPODEVENDA = IP.IDTIPODEVENDA
                                                           LEFT JOIN TIPODEORDEM TDO ON TDO.IDTIPODEORDEM = IP.IDTIPODEORDEM
                                                           LEFT JOIN TIPODEPROFISSIONAL TDPRO ON TDPRO.IDTIPODEPROFISSIONAL = IP.IDTIPODEPROFISSIONAL
                                                           LEFT JOIN TIPODEPAGAMENTO TDP ON TDP.IDTIPODEPAGAMENTO = IP.IDTIPODEPAGAMENTO
                                                          WHERE IP.IDITEMPEDIDO = ?", idItemPedido).FirstOrDefault();
        }

        /// <summary>
        /// Busca a quantidade de itens de um padido
        /// </summary>
        /// <param name="idPedido">ID do Pedido</param>
        /// <returns>Int</returns>
        public int countItensPorPedido(long idPedido)
        {
            // Counts ITEMPEDIDO rows directly, without the joins of the list queries, so it
            // includes items those queries drop. An unknown order gives 0.
            var query = @"SELECT COUNT(IDITEMPEDIDO)
                                               FROM ITEMPEDIDO 
                                              WHERE IDPEDIDO = ?";

            // COUNT always returns one row, so the scalar is a number even for an order with no
            // items. COUNT(IDITEMPEDIDO) leaves out rows whose ID is NULL.
            return ExecuteScalar<int>(query, idPedido);
        }

        /// <summary>
        /// Valida se existe um item no pedido
        /// </summary>
        /// <param name="idPedido">ID do Pedido</param>
        /// <param name="idItemPedido">ID do itemPedido</param>
        /// <param name="idProduto">ID do produto</param>
        /// <returns>Bool</returns>
        public bool ExisteItemPedido(long idPedido, long idItemPedido, long idProduto)
        {
            // Returns true when another item of the same order already carries this product. The
            // item being saved is excluded by its own ID, so editing it never matches itself. No
            // matching row gives 0 and so false.
            var query = @"SELECT 1 
                                          FROM ITEMPEDIDO 
                                         WHERE IDPEDIDO = ? 
                                           AND IDITEMPEDIDO <> ?
                                           AND IDPRODUTO = ?";

            // SELECT 1 gives one row per duplicate, and the scalar takes the first value, so two
            // duplicates still give 1 and true. For example, order 7 with item 42 being edited and
            // item 43 already holding product 9 gives true. A new item whose ID is in no row is
            // compared with every item of the order.
            return ExecuteScalar<int>(query, new object[] { idPedido, idItemPedido, idProduto }) > 0;
        }

        #endregion

        #region METODOS COM OBJETOS       

        /// <summary>
        /// Salvar o ItemPedido
        /// </summary>
        /// <param name="itemPedido">Objeto ItemPedido</param>
        /// <returns>Bool</returns>
        public bool Salvar(ItemPedido itemPedido)
        {
            // Only dates before today's date are rejected; any time on today passes, and a null
            // date skips the check. This check runs before the rate scaling and the write, so a
            // rejected call leaves both the object and the table unchanged.
            if (itemPedido.dataEntrega != null && itemPedido.dataEntrega.Value < Contexto.Instance.DataHoraAtual.Date)
            {
                // The message is queued for display instead of thrown. A caller that sees false
                // must read the validation messages to learn why.
                RegraGeral.AddMensagemValidacao("A Data de Entrega do item não pode ser anterior à data de hoje.");
                // Returns before any SQL runs, so neither the existence probe nor the write
                // happens for a rejected date.
                return false;
            }

            // Starting from Edicao means any non-zero scalar from the probe below keeps the update
            // path. Only an exact 0 switches to insertion.
            var tipoOperacao = DCTipoOperacao.Edicao;

            // Whether the row exists, not the ID value, chooses insert or update. When there is no
            // row the scalar comes back 0.
            if (ExecuteScalar<int>(@"SELECT 1 FROM ITEMPEDIDO WHERE IDITEMPEDIDO = ?", itemPedido.idItemPedido) == 0)
                tipoOperacao = DCTipoOperacao.Insercao;

            // The order of this list is the INSERT column order, one value per placeholder. The
            // UPDATE reuses the same list with the first entry moved to the end. A new column must
            // therefore go at the same position in this list, the INSERT columns, the VALUES
            // placeholders and the SET clause.
            List<Object> parms = new List<Object>();
            // The INSERT takes IDITEMPEDIDO from this value instead of leaving it to the table, so
            // a new item must carry its ID before Salvar is called.
            parms.Add(itemPedido.idItemPedido);
            // The net unit price drives TOTAL and VALORITEMUNITARIO in the readers. When it is not
            // NULL, it also takes the place of the summed prices in the list readers'
            // TOTALSEMDESCONTO.
            parms.Add(itemPedido.valorLiquidoUnitario);
            // The readers compare this with the net unit price to set PRECOBASEREPROCESSADO. Net 9
            // with vendor 9.5 gives 1, and equal values give 0. When it is NULL, the readers show
            // the net price in its place and the flag reads 0, because a NULL comparison falls to
            // ELSE.
            parms.Add(itemPedido.valorLiquidoUnitarioVendedor);
            // Quantity multiplies the net price, weight and volume on read. A product weighing 2.5
            // with quantity 4 shows PESO_TOTAL 10, and a NULL quantity makes all three totals
            // NULL.
            parms.Add(itemPedido.quantidade);
            // The full date and time are stored. VerificaDataEntrega later reads it back through
            // DATE(), which keeps only the day for its comparisons.
            parms.Add(itemPedido.dataEntrega);
            parms.Add(itemPedido.observacao);
            // IDPEDIDO is also in the SET clause. An update therefore writes whatever order ID the
            // object holds, and can move the item to a different order.
            parms.Add(itemPedido.idPedido);
            // Salvar itself does not compare products within the order. ExisteItemPedido is the
            // check for a product already present on another item, and it has to run before the
            // save.
            parms.Add(itemPedido.idProduto);
            // The discount value and the percentages that follow are stored as given. The readers
            // return them unchanged and use none of them in TOTAL, which comes only from net price
            // times quantity.
            parms.Add(itemPedido.valorDesconto);
            parms.Add(itemPedido.percentualDesconto);
            parms.Add(itemPedido.percentualDescontoFornecedor);
            parms.Add(itemPedido.percentualDescontoAdicional);
            parms.Add(itemPedido.percentualDescontoPontualidade);
            // Stored as given, next to the financed flag that is converted to 1 or 0 further down
            // the list.
            parms.Add(itemPedido.percentualFinanciamento);
            // Stored as given, next to the exchange flag that is converted to 1 or 0 further down
            // the list.
            parms.Add(itemPedido.percentualTroca);
            // Item commission fields are stored unchanged. They are kept apart from the agent
            // commission value bound later in the list.
            parms.Add(itemPedido.valorComissao);
            parms.Add(itemPedido.percentualComissao);
            // The readers INNER JOIN FILIAL and LOCAL on this value. A stored branch ID with no
            // matching rows still counts in countItensPorPedido and ExisteItemPedido, but the item
            // does not appear in the lists or in GetPorID.
            parms.Add(itemPedido.idFilialEntrega);
            // The readers take IDSAFRA from the SAFRA join, not from ITEMPEDIDO. A stored season
            // ID with no SAFRA row therefore comes back as NULL together with the SAFRA
            // description.
            parms.Add(itemPedido.idSafra);
            // -1 is treated like null and stored as NULL. The LEFT JOIN to ITEMTABELADEPRECO then
            // finds no row, so the price table ID and description come back NULL on read.
            parms.Add((itemPedido.idItemTabelaDePreco == null || itemPedido.idItemTabelaDePreco == -1) ? (decimal?)null : (decimal)itemPedido.idItemTabelaDePreco.Value);
            // The table price lives on ITEMPEDIDO itself, so it is still stored and read back when
            // the price table item above is written as NULL.
            parms.Add(itemPedido.valorItemTabelaPreco);
            // Origin is stored and read back unchanged by every list and single-item reader.
            parms.Add(itemPedido.origem);
            // Shipped quantity and shipped volume are stored as given. The readers return them
            // without comparing them to the ordered quantity.
            parms.Add(itemPedido.quantidadeExpedida);
            parms.Add(itemPedido.volumeExpedido);
            // The readers flag BLOQUEADO_POR_PREMIACAO when this award value exceeds the table
            // award value, and only if the approval process in CONFIGURACOES matches a PROCESSO
            // row.
            parms.Add(itemPedido.valorPremiacao);
            // Compared with the table award percentage for the same flag. A percentage of 5
            // against a table percentage of 4 gives 1, and a NULL on either side makes that
            // comparison unknown, so it adds nothing to the flag.
            parms.Add(itemPedido.percentualPremiacao);
            // The ceiling that the award value is compared against. Both award pairs go into one
            // OR, so exceeding either one is enough to set the flag.
            parms.Add(itemPedido.valorPremiacaoItemTabelaDePreco);
            parms.Add(itemPedido.percentualPremiacaoItemTabelaDePreco);
            // IDAGENTE is read back from ITEMPEDIDO, while the agent name comes from a LEFT JOIN.
            // An unknown agent ID therefore keeps its ID and shows a NULL name.
            parms.Add(itemPedido.idAgente);
            parms.Add(itemPedido.valorComissaoAgente);
            // A nonzero freight sets SOMENTELEITURA to 1 on read. Freight 2.5 gives 1, and 0 or
            // NULL give 0. Freight is also one term of GetPorID's undiscounted total.
            parms.Add(itemPedido.valorFreteUnitario);
            // Booleans are stored as 1 and 0.
            parms.Add(itemPedido.financiado ? 1 : 0);
            // The exchange flag is converted the same way as the financed flag, so it never goes
            // to the database as NULL.
            parms.Add(itemPedido.troca ? 1 : 0);
            // The bank or cooperative ID is stored as given. No reader in this repository joins it
            // to another table.
            parms.Add(itemPedido.idBancoCooperativa);
            parms.Add(itemPedido.valorDescontoUnitario);
            // One of the terms summed for TOTALSEMDESCONTO. Because it is summed with plain +, a
            // NULL here makes that sum NULL wherever the sum is used.
            parms.Add(itemPedido.valorPostergacaoAntecipacao);
            // The rate is stored multiplied by 100; a value of 0.015 is written as 1.5. The
            // passed object keeps its fraction, so saving it again writes the same rate.
            parms.Add(itemPedido.taxaPostergacaoAntecipacao * 100);
            // The surcharge is the last term of the price sum behind TOTALSEMDESCONTO. With table
            // 10, deferral 0.5, freight 1 and surcharge 2, the unit sum is 13.5.
            parms.Add(itemPedido.valorAcrescimo);
            // Freight distance is stored as given.
            parms.Add(itemPedido.DistanciaFrete);
            // The financing modality ID is stored as given, beside the financing percentage and
            // the financed flag.
            parms.Add(itemPedido.idModalidadeFinanciamento);
            // This fills the TIPODEORDEM column, which is separate from IDTIPODEORDEM further
            // down. GetPorID joins the order-type description on IDTIPODEORDEM only.
            parms.Add(itemPedido.TipoDeOrdem);
            // This fills IDEMBALAGEM on the item. GetPorID's EMBALAGEM column comes from PRODUTO,
            // not from this value.
            parms.Add(itemPedido.IDEmbalagem);
            // The billing document type ID is stored as given.
            parms.Add(itemPedido.IDTipoDocumentoCobranca);
            // Delivery type, route and contact are stored as given, and no reader in this
            // repository selects them back.
            parms.Add(itemPedido.TipoDeEntrega);
            parms.Add(itemPedido.Roteiro);
            parms.Add(itemPedido.Contato);
            // GetPorID reads this back with the TIPODEVENDA description through a LEFT JOIN, so an
            // unknown ID still returns the item, with a NULL description.
            parms.Add(itemPedido.IDTipoDeVenda);
            // The forecast delivery date is separate from dataEntrega. Neither Salvar's date check
            // nor VerificaDataEntrega looks at it.
            parms.Add(itemPedido.DataPrevisaoEntrega);
            // GetPorID reads this back and uses it to join the TIPODEORDEM description.
            parms.Add(itemPedido.IDTipoDeOrdem);
            // GetPorID uses this ID to join the professional-type description, again as a LEFT
            // JOIN.
            parms.Add(itemPedido.IDTipoDeProfissional);
            // The name goes before the project number here, matching NOMEDOPROFISSIONAL then
            // NUMERODOPROJETO in both INSERT and SET. Swapping these two lines would store each
            // value in the other's column.
            parms.Add(itemPedido.NomeDoProfissional);
            parms.Add(itemPedido.NumeroDoProjeto);
            // GetPorID uses the payment type ID to fetch DESCRICAOTIPODEPAGAMENTO through a LEFT
            // JOIN.
            parms.Add(itemPedido.IDTipoDePagamento);
            // The agronomic prescription is stored as given and returned only by GetPorID.
            parms.Add(itemPedido.ReceituarioAgronomico);
            // The month/year delivery field is kept apart from dataEntrega, and neither date check
            // in this class reads it.
            parms.Add(itemPedido.dataEntregaMesAno);
            // This is the last of the 56 values. In the update path, the item ID is appended after
            // it to fill the WHERE placeholder.
            parms.Add(itemPedido.quinzena);

            // tipoOperacao holds Edicao or Insercao depending on the probe above, and each case
            // returns its own result.
            switch (tipoOperacao)
            {
                // Taken when the probe found no row with this ID, including the case where the
                // object's ID was never stored.
                case DCTipoOperacao.Insercao:
                    // The 56 columns follow the order of parms, one column for each value.
                    var queryInsert = @"INSERT 
                                      INTO ITEMPEDIDO (IDITEMPEDIDO, 
                                                       VALORLIQUIDOUNITARIO, 
                                                       VALORLIQUIDOUNITARIOVENDEDOR, 
                                                       QUANTIDADE, 
                                                       DATAENTREGA, 
                                                       OBSERVACAO, 
                                                       IDPEDIDO, 
                                                       IDPRODUTO, 
                                                       VALORDESCONTO, 
                                                       PERCENTUALDESCONTO,
                                                       PERCENTUALDESCONTOFORNECEDOR,
                                                       PERCENTUALDESCONTOADICIONAL,
                                                       PERCENTUALDESCONTOPONTUALIDADE, 
                                                       PERCENTUALFINANCIAMENTO,
                                                       PERCENTUALTROCA,
                                                       VALORCOMISSAO, 
                                                       PERCENTUALCOMISSAO, 
                                                       IDFILIALENTREGA, 
                                                       IDSAFRA, 
                                                       IDITEMTABELADEPRECO, 
                                                       VALORITEMTABELAPRECO, 
                                                       ORIGEM, 
                                                       QUANTIDADEEXPEDIDA, 
                                                       VOLUMEEXPEDIDO,
                                                       VALORPREMIACAO,
                                                       PERCENTUALPREMIACAO,
                                                       VALORPREMIACAOITEMTABELADEPRECO,
                                                       PERCENTUALPREMIACAOITEMTABELADEPRECO,
                                                       IDAGENTE,
                                                       VALORCOMISSAOAGENTE,
                                                       VALORFRETEUNITARIO,
                                                       FINANCIADO,
                                                       TROCA,
                                                       IDBANCOCOOPERATIVA,
                                                       VALORDESCONTOUNITARIO,
                                                       VALORPOSTERGACAOANTECIPACAO,
                                                       TAXAPOSTERGACAOANTECIPACAO,
                                                       VALORACRESCIMO,
                                                       DISTANCIAFRETE,
                                                       IDMODALIDADEFINANCIAMENTO,
                                                       TIPODEORDEM,
                                                       IDEMBALAGEM,
                                                       IDTIPODOCUMENTOCOBRANCA,
                                                       TIPODEENTREGA,
                                                       ROTEIRO,
                                                       CONTATO,
                                                       IDTIPODEVENDA,
                                                       DATAPREVISAOENTREGA,
                                                       IDTIPODEORDEM,
                                                       IDTIPODEPROFISSIONAL,
                                                       NOMEDOPROFISSIONAL,
                                                       NUMERODOPROJETO,
                                                       IDTIPODEPAGAMENTO,
                                                       RECEITUARIOAGRONOMICO,
                                                       DATAENTREGAMESANO,
                                                       QUINZENA)
                                    VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
                    // True only when the insert reports at least one affected row. Unlike the date
                    // rule, a false result here adds no validation message.
                    return Insert(queryInsert, parms.ToArray(), true, true) > 0;

                // Taken when a row with this ID exists. Every listed column is overwritten from
                // the object, so a property left null sets its column to NULL, and nothing from
                // the stored row is kept.
                case DCTipoOperacao.Edicao:
                    // The ID leads the INSERT list but belongs to the WHERE clause here. It is
                    // taken off the front and appended after QUINZENA, so the remaining values
                    // line up with the SET columns.
                    var args = parms.ToArray().ToList<Object>();
                    // Removing the first entry drops the ID. The 56 values become 55, one for each
                    // SET column, starting with the net unit price.
                    args.RemoveAt(0);
                    // The appended value is read from the object again and is the same ID just
                    // removed. That makes 56 values again: 55 SET values plus the WHERE value.
                    args.Add(itemPedido.idItemPedido);

                    // The SET columns match parms without its first entry, in the same order.
                    var queryUpdate = @"UPDATE ITEMPEDIDO
                                        SET VALORLIQUIDOUNITARIO = ?, 
                                            VALORLIQUIDOUNITARIOVENDEDOR = ?, 
                                            QUANTIDADE = ?, 
                                            DATAENTREGA = ?, 
                                            OBSERVACAO = ?, 
                                            IDPEDIDO = ?, 
                                            IDPRODUTO = ?,
                                            VALORDESCONTO = ?, 
                                            PERCENTUALDESCONTO = ?,
                                            PERCENTUALDESCONTOFORNECEDOR = ?,
                                            PERCENTUALDESCONTOADICIONAL = ?,
                                            PERCENTUALDESCONTOPONTUALIDADE = ?,
                                            PERCENTUALFINANCIAMENTO = ?,
                                            PERCENTUALTROCA = ?,
                                            VALORCOMISSAO = ?, 
                                            PERCENTUALCOMISSAO = ?, 
                                            IDFILIALENTREGA = ?, 
                                            IDSAFRA = ?,  
                                            IDITEMTABELADEPRECO = ?, 
                                            VALORITEMTABELAPRECO = ?, 
                                            ORIGEM = ?, 
                                            QUANTIDADEEXPEDIDA = ?, 
                                            VOLUMEEXPEDIDO = ?,
                                            VALORPREMIACAO = ?,
                                            PERCENTUALPREMIACAO = ?,
                                            VALORPREMIACAOITEMTABELADEPRECO = ?,
                                            PERCENTUALPREMIACAOITEMTABELADEPRECO = ?,
                                            IDAGENTE = ?,
                                            VALORCOMISSAOAGENTE = ?,
                                            VALORFRETEUNITARIO = ?,
                                            FINANCIADO = ?,
                                            TROCA = ?,
                                            IDBANCOCOOPERATIVA = ?,
                                            VALORDESCONTOUNITARIO = ?,
                                            VALORPOSTERGACAOANTECIPACAO = ?,
                                            TAXAPOSTERGACAOANTECIPACAO = ?,
                                            VALORACRESCIMO = ?,
                                            DISTANCIAFRETE = ?,
                                            IDMODALIDADEFINANCIAMENTO = ?,
                                            TIPODEORDEM = ?,
                                            IDEMBALAGEM = ?,
                                            IDTIPODOCUMENTOCOBRANCA = ?,
                                            TIPODEENTREGA = ?,
                                            ROTEIRO = ?,
                                            CONTATO = ?,
                                            IDTIPODEVENDA = ?,
                                            DATAPREVISAOENTREGA = ?,
                                            IDTIPODEORDEM = ?,
                                            IDTIPODEPROFISSIONAL = ?,
                                            NOMEDOPROFISSIONAL = ?,
                                            NUMERODOPROJETO = ?,                                          
                                            IDTIPODEPAGAMENTO = ?,                                           
                                            RECEITUARIOAGRONOMICO = ?,
                                            DATAENTREGAMESANO = ?,
                                            QUINZENA = ?
                                      WHERE IDITEMPEDIDO = ?";
                    // True only when at least one row changed.
                    return Execute(queryUpdate, args.ToArray(), true) > 0;
            }

            return true;
        }

        /// <summary>
        /// Excluir ItemPedido
        /// </summary>
        /// <param name="ID">ID do Item</param>
        /// <returns>Bool</returns>
        public bool Excluir(long ID)
        {
            // The item's freight rows and the item itself are removed in one transaction. Freight
            // goes first, and a false result there aborts before the item is touched.
            // RegraPedido.pedido must be set, because its order ID limits the freight deletion.
            BeginTransaction();

            // BeginTransaction runs before this block, so only failures after it reach the
            // rollback. A null RegraPedido.pedido throws inside the block and is handled like any
            // other failure.
            try
            {
                // The thrown exception has no message of its own, so the validation message shown
                // is the generic default exception text.
                if (!Delete("PEDIDOFRETE", "IDITEMPEDIDO", "IDPEDIDO", ID, RegraPedido.pedido.idPedido))
                    throw new Exception();

                // Its result is not checked; only an exception from this call rolls back the
                // freight deletion.
                Delete("ITEMPEDIDO", "IDITEMPEDIDO", ID, true);

                // Commit comes only after both deletions. An exception from the commit itself also
                // goes to the rollback below.
                Commit(true);

                // True means that the freight step reported success and that nothing threw. How
                // many item rows were removed has no bearing on it.
                return true;
            }
            catch (Exception ex)
            {
                // Any failure undoes both deletions, adds the message for display and returns
                // false.
                Rollback();

                // The exception's own message is shown. For a null RegraPedido.pedido, that is the
                // runtime's null reference text.
                RegraGeral.AddMensagemValidacao(ex.Message);

                // Returns false after the rollback, so the caller sees the same result for a
                // failed freight step and for any exception.
                return false;
            }
        }

        /// <summary>
        /// Valida se a data de eNtrega do item é maior que a data inicial do atendimento
        /// </summary>
        /// <param name="itemPedido">Objeto ItemPedido</param>
        /// <returns>Bool</returns>
        public bool VerificaDataEntrega(ItemPedido itemPedido, bool CompararComADataAtual = false)
        {
            // An item with no delivery date always passes. If the item is not stored yet, has no
            // stored date, or the order is being repeated, the date only has to be today or later.
            // For a stored item the date must be on or after the attendance start, with the stored
            // delivery date used when the attendance has none. It must also be either today or
            // later (CompararComADataAtual) or on or after the stored delivery date. For example,
            // with a stored date of the 10th, an attendance start of the 5th and comparison
            // against the stored date, the 12th passes and the 9th fails.
            ItemPedido buscaItemDePedido = null;
            // A missing date passes here, just as Salvar skips its own date check when the date is
            // null.
            if (itemPedido.dataEntrega == null)
            {
                // No query runs for an item without a delivery date.
                return true;
            }

            // Returns the stored delivery date and the attendance start, with the stored delivery
            // date standing in when the start is NULL. Because of the INNER JOIN to ATENDIMENTO,
            // an order without a matching attendance returns no row and falls back to the
            // today-or-later rule.
            buscaItemDePedido = Select<ItemPedido>(@"SELECT ITEMPEDIDO.IDITEMPEDIDO, 
                                                    DATE(ITEMPEDIDO.DATAENTREGA) DATAENTREGA,
                                                    DATE(COALESCE(ATENDIMENTO.DATAINICIO, ITEMPEDIDO.DATAENTREGA)) DATAINICIO
                                               FROM ITEMPEDIDO
                                              INNER JOIN PEDIDO USING(IDPEDIDO)
                                              INNER JOIN ATENDIMENTO USING(IDATENDIMENTO)
                                              WHERE IDITEMPEDIDO = ?
                                                AND ITEMPEDIDO.DATAENTREGA IS NOT NULL", itemPedido.idItemPedido).FirstOrDefault();

            // The null check comes first, so RegraPedido.pedido is read only when a stored row was
            // found.
            if (buscaItemDePedido == null || RegraPedido.pedido.repetindoPedido)
            {
                // This rule reads today from Contexto, the same source Salvar uses, so both agree
                // for items not yet stored. Only the day is compared, so any time today passes.
                return itemPedido.dataEntrega.Value.Date >= Contexto.Instance.DataHoraAtual.Date;
            }

            // The flag picks what the proposed date is measured against: today, or the delivery
            // date already stored for this item.
            if (CompararComADataAtual)
            {
                // This branch reads today from MobileContext, not from Contexto. For example, with
                // today the 8th and an attendance start of the 5th, the 7th fails here and the 9th
                // goes on to the start-date check.
                if (itemPedido.dataEntrega.Value.Date >= MobileContext.Instance.DataHoraAtual.Date)
                {
                    // dataInicio always has a value here, because the query falls back to the
                    // stored delivery date, which its WHERE clause requires to be present.
                    return itemPedido.dataEntrega.Value.Date >= buscaItemDePedido.dataInicio.Value;
                }

                // A date before today fails whatever the attendance start is.
                return false;
            }
            else
            {
                // The delivery date can move later but not earlier than the stored date, and never
                // before the attendance start.
                if (itemPedido.dataEntrega.Value.Date >= buscaItemDePedido.dataEntrega.Value)
                {
                    // Both checks must pass. With a stored date of the 10th and an attendance
                    // start of the 12th, the 11th passes the first check but fails this one.
                    return itemPedido.dataEntrega.Value.Date >= buscaItemDePedido.dataInicio.Value;
                }

                // A date earlier than the stored delivery date fails without looking at the
                // attendance start.
                return false;
            }
        }

        /// <summary>
        /// Busca historico de itempedido
        /// </summary>
        /// <param name="idProduto">ID do Produto</param>
        /// <param name="idParceiro">ID do Parceiro</param>
        /// <returns>List ItemPedido</returns>
        public List<ItemPedido> findHistoricoPrecoProduto(long idProduto, long idParceiro, long idItemPedido)
        {
            // Only orders of the logged-in user for this customer and product are included.
            // Cancelled orders are left out, with NULL counting as not cancelled, and the item
            // being edited is never returned. The ordering and LIMIT 5 are passed to Select
            // separately, giving at most the five most recent orders by registration. DATACADASTRO
            // is returned as a date only, while the ordering uses the full stored value.
            var query = @"SELECT IP.IDITEMPEDIDO AS IDITEMPEDIDO,
                                               DATE(P.DATACADASTRO) AS DATACADASTRO,
                                               IP.VALORLIQUIDOUNITARIO AS VALORLIQUIDOUNITARIO
                                          FROM ITEMPEDIDO IP
                                         INNER JOIN PEDIDO P USING(IDPEDIDO)
                                         INNER JOIN ATENDIMENTO A USING(IDATENDIMENTO)
                                         WHERE COALESCE(P.CANCELADO, 0) = 0
                                           AND A.IDUSUARIO = ?
                                           AND IP.IDPRODUTO = ?
                                           AND A.IDPARCEIRO = ?
                                           AND IP.IDITEMPEDIDO <> ? ";

            // The arguments follow the placeholders: user, product, customer, then the excluded
            // item.
            return Select<ItemPedido>(query, new object[] { MobileContext.Instance.getIdUsuario(), idProduto, idParceiro, idItemPedido }, " ORDER BY P.DATACADASTRO DESC LIMIT 5");
        }

        #endregion
    }
}
