/*
 * Reads CONFIGURADORPAINELATENDIMENTOS rows by ID, as a full list joined with the web access
 * profile description, or as the active row for one web profile. Sync and async variants share
 * private PreparaSQLGet methods, so each query is written once and only the open call differs.
 * PossuiHistórico checks PAINELATENDIMENTOSEXECUCAOHISTORICO for execution history of an automated
 * attendance.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ConfiguradorPainelAtendimentosDAO : AbstractDAO<ConfiguradorPainelAtendimentos>
    {
        public ConfiguradorPainelAtendimentosDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public ConfiguradorPainelAtendimentos Get(long IDConfiguradorPainelAtendimentos)
        {
            // This overload of SQLQueryNewInstance is called with the transaction only, unlike the
            // DAOs that also pass true and false.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(IDConfiguradorPainelAtendimentos, oSQL);

                return oSQL.OpenFirstOrDefault<ConfiguradorPainelAtendimentos>();
            }
        }

        public async Task<ConfiguradorPainelAtendimentos> GetAsync(long IDConfiguradorPainelAtendimentos)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(IDConfiguradorPainelAtendimentos, oSQL);

                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorPainelAtendimentos>();
            }
        }

        /// <summary>
        /// The ID is placed into the SQL text with String.Format and no parameter is bound. Both
        /// Get and GetAsync rely on this method.
        /// </summary>
        private void PreparaSQLGet(long IDConfiguradorPainelAtendimentos, ISQLQuery oSQL)
        {
            oSQL.SQL = String.Format(@"SELECT {0} 
                            FROM CONFIGURADORPAINELATENDIMENTOS 
                           WHERE IDCONFIGURADORPAINELATENDIMENTOS = {1}", GetStringPersistableAttributes(), IDConfiguradorPainelAtendimentos);
        }

        public List<ConfiguradorPainelAtendimentos> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The INNER JOIN leaves out configurators with no matching PERFILACESSOWEB row.
                // The profile description is returned under the alias
                // PERFILACESSOWEBENTIDADE_DESCRICAO alongside the entity's own columns.
                oSQL.SQL = String.Format(@"SELECT {0}, 
                                     PAW.DESCRICAO AS PERFILACESSOWEBENTIDADE_DESCRICAO 
                                FROM CONFIGURADORPAINELATENDIMENTOS
                               INNER JOIN PERFILACESSOWEB PAW ON PAW.IDPERFILACESSOWEB = CONFIGURADORPAINELATENDIMENTOS.IDPERFILACESSOWEB", GetStringPersistableAttributes());

                return oSQL.Open<ConfiguradorPainelAtendimentos>();
            }
        }

        public async Task<ConfiguradorPainelAtendimentos> GetPorPerfilAcessoWEBAsync(long IDPerfilAcessoWEB)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The async and sync lookups by profile share PreparaSQLGetPorPerfilAcessoWEB and
                // differ only in how the query is opened.
                PreparaSQLGetPorPerfilAcessoWEB(IDPerfilAcessoWEB, oSQL);

                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorPainelAtendimentos>();
            }
        }

        public ConfiguradorPainelAtendimentos GetPorPerfilAcessoWEB(long IDPerfilAcessoWEB)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetPorPerfilAcessoWEB(IDPerfilAcessoWEB, oSQL);

                return oSQL.OpenFirstOrDefault<ConfiguradorPainelAtendimentos>();
            }
        }

        private void PreparaSQLGetPorPerfilAcessoWEB(long IDPerfilAcessoWEB, ISQLQuery oSQL)
        {
            // Only active configurators match. If one profile has several active rows,
            // OpenFirstOrDefault in the callers keeps the first one returned.
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @" 
                            FROM CONFIGURADORPAINELATENDIMENTOS
                           WHERE ATIVO = 1
                             AND IDPERFILACESSOWEB = @IDPERFILACESSOWEB";

            oSQL.ParamByName["IDPERFILACESSOWEB"] = IDPerfilAcessoWEB;
        }

        /// <summary>
        /// Returns true when at least one history row references the given automated-attendance ID.
        /// Only the history key column is selected, and the rows are counted after they are loaded.
        /// </summary>
        public bool PossuiHistórico(long IDAtendimentoAutomatizado)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = String.Format(@"SELECT IDPAINELATENDIMENTOSEXECUCAOHISTORICO FROM PAINELATENDIMENTOSEXECUCAOHISTORICO WHERE IDCONFIGURADORPAINELATENDIMENTOS_ATENDIMENTOSAUTOMATIZADOS = {0}", IDAtendimentoAutomatizado);

                return oSQL.Open<ConfiguradorPainelAtendimentos>().Count > 0;
            }
        }
    }
}
