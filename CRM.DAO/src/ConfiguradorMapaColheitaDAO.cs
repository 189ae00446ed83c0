/*
 * Reads one CONFIGURADORMAPACOLHEITA row. GetFirst asks PreparaSQLGet for a SELECT over the whole
 * table with LIMIT 1 and opens it with OpenFirstOrDefault. No filter by business group or ID is
 * applied.
 */
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;

namespace CRM.DAO.dao
{
    public class ConfiguradorMapaColheitaDAO : AbstractDAO<ConfiguradorMapaColheita>
    {
        public ConfiguradorMapaColheitaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Obtem a primeiro Configuração Mapa de Colheita 
        /// </summary>
        /// <returns></returns>
        public ConfiguradorMapaColheita GetFirst()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                PreparaSQLGet(oSQL, First: true);
                return oSQL.OpenFirstOrDefault<ConfiguradorMapaColheita>();
            }
        }

        private void PreparaSQLGet(ISQLQuery oSQL, bool First)
        {
            // The column list is built without an alias because the FROM clause uses none.
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + " FROM CONFIGURADORMAPACOLHEITA ";

            if (First)
            {
                // There is no ORDER BY, so the database decides which row LIMIT 1 keeps. With
                // First false, the query would return every row.
                oSQL.SQL += " LIMIT 1";
            }
        }
    }
}
