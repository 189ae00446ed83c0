/*
 * Reads, saves and removes crop-monitoring configurations, and can look one up for a crop through
 * IDCULTURA. On save, an entity holding -1 is given an ID from the controller first.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
	public class ConfAcompanhamentoSafraDAO : AbstractDAO<ConfAcompanhamentoSafra>
	{
		public ConfAcompanhamentoSafraDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
				: base(TransactionDB, Controller)
		{
		}

		public void Remover(long IDConfAcompanhamentoSafra)
		{
			base.Remove(IDConfAcompanhamentoSafra);
		}

		public async Task<ConfAcompanhamentoSafra> GetAsync(long IDConfAcompanhamentoSafra)
		{
			return await GetGenericAsync(IDConfAcompanhamentoSafra);
		}

		public async Task SalvarAsync(ConfAcompanhamentoSafra ConfAcompanhamentoSafra)
		{
			// With an ID of -1, GetNextID receives CONFACOMPANHAMENTOSAFRA and
			// IDCONFACOMPANHAMENTOSAFRA. Any other ID is saved unchanged.
			if (ConfAcompanhamentoSafra.IDConfAcompanhamentoSafra == -1)
				ConfAcompanhamentoSafra.IDConfAcompanhamentoSafra = Controller.GetNextID(nameof(ConfAcompanhamentoSafra).ToUpper(), nameof(ConfAcompanhamentoSafra.IDConfAcompanhamentoSafra).ToUpper(), TransactionDB: this.TransactionDB);
		
			await this.SaveChangesAsync(ConfAcompanhamentoSafra);
		}

		public async Task<List<ConfAcompanhamentoSafra>> GetListAsync()
		{
			// Both the list query and the by-crop query pass null instead of this.TransactionDB,
			// unlike the other methods of this class.
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(null, true))
			{
				oSQL.SQL = $@"SELECT { GetStringPersistableAttributes()}
                              FROM CONFACOMPANHAMENTOSAFRA ";

				return await oSQL.OpenAsync<ConfAcompanhamentoSafra>();
			}
		}

		public ConfAcompanhamentoSafra GetByIdCultura(long IDCultura)
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(null, true))
			{
				// Returns the first configuration for the crop, or the default when none exists.
				// If one crop has several rows, the query sets no order among them.
				oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                              FROM CONFACOMPANHAMENTOSAFRA WHERE IDCULTURA = @IDCULTURA";
				oSQL.ParamByName["IDCULTURA"] = IDCultura;

				return oSQL.OpenFirstOrDefault<ConfAcompanhamentoSafra>();
			}
		}
	}
}
