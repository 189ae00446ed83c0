/*
 * Reads and writes LOCALNOTAFISCAL data through an ISQLQuery created by
 * Contexto.Util.SQLQueryNewInstance on the DAO's TransactionDB, with each query object disposed by
 * its using block. GetProdutosEValores starts from a base SQL string, appends optional AND
 * filters, adds a single GROUP BY last and maps the rows to ContainerFaturamentoMensalCalculo. The
 * other methods load one record by key, list distinct operation types, insert into TIPOOPERACAO,
 * or search by invoice number with a bound parameter.
 */
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.container;

namespace CRM.DAO.dao
{
    public class LocalNotaFiscalDAO : AbstractDAO<Localnotafiscal>
    {
        public LocalNotaFiscalDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Sums VALOR per product and DATA, negating a row when a matching EXCECAOVENDAS entry has
        /// MUDARSINAL other than 0. Rows are dropped when the matching exception has DESCONSIDERAR
        /// other than 0, or when CANCELADO is 1, with a null CANCELADO counted as 0. For example, a
        /// 100 row whose operation type has MUDARSINAL = 1 and a 50 row with no exception give a
        /// sum of -100 + 50 = -50. The inner join on DISTINCT IDPRODUTO keeps only products with at
        /// least one class, without repeating a row once per class.
        /// </summary>
        public List<ContainerFaturamentoMensalCalculo> GetProdutosEValores(List<long> IDsClasses, long? IDRegistrante, long IDFilial, long IDForecastVersao, long? IDSafra, long? IDAreaDeNegocio)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The window runs from the date built by prefixing '01/' to the forecast model's
                // MESANOINICIO up to, but not including, the first day of the current month, so
                // the running month is left out. If the scalar subquery finds no row, the
                // comparison is against NULL and no rows match; if it finds more than one, the
                // database raises an error.
                oSQL.SQL = string.Format(@"SELECT LNF.IDPRODUTO, SUM(
	                                    CASE WHEN EV.TIPOOPERACAO IS NULL OR EV.MUDARSINAL = 0 THEN
		                                    LNF.VALOR
	                                    ELSE
		                                    LNF.VALOR * -1
	                                    END
	                                    ) AS VALOR,
                                        LNF.DATA
	                                    FROM LOCALNOTAFISCAL LNF
                                        INNER JOIN (SELECT DISTINCT IDPRODUTO FROM PRODUTOCLASSE) FC ON LNF.IDPRODUTO = FC.IDPRODUTO
                                        INNER JOIN PRODUTO P ON LNF.IDPRODUTO = P.IDPRODUTO
	                                    LEFT JOIN EXCECAOVENDAS EV ON LNF.TIPOOPERACAO = EV.TIPOOPERACAO
	                                WHERE (EV.TIPOOPERACAO IS NULL OR EV.DESCONSIDERAR = 0) AND COALESCE(LNF.CANCELADO, 0) <> 1 AND 
                                        LNF.DATA < DATE(DATE_TRUNC('month', CURRENT_DATE)) AND 
                                            LNF.DATA >= (select DATE('01/'||M.MESANOINICIO)
	                                            FROM FORECASTMODELO M 
		                                            INNER JOIN FORECAST F ON F.IDFORECASTMODELO = M.IDFORECASTMODELO
		                                            INNER JOIN FORECASTVERSAO V ON V.IDFORECAST = F.IDFORECAST AND V.IDFORECASTVERSAO = {0}) AND
	                                     LNF.IDFILIAL = {1} ", IDForecastVersao, IDFilial);
                // Every optional filter begins with AND and joins the IDFILIAL clause, so these
                // filters can come in any order, but all of them must be added before the GROUP
                // BY.
                if (IDSafra.HasValue)
                {
                    oSQL.SQL += string.Format(" AND LNF.IDSAFRA = {0} ", IDSafra);
                }
                // A null or empty list skips this filter. EXISTS tests class membership without
                // multiplying rows when a product is in several of the listed classes, so the sums
                // are not inflated.
                if (IDsClasses != null && IDsClasses.Count > 0)
                {
                    oSQL.SQL += " AND EXISTS (SELECT 1 FROM PRODUTOCLASSE PC WHERE PC.IDPRODUTO = LNF.IDPRODUTO AND PC.IDCLASSEDEPRODUTO IN (" + string.Join(", ", IDsClasses) + ")) ";
                }
                if (IDRegistrante.HasValue)
                {
                    oSQL.SQL += string.Format(" AND P.IDREGISTRANTE = {0} ", IDRegistrante);
                }
                if (IDAreaDeNegocio.HasValue)
                {
                    oSQL.SQL += string.Format(" AND LNF.IDAREADENEGOCIO = {0} ", IDAreaDeNegocio);
                }
                // This must stay the last fragment; grouping by LNF.DATA gives one row per product
                // per distinct date, not one per month.
                oSQL.SQL += " GROUP BY LNF.IDPRODUTO, LNF.DATA";
                return oSQL.Open<ContainerFaturamentoMensalCalculo>();
            }
        }

        public Localnotafiscal Get(long IDLocalNotaFiscal)
        {
            return GetGeneric(IDLocalNotaFiscal);
        }

        /// <summary>
        /// Only TIPOOPERACAO is selected, so each returned object stands for one distinct operation
        /// type found in LOCALNOTAFISCAL.
        /// </summary>
        public List<Localnotafiscal> GetLocalNotaFiscal_Seletor()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListVigentes(oSQL);
                return oSQL.Open<Localnotafiscal>();
            }
        }

        /// <summary>
        /// Public so other code can reuse the same statement on a query object it owns; it replaces
        /// any SQL already set.
        /// </summary>
        public void PreparaSQLGetListVigentes(ISQLQuery oSQL)
        {
            oSQL.SQL = "SELECT TIPOOPERACAO FROM LOCALNOTAFISCAL GROUP BY TIPOOPERACAO";
        }

        /// <summary>
        /// Writes to TIPOOPERACAO, not LOCALNOTAFISCAL, using the ID supplied by the caller;
        /// returns true only when exactly one row was affected.
        /// </summary>
        public bool Inserir(TipoOperacao tipoOperacao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"INSERT INTO TIPOOPERACAO (IDTIPOOPERACAO,
                                                 DESCRICAO)
                             VALUES (@IDTIPOOPERACAO,
                                     @DESCRICAO)";

                oSQL.ParamByName["IDTIPOOPERACAO"] = tipoOperacao.IDTipoOperacao;
                oSQL.ParamByName["DESCRICAO"] = tipoOperacao.Descricao;

                return oSQL.ExecSQL() == 1;
            }
        }

        /// <summary>
        /// Returns a list because several rows can share one invoice number; the LNF alias given to
        /// GetStringPersistableAttributes matches the FROM clause.
        /// </summary>
        public List<Localnotafiscal> GetByNumeroNotaFiscal(string Numeronotafiscal)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("LNF") + @" FROM LOCALNOTAFISCAL LNF
                              WHERE LNF.NUMERONOTAFISCAL = @NUMERONOTAFISCAL";

                oSQL.ParamByName["NUMERONOTAFISCAL"] = Numeronotafiscal;

                return oSQL.Open<Localnotafiscal>();
            }
        }
    }
}
