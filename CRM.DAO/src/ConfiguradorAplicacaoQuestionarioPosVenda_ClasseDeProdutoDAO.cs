/*
 * Reads and saves links between post-sale questionnaire configurators and product classes.
 * GetAsync and GetList read the link table alone through PreparaSQLGet, using -1 for all rows. The
 * two by-configurator queries, one for a single ID and one for a list, filter on the configurator
 * ID and join CLASSEDEPRODUTO to add its DESCRICAO.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
	public class ConfiguradorAplicacaoQuestionarioPosVenda_ClasseDeProdutoDAO : AbstractDAO<ConfiguradorAplicacaoQuestionarioPosVenda_ClasseDeProduto>
	{
		public ConfiguradorAplicacaoQuestionarioPosVenda_ClasseDeProdutoDAO(ITransactionDB TransactionDB = null) : base(TransactionDB) { }

		/// <summary>
		/// Looks up one link by its own ID, not by configurator ID.
		/// </summary>
		public async Task<ConfiguradorAplicacaoQuestionarioPosVenda_ClasseDeProduto> GetAsync(long IDConfiguradorAplicacaoQuestionarioPosVenda_ClasseDeProduto)
        {
			using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
			{
				PreparaSQLGet(IDConfiguradorAplicacaoQuestionarioPosVenda_ClasseDeProduto, oSQL);

				return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorAplicacaoQuestionarioPosVenda_ClasseDeProduto>();
			}
		}
        
        /// <summary>
        /// Passing -1 to PreparaSQLGet leaves out the WHERE, so the list holds every link row.
        /// </summary>
        public List<ConfiguradorAplicacaoQuestionarioPosVenda_ClasseDeProduto> GetList()
        {
			using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
			{
				PreparaSQLGet(-1, oSQL);
				return oSQL.Open<ConfiguradorAplicacaoQuestionarioPosVenda_ClasseDeProduto>();
			}
		}

        public async Task<List<ConfiguradorAplicacaoQuestionarioPosVenda_ClasseDeProduto>> GetListByIDConfiguradorAplicacaoQuestionarioposVendaAsync(long IDConfiguradorAplicacaoQuestionarioposVenda)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // Persistable columns prefixed with CCP fill {0}, and the configurator ID is
                // formatted into {1}. The INNER JOIN drops links whose product class row is
                // absent.
                oSQL.SQL = string.Format(
                @"SELECT 
                                 {0}, CP.DESCRICAO
                               FROM CONFIGURADORAPLICACAOQUESTIONARIOPOSVENDA_CLASSEDEPRODUTO CCP
                                INNER JOIN CLASSEDEPRODUTO CP ON CP.IDCLASSEDEPRODUTO = CCP.IDCLASSEDEPRODUTO
                                WHERE IDCONFIGURADORAPLICACAOQUESTIONARIOPOSVENDA = {1} ", GetStringPersistableAttributes("CCP"), IDConfiguradorAplicacaoQuestionarioposVenda);

                return await oSQL.OpenAsync<ConfiguradorAplicacaoQuestionarioPosVenda_ClasseDeProduto>();
            }
        }

        public async Task<List<ConfiguradorAplicacaoQuestionarioPosVenda_ClasseDeProduto>> GetListByListIDConfiguradorAplicacaoQuestionarioposVendaAsync(List<long> IDConfiguradorAplicacaoQuestionarioposVenda)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // IDs are joined with commas into the IN list; for example, [3, 7] becomes IN
                // (3,7).
                string ids = string.Join(",", IDConfiguradorAplicacaoQuestionarioposVenda);
                oSQL.SQL =
                @"SELECT 
                                 " + GetStringPersistableAttributes("CCP") + @", CP.DESCRICAO
                               FROM CONFIGURADORAPLICACAOQUESTIONARIOPOSVENDA_CLASSEDEPRODUTO CCP
                                INNER JOIN CLASSEDEPRODUTO CP ON CP.IDCLASSEDEPRODUTO = CCP.IDCLASSEDEPRODUTO
                                WHERE IDCONFIGURADORAPLICACAOQUESTIONARIOPOSVENDA IN (" + ids + ") ";

                return await oSQL.OpenAsync<ConfiguradorAplicacaoQuestionarioPosVenda_ClasseDeProduto>();
            }
        }


        public async Task SalvarAsync(ConfiguradorAplicacaoQuestionarioPosVenda_ClasseDeProduto ConfiguradorAplicacaoQuestionarioPosVenda_ClasseDeProduto)
		{
            // Unlike the configurator DAO, every call draws a fresh ID and overwrites whatever ID
            // the object held before SaveChangesAsync.
            ConfiguradorAplicacaoQuestionarioPosVenda_ClasseDeProduto.IDConfiguradorAplicacaoQuestionarioPosVenda_ClasseDeProduto = DralaTraController.Instance.GetNextID("CONFIGURADORAPLICACAOQUESTIONARIOPOSVENDA_CLASSEDEPRODUTO", "", TransactionDB: TransactionDB);

			await SaveChangesAsync(ConfiguradorAplicacaoQuestionarioPosVenda_ClasseDeProduto);
        }

		private void PreparaSQLGet(long IDConfiguradorAplicacaoQuestionarioPosVenda_ClasseDeProduto, ISQLQuery oSQL)
		{
            var Where = string.Empty;
            // -1 returns every link. Unlike the by-configurator queries, there is no join here, so
            // no product class description is selected.
            if (IDConfiguradorAplicacaoQuestionarioPosVenda_ClasseDeProduto != -1)
            {
               Where= string.Format(" WHERE IDCONFIGURADORAPLICACAOQUESTIONARIOPOSVENDA_CLASSEDEPRODUTO = {0} ", IDConfiguradorAplicacaoQuestionarioPosVenda_ClasseDeProduto);
            }

			oSQL.SQL =
				@"SELECT 
                                 " + GetStringPersistableAttributes() + @"
                               FROM CONFIGURADORAPLICACAOQUESTIONARIOPOSVENDA_CLASSEDEPRODUTO 
                                " + Where;
		}
	}
}
