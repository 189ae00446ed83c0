/*
 * Reads, saves and removes the grouping rows of a crop-monitoring configuration. On save, an
 * entity still carrying -1 gets a fresh ID from the controller and is then passed to the base
 * SaveChangesAsync, all within the DAO's transaction.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
	public class ConfAcompanhamentoSafraAgrupamentoDAO : AbstractDAO<ConfAcompanhamentoSafraAgrupamento>
	{
		public ConfAcompanhamentoSafraAgrupamentoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
				: base(TransactionDB, Controller)
		{
		}

		public void Remover(long IDConfAcompanhamentoSafraAgrupamento)
		{
			base.Remove(IDConfAcompanhamentoSafraAgrupamento);
		}


		public async Task<List<ConfAcompanhamentoSafraAgrupamento>> GetListByIDConfAcompanhamentoSafraAsync(long IDConfAcompanhamentoSafra)
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
			{
				// Rows come back sorted by ORDEM, so callers receive the groupings in their
				// configured order.
				oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()} 
                                FROM CONFACOMPANHAMENTOSAFRAAGRUPAMENTO 
                               WHERE IDCONFACOMPANHAMENTOSAFRA = @IDCONFACOMPANHAMENTOSAFRA
                               ORDER BY ORDEM";
				oSQL.ParamByName["IDCONFACOMPANHAMENTOSAFRA"] = IDConfAcompanhamentoSafra;

				return await oSQL.OpenAsync<ConfAcompanhamentoSafraAgrupamento>();
			}
		}

		public async Task SalvarAsync(ConfAcompanhamentoSafraAgrupamento ConfAcompanhamentoSafraAgrupamento)
		{
			// An ID of -1 marks an entity with no ID yet. GetNextID is given the upper-cased
			// names, here CONFACOMPANHAMENTOSAFRAAGRUPAMENTO and
			// IDCONFACOMPANHAMENTOSAFRAAGRUPAMENTO. Any other ID is kept as it is.
			if (ConfAcompanhamentoSafraAgrupamento.IDConfAcompanhamentoSafraAgrupamento == -1)
				ConfAcompanhamentoSafraAgrupamento.IDConfAcompanhamentoSafraAgrupamento = Controller.GetNextID(nameof(ConfAcompanhamentoSafraAgrupamento).ToUpper(), nameof(ConfAcompanhamentoSafraAgrupamento.IDConfAcompanhamentoSafraAgrupamento).ToUpper(), TransactionDB: this.TransactionDB);

			await this.SaveChangesAsync(ConfAcompanhamentoSafraAgrupamento);
		}
	}
}
