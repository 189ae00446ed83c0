/*
 * Reads payment conditions and products for the multi-selection order screen from the per-user
 * temporary table of current products, filtered by the logged-in user and branch taken from
 * MobileContext. BuscarCondicaoDePagamentoSelecionada returns payment conditions that have no
 * payment term due before the service date and no expired-stock branch list.
 * BuscarItemPedidoMultiSelecaoPorClasse returns products whose class sits three levels below a
 * given class, or, in similarity mode, the products referenced by their IDPRODUTOSUPERIOR. Both
 * methods share one recovery path: when SQLite reports the temporary table missing, they build it
 * through RegraPedidoMultiSelecao with -1, -1 and rerun the same query with the same parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.pedido;
using com.pelnedex.crm.domain.condicaopagamento;
using com.pelnedex.crm.domain.pedido;

namespace com.pelnedex.crm.arquitetura.repository.pedido
{
    public partial class ItemPedidoMultiSelecaoRepository : Repository
    {
        public async Task<List<CondicaoDePagamento>> BuscarCondicaoDePagamentoSelecionada(long idFilialEntrega, long idLocalFaturamento, DateTime dataAtendimento)
        {
            List<CondicaoDePagamento> lstCDP = null;
            /*filtrando pelos parametros desejados*/
            var usuarioFilter = new List<object>();
            // Temporary-table rows with a NULL branch or local match any value. A condition is
            // dropped if any of its terms has a due date earlier than the service date, compared
            // by date only, so a term due on the service date itself is kept. GROUP BY 1, 2 merges
            // duplicate rows per condition id and description, and SQLite takes
            // IDFILIAISESTOQUEVENCIDO from one row of each group.
            string sql = @"SELECT
                            TMP.IDCONDICAODEPAGAMENTO AS IDCONDICAODEPAGAMENTO,
                            TMP.DESCRICAOCONDICAODEPAGAMENTO AS DESCRICAO,
                            TMP.IDFILIAISESTOQUEVENCIDO AS IDFILIAISESTOQUEVENCIDO
                             FROM TEMP_PRODUTOSVIGENTESPORUSUARIO TMP
                            WHERE(TMP.IDUSUARIO = ?)
                                            AND(TMP.IDFILIAL IS NULL OR TMP.IDFILIAL = ?) AND(TMP.IDLOCAL IS NULL OR TMP.IDLOCAL = ?)
                                            AND(NOT EXISTS(SELECT IDCONDICAODEPAGAMENTO
                                                                                           FROM PRAZOCONDICAODEPAGAMENTO
                                                                                           WHERE DATAVENCIMENTO IS NOT NULL
                                                                                             AND DATE(DATAVENCIMENTO) < DATE(?)
                                                                                             AND IDCONDICAODEPAGAMENTO = TMP.IDCONDICAODEPAGAMENTO))
                              GROUP BY 1, 2";
            try
            {
                // The parameter order must follow the placeholders in the query: user, branch,
                // local, then date. The branch comes from the context, not from a method argument.
                usuarioFilter.Add(MobileContext.Instance.getIdUsuario());
                usuarioFilter.Add(MobileContext.Instance.getIdFilial());
                usuarioFilter.Add(idLocalFaturamento);
                usuarioFilter.Add(dataAtendimento);

                var lstTemp = await SelectAsync<CondicaoDePagamento>(sql, usuarioFilter.ToArray(), "");

                // A condition passes only when IDFILIAISESTOQUEVENCIDO is null or empty, so "3,7"
                // drops it. A null result from SelectAsync is returned as null.
                lstCDP = lstTemp != null ? lstTemp.Where(x => x.idFiliaisEstoqueVencido == null || x.idFiliaisEstoqueVencido == "").ToList() : null;
            }
            catch (Exception ex)
            {
                // The table is created only when the exception message matches this exact text.
                // Any other error is rethrown.
                if ("no such table: TEMP_PRODUTOSVIGENTESPORUSUARIO".Equals(ex.Message))
                {
                    /*criando a tabela temporaria do processo de analise de produtos vigentes*/
                    await RegraPedidoMultiSelecao.CriaTabelaTemporariaProdutosVigentesPorUsuarioAsync(-1, -1);

                    /*executando a busca novamente*/
                    var lstTemp = await SelectAsync<CondicaoDePagamento>(sql, usuarioFilter.ToArray(), "");

                    // This filter must stay identical to the one in the try block so that both
                    // paths return the same set.
                    lstCDP = lstTemp != null ? lstTemp.Where(x => x.idFiliaisEstoqueVencido == null || x.idFiliaisEstoqueVencido == "").ToList() : null;
                }

                else
                    throw ex;

            }

            // The result is null when the select returned null, and otherwise it may be empty.
            return lstCDP;
        }

        public async Task<List<ItemPedidoMultiSelecao>> BuscarItemPedidoMultiSelecaoPorClasse(long idClasseProduto, DateTime dataAtendimento, bool pesquisaPorSimilaridade)
        {
            List<ItemPedidoMultiSelecao> listRetorno = null;

            string campoDescricao = "TMP.DESCRICAO";
            try
            {
                // When the parameter equals "1", descriptions read like "P001 - Sample". Any
                // exception while reading the parameter is swallowed, leaving the plain
                // description.
                if ("1".Equals(DCParametro.getParameterValue("EXIBIR_CODIGO_DESCRICAO_PRODUTO", null, true)))
                {
                    campoDescricao = "TMP.CODIGO || ' - ' || TMP.DESCRICAO";
                }
            }
            catch
            {
            }

            var usuarioFilter = new List<object>();

            string sqlProdutos = string.Empty;

            // Similarity mode returns the IDPRODUTOSUPERIOR products read from PRODUTO. It ignores
            // campoDescricao and orders them by their own description.
            if (pesquisaPorSimilaridade)
            {
                // CDP is the row's class and CDP4 is its great-grandparent, so only items whose
                // class has three levels of ancestors can match idClasseProduto. The PCP join
                // keeps a row when at least one of its terms is undated or due on or after the
                // date. This differs from the first method, which drops a condition when any of
                // its terms has expired. DISTINCT removes the repeats the join produces.
                sqlProdutos = @"SELECT DISTINCT  
                                                 P.IDPRODUTO AS IDPRODUTO,
                                                 P.CODIGO AS CODIGOPRODUTO,
           	                                     P.DESCRICAO AS DESCRICAO
                                                 FROM PRODUTO P
                                                 WHERE P.IDPRODUTO IN (

                                                 SELECT DISTINCT  
                                                        P.IDPRODUTOSUPERIOR AS IDPRODUTO
                                                 FROM TEMP_PRODUTOSVIGENTESPORUSUARIO TMP
                                                 INNER JOIN PRODUTO P ON P.IDPRODUTO = TMP.IDPRODUTO
                                                 INNER JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = TMP.IDCLASSEDEPRODUTO              
                                                 INNER JOIN CLASSEDEPRODUTO CDP2 ON CDP2.IDCLASSEDEPRODUTO = CDP.IDCLASSEDEPRODUTOSUPERIOR              
                                                 INNER JOIN CLASSEDEPRODUTO CDP3 ON CDP3.IDCLASSEDEPRODUTO = CDP2.IDCLASSEDEPRODUTOSUPERIOR                       
                                                 INNER JOIN CLASSEDEPRODUTO CDP4 ON CDP4.IDCLASSEDEPRODUTO = CDP3.IDCLASSEDEPRODUTOSUPERIOR 
                                                 INNER JOIN PRAZOCONDICAODEPAGAMENTO PCP ON PCP.IDCONDICAODEPAGAMENTO = TMP.IDCONDICAODEPAGAMENTO 
                                                                                           AND (DATAVENCIMENTO IS NULL OR DATE(DATAVENCIMENTO) >= DATE(?))                         
                                                 WHERE (TMP.IDUSUARIO = ? 
                                                     AND (TMP.IDFILIAL IS NULL OR TMP.IDFILIAL = ?)) 
                                                     /*AND (NOT EXISTS (SELECT IDCONDICAODEPAGAMENTO
                                                                           FROM PRAZOCONDICAODEPAGAMENTO
                                                                           WHERE DATAVENCIMENTO IS NOT NULL
                                                                             AND DATE(DATAVENCIMENTO) < DATE(?)
                                                                             AND IDCONDICAODEPAGAMENTO = TMP.IDCONDICAODEPAGAMENTO))*/
                                                     AND CDP4.IDCLASSEDEPRODUTO = ? )
                                                     
                                                 ORDER BY P.DESCRICAO";
            }
            else
            {
                // ORDER BY DESCRICAO resolves to the output alias in SQLite. With the code prefix
                // enabled, rows therefore sort by the combined "code - description" text.
                sqlProdutos = @"SELECT DISTINCT  
                                                 TMP.IDPRODUTO AS IDPRODUTO,
                                                 TMP.CODIGO AS CODIGOPRODUTO,
           	                                     " + campoDescricao + @" AS DESCRICAO
                                             FROM TEMP_PRODUTOSVIGENTESPORUSUARIO TMP
                                             INNER JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = TMP.IDCLASSEDEPRODUTO              
                                             INNER JOIN CLASSEDEPRODUTO CDP2 ON CDP2.IDCLASSEDEPRODUTO = CDP.IDCLASSEDEPRODUTOSUPERIOR              
                                             INNER JOIN CLASSEDEPRODUTO CDP3 ON CDP3.IDCLASSEDEPRODUTO = CDP2.IDCLASSEDEPRODUTOSUPERIOR                       
                                             INNER JOIN CLASSEDEPRODUTO CDP4 ON CDP4.IDCLASSEDEPRODUTO = CDP3.IDCLASSEDEPRODUTOSUPERIOR
                                             INNER JOIN PRAZOCONDICAODEPAGAMENTO PCP ON PCP.IDCONDICAODEPAGAMENTO = TMP.IDCONDICAODEPAGAMENTO 
                                                                                           AND (DATAVENCIMENTO IS NULL OR DATE(DATAVENCIMENTO) >= DATE(?))                        
                                             WHERE (TMP.IDUSUARIO = ? 
                                                 AND (TMP.IDFILIAL IS NULL OR TMP.IDFILIAL = ?)) 
                                                 /*AND (NOT EXISTS (SELECT IDCONDICAODEPAGAMENTO
                                                                       FROM PRAZOCONDICAODEPAGAMENTO
                                                                       WHERE DATAVENCIMENTO IS NOT NULL
                                                                         AND DATE(DATAVENCIMENTO) < DATE(?)
                                                                         AND IDCONDICAODEPAGAMENTO = TMP.IDCONDICAODEPAGAMENTO))*/
                                                 AND CDP4.IDCLASSEDEPRODUTO = ?
                                             ORDER BY DESCRICAO";
            }

            try
            {
                // The date comes first here because its placeholder sits in the PCP join, ahead of
                // the WHERE clause. The order of the four parameters is date, user, branch, class.
                usuarioFilter.Add(dataAtendimento);
                usuarioFilter.Add(MobileContext.Instance.getIdUsuario());
                usuarioFilter.Add(MobileContext.Instance.getIdFilial());
                usuarioFilter.Add(idClasseProduto);

                listRetorno = await SelectAsync<ItemPedidoMultiSelecao>(sqlProdutos, usuarioFilter.ToArray(), "");
            }
            catch (Exception ex)
            {
                // This is the same missing-table recovery as in the condition query. The retry
                // reuses the filled usuarioFilter, which is why it is built before the select.
                if ("no such table: TEMP_PRODUTOSVIGENTESPORUSUARIO".Equals(ex.Message))
                {
                    /*criando a tabela temporaria do processo de analise de produtos vigentes*/
                    await RegraPedidoMultiSelecao.CriaTabelaTemporariaProdutosVigentesPorUsuarioAsync(-1, -1);

                    /*executando a busca novamente*/
                    listRetorno = await SelectAsync<ItemPedidoMultiSelecao>(sqlProdutos, usuarioFilter.ToArray(), "");
                }

                else
                    throw ex;

            }

            // Returns whatever SelectAsync produced, possibly empty, with no further filtering.
            return listRetorno;
        }
    }
}
