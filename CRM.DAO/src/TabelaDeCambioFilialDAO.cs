/*
 * Stores and lists the branch rows of an exchange table. Get, Salvar, Remover and their async
 * forms pass through to AbstractDAO's generic methods. The list queries return every row or only
 * the rows of one exchange table, and there are sync and async versions of the filtered one. Each
 * query uses the DAO's TransactionDB and is disposed when its using block ends.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Holds no state of its own; everything comes from the base class and the transaction passed
    /// to the constructor.
    /// </summary>
    public class TabelaDeCambioFilialDAO : AbstractDAO<TabelaDeCambioFilial>
    {
        public TabelaDeCambioFilialDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {

        }

        public TabelaDeCambioFilial Get(long IDTabelaDeCambioFilial)
        {
            return GetGeneric(IDTabelaDeCambioFilial);
        }

        public async Task<TabelaDeCambioFilial> GetAsync(long IDTabelaDeCambioFilial)
        {
            return await GetGenericAsync(IDTabelaDeCambioFilial);
        }

        public void Salvar(TabelaDeCambioFilial TabelaDeCambioFilial)
        {
            SaveChanges(TabelaDeCambioFilial);
        }

        public async Task SalvarAsync(TabelaDeCambioFilial TabelaDeCambioFilial)
        {
            await SaveChangesAsync(TabelaDeCambioFilial);
        }

        public void Remover(long IDTabelaDeCambioFilial)
        {
            Remove(IDTabelaDeCambioFilial);
        }

        public List<TabelaDeCambioFilial> GetList()
        {
            using (ISQLQuery qry = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                qry.SQL = $@"SELECT {GetStringPersistableAttributes(null)}
                                FROM TabelaDeCambioFilial";

                return qry.Open<TabelaDeCambioFilial>();
            }
        }
        /// <summary>
        /// Filters on the exchange table's ID only, with no date check, so branches of tables that
        /// are no longer in force are returned too.
        /// </summary>
        public List<TabelaDeCambioFilial> GetListByTabelaDeCambio(long IDTabelaDeCambio)
        {
            using (ISQLQuery qry = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                qry.SQL = $@"SELECT {GetStringPersistableAttributes(null)}
                                FROM TabelaDeCambioFilial
                                WHERE IDTabelaDeCambio = @IDTABELADECAMBIO";

                qry.ParamByName["IDTABELADECAMBIO"] = IDTabelaDeCambio;

                return qry.Open<TabelaDeCambioFilial>();
            }
        }

        /// <summary>
        /// Runs the same query as GetListByTabelaDeCambio, awaited. Because the await sits inside
        /// the using block, the query is disposed only after the rows have been read.
        /// </summary>
        public async Task<List<TabelaDeCambioFilial>> GetListByTabelaDeCambioAsync(long IDTabelaDeCambio)
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes(null)}
                                FROM TabelaDeCambioFilial
                                WHERE IDTabelaDeCambio = @IDTABELADECAMBIO";

                oSQL.ParamByName["IDTABELADECAMBIO"] = IDTabelaDeCambio;

                return await oSQL.OpenAsync<TabelaDeCambioFilial>(false);
            }
        }

    }
}
