/*
 * Reads and writes rows of the CONFIGURADORAPLICACAOQUESTIONARIOPOSVENDA_PERFILACESSOWEB table on
 * top of AbstractDAO. Each query runs on its own ISQLQuery from Contexto.Util, bound to the DAO's
 * TransactionDB and disposed when its using block ends. Reading one row and reading the whole
 * table share PreparaSQLGet, where an ID of -1 removes the WHERE clause. The two lookups by
 * configurator join PERFILACESSOWEB, so AMBIENTE and DESCRICAO come back alongside the mapped
 * columns. Saving first takes a new ID from DralaTraController and then passes the entity to
 * SaveChangesAsync.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ConfiguradorAplicacaoQuestionarioPosVenda_PerfilDeAcessoDAO : AbstractDAO<ConfiguradorAplicacaoQuestionarioPosVenda_PerfilAcessoWEB>
    {
        public ConfiguradorAplicacaoQuestionarioPosVenda_PerfilDeAcessoDAO(ITransactionDB TransactionDB = null) : base(TransactionDB)
        {
        }
        /// <summary>
        /// Builds the query by primary key through PreparaSQLGet and maps the first row returned;
        /// passing -1 would drop the filter and read the first row of the whole table.
        /// </summary>
        public async Task<ConfiguradorAplicacaoQuestionarioPosVenda_PerfilAcessoWEB> GetAsync(long IDConfiguradorAplicacaoQuestionarioPosVenda_PerfilAcessoWEB)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(IDConfiguradorAplicacaoQuestionarioPosVenda_PerfilAcessoWEB, oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorAplicacaoQuestionarioPosVenda_PerfilAcessoWEB>();
            }
        }

        public List<ConfiguradorAplicacaoQuestionarioPosVenda_PerfilAcessoWEB> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // -1 tells PreparaSQLGet to leave out the WHERE clause, so every row of the table
                // is read.
                PreparaSQLGet(-1, oSQL);
                return oSQL.Open<ConfiguradorAplicacaoQuestionarioPosVenda_PerfilAcessoWEB>();
            }
        }

        /// <summary>
        /// The alias passed to GetStringPersistableAttributes must be CP, matching the FROM clause.
        /// The inner join drops any row whose IDPERFILACESSOWEB has no match in PERFILACESSOWEB.
        /// </summary>
        public async Task<List<ConfiguradorAplicacaoQuestionarioPosVenda_PerfilAcessoWEB>> GetListByIDConfiguradorAplicacaoQuestionarioposVendaAsync(long IDConfiguradorAplicacaoQuestionarioposVenda)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL =
                           $@"SELECT 
                                 {GetStringPersistableAttributes("CP")}, PAW.AMBIENTE, PAW.DESCRICAO
                               FROM CONFIGURADORAPLICACAOQUESTIONARIOPOSVENDA_PERFILACESSOWEB CP
                                INNER JOIN PERFILACESSOWEB PAW ON PAW.IDPERFILACESSOWEB = CP.IDPERFILACESSOWEB
                                WHERE IDCONFIGURADORAPLICACAOQUESTIONARIOPOSVENDA = {IDConfiguradorAplicacaoQuestionarioposVenda} ";
                return await oSQL.OpenAsync<ConfiguradorAplicacaoQuestionarioPosVenda_PerfilAcessoWEB>();
            }
        }
        public async Task<List<ConfiguradorAplicacaoQuestionarioPosVenda_PerfilAcessoWEB>> GetListByListIDConfiguradorAplicacaoQuestionarioposVendaAsync(List<long> IDConfiguradorAplicacaoQuestionarioposVenda)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // For the list {3, 7} this gives "3,7" and the clause IN (3,7); the list needs at
                // least one ID, since an empty one leaves nothing inside IN ().
                string ids = string.Join(",", IDConfiguradorAplicacaoQuestionarioposVenda);
                oSQL.SQL =
                           $@"SELECT 
                                 {GetStringPersistableAttributes("CP")}, PAW.AMBIENTE, PAW.DESCRICAO
                               FROM CONFIGURADORAPLICACAOQUESTIONARIOPOSVENDA_PERFILACESSOWEB CP
                                INNER JOIN PERFILACESSOWEB PAW ON PAW.IDPERFILACESSOWEB = CP.IDPERFILACESSOWEB
                                WHERE IDCONFIGURADORAPLICACAOQUESTIONARIOPOSVENDA IN ({ids}) ";
                return await oSQL.OpenAsync<ConfiguradorAplicacaoQuestionarioPosVenda_PerfilAcessoWEB>();
            }
        }

        public async Task SalvarAsync(ConfiguradorAplicacaoQuestionarioPosVenda_PerfilAcessoWEB ConfiguradorAplicacaoQuestionarioPosVenda_PerfilAcessoWEB)
        {
            // Every call replaces any ID already on the entity with a fresh one from the table's
            // sequence, drawn within the same TransactionDB. It must be set before
            // SaveChangesAsync so that the stored row carries it.
            ConfiguradorAplicacaoQuestionarioPosVenda_PerfilAcessoWEB.IDConfiguradorAplicacaoQuestionarioPosVenda_PerfilAcessoWEB = DralaTraController.Instance.GetNextID("CONFIGURADORAPLICACAOQUESTIONARIOPOSVENDA_PERFILACESSOWEB", "", TransactionDB: TransactionDB);
            await SaveChangesAsync(ConfiguradorAplicacaoQuestionarioPosVenda_PerfilAcessoWEB);
        }

        private void PreparaSQLGet(long IDConfiguradorAplicacaoQuestionarioPosVenda_PerfilAcessoWEB, ISQLQuery oSQL)
        {
            string where = string.Empty;

            // Any value other than -1, including 0, filters by primary key; for example, 42 gives
            // WHERE IDCONFIGURADORAPLICACAOQUESTIONARIOPOSVENDA_PERFILACESSOWEB = 42.
            if (IDConfiguradorAplicacaoQuestionarioPosVenda_PerfilAcessoWEB != -1)
            {
                where = $" WHERE IDCONFIGURADORAPLICACAOQUESTIONARIOPOSVENDA_PERFILACESSOWEB = {IDConfiguradorAplicacaoQuestionarioPosVenda_PerfilAcessoWEB} ";
            }
            oSQL.SQL =
                           $@"SELECT 
                                 {GetStringPersistableAttributes()}
                               FROM CONFIGURADORAPLICACAOQUESTIONARIOPOSVENDA_PERFILACESSOWEB 
                                {where}";
        }
    }
}
