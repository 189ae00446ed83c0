/*
 * Reads, saves and removes the stage rows that belong to grouping rows, and fetches the stages of
 * many groupings in one query. Saving follows the same -1 rule as the grouping DAO before calling
 * SaveChangesAsync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
	public class ConfAcompanhamentoSafraAgrupamentoEstadioDAO : AbstractDAO<ConfAcompanhamentoSafraAgrupamentoEstadio>
	{
		public ConfAcompanhamentoSafraAgrupamentoEstadioDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
				: base(TransactionDB, Controller)
		{

		}

		public void Remover(long IDConfAcompanhamentoSafraAgrupamentoEstadio)
		{
			base.Remove(IDConfAcompanhamentoSafraAgrupamentoEstadio);
		}

		/// <summary>
		/// The IDs are joined as text into the IN list, so {3, 7} gives IN (3, 7). The caller must
		/// pass at least one ID, and the rows come back in no set order.
		/// </summary>
		public async Task<List<ConfAcompanhamentoSafraAgrupamentoEstadio>> GetByListIDConfAcompanhamentoSafraAgrupamentoAsync(long[] IDsConfAcompanhamentoSafraAgrupamento)
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
			{
				oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()} 
                                FROM CONFACOMPANHAMENTOSAFRAAGRUPAMENTOESTADIO 
                               WHERE IDCONFACOMPANHAMENTOSAFRAAGRUPAMENTO IN ({string.Join(", ", IDsConfAcompanhamentoSafraAgrupamento)})";

				return await oSQL.OpenAsync<ConfAcompanhamentoSafraAgrupamentoEstadio>();
			}
		}

		public async Task SalvarAsync(ConfAcompanhamentoSafraAgrupamentoEstadio ConfAcompanhamentoSafraAgrupamentoEstadio)
		{
			// An ID of -1 is replaced by GetNextID on CONFACOMPANHAMENTOSAFRAAGRUPAMENTOESTADIO
			// inside the same transaction, so the new key is taken before the row is written.
			if (ConfAcompanhamentoSafraAgrupamentoEstadio.IDConfAcompanhamentoSafraAgrupamentoEstadio == -1)
				ConfAcompanhamentoSafraAgrupamentoEstadio.IDConfAcompanhamentoSafraAgrupamentoEstadio = Controller.GetNextID(nameof(ConfAcompanhamentoSafraAgrupamentoEstadio).ToUpper(), nameof(ConfAcompanhamentoSafraAgrupamentoEstadio.IDConfAcompanhamentoSafraAgrupamentoEstadio).ToUpper(), TransactionDB: this.TransactionDB);

			await this.SaveChangesAsync(ConfAcompanhamentoSafraAgrupamentoEstadio);
		}
	}
}
