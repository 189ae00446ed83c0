using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.pedido;
using com.pelnedex.crm.domain.condicaopagamento;
using com.pelnedex.crm.domain.itemtabelapreco;
using com.pelnedex.crm.domain.pedido;

namespace com.pelnedex.crm.arquitetura.repository.pedido
{
    public partial class ItemPedidoMultiSelecaoRepository : Repository
    {
        /// <summary>
        /// Progress of the running class total: one step a price table.
        /// </summary>
        public ProgressoTarefa taskProdutos;

        public ProgressoTarefa getTotProdQuantidadeProgressBar(int quantidadeTabelas)
        {
            return new ProgressoTarefa(quantidadeTabelas);
        }

        /// <summary>
        /// The line value capped at the entry's maximum price: with a maximum set (above 0) and a
        /// unit value above it, the maximum times the quantity; otherwise the value as it is.
        /// </summary>
        public decimal validarPrecoMaximo(decimal valorTotal, decimal quantidade, ItemTabelaPreco item)
        {
            if (item != null && item.precoMaximo > 0 && quantidade > 0 && valorTotal / quantidade > item.precoMaximo)
                return item.precoMaximo * quantidade;

            return valorTotal;
        }

        /// <summary>
        /// The products the user may sell (one row a product) in the class or under it (0 = every
        /// class), from every branch. With pesquisaPorSimilaridade only the products that others
        /// name as their superior (similar) product.
        /// </summary>
        public async Task<List<ItemPedidoMultiSelecao>> findProdutosComTabelaPrecoEmTodasASFIliaisAsync(long idClasseProduto, DateTime dataAtendimento, bool pesquisaPorSimilaridade = false)
        {
            return await findProdutosComTabelaPreco(idClasseProduto, dataAtendimento, pesquisaPorSimilaridade, false, true);
        }

        /// <summary>
        /// As findProdutosComTabelaPrecoEmTodasASFIliaisAsync, for the user's branch only.
        /// carregarArquivos builds the work table of the user's products first (when missing or
        /// stale); without it the table is built only when the query finds it missing.
        /// </summary>
        public async Task<List<ItemPedidoMultiSelecao>> findProdutosComTabelaPrecoAsync(long idClasseProduto, DateTime dataAtendimento, bool pesquisaPorSimilaridade, bool carregarArquivos)
        {
            return await findProdutosComTabelaPreco(idClasseProduto, dataAtendimento, pesquisaPorSimilaridade, carregarArquivos, false);
        }

        private async Task<List<ItemPedidoMultiSelecao>> findProdutosComTabelaPreco(long idClasseProduto, DateTime dataAtendimento, bool pesquisaPorSimilaridade, bool carregarArquivos, bool todasAsFiliais)
        {
            if (carregarArquivos)
                await RegraPedidoMultiSelecao.CriaTabelaTemporariaProdutosVigentesPorUsuarioAsync();

            string sql = @"WITH RECURSIVE SUBCLASSES(IDCLASSEDEPRODUTO) AS (
                               SELECT ?
                               UNION
                               SELECT C.IDCLASSEDEPRODUTO
                                 FROM CLASSEDEPRODUTO C
                                INNER JOIN SUBCLASSES S ON C.IDCLASSEDEPRODUTOSUPERIOR = S.IDCLASSEDEPRODUTO)
                           SELECT TMP.IDPRODUTO AS IDPRODUTO,
                                  TMP.CODIGO AS CODIGOPRODUTO,
                                  TMP.DESCRICAO AS DESCRICAO,
                                  MIN(TMP.IDCLASSEDEPRODUTO) AS IDCLASSEPRODUTO,
                                  MIN(TMP.DESCRICAOCLASSEDEPRODUTO) AS DESCRICAOCLASSEDEPRODUTO
                             FROM TEMP_PRODUTOSVIGENTESPORUSUARIO TMP
                            WHERE TMP.IDUSUARIO = ?
                              AND (? = 1 OR TMP.IDFILIAL IS NULL OR TMP.IDFILIAL = ?)
                              AND (? = 0 OR TMP.IDCLASSEDEPRODUTO IN (SELECT IDCLASSEDEPRODUTO FROM SUBCLASSES))
                              AND (? = 0 OR EXISTS (SELECT 1 FROM PRODUTO P WHERE P.IDPRODUTOSUPERIOR = TMP.IDPRODUTO))
                              AND EXISTS (SELECT 1
                                            FROM PRAZOCONDICAODEPAGAMENTO PCP
                                           WHERE (PCP.IDCONDICAODEPAGAMENTO = TMP.IDCONDICAODEPAGAMENTO OR TMP.IDCONDICAODEPAGAMENTO = -1)
                                             AND (PCP.DATAVENCIMENTO IS NULL OR DATE(PCP.DATAVENCIMENTO) >= DATE(?)))
                            GROUP BY TMP.IDPRODUTO, TMP.CODIGO, TMP.DESCRICAO
                            ORDER BY TMP.DESCRICAO";

