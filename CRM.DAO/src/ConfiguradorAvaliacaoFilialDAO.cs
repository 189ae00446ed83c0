/*
 * Reads and writes the branch rows of an evaluation setting. Single-row load, save and delete pass
 * straight to the AbstractDAO base methods. The two list queries filtered by setting and
 * evaluation type share one private helper that fills in the SQL text and parameters, so the sync
 * and async versions always run the same statement. Lookup by a set of row ids builds its IN list
 * directly from the array. Each query opens its own ISQLQuery with the DAO's TransactionDB and
 * disposes it once the rows are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Data access for the branches assigned to an evaluation setting, kept in
    /// CONFIGURADORAVALIACAOFILIAL.
    /// </summary>
    public class ConfiguradorAvaliacaoFilialDAO : AbstractDAO<ConfiguradorAvaliacaoFilial>
    {
        /// <summary>
        /// LimitResultados is accepted but never used in this class.
        /// </summary>
        public ConfiguradorAvaliacaoFilialDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
            : base(TransactionDB, Controller)
        {
        }

        public ConfiguradorAvaliacaoFilial Get(long IDConfiguradorAvaliacaoFilial)
        {
            return GetGeneric(IDConfiguradorAvaliacaoFilial);
        }

        public async Task<ConfiguradorAvaliacaoFilial> GetAsync(long IDConfiguradorAvaliacaoFilial)
        {
            return await GetGenericAsync(IDConfiguradorAvaliacaoFilial);
        }

        public void Salvar(ConfiguradorAvaliacaoFilial ConfiguradorAvaliacaoFilial)
        {
            SaveChanges(ConfiguradorAvaliacaoFilial);
        }

        public void Excluir(long IDConfiguradorAvaliacaoFilial)
        {
            Remove(IDConfiguradorAvaliacaoFilial);
        }

        public List<ConfiguradorAvaliacaoFilial> GetListConfiguradorAvaliacaoFilial(long IDConfiguradorAvaliacao, long IDTipoAvaliacao)
        {
            using (DAO.interfaces.ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Routing both versions through the helper keeps the statement and parameter names
                // in one place.
                PreparaSQLGetListConfiguradorAvaliacaoFilial(IDConfiguradorAvaliacao, IDTipoAvaliacao, SQL);
                return SQL.Open<ConfiguradorAvaliacaoFilial>();
            }
        }
        public async Task<List<ConfiguradorAvaliacaoFilial>> GetListConfiguradorAvaliacaoFilialAsync(long IDConfiguradorAvaliacao, long IDTipoAvaliacao)
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListConfiguradorAvaliacaoFilial(IDConfiguradorAvaliacao, IDTipoAvaliacao, oSQL);
                // Awaiting inside the using block keeps the query object alive until the async
                // read finishes, and only then disposes it.
                return await oSQL.OpenAsync<ConfiguradorAvaliacaoFilial>();
            }
        }

        /// <summary>
        /// Both filters are bound as parameters, so only rows matching the setting and the
        /// evaluation type together are returned.
        /// </summary>
        private void PreparaSQLGetListConfiguradorAvaliacaoFilial(long IDConfiguradorAvaliacao, long IDTipoAvaliacao, ISQLQuery oSQL)
        {
            // The CAF prefix given to GetStringPersistableAttributes must match the table alias in
            // the FROM clause.
            oSQL.SQL =
                $@"SELECT {GetStringPersistableAttributes("CAF")}
                               FROM CONFIGURADORAVALIACAOFILIAL CAF
                               WHERE CAF.IDCONFIGURADORAVALIACAO = @IDCONFIGURADORAVALIACAO
                                 AND CAF.IDTIPOAVALIACAO = @IDTIPOAVALIACAO";

            // The keys are the placeholder names without the @ sign and must match the text above.
            oSQL.ParamByName["IDCONFIGURADORAVALIACAO"] = IDConfiguradorAvaliacao;
            oSQL.ParamByName["IDTIPOAVALIACAO"] = IDTipoAvaliacao;
        }

        /// <summary>
        /// The ids are joined into the IN list as text, e.g. {3, 8} becomes "IN (3, 8)"; an empty
        /// array gives "IN ()", which the database rejects.
        /// </summary>
        public List<ConfiguradorAvaliacaoFilial> GetListByConfiguradorAvaliacaoFilial(long[] IDsConfiguradorAvaliacaoFilial)
        {
            using (DAO.interfaces.ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The ids are typed long, so the joined text contains only digits, minus signs,
                // commas and spaces.
                SQL.SQL =
                   $@"SELECT {GetStringPersistableAttributes("CAF")}
                               FROM CONFIGURADORAVALIACAOFILIAL CAF
                               WHERE CAF.IDCONFIGURADORAVALIACAOFILIAL IN ({string.Join(", ", IDsConfiguradorAvaliacaoFilial)})";

                return SQL.Open<ConfiguradorAvaliacaoFilial>();
            }
        }
    }
}
