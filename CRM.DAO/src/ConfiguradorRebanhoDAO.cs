/*
 * Loads the herd configuration row from CONFIGURADORREBANHO through a query opened on the DAO's
 * TransactionDB, taking the first mapped row.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ConfiguradorRebanhoDAO : AbstractDAO<ConfiguradorRebanho>
    {
        public ConfiguradorRebanhoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }
        public ConfiguradorRebanho GetFirst()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGet(oSQL);
                return oSQL.OpenFirstOrDefault<ConfiguradorRebanho>();
            }
        }
        /// <summary>
        /// Names only IDCONFIGURADORREBANHO and OBRIGARGRUPOSLACTACAO instead of all persistable
        /// attributes, so no other column is loaded. LIMIT 1 without ORDER BY takes whichever row
        /// the database yields first.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT C.IDCONFIGURADORREBANHO, C.OBRIGARGRUPOSLACTACAO
                          FROM CONFIGURADORREBANHO C
                          LIMIT 1";
        }

    }
}
