/*
 * Loads the service request types for a grid, limited to the branch and business group held in
 * Contexto.Instance. Both ids are formatted into the SQL text, and the query runs on this DAO's
 * TransactionDB.
 */
using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ContainerBuscaTiposDeSolicitacaoDeServicosDAO : AbstractDAO<ContainerBuscaTiposDeSolicitacaoDeServicos>
    {
        public ContainerBuscaTiposDeSolicitacaoDeServicosDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public async Task<List<ContainerBuscaTiposDeSolicitacaoDeServicos>> GetListParaGridTiposDeSolicitacaoDeServicosAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // The four inner joins drop any request type whose branch, business group,
                // registering user or service type row is missing. The service type description is
                // returned under the alias DESCRIAO_ATENDIMENTO, alongside all TSS columns. {0} is
                // the current branch id and {1} the current group id.
                oSQL.SQL = string.Format(@"SELECT TSS.*,
                                         TA.DESCRICAO AS DESCRIAO_ATENDIMENTO 
                                FROM TIPOSDESOLICITACAODESERVICO  TSS 
	                                    JOIN FILIAL F ON TSS.IDFILIAL = F.IDFILIAL
	                                    JOIN GRUPOEMPRESARIAL GE ON TSS.IDGRUPOEMPRESARIAL = GE.IDGRUPOEMPRESARIAL
	                                    JOIN USUARIO U ON TSS.IDUSUARIOCADASTRO = U.IDUSUARIO
	                                    JOIN TIPODEATENDIMENTO  TA ON TSS.IDTIPODEATENDIMENTO = TA.IDTIPODEATENDIMENTO
                                 WHERE TSS.IDFILIAL = {0}
                                    AND TSS.IDGRUPOEMPRESARIAL = {1}",
                                        Contexto.Instance.IDFilial,
                                        Contexto.Instance.IDGrupoEmpresarial
                                        );
                return await oSQL.OpenAsync<ContainerBuscaTiposDeSolicitacaoDeServicos>(false);
            }
        }
    }
}
