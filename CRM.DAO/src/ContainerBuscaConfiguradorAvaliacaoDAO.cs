/*
 * Returns every evaluation configurator for a grid, with no filter and no ORDER BY, so the
 * database decides the row order.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.Entidades.container;
using CRM.DAO.interfaces;

namespace CRM.DAO.dao
{
    public class ContainerBuscaConfiguradorAvaliacaoDAO : AbstractDAO<ContainerBuscaConfiguradorAvaliacao>
    {
        public ContainerBuscaConfiguradorAvaliacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }

        public async Task<List<ContainerBuscaConfiguradorAvaliacao>> GetListParaGridConfiguradorAvaliacao()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Inactive configurators are included too, because ATIVO is selected but never
                // filtered on.
                oSQL.SQL = @"SELECT IDCONFIGURADORAVALIACAO
                                    ,CODIGO
                                    ,DESCRICAO
                                    ,DIASVALIDADEVIGENCIA
                                    ,ATIVO
                                    ,IDUSUARIOCADASTRO
                                    ,DATAHORACADASTRO
                               FROM CONFIGURADORAVALIACAO";

                return await oSQL.OpenAsync<ContainerBuscaConfiguradorAvaliacao>(false);
            }
        }
    }
}
