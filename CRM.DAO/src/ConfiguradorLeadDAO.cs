/*
 * Finds the lead configurator of a business group. PreparaSQLGet writes a SELECT over
 * CONFIGURADORLEAD that keeps only the row with the highest IDCONFIGURADORLEAD for the chosen
 * column, and GetByIDGrupoEmpresarial opens it with OpenFirstOrDefault.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ConfiguradorLeadDAO : AbstractDAO<ConfiguradorLead>
    {
        public ConfiguradorLeadDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public ConfiguradorLead GetByIDGrupoEmpresarial(long IDGrupoEmpresarial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Overrides the default filter column so that @ID is matched against
                // C.IDGRUPOEMPRESARIAL.
                PreparaSQLGet(IDGrupoEmpresarial, oSQL, campoWhere: "C.IDGRUPOEMPRESARIAL");
                
                return oSQL.OpenFirstOrDefault<ConfiguradorLead>();
            }
        }

        private void PreparaSQLGet(long ID, ISQLQuery oSQL, string campoWhere = "C.IDCONFIGURADORLEAD")
        {
            // campoWhere is concatenated into the WHERE clause as text, and only the value is
            // bound. ORDER BY IDCONFIGURADORLEAD DESC LIMIT 1 picks the newest row: if a group has
            // rows with IDs 3 and 7, the row with ID 7 is returned.
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("C") + @"
                               FROM CONFIGURADORLEAD C
                              WHERE " + campoWhere + " = @ID ORDER BY IDCONFIGURADORLEAD DESC LIMIT 1";

            oSQL.ParamByName["ID"] = ID;
        }
    }
}
