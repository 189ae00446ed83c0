/*
 * Reads and writes PVEXCECAOCONDICAOPAGAMENTO rows. The single and list readers, sync and async,
 * all build their query through PreparaSQLGet, which selects the columns from
 * GetStringPersistableAttributes and adds an ID filter only when one is given. Removal and saving
 * are handed to the base class's Remove and SaveChangesAsync. GetPorCondicaoPagamento is the one
 * hand-written query, filtering by payment term and the database's current date.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PVExcecaoCondicaoPagamentoDAO : AbstractDAO<PVExcecaoCondicaoPagamento>
    {
        public PVExcecaoCondicaoPagamentoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : 
            base(TransactionDB, Controller) { }

        /// <summary>
        /// WHERE 1 = 1 lets the optional filter be appended with AND. A null ID adds no filter, so
        /// every row is selected.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDPVExcecaoCondicaoPagamento = null)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM PVEXCECAOCONDICAOPAGAMENTO
                           WHERE 1 = 1 ";

            if (IDPVExcecaoCondicaoPagamento != null)
            {
                oSQL.SQL += " AND IDPVEXCECAOCONDICAOPAGAMENTO = @IDPVEXCECAOCONDICAOPAGAMENTO ";
                oSQL.ParamByName["IDPVEXCECAOCONDICAOPAGAMENTO"] = IDPVExcecaoCondicaoPagamento;
            }
        }

        /// <summary>
        /// With no argument there is no filter, so the result is whichever row the database yields
        /// first, or null if the table is empty.
        /// </summary>
        public PVExcecaoCondicaoPagamento Get(long? IDPVExcecaoCondicaoPagamento = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IDPVExcecaoCondicaoPagamento);
                return oSQL.OpenFirstOrDefault<PVExcecaoCondicaoPagamento>();
            }
        }

        /// <summary>
        /// Takes a non-nullable long, so the ID filter is always applied.
        /// </summary>
        public async Task<PVExcecaoCondicaoPagamento> GetAsync(long IDPVExcecaoCondicaoPagamento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IDPVExcecaoCondicaoPagamento);
                return await oSQL.OpenFirstOrDefaultAsync<PVExcecaoCondicaoPagamento>();
            }
        }

        /// <summary>
        /// Passes no ID, so the whole table is returned.
        /// </summary>
        public List<PVExcecaoCondicaoPagamento> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGet(oSQL);
                return oSQL.Open<PVExcecaoCondicaoPagamento>();
            }
        }

        public async Task<List<PVExcecaoCondicaoPagamento>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGet(oSQL);
                return await oSQL.OpenAsync<PVExcecaoCondicaoPagamento>();
            }
        }

        public void Remover(long IDPVExcecaoCondicaoPagamento)
        {
            Remove(IDPVExcecaoCondicaoPagamento);
        }

        public async Task Salvar(PVExcecaoCondicaoPagamento PVExcecaoCondicaoPagamento)
        {
            // Exceptions from SaveChangesAsync surface when the returned Task is awaited.
            await SaveChangesAsync(PVExcecaoCondicaoPagamento);
        }

        /// <summary>
        /// Finds the exception in force today for a payment term. A row matches when today is
        /// between start and end, both inclusive, or when its end date is null. An open-ended row
        /// matches only once its start date has been reached. Only the ID column is selected,
        /// so the returned object has nothing else filled. With several matches the first unordered
        /// one is returned; with none, null.
        /// </summary>
        public PVExcecaoCondicaoPagamento GetPorCondicaoPagamento(long IDCondicaoPagamento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                // A row with a null start but a set end never matches, because BETWEEN with a NULL
                // bound is not true. A row with both dates null always matches. Example: a row
                // that started five days ago and ends in five days matches, while an open-ended
                // row that starts tomorrow does not yet match.
                oSQL.SQL = @"SELECT IDPVEXCECAOCONDICAOPAGAMENTO 
                                     FROM
	                                     PVEXCECAOCONDICAOPAGAMENTO
	                                 WHERE 
	                                      IDPVCONDICAOPAGAMENTO = @IDPVCONDICAOPAGAMENTO
	                                   AND (CURRENT_DATE BETWEEN DATAINICIOVIGENCIA AND DATAFIMVIGENCIA OR (DATAFIMVIGENCIA IS NULL AND (DATAINICIOVIGENCIA IS NULL OR DATAINICIOVIGENCIA <= CURRENT_DATE)))";

                oSQL.ParamByName["IDPVCONDICAOPAGAMENTO"] = IDCondicaoPagamento;
                return oSQL.OpenFirstOrDefault<PVExcecaoCondicaoPagamento>();
            }
        }
    }
}
