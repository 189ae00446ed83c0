/*
 * Looks up the price-table condition in force today for a given pair of payment condition and
 * price table.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class CondicaoTabelaPrecoDAO : AbstractDAO<CondicaoTabelaPreco>
    {
        public CondicaoTabelaPrecoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
                  : base(TransactionDB, Controller)
        {

        }

     

        /// <summary>
        /// Returns the whole CondicaoTabelaPreco row rather than a flag, or the default when no row
        /// is current. Unlike the campaign lookup, it does not filter on CAMPANHA.
        /// </summary>
        public CondicaoTabelaPreco IsCondicaoTabelaPrecoIsTroca(long IDCondicaoDePagamento,
                long IDTabelaDePreco)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                // A null DATAFIMVIGENCIA is replaced by today, so a row whose start date is in the
                // past and that has no end date stays in force.
                oSQL.SQL = string.Format(@"SELECT {0}
                                FROM CONDICAOTABELAPRECO
                               WHERE IDCONDICAODEPAGAMENTO = @IDCONDICAODEPAGAMENTO
                                 AND IDTABELADEPRECO = @IDTABELADEPRECO
                                 AND CURRENT_DATE BETWEEN DATAINICIOVIGENCIA AND COALESCE(DATAFIMVIGENCIA, CURRENT_DATE)", GetStringPersistableAttributes());
                oSQL.ParamByName["IDCONDICAODEPAGAMENTO"] = IDCondicaoDePagamento;
                oSQL.ParamByName["IDTABELADEPRECO"] = IDTabelaDePreco;

                return oSQL.OpenFirstOrDefault<CondicaoTabelaPreco>();
            }
        }
    }
}
