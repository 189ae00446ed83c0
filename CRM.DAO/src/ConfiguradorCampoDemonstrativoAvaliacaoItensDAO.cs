/*
 * Reads and writes rows of the CONFIGURADORCAMPODEMONSTRATIVOAVALIACAOITENS table as
 * ConfiguradorCampoDemonstrativoAvaliacaoItens entities, with save and remove delegated to the
 * inherited AbstractDAO. Every public read creates its own ISQLQuery bound to the DAO's
 * TransactionDB and fills it through a private PreparaSQL method. It then runs the query
 * synchronously or asynchronously and disposes it at the end of a using block. The sync and async
 * list methods share one prepare method, so a change to that query affects both alike.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ConfiguradorCampoDemonstrativoAvaliacaoItensDAO : AbstractDAO<ConfiguradorCampoDemonstrativoAvaliacaoItens>
    {
        /// <summary>
        /// The optional transaction and controller are passed straight to the base class; every
        /// query below is opened with that TransactionDB.
        /// </summary>
        public ConfiguradorCampoDemonstrativoAvaliacaoItensDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        { }

        public void Salvar(ConfiguradorCampoDemonstrativoAvaliacaoItens ConfiguradorCampoDemonstrativoAvaliacaoItens)
        {
            SaveChanges(ConfiguradorCampoDemonstrativoAvaliacaoItens);
        }

        public ConfiguradorCampoDemonstrativoAvaliacaoItens Get(long IDConfiguradorCampoDemonstrativoAvaliacaoItens)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(IDConfiguradorCampoDemonstrativoAvaliacaoItens, oSQL);
                return oSQL.OpenFirstOrDefault<ConfiguradorCampoDemonstrativoAvaliacaoItens>();
            }
        }

        /// <summary>
        /// Filters on the parent IDCONFIGURADORCAMPODEMONSTRATIVO, so for 12 it returns every item
        /// row whose column holds 12, or an empty list when there is none.
        /// </summary>
        public List<ConfiguradorCampoDemonstrativoAvaliacaoItens> GetListByIDConfiguradorCampoDemonstrativo(long IDConfiguradorCampoDemonstrativo)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListPorConfigurador(IDConfiguradorCampoDemonstrativo, oSQL);
                return oSQL.Open<ConfiguradorCampoDemonstrativoAvaliacaoItens>();
            }
        }
        /// <summary>
        /// Same query as the synchronous version; the await inside the using keeps the query alive
        /// until OpenAsync has produced the list.
        /// </summary>
        public async Task<List<ConfiguradorCampoDemonstrativoAvaliacaoItens>> GetListByIDConfiguradorCampoDemonstrativoAsync(long IDConfiguradorCampoDemonstrativo)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListPorConfigurador(IDConfiguradorCampoDemonstrativo, oSQL);
                return await oSQL.OpenAsync<ConfiguradorCampoDemonstrativoAvaliacaoItens>();
            }
        }

        /// <summary>
        /// Returns the item with the lowest ID, or the default value when the table is empty.
        /// </summary>
        public ConfiguradorCampoDemonstrativoAvaliacaoItens GetFirst()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetFirst(oSQL);
                return oSQL.OpenFirstOrDefault<ConfiguradorCampoDemonstrativoAvaliacaoItens>();
            }
        }

        public async Task<ConfiguradorCampoDemonstrativoAvaliacaoItens> GetFirstAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetFirst(oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorCampoDemonstrativoAvaliacaoItens>();
            }
        }

        #region PreparaSQL
        private void PreparaSQLGet(long IDConfiguradorCampoDemonstrativoAvaliacaoItens, ISQLQuery oSQL)
        {
            // The table is aliased C in the FROM clause, while the column list is requested
            // without an alias.
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() +
                              @" FROM CONFIGURADORCAMPODEMONSTRATIVOAVALIACAOITENS C	
                              WHERE C.IDCONFIGURADORCAMPODEMONSTRATIVOAVALIACAOITENS = @IDCONFIGURADORCAMPODEMONSTRATIVOAVALIACAOITENS";

            oSQL.ParamByName["IDCONFIGURADORCAMPODEMONSTRATIVOAVALIACAOITENS"] = IDConfiguradorCampoDemonstrativoAvaliacaoItens;
        }

        private void PreparaSQLGetListPorConfigurador(long IDConfiguradorCampoDemonstrativo, ISQLQuery oSQL)
        {
            // Passing "C" to GetStringPersistableAttributes matches the alias given to the table
            // in the FROM clause of this query.
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("C") +
                              @" FROM CONFIGURADORCAMPODEMONSTRATIVOAVALIACAOITENS C	
                              WHERE C.IDCONFIGURADORCAMPODEMONSTRATIVO = @IDCONFIGURADORCAMPODEMONSTRATIVO";

            oSQL.ParamByName["IDCONFIGURADORCAMPODEMONSTRATIVO"] = IDConfiguradorCampoDemonstrativo;
        }

        private void PreparaSQLGetFirst(ISQLQuery oSQL)
        {
            // No parameter is set here; ORDER BY the ID with LIMIT 1 selects the smallest ID, and
            // LIMIT only works on a dialect that supports it.
            oSQL.SQL = "SELECT " + GetStringPersistableAttributes() +
                              @" FROM CONFIGURADORCAMPODEMONSTRATIVOAVALIACAOITENS 
                              ORDER BY IDCONFIGURADORCAMPODEMONSTRATIVOAVALIACAOITENS LIMIT 1";
        }
        #endregion

        /// <summary>
        /// Takes only the ID and passes it to the inherited Remove, so the caller does not need a
        /// loaded entity.
        /// </summary>
        public void Remover(long IDConfiguradorCampoDemonstrativoAvaliacaoItens)
        {
            Remove(IDConfiguradorCampoDemonstrativoAvaliacaoItens);
        }
    }
}
