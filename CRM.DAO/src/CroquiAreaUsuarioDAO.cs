/*
 * Reads CroquiAreaUsuario entities from the CROQUIAREAUSUARIO table, either all rows or rows
 * filtered by the IDUSUARIO and/or IDCROQUIAREA columns. Each method follows the same steps: it
 * creates a query object from the DAO's TransactionDB, builds a SELECT whose column list comes
 * from GetStringPersistableAttributes with alias C, binds any filter values as named parameters
 * and opens the query into entities. The synchronous and asynchronous variants of the user and
 * area filters issue identical SQL and differ only in calling Open or OpenAsync. The class
 * declares no fields of its own.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class CroquiAreaUsuarioDAO : AbstractDAO<CroquiAreaUsuario>
    {
        /// <summary>
        /// Both arguments are optional and are passed unchanged to AbstractDAO. Every query below
        /// is created from the resulting TransactionDB, so all reads of one instance use the same
        /// value, which is null when none was given.
        /// </summary>
        public CroquiAreaUsuarioDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public async Task<List<CroquiAreaUsuario>> GetListAsync()
        {
            // The query object is disposed when the using block ends. The await sits inside the
            // block, so disposal waits until the rows have been read.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {

                // The "C" argument matches the table alias C declared in the FROM clause that
                // follows.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("C")
                              + @" FROM CROQUIAREAUSUARIO C ";

                return await oSQL.OpenAsync<CroquiAreaUsuario>();
            }
        }
        /// <summary>
        /// Looks up the row for one user and croqui area pair. Both IDs are bound as parameters
        /// rather than written into the SQL text.
        /// </summary>
        public async Task<CroquiAreaUsuario> GetByUsuarioECroquiAreaAsync(long IDUsuario, long IDCroquiArea)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {

                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("C")
                              + @" FROM CROQUIAREAUSUARIO C 
                            WHERE C.IDUSUARIO = @IDUSUARIO AND C.IDCROQUIAREA = @IDCROQUIAREA ";

                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
                oSQL.ParamByName["IDCROQUIAREA"] = IDCroquiArea;
                // OpenFirstOrDefaultAsync yields a single entity instead of a list, which matches
                // the Task<CroquiAreaUsuario> return type.
                return await oSQL.OpenFirstOrDefaultAsync<CroquiAreaUsuario>();
            }
        }
        public async Task<List<CroquiAreaUsuario>> GetListByUsuarioAsync(long IDUsuario)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {

                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("C")
                              + @" FROM CROQUIAREAUSUARIO C 
                            WHERE C.IDUSUARIO = @IDUSUARIO";

                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
                return await oSQL.OpenAsync<CroquiAreaUsuario>();
            }
        }
        /// <summary>
        /// Uses the same SQL and parameter as GetListByUsuarioAsync but blocks on Open, so keep the
        /// two statements in step when changing either one.
        /// </summary>
        public List<CroquiAreaUsuario> GetListByUsuario(long IDUsuario)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {

                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("C")
                              + @" FROM CROQUIAREAUSUARIO C 
                            WHERE C.IDUSUARIO = @IDUSUARIO";

                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
                return oSQL.Open<CroquiAreaUsuario>();
            }
        }
        /// <summary>
        /// Area-side counterpart of GetListByUsuarioAsync: it filters on IDCROQUIAREA and returns
        /// every user row for that area.
        /// </summary>
        public async Task<List<CroquiAreaUsuario>> GetListByIDCroquiAreaAsync(long IDCroquiArea)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {

                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("C")
                              + @" FROM CROQUIAREAUSUARIO C 
                            WHERE C.IDCROQUIAREA = @IDCROQUIAREA";

                oSQL.ParamByName["IDCROQUIAREA"] = IDCroquiArea;
                return await oSQL.OpenAsync<CroquiAreaUsuario>();
            }
        }
        /// <summary>
        /// Blocking twin of GetListByIDCroquiAreaAsync with identical SQL, so a change to one query
        /// should be repeated in the other.
        /// </summary>
        public List<CroquiAreaUsuario> GetListByIDCroquiArea(long IDCroquiArea)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {

                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("C")
                              + @" FROM CROQUIAREAUSUARIO C 
                            WHERE C.IDCROQUIAREA = @IDCROQUIAREA";

                oSQL.ParamByName["IDCROQUIAREA"] = IDCroquiArea;
                return oSQL.Open<CroquiAreaUsuario>();
            }
        }
    }
}
