/*
 * Reads partner–supplier participation records whose validity period overlaps a filter date range
 * and returns them as report rows. DadosRelatorio builds one SQL text in stages: the base query
 * with both dates written into it as yyyy-MM-dd literals, then optional partner, product-class and
 * harvest conditions, then the ordering. Each matching record comes back twice, once per view
 * label from a cross join, so the report can group the same data either by product class or by
 * supplier.
 */
using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.container;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Data access for the purchase-potential report; its one query method fills
    /// ContainerRelatorioPotencialDeCompra rows.
    /// </summary>
    public class RelatorioPotencialDeCompraDAO : AbstractDAO<ContainerRelatorioPotencialDeCompra>
    {
        /// <summary>
        /// Both arguments are optional and are passed unchanged to AbstractDAO, which holds the
        /// transaction and controller used by the query method.
        /// </summary>
        public RelatorioPotencialDeCompraDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        { }

        /// <summary>
        /// Returns every participation record valid at some point in the filter window, doubled per
        /// view and sorted. filtro must not be null. An empty Parceiro or ClasseDeProduto list, or
        /// a null Safra, applies no restriction for that field.
        /// </summary>
        public List<ContainerRelatorioPotencialDeCompra> DadosRelatorio(ContainerFiltroRelatorioPotencialDeCompra filtro)
        {
            // The query object is disposed when the block ends, after Open has produced the list.
            using (var lSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Date drops the time part, so the literal is a whole day, such as yyyy-MM-dd,
                // which the SQL DATE() call parses.
                var _dataInicio = filtro.DataInicio.Date.ToString("yyyy-MM-dd");
                var _dataFim = filtro.DataFim.Date.ToString("yyyy-MM-dd");

                // The supplier type comes from the link itself when it has one and falls back to
                // the supplier's own type. GRUPO and DESCRICAO swap per view: under
                // CLASSEDEPRODUTO the class is the group and the supplier the detail, and the
                // reverse under FORNECEDOR. The WHERE keeps a record if the window start or end
                // falls inside its validity, or if the window fully covers it. Example: validity
                // from day 10 to day 20 and a window from day 5 to day 25 matches only through the
                // third test.
                lSQL.SQL =
                $@"WITH VISOES AS (SELECT 'CLASSEDEPRODUTO' AS VISAO
                                              UNION
                                              SELECT 'FORNECEDOR' AS VISAO)
                              SELECT PARCEIROFORNECEDOR.IDPARCEIROFORNECEDOR,
                                     PARCEIRO.IDPARCEIRO,
                                     PARCEIRO.NOME AS PARCEIRO,
                                     TIPOFORNECEDOR.IDTIPOFORNECEDOR,
                                     TIPOFORNECEDOR.DESCRICAO AS TIPOFORNECEDOR,
                                     FORNECEDOR.IDFORNECEDOR,
                                     FORNECEDOR.DESCRICAO AS FORNECEDOR,
                                     CLASSEDEPRODUTO.IDCLASSEDEPRODUTO,
                                     CLASSEDEPRODUTO.DESCRICAO AS CLASSEDEPRODUTO,
                                     SAFRA.IDSAFRA,
                                     SAFRA.DESCRICAO AS SAFRA,
                                     PARCEIROFORNECEDOR.DATAINICIOVIGENCIA,
                                     PARCEIROFORNECEDOR.DATAFIMVIGENCIA,
                                     PARCEIROFORNECEDOR.PERCENTUALPARTICIPACAO,
                                     VISOES.VISAO,
                                     CASE VISOES.VISAO 
                                       WHEN 'CLASSEDEPRODUTO' THEN CLASSEDEPRODUTO.DESCRICAO 
                                       WHEN 'FORNECEDOR' THEN FORNECEDOR.DESCRICAO
                                     END AS GRUPO,
                                     CASE VISOES.VISAO 
                                       WHEN 'CLASSEDEPRODUTO' THEN FORNECEDOR.DESCRICAO
                                       WHEN 'FORNECEDOR' THEN CLASSEDEPRODUTO.DESCRICAO
                                     END AS DESCRICAO
                                FROM PARCEIROFORNECEDOR
                               INNER JOIN FORNECEDOR USING (IDFORNECEDOR)
                                LEFT JOIN TIPOFORNECEDOR ON TIPOFORNECEDOR.IDTIPOFORNECEDOR = COALESCE(PARCEIROFORNECEDOR.IDTIPOFORNECEDOR, FORNECEDOR.IDTIPOFORNECEDOR)
                               INNER JOIN PARCEIRO USING (IDPARCEIRO)
                                LEFT JOIN CLASSEDEPRODUTO USING (IDCLASSEDEPRODUTO)
                                LEFT JOIN SAFRA USING (IDSAFRA)
                               CROSS JOIN VISOES
                               WHERE (DATE('{_dataInicio}') BETWEEN DATAINICIOVIGENCIA AND DATAFIMVIGENCIA
                                    OR
                                    DATE('{_dataFim}') BETWEEN DATAINICIOVIGENCIA AND DATAFIMVIGENCIA
                                    OR( DATE('{_dataInicio}') <= DATAINICIOVIGENCIA AND DATE('{_dataFim}') >= DATAFIMVIGENCIA))";

                lSQL.ParamByName["DATAINICIO"] = filtro.DataInicio;
                lSQL.ParamByName["DATAFIM"] = filtro.DataFim;

                // Only a non-empty list adds a condition. The IDs are joined with commas, so
                // partners 3 and 7 give IN (3,7).
                if (filtro.Parceiro != null && filtro.Parceiro.Count > 0)
                {
                    lSQL.SQL += " AND PARCEIROFORNECEDOR.IDPARCEIRO IN (" + String.Join<long>(",", filtro.Parceiro.Select(p => p.IDParceiro)) + ")";
                }

                if (filtro.ClasseDeProduto != null && filtro.ClasseDeProduto.Count > 0)
                {
                    // Filters on the class stored on the link row, not on the joined table, with
                    // the same comma-joined list form.
                    lSQL.SQL += " AND PARCEIROFORNECEDOR.IDCLASSEDEPRODUTO IN (" + String.Join<long>(",", filtro.ClasseDeProduto.Select(c => c.IDClasseDeProduto)) + ")";
                }

                // A single harvest is matched through a bound parameter instead of an inlined
                // list.
                if (filtro.Safra != null)
                {
                    lSQL.SQL += " AND PARCEIROFORNECEDOR.IDSAFRA = @IDSAFRA ";
                    lSQL.ParamByName["IDSAFRA"] = filtro.Safra.IDSafra;
                }

                // Appended last because every filter above is added as trailing AND text; anything
                // added after ORDER BY would break the query.
                lSQL.SQL += " ORDER BY VISAO, GRUPO, DESCRICAO";

                // Maps each result row onto a container, so each record appears once per view in
                // the list.
                return lSQL.Open<ContainerRelatorioPotencialDeCompra>();
            }
        }
    }
}
