/*
 * Data access for POMARKETINGBLOQUEIOETAPAAPROVACAO rows. Get and save by key go straight to the
 * AbstractDAO base's generic methods, and one query lists the rows that belong to a given
 * POMARKETINGBLOQUEIOETAPA. Each query object is created from the TransactionDB passed to the
 * constructor.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class POMarketingBloqueioEtapaAprovacaoDAO : AbstractDAO<POMarketingBloqueioEtapaAprovacao>
    {
        public POMarketingBloqueioEtapaAprovacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public POMarketingBloqueioEtapaAprovacao Get(long IDPOMarketingBloqueioEtapaAprovacao)
        {
            return GetGeneric(IDPOMarketingBloqueioEtapaAprovacao);
        }

        public async Task<POMarketingBloqueioEtapaAprovacao> GetAsync(long IDPOMarketingBloqueioEtapaAprovacao)
        {
            return await GetGenericAsync(IDPOMarketingBloqueioEtapaAprovacao);
        }

        public void Salvar(POMarketingBloqueioEtapaAprovacao POMarketingBloqueioEtapaAprovacao)
        {
            SaveChanges(POMarketingBloqueioEtapaAprovacao);
        }
        public async Task SalvarAsync(POMarketingBloqueioEtapaAprovacao POMarketingBloqueioEtapaAprovacao)
        {
            await SaveChangesAsync(POMarketingBloqueioEtapaAprovacao);
        }

        /// <summary>
        /// Filters only on the parent etapa key and has no ORDER BY, so the list comes back in
        /// whatever order the database returns. The column list is built without an alias because
        /// the query reads a single table.
        /// </summary>
        public List<POMarketingBloqueioEtapaAprovacao> GetListByIDPOMarketingBloqueioEtapa(long IDPOMarketingBloqueioEtapa)
        {
            using (ISQLQuery _SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                _SQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM POMARKETINGBLOQUEIOETAPAAPROVACAO
                                WHERE IDPOMARKETINGBLOQUEIOETAPA = @IDPOMARKETINGBLOQUEIOETAPA";

                _SQL.ParamByName["IDPOMARKETINGBLOQUEIOETAPA"] = IDPOMarketingBloqueioEtapa;

                return _SQL.Open<POMarketingBloqueioEtapaAprovacao>();
            }
        }
    }
}
