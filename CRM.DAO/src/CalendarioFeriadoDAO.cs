/*
 * Reads CalendarioFeriado rows in three ways: a single holiday through the generic lookup, every
 * holiday of one calendar, and the active holidays of calendars in force. The last is scoped to
 * the branch and business group held in Contexto.Instance. It is the scoped counterpart of the
 * unfiltered active-holiday list in CalendarioDAO.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class CalendarioFeriadoDAO : AbstractDAO<CalendarioFeriado>
    {
        #region Construtor
        public CalendarioFeriadoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        { }

        #endregion

        public CalendarioFeriado Get(long IDCalendarioFeriado)
        {
            return GetGeneric(IDCalendarioFeriado);
        }

        public List<CalendarioFeriado> GetListaPorIDCalendario(long IDCalendario)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Returns every holiday of the calendar, active or not, reading only the named
                // columns.
                oSQL.SQL = @" SELECT IDCALENDARIOFERIADO,
                                  IDCALENDARIO,
                                  DESCRICAO,
                                  DIA_FIXO,
                                  DIA_MES,
                                  DATAFERIADO,
                                  IDCIDADE,
                                  IDUNIDADEFEDERATIVA,
                                  IDPAIS,
                                  IDTIPOFERIADO,
                                  ATIVO
                                  FROM CALENDARIOFERIADO
                                  WHERE IDCALENDARIO = @IDCALENDARIO";

                oSQL.ParamByName["IDCALENDARIO"] = IDCalendario;

                return oSQL.Open<CalendarioFeriado>();
            }
        }

        public List<CalendarioFeriado> GetListFeriadoAtivo()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The inner joins drop holidays whose calendar has no matching FILIAL or
                // GRUPOEMPRESARIAL row. A calendar counts as in force when now lies between its
                // start and its end, with a null end treated as open: a start last month with a
                // null end passes, while an end yesterday fails. A null start makes BETWEEN
                // unknown, so the row is excluded.
                oSQL.SQL =
                        @" SELECT CF.*
                            FROM CALENDARIOFERIADO CF
	                            JOIN CALENDARIO C ON C.IDCALENDARIO = CF.IDCALENDARIO
	                            JOIN FILIAL F ON  C.IDFILIAL = F.IDFILIAL
	                            JOIN GRUPOEMPRESARIAL GE ON  C.IDGRUPOEMPRESARIAL = GE.IDGRUPOEMPRESARIAL
                            WHERE COALESCE(CF.ATIVO, 1) = 1 AND
	                            CURRENT_TIMESTAMP BETWEEN C.DATAINICIOVIGENCIA
	                            AND COALESCE(C.DATAFIMVIGENCIA, CURRENT_TIMESTAMP)
	                            AND C.IDFILIAL = @IDFILIAL
	                            AND C.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL";

                // Branch and group come from the current Contexto.Instance rather than from
                // arguments, so results follow the session's context.
                oSQL.ParamByName["IDFILIAL"] = Contexto.Instance.IDFilial;
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;

                return oSQL.Open<CalendarioFeriado>();
            }
        }
    }
}
