/*
 * Reads rows of the AGENCIA table as Agencia lists, keeping only rows whose ATIVO is 1. Each
 * method opens its own query object on the DAO's TransactionDB and builds the SELECT from the base
 * class's persistable column list. Two methods also bind a cooperative-bank ID before running the
 * query. Nothing is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Xml.Serialization;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;


namespace CRM.DAO.dao
{
    /// <summary>
    /// Both constructor arguments default to null and are passed straight to AbstractDAO, which
    /// holds them for the queries here.
    /// </summary>
    public class AgenciaDAO : AbstractDAO<Agencia>
    {
        #region Methods

        #region AgenciaDAO

        /// <summary>
        /// Construtor sem ITransactionDB
        /// </summary>
        public AgenciaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        { }

        #endregion
        #region GetListAtivos
        /// <summary>
        /// Busca a lista de Agencia Ativa
        /// </summary>
        /// <returns>Agencia</returns>
        public async Task<List<Agencia>> GetListAtivos()
        {
            // The using block disposes the query object after the list is returned, including
            // after the await completes.
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                // COALESCE turns a null ATIVO into 0, so rows with no ATIVO value are excluded
                // along with rows set to 0.
                oSQL.SQL = "SELECT " + this.GetStringPersistableAttributes() + @"
                                FROM AGENCIA
                               WHERE COALESCE(ATIVO, 0) = 1";

                // The SQL has no ORDER BY, so the order of the returned agencies is left to the
                // database.
                return await oSQL.OpenAsync<Agencia>();
            }
        }
        #endregion

        #region GetListAtivosByIDBancoCooperativa
        /// <summary>
        /// Busca a lista de Agencia Ativa
        /// </summary>
        /// <returns>Agencia</returns>
        public async Task<List<Agencia>> GetListAtivosByIDBancoCooperativa(long IDBancoCooperativa)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT " + this.GetStringPersistableAttributes() + @"
                                FROM AGENCIA
                               WHERE COALESCE(ATIVO, 0) = 1 
                                 AND IDBANCOCOOPERATIVA = @IDBANCOCOOPERATIVA";

                // The ID is bound as a named parameter that matches the @IDBANCOCOOPERATIVA
                // placeholder, rather than being concatenated into the SQL text.
                oSQL.ParamByName["IDBANCOCOOPERATIVA"] = IDBancoCooperativa;

                return await oSQL.OpenAsync<Agencia>();
            }
        }
        #endregion

        #region GetListByIDBancoCooperativa
        /// <summary>
        /// Busca a lista de Agencia Ativa
        /// </summary>
        /// <returns>Agencia</returns>
        public List<Agencia> GetListByIDBancoCooperativa(long IDBancoCooperativa)
        {
            // Runs the same SQL and active filter as GetListAtivosByIDBancoCooperativa, but
            // synchronously through Open instead of OpenAsync.
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT " + this.GetStringPersistableAttributes() + @"
                                FROM AGENCIA
                               WHERE COALESCE(ATIVO, 0) = 1 
                                 AND IDBANCOCOOPERATIVA = @IDBANCOCOOPERATIVA";

                oSQL.ParamByName["IDBANCOCOOPERATIVA"] = IDBancoCooperativa;

                return oSQL.Open<Agencia>();
            }
        }
        #endregion

        #endregion
    }
}
