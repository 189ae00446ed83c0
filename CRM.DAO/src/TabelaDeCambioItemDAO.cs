/*
 * Stores and lists the rows of exchange tables. Get, Salvar, Remover and their async forms pass
 * through to AbstractDAO's generic methods. The list queries return all items, the items of one
 * table, or the items of tables in force on a given date for an input currency. Each query runs on
 * the DAO's TransactionDB and is disposed when its using block ends, and the async versions do so
 * after the awaited read.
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
    /// Adds no state beyond AbstractDAO; the constructor only forwards the transaction and
    /// controller.
    /// </summary>
    public class TabelaDeCambioItemDAO : AbstractDAO<TabelaDeCambioItem>
    {
        public TabelaDeCambioItemDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {

        }

        public TabelaDeCambioItem Get(long IDTabelaDeCambioItem)
        {
            return GetGeneric(IDTabelaDeCambioItem);
        }

        public async Task<TabelaDeCambioItem> GetAsync(long IDTabelaDeCambioItem)
        {
            return await GetGenericAsync(IDTabelaDeCambioItem);
        }

        public void Salvar(TabelaDeCambioItem TabelaDeCambioItem)
        {
            SaveChanges(TabelaDeCambioItem);
        }

        public async Task SalvarAsync(TabelaDeCambioItem TabelaDeCambioItem)
        {
            await SaveChangesAsync(TabelaDeCambioItem);
        }

        public void Remover(long IDTabelaDeCambioItem)
        {
            Remove(IDTabelaDeCambioItem);
        }

        public List<TabelaDeCambioItem> GetList()
        {
            using (ISQLQuery qry = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                qry.SQL = $@"SELECT {GetStringPersistableAttributes(null)}
                                FROM TabelaDeCambioItem";

                return qry.Open<TabelaDeCambioItem>();
            }
        }

        /// <summary>
        /// Filters on the parent table's ID alone, with no validity check. Use
        /// GetListVigentesPorMoedaAsync for date-bound lookups.
        /// </summary>
        public List<TabelaDeCambioItem> GetListByTabelaDeCambio(long IDTabelaDeCambio)
        {
            using (ISQLQuery qry = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                qry.SQL = $@"SELECT {GetStringPersistableAttributes(null)}
                                FROM TabelaDeCambioItem
                                WHERE IDTabelaDeCambio = @IDTABELADECAMBIO";

                qry.ParamByName["IDTABELADECAMBIO"] = IDTabelaDeCambio;

                return qry.Open<TabelaDeCambioItem>();
            }
        }

        /// <summary>
        /// Async version of GetListByTabelaDeCambio. Disposal waits for the awaited read, since the
        /// await is inside the using block.
        /// </summary>
        public async Task<List<TabelaDeCambioItem>> GetListByTabelaDeCambioAsync(long IDTabelaDeCambio)
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes(null)}
                                FROM TabelaDeCambioItem
                                WHERE IDTabelaDeCambio = @IDTABELADECAMBIO";

                oSQL.ParamByName["IDTABELADECAMBIO"] = IDTabelaDeCambio;

                return await oSQL.OpenAsync<TabelaDeCambioItem>(false);
            }
        }

        /// <summary>
        /// The items of the exchange tables whose input currency is the given one and whose
        /// validity covers the date (open ends count as in force), latest table first.
        /// </summary>
        public async Task<List<TabelaDeCambioItem>> GetListVigentesPorMoedaAsync(long IDMoeda, DateTime Data)
        {
            // Unlike TabelaDeCambioDAO's queries, a null start date also counts as in force, and
            // the date comes from the caller instead of today.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Items of the same table are not ordered among themselves. Where tables overlap,
                // the first rows belong to the table with the latest start date.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("I")}
                                FROM TABELADECAMBIOITEM I
                               INNER JOIN TABELADECAMBIO T ON T.IDTABELADECAMBIO = I.IDTABELADECAMBIO
                               WHERE T.IDMOEDADEENTRADA = @IDMOEDA
                                 AND (T.DATAINICIOVIGENCIA IS NULL OR DATE(T.DATAINICIOVIGENCIA) <= DATE(@DATA))
                                 AND (T.DATAFIMVIGENCIA IS NULL OR DATE(T.DATAFIMVIGENCIA) >= DATE(@DATA))
                               ORDER BY T.DATAINICIOVIGENCIA DESC";
                oSQL.ParamByName["IDMOEDA"] = IDMoeda;
                // Formatting the date as yyyy-MM-dd drops the time of day. So a table ending on
                // the 31st still covers a Data of the 31st at 18:00, because both sides are
                // compared with DATE.
                oSQL.ParamByName["DATA"] = Data.ToString("yyyy-MM-dd");
                return await oSQL.OpenAsync<TabelaDeCambioItem>(false);
            }
        }
    }
}
