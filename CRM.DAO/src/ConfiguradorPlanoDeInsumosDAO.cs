/*
 * Reads and saves the configuration rows of CONFIGURADORPLANODEINSUMOS, offering sync and async
 * versions of each read that share one SQL builder. Each read opens a query object on the DAO's
 * TransactionDB, lets PreparaSQLGet fill in the statement, and returns the first mapped row as
 * OpenFirstOrDefault gives it. Passing a key narrows the query to that row. Passing null keeps
 * only the always-true filter, so whichever row the database yields first is taken. Saving is
 * handed to the base class's SaveChanges.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ConfiguradorPlanoDeInsumosDAO : AbstractDAO<ConfiguradorPlanoDeInsumos>
    {
        public ConfiguradorPlanoDeInsumosDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public void Salvar(ConfiguradorPlanoDeInsumos ConfiguradorPlanoDeInsumos)
        {
            this.SaveChanges(ConfiguradorPlanoDeInsumos);
        }
        public ConfiguradorPlanoDeInsumos Get(long IDConfiguradorPlanoDeInsumos)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGet(IDConfiguradorPlanoDeInsumos, oSQL);
                return oSQL.OpenFirstOrDefault<ConfiguradorPlanoDeInsumos>();
            }
        }

        /// <summary>
        /// There is no ORDER BY here, so with several rows in the table the database decides which
        /// one comes back.
        /// </summary>
        public ConfiguradorPlanoDeInsumos GetFirst()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGet(null, oSQL);
                return oSQL.OpenFirstOrDefault<ConfiguradorPlanoDeInsumos>();
            }
        }

        public async Task SalvarAync(ConfiguradorPlanoDeInsumos ConfiguradorPlanoDeInsumos)
        {
            await this.SaveChangesAsync(ConfiguradorPlanoDeInsumos);
        }
        public async Task<ConfiguradorPlanoDeInsumos> GetAsync(long IDConfiguradorPlanoDeInsumos)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGet(IDConfiguradorPlanoDeInsumos, oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorPlanoDeInsumos>(false);
            }
        }

        public async Task<ConfiguradorPlanoDeInsumos> GetFirstAsync()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGet(null, oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorPlanoDeInsumos>(false);
            }
        }

        private void PreparaSQLGet(long? IDConfiguradorPlanoDeInsumos, ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT " + this.GetStringPersistableAttributes("C") + @"
                               FROM CONFIGURADORPLANODEINSUMOS C	
                              WHERE 1 = 1" + (IDConfiguradorPlanoDeInsumos.HasValue ? " AND C.IDCONFIGURADORPLANODEINSUMOS = @IDCONFIGURADORPLANODEINSUMOS" : string.Empty);
            // The parameter is bound only when the clause that names it was appended, so this
            // check and the ternary above must stay in step.
            if (IDConfiguradorPlanoDeInsumos.HasValue)
                oSQL.ParamByName["IDConfiguradorPlanoDeInsumos"] = IDConfiguradorPlanoDeInsumos;
        }

    }
}
