/*
 * Fetches the ConfiguradorSolicitacaoServico row for the business group held in Contexto.Instance,
 * so the result depends on shared context state rather than on any argument.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ConfiguradorSolicitacaoServicoDAO : AbstractDAO<ConfiguradorSolicitacaoServico>
    {
        public ConfiguradorSolicitacaoServicoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Pega o configurador pelo IDGrupoEmpresarial que está na variável de contexto
        /// </summary>
        public ConfiguradorSolicitacaoServico GetConfiguradorByGrupoEmpresarial()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = string.Format(@"SELECT {0}
                               FROM CONFIGURADORSOLICITACAOSERVICO C
                                WHERE IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL 
                                ORDER BY IDCONFIGURADORSOLICITACAOSERVICO DESC LIMIT 1", GetStringPersistableAttributes("C"));
                // The group ID is read from Contexto.Instance at call time, so the context must be
                // set before this call. If the group has several rows, ORDER BY DESC LIMIT 1 keeps
                // the highest ID; if it has none, the method returns null.
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                return oSQL.OpenFirstOrDefault<ConfiguradorSolicitacaoServico>();
            }
        }
    }
}
