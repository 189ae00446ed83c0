/*
 * Saves and reads the e-mail settings for loading orders. Each read opens a query on the DAO's
 * transaction and lets a private Prepara method write the SQL and bind its parameters. It then
 * returns the first row, or the default when there is none.
 */
using CRM.DAO.interfaces;
using CRM.DAO.dao;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ConfEmailOrdemCarregamentoDAO : AbstractDAO<ConfEmailOrdemCarregamento>
    {
        public ConfEmailOrdemCarregamentoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
                : base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// Salva/altera registro
        /// </summary> 
        public void Salvar(ConfEmailOrdemCarregamento ConfEmailOrdemCarregamento)
        {
            // Hands the entity straight to the base SaveChanges, with no ID assignment done here.
            this.SaveChanges(ConfEmailOrdemCarregamento);
        }


        /// <summary>
        /// Busca pelo Identificador
        /// </summary>
        /// <param name="IDConfEmailOrdemCarregamento"></param>
        /// <returns></returns>
        public ConfEmailOrdemCarregamento Get(long IDConfEmailOrdemCarregamento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                // The SQL is built in a separate method, so this getter only opens the query,
                // prepares it and reads the first row.
                this.PreparaSQLGet(IDConfEmailOrdemCarregamento, oSQL);

                return oSQL.OpenFirstOrDefault<ConfEmailOrdemCarregamento>();
            }
        }
        /// <summary>
        /// Fills the query for a lookup by ID. The alias C passed to GetStringPersistableAttributes
        /// matches the alias in the FROM clause.
        /// </summary>
        private void PreparaSQLGet(long IDConfEmailOrdemCarregamento, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("C") + @" 
                            FROM CONFEMAILORDEMCARREGAMENTO C	
                           WHERE C.IDCONFEMAILORDEMCARREGAMENTO = @IDCONFEMAILORDEMCARREGAMENTO";
            oSQL.ParamByName["IDCONFEMAILORDEMCARREGAMENTO"] = IDConfEmailOrdemCarregamento;
        }


        /// <summary>
        /// Busca a primeira.
        /// </summary>
        /// <returns></returns>
        public ConfEmailOrdemCarregamento GetFirst()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                this.PreparaSQLGetFirst(oSQL);

                return oSQL.OpenFirstOrDefault<ConfEmailOrdemCarregamento>();
            }
        }
        private void PreparaSQLGetFirst(ISQLQuery oSQL)
        {
            // Sorting by ID and keeping one row with LIMIT 1 gives the lowest-ID row, so with IDs
            // 4 and 9 it returns 4. An empty table gives the default.
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("C") + @"
                            FROM CONFEMAILORDEMCARREGAMENTO C	
                           ORDER BY C.IDCONFEMAILORDEMCARREGAMENTO 
                           LIMIT 1";
        }
    }
}
