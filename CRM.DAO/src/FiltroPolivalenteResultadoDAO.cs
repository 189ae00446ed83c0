/*
 * Reads and writes FiltroPolivalenteResultado records on top of AbstractDAO. Lookups by id, saving
 * and deleting go through the base class, while the two custom queries build SQL text from the
 * column list given by GetStringPersistableAttributes. Each custom query runs on a query object
 * created for the current TransactionDB, which the using block disposes once the result is
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Transactions;
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;

namespace CRM.DAO.dao
{
    public class FiltroPolivalenteResultadoDAO :  AbstractDAO<FiltroPolivalenteResultado>
    {
        public FiltroPolivalenteResultadoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }
        public async Task<FiltroPolivalenteResultado> GetAsync(long IDFiltroPolivalenteResultado) => await GetGenericAsync(IDFiltroPolivalenteResultado, null, null);
        public FiltroPolivalenteResultado Get(long IDFiltroPolivalenteResultado) => GetGeneric(IDFiltroPolivalenteResultado);

        /// <summary>
        /// Returns the first row matching both ids, or the default value when none matches; the ids
        /// are formatted directly into the SQL text.
        /// </summary>
        public FiltroPolivalenteResultado GetByFiltroEParceiro(long IDFiltroPolivalente, long IDParceiro)
        {
            using (var query = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                query.SQL = string.Format(@"SELECT
                                {0}
                            FROM FILTROPOLIVALENTERESULTADO WHERE IDFILTROPOLIVALENTE = {1} AND IDPARCEIRO = {2} ", GetStringPersistableAttributes(), IDFiltroPolivalente, IDParceiro);

                return query.OpenFirstOrDefault<FiltroPolivalenteResultado>();
            }
        }

        public List<FiltroPolivalenteResultado> GetList(long? IDFiltroPolivalente)
        {
            using (var query = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The WHERE 1 = 1 clause lets optional conditions be appended, each starting with
                // AND.
                query.SQL = @"SELECT
                                " + GetStringPersistableAttributes() + @"
                            FROM FILTROPOLIVALENTERESULTADO WHERE 1 = 1 ";

                // A null id adds no condition, so every row in the table is returned.
                if (IDFiltroPolivalente.HasValue) { query.SQL += string.Format(" AND IDFILTROPOLIVALENTE = {0} ", IDFiltroPolivalente); }
                return query.Open<FiltroPolivalenteResultado>();
            }
        }

        public async Task SalvarAsync(FiltroPolivalenteResultado FiltroPolivalenteResultado) => await base.SaveChangesAsync(FiltroPolivalenteResultado);
        public void Excluir(long IDFiltroPolivalenteResultado) => Remove(IDFiltroPolivalenteResultado);
    }
}
