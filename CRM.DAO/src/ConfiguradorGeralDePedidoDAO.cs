/*
 * Reads and saves the general order configurator. Every single-row read goes through
 * PreparaSQLGet, which filters on a chosen column and keeps only the highest-key match. A business
 * group with several configurator rows therefore resolves to one row.
 * GetByListIDGrupoEmpresarialAsync loads rows for several groups at once.
 * GetSpecificColumnByIDGrupoEmpresarial reads one named column from the same row that
 * PreparaSQLGet would pick.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CRM.DAO.interfaces;
using CRM.DAO.contexto;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ConfiguradorGeralDePedidoDAO : AbstractDAO<ConfiguradorGeralDePedido>
    {
        public ConfiguradorGeralDePedidoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        { }

        //METODOS PUBLICOS
        public void Salvar(ConfiguradorGeralDePedido ConfiguradorGeralDePedido)
        {
            SaveChanges(ConfiguradorGeralDePedido);
        }

        public ConfiguradorGeralDePedido Get(long IDConfiguradorGeralDePedido)
        {
            using (var oSQL = Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(IDConfiguradorGeralDePedido, oSQL);
                return oSQL.OpenFirstOrDefault<ConfiguradorGeralDePedido>();
            }
        }

        public ConfiguradorGeralDePedido GetByIDGrupoEmpresarial(long IDGrupoEmpresarial)
        {
            using (var oSQL = Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Reuses PreparaSQLGet with the group column as the filter, so the bound @ID holds
                // a group ID, not a configurator key.
                PreparaSQLGet(IDGrupoEmpresarial, oSQL, "C.IDGRUPOEMPRESARIAL");
                return oSQL.OpenFirstOrDefault<ConfiguradorGeralDePedido>();
            }
        }
        public async Task<ConfiguradorGeralDePedido> GetByIDGrupoEmpresarialAsync(long IDGrupoEmpresarial)
        {
            using (var oSQL = Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(IDGrupoEmpresarial, oSQL, "C.IDGRUPOEMPRESARIAL");
                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorGeralDePedido>(false);
            }
        }
        public async Task<List<ConfiguradorGeralDePedido>> GetByListIDGrupoEmpresarialAsync(long[] IDsGrupoEmpresarial)
        {
            using (var oSQL = Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The IDs are joined into the IN list, so {1, 5} gives "IN (1, 5)". Unlike the
                // single-group reads, this returns every row of each group, not only the
                // highest-key one.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("C")}
                               FROM CONFIGURADORGERALDEPEDIDO C
                              WHERE C.IDGRUPOEMPRESARIAL IN ({string.Join(", ", IDsGrupoEmpresarial)})";

               return await oSQL.OpenAsync<ConfiguradorGeralDePedido>(false);
            }            
        }

        //MÉTODOS PRIVADOS
        private void PreparaSQLGet(long ID, ISQLQuery oSQL, string campoWhere = "C.IDCONFIGURADORGERALDEPEDIDO")
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("C")}
                               FROM CONFIGURADORGERALDEPEDIDO C
                              WHERE {campoWhere} = @ID ORDER BY IDCONFIGURADORGERALDEPEDIDO DESC LIMIT 1";

            oSQL.ParamByName["ID"] = ID;
        }

        //MÉTODOS PUBLICOS
        public object GetSpecificColumnByIDGrupoEmpresarial(string ColumnName, long IDGrupoEmprearial)
        {
            using (var oSQL = Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // ColumnName is placed into the SELECT text as given, so it must be an existing
                // column of CONFIGURADORGERALDEPEDIDO.
                oSQL.SQL = $@"SELECT C.{ColumnName}
                               FROM CONFIGURADORGERALDEPEDIDO C
                              WHERE C.IDGRUPOEMPRESARIAL = @ID ORDER BY IDCONFIGURADORGERALDEPEDIDO DESC LIMIT 1";

                oSQL.ParamByName["ID"] = IDGrupoEmprearial;
                // Returns that single column's value as an object, taken from the group's
                // highest-key row, or the default value when the group has no row.
                return oSQL.OpenFirstOrDefault<object>();
            }
        }
    }
}
