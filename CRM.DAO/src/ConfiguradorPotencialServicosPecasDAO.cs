/*
 * Saves and reads the configuration kept in CONFIGURADORPOTENCIALSERVICOSPECAS. The sync and async
 * readers share one builder that selects every persistable column with no filter or order, and
 * each returns the first row the query yields. Whichever row the database returns first is
 * therefore used as the configuration. Saving goes through the base class's SaveChanges.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ConfiguradorPotencialServicosPecasDAO : AbstractDAO<ConfiguradorPotencialServicosPecas>
    {
        public ConfiguradorPotencialServicosPecasDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public void Salvar(ConfiguradorPotencialServicosPecas ConfiguradorPotencialServicosPecas)
        {
            this.SaveChanges(ConfiguradorPotencialServicosPecas);
        }
        public ConfiguradorPotencialServicosPecas GetValorConfiguradorPotencialServicosPecas()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGetValorConfiguradorPotencialServicosPecas(oSQL);
                return oSQL.OpenFirstOrDefault<ConfiguradorPotencialServicosPecas>();
            }
        }

        public async Task<ConfiguradorPotencialServicosPecas> GetValorConfiguradorPotencialServicosPecasSeletorAsync()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGetValorConfiguradorPotencialServicosPecas(oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorPotencialServicosPecas>(false);
            }
        }

        /// <summary>
        /// This builder sets no parameters; the statement has no WHERE or ORDER BY, so row choice
        /// is left to the database.
        /// </summary>
        private void PreparaSQLGetValorConfiguradorPotencialServicosPecas(ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT " + this.GetStringPersistableAttributes("CPSP") + @"
                            FROM CONFIGURADORPOTENCIALSERVICOSPECAS CPSP";
        }
    }
}
