/*
 * Reads work stations for a grid, limited to the current branch and business group taken from
 * Contexto.Instance.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ContainerBuscaPostoDeTrabalhoDAO : AbstractDAO<ContainerBuscaPostoDeTrabalho>
    {

        public ContainerBuscaPostoDeTrabalhoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Unlike the working-day query, no user filter is applied, so stations registered by any
        /// user are listed. The branch and group ids are interpolated into the text. The JOINs to
        /// FILIAL, GRUPOEMPRESARIAL and USUARIO add no columns but drop stations whose branch,
        /// group or registering-user row is missing. ATIVO is returned, not filtered, so inactive
        /// stations appear too.
        /// </summary>
        public async Task<List<ContainerBuscaPostoDeTrabalho>> GetListParaGridPostoDeTrabalhoAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = string.Format($@"SELECT PDT.IDPOSTODETRABALHO,
	                                PDT.CODIGO, 
	                                PDT.SIGLA,
	                                PDT.DESCRICAO,
	                                PDT.NIVELTECNICO, 
	                                PDT.TERCEIRO,
	                                PDT.ATIVO
                                FROM POSTODETRABALHO  PDT
	                                JOIN FILIAL F ON PDT.IDFILIAL = F.IDFILIAL
	                                JOIN GRUPOEMPRESARIAL GE ON PDT.IDGRUPOEMPRESARIAL = GE.IDGRUPOEMPRESARIAL
	                                JOIN USUARIO  U ON PDT.IDUSUARIOCADASTRO = U.IDUSUARIO
                                WHERE PDT.IDFILIAL ={Contexto.Instance.IDFilial}
                                      AND PDT.IDGRUPOEMPRESARIAL ={Contexto.Instance.IDGrupoEmpresarial}");

                return await oSQL.OpenAsync<ContainerBuscaPostoDeTrabalho>();
            }
        }

    }
}
