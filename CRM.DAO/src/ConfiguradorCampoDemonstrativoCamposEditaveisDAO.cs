/*
 * Lists rows of CONFIGURADORCAMPODEMONSTRATIVOCAMPOSEDITAVEIS as
 * ConfiguradorCampoDemonstrativoCamposEditaveis entities for one IDCONFIGURADORCAMPODEMONSTRATIVO.
 * Both methods build the SQL inline on a query opened with the DAO's TransactionDB, and neither of
 * them saves or removes.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ConfiguradorCampoDemonstrativoCamposEditaveisDAO : AbstractDAO<ConfiguradorCampoDemonstrativoCamposEditaveis>
    {
        public ConfiguradorCampoDemonstrativoCamposEditaveisDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        { }

        public List<ConfiguradorCampoDemonstrativoCamposEditaveis> GetListByIDConfiguradorCampoDemonstrativo(long IDConfiguradorCampoDemonstrativo)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The alias "C" passed to GetStringPersistableAttributes matches the alias in the
                // FROM clause.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("C") +
                            @" FROM CONFIGURADORCAMPODEMONSTRATIVOCAMPOSEDITAVEIS C
                                WHERE C.IDCONFIGURADORCAMPODEMONSTRATIVO = @IDCONFIGURADORCAMPODEMONSTRATIVO";

                oSQL.ParamByName["IDCONFIGURADORCAMPODEMONSTRATIVO"] = IDConfiguradorCampoDemonstrativo;

                return oSQL.Open<ConfiguradorCampoDemonstrativoCamposEditaveis>();
            }
        }
        /// <summary>
        /// Repeats the synchronous SQL word for word, so any change must be made in both methods.
        /// The await inside the using block keeps the query open until the list is mapped.
        /// </summary>
        public async Task<List<ConfiguradorCampoDemonstrativoCamposEditaveis>> GetListByIDConfiguradorCampoDemonstrativoAsync(long IDConfiguradorCampoDemonstrativo)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("C") +
                            @" FROM CONFIGURADORCAMPODEMONSTRATIVOCAMPOSEDITAVEIS C
                                WHERE C.IDCONFIGURADORCAMPODEMONSTRATIVO = @IDCONFIGURADORCAMPODEMONSTRATIVO";

                oSQL.ParamByName["IDCONFIGURADORCAMPODEMONSTRATIVO"] = IDConfiguradorCampoDemonstrativo;

                return await oSQL.OpenAsync<ConfiguradorCampoDemonstrativoCamposEditaveis>();
            }
        }
    }
}
