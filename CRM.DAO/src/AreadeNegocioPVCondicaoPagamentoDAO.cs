/*
 * Reads the links between payment conditions and business areas stored in
 * AREADENEGOCIOPVCONDICAOPAGAMENTO. It returns either the full link rows for one payment condition
 * or the distinct payment-condition IDs for one area.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class AreadeNegocioPVCondicaoPagamentoDAO : AbstractDAO<AreadeNegocioPVCondicaoPagamento>
    {
        public AreadeNegocioPVCondicaoPagamentoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }

        public List<AreadeNegocioPVCondicaoPagamento> GetListByPVCondicaoPagamento(long IDPVCondicaoPagamento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Columns are prefixed with the AREA alias used in the FROM clause, and the
                // condition ID is bound as a parameter.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("AREA") + @"
                                FROM
	                                AREADENEGOCIOPVCONDICAOPAGAMENTO AREA
                                WHERE
	                                AREA.IDPVCONDICAOPAGAMENTO = @IDPVCONDICAOPAGAMENTO";

                oSQL.ParamByName["IDPVCONDICAOPAGAMENTO"] = IDPVCondicaoPagamento;

                return oSQL.Open<AreadeNegocioPVCondicaoPagamento>();
            }
        }

        public async Task<List<long>> GetIDsPVCondicaoPagamento(long IDAreadenegocio)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // GROUP BY collapses repeated links so each payment-condition ID appears once, and
                // the single selected column lets rows map straight to long. The area ID is
                // written into the SQL as a number.
                oSQL.SQL = $@"SELECT AREA.IDPVCONDICAOPAGAMENTO
					                        FROM
						                        AREADENEGOCIOPVCONDICAOPAGAMENTO AREA
					                        WHERE
						                        AREA.IDAREADENEGOCIO =  {IDAreadenegocio}
				                                GROUP BY AREA.IDPVCONDICAOPAGAMENTO";

                return await oSQL.OpenAsync<long>();
            }
        }
    }
}
