/*
 * Looks up the purchase-group configurator for a business group, with sync and async readers
 * sharing one SQL builder.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ConfiguradorGrupoDeCompraDAO : AbstractDAO<ConfiguradorGrupoDeCompra>
    {
        public ConfiguradorGrupoDeCompraDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public ConfiguradorGrupoDeCompra GetByIDGrupoEmpresarial(Int64 IDGrupoEmpresarial)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSQLGet(IDGrupoEmpresarial, oSQL, "C.IDGRUPOEMPRESARIAL");
                return oSQL.OpenFirstOrDefault<ConfiguradorGrupoDeCompra>();
            }
        }

        public async Task<ConfiguradorGrupoDeCompra> GetByIDGrupoEmpresarialAsync(Int64 IDGrupoEmpresarial)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSQLGet(IDGrupoEmpresarial, oSQL, "C.IDGRUPOEMPRESARIAL");
                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorGrupoDeCompra>(false);
            }
        }

        private void PreparaSQLGet(Int64 ID, CRM.DAO.interfaces.ISQLQuery oSQL, String campoWhere = "C.IDCONFIGURADORGRUPODECOMPRA")
        {

            oSQL.SQL = $@"SELECT {this.GetStringPersistableAttributes("C")}
                          FROM CONFIGURADORGRUPODECOMPRA C
                          WHERE {campoWhere} = @ID ORDER BY IDCONFIGURADORGRUPODECOMPRA DESC LIMIT 1";


            oSQL.ParamByName["ID"] = ID;
        }
    }
}
