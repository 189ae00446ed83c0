/*
 * Reads rows of the KPISALDOENTREGAFUTURA table and maps them into KPISaldoEntregaFutura entities
 * or a totals container. Each query method opens its own SQL query object from Contexto.Util on
 * the DAO's TransactionDB and disposes it with a using block. Single-row reads go to the base
 * class generic lookup, and list reads select the base class column list. Partner-set queries put
 * the ID list straight into an IN clause and use IN (NULL) when the list is empty, so the SQL
 * stays valid and matches no row. Date windows start at day 1 of the current month by the local
 * clock.
 */
using System;
using System.Collections.Generic;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Data access for the future-delivery balance KPI, built on AbstractDAO so that column lists
    /// and key lookups come from the shared base.
    /// </summary>
    public class KPISaldoEntregaFuturaDAO : AbstractDAO<KPISaldoEntregaFutura>
    {
        public KPISaldoEntregaFuturaDAO(interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) 
            : base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// Retorna uma instância do KPISaldoEntregaFutura
        /// </summary>
        /// <param name="IDKPISaldoEntregaFutura"></param>
        /// <returns></returns>
        public KPISaldoEntregaFutura Get(Int64 IDKPISaldoEntregaFutura)
        {
            // The lookup by key is handled entirely by the base class for the entity type.
            return GetGeneric(IDKPISaldoEntregaFutura);
        }

        public async System.Threading.Tasks.Task<KPISaldoEntregaFutura> GetAsync(Int64 IDKPISaldoEntregaFutura)
        {
            return await GetGenericAsync(IDKPISaldoEntregaFutura);
        }

        public List<KPISaldoEntregaFutura> GetList()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The column list comes from the base class, so the selected columns follow the
                // entity's persistable attributes and map back by Open.
                oSQL.SQL = @"SELECT
	                        " + GetStringPersistableAttributes() + @"
                             FROM KPISALDOENTREGAFUTURA";
                // With no WHERE clause this returns every row of the table, whatever the partner
                // or date.
                return oSQL.Open<KPISaldoEntregaFutura>();
            }
        }

        public async System.Threading.Tasks.Task<List<KPISaldoEntregaFutura>> GetListAsync()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT
	                        " + GetStringPersistableAttributes() + @"
                             FROM KPISALDOENTREGAFUTURA";
                // Same SQL as GetList, only opened asynchronously.
                return await oSQL.OpenAsync<KPISaldoEntregaFutura>();
            }
        }

        public List<KPISaldoEntregaFutura> GetListByIDParceiro(Int64 IDParceiro)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT
	                        " + GetStringPersistableAttributes() + @"
                             FROM KPISALDOENTREGAFUTURA
                             WHERE IDPARCEIRO = @IDPARCEIRO";

                // The partner ID is bound as a parameter and not concatenated into the SQL text.
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                return oSQL.Open<KPISaldoEntregaFutura>();
            }
        }

        /// <summary>
        /// Returns one container with the current-month and previous-month totals summed across the
        /// given partners.
        /// </summary>
        public ContainerKPISaldoEntregaFuturaProdutores GetTotalSaldo(List<long> IDsParceiro)
        {
            System.DateTime dataAtual, dataAnterior, dataFutura;
            dataAtual = (new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).Date);
            dataAnterior = (new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).Date);
            dataFutura = (new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).Date);
            dataAnterior = dataAnterior.AddMonths(-1);
            // Three month boundaries come from day 1 of today's month: for any day of month M,
            // dataAnterior is day 1 of M-1, dataAtual day 1 of M and dataFutura day 1 of M+1; in
            // January AddMonths(-1) rolls back to December of the previous year.
            dataFutura = dataFutura.AddMonths(1);
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The first subquery sums SALDOMESATUAL per partner for rows in [dataAtual,
                // dataFutura), and the second sums SALDOMESANTERIOR for rows in [dataAnterior,
                // dataAtual), each filling the other column with 0; the outer SELECT adds both
                // columns over all partners and COALESCE turns an empty set into 0.
                oSQL.SQL = @"SELECT COALESCE(SUM(SALDOMESATUAL),0) AS TOTALSALDOMESATUAL, COALESCE(SUM(SALDOMESANTERIOR),0) AS TOTALSALDOMESANTERIOR 
                              FROM (
                                    SELECT
                                    SUM(SALDOMESATUAL) AS SALDOMESATUAL,
                                    SUM(0) AS SALDOMESANTERIOR,
                                    IDPARCEIRO
                                    FROM KPISALDOENTREGAFUTURA KSEF
                                    WHERE DATAMOVIMENTO >= Date(@DATAATUAL) AND DATAMOVIMENTO < Date(@DATAFUTURA)
                                    AND IDPARCEIRO  IN (" + (IDsParceiro.Count == 0 ? "NULL" : string.Join(", ", IDsParceiro)) + @")
                                    GROUP BY IDPARCEIRO
                                    UNION
                                    SELECT
                                    SUM(0) AS SALDOMESATUAL,
                                    SUM(SALDOMESANTERIOR) AS SALDOMESANTERIOR,
                                    IDPARCEIRO
                                    FROM KPISALDOENTREGAFUTURA KSEF
                                    WHERE DATAMOVIMENTO >= Date(@DATAANTERIOR) AND DATAMOVIMENTO < Date(@DATAATUAL) AND IDPARCEIRO IN (" + (IDsParceiro.Count == 0 ? "NULL" : string.Join(", ", IDsParceiro)) + @")
                                    GROUP BY IDPARCEIRO
                              ) AS SUB";
                oSQL.ParamByName["DATAATUAL"] = dataAtual.Date;
                oSQL.ParamByName["DATAANTERIOR"] = dataAnterior.Date;
                oSQL.ParamByName["DATAFUTURA"] = dataFutura.Date;
                // An aggregate SELECT with no GROUP BY yields a single row, so the first row holds
                // both totals.
                return oSQL.OpenFirstOrDefault<ContainerKPISaldoEntregaFuturaProdutores>();
            }
        }

        public async System.Threading.Tasks.Task<List<KPISaldoEntregaFutura>> GetListByIDParceiroAsync(Int64 IDParceiro)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT
	                        " + GetStringPersistableAttributes() + @"
                             FROM KPISALDOENTREGAFUTURA
                             WHERE IDPARCEIRO = @IDPARCEIRO";

                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                return await oSQL.OpenAsync<KPISaldoEntregaFutura>();
            }
        }

        /// <summary>
        /// Per partner, sums SALDOMESATUAL over movements dated from day 1 of the current month
        /// onward, with no upper bound, and names each partner from PARCEIRO.
        /// </summary>
        public List<KPISaldoEntregaFutura> GetListSaldoEmAbertoByIDParceiro(List<long> IDsParceiro)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                var dataAtual = (new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1));
                // The INNER JOIN drops KPI rows whose IDPARCEIRO has no PARCEIRO row, and the
                // partner DESCRICAO is returned as NOMEPARCEIRO.
                oSQL.SQL = @"SELECT SUM(SALDOMESATUAL) AS SALDOMESATUAL, DESCRICAO AS NOMEPARCEIRO, KSEF.IDPARCEIRO
                            	FROM KPISALDOENTREGAFUTURA KSEF
                          INNER JOIN PARCEIRO P ON P.IDPARCEIRO = KSEF.IDPARCEIRO
                               WHERE KSEF.DATAMOVIMENTO >= Date(@DATAATUAL)";
                oSQL.SQL += " AND KSEF.IDPARCEIRO IN(" + (IDsParceiro.Count == 0 ? "NULL" : string.Join(", ", IDsParceiro)) + ")";
                oSQL.SQL += @" GROUP BY DESCRICAO, KSEF.IDPARCEIRO 
                                ORDER BY SALDOMESATUAL DESC";
                oSQL.ParamByName["DATAATUAL"] = dataAtual;

                return oSQL.Open<KPISaldoEntregaFutura>();
            }
        }

        /// <summary>
        /// Same SQL and date window as GetListSaldoEmAbertoByIDParceiro, opened asynchronously.
        /// </summary>
        public async System.Threading.Tasks.Task<List<KPISaldoEntregaFutura>> GetListSaldoEmAbertoByIDParceiroAsync(List<long> IDsParceiro)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                var dataAtual = (new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1));
                oSQL.SQL = @"SELECT SUM(SALDOMESATUAL) AS SALDOMESATUAL, DESCRICAO AS NOMEPARCEIRO, KSEF.IDPARCEIRO
                            	FROM KPISALDOENTREGAFUTURA KSEF
                          INNER JOIN PARCEIRO P ON P.IDPARCEIRO = KSEF.IDPARCEIRO
                               WHERE KSEF.DATAMOVIMENTO >= Date(@DATAATUAL)";
                oSQL.SQL += " AND KSEF.IDPARCEIRO IN(" + (IDsParceiro.Count == 0 ? "NULL" : string.Join(", ", IDsParceiro)) + ")";
                oSQL.SQL += @" GROUP BY DESCRICAO, KSEF.IDPARCEIRO 
                                ORDER BY SALDOMESATUAL DESC";
                oSQL.ParamByName["DATAATUAL"] = dataAtual;

                return await oSQL.OpenAsync<KPISaldoEntregaFutura>();
            }
        }

    }

}
