/*
 * Lists a partner's corrective actions whose most recent status history row has status id 1. A CTE
 * keeps, for each action, the history row with the latest registration timestamp when that row has
 * status 1. The main query joins that row to the action table and filters by partner.
 */
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
	public class AcaoCorretivaDAO : AbstractDAO<Acaocorretiva>
	{
		public AcaoCorretivaDAO(interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null)
		: base(TransactionDB, Controller)
		{ }

		public async Task<List<Acaocorretiva>> GetListEmAbertoPorParceiroAsync(long IDParceiro)
		{
			using (interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
			{
				// If two history rows share the latest timestamp, both pass the subquery, and
				// DISTINCT removes only rows whose code, id and description all match.
				oSQL.SQL = @"WITH ULTIMO_STATUS_DA_SOLICITACAO AS (SELECT B.IDACAOCORRETIVA, 
                                                                           B.DESCRICAO, 
                                                                           B.DATAHORACADASTRO 
                                                                      FROM ACAOCORRETIVAHISTORICOSTATUS B
                                                                     WHERE B.DATAHORACADASTRO = (SELECT MAX(A.DATAHORACADASTRO) 
                                                                                                   FROM ACAOCORRETIVAHISTORICOSTATUS A 
                                                                                                  WHERE A.IDACAOCORRETIVA = B.IDACAOCORRETIVA)
                                                                       AND B.IDSTATUSACAOCORRETIVA = 1)  



                                SELECT DISTINCT ACAO.CODIGO,
                                    ACAO.IDACAOCORRETIVA, 
				                    ST.DESCRICAO
                               FROM ACAOCORRETIVA ACAO
                            INNER JOIN ULTIMO_STATUS_DA_SOLICITACAO ST ON ST.IDACAOCORRETIVA = ACAO.IDACAOCORRETIVA
                            WHERE ACAO.IDPARCEIRO = @IDPARCEIRO;";

				// The partner id is bound as a parameter rather than written into the SQL text.
				oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
				// Each row carries just code, id and status description.
				return await oSQL.OpenAsync<Acaocorretiva>(false);
			}
		}
	}
}
