/*
 * Lists the travel-type rows linked to one user from table USUARIOTIPODEVIAGEM. Sync and async
 * methods open a query on the DAO's TransactionDB and fill it through the same private helper.
 * They then run it, and the using block disposes the query.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class UsuarioTipoDeViagemDAO : AbstractDAO<Usuariotipodeviagem>
    {
        public UsuarioTipoDeViagemDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public List<Usuariotipodeviagem> GetListByIDUsuario(long IDUsuario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListByIDUsuario(oSQL, IDUsuario);
                return oSQL.Open<Usuariotipodeviagem>();
            }
        }

        public async Task<List<Usuariotipodeviagem>> GetListByIDUsuarioAsync(long IDUsuario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListByIDUsuario(oSQL, IDUsuario);
                return await oSQL.OpenAsync<Usuariotipodeviagem>();
            }
        }

        /// <summary>
        /// The alias UTV is passed because it is the alias the FROM clause gives the table. The
        /// user id is bound as a parameter, and the SQL has no ORDER BY.
        /// </summary>
        private void PreparaSQLGetListByIDUsuario(ISQLQuery oSQL, long IDUsuario)
        {
            string sSQL = "SELECT " + GetStringPersistableAttributes("UTV") + @"
                               FROM USUARIOTIPODEVIAGEM UTV
                              WHERE UTV.IDUSUARIO = @IDUSUARIO";

            oSQL.SQL = sSQL;
            oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
        }
    }
}
