/*
 * Loads every activity flow with its code, description, expected duration in days and validity
 * dates, as rows for a grid.
 */
using CRM.DAO.utils;
using CRM.Entidades.container;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;

namespace CRM.DAO.dao
{
    public class ContainerBuscaFluxoDeAtividadeDAO : AbstractDAO<ContainerBuscaFluxoDeAtividade>
    {

        public ContainerBuscaFluxoDeAtividadeDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        { }

        /// <summary>
        /// There is no WHERE or ORDER BY, so flows outside their validity dates are included and
        /// rows come back in whatever order the database returns.
        /// </summary>
        public async Task<List<ContainerBuscaFluxoDeAtividade>> GetListParaGridFluxoDeAtividadeAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {                
                oSQL.SQL = @"SELECT FX.IDFLUXODEATIVIDADE,
                                     FX.CODIGO,
                                     FX.DESCRICAO,
                                     FX.PREVISAODURACAODIAS,
                                     FX.DATAINICIOVIGENCIA,
                                     FX.DATAFIMVIGENCIA
                                FROM FLUXODEATIVIDADE FX";                
                return await oSQL.OpenAsync<ContainerBuscaFluxoDeAtividade>(false);
            }
        }
    }
}
