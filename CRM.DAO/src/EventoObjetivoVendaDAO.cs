/*
 * Reads EventoObjetivoVenda rows from EVENTOOBJETIVOVENDA for one IDEVENTO; the class declares no
 * save or remove methods of its own.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class EventoObjetivoVendaDAO : AbstractDAO<EventoObjetivoVenda>
    {
        public EventoObjetivoVendaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public List<EventoObjetivoVenda> GetListByIDEvento(long IDEvento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Unlike the DAOs that use PreparaSQLGet, this method writes the filter straight
                // into the SQL, so an IDEVENTO is always required and every matching row is
                // returned as a list.
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                                FROM EVENTOOBJETIVOVENDA
                                WHERE IDEVENTO = @IDEVENTO";
                oSQL.ParamByName["IDEVENTO"] = IDEvento;

                return oSQL.Open<EventoObjetivoVenda>();
            }
        }

        public async Task<List<EventoObjetivoVenda>> GetListByIDEventoAsync(long IDEvento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                                FROM EVENTOOBJETIVOVENDA
                                WHERE IDEVENTO = @IDEVENTO";
                oSQL.ParamByName["IDEVENTO"] = IDEvento;

                // Runs the same query as GetListByIDEvento. Awaiting inside the using block keeps
                // the query alive until OpenAsync completes.
                return await oSQL.OpenAsync<EventoObjetivoVenda>();
            }
        }
    }
}
