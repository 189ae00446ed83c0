/*
 * Reads PRAZOCONDICAODEPAGAMENTO rows of a payment condition, in installment order. It also checks
 * whether a condition has any such rows.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Linq;

namespace CRM.DAO.dao
{
    public class PrazoCondicaoDePagamentoDAO : AbstractDAO<PrazoCondicaoDePagamento>
    {
        public PrazoCondicaoDePagamentoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Returns the prazos of a payment condition ordered by PARCELA, and can narrow them to one
        /// prazo. The LEFT JOIN adds CALCULOCOMERCIALANTECIPACAO from CONDICAODEPAGAMENTO to each
        /// row.
        /// </summary>
        public List<PrazoCondicaoDePagamento> GetPorCondicaoDePagamento(long IDCondicaoDePagamento, long IDPrazoCondicaoDePagamento = -1)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"
                        SELECT " + GetStringPersistableAttributes("PCP") + @",
                                     CP.CALCULOCOMERCIALANTECIPACAO
                                FROM PRAZOCONDICAODEPAGAMENTO PCP
                                LEFT JOIN CONDICAODEPAGAMENTO CP ON CP.IDCONDICAODEPAGAMENTO = PCP.IDCONDICAODEPAGAMENTO
                               WHERE PCP.IDCONDICAODEPAGAMENTO = @IDCONDICAODEPAGAMENTO
                                 AND (PCP.IDPRAZOCONDICAODEPAGAMENTO = @IDPRAZOCONDICAODEPAGAMENTO OR @IDPRAZOCONDICAODEPAGAMENTO = -1)
                               ORDER BY PCP.PARCELA ASC";

                oSQL.ParamByName["IDCONDICAODEPAGAMENTO"] = IDCondicaoDePagamento;
                oSQL.ParamByName["IDPRAZOCONDICAODEPAGAMENTO"] = IDPrazoCondicaoDePagamento;

                return oSQL.Open<PrazoCondicaoDePagamento>();
            }
        }

        public bool ExistePrazoCondicaoDePagamento(long idCondicaoDePagamento)
        {
            // The count is aliased as IDPRAZOCONDICAODEPAGAMENTO, so
            // Open<PrazoCondicaoDePagamento> can carry it in that property.
            var sql = @"SELECT COUNT(IDPRAZOCONDICAODEPAGAMENTO) AS IDPRAZOCONDICAODEPAGAMENTO                                                             
                                                        FROM PRAZOCONDICAODEPAGAMENTO
                                                       WHERE IDCONDICAODEPAGAMENTO = @IDCONDICAODEPAGAMENTO ";


            using (var _Query = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                _Query.SQL = sql;
                _Query.ParamByName["IDCONDICAODEPAGAMENTO"] = idCondicaoDePagamento;

                // The first mapped value holds the count. For example, 3 prazos gives 3 and the
                // result is true, while none gives 0 and the result is false.
                return _Query.Open<PrazoCondicaoDePagamento>().Select(s => s.IDPrazoCondicaoDePagamento).FirstOrDefault() > 0;
            }

        }
    }
}