            object[] parametros = { idClasseProduto, MobileContext.Instance.getIdUsuario(), todasAsFiliais ? 1 : 0, MobileContext.Instance.getIdFilial(),
                                    idClasseProduto, pesquisaPorSimilaridade ? 1 : 0, dataAtendimento };

            return await SelectComTabelaTemporariaAsync(sql, parametros);
        }

        /// <summary>
        /// Product rows of the user's work table (one per product, payment term, price table and
        /// order item; a table built for a branch and billing site with one price table has one
        /// row a product, term -1, taken while any term is live and given as term 0, as the
        /// single-table class query does), valid on the date at the branch and, unless -1, billing
        /// site, with the quantity and discount already in the order (idPedidoMultiSelecao; 0 for
        /// none) and the table prices corrected by the term's percentage. filtro (SQL on TMP, with
        /// its values in parametrosFiltro) narrows the rows.
        /// </summary>
        public async Task<List<ItemPedidoMultiSelecao>> findLinhasProdutosTabelaPrecoAsync(long idPedidoMultiSelecao, long idFilial, long idLocalFaturamento, DateTime dataAtendimento,
                                                                                            string filtro, List<object> parametrosFiltro)
        {
            string descricao = "TMP.DESCRICAO";
            try
            {
                if ("1".Equals(DCParametro.getParameterValue("EXIBIR_CODIGO_DESCRICAO_PRODUTO")))
                    descricao = "TMP.CODIGO || ' - ' || TMP.DESCRICAO";
            }
            catch { }

            string sql = @"SELECT TMP.IDPRODUTO AS IDPRODUTO,
                                  TMP.CODIGO AS CODIGOPRODUTO,
                                  " + descricao + @" AS DESCRICAO,
                                  TMP.QUANTIDADEFRACAO AS QUANTIDADEFRACAOPRODUTO,
                                  TMP.IDITEMTABELADEPRECO AS IDITEMTABELADEPRECO,
                                  TMP.DESCRICAOTABELADEPRECO AS DESCRICAOTABELAPRECO,
                                  ROUND(TMP.PRECOITEMTABELADEPRECO * ((100+COALESCE(TMP.PERCENTUALCORRECAOCONDICAODEPAGAMENTO*1.0, 0))/100),3) AS PRECOTABELAPRECO,
                                  ROUND(TMP.PRECOMAXIMOTABELADEPRECO * ((100+COALESCE(TMP.PERCENTUALCORRECAOCONDICAODEPAGAMENTO*1.0, 0))/100),3) AS PRECOMAXIMOTABELADEPRECO,
                                  ROUND(TMP.PRECOMINIMOITEMTABELADEPRECO * ((100+COALESCE(TMP.PERCENTUALCORRECAOCONDICAODEPAGAMENTO*1.0, 0))/100),3) AS PRECOMINIMOTABELADEPRECO,
                                  TMP.DESCONTOMAXIMOTEMTABELADEPRECO AS DESCONTOMAXIMOTABELADEPRECO,
                                  MAX(TMP.IDCONDICAODEPAGAMENTO, 0) AS IDCONDICAODEPAGAMENTO,
                                  TMP.DESCRICAOCONDICAODEPAGAMENTO AS DESCRICAOCONDICAODEPAGAMENTO,
                                  IPMS.IDITEMPEDIDOMULTISELECAO AS IDITEMPEDIDOMULTISELECAO,
                                  COALESCE(IPMS.QUANTIDADE, 0) AS QUANTIDADE,
                                  COALESCE(IPMS.PERCENTUALDESCONTO, 0) AS PERCENTUALDESCONTO,
                                  TMP.IDCLASSEDEPRODUTO AS IDCLASSEPRODUTO,
                                  TMP.MAXIMODIASVENCIMENTO AS DIASDEVENCIMENTO,
                                  TMP.IDTABELADEPRECO AS IDTABELADEPRECO,
                                  TMP.DESCRICAOCLASSEDEPRODUTO AS DESCRICAOCLASSEDEPRODUTO,
                                  ? AS IDPEDIDOMULTISELECAO,
                                  TMP.IDFILIAISESTOQUEVENCIDO AS IDFILIAISESTOQUEVENCIDO,
                                  TMP.FINANCIAMENTOOBRIGATORIOCONDICAODEPAGAMENTO AS FINANCIAMENTOOBRIGATORIOCONDICAODEPAGAMENTO
                             FROM TEMP_PRODUTOSVIGENTESPORUSUARIO TMP
                             LEFT JOIN ITEMPEDIDOMULTISELECAO IPMS ON IPMS.IDITEMTABELADEPRECO = TMP.IDITEMTABELADEPRECO
                                                                  AND IPMS.IDCONDICAODEPAGAMENTO = TMP.IDCONDICAODEPAGAMENTO
                                                                  AND IPMS.IDPEDIDOMULTISELECAO = ?
                            WHERE TMP.IDUSUARIO = ?
                              AND (TMP.IDFILIAL IS NULL OR TMP.IDFILIAL = ?)
                              AND (? = -1 OR TMP.IDLOCAL IS NULL OR TMP.IDLOCAL = ?)
                              AND EXISTS (SELECT 1
                                            FROM PRAZOCONDICAODEPAGAMENTO PCP
                                           WHERE (PCP.IDCONDICAODEPAGAMENTO = TMP.IDCONDICAODEPAGAMENTO OR TMP.IDCONDICAODEPAGAMENTO = -1)
                                             AND (PCP.DATAVENCIMENTO IS NULL OR DATE(PCP.DATAVENCIMENTO) >= DATE(?)))
                              " + (filtro ?? "") + @"
                            GROUP BY TMP.IDPRODUTO, TMP.IDCONDICAODEPAGAMENTO, TMP.IDTABELADEPRECO, IPMS.IDITEMPEDIDOMULTISELECAO
                            ORDER BY TMP.DESCRICAO";

            List<object> parametros = new List<object> { idPedidoMultiSelecao, idPedidoMultiSelecao, MobileContext.Instance.getIdUsuario(), idFilial,
                                                         idLocalFaturamento, idLocalFaturamento, dataAtendimento };
            if (parametrosFiltro != null)
                parametros.AddRange(parametrosFiltro);

            return await SelectComTabelaTemporariaAsync(sql, parametros.ToArray(), idFilial, idLocalFaturamento);
        }

