/*
 * Loads and saves ConfiguradorAplicacaoQuestionarioPosVenda rows, joining each read with
 * QUESTIONARIOGERAL to carry the questionnaire description. GetAsync and GetList share
 * PreparaSQLGet, where an ID of -1 drops the WHERE so every row is returned.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ConfiguradorAplicacaoQuestionarioPosVendaDAO : AbstractDAO<ConfiguradorAplicacaoQuestionarioPosVenda>
	{
		public ConfiguradorAplicacaoQuestionarioPosVendaDAO(ITransactionDB TransactionDB = null) : base(TransactionDB) { }

		public async Task<ConfiguradorAplicacaoQuestionarioPosVenda> GetAsync(long IDConfiguradorAplicacaoQuestionarioPosVenda)
        {
			using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
			{
				PreparaSQLGet(IDConfiguradorAplicacaoQuestionarioPosVenda, oSQL);

				return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorAplicacaoQuestionarioPosVenda>();
			}
		}
        
        public List<ConfiguradorAplicacaoQuestionarioPosVenda> GetList()
        {
			using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
			{
				PreparaSQLGet(-1, oSQL);
				return oSQL.Open<ConfiguradorAplicacaoQuestionarioPosVenda>();
			}
		}

		public async Task SalvarAsync(ConfiguradorAplicacaoQuestionarioPosVenda ConfiguradorAplicacaoQuestionarioPosVenda)
		{
            // An ID of -1 marks an unsaved record, which gets a new ID from DralaTraController
            // before SaveChangesAsync. Any other ID is saved unchanged.
            if (ConfiguradorAplicacaoQuestionarioPosVenda.IDConfiguradorAplicacaoQuestionarioPosVenda == -1)
            {
                ConfiguradorAplicacaoQuestionarioPosVenda.IDConfiguradorAplicacaoQuestionarioPosVenda = DralaTraController.Instance.GetNextID("CONFIGURADORAPLICACAOQUESTIONARIOPOSVENDA", "", TransactionDB: TransactionDB);
            }

			await SaveChangesAsync(ConfiguradorAplicacaoQuestionarioPosVenda);
        }

		private void PreparaSQLGet(long IDConfiguradorAplicacaoQuestionarioPosVenda, ISQLQuery oSQL)
		{
            var Where = string.Empty;
            // -1 means no filter; any other ID is formatted directly into the WHERE text.
            if (IDConfiguradorAplicacaoQuestionarioPosVenda != -1)
            {
               Where= string.Format(" WHERE IDCONFIGURADORAPLICACAOQUESTIONARIOPOSVENDA = {0} ", IDConfiguradorAplicacaoQuestionarioPosVenda);
            }

			// The INNER JOIN drops configurators without a matching QUESTIONARIOGERAL row.
			// QG.DESCRICAO is returned under the alias QUESTIONARIOPOSVENDA_DESCRICAO.
			oSQL.SQL =
				@"SELECT 
                                 " + GetStringPersistableAttributes("CAQPV") + @", QG.DESCRICAO AS QUESTIONARIOPOSVENDA_DESCRICAO
                               FROM CONFIGURADORAPLICACAOQUESTIONARIOPOSVENDA CAQPV
                                INNER JOIN QUESTIONARIOGERAL QG ON QG.IDQUESTIONARIOGERAL = CAQPV.IDQUESTIONARIOGERAL 
                                " + Where;
		}
	}
}
