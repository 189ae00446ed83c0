/*
 * Reads, saves and removes the grid column rows of saved filters, mostly by passing the call to
 * the generic base-class methods. GetList builds its own SQL and opens it on the TransactionDB
 * given to the constructor.
 */
using System;
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.DAO.utils;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// The grid columns chosen for a saved filter.
    /// </summary>
    public class FiltroPolivalenteOpcoesGridDAO : AbstractDAO<FiltroPolivalenteOpcoesGrid>
    {
        public FiltroPolivalenteOpcoesGridDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public async Task<FiltroPolivalenteOpcoesGrid> GetAsync(long IDFiltroPolivalenteOpcoesGrid)
        {
            return await base.GetGenericAsync(IDFiltroPolivalenteOpcoesGrid);
        }
        public FiltroPolivalenteOpcoesGrid Get(long IDFiltroPolivalenteOpcoesGrid)
        {
            return base.GetGeneric(IDFiltroPolivalenteOpcoesGrid);
        }

        /// <summary>
        /// Returns the grid column rows of the filter with this IDFILTROPOLIVALENTE.
        /// </summary>
        public List<FiltroPolivalenteOpcoesGrid> GetList(long? IDFiltroPolivalente)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The "WHERE 1 = 1" lets the next line always append its condition starting with
                // AND.
                oSQL.SQL = $@"SELECT
                                {GetStringPersistableAttributes()}
                            FROM FILTROPOLIVALENTEOPCOESGRID WHERE 1 = 1 ";
                // With a value, the ID is written straight into the SQL text. With null, the
                // condition becomes IDFILTROPOLIVALENTE IS NULL, so only rows tied to no filter
                // come back, not every row.
                oSQL.SQL += IDFiltroPolivalente.HasValue ? $" AND IDFILTROPOLIVALENTE = {IDFiltroPolivalente.Value}" : " AND IDFILTROPOLIVALENTE IS NULL";
                return oSQL.Open<FiltroPolivalenteOpcoesGrid>();
            }
        }

        /// <summary>
        /// Awaiting the base save means any failure it raises reaches the caller of this method.
        /// </summary>
        public async Task SalvarAsync(FiltroPolivalenteOpcoesGrid FiltroPolivalenteOpcoesGrid)
        {
            await base.SaveChangesAsync(FiltroPolivalenteOpcoesGrid);
        }

        /// <summary>
        /// Removes one grid column row by its ID.
        /// </summary>
        public void Excluir(long IDFiltroPolivalenteOpcoesGrid)
        {
            base.Remove(IDFiltroPolivalenteOpcoesGrid);
        }
    }
}
