/*
 * Reads the single CONFORDEMCARREGAMENTO configuration row, either by its ID or as the lowest-ID
 * row, and saves changes through the inherited SaveChanges. Each public read opens its own query
 * from TransactionDB and hands it to a private Prepara method that sets the SQL text and
 * parameters. It then reads one row and disposes the query when the using block ends.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ConfOrdemCarregamentoDAO : AbstractDAO<ConfOrdemCarregamento>
    {
        public ConfOrdemCarregamentoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public void Salvar(ConfOrdemCarregamento ConfOrdemCarregamento)
        {
            SaveChanges(ConfOrdemCarregamento);
        }

        public ConfOrdemCarregamento Get(long IDConfOrdemCarregamento)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The ID is bound as a named parameter rather than spliced into the SQL text.
                PreparaSQLGet(IDConfOrdemCarregamento, oSQL);
                return oSQL.OpenFirstOrDefault<ConfOrdemCarregamento>();
            }
        }

        private void PreparaSQLGet(long IDConfOrdemCarregamento, ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("C")}
                            FROM CONFORDEMCARREGAMENTO C	
                           WHERE C.IDCONFORDEMCARREGAMENTO = @IDCONFORDEMCARREGAMENTO";
            oSQL.ParamByName["IDCONFORDEMCARREGAMENTO"] = IDConfOrdemCarregamento;
        }

        public ConfOrdemCarregamento GetFirst()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetFirst(oSQL);
                return oSQL.OpenFirstOrDefault<ConfOrdemCarregamento>();
            }
        }

        private void PreparaSQLGetFirst(ISQLQuery oSQL)
        {
            // Ordering by ID before LIMIT 1 makes the pick repeatable: with rows 3 and 7 present,
            // row 3 is returned.
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("C")}
                            FROM CONFORDEMCARREGAMENTO C	
                           ORDER BY C.IDCONFORDEMCARREGAMENTO 
                           LIMIT 1";
        }
    }
}
