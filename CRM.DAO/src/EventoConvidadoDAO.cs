/*
 * Loads event guests (EventoConvidado), either every guest of one event, synchronously or
 * asynchronously, or every guest of the events the current context user administers. Each method
 * builds one parameterised SELECT over the mapped columns and maps the rows through the query
 * object.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class EventoConvidadoDAO : AbstractDAO<EventoConvidado>
    {
        public EventoConvidadoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller) 
        { 
        }
        
        public List<EventoConvidado> GetListByIDEvento(long IDEvento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Columns come from the EventoConvidado mapping, and the event ID is bound as a
                // parameter.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM EVENTOCONVIDADO
                                WHERE IDEVENTO = @IDEVENTO";
                oSQL.ParamByName["IDEVENTO"] = IDEvento;

                return oSQL.Open<EventoConvidado>();
            }
        }
        
        /// <summary>
        /// Same query as GetListByIDEvento, run through OpenAsync.
        /// </summary>
        public async Task<List<EventoConvidado>> GetListByIDEventoAsync(long IDEvento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM EVENTOCONVIDADO
                                WHERE IDEVENTO = @IDEVENTO";
                oSQL.ParamByName["IDEVENTO"] = IDEvento;

                // The await sits inside the using block, so the query object is disposed only
                // after the asynchronous read has finished.
                return await oSQL.OpenAsync<EventoConvidado>(false);
            }
        }

        /// <summary>
        /// Takes no arguments: the user comes from Contexto.Instance.IDUsuario, so the result
        /// depends on who is logged in when it runs.
        /// </summary>
        public List<EventoConvidado> GetListByUsuarioAdministrador()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // A guest appears once for each EVENTOUSUARIOADMINISTRADOR row linking its event
                // to the user, with no DISTINCT applied.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("EC")} FROM EVENTOCONVIDADO EC
                            INNER JOIN EVENTOUSUARIOADMINISTRADOR EUA ON EUA.IDEVENTO = EC.IDEVENTO
                            WHERE EUA.IDUSUARIO = @IDUSUARIO ";
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;

                return oSQL.Open<EventoConvidado>();
            }
        }
    }
}
