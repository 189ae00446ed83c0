/*
 * Reads user link rows of CONFIGURADORPAINELATENDIMENTOS_USUARIO as entities, either one row by
 * its own key or all rows for a given IDCONFIGURADORPAINELATENDIMENTOS. Each method builds a new
 * ISQLQuery on TransactionDB through Contexto.Util, writes the SELECT, opens it, and disposes it
 * when the using block closes. The sync and async lookups by key share PreparaSQLGet.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ConfiguradorPainelAtendimentos_UsuarioDAO : AbstractDAO<ConfiguradorPainelAtendimentos_Usuario>
    {
        /// <summary>
        /// Both parameters are optional and are passed to AbstractDAO as given.
        /// </summary>
        public ConfiguradorPainelAtendimentos_UsuarioDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }
        public ConfiguradorPainelAtendimentos_Usuario Get(Int64 IDConfiguradorPainelAtendimentos_Usuario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(IDConfiguradorPainelAtendimentos_Usuario, oSQL);
                return oSQL.OpenFirstOrDefault<ConfiguradorPainelAtendimentos_Usuario>();
            }
        }

        public async Task<ConfiguradorPainelAtendimentos_Usuario> GetAsync(Int64 IDConfiguradorPainelAtendimentos_Usuario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(IDConfiguradorPainelAtendimentos_Usuario, oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorPainelAtendimentos_Usuario>(false);
            }
        }

        /// <summary>
        /// The column list comes from GetStringPersistableAttributes, and the key is formatted into
        /// the text, so 15 yields IDCONFIGURADORPAINELATENDIMENTOS_USUARIO = 15.
        /// </summary>
        void PreparaSQLGet(Int64 IDConfiguradorPainelAtendimentos_Usuario, ISQLQuery oSQL)
        {
            oSQL.SQL = string.Format(@"SELECT {0} 
                            FROM CONFIGURADORPAINELATENDIMENTOS_USUARIO 
                           WHERE IDCONFIGURADORPAINELATENDIMENTOS_USUARIO = {1}", GetStringPersistableAttributes(), IDConfiguradorPainelAtendimentos_Usuario);
        }

        /// <summary>
        /// This is the async counterpart of GetListPorConfigurador, even though the names differ.
        /// Its SQL is the same but written out separately, so keep both in step when the query
        /// changes.
        /// </summary>
        public async Task<List<ConfiguradorPainelAtendimentos_Usuario>> GetPorIDConfiguradorPainelAtendimentosAsync(Int64 IDConfiguradorPainelAtendimentos)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()} 
                                FROM CONFIGURADORPAINELATENDIMENTOS_USUARIO 
                               WHERE IDCONFIGURADORPAINELATENDIMENTOS = {IDConfiguradorPainelAtendimentos}";
                return await oSQL.OpenAsync<ConfiguradorPainelAtendimentos_Usuario>(false);
            }
        }

        /// <summary>
        /// One configurator can have many user rows, so this returns every match for the parent ID
        /// rather than a single entity.
        /// </summary>
        public List<ConfiguradorPainelAtendimentos_Usuario> GetListPorConfigurador(Int64 IDConfiguradorPainelAtendimentos)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM CONFIGURADORPAINELATENDIMENTOS_USUARIO 
                               WHERE IDCONFIGURADORPAINELATENDIMENTOS = {IDConfiguradorPainelAtendimentos}";
                return oSQL.Open<ConfiguradorPainelAtendimentos_Usuario>();
            }
        }
    }
}
