/*
 * Reads and writes rows of the CONFIGURADORCAMPODEMONSTRATIVOAVALIACAO table as
 * ConfiguradorCampoDemonstrativoAvaliacao entities, adding typed wrappers around the inherited
 * AbstractDAO save and remove. Each public read opens a new ISQLQuery from Contexto.Util with the
 * DAO's TransactionDB and hands it to a private PreparaSQL method that sets the SQL text and
 * parameters. It then maps the rows and disposes the query. The prepare call must come before Open
 * or OpenFirstOrDefault, because those execute whatever SQL the query holds at that moment.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ConfiguradorCampoDemonstrativoAvaliacaoDAO : AbstractDAO<ConfiguradorCampoDemonstrativoAvaliacao>
    {
        /// <summary>
        /// Both arguments are optional and go unchanged to the AbstractDAO base, which holds the
        /// TransactionDB that every query here is created with.
        /// </summary>
        public ConfiguradorCampoDemonstrativoAvaliacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        { }

        public void Salvar(ConfiguradorCampoDemonstrativoAvaliacao ConfiguradorCampoDemonstrativoAvaliacao)
        {
            SaveChanges(ConfiguradorCampoDemonstrativoAvaliacao);
        }

        public ConfiguradorCampoDemonstrativoAvaliacao Get(long IDConfiguradorCampoDemonstrativoAvaliacao)
        {
            // The using block disposes the query once the mapped result has been returned, so each
            // call opens and releases its own query.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(IDConfiguradorCampoDemonstrativoAvaliacao, oSQL);
                return oSQL.OpenFirstOrDefault<ConfiguradorCampoDemonstrativoAvaliacao>();
            }
        }

        /// <summary>
        /// Returns every row whose IDCONFIGURADORCAMPODEMONSTRATIVO equals the argument; for
        /// example, 5 yields all rows linked to 5, and an empty list comes back when none match.
        /// </summary>
        public List<ConfiguradorCampoDemonstrativoAvaliacao> GetListporConfigurador(long IDConfiguradorCampoDemonstrativo)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListPorConfigurador(IDConfiguradorCampoDemonstrativo, oSQL);
                return oSQL.Open<ConfiguradorCampoDemonstrativoAvaliacao>();
            }
        }

        public ConfiguradorCampoDemonstrativoAvaliacao GetFirst()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetFirst(oSQL);
                return oSQL.OpenFirstOrDefault<ConfiguradorCampoDemonstrativoAvaliacao>();
            }
        }

        /// <summary>
        /// The await stays inside the using block so the query is disposed only after the read
        /// completes; returning the task without awaiting would dispose it while it is still
        /// running.
        /// </summary>
        public async Task<ConfiguradorCampoDemonstrativoAvaliacao> GetFirstAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetFirst(oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorCampoDemonstrativoAvaliacao>();
            }
        }

        #region PreparaSQL
        private void PreparaSQLGet(long IDConfiguradorCampoDemonstrativoAvaliacao, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() +
                              @" FROM CONFIGURADORCAMPODEMONSTRATIVOAVALIACAO C	
                              WHERE C.IDCONFIGURADORCAMPODEMONSTRATIVOAVALIACAO = @IDCONFIGURADORCAMPODEMONSTRATIVOAVALIACAO";

            // The key is the placeholder name without the @ sign, and the value is bound as a
            // parameter rather than concatenated into the SQL text.
            oSQL.ParamByName["IDCONFIGURADORCAMPODEMONSTRATIVOAVALIACAO"] = IDConfiguradorCampoDemonstrativoAvaliacao;
        }

        private void PreparaSQLGetListPorConfigurador(long IDConfiguradorCampoDemonstrativo, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("C") +
                              @" FROM CONFIGURADORCAMPODEMONSTRATIVOAVALIACAO C	
                              WHERE C.IDCONFIGURADORCAMPODEMONSTRATIVO = @IDCONFIGURADORCAMPODEMONSTRATIVO";
            
            oSQL.ParamByName["IDCONFIGURADORCAMPODEMONSTRATIVO"] = IDConfiguradorCampoDemonstrativo;
        }

        private void PreparaSQLGetFirst( ISQLQuery oSQL)
        {
            // Ordering by the ID with LIMIT 1 picks the row with the smallest ID, and LIMIT
            // requires a database dialect that accepts it.
            oSQL.SQL = "SELECT " + GetStringPersistableAttributes() +
                             @" FROM CONFIGURADORCAMPODEMONSTRATIVOAVALIACAO 
                              ORDER BY IDCONFIGURADORCAMPODEMONSTRATIVOAVALIACAO LIMIT 1";
        }
        #endregion

        public void Remover(long ID)
        {
            Remove(ID);
        }
    }
}
