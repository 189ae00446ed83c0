/*
 * Reads event-receptionist link rows from EVENTOUSUARIORECEPCIONISTA and can narrow them to one
 * event. A blocking method and an awaitable method build identical SQL. Each call opens its own
 * query object from Contexto.Util on the DAO's TransactionDB and disposes it once the rows are
 * returned.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace CRM.DAO.dao
{

    public class EventoUsuarioRecepcionistaDAO : AbstractDAO<EventoUsuarioRecepcionista>
    {
        public EventoUsuarioRecepcionistaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller
                            = null) : base(TransactionDB, Controller)
        {
        }

        public List<EventoUsuarioRecepcionista> GetListByIDEvento(long? IDEvento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // stsql stays empty when IDEvento is null, so the query then returns every row in
                // the table. The WHERE 1 = 1 placeholder lets the optional AND clause follow a
                // valid condition whether or not it is added.
                string stsql = "";

                if (IDEvento != null)
                {
                    stsql = "AND IDEVENTO = @IDEVENTO";
                }

                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM EVENTOUSUARIORECEPCIONISTA
                                WHERE 1 = 1
                                {stsql}";
                // The parameter is bound only when the filter text was added, which keeps the SQL
                // and its parameters in step.
                if (IDEvento != null)
                {
                    oSQL.ParamByName["IDEVENTO"] = IDEvento;
                }

                return oSQL.Open<EventoUsuarioRecepcionista>();
            }
        }

        /// <summary>
        /// Must stay in step with GetListByIDEvento, since only the final OpenAsync call differs.
        /// </summary>
        public async Task<List<EventoUsuarioRecepcionista>> GetListByIDEventoAsync(long? IDEvento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                string stsql = "";

                if (IDEvento != null)
                {
                    stsql = "AND IDEVENTO = @IDEVENTO";
                }

                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM EVENTOUSUARIORECEPCIONISTA
                                WHERE 1 = 1
                                {stsql}";
                if (IDEvento != null)
                {
                    oSQL.ParamByName["IDEVENTO"] = IDEvento;
                }

                return await oSQL.OpenAsync<EventoUsuarioRecepcionista>();
            }
        }

    }

}
