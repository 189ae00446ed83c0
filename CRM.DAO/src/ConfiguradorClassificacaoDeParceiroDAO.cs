/*
 * Reads the partner-classification configuration of a business group. The sync and async readers
 * both call PreparaSQLGet with C.IDGRUPOEMPRESARIAL as the filter column, so they run the same
 * query and differ only in how the row is fetched.
 */
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ConfiguradorClassificacaoDeParceiroDAO : AbstractDAO<ConfiguradorClassificacaoDeParceiro>
    {
        public ConfiguradorClassificacaoDeParceiroDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Obtem o config de classificacao de parceiro por grupoempresarial.
        /// </summary>
        /// <param name="IDGrupoEmpresarial">ID do grupoempresarial</param>
        /// <returns>Um config de grupoempresarial</returns>
        public ConfiguradorClassificacaoDeParceiro GetByIDGrupoEmpresarial(long IDGrupoEmpresarial)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(IDGrupoEmpresarial, oSQL, "C.IDGRUPOEMPRESARIAL");
                return oSQL.OpenFirstOrDefault<ConfiguradorClassificacaoDeParceiro>();
            }
        }
        public async Task<ConfiguradorClassificacaoDeParceiro> GetByIDGrupoEmpresarialAsync(long IDGrupoEmpresarial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(IDGrupoEmpresarial, oSQL, "C.IDGRUPOEMPRESARIAL");
                // Awaiting inside the using block keeps the query alive until the row has been
                // mapped.
                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorClassificacaoDeParceiro>();
            }
        }
        /// <summary>
        /// DESC with LIMIT 1 keeps only the highest IDCONFIGURADORCLASSIFICACAODEPARCEIRO among the
        /// matches; for example, rows 4 and 11 for a group give 11. campoWhere is inserted as raw
        /// text, so callers pass fixed column names only.
        /// </summary>
        private void PreparaSQLGet(long ID, ISQLQuery oSQL, string campoWhere= "C.IDCONFIGURADORCLASSIFICACAODEPARCEIRO")
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("C")}
                          FROM CONFIGURADORCLASSIFICACAODEPARCEIRO C
                          WHERE {campoWhere} = @ID ORDER BY IDCONFIGURADORCLASSIFICACAODEPARCEIRO DESC LIMIT 1";
            oSQL.ParamByName["ID"] = ID;
        }
    }
}
