/*
 * Reads a user's business-area links from USUARIOAREADENEGOCIO. The sync and async methods both
 * build their statement with PreparaSQLGetListByIDUsuario, so they return the same columns,
 * filtered by IDUSUARIO. Each call opens and disposes its own query on this DAO's TransactionDB.
 */
using System;
using System.Collections.Generic;
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class UsuarioAreaDeNegocioDAO : AbstractDAO<Usuarioareadenegocio>
    {
        #region Construtores
        public UsuarioAreaDeNegocioDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }
        #endregion

        #region GET_s

        /// <summary>
        /// Returns every link row for the user, possibly an empty list.
        /// </summary>
        public List<Usuarioareadenegocio> GetListByIDUsuario(long IDUsuario)
        {
            using (ISQLQuery lSQLQry = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                this.PreparaSQLGetListByIDUsuario(lSQLQry, IDUsuario);
                return lSQLQry.Open<Usuarioareadenegocio>();
            }
        }
        public async Task<List<Usuarioareadenegocio>> GetListByIDUsuarioAsync(long IDUsuario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                this.PreparaSQLGetListByIDUsuario(oSQL, IDUsuario);
                return await oSQL.OpenAsync<Usuarioareadenegocio>(false);
            }
        }
        /// <summary>
        /// The "UAN" alias passed to the base column-list builder has to match the alias in FROM.
        /// </summary>
        private void PreparaSQLGetListByIDUsuario(ISQLQuery oSQL, long IDUsuario)
        {
            oSQL.SQL = @"SELECT " + base.GetStringPersistableAttributes("UAN") + @"
                               FROM USUARIOAREADENEGOCIO UAN 
                              WHERE UAN.IDUSUARIO = @IDUSUARIO";

            oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
        }
        #endregion
    }
}
