/*
 * Reads the product-class links of a freight price table: given an IDTABELAPRECOFRETE, it returns
 * all rows of TABELAPRECOFRETEFRETEPORCLASSEDEPRODUTO that point to it, in sync or async form,
 * with the same SQL. Both methods select the persistable columns from the base class and open a
 * new query on the DAO's TransactionDB. The same table is checked by TabelaPrecoFreteDAO when it
 * looks up current tables by product class.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class TabelaPrecoFreteFretePorClasseDeProdutoDAO : AbstractDAO<TabelaPrecoFreteFretePorClasseDeProduto>
    {
        /// <summary>
        /// TransactionDB defaults to null here, unlike TabelaPrecoFreteDAO, where it is required.
        /// </summary>
        public TabelaPrecoFreteFretePorClasseDeProdutoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// An ID with no links gives an empty list.
        /// </summary>
        public List<TabelaPrecoFreteFretePorClasseDeProduto> GetListByIDTabelaPrecoFrete(long IDTabelaPrecoFrete)
        {
            using ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false);

            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM
	                                TABELAPRECOFRETEFRETEPORCLASSEDEPRODUTO
                                WHERE
	                                IDTABELAPRECOFRETE = @IDTABELAPRECOFRETE";

            oSQL.ParamByName["IDTABELAPRECOFRETE"] = IDTabelaPrecoFrete;

            return oSQL.Open<TabelaPrecoFreteFretePorClasseDeProduto>();
        }

        public async Task<List<TabelaPrecoFreteFretePorClasseDeProduto>> GetListByIDTabelaPrecoFreteAsync(long IDTabelaPrecoFrete)
        {
            using ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false);

            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM
	                                TABELAPRECOFRETEFRETEPORCLASSEDEPRODUTO
                                WHERE
	                                IDTABELAPRECOFRETE = @IDTABELAPRECOFRETE";

            oSQL.ParamByName["IDTABELAPRECOFRETE"] = IDTabelaPrecoFrete;

            return await oSQL.OpenAsync<TabelaPrecoFreteFretePorClasseDeProduto>();
        }
    }
}
