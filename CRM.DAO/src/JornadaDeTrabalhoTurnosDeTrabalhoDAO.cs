/*
 * Reads and writes JORNADADETRABALHOTURNOSDETRABALHO rows, the turnos attached to a jornada, using
 * the same ISQLQuery-per-read pattern as the postos DAO. Simple reads share a private builder that
 * filters by row or jornada ID. One query joins the posto and filial link tables to find the
 * turnos in force today for a given posto and filial. Saving and removal delegate to the inherited
 * SaveChanges and Remove.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class JornadaDeTrabalhoTurnosDeTrabalhoDAO : AbstractDAO<JornadaDeTrabalhoTurnosDeTrabalho>
    {
        public JornadaDeTrabalhoTurnosDeTrabalhoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) :
              base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Uses the same WHERE 1 = 1 scheme as the postos DAO; null arguments add no filter, so
        /// both null returns the whole table.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL,
            long? IDJornadaDeTrabolhoTurnosDeTrabalho = null, long? IDJornadaDeTrabalho = null)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM JORNADADETRABALHOTURNOSDETRABALHO
                           WHERE 1 = 1 ";

            if (IDJornadaDeTrabolhoTurnosDeTrabalho != null)
            {
                oSQL.SQL += string.Format(" AND IDJORNADADETRABOLHOTURNOSDETRABALHO = {0} ", IDJornadaDeTrabolhoTurnosDeTrabalho);
            }

            if (IDJornadaDeTrabalho != null)
            {
                oSQL.SQL += string.Format(" AND IDJORNADADETRABALHO = {0} ", IDJornadaDeTrabalho);
            }
        }

        public async Task<List<JornadaDeTrabalhoTurnosDeTrabalho>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGet(oSQL);
                return await oSQL.OpenAsync<JornadaDeTrabalhoTurnosDeTrabalho>();
            }
        }

        public void Salvar(JornadaDeTrabalhoTurnosDeTrabalho JornadaDeTrabalhoTurnosDeTrabalho)
        {
            SaveChanges(JornadaDeTrabalhoTurnosDeTrabalho);
        }

        public void Excluir(long IDJornadaDeTrabalhoTurnosDeTrabalho)
        {
            Remove(IDJornadaDeTrabalhoTurnosDeTrabalho);
        }

        public List<JornadaDeTrabalhoTurnosDeTrabalho> GetListPorJornadaDeTrabalho(long IDJornadaDeTrabalho)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGet(oSQL, null, IDJornadaDeTrabalho);
                return oSQL.Open<JornadaDeTrabalhoTurnosDeTrabalho>();
            }
        }

        public List<JornadaDeTrabalhoTurnosDeTrabalho> GetByIDPostoDeTrabalhoEIDFilial(long IDFilial, long IDPostoDeTrabalho)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                // The INNER JOIN requires a posto link for the jornada. That link counts only when
                // today falls within its vigência, with a null end date treated as today, so it
                // stays open-ended. DATE() drops the time, so a link ending today still matches
                // all day. The LEFT JOIN makes filial optional. A jornada with no filial row
                // passes through the IS NULL checks. A jornada with filial rows must have one for
                // IDFILIAL that is also in force. For example, a jornada tied only to filial 2 is
                // excluded when IDFilial is 3.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("JTT") + @" FROM JORNADADETRABALHOTURNOSDETRABALHO JTT
                            INNER JOIN JORNADADETRABALHOPOSTOSDETRABALHO JTPT ON JTPT.IDJORNADADETRABALHO = JTT.IDJORNADADETRABALHO
                            LEFT JOIN JORNADADETRABALHOFILIAL JTFL ON JTFL.IDJORNADADETRABALHO = JTT.IDJORNADADETRABALHO
                            WHERE
                                (CURRENT_DATE BETWEEN DATE(JTPT.DATAINICIOVIGENCIA) AND COALESCE(DATE(JTPT.DATAFIMVIGENCIA), CURRENT_DATE))
                                AND (CURRENT_DATE BETWEEN DATE(JTFL.DATAINICIOVIGENCIA) AND COALESCE(DATE(JTFL.DATAFIMVIGENCIA), CURRENT_DATE) OR JTFL.IDJORNADADETRABALHOFILIAL IS NULL)
                                AND JTPT.IDPOSTODETRABALHO = @IDPOSTODETRABALHO
                                AND (JTFL.IDFILIAL = @IDFILIAL OR JTFL.IDFILIAL IS NULL)";

                // Both values bind by name, so their order here does not matter.
                oSQL.ParamByName["IDFILIAL"] = IDFilial;
                oSQL.ParamByName["IDPOSTODETRABALHO"] = IDPostoDeTrabalho;

                return oSQL.Open<JornadaDeTrabalhoTurnosDeTrabalho>();
            }
        }
    }
}
