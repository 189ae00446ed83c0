/*
 * Saves widget KPI rows through the base DAO and lists the KPI rows linked to a widget
 * configurator, giving the configurator ID, KPI ID and category of each.
 */
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.DAO.contexto;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ConfiguradorDeWidgetsKPIDAO : AbstractDAO<ConfiguradorDeWidgetsKPI>
    {
        public ConfiguradorDeWidgetsKPIDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        { }

        public void Salvar(ConfiguradorDeWidgetsKPI ConfiguradorDeWidgetsKPI)
        {
            SaveChanges(ConfiguradorDeWidgetsKPI);
        }
        public List<ConfiguradorDeWidgetsKPI> GetByList(long IDConfiguradorDeWidgets)
        {
            using (var query = Util.SQLQueryNewInstance(TransactionDB, true))
            {
                string Sql = "";

                // Passing -1 leaves out the WHERE clause, so the KPI rows of every configurator
                // are returned.
                if (IDConfiguradorDeWidgets != -1)
                {
                    Sql += $" WHERE IDCONFIGURADORDEWIDGETS = {IDConfiguradorDeWidgets}";
                }
                // The WHERE fragment starts with a space so it can be appended directly after the
                // table name.
                query.SQL = "SELECT IDCONFIGURADORDEWIDGETS, IDCONFIGURADORDEWIDGETSKPI, IDCATEGORIA FROM CONFIGURADORDEWIDGETSKPI" + Sql;
                return query.Open<ConfiguradorDeWidgetsKPI>();
            }
        }
    }
}
