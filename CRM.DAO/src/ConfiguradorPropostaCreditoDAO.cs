/*
 * Reads and saves rows of CONFIGURADORPROPOSTACREDITO. Get loads one row by key and GetFirst loads
 * the row with the lowest key. Each uses a private builder to set the SQL on a query opened on the
 * DAO's TransactionDB, then takes the first mapped row. Saving is handed to the base class's
 * SaveChanges.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ConfiguradorPropostaCreditoDAO : AbstractDAO<ConfiguradorPropostaCredito>
    {
        public ConfiguradorPropostaCreditoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public ConfiguradorPropostaCredito Get(long IDConfiguradorPropostaCredito)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true)) {
                PreparaSQLGet(IDConfiguradorPropostaCredito, oSQL);
                return oSQL.OpenFirstOrDefault<ConfiguradorPropostaCredito>();
            }
        }
        public ConfiguradorPropostaCredito GetFirst()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGetFirst(oSQL);
                return oSQL.OpenFirstOrDefault<ConfiguradorPropostaCredito>();
            }
        }

        private void PreparaSQLGet(long IDConfiguradorPropostaCredito, ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT {
                                 this.GetStringPersistableAttributes("C")
                                }
                               FROM CONFIGURADORPROPOSTACREDITO C
                              WHERE C.IDCONFIGURADORPROPOSTACREDITO = @IDCONFIGURADORPROPOSTACREDITO";
            oSQL.ParamByName["IDCONFIGURADORPROPOSTACREDITO"] = IDConfiguradorPropostaCredito;
        }

        /// <summary>
        /// The ascending ORDER BY with LIMIT 1 makes the choice fixed. With rows 3 and 7, GetFirst
        /// returns row 3.
        /// </summary>
        private void PreparaSQLGetFirst(ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT  {
                                 this.GetStringPersistableAttributes("C")
                                }
                               FROM CONFIGURADORPROPOSTACREDITO C
                              ORDER BY C.IDCONFIGURADORPROPOSTACREDITO LIMIT 1";
        }

        public void Salvar(ConfiguradorPropostaCredito configuradorPropostaCredito)
        {
            this.SaveChanges(configuradorPropostaCredito);
        }



    }
    
}