        /// <summary>
        /// Runs a query on TEMP_PRODUTOSVIGENTESPORUSUARIO, building the table (for the branch and
        /// billing site given, -1 for none) and running it once more when it is missing.
        /// </summary>
        private async Task<List<ItemPedidoMultiSelecao>> SelectComTabelaTemporariaAsync(string sql, object[] parametros, long idFilial = -1, long idLocal = -1)
        {
            try
            {
                return await SelectAsync<ItemPedidoMultiSelecao>(sql, parametros);
            }
            catch (Exception e)
            {
                if (!"no such table: TEMP_PRODUTOSVIGENTESPORUSUARIO".Equals(e.Message))
                    throw;

                await RegraPedidoMultiSelecao.CriaTabelaTemporariaProdutosVigentesPorUsuarioAsync(idFilial, idLocal);
                return await SelectAsync<ItemPedidoMultiSelecao>(sql, parametros);
            }
        }

        /// <summary>
        /// Start of the payment-term query of a delivery: the terms (CP) with the branch (IDFILIAL)
        /// and billing site (IDLOCAL) each is offered for (CONDICAOPAGAMENTOFILIAL), their mean and
        /// largest due-day counts (PRAZOMEDIO, DIASDEANTECIPACAOMAX); the billing site (L); its block
        /// at the term's branch (LOCALFATURAMENTOBLOQUEADO); and the billing site's account (CONTA:
        /// the partner's block, CLIENTEBLOQUEADO; the site it is billed through when another,
        /// IDCONTAFATURAMENTO; the site it takes its account from, IDCONTAFATURAMENTOLERDA). It
        /// ends inside CONTA's ON clause, so the caller can add to it, and holds no value.
        /// </summary>
        private string getSelectCondicaoDePagamentoEntrega()
        {
            return @"SELECT DISTINCT CP.*
                       FROM (SELECT C.*,
                                    CPF.IDFILIAL AS IDFILIAL,
                                    CPF.IDLOCALFATURAMENTO AS IDLOCAL,
                                    (SELECT AVG(COALESCE(PC.DIASDEVENCIMENTO, JULIANDAY(DATE(PC.DATAVENCIMENTO)) - JULIANDAY(CURRENT_DATE)))
                                       FROM PRAZOCONDICAODEPAGAMENTO PC
                                      WHERE PC.IDCONDICAODEPAGAMENTO = C.IDCONDICAODEPAGAMENTO) AS PRAZOMEDIO,
                                    (SELECT MAX(COALESCE(PC.DIASDEVENCIMENTO, JULIANDAY(DATE(PC.DATAVENCIMENTO)) - JULIANDAY(CURRENT_DATE)))
                                       FROM PRAZOCONDICAODEPAGAMENTO PC
                                      WHERE PC.IDCONDICAODEPAGAMENTO = C.IDCONDICAODEPAGAMENTO) AS DIASDEANTECIPACAOMAX
                               FROM CONDICAODEPAGAMENTO C
                              INNER JOIN CONDICAOPAGAMENTOFILIAL CPF ON CPF.IDCONDICAOPAGAMENTO = C.IDCONDICAODEPAGAMENTO) CP
                      INNER JOIN (SELECT LOCAL.*, LOCAL.IDLOCALREFERENCIA AS IDCONTAFATURAMENTOLERDA FROM LOCAL) L ON (L.IDLOCAL = CP.IDLOCAL)
                       LEFT JOIN (SELECT DISTINCT IDLOCAL,
                                         IDFILIAL,
                                         COALESCE(BLOQUEADO,0) AS LOCALBLOQUEADO
                                    FROM LOCALFILIALBLOQUEIO) LOCALFATURAMENTOBLOQUEADO ON (LOCALFATURAMENTOBLOQUEADO.IDLOCAL = L.IDLOCAL
                                                                                        AND LOCALFATURAMENTOBLOQUEADO.IDFILIAL = CP.IDFILIAL)
                      INNER JOIN (SELECT LC.IDLOCAL,
                                         PA.BLOQUEADO AS CLIENTEBLOQUEADO,
                                         CASE WHEN LC.IDLOCALCOBRANCA <> LC.IDLOCAL THEN LC.IDLOCALCOBRANCA END AS IDCONTAFATURAMENTO,
                                         LC.IDLOCALREFERENCIA AS IDCONTAFATURAMENTOLERDA
                                    FROM LOCAL LC
                                    LEFT JOIN PARCEIRO PA ON PA.IDPARCEIRO = LC.IDPARCEIRO) CONTA ON (CONTA.IDLOCAL = L.IDLOCAL)";
        }
    }
}
