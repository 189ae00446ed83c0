/*
 * Reads and saves the product outflow configurator. Get loads the row with a given key and selects
 * only the key and FORMADELANCAMENTO. GetFirst and GetFirstAsync share PreparaSQLGetFirst and
 * return the lowest-key row with every column listed by GetStringPersistableAttributes. Each
 * public read opens its own query object, lets a private method fill in the SQL and parameters,
 * and then runs it inside the same using block.
 */
using System;
using System.Threading.Tasks;

using CRM.DAO.interfaces;
using CRM.DAO.contexto;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ConfiguradorEscoamentoDeProdutoDAO : AbstractDAO<ConfiguradorEscoamentoDeProduto>
    {
        public ConfiguradorEscoamentoDeProdutoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        { }

        //METODOS PUBLICOS
        public void Salvar(ConfiguradorEscoamentoDeProduto ConfiguradorEscoamentoDeProduto)
        {
            SaveChanges(ConfiguradorEscoamentoDeProduto);
        }
        public ConfiguradorEscoamentoDeProduto Get(long IDConfiguradorEscoamentoDeProduto)
        {
            using (var oSQL = Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // PreparaSQLGet only sets the text and the parameter; the query runs on the next
                // line, so that order must stay.
                PreparaSQLGet(IDConfiguradorEscoamentoDeProduto, oSQL);
                // Only the key and FORMADELANCAMENTO are read by this query, so other properties
                // are not loaded from the database.
                return oSQL.OpenFirstOrDefault<ConfiguradorEscoamentoDeProduto>();
            }
        }
        public ConfiguradorEscoamentoDeProduto GetFirst()
        {
            using (var oSQL = Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetFirst(oSQL);
                return oSQL.OpenFirstOrDefault<ConfiguradorEscoamentoDeProduto>();
            }
        }
        public async Task<ConfiguradorEscoamentoDeProduto> GetFirstAsync()
        {
            using (var oSQL = Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetFirst(oSQL);
                // Runs the same query as GetFirst asynchronously; the query object is disposed
                // only after the awaited read completes.
                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorEscoamentoDeProduto>(false);
            }
        }

        //MÉTODOS PRIVADOS
        private void PreparaSQLGet(long IDConfiguradorEscoamentoDeProduto, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT C.IDCONFIGURADORESCOAMENTODEPRODUTO,
                                 C.FORMADELANCAMENTO
                               FROM CONFIGURADORESCOAMENTODEPRODUTO C	
                              WHERE C.IDCONFIGURADORESCOAMENTODEPRODUTO = @IDCONFIGURADORESCOAMENTODEPRODUTO";

            oSQL.ParamByName["IDCONFIGURADORESCOAMENTODEPRODUTO"] = IDConfiguradorEscoamentoDeProduto;
        }

        private void PreparaSQLGetFirst(ISQLQuery oSQL)
        {
            // Ascending order with LIMIT 1 picks the smallest key; for example, rows with keys 4
            // and 2 give key 2.
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("C")}
                               FROM CONFIGURADORESCOAMENTODEPRODUTO C	
                              ORDER BY C.IDCONFIGURADORESCOAMENTODEPRODUTO LIMIT 1";
        }
    }
}
