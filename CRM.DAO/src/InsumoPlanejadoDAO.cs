/*
 * Reads INSUMOPLANEJADO rows and joins each one with its PLANODEINSUMO, VINCULOIMOBILIARIO,
 * ATENDIMENTO, SAFRA, PRODUTO, product class, PROPRIEDADE and two units of measure, then maps the
 * rows into InsumoPlanejado. The three query methods share the same select list and joins. They
 * differ only in the filter, which is either one bound id or an inlined IN list, and in whether
 * they run synchronously or asynchronously. Each method first decides whether to add formatted
 * text columns, then builds the SQL, then binds and opens it. Every result is ordered by product
 * description.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Holds no state of its own. Each method creates its own ISQLQuery on TransactionDB and
    /// disposes it before returning.
    /// </summary>
    public class InsumoPlanejadoDAO : AbstractDAO<InsumoPlanejado>
    {
        /// <summary>
        /// Both arguments are optional and are only forwarded to AbstractDAO.
        /// </summary>
        public InsumoPlanejadoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Returns every INSUMOPLANEJADO of one plan, reading synchronously. The id is bound as a
        /// parameter, not written into the SQL text.
        /// </summary>
        public List<InsumoPlanejado> GetListInsumoPlanejadoPorPlanoSafra(long? IDPlanoSafra)
        {
            // The using block disposes the query after Open has produced the list.
            using(ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                string ColunasExtraSQL = String.Empty;
                // Only when ContextoWeb() is true are three display columns added, each a number
                // formatted as text and followed by a unit. In any other context the entity
                // receives just the raw numeric columns.
                if (Contexto.Instance.ContextoWeb())
                {
                    // TO_CHAR with the mask 999G999G990D00 pads to a fixed width with two
                    // decimals, and TRIM removes the leading spaces. For example, AREA 1500.5 with
                    // UMA.SIGLA 'ha' becomes '1,500.50 ha' under a locale using a comma group
                    // separator and a dot decimal. Concatenating with a null unit from an
                    // unmatched LEFT JOIN makes the whole column null. The trailing comma lets the
                    // fragment sit between two columns.
                    ColunasExtraSQL = @"TRIM(TO_CHAR(IP.NUMERODEUNIDADESDOPRODUTO, '999G999G990D00')) || ' ' || UMQ.DESCRICAO AS NUMERODEUNIDADESDOPRODUTOQTD, 
                                    TRIM(TO_CHAR(IP.QUANTIDADENECESSARIA, '999G999G990D00')) || ' ' || UMQ.DESCRICAO AS QUANTIDADENECESSARIAQTD, 
                                    TRIM(TO_CHAR(IP.AREA, '999G999G990D00')) || ' ' || UMA.SIGLA AS AREAUN, ";
                }
                else 
                {
                    // An empty fragment keeps the select list valid, because the fragment carries
                    // its own trailing comma.
                    ColunasExtraSQL = "";
                }
        
                // INNER JOINs drop a row whose plan, VINCULOIMOBILIARIO, ATENDIMENTO, SAFRA or
                // PRODUTO is missing. LEFT JOINs keep rows that lack a class, property or unit and
                // leave those columns null. A product with several PRODUTOCLASSE rows yields one
                // result row per class, so the same IDINSUMOPLANEJADO can appear more than once.
                // COALESCE gives QUANTIDADEFRACAO the value 1 when the product has none.
                oSQL.SQL = $@"SELECT IP.IDINSUMOPLANEJADO, 
                                        IP.IDPLANODEINSUMO,
                                        IP.IDPACOTEINSUMOS, 
                                        S.IDSAFRA,
                                        S.DESCRICAO SAFRA, 
                                        PROP.IDPROPRIEDADE,
                                        PROP.DESCRICAO PROPRIEDADE, 
                                        CDP.IDCLASSEDEPRODUTO,
                                        CDP.DESCRICAO CLASSEDEPRODUTO,
                                        P.IDPRODUTO, 
                                        P.CODIGO CODIGO_PRODUTO,
                                        P.DESCRICAO PRODUTO,
                                        P.IDUNIDADEDEMEDIDA IDUNIDADEDEMEDIDAPADRAO,
                                        P.IDUNIDADEDEMEDIDAVENDA,
                                        P.QUANTIDADEAPRESENTACAO,
                                        IP.NUMERODEUNIDADESDOPRODUTO, 
                                        {ColunasExtraSQL}
                                        IP.QUANTIDADEESTOQUE,
                                        IP.IDUNIDADEDEMEDIDAQTD,
                                        IP.QUANTIDADENECESSARIA, 
                                        UMQ.SIGLA UNIDADEDEMEDIDAQTD,
                                        IP.AREA, 
                                        IP.IDUNIDADEDEMEDIDAAREA,
                                        UMA.SIGLA UNIDADEDEMEDIDAAREA, 
                                        COALESCE(P.QUANTIDADEFRACAO, 1) AS QUANTIDADEFRACAO,
                                        QUANTIDADERECOMENDADA,
                                        ESTOQUENAPROPRIEDADE,
                                        ESTOQUEARETIRAR,
                                        IP.DATACADASTRO,
                                        DATAATUALIZACAO,
                                        VI.IDVINCULOIMOBILIARIO,
                                        IP.VALOR,
                                        IP.VALORTOTAL AS VALORTOTALINSUMO
                                   FROM INSUMOPLANEJADO IP
                                  INNER JOIN PLANODEINSUMO PDI USING(IDPLANODEINSUMO) 
                                  INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = PDI.IDVINCULOIMOBILIARIO
                                  INNER JOIN ATENDIMENTO A USING(IDATENDIMENTO) 
                                  INNER JOIN SAFRA S USING(IDSAFRA) 
                                  INNER JOIN PRODUTO P USING(IDPRODUTO)
                                   LEFT JOIN PRODUTOCLASSE CP USING(IDPRODUTO)
                                   LEFT JOIN CLASSEDEPRODUTO CDP USING(IDCLASSEDEPRODUTO)
                                   LEFT JOIN PROPRIEDADE PROP ON PROP.IDPROPRIEDADE = VI.IDPROPRIEDADE
                                   LEFT JOIN UNIDADEDEMEDIDA UMQ ON UMQ.IDUNIDADEDEMEDIDA = IP.IDUNIDADEDEMEDIDAQTD
                                   LEFT JOIN UNIDADEDEMEDIDA UMA ON UMA.IDUNIDADEDEMEDIDA = IP.IDUNIDADEDEMEDIDAAREA
                                 WHERE IP.IDPLANODEINSUMO = @IDPLANODEINSUMO
                                 ORDER BY P.DESCRICAO";

                // The value passed as IDPlanoSafra is compared with IP.IDPLANODEINSUMO.
                oSQL.ParamByName["IDPLANODEINSUMO"] = IDPlanoSafra;

                // Open receives the columns under the aliases above, such as CODIGO_PRODUTO and
                // VALORTOTALINSUMO, plus the formatted columns in web context.
                return oSQL.Open<InsumoPlanejado>();
            }
        }

        /// <summary>
        /// Runs the same query as GetListInsumoPlanejadoPorPlanoSafra, but for several plans in one
        /// asynchronous round trip. Rows of all plans come back in one list sorted by product
        /// description, not grouped by plan.
        /// </summary>
        public async Task<List<InsumoPlanejado>> GetListInsumoPlanejadoPorIdsPlanoSafraAsync(List<long> IDsPlanoSafra)
        {
            // The await sits inside the using block, so the query is not disposed until OpenAsync
            // has finished.
            using(ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                string ColunasExtraSQL = String.Empty;
                // Uses the same context check and fragment as the single-plan methods, so all
                // three fill the entity in the same way.
                if (Contexto.Instance.ContextoWeb()) 
                {
                    ColunasExtraSQL = @"TRIM(TO_CHAR(IP.NUMERODEUNIDADESDOPRODUTO, '999G999G990D00')) || ' ' || UMQ.DESCRICAO AS NUMERODEUNIDADESDOPRODUTOQTD, 
                                    TRIM(TO_CHAR(IP.QUANTIDADENECESSARIA, '999G999G990D00')) || ' ' || UMQ.DESCRICAO AS QUANTIDADENECESSARIAQTD, 
                                    TRIM(TO_CHAR(IP.AREA, '999G999G990D00')) || ' ' || UMA.SIGLA AS AREAUN, ";
                }
                else 
                {
                    ColunasExtraSQL = "";
                }

                // The ids are written into the text with string.Join, so [12, 40] becomes IN
                // (12,40). The list needs at least one id, because an empty list produces IN (),
                // which the database rejects. A null list makes string.Join throw before any SQL
                // runs.
                oSQL.SQL = $@"   SELECT IP.IDINSUMOPLANEJADO, 
                                        IP.IDPLANODEINSUMO,
                                        IP.IDPACOTEINSUMOS, 
                                        S.IDSAFRA,
                                        S.DESCRICAO SAFRA, 
                                        PROP.IDPROPRIEDADE,
                                        PROP.DESCRICAO PROPRIEDADE, 
                                        CDP.IDCLASSEDEPRODUTO,
                                        CDP.DESCRICAO CLASSEDEPRODUTO,
                                        P.IDPRODUTO, 
                                        P.CODIGO CODIGO_PRODUTO,
                                        P.DESCRICAO PRODUTO,
                                        P.IDUNIDADEDEMEDIDA IDUNIDADEDEMEDIDAPADRAO,
                                        P.IDUNIDADEDEMEDIDAVENDA,
                                        P.QUANTIDADEAPRESENTACAO,
                                        IP.NUMERODEUNIDADESDOPRODUTO, 
                                        {ColunasExtraSQL}
                                        IP.QUANTIDADEESTOQUE,
                                        IP.IDUNIDADEDEMEDIDAQTD,
                                        IP.QUANTIDADENECESSARIA, 
                                        UMQ.SIGLA UNIDADEDEMEDIDAQTD,
                                        IP.AREA, 
                                        IP.IDUNIDADEDEMEDIDAAREA,
                                        UMA.SIGLA UNIDADEDEMEDIDAAREA, 
                                        COALESCE(P.QUANTIDADEFRACAO, 1) AS QUANTIDADEFRACAO,
                                        QUANTIDADERECOMENDADA,
                                        ESTOQUENAPROPRIEDADE,
                                        ESTOQUEARETIRAR,
                                        IP.DATACADASTRO,
                                        DATAATUALIZACAO,
                                        VI.IDVINCULOIMOBILIARIO,
                                        IP.VALOR,
                                        IP.VALORTOTAL AS VALORTOTALINSUMO
                                   FROM INSUMOPLANEJADO IP
                                  INNER JOIN PLANODEINSUMO PDI USING(IDPLANODEINSUMO) 
                                  INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = PDI.IDVINCULOIMOBILIARIO
                                  INNER JOIN ATENDIMENTO A USING(IDATENDIMENTO) 
                                  INNER JOIN SAFRA S USING(IDSAFRA) 
                                  INNER JOIN PRODUTO P USING(IDPRODUTO)
                                   LEFT JOIN PRODUTOCLASSE CP USING(IDPRODUTO)
                                   LEFT JOIN CLASSEDEPRODUTO CDP USING(IDCLASSEDEPRODUTO)
                                   LEFT JOIN PROPRIEDADE PROP ON PROP.IDPROPRIEDADE = VI.IDPROPRIEDADE
                                   LEFT JOIN UNIDADEDEMEDIDA UMQ ON UMQ.IDUNIDADEDEMEDIDA = IP.IDUNIDADEDEMEDIDAQTD
                                   LEFT JOIN UNIDADEDEMEDIDA UMA ON UMA.IDUNIDADEDEMEDIDA = IP.IDUNIDADEDEMEDIDAAREA
                                 WHERE IP.IDPLANODEINSUMO IN ({string.Join(",", IDsPlanoSafra)})
                                 ORDER BY P.DESCRICAO";

                // No parameter is set here, since every filter value is already in the SQL text.
                return await oSQL.OpenAsync<InsumoPlanejado>(false);
            }
        }

        /// <summary>
        /// Asynchronous twin of GetListInsumoPlanejadoPorPlanoSafra, with the same SQL and the same
        /// single bound parameter.
        /// </summary>
        public async Task<List<InsumoPlanejado>> GetListInsumoPlanejadoPorPlanoSafraAsync(long? IDPlanoSafra)
        {
            // Awaiting inside the using keeps the query alive until the rows are read.
            using(ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                string ColunasExtraSQL = String.Empty;
                if (Contexto.Instance.ContextoWeb()) 
                {
                    ColunasExtraSQL = @"TRIM(TO_CHAR(IP.NUMERODEUNIDADESDOPRODUTO, '999G999G990D00')) || ' ' || UMQ.DESCRICAO AS NUMERODEUNIDADESDOPRODUTOQTD, 
                                    TRIM(TO_CHAR(IP.QUANTIDADENECESSARIA, '999G999G990D00')) || ' ' || UMQ.DESCRICAO AS QUANTIDADENECESSARIAQTD, 
                                    TRIM(TO_CHAR(IP.AREA, '999G999G990D00')) || ' ' || UMA.SIGLA AS AREAUN, ";
                }
                else 
                {
                    ColunasExtraSQL = "";
                }

                // Each of the three methods holds its own copy of this text. A column added to one
                // query is not seen by the others.
                oSQL.SQL = $@"   SELECT IP.IDINSUMOPLANEJADO, 
                                        IP.IDPLANODEINSUMO,
                                        IP.IDPACOTEINSUMOS, 
                                        S.IDSAFRA,
                                        S.DESCRICAO SAFRA, 
                                        PROP.IDPROPRIEDADE,
                                        PROP.DESCRICAO PROPRIEDADE, 
                                        CDP.IDCLASSEDEPRODUTO,
                                        CDP.DESCRICAO CLASSEDEPRODUTO,
                                        P.IDPRODUTO, 
                                        P.CODIGO CODIGO_PRODUTO,
                                        P.DESCRICAO PRODUTO,
                                        P.IDUNIDADEDEMEDIDA IDUNIDADEDEMEDIDAPADRAO,
                                        P.IDUNIDADEDEMEDIDAVENDA,
                                        P.QUANTIDADEAPRESENTACAO,
                                        IP.NUMERODEUNIDADESDOPRODUTO, 
                                        {ColunasExtraSQL}
                                        IP.QUANTIDADEESTOQUE,
                                        IP.IDUNIDADEDEMEDIDAQTD,
                                        IP.QUANTIDADENECESSARIA, 
                                        UMQ.SIGLA UNIDADEDEMEDIDAQTD,
                                        IP.AREA, 
                                        IP.IDUNIDADEDEMEDIDAAREA,
                                        UMA.SIGLA UNIDADEDEMEDIDAAREA, 
                                        COALESCE(P.QUANTIDADEFRACAO, 1) AS QUANTIDADEFRACAO,
                                        QUANTIDADERECOMENDADA,
                                        ESTOQUENAPROPRIEDADE,
                                        ESTOQUEARETIRAR,
                                        IP.DATACADASTRO,
                                        DATAATUALIZACAO,
                                        VI.IDVINCULOIMOBILIARIO,
                                        IP.VALOR,
                                        IP.VALORTOTAL AS VALORTOTALINSUMO
                                   FROM INSUMOPLANEJADO IP
                                  INNER JOIN PLANODEINSUMO PDI USING(IDPLANODEINSUMO) 
                                  INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = PDI.IDVINCULOIMOBILIARIO
                                  INNER JOIN ATENDIMENTO A USING(IDATENDIMENTO) 
                                  INNER JOIN SAFRA S USING(IDSAFRA) 
                                  INNER JOIN PRODUTO P USING(IDPRODUTO)
                                   LEFT JOIN PRODUTOCLASSE CP USING(IDPRODUTO)
                                   LEFT JOIN CLASSEDEPRODUTO CDP USING(IDCLASSEDEPRODUTO)
                                   LEFT JOIN PROPRIEDADE PROP ON PROP.IDPROPRIEDADE = VI.IDPROPRIEDADE
                                   LEFT JOIN UNIDADEDEMEDIDA UMQ ON UMQ.IDUNIDADEDEMEDIDA = IP.IDUNIDADEDEMEDIDAQTD
                                   LEFT JOIN UNIDADEDEMEDIDA UMA ON UMA.IDUNIDADEDEMEDIDA = IP.IDUNIDADEDEMEDIDAAREA
                                 WHERE IP.IDPLANODEINSUMO = @IDPLANODEINSUMO
                                 ORDER BY P.DESCRICAO";

                // IDPlanoSafra is matched against IP.IDPLANODEINSUMO, as in the synchronous
                // version.
                oSQL.ParamByName["IDPLANODEINSUMO"] = IDPlanoSafra;

                // Only this await separates the method from its synchronous counterpart.
                return await oSQL.OpenAsync<InsumoPlanejado>(false);
            }
        }
    }
}
