/*
 * Data access for links between price tables and freight price tables, on top of AbstractDAO. ID
 * lookups go to GetGeneric and GetGenericAsync, and list reads run hand-built SQL on a query
 * object tied to the DAO's TransactionDB. One private helper feeds both the sync and async
 * list-by-table methods. Salvar and SalvarAsync follow the same steps: check existence, set the
 * registering user on insert when none is given, then save.
 */
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
	public class PVTabelaPrecoTabelaFreteDAO : AbstractDAO<PVTabelaPrecoTabelaFrete>
	{

		public PVTabelaPrecoTabelaFreteDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : 
			base(TransactionDB, Controller)
		{ 
		}

		/// <summary>
		/// Primary-key lookup through the generic base implementation.
		/// </summary>
		public PVTabelaPrecoTabelaFrete Get(long ID)
		{
			return GetGeneric(ID);
		}

		public async Task<PVTabelaPrecoTabelaFrete> GetAsync(long ID)
		{
			return await GetGenericAsync(ID);
		}

		/// <summary>
		/// Returns every link of every table, ordered by link ID.
		/// </summary>
		public List<PVTabelaPrecoTabelaFrete> GetPVTabelaPrecoTabelaFretes()
		{
			using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
				oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes("P") + @"
                                FROM PVTABELAPRECOTABELAFRETE P 
                               ORDER BY P.IDPVTABELAPRECOTABELAFRETE";

				return oSQL.Open<PVTabelaPrecoTabelaFrete>();
			}
        }

		public List<PVTabelaPrecoTabelaFrete> GetListByPVTabelaPreco(long IDPVTabelaPreco)
		{
			using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
				PreparaSQLGetListByPVTabelaPreco(IDPVTabelaPreco, oSQL);

				return oSQL.Open<PVTabelaPrecoTabelaFrete>();
			}
		}

		/// <summary>
		/// The await inside using keeps the query object alive until OpenAsync finishes.
		/// </summary>
		public async Task<List<PVTabelaPrecoTabelaFrete>> GetListByPVTabelaPrecoAsync(long IDPVTabelaPreco)
		{
			using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
			{
				PreparaSQLGetListByPVTabelaPreco(IDPVTabelaPreco, oSQL);

				return await oSQL.OpenAsync<PVTabelaPrecoTabelaFrete>();
			}
		}


		#region Métodos Auxiliares

		// Metodo que prepara a query 
		private void PreparaSQLGetListByPVTabelaPreco(long IDPVTabelaPreco, ISQLQuery oSQL)
		{
			// Filters by table only, with no ORDER BY, so row order is up to the database.
			oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes("P") + @"
                            FROM PVTABELAPRECOTABELAFRETE P 
                           WHERE P.IDPVTABELAPRECO = @IDPVTABELAPRECO";

			oSQL.ParamByName["IDPVTABELAPRECO"] = IDPVTabelaPreco;
		}

		#endregion

		public void Salvar(PVTabelaPrecoTabelaFrete PVTabelaPrecoTabelaFrete)
		{
			// Only a new entity can receive the current user, and only when the caller left
			// idusuariocadastro null. A user already supplied is kept, and no creation timestamp
			// is set here.
			if (!this.GetGenericExists(PVTabelaPrecoTabelaFrete))
			{
				if (PVTabelaPrecoTabelaFrete.idusuariocadastro == null)
				{
					PVTabelaPrecoTabelaFrete.idusuariocadastro = Contexto.Instance.IDUsuario;
				}
			
			}

			SaveChanges(PVTabelaPrecoTabelaFrete);
		}


		public async Task SalvarAsync(PVTabelaPrecoTabelaFrete PVTabelaPrecoTabelaFrete)
		{
			// Same rule as Salvar. The existence check and the save are both awaited, so the user
			// is assigned before SaveChangesAsync runs.
			if (!await this.GetGenericExistsAsync(PVTabelaPrecoTabelaFrete))
			{
				if (PVTabelaPrecoTabelaFrete.idusuariocadastro == null)
				{
					PVTabelaPrecoTabelaFrete.idusuariocadastro = Contexto.Instance.IDUsuario;
				}
			
			}

			await SaveChangesAsync(PVTabelaPrecoTabelaFrete);
		}

	}
}
