/*
 * Data access for price-table harvest links on top of AbstractDAO. Salvar stamps a creation
 * timestamp only on insert, and Excluir removes by ID. The list-by-table reads share one private
 * helper, so the sync and async versions run the same SQL. GetListComCicloAsync adds each
 * harvest's stock-cycle ID from the SAFRA table.
 */
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
	public class PVTabelaPrecoSafraDAO : AbstractDAO<PVTabelaPrecoSafra>
	{

		public PVTabelaPrecoSafraDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : 
			base(TransactionDB, Controller)
		{ 
		}

		public void Salvar(PVTabelaPrecoSafra PVTabelaPrecoSafra)
		{
			// Only new entities get DataHoraCadastro; unlike the other link DAOs, no registering
			// user is set here.
			if (!this.GetGenericExists(PVTabelaPrecoSafra))
			{
				PVTabelaPrecoSafra.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
			}

			SaveChanges(PVTabelaPrecoSafra);
		}

		public void Excluir(long IDPVTabelaPrecoSafra)
		{
			Remove(IDPVTabelaPrecoSafra);
		}

		/// <summary>
		/// The await inside using keeps the query object alive until the rows are read.
		/// </summary>
		public async Task<List<PVTabelaPrecoSafra>> GetListByPVTabelaPrecoAsync(long IDPVTabelaPreco)
		{
			using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
			{
				PreparaSQLGetListByPVTabelaPreco(IDPVTabelaPreco, oSQL);

				return await oSQL.OpenAsync<PVTabelaPrecoSafra>();
			}
		}

		public List<PVTabelaPrecoSafra> GetListByPVTabelaPreco(long IDPVTabelaPreco)
		{
			using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
				PreparaSQLGetListByPVTabelaPreco(IDPVTabelaPreco, oSQL);

				return oSQL.Open<PVTabelaPrecoSafra>();
			}
		}

		// Metodo que prepara a query 
		private void PreparaSQLGetListByPVTabelaPreco(long IDPVTabelaPreco, ISQLQuery oSQL)
		{
			// There is no ORDER BY, so the row order is whatever the database returns.
			oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes("P") + @"
                               FROM PVTABELAPRECOSAFRA P 
                               WHERE P.IDPVTABELAPRECO = @IDPVTABELAPRECO";

			oSQL.ParamByName["IDPVTABELAPRECO"] = IDPVTabelaPreco;
		}

		/// <summary>
		/// Returns links of all price tables, each with its harvest's IDESTOQUECICLO.
		/// </summary>
		public async Task<List<PVTabelaPrecoSafra>> GetListComCicloAsync()
		{
			using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
			{
				PreparaSQLGetListComCiclo(oSQL);

				return await oSQL.OpenAsync<PVTabelaPrecoSafra>();
			}
		}
		
		// Metodo que prepara a query 
		private void PreparaSQLGetListComCiclo(ISQLQuery oSQL)
		{
			// The inner join drops links whose IDSAFRA has no SAFRA row. There is no WHERE clause,
			// so every table's links are read.
			oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes("P") + @" , S.IDESTOQUECICLO
                               FROM PVTABELAPRECOSAFRA P INNER JOIN SAFRA S ON S.IDSAFRA = p.IDSAFRA ";
		}
	}
}
