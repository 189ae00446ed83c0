/*
 * Reads, saves and removes ConfiguradorCampoDemonstrativoStatus rows. Each public read opens a new
 * ISQLQuery on the DAO's TransactionDB and passes it to a private PreparaSQL method, which writes
 * the SELECT text and binds the parameters. The rows are then mapped to entities with Open or
 * OpenFirstOrDefault. Column lists come from GetStringPersistableAttributes in AbstractDAO. Saving
 * and deleting are handed straight to the base class's SaveChanges and Remove.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;

namespace CRM.DAO.dao
{
	public class ConfiguradorCampoDemonstrativoStatusDAO : AbstractDAO<ConfiguradorCampoDemonstrativoStatus>
	{
		/// <summary>
		/// Both arguments are optional and go unchanged to AbstractDAO, so every query here runs on
		/// the TransactionDB given at construction.
		/// </summary>
		public ConfiguradorCampoDemonstrativoStatusDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
		: base(TransactionDB, Controller)
		{
		}

		public void Salvar(ConfiguradorCampoDemonstrativoStatus ConfiguradorCampoDemonstrativoStatus)
		{
			SaveChanges(ConfiguradorCampoDemonstrativoStatus);
		}

		public ConfiguradorCampoDemonstrativoStatus Get(long IDConfiguradorCampoDemonstrativoStatus)
		{
			using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				PreparaSQLGet(IDConfiguradorCampoDemonstrativoStatus, oSQL);
				return oSQL.OpenFirstOrDefault<ConfiguradorCampoDemonstrativoStatus>();
			}
		}

		/// <summary>
		/// Returns every status row tied to one ConfiguradorCampoDemonstrativo, matched on the
		/// IDCONFIGURADORCAMPODEMONSTRATIVO column.
		/// </summary>
		public List<ConfiguradorCampoDemonstrativoStatus> GetListporConfigurador(long IDConfiguradorCampoDemonstrativo)
		{
			using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				PreparaSQLGetListPorConfigurador(IDConfiguradorCampoDemonstrativo, oSQL);
				return oSQL.Open<ConfiguradorCampoDemonstrativoStatus>();
			}
		}

		public ConfiguradorCampoDemonstrativoStatus GetFirst()
		{
			using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				PreparaSQLGetFirst(oSQL);
				return oSQL.OpenFirstOrDefault<ConfiguradorCampoDemonstrativoStatus>();
			}
		}

		/// <summary>
		/// The await sits inside the using block, so the query is disposed only after the row is
		/// read; returning the task without awaiting would dispose it as soon as the method
		/// returned.
		/// </summary>
		public async Task<ConfiguradorCampoDemonstrativoStatus> GetFirstAsync()
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				PreparaSQLGetFirst(oSQL);
				return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorCampoDemonstrativoStatus>();
			}
		}

		public List<ConfiguradorCampoDemonstrativoStatus> GetList()
		{
			using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				PreparaSQLGetList(oSQL);
				return oSQL.Open<ConfiguradorCampoDemonstrativoStatus>();
			}
		}

		public async Task<List<ConfiguradorCampoDemonstrativoStatus>> GetListAsync()
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				PreparaSQLGetList(oSQL);
				return await oSQL.OpenAsync<ConfiguradorCampoDemonstrativoStatus>();
			}
		}

		private void PreparaSQLGet(long IDConfiguradorCampoDemonstrativoStatus, ISQLQuery oSQL)
		{
			oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                               FROM ConfiguradorCampoDemonstrativoStatus C	
                              WHERE C.IDConfiguradorCampoDemonstrativoStatus = @IDConfiguradorCampoDemonstrativoStatus";
			// Called by Get. The ID is bound as a parameter, not spliced into the SQL text.
			oSQL.ParamByName["IDConfiguradorCampoDemonstrativoStatus"] = IDConfiguradorCampoDemonstrativoStatus;
		}

		private void PreparaSQLGetListPorConfigurador(long IDConfiguradorCampoDemonstrativo, ISQLQuery oSQL)
		{
			oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("C")}
                               FROM ConfiguradorCampoDemonstrativoStatus C	
                              WHERE C.IDCONFIGURADORCAMPODEMONSTRATIVO = @IDCONFIGURADORCAMPODEMONSTRATIVO";
			oSQL.ParamByName["IDCONFIGURADORCAMPODEMONSTRATIVO"] = IDConfiguradorCampoDemonstrativo;
		}

		private void PreparaSQLGetFirst(ISQLQuery oSQL)
		{
			// Ascending order with LIMIT 1 makes GetFirst and GetFirstAsync return the row with
			// the smallest ID; for example, IDs 7, 3 and 9 give 3.
			oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                               FROM ConfiguradorCampoDemonstrativoStatus 
                              ORDER BY IDConfiguradorCampoDemonstrativoStatus LIMIT 1";
		}

        /// <summary>
        /// Remove a ConfiguradorCampoDemonstrativoStatus  no banco pela ID
        /// </summary>
        /// <param name="ID">ID do ConfiguradorCampoDemonstrativoStatus</param>
        public void Remover(long ID)
		{
			Remove(ID);
		}

		private void PreparaSQLGetList(ISQLQuery oSQL)
		{
			oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("C")}
                               FROM ConfiguradorCampoDemonstrativoStatus C";
		}
		/// <summary>
		/// Returns a single entity: the first row whose STATUS matches. The query has no ORDER BY,
		/// so when several rows match, the database decides which one comes first.
		/// </summary>
		public ConfiguradorCampoDemonstrativoStatus GetListPorStatus(CampoDemonstrativoStatus Status)
		{
			using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				PreparaSQLGetListPorStatus(Status, oSQL);
				return oSQL.OpenFirstOrDefault<ConfiguradorCampoDemonstrativoStatus>();
			}
		}

		public async Task<ConfiguradorCampoDemonstrativoStatus> GetListPorStatusAsync(CampoDemonstrativoStatus Status)
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				PreparaSQLGetListPorStatus(Status, oSQL);
				return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorCampoDemonstrativoStatus>();
			}
		}

		private void PreparaSQLGetListPorStatus(CampoDemonstrativoStatus Status, ISQLQuery oSQL)
		{
			oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("C")}
                               FROM ConfiguradorCampoDemonstrativoStatus C	
                              WHERE C.STATUS = @STATUS";
			// The enum is sent as its numeric value, so a member whose underlying value is 2 binds
			// as 2L; the STATUS column must therefore hold the enum numbers.
			oSQL.ParamByName["STATUS"] = Convert.ToInt64(Status);
		}
	}
}
