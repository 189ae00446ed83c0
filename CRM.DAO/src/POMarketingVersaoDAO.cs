/*
 * Manages POMarketingVersao rows, the numbered versions stored for each POMarketing id in
 * POMARKETINGVERSAO. Besides generic get, save and remove from AbstractDAO, it lists the versions
 * of one or many POMarketing ids, fetches the newest version of one id, and fetches one id's
 * version with a given number. Every query opens its own ISQLQuery on the DAO's TransactionDB and
 * disposes it when done. Single ids are bound as parameters, while id lists are joined into the
 * SQL text.
 */
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CRM.Entidades;
using Contexto = CRM.DAO.Contexto;

namespace CRM.DAO.dao
{
    public class POMarketingVersaoDAO : AbstractDAO<POMarketingVersao>
    {
        public POMarketingVersaoDAO(DAO.interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }
        public POMarketingVersao Get(long IDPOMarketingVersao)
        {
            return this.GetGeneric(IDPOMarketingVersao);
        }
        public async Task<POMarketingVersao> GetAsync(long IDPOMarketingVersao)
        {
            return await this.GetGenericAsync(IDPOMarketingVersao, null, null);
        }

        public void Salvar(POMarketingVersao POMarketingVersao)
        {
            this.SaveChanges(POMarketingVersao);
        }

        public async Task SalvarAsync(POMarketingVersao POMarketingVersao)
        {
            await this.SaveChangesAsync(POMarketingVersao);
        }

        public void Remover(long IDPOMarketing)
        {
            this.Remove(IDPOMarketing);
        }

        public List<POMarketingVersao> GetListByIDPOMarketing(long IDPOMarketing)
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes() + @"
                                FROM POMARKETINGVERSAO
                                WHERE IDPOMARKETING = @IDPOMARKETING";
                oSQL.ParamByName["IDPOMARKETING"] = IDPOMarketing;
                return oSQL.Open<POMarketingVersao>();
            }
        }
        
        public List<POMarketingVersao> GetListByListIDPOMarketing(List<long> ListIDPOMarketing)
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // Ids are joined by commas into the IN list, so [3, 8] gives IN(3,8), with no
                // parameters bound; an empty list gives IN().
                oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes() + @"
                                FROM POMARKETINGVERSAO
                                WHERE IDPOMARKETING IN(" + string.Join(",", ListIDPOMarketing) + ")";
                return oSQL.Open<POMarketingVersao>();
            }
        }

        /// <summary>
        /// Sorting by NUMEROVERSAO descending with LIMIT 1 returns only the highest-numbered
        /// version: for versions 1, 2 and 3 it returns version 3. When the id has no rows,
        /// FirstOrDefault yields null.
        /// </summary>
        public POMarketingVersao GetUltimaVersao(long IDPOMarketing)
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes() + @"
                                FROM POMARKETINGVERSAO
                                WHERE IDPOMARKETING = @IDPOMARKETING ORDER BY NUMEROVERSAO DESC LIMIT 1";
                oSQL.ParamByName["IDPOMARKETING"] = IDPOMarketing;
                return oSQL.Open<POMarketingVersao>().FirstOrDefault();
            }
        }

        /// <summary>
        /// Returns every version row of all listed ids, not one per id, sorted by NUMEROVERSAO
        /// across the ids together: ids 5 and 9, each with versions 1 and 2, give both version-2
        /// rows before both version-1 rows, with no set order between the ids.
        /// </summary>
        public List<POMarketingVersao> GetListUltimaVersaoByListIDPOMarketing(List<long> ListIDPOMarketing)
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes() + @"
                                FROM POMARKETINGVERSAO
                                WHERE IDPOMARKETING IN(" + string.Join(",", ListIDPOMarketing) + @")
                                ORDER BY NUMEROVERSAO DESC";
                return oSQL.Open<POMarketingVersao>();
            }
        }

        public async Task<List<POMarketingVersao>> GetListByIDPOMarketingAsync(long IDPOMarketing)
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes() + @"
                                FROM POMARKETINGVERSAO
                                WHERE IDPOMARKETING = @IDPOMARKETING";
                oSQL.ParamByName["IDPOMARKETING"] = IDPOMarketing;
                // The read is awaited inside the using block, so disposal waits until it has
                // finished.
                return await oSQL.OpenAsync<POMarketingVersao>();
            }
        }

        /// <summary>
        /// Matches the exact NUMEROVERSAO passed in, whichever version that is, and returns the
        /// first match, or the default when the id has no such version.
        /// </summary>
        public POMarketingVersao GetByIDPOMarketing(long IDPOMarketing, int NumeroUltimaVersao)
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes() + @"
                                FROM POMARKETINGVERSAO
                                WHERE IDPOMARKETING = @IDPOMARKETING
                                    AND NUMEROVERSAO =  @NUMEROVERSAO";
                oSQL.ParamByName["IDPOMARKETING"] = IDPOMarketing;
                oSQL.ParamByName["NUMEROVERSAO"] = NumeroUltimaVersao;
                return oSQL.OpenFirstOrDefault<POMarketingVersao>();
            }
        }
    }
}
