/*
 * Reads and writes rows of CONFIGURADORCAMPODESMONSTRATIVOCAMPOSADICIONAIS as
 * ConfiguradorCampoDesmonstrativoCamposAdicionais entities, with save and remove delegated to
 * AbstractDAO. Reads fetch one row by its ID or all rows for a given
 * IDCONFIGURADORCAMPODEMONSTRATIVO. Each read builds its SQL inline on a new ISQLQuery opened with
 * the DAO's TransactionDB and disposes it through a using block.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ConfiguradorCampoDesmonstrativoCamposAdicionaisDAO : AbstractDAO<ConfiguradorCampoDesmonstrativoCamposAdicionais>
    {
        public ConfiguradorCampoDesmonstrativoCamposAdicionaisDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        { }

        public void Salvar(ConfiguradorCampoDesmonstrativoCamposAdicionais ConfiguradorCampoDesmonstrativoCamposAdicionais)
        {
            SaveChanges(ConfiguradorCampoDesmonstrativoCamposAdicionais);
        }

        public ConfiguradorCampoDesmonstrativoCamposAdicionais Get(long IDConfiguradorCampoDesmonstrativoCamposAdicionais)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The table and its ID column are spelled DESMONSTRATIVO, while the parent column
                // in the list queries is spelled DEMONSTRATIVO, so each name must stay exactly as
                // written to match the schema.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() +
                              @" FROM CONFIGURADORCAMPODESMONSTRATIVOCAMPOSADICIONAIS C	
                              WHERE C.IDCONFIGURADORCAMPODESMONSTRATIVOCAMPOSADICIONAIS = @IDCONFIGURADORCAMPODESMONSTRATIVOCAMPOSADICIONAIS";

                oSQL.ParamByName["IDCONFIGURADORCAMPODESMONSTRATIVOCAMPOSADICIONAIS"] = IDConfiguradorCampoDesmonstrativoCamposAdicionais;

                // OpenFirstOrDefault is used because the ID identifies at most one row, and the
                // default value comes back when it matches nothing.
                return oSQL.OpenFirstOrDefault<ConfiguradorCampoDesmonstrativoCamposAdicionais>();
            }
        }

        public List<ConfiguradorCampoDesmonstrativoCamposAdicionais> GetListByIDConfiguradorCampoDemonstrativo(long IDConfiguradorCampoDemonstrativo)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // For IDCONFIGURADORCAMPODEMONSTRATIVO 4, every additional-field row linked to 4
                // is returned, or an empty list when there are none.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("C") +
                              @" FROM CONFIGURADORCAMPODESMONSTRATIVOCAMPOSADICIONAIS C	
                              WHERE C.IDCONFIGURADORCAMPODEMONSTRATIVO = @IDCONFIGURADORCAMPODEMONSTRATIVO";

                oSQL.ParamByName["IDCONFIGURADORCAMPODEMONSTRATIVO"] = IDConfiguradorCampoDemonstrativo;

                return oSQL.Open<ConfiguradorCampoDesmonstrativoCamposAdicionais>();
            }
        }
        /// <summary>
        /// Same SQL as the synchronous version, which must be kept in step with it. The await stays
        /// inside the using block so disposal waits for OpenAsync.
        /// </summary>
        public async Task<List<ConfiguradorCampoDesmonstrativoCamposAdicionais>> GetListByIDConfiguradorCampoDemonstrativoAsync(long IDConfiguradorCampoDemonstrativo)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("C") +
                              @" FROM CONFIGURADORCAMPODESMONSTRATIVOCAMPOSADICIONAIS C	
                              WHERE C.IDCONFIGURADORCAMPODEMONSTRATIVO = @IDCONFIGURADORCAMPODEMONSTRATIVO";

                oSQL.ParamByName["IDCONFIGURADORCAMPODEMONSTRATIVO"] = IDConfiguradorCampoDemonstrativo;

                return await oSQL.OpenAsync<ConfiguradorCampoDesmonstrativoCamposAdicionais>();
            }
        }

        /// <summary>
        /// Passes the ID to the inherited Remove, so no entity has to be loaded beforehand.
        /// </summary>
        public void Remover(long IDConfiguradorCampoDesmonstrativoCamposAdicionais)
        {
            Remove(IDConfiguradorCampoDesmonstrativoCamposAdicionais);
        }
    }
}
