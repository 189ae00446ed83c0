/*
 * Reads the business-group map list for a grid: each MAPAGRUPO row with its code, validity dates
 * and the group's description, mapped into ContainerBuscaGrupoXCulturaXMapas through an ISQLQuery
 * on the DAO's transaction.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ContainerBuscaGrupoXCulturaXMapasDAO : AbstractDAO<ContainerBuscaGrupoXCulturaXMapas>
    {

		public ContainerBuscaGrupoXCulturaXMapasDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
			: base(TransactionDB, Controller)
		{
		}


		#region ContainerBuscaGrupoXCulturaXMapa

		/// <summary>
		/// Returns every map of every business group; WHERE 1 = 1 has no clause after it. The INNER
		/// JOIN leaves out maps whose IDGRUPOEMPRESARIAL has no GRUPOEMPRESARIAL row, and the
		/// group's DESCRICAO comes back under the alias GRUPOEMPRESARIAL. There is no ORDER BY, so
		/// row order is whatever the database returns.
		/// </summary>
		public async Task<List<ContainerBuscaGrupoXCulturaXMapas>> GetListParaGridsGrupoXCulturaXMapasAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT M.IDMAPAGRUPO,
                                     M.CODIGO,
                                     M.IDGRUPOEMPRESARIAL,
                                     G.DESCRICAO AS GRUPOEMPRESARIAL,
                                     M.DATAINICIOVIGENCIA,
                                     M.DATAFIMVIGENCIA
                                FROM MAPAGRUPO M
                                INNER JOIN GRUPOEMPRESARIAL G ON G.IDGRUPOEMPRESARIAL = M.IDGRUPOEMPRESARIAL
                               WHERE 1 = 1 ";
                return await oSQL.OpenAsync<ContainerBuscaGrupoXCulturaXMapas>();

            }
        }

        #endregion ContainerBuscaGrupoXCulturaXMapa
    }
}
