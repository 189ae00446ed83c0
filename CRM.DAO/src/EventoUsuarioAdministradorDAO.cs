/*
 * Reads EventoUsuarioAdministrador rows from EVENTOUSUARIOADMINISTRADOR, either all of them or
 * those for one IDEVENTO. The sync and async methods build the same SQL and differ only in how the
 * query is opened.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class EventoUsuarioAdministradorDAO : AbstractDAO<EventoUsuarioAdministrador>
    {
        public EventoUsuarioAdministradorDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public List<EventoUsuarioAdministrador> GetListByIDEvento(long? IDEvento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The filter text and the parameter are guarded by the same null check, so both
                // must change together: a placeholder without a bound value, or a value without
                // its placeholder, would no longer match.
                string Where = "";

                if (IDEvento != null)
                {
                    Where = "AND IDEVENTO = @IDEVENTO";
                }

                // Example: IDEvento 7 gives WHERE 1 = 1 AND IDEVENTO = @IDEVENTO with 7 bound.
                // IDEvento null leaves only WHERE 1 = 1, and the query returns every row of the
                // table.
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                                FROM EVENTOUSUARIOADMINISTRADOR
                                WHERE 1 = 1
                                " + Where;

                if (IDEvento != null)
                {
                    oSQL.ParamByName["IDEVENTO"] = IDEvento;
                }

                return oSQL.Open<EventoUsuarioAdministrador>();
            }
        }

        public async Task<List<EventoUsuarioAdministrador>> GetListByIDEventoAsync(long? IDEvento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                string Where = "";

                if (IDEvento != null)
                {
                    Where = "AND IDEVENTO = @IDEVENTO";
                }

                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                                FROM EVENTOUSUARIOADMINISTRADOR
                                WHERE 1 = 1
                                " + Where;

                if (IDEvento != null)
                {
                    oSQL.ParamByName["IDEVENTO"] = IDEvento;
                }

                return await oSQL.OpenAsync<EventoUsuarioAdministrador>();
            }
        }
    }
}
