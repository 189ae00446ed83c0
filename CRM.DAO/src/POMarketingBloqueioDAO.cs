/*
 * Reads and saves POMARKETINGBLOQUEIO rows through the AbstractDAO base. Get and save by key pass
 * straight to the base's generic methods. The two list lookups write their own SQL on an ISQLQuery
 * created from the TransactionDB given to the constructor. Both lookups reach the rows through
 * POMARKETINGVERSAO, so a row is found by the marketing PO of its version, not by a column of its
 * own.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class POMarketingBloqueioDAO : AbstractDAO<POMarketingBloqueio>
    {
        public POMarketingBloqueioDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public POMarketingBloqueio Get(long IDPOMarketingBloqueio)
        {
            return GetGeneric(IDPOMarketingBloqueio);
        }

        public async Task<POMarketingBloqueio> GetAsync(long IDPOMarketingBloqueio)
        {
            return await GetGenericAsync(IDPOMarketingBloqueio);
        }

        public void Salvar(POMarketingBloqueio POMarketingBloqueio)
        {
            SaveChanges(POMarketingBloqueio);
        }
        public async Task SalvarAsync(POMarketingBloqueio POMarketingBloqueio)
        {
            await SaveChangesAsync(POMarketingBloqueio);
        }

        /// <summary>
        /// Uses the same join as GetListByIDPOMarketing but keeps only rows with SITUACAO = 1, and
        /// OpenFirstOrDefault yields a single row. The query has no ORDER BY, so if several
        /// versions hold such a row, which one comes back depends on the database's row order.
        /// </summary>
        public POMarketingBloqueio GetPendenteByIDPOMarketing(long IDPOMarketing)
        {
            using (ISQLQuery _SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                _SQL.SQL = @"SELECT " + GetStringPersistableAttributes("B") + @"
                                FROM POMARKETINGBLOQUEIO B
                                INNER JOIN POMARKETINGVERSAO V ON B.IDPOMARKETINGVERSAO = V.IDPOMARKETINGVERSAO
                                WHERE V.IDPOMARKETING = @IDPOMARKETING AND B.SITUACAO = 1";

                _SQL.ParamByName["IDPOMARKETING"] = IDPOMarketing;

                return _SQL.OpenFirstOrDefault<POMarketingBloqueio>();
            }
        }

        /// <summary>
        /// Returns the rows of every version of the given marketing PO, whatever their SITUACAO, in
        /// no set order.
        /// </summary>
        public List<POMarketingBloqueio> GetListByIDPOMarketing(long IDPOMarketing)
        {
            using (ISQLQuery _SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                _SQL.SQL = @"SELECT " + GetStringPersistableAttributes("B") + @"
                                FROM POMARKETINGBLOQUEIO B
                                INNER JOIN POMARKETINGVERSAO V ON B.IDPOMARKETINGVERSAO = V.IDPOMARKETINGVERSAO
                                WHERE V.IDPOMARKETING = @IDPOMARKETING";

                _SQL.ParamByName["IDPOMARKETING"] = IDPOMarketing;

                return _SQL.Open<POMarketingBloqueio>();
            }
        }
    }
}
