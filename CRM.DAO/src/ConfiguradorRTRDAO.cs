/*
 * Reads and saves ConfiguradorSOLMERA objects stored in table CONFIGURADORRTR, on top of the
 * generic AbstractDAO base. Each read opens its own ISQLQuery on the shared TransactionDB. A
 * private Prepara method then fills in the SQL text and parameters, and the query maps at most one
 * row before the using block disposes it. Writes go through the base SaveChanges.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ConfiguradorRTRDAO : AbstractDAO<ConfiguradorSOLMERA>
    {
        /// <summary>
        /// Both arguments default to null and are passed unchanged to the base constructor.
        /// </summary>
        public ConfiguradorRTRDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }
        public void Salvar(ConfiguradorSOLMERA ConfiguradorSOLMERA)
        {
            SaveChanges(ConfiguradorSOLMERA);
        }

        /// <summary>
        /// Returns null when no row has the given IDCONFIGURADORRTR, because OpenFirstOrDefault
        /// yields the default for an empty result.
        /// </summary>
        public ConfiguradorSOLMERA Get(long IDConfiguradorSOLMERA)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(IDConfiguradorSOLMERA, oSQL);
                return oSQL.OpenFirstOrDefault<ConfiguradorSOLMERA>();

            }
        }

        /// <summary>
        /// Returns the row with the lowest IDCONFIGURADORRTR, or null when the table is empty. The
        /// ORDER BY makes the choice repeatable when the table holds several rows.
        /// </summary>
        public ConfiguradorSOLMERA GetFirst()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetFirst(oSQL);
                return oSQL.OpenFirstOrDefault<ConfiguradorSOLMERA>();

            }
        }

        private void PreparaSQLGet(long IDConfiguradorSOLMERA, ISQLQuery oSQL)
        {
            // GetStringPersistableAttributes("C") fills {0} with the column list qualified by the
            // alias C, so the alias must match the one in the FROM clause.
            oSQL.SQL = string.Format(@"SELECT {0}
                               FROM CONFIGURADORRTR C	
                              WHERE C.IDCONFIGURADORRTR = @IDCONFIGURADORRTR", GetStringPersistableAttributes("C"));
            oSQL.ParamByName["IDCONFIGURADORRTR"] = IDConfiguradorSOLMERA;
        }

        private void PreparaSQLGetFirst(ISQLQuery oSQL)
        {
            oSQL.SQL = string.Format(@"SELECT {0}
                               FROM CONFIGURADORRTR C	
                              ORDER BY C.IDCONFIGURADORRTR LIMIT 1", GetStringPersistableAttributes("C"));
        }

        /// <summary>
        /// Reads only NOMENCLATURA from the same first row that GetFirst picks. The
        /// null-conditional operator returns null when the table is empty.
        /// </summary>
        public string GetNomenclatura()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetNomenclatura(oSQL);
                return oSQL.OpenFirstOrDefault<ConfiguradorSOLMERA>()?.Nomenclatura;

            }
        }

        private void PreparaSQLGetNomenclatura(ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT c.NOMENCLATURA
                               FROM CONFIGURADORRTR C	
                              ORDER BY C.IDCONFIGURADORRTR LIMIT 1";
        }
    }
}
