/*
 * Data access for the links between price tables and billing locations, built on AbstractDAO.
 * Reads either fetch one row by ID through the base class or run hand-built SQL on a query object
 * tied to the DAO's TransactionDB. The sync and async list-by-table methods share one private
 * helper, so both issue identical SQL. Salvar fills the creation audit fields only for new rows
 * before SaveChanges.
 */
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
	public class PVTabelaPrecoLocalFaturamentoDAO : AbstractDAO<PVTabelaPrecoLocalFaturamento>
	{

		public PVTabelaPrecoLocalFaturamentoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : 
			base(TransactionDB, Controller)
		{ 
		}

		/// <summary>
		/// Primary-key lookup through the generic base implementation.
		/// </summary>
		public PVTabelaPrecoLocalFaturamento Get(long ID)
		{
			return GetGeneric(ID);
		}

		/// <summary>
		/// Returns every link of every price table, ordered by link ID, with no filter.
		/// </summary>
		public List<PVTabelaPrecoLocalFaturamento> GetPVTabelaPrecoLocalFaturamentos()
		{
			using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
				oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes("P") + @"
                               FROM PVTABELAPRECOLOCALFATURAMENTO P 
                              ORDER BY P.IDPVTABELAPRECOLOCALFATURAMENTO";

				return oSQL.Open<PVTabelaPrecoLocalFaturamento>();
			}
        }

		/// <summary>
		/// Returns the billing locations of one price table, ordered by link ID.
		/// </summary>
		public List<PVTabelaPrecoLocalFaturamento> GetListByPVTabelaPreco(long IDPVTabelaPreco)
		{
			using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
				PrepararSQLGetListByPVTabelaPreco(IDPVTabelaPreco, oSQL);

				return oSQL.Open<PVTabelaPrecoLocalFaturamento>();
			}
		}

		/// <summary>
		/// The await stays inside the using block, so the query object lives until OpenAsync
		/// completes.
		/// </summary>
		public async Task<List<PVTabelaPrecoLocalFaturamento>> GetListByPVTabelaPrecoAsync(long IDPVTabelaPreco)
		{
			using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
				PrepararSQLGetListByPVTabelaPreco(IDPVTabelaPreco, oSQL);

				return await oSQL.OpenAsync<PVTabelaPrecoLocalFaturamento>();
			}
		}


		#region Métodos Auxiliares

		// Metodo que prepara a query 
		private void PrepararSQLGetListByPVTabelaPreco(long IDPVTabelaPreco, ISQLQuery oSQL)
		{
			oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes("P") + @"
                               FROM PVTABELAPRECOLOCALFATURAMENTO P 
                               WHERE P.IDPVTABELAPRECO = @IDPVTABELAPRECO
                              ORDER BY P.IDPVTABELAPRECOLOCALFATURAMENTO";

			// The table ID is bound as a named parameter, not concatenated.
			oSQL.ParamByName["IDPVTABELAPRECO"] = IDPVTabelaPreco;
		}

		#endregion

		public void Salvar(PVTabelaPrecoLocalFaturamento PVTabelaPrecoLocalFaturamento)
		{
			// Creation timestamp and user are stamped only for entities not yet stored; existing
			// rows keep their audit values.
			if (!this.GetGenericExists(PVTabelaPrecoLocalFaturamento))
			{
				PVTabelaPrecoLocalFaturamento.Datahoracadastro = Contexto.Instance.DataHoraAtual;
				PVTabelaPrecoLocalFaturamento.idusuariocadastro = Contexto.Instance.IDUsuario;
			}

			SaveChanges(PVTabelaPrecoLocalFaturamento);
		}

		/// <summary>
		/// Função para realizar a exclusão de locais de faturamento da tabela de preço.
		/// </summary>
		/// <param name="ID">ID da "PVTabelaPrecoLocalFaturamento" que sera deletado</param>
		public void Excluir(long ID)
		{
			// Deletes by primary key through the base Remove.
			Remove(ID);
		}
	}
}
