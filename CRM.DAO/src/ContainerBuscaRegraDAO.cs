/*
 * Reads every rule from REGRA into ContainerBuscaRegra rows for the rules grid, with no filter and
 * no ordering.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.container;

namespace CRM.DAO.dao{ 

    public class ContainerBuscaRegraDAO : AbstractDAO<ContainerBuscaRegra>
    {
        public ContainerBuscaRegraDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Takes no parameters. The query runs in a fresh ISQLQuery created for TransactionDB and
        /// disposed once the rows are read.
        /// </summary>
        public async Task<List<ContainerBuscaRegra>> GetListParaGridRegra() {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT IDREGRA
                                    ,CODIGO
                                    ,DESCRICAO
                                    ,ATIVO
                                    ,IDUSUARIOCADASTRO
                                    ,DATAHORACADASTRO
                               FROM REGRA";

                return await oSQL.OpenAsync<ContainerBuscaRegra>();
            }
        }
    }
}
