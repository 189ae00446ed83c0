/*
 * Lists every service class of the current context's branch and business group for a grid,
 * returning all columns of CLASSESDESERVICOS.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.Entidades.container;
using CRM.DAO.interfaces;

namespace CRM.DAO.dao
{
    public class ContainerBuscaClassesDeServicosDAO : AbstractDAO<ContainerBuscaClassesDeServicos>
    {
        public ContainerBuscaClassesDeServicosDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }

        public async Task<List<ContainerBuscaClassesDeServicos>> GetListParaGridClassesDeServicosAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Both IDs are read from Contexto.Instance and written straight into the text. The
                // inner joins also drop classes whose branch or business group row does not exist.
                oSQL.SQL = string.Format(@"SELECT CS.*
                                FROM CLASSESDESERVICOS  CS 
	                                    JOIN FILIAL F ON CS.IDFILIAL = F.IDFILIAL
	                                    JOIN GRUPOEMPRESARIAL GE ON CS.IDGRUPOEMPRESARIAL = GE.IDGRUPOEMPRESARIAL
                                 WHERE CS.IDFILIAL ={0}
                                    AND CS.IDGRUPOEMPRESARIAL ={1}", Contexto.Instance.IDFilial, Contexto.Instance.IDGrupoEmpresarial);

                return await oSQL.OpenAsync<ContainerBuscaClassesDeServicos>(false);
            }
        }
    }
}
