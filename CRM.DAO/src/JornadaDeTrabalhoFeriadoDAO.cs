/*
 * Reads and writes the rows in JORNADADETRABALHOFERIADO that link work schedules to holidays. Each
 * read gets a query object from Contexto.Util inside the DAO's TransactionDB, sets its SQL text
 * and disposes it before returning. The list reads share a private builder that adds the column
 * list and optional ID filters. The other lookups write their own SELECTs, and saving and removal
 * go through the base class. The existence check expands a date range into one holiday-date
 * condition per year, so a holiday stored as day and month is tested against every year in the
 * range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;

namespace CRM.DAO.dao
{
    public class JornadaDeTrabalhoFeriadoDAO : AbstractDAO<JornadaDeTrabalhoFeriado>
    {
        public JornadaDeTrabalhoFeriadoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
            : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Starts with WHERE 1 = 1 so each non-null filter can be added as " AND ...". Filters are
        /// combined with AND. With both IDs null, the query selects every row of the table.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDJornadaDeTrabalhoFeriado = null, long? IDJornadaDeTrabalho = null)
        {
            oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                            FROM JORNADADETRABALHOFERIADO
                           WHERE 1 = 1 ";

            if (IDJornadaDeTrabalhoFeriado != null)
            {
                oSQL.SQL += string.Format(" AND IDJORNADADETRABALHOFERIADO = {0} ", IDJornadaDeTrabalhoFeriado);
            }

            if (IDJornadaDeTrabalho != null)
            {
                oSQL.SQL += string.Format(" AND IDJORNADADETRABALHO = {0} ", IDJornadaDeTrabalho);
            }
        }
        /// <summary>
        /// No filter is passed, so the whole table is loaded asynchronously.
        /// </summary>
        public async Task<List<JornadaDeTrabalhoFeriado>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true, false))
            {
                this.PreparaSQLGet(oSQL);

                return await oSQL.OpenAsync<JornadaDeTrabalhoFeriado>(false);
            }
        }

        public void Salvar(JornadaDeTrabalhoFeriado JornadaDeTrabalhoFeriado)
        {
            this.SaveChanges(JornadaDeTrabalhoFeriado);
        }

        public void Excluir(long IDJornadaDeTrabalhoFeriado)
        {
            Remove(IDJornadaDeTrabalhoFeriado);
        }

        public List<JornadaDeTrabalhoFeriado> GetListPorJornadaDeTrabalho(long IDJornadaDeTrabalho)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true, false))
            {
                this.PreparaSQLGet(oSQL, null, IDJornadaDeTrabalho);

                return oSQL.Open<JornadaDeTrabalhoFeriado>();
            }
        }

        /// <summary>
        /// The IN list starts with -1 so the clause stays valid when listIdsFeriado is empty; for
        /// example, [5, 8] yields "IN (-1 ,5,8)". A null list throws at ForEach. Only the two ID
        /// columns are selected.
        /// </summary>
        public List<JornadaDeTrabalhoFeriado> GetPorListIDCalendarioFeriado(List<long> listIdsFeriado)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true, false))
            {
                oSQL.SQL = "SELECT IDJORNADADETRABALHOFERIADO, " +
                           "IDCALENDARIOFERIADO " +
                           "FROM JORNADADETRABALHOFERIADO " +
                           "WHERE IDCALENDARIOFERIADO IN (-1 ";

                listIdsFeriado.ForEach(x => {
                    oSQL.SQL += string.Format(",{0}", x);
                });

                oSQL.SQL += ")";

                return oSQL.Open<JornadaDeTrabalhoFeriado>();
            }
        }

        /// <summary>
        /// Walks from the link table through CALENDARIOFERIADO to CALENDARIO. There is no DISTINCT,
        /// so a holiday linked to several schedules appears once per link.
        /// </summary>
        public long[] GetFeriadosPorIDCalendario(long IDCalendario)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true, false))
            {
                oSQL.SQL = string.Format("SELECT " +
                           "JT.IDCALENDARIOFERIADO " +
                           "FROM JORNADADETRABALHOFERIADO JT" +
                           @" INNER JOIN CALENDARIOFERIADO CF ON CF.IDCALENDARIOFERIADO = JT.IDCALENDARIOFERIADO
                            INNER JOIN CALENDARIO C ON C.IDCALENDARIO = CF.IDCALENDARIO " +
                           "WHERE C.IDCALENDARIO = {0}", IDCalendario);

                return oSQL.Open<JornadaDeTrabalhoFeriado>().Select(x=>x.IDCalendarioFeriado).ToArray();
            }
        }

        /// <summary>
        /// Returns true when at least one active holiday falls between the two dates. That holiday
        /// must belong to a schedule tied to the post and to the branch, or to a schedule with no
        /// branch row. Every joined link must be in force on the current date.
        /// </summary>
        public bool GetExistsParaOPostoEFilialNoPeriodo(long IDPostoDeTrabalho, long IDFilial, DateTime? DataInicio, DateTime? DataFinal)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true, false))
            {
                // The years drive only the per-year expansion. The parameters still receive
                // DataInicio and DataFinal as passed.
                int anoInicio = (DataInicio ?? DateTime.Now).Year;
                int anoFim = (DataFinal ?? DateTime.Now).Year;
                // Builds one condition per year from anoInicio to anoFim, joined by OR; a range
                // from year Y to Y+1 gives two conditions, ending in '/Y' and '/Y+1'. Math.Max
                // keeps the count at least 1 when the end year is before the start year, because
                // Enumerable.Range throws on a negative count. When DIA_FIXO = 0 the stored
                // DATAFERIADO is compared; otherwise DIA_MES plus the year is parsed as
                // DD/MM/YYYY.
                string condicaoFeriado = string.Join(" OR ", Enumerable.Range(anoInicio, Math.Max(anoFim - anoInicio + 1, 1)).Select(ano => string.Format(
                    "(DATE(CASE WHEN CF.DIA_FIXO = 0 THEN CF.DATAFERIADO ELSE TO_DATE(CF.DIA_MES || '/{0}' , 'DD/MM/YYYY') END) BETWEEN DATE(@DATAHORAINICIO) AND DATE(@DATAHORAFIM))", ano)));
                // The LEFT JOIN and the "IS NULL" alternatives let a schedule with no branch row
                // apply to every branch.
                oSQL.SQL = string.Format(@"
                            SELECT 1 FROM JORNADADETRABALHOFERIADO JTF
                            INNER JOIN CALENDARIOFERIADO CF ON CF.IDCALENDARIOFERIADO = JTF.IDCALENDARIOFERIADO
                            INNER JOIN CALENDARIO C ON C.IDCALENDARIO = CF.IDCALENDARIO
                            INNER JOIN JORNADADETRABALHOPOSTOSDETRABALHO JTPT ON JTPT.IDJORNADADETRABALHO = JTF.IDJORNADADETRABALHO
                            LEFT JOIN JORNADADETRABALHOFILIAL JTFL ON JTFL.IDJORNADADETRABALHO = JTF.IDJORNADADETRABALHO
                            WHERE
                                ({0})
                                AND (CURRENT_DATE BETWEEN DATE(JTF.DATAINICIOVIGENCIA) AND COALESCE(DATE(JTF.DATAFIMVIGENCIA), CURRENT_DATE))
                                AND (CURRENT_DATE BETWEEN DATE(JTPT.DATAINICIOVIGENCIA) AND COALESCE(DATE(JTPT.DATAFIMVIGENCIA), CURRENT_DATE))
                                AND (CURRENT_DATE BETWEEN DATE(JTFL.DATAINICIOVIGENCIA) AND COALESCE(DATE(JTFL.DATAFIMVIGENCIA), CURRENT_DATE) OR JTFL.IDJORNADADETRABALHOFILIAL IS NULL)
                                AND (CURRENT_DATE BETWEEN DATE(C.DATAINICIOVIGENCIA) AND COALESCE(DATE(C.DATAFIMVIGENCIA), CURRENT_DATE))
                                AND JTPT.IDPOSTODETRABALHO = @IDPOSTODETRABALHO
                                AND CF.ATIVO = 1
								AND (JTFL.IDFILIAL = @IDFILIAL OR JTFL.IDFILIAL IS NULL)", condicaoFeriado);
                oSQL.ParamByName["IDPOSTODETRABALHO"] = IDPostoDeTrabalho;
                oSQL.ParamByName["IDFILIAL"] = IDFilial;
                oSQL.ParamByName["DATAHORAINICIO"] = DataInicio;
                oSQL.ParamByName["DATAHORAFIM"] = DataFinal;

                // A matching row yields 1 and no rows yields null, so the comparison gives false
                // when nothing matches.
                return oSQL.OpenFirstOrDefault<int?>() == 1;
            }
        }
    }
}
