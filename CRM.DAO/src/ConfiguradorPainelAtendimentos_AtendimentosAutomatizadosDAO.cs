/*
 * Reads rows of the CONFIGURADORPAINELATENDIMENTOS_ATENDIMENTOSAUTOMATIZADOS table as entities in
 * three ways: by each row's own ID, as a full list, or filtered by the parent
 * IDCONFIGURADORPAINELATENDIMENTOS. Each method opens a new ISQLQuery from Contexto.Util on the
 * DAO's TransactionDB, has a private Prepara helper write the SELECT text into it, runs it, and
 * disposes it when the using block ends. Each sync and async pair shares one helper, so both build
 * the same SQL, and changing a helper changes both.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ConfiguradorPainelAtendimentos_AtendimentosAutomatizadosDAO : AbstractDAO<ConfiguradorPainelAtendimentos_AtendimentosAutomatizados>
    {
        /// <summary>
        /// Both arguments are optional and go straight to AbstractDAO. The queries below read
        /// TransactionDB back when they create each ISQLQuery.
        /// </summary>
        public ConfiguradorPainelAtendimentos_AtendimentosAutomatizadosDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }
        /// <summary>
        /// Returns the row whose own key equals the ID, read through OpenFirstOrDefault.
        /// </summary>
        public ConfiguradorPainelAtendimentos_AtendimentosAutomatizados Get(Int64 IDConfiguradorPainelAtendimentos_AtendimentosAutomatizados)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(IDConfiguradorPainelAtendimentos_AtendimentosAutomatizados, oSQL);
                return oSQL.OpenFirstOrDefault<ConfiguradorPainelAtendimentos_AtendimentosAutomatizados>();
            }
        }

        /// <summary>
        /// The await sits inside the using block, so the query is disposed only after the read has
        /// finished.
        /// </summary>
        public async Task<ConfiguradorPainelAtendimentos_AtendimentosAutomatizados> GetAsync(Int64 IDConfiguradorPainelAtendimentos_AtendimentosAutomatizados)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(IDConfiguradorPainelAtendimentos_AtendimentosAutomatizados, oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorPainelAtendimentos_AtendimentosAutomatizados>(false);
            }
        }

        /// <summary>
        /// The ID goes into the text as a plain number, so for ID 42 the WHERE clause becomes
        /// IDCONFIGURADORPAINELATENDIMENTOS_ATENDIMENTOSAUTOMATIZADOS = 42. The column list comes
        /// from GetStringPersistableAttributes, so it follows the entity's persisted fields.
        /// </summary>
        void PreparaSQLGet(Int64 IDConfiguradorPainelAtendimentos_AtendimentosAutomatizados, ISQLQuery oSQL)
        {
            oSQL.SQL = string.Format(@"SELECT {0} 
                            FROM CONFIGURADORPAINELATENDIMENTOS_ATENDIMENTOSAUTOMATIZADOS 
                           WHERE IDCONFIGURADORPAINELATENDIMENTOS_ATENDIMENTOSAUTOMATIZADOS = {1}", GetStringPersistableAttributes(), IDConfiguradorPainelAtendimentos_AtendimentosAutomatizados);
        }

        /// <summary>
        /// There is no WHERE clause, so every row of the table is loaded in one call.
        /// </summary>
        public List<ConfiguradorPainelAtendimentos_AtendimentosAutomatizados> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()} 
                                FROM CONFIGURADORPAINELATENDIMENTOS_ATENDIMENTOSAUTOMATIZADOS";
                return oSQL.Open<ConfiguradorPainelAtendimentos_AtendimentosAutomatizados>();
            }
        }

        public async Task<List<ConfiguradorPainelAtendimentos_AtendimentosAutomatizados>> GetPorIDConfiguradorPainelAtendimentosAsync(Int64 IDConfiguradorPainelAtendimentos)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetPorIDConfigurador(IDConfiguradorPainelAtendimentos, oSQL);
                return await oSQL.OpenAsync<ConfiguradorPainelAtendimentos_AtendimentosAutomatizados>(false);
            }
        }

        public List<ConfiguradorPainelAtendimentos_AtendimentosAutomatizados> GetPorIDConfiguradorPainelAtendimentos(Int64 IDConfiguradorPainelAtendimentos)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetPorIDConfigurador(IDConfiguradorPainelAtendimentos, oSQL);
                return oSQL.Open<ConfiguradorPainelAtendimentos_AtendimentosAutomatizados>();
            }  
        }

        /// <summary>
        /// Filters by the parent configurator column, not by the row's own key, so one ID can match
        /// many rows or none.
        /// </summary>
        void PreparaSQLGetPorIDConfigurador(Int64 IDConfiguradorPainelAtendimentos, ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()} 
                                FROM CONFIGURADORPAINELATENDIMENTOS_ATENDIMENTOSAUTOMATIZADOS 
                               WHERE IDCONFIGURADORPAINELATENDIMENTOS = {IDConfiguradorPainelAtendimentos}";
        }
    }
}
