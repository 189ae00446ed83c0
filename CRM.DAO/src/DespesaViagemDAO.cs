/*
 * Sums travel expense values for one user, by day, by calendar month or over a date range,
 * optionally limited to one expense type. Each query totals two kinds of row: whole expenses that
 * have no split rows, credited to the trip's user, and split portions, each credited to the user
 * named on its split row. Trips flagged with REQUISICAO other than 0 are left out, and so are the
 * expense IDs passed in to be ignored. The two monthly methods work out the month's first and last
 * day and delegate to the period method, which builds its filters onto the shared query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class DespesaViagemDAO : AbstractDAO<Despesaviagem>
    {
        /// <summary>
        /// The transaction given here is passed to every query this class opens, so its sums run
        /// inside that transaction.
        /// </summary>
        public DespesaViagemDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public decimal? GetGastoDiarioPorUsuarioEDespesa(long IDUsuario, long IDDespesa, DateTime Data, HashSet<long> IDDespesaViagem_ADesconsiderar)
        {
            // The using block disposes the query object once the sum has been read.
            using (ISQLQuery ContextoLocal = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // The first branch keeps only expenses without split rows, using the LEFT JOIN
                // plus the IS NULL test. The second branch emits one row per split. An expense of
                // 100 split 60 and 40 between two users thus adds 60 to one and 40 to the other,
                // not 100 to the trip's user. The exclusion set goes into both branches as a NOT
                // IN list; an empty set adds no clause, and a null set throws on Count.
                ContextoLocal.SQL = @"SELECT SUM(VALOR) AS VALOR
                                FROM (SELECT VIA.IDUSUARIOVIAGEM AS IDUSUARIO,
                                             DEV.DATA,
                                             DEV.VALOR,
                                             DES.IDDESPESA
                                        FROM DESPESAVIAGEM DEV
                                       INNER JOIN DESPESA DES USING (IDDESPESA)
                                       INNER JOIN VIAGEM VIA USING (IDVIAGEM)
                                        LEFT JOIN RATEIODESPESAVIAGEM RAT USING (IDDESPESAVIAGEM)
                                       WHERE VIA.REQUISICAO = 0
                                         " + (IDDespesaViagem_ADesconsiderar.Count > 0 ? " AND DEV.IDDESPESAVIAGEM NOT IN (" + String.Join(",", IDDespesaViagem_ADesconsiderar) + ")" : "") + @"
                                         AND RAT.IDRATEIODESPESAVIAGEM IS NULL
                                      UNION ALL
                                      SELECT RAT.IDUSUARIO AS IDUSUARIO,
                                             DEV.DATA,
                                             RAT.VALORRATEIO AS VALOR,
                                             DES.IDDESPESA
                                        FROM RATEIODESPESAVIAGEM RAT
                                       INNER JOIN DESPESAVIAGEM DEV USING (IDDESPESAVIAGEM)
                                       INNER JOIN DESPESA DES USING (IDDESPESA)
                                       INNER JOIN VIAGEM VIA USING (IDVIAGEM)
                                       WHERE VIA.REQUISICAO = 0
                                         " + (IDDespesaViagem_ADesconsiderar.Count > 0 ? " AND DEV.IDDESPESAVIAGEM NOT IN (" + String.Join(",", IDDespesaViagem_ADesconsiderar) + ")" : "") + @") DESPESASERATEIOS
                               WHERE IDUSUARIO = @IDUSUARIO
                                 AND IDDESPESA = @IDDESPESA
                                 AND DATA = @DATA";
                ContextoLocal.ParamByName["IDUSUARIO"] = IDUsuario;
                ContextoLocal.ParamByName["IDDESPESA"] = IDDespesa;
                // Data.Date drops the time of day, so expenses are matched on the calendar day
                // alone.
                ContextoLocal.ParamByName["DATA"] = Data.Date;

                // The SUM column is aliased VALOR so it lands in Valor; when no object comes back,
                // the ?. operator makes the result null.
                return ContextoLocal.OpenFirstOrDefault<Despesaviagem>()?.Valor;
            }
        }

        public decimal? GetGastoMensalPorUsuarioEDespesa(long IDUsuario, long IDDespesa, DateTime Data, HashSet<long> IDDespesaViagem_ADesconsiderar)
        {
            DateTime PrimeiroDia = new DateTime(Data.Year, Data.Month, 1);
            // Adding one month to the 1st always lands on the next month's 1st, so stepping back
            // one day gives the month's last day; February in a leap year therefore ends on the
            // 29th.
            DateTime UltimoDia = PrimeiroDia.AddMonths(1).AddDays(-1);
            return GetGastoPeriodoPorUsuarioEDespesa(IDUsuario, IDDespesa, PrimeiroDia, UltimoDia, IDDespesaViagem_ADesconsiderar);
        }

        public decimal? GetGastoPeriodoPorUsuarioEDespesa(long IDUsuario, long? IDDespesa, DateTime DataInicio, DateTime? DataFim, HashSet<long> IDDespesaViagem_ADesconsiderar)
        {
            using (ISQLQuery ContextoLocal = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                ContextoLocal.SQL = @"SELECT SUM(VALOR) AS VALOR
                                FROM (SELECT VIA.IDUSUARIOVIAGEM AS IDUSUARIO,
                                             DEV.DATA,
                                             DEV.VALOR,
                                             DES.IDDESPESA
                                        FROM DESPESAVIAGEM DEV
                                       INNER JOIN DESPESA DES USING (IDDESPESA)
                                       INNER JOIN VIAGEM VIA USING (IDVIAGEM)
                                        LEFT JOIN RATEIODESPESAVIAGEM RAT USING (IDDESPESAVIAGEM)
                                       WHERE VIA.REQUISICAO = 0
                                         " + (IDDespesaViagem_ADesconsiderar.Count > 0 ? " AND DEV.IDDESPESAVIAGEM NOT IN (" + String.Join(",", IDDespesaViagem_ADesconsiderar) + ")" : "") + @"
                                         AND RAT.IDRATEIODESPESAVIAGEM IS NULL
                                      UNION ALL
                                      SELECT RAT.IDUSUARIO AS IDUSUARIO,
                                             DEV.DATA,
                                             RAT.VALORRATEIO AS VALOR,
                                             DES.IDDESPESA
                                        FROM RATEIODESPESAVIAGEM RAT
                                       INNER JOIN DESPESAVIAGEM DEV USING (IDDESPESAVIAGEM)
                                       INNER JOIN DESPESA DES USING (IDDESPESA)
                                       INNER JOIN VIAGEM VIA USING (IDVIAGEM)
                                       WHERE VIA.REQUISICAO = 0
                                         " + (IDDespesaViagem_ADesconsiderar.Count > 0 ? " AND DEV.IDDESPESAVIAGEM NOT IN (" + String.Join(",", IDDespesaViagem_ADesconsiderar) + ")" : "") + @") DESPESASERATEIOS
                               WHERE IDUSUARIO = @IDUSUARIO";
                // The base SQL already ends in WHERE IDUSUARIO, so each filter added below must
                // begin with AND.
                ContextoLocal.ParamByName["IDUSUARIO"] = IDUsuario;
                if (DataFim != null)
                {
                    // Both ends are cast to DATE, so BETWEEN counts the whole first and last days
                    // and ignores any time on the arguments.
                    ContextoLocal.SQL += @" AND DESPESASERATEIOS.DATA BETWEEN CAST(@DATAINICIO AS DATE) AND CAST(@DATAFIM AS DATE)";
                    ContextoLocal.ParamByName["DATAINICIO"] = DataInicio;
                    ContextoLocal.ParamByName["DATAFIM"] = DataFim;
                }
                else
                {
                    // With no end date, the range runs open-ended from DataInicio onward.
                    ContextoLocal.SQL += @" AND DESPESASERATEIOS.DATA >= CAST(@DATAINICIO AS DATE)";
                    ContextoLocal.ParamByName["DATAINICIO"] = DataInicio;
                }
                // A null IDDespesa adds no expense filter, so every expense type counts toward the
                // sum.
                if (IDDespesa != null)
                {
                    ContextoLocal.SQL += @" AND IDDESPESA = @IDDESPESA";
                    ContextoLocal.ParamByName["IDDESPESA"] = IDDespesa;
                }

                return ContextoLocal.OpenFirstOrDefault<Despesaviagem>()?.Valor;
            }
        }

        public decimal? GetGastoMensalPorUsuario(long IDUsuario, DateTime Data, HashSet<long> IDDespesaViagem_ADesconsiderar)
        {
            DateTime PrimeiroDia = new DateTime(Data.Year, Data.Month, 1);
            DateTime UltimoDia = PrimeiroDia.AddMonths(1).AddDays(-1);
            // Passing null as the expense ID totals every expense type for the user across the
            // month.
            return GetGastoPeriodoPorUsuarioEDespesa(IDUsuario, null, PrimeiroDia, UltimoDia, IDDespesaViagem_ADesconsiderar);
        }
    }
}
