/*
 * Saves and reads the quota configuration (ConfigCotas). Get looks up a row by
 * IDCONFIGURADORCOTAS, while GetFirst and GetFirstAsync share PreparaSQLGetFirst, so both return
 * the same row.
 */
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ConfiguradorCotasDAO : AbstractDAO<ConfigCotas>
	{
		public ConfiguradorCotasDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
		: base(TransactionDB, Controller)
		{
		}

		/// <summary>
		/// Persistence is left entirely to AbstractDAO.SaveChanges.
		/// </summary>
		public void Salvar(ConfigCotas ConfigCotas)
		{
			SaveChanges(ConfigCotas);
		}

		public ConfigCotas Get(long IDConfiguradorCotas)
		{
			using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				PreparaSQLGet(IDConfiguradorCotas, oSQL);
				return oSQL.OpenFirstOrDefault<ConfigCotas>();
			}
		}

        private void PreparaSQLGet(long IDConfiguradorCotas, ISQLQuery oSQL)
		{
			oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("CC")}
                            FROM CONFIGCOTAS CC	
                           WHERE CC.IDCONFIGURADORCOTAS = @IDCONFIGURADORCOTAS";
			oSQL.ParamByName["IDCONFIGURADORCOTAS"] = IDConfiguradorCotas;
		}

		public ConfigCotas GetFirst()
		{
			using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				PreparaSQLGetFirst(oSQL);
				return oSQL.OpenFirstOrDefault<ConfigCotas>();
			}
		}

		/// <summary>
		/// Awaiting inside the using block keeps the query open until the row is mapped.
		/// </summary>
		public async Task<ConfigCotas> GetFirstAsync()
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				PreparaSQLGetFirst(oSQL);
				return await oSQL.OpenFirstOrDefaultAsync<ConfigCotas>();
			}
		}

		/// <summary>
		/// Ascending order with LIMIT 1 returns the row with the smallest IDCONFIGURADORCOTAS; for
		/// example, IDs 5 and 2 give 2.
		/// </summary>
		private void PreparaSQLGetFirst(ISQLQuery oSQL)
		{
			oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("CC")}
                            FROM CONFIGCOTAS CC	
                           ORDER BY CC.IDCONFIGURADORCOTAS 
                           LIMIT 1";
		}
	}
}
