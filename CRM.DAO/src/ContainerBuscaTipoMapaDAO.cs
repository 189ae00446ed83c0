/*
 * Loads every map type row (id, code, description and validity start and end dates) as a list for
 * a grid, using a query object opened on this DAO's TransactionDB and disposed once the rows are
 * read.
 */
using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ContainerBuscaTipoMapaDAO : AbstractDAO<ContainerBuscaTipoMapa>
    {
        public ContainerBuscaTipoMapaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null): base(TransactionDB, Controller){ }

        public async Task<List<ContainerBuscaTipoMapa>> GetListParaGridsTipoMapaAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // WHERE 1 = 1 filters nothing, so every TIPOMAPA row is returned, including types
                // whose validity period has already ended.
                oSQL.SQL = @"SELECT T.IDTIPOMAPA,
                                     T.CODIGO,
                                     T.DESCRICAO,
                                     T.DATAINICIOVIGENCIA,
                                     T.DATAFIMVIGENCIA
                                FROM TIPOMAPA T
                               WHERE 1 = 1 ";

                return await oSQL.OpenAsync<ContainerBuscaTipoMapa>(false);
            }
        }
    }
}
