/*
 * Data access for POMARKETINGBLOQUEIOETAPA rows. Get and save by key delegate to the AbstractDAO
 * base's generic methods, and one hand-written query lists the etapas of a bloqueio. The query
 * object is built from the constructor's TransactionDB.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class POMarketingBloqueioEtapaDAO : AbstractDAO<POMarketingBloqueioEtapa>
    {
        public POMarketingBloqueioEtapaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public POMarketingBloqueioEtapa Get(long IDPOMarketingBloqueioEtapa)
        {
            return GetGeneric(IDPOMarketingBloqueioEtapa);
        }

        public async Task<POMarketingBloqueioEtapa> GetAsync(long IDPOMarketingBloqueioEtapa)
        {
            return await GetGenericAsync(IDPOMarketingBloqueioEtapa);
        }

        public void Salvar(POMarketingBloqueioEtapa POMarketingBloqueioEtapa)
        {
            SaveChanges(POMarketingBloqueioEtapa);
        }
        public async Task SalvarAsync(POMarketingBloqueioEtapa POMarketingBloqueioEtapa)
        {
            await SaveChangesAsync(POMarketingBloqueioEtapa);
        }

        /// <summary>
        /// Lists the etapas of one POMARKETINGBLOQUEIO by its key alone. Unlike the bloqueio
        /// lookups, it needs no join and no table alias, and it applies no ordering.
        /// </summary>
        public List<POMarketingBloqueioEtapa> GetListByIDPOMarketingBloqueio(long IDPOMarketingBloqueio)
        {
            using (ISQLQuery _SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                _SQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM POMARKETINGBLOQUEIOETAPA
                                WHERE IDPOMARKETINGBLOQUEIO = @IDPOMARKETINGBLOQUEIO";

                _SQL.ParamByName["IDPOMARKETINGBLOQUEIO"] = IDPOMarketingBloqueio;

                return _SQL.Open<POMarketingBloqueioEtapa>();
            }
        }
    }
}
