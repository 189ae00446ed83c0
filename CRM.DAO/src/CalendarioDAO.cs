/*
 * Serves the calendar screens: a holiday looked up by ID, all active holidays, the calendar list
 * and the holiday type list. Although the DAO is typed on Calendario, most methods return
 * CalendarioFeriado or TipoFeriado rows. They use hand-written column lists rather than the
 * persistable attribute list.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class CalendarioDAO : AbstractDAO<Calendario>
    {
        #region Construtor
        public CalendarioDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        { }
        #endregion

        public CalendarioFeriado GetCalendarioFeriadoByID(long IDCalendarioFeriado)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Selects CF.* and returns the first row, or the default for CalendarioFeriado
                // when no holiday has that ID.
                oSQL.SQL =
                        @"SELECT CF.*
                                    FROM CALENDARIOFERIADO CF
                               WHERE CF.IDCALENDARIOFERIADO = @IDCALENDARIOFERIADO";

                oSQL.ParamByName["IDCALENDARIOFERIADO"] = IDCalendarioFeriado;

                return oSQL.OpenFirstOrDefault<CalendarioFeriado>();
            }
        }

        public List<CalendarioFeriado> GetListFeriadoAtivo()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Here COALESCE defaults a null ATIVO to 1, so unflagged holidays count as active.
                // There is no filter by calendar, branch or validity period, unlike
                // CalendarioFeriadoDAO.GetListFeriadoAtivo.
                oSQL.SQL =
                        @"SELECT CF.*
                                    FROM CALENDARIOFERIADO CF
                                    WHERE COALESCE(CF.ATIVO, 1) = 1";

                return oSQL.Open<CalendarioFeriado>();
            }
        }

        public List<Calendario> GetListaCalendarios()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Only these five columns are read, so other Calendario properties are not filled
                // from this query.
                oSQL.SQL = @"SELECT 
                                IDCALENDARIO,
                                CODIGO,
                                DESCRICAO,
                                DATAINICIOVIGENCIA,
                                DATAFIMVIGENCIA
                                FROM CALENDARIO";

                return oSQL.Open<Calendario>();
            }
        }

        public List<TipoFeriado> GetTipoFeriado()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Fetches just the ID and description of every holiday type, with no active
                // filter.
                oSQL.SQL = @"SELECT 
                                IDTIPOFERIADO,
                                DESCRICAO
                                FROM TIPOFERIADO";

                return oSQL.Open<TipoFeriado>();
            }
        }
    }
}
