/*
 * Reads and deletes a user's registrant exception rows in table USUARIOREGISTRANTEEXCECOESTABELA
 * through AbstractDAO. A public method opens a query on the DAO's TransactionDB and lets a private
 * helper set the SQL and its bound parameter. It then runs the query and disposes it when the
 * using block closes. The sync and async per-user reads share one helper.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class UsuarioRegistranteExcecoesTabelaDAO : AbstractDAO<UsuarioRegistranteExcecoesTabela>
    {
        public UsuarioRegistranteExcecoesTabelaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller) { }

        public List<UsuarioRegistranteExcecoesTabela> GetListPorUsuario(long idusuario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                GetSQLGetListPorUsuario(idusuario, oSQL);
                return oSQL.Open<UsuarioRegistranteExcecoesTabela>();
            }
        }

        public async Task<List<UsuarioRegistranteExcecoesTabela>> GetListPorUsuarioAsync(long idusuario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                GetSQLGetListPorUsuario(idusuario, oSQL);
                return await oSQL.OpenAsync<UsuarioRegistranteExcecoesTabela>();
            }
        }

        private void GetSQLGetListPorUsuario(long idusuario, ISQLQuery oSQL)
        {
            string sSQL = @"SELECT " + GetStringPersistableAttributes(null) + @"
                            FROM USUARIOREGISTRANTEEXCECOESTABELA
                           WHERE IDUSUARIO = @IDUSUARIO";
            oSQL.SQL = sSQL;
            oSQL.ParamByName["IDUSUARIO"] = idusuario;
        }

        /// <summary>
        /// Returns every row of the registrant. The SQL has no ORDER BY, so row order is not fixed.
        /// </summary>
        public List<UsuarioRegistranteExcecoesTabela> GetListPorRegistrante(long idRegistrante)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListPorRegistrante(idRegistrante, oSQL);
                return oSQL.Open<UsuarioRegistranteExcecoesTabela>();
            }
        }

        private void PreparaSQLGetListPorRegistrante(long idRegistrante, ISQLQuery oSQL)
        {
            string sSQL = @"SELECT " + GetStringPersistableAttributes(null) + @"
                            FROM USUARIOREGISTRANTEEXCECOESTABELA
                           WHERE IDREGISTRANTE = @IDREGISTRANTE";
            oSQL.SQL = sSQL;
            oSQL.ParamByName["IDREGISTRANTE"] = idRegistrante;
        }

        /// <summary>
        /// Deletes one row by primary key through the base Remove.
        /// </summary>
        public void Remover(long IDUsuarioRegistranteExcecoesTabela)
        {
            Remove(IDUsuarioRegistranteExcecoesTabela);
        }
    }
}
