/*
 * Reads every row of USUARIOPONTOREAL with no filter, in synchronous and asynchronous forms. Get,
 * GetAllByOrder and GetAllByOrderAsync sort by DATAHORA newest first. GetAsync has no ORDER BY, so
 * its row order is left to the database.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class UsuarioPontoRealDAO : AbstractDAO<Usuariopontoreal>
    {
        public UsuarioPontoRealDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// Runs the same query as GetAllByOrder: the whole table sorted by DATAHORA descending.
        /// </summary>
        public List<Usuariopontoreal> Get()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("UP") + @"
                              FROM USUARIOPONTOREAL UP
                              ORDER BY DATAHORA DESC  ";

                return oSQL.Open<Usuariopontoreal>();
            }
        }

        /// <summary>
        /// With no ORDER BY, callers must not rely on the order of the returned list, unlike the
        /// other three readers.
        /// </summary>
        public async Task<List<Usuariopontoreal>> GetAsync()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("UP") + @"
                              FROM USUARIOPONTOREAL UP";

                return await oSQL.OpenAsync<Usuariopontoreal>();
            }
        }

        public List<Usuariopontoreal> GetAllByOrder()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("UP") + @"
                              FROM USUARIOPONTOREAL UP
                              ORDER BY DATAHORA DESC";

                return oSQL.Open<Usuariopontoreal>();
            }
        }

        /// <summary>
        /// Asynchronous counterpart of GetAllByOrder. The query object is disposed only after
        /// OpenAsync has been awaited.
        /// </summary>
        public async Task<List<Usuariopontoreal>> GetAllByOrderAsync()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("UP") + @"
                              FROM USUARIOPONTOREAL UP
                              ORDER BY DATAHORA DESC";

                return await oSQL.OpenAsync<Usuariopontoreal>();
            }
        }
    }
}
