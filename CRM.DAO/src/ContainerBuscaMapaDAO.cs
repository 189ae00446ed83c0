/*
 * Reads the list of maps for a grid, mapping each MAPA row's id, code, description and validity
 * dates into ContainerBuscaMapa.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ContainerBuscaMapaDAO : AbstractDAO<ContainerBuscaMapa>
    {

		public ContainerBuscaMapaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
			: base(TransactionDB, Controller)
		{
		}


		#region ContainerBuscaMapa

		/// <summary>
		/// Returns every map with no filter or ordering; WHERE 1 = 1 has nothing after it, so the
		/// whole MAPA table comes back on every call.
		/// </summary>
		public async Task<List<ContainerBuscaMapa>> GetListParaGridsMapaAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT T.IDMAPA,
                                     T.CODIGO,
                                     T.DESCRICAO,
                                     T.DATAINICIOVIGENCIA,
                                     T.DATAFIMVIGENCIA
                                FROM MAPA T
                               WHERE 1 = 1 ";
                return await oSQL.OpenAsync<ContainerBuscaMapa>();

            }
        }

        #endregion ContainerBuscaMapa
    }
}
