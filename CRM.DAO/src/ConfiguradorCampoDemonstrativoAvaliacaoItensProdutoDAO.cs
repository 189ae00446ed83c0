/*
 * Reads and writes rows of the CONFIGURADORCAMPODEMONSTRATIVOAVALIACAOITENSPRODUTO table as
 * ConfiguradorCampoDemonstrativoAvaliacaoItensProduto entities. Save and remove come from
 * AbstractDAO. Reads can fetch one row by ID, the whole table, the lowest ID, or every product row
 * reached through its item. That last read joins to CONFIGURADORCAMPODEMONSTRATIVOAVALIACAOITENS,
 * because product rows carry only their item's ID and the parent configurator ID lives on the
 * item. Each read creates a fresh ISQLQuery on the DAO's TransactionDB, lets a private PreparaSQL
 * method set its text and parameters, and disposes it after mapping.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ConfiguradorCampoDemonstrativoAvaliacaoItensProdutoDAO : AbstractDAO<ConfiguradorCampoDemonstrativoAvaliacaoItensProduto>
    {
        /// <summary>
        /// Both optional arguments are forwarded to the AbstractDAO base, which supplies the
        /// TransactionDB used to open each query.
        /// </summary>
        public ConfiguradorCampoDemonstrativoAvaliacaoItensProdutoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        { }

        public void Salvar(ConfiguradorCampoDemonstrativoAvaliacaoItensProduto ConfiguradorCampoDemonstrativoAvaliacaoItensProduto)
        {
            SaveChanges(ConfiguradorCampoDemonstrativoAvaliacaoItensProduto);
        }

        public ConfiguradorCampoDemonstrativoAvaliacaoItensProduto Get(long IDConfiguradorCampoDemonstrativoAvaliacaoItensProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(IDConfiguradorCampoDemonstrativoAvaliacaoItensProduto, oSQL);
                return oSQL.OpenFirstOrDefault<ConfiguradorCampoDemonstrativoAvaliacaoItensProduto>();
            }
        }

        /// <summary>
        /// Runs an unfiltered SELECT, so the list holds every row in the table.
        /// </summary>
        public List<ConfiguradorCampoDemonstrativoAvaliacaoItensProduto> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetList(oSQL);
                return oSQL.Open<ConfiguradorCampoDemonstrativoAvaliacaoItensProduto>();
            }
        }
        /// <summary>
        /// Going through the item table means a product row comes back only when its item exists
        /// and belongs to the given IDCONFIGURADORCAMPODEMONSTRATIVO.
        /// </summary>
        public List<ConfiguradorCampoDemonstrativoAvaliacaoItensProduto> GetListByIDConfiguradorCampoDemonstrativo(long IDConfiguradorCampoDemonstrativo)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByIDConfiguradorCampoDemonstrativo(IDConfiguradorCampoDemonstrativo, oSQL);
                return oSQL.Open<ConfiguradorCampoDemonstrativoAvaliacaoItensProduto>();
            }
        }
        /// <summary>
        /// The await sits inside the using block so the query is disposed only after OpenAsync has
        /// mapped all rows.
        /// </summary>
        public async Task<List<ConfiguradorCampoDemonstrativoAvaliacaoItensProduto>> GetListByIDConfiguradorCampoDemonstrativoAsync(long IDConfiguradorCampoDemonstrativo)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByIDConfiguradorCampoDemonstrativo(IDConfiguradorCampoDemonstrativo, oSQL);
                return await oSQL.OpenAsync<ConfiguradorCampoDemonstrativoAvaliacaoItensProduto>();
            }
        }

        /// <summary>
        /// Returns the product row with the smallest ID, or the default value when the table has no
        /// rows.
        /// </summary>
        public ConfiguradorCampoDemonstrativoAvaliacaoItensProduto GetFirst()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetFirst(oSQL);
                return oSQL.OpenFirstOrDefault<ConfiguradorCampoDemonstrativoAvaliacaoItensProduto>();
            }
        }

        public async Task<ConfiguradorCampoDemonstrativoAvaliacaoItensProduto> GetFirstAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetFirst(oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorCampoDemonstrativoAvaliacaoItensProduto>();
            }
        }

        #region PreparaSQL
        private void PreparaSQLGet(long IDConfiguradorCampoDemonstrativoAvaliacaoItensProduto, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() +
                              @" FROM CONFIGURADORCAMPODEMONSTRATIVOAVALIACAOITENSPRODUTO CP	
                              WHERE CP.IDCONFIGURADORCAMPODEMONSTRATIVOAVALIACAOITENSPRODUTO = @IDCONFIGURADORCAMPODEMONSTRATIVOAVALIACAOITENSPRODUTO";

            oSQL.ParamByName["IDCONFIGURADORCAMPODEMONSTRATIVOAVALIACAOITENSPRODUTO"] = IDConfiguradorCampoDemonstrativoAvaliacaoItensProduto;
        }

        private void PreparaSQLGetList(ISQLQuery oSQL)
        {
            // No WHERE clause and no parameters, so the whole table is read.
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() +
                              @" FROM CONFIGURADORCAMPODEMONSTRATIVOAVALIACAOITENSPRODUTO CP";
        }
        private void PreparaSQLGetListByIDConfiguradorCampoDemonstrativo(long IDConfiguradorCampoDemonstrativo, ISQLQuery oSQL)
        {
            // The column list is written out instead of coming from
            // GetStringPersistableAttributes, so only these four columns are filled on the
            // returned entities. Each column is prefixed with CP so it is read from the product
            // table and not from the joined CAI rows. With the inner join, if configurator 3 has
            // items 10 and 11 and item 10 has two products, those two rows are returned along with
            // any products of item 11.
            oSQL.SQL = @"SELECT CP.IDCONFIGURADORCAMPODEMONSTRATIVOAVALIACAOITENSPRODUTO,
                              CP.IDCONFIGURADORCAMPODEMONSTRATIVOAVALIACAOITENS,
                              CP.IDPRODUTO,
                              CP.QUANTIDADEDEAVALIACOES
                              FROM CONFIGURADORCAMPODEMONSTRATIVOAVALIACAOITENSPRODUTO CP	
                              INNER JOIN CONFIGURADORCAMPODEMONSTRATIVOAVALIACAOITENS CAI ON CAI.IDCONFIGURADORCAMPODEMONSTRATIVOAVALIACAOITENS = CP.IDCONFIGURADORCAMPODEMONSTRATIVOAVALIACAOITENS
                              WHERE CAI.IDCONFIGURADORCAMPODEMONSTRATIVO = @IDCONFIGURADORCAMPODEMONSTRATIVO";

            // The value is bound as a parameter for the placeholder in the CAI filter, not written
            // into the SQL text.
            oSQL.ParamByName["IDCONFIGURADORCAMPODEMONSTRATIVO"] = IDConfiguradorCampoDemonstrativo;
        }
        private void PreparaSQLGetFirst(ISQLQuery oSQL)
        {
            // ORDER BY the ID with LIMIT 1 keeps only the lowest ID, and LIMIT depends on a
            // dialect that accepts it.
            oSQL.SQL = "SELECT " + GetStringPersistableAttributes() +
                              @" FROM CONFIGURADORCAMPODEMONSTRATIVOAVALIACAOITENSPRODUTO 
                              ORDER BY IDCONFIGURADORCAMPODEMONSTRATIVOAVALIACAOITENSPRODUTO LIMIT 1";
        }
        #endregion

        /// <summary>
        /// Deletes by ID through the inherited Remove, without loading the entity first.
        /// </summary>
        public void Remover(long IDConfiguradorCampoDemonstrativoAvaliacaoItensProduto)
        {
            Remove(IDConfiguradorCampoDemonstrativoAvaliacaoItensProduto);
        }
    }
}
