/*
 * Reads working-day schedules for a grid, limited to the records that the current user registered
 * in the current branch and business group, all three taken from Contexto.Instance.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ContainerBuscaJornadaDeTrabalhoDAO : AbstractDAO<ContainerBuscaJornadaDeTrabalho>
    {

        public ContainerBuscaJornadaDeTrabalhoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// The three context ids are written into the SQL text by the $ interpolation. The JOINs to
        /// FILIAL, GRUPOEMPRESARIAL and USUARIO add no columns but drop schedules whose branch,
        /// group or registering-user row is missing. TOTALHORASJORNADA and the date columns are
        /// unqualified, so those names must stay unique across the joined tables for the query to
        /// remain unambiguous.
        /// </summary>
        public async Task<List<ContainerBuscaJornadaDeTrabalho>> GetListParaGridJornadaDeTrabalhoAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = string.Format($@"SELECT JT.IDJORNADADETRABALHO,
                                       JT.CODIGO, 
                                       JT.DESCRICAO,
                                       TOTALHORASJORNADA,
                                       DATAINICIOVIGENCIA,
                                       DATAFIMVIGENCIA,
                                       DATAHORACADASTRO
                                FROM JORNADADETRABALHO  JT  
                                JOIN FILIAL F ON JT.IDFILIAL = F.IDFILIAL
                                JOIN GRUPOEMPRESARIAL GE ON JT.IDGRUPOEMPRESARIAL = GE.IDGRUPOEMPRESARIAL
                                JOIN USUARIO  U ON JT.IDUSUARIOCADASTRO = U.IDUSUARIO
                                WHERE JT.IDUSUARIOCADASTRO = {Contexto.Instance.IDUsuario}
                                      AND JT.IDFILIAL ={Contexto.Instance.IDFilial}
                                      AND JT.IDGRUPOEMPRESARIAL ={Contexto.Instance.IDGrupoEmpresarial}");

                return await oSQL.OpenAsync<ContainerBuscaJornadaDeTrabalho>();
            }
        }

    }
}
