/*
 * Persists SegmentoCondicaoGeralVenda rows, each tied to a product class, and looks them up by
 * that class. Saving first asks the base class whether the record already exists, and only if it
 * does not draws a new id from the controller, so the same entity can be passed in for both insert
 * and update. The class lookups accept either a single id or a comma-separated list of ids.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class SegmentoCondicaoGeralVendaDAO : AbstractDAO<SegmentoCondicaoGeralVenda>
    {
        #region Construtores
        public SegmentoCondicaoGeralVendaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }
        #endregion

        public void Salvar(SegmentoCondicaoGeralVenda SegmentoCondicaoGeralVenda)
        {
            // When the existence check does not find the record, it gets a fresh id from GetNextID
            // before SaveChanges, and that id replaces whatever id it carried.
            if (!GetGenericExists(SegmentoCondicaoGeralVenda))
                SegmentoCondicaoGeralVenda.IDSegmentoCondicaoGeralVenda =
                Controller.GetNextID("SEGMENTOCONDICAOGERALVENDA", "IDSEGMENTOCONDICAOGERALVENDA", null, TransactionDB);

            SaveChanges(SegmentoCondicaoGeralVenda);
        }
        public async Task SalvarAsync(SegmentoCondicaoGeralVenda SegmentoCondicaoGeralVenda)
        {
            // Follows the same flow as Salvar, except that the existence check and the save are
            // awaited; GetNextID is still called synchronously.
            if (!await GetGenericExistsAsync(SegmentoCondicaoGeralVenda))
                SegmentoCondicaoGeralVenda.IDSegmentoCondicaoGeralVenda =
                Controller.GetNextID("SEGMENTOCONDICAOGERALVENDA", "IDSEGMENTOCONDICAOGERALVENDA", null, TransactionDB);

            await SaveChangesAsync(SegmentoCondicaoGeralVenda);
        }
        public List<SegmentoCondicaoGeralVenda> GetList()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM SEGMENTOCONDICAOGERALVENDA";
                return oSQL.Open<SegmentoCondicaoGeralVenda>();
            }
        }
        /// <summary>
        /// Returns true when some other row, not the one with IDSegmentoCondicaoGeralVenda, already
        /// uses the product class. Example: if row 10 holds class 5, then (5, 10) finds nothing and
        /// returns false, while (5, 11) returns true. With no match, OpenFirstOrDefault yields
        /// null, and null == 1 is false.
        /// </summary>
        public bool GetExistByIDClasseDeProduto(long IDClasseDeProduto, long IDSegmentoCondicaoGeralVenda)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT 1
                                FROM SEGMENTOCONDICAOGERALVENDA
                              WHERE IDCLASSEDEPRODUTO = @IDCLASSEDEPRODUTO
                                AND IDSEGMENTOCONDICAOGERALVENDA <> @IDSEGMENTOCONDICAOGERALVENDA";
                oSQL.ParamByName["IDCLASSEDEPRODUTO"] = IDClasseDeProduto;
                oSQL.ParamByName["IDSEGMENTOCONDICAOGERALVENDA"] = IDSegmentoCondicaoGeralVenda;

                return oSQL.OpenFirstOrDefault<long?>() == 1;
            }
        }
        public SegmentoCondicaoGeralVenda GetByIDClasseDeProduto(long IDClasseDeProduto)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM SEGMENTOCONDICAOGERALVENDA
                              WHERE IDCLASSEDEPRODUTO = @IDCLASSEDEPRODUTO";
                oSQL.ParamByName["IDCLASSEDEPRODUTO"] = IDClasseDeProduto;

                return oSQL.OpenFirstOrDefault<SegmentoCondicaoGeralVenda>();
            }
        }

        /// <summary>
        /// Parses a list such as " 3, x ,7" into 3 and 7, skipping blanks and any item that is not
        /// a long. A null list, or one with no valid item, returns null without running a query.
        /// Only the reformatted numbers go into the IN clause, and the first matching row is
        /// returned, in no defined order.
        /// </summary>
        public SegmentoCondicaoGeralVenda GetByListIDClasseDeProduto(string ListIDClasseDeProduto)
        {
            var IDsClasseDeProduto = new List<string>();
            foreach (var Item in (ListIDClasseDeProduto ?? "").Split(','))
            {
                long IDClasseDeProduto;
                if (long.TryParse(Item.Trim(), out IDClasseDeProduto))
                    IDsClasseDeProduto.Add(IDClasseDeProduto.ToString());
            }
            if (IDsClasseDeProduto.Count == 0)
                return null;

            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM SEGMENTOCONDICAOGERALVENDA
                              WHERE IDCLASSEDEPRODUTO IN (" + string.Join(",", IDsClasseDeProduto) + ")";

                return oSQL.OpenFirstOrDefault<SegmentoCondicaoGeralVenda>();
            }
        }
    }
}
