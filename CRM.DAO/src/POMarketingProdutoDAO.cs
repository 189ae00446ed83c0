/*
 * Data access for POMarketingProduto rows in the POMARKETINGPRODUTO table, built on AbstractDAO:
 * lookup by primary id, lists by one or several IDPOMARKETINGGERAL values, a lookup of the row
 * pairing a geral id with a product id, plus save and remove. Queries use an ISQLQuery created per
 * call on the DAO's TransactionDB and disposed by a using block. The sync and async list-by-geral
 * methods reuse one private builder, so their SQL stays identical.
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
    public class POMarketingProdutoDAO : AbstractDAO<POMarketingProduto>
    {
        public POMarketingProdutoDAO(DAO.interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }
        public POMarketingProduto Get(long IDPOMarketingProduto)
        {
            return GetGeneric(IDPOMarketingProduto);
        }

        public async Task<POMarketingProduto> GetAsync(long IDPOMarketingProduto)
        {
            return await this.GetGenericAsync(IDPOMarketingProduto, null, null);
        }

        public List<POMarketingProduto> GetListByIDPOMarketingProdutoByGeral(long IDPOMarketingGeral)
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                SQLListByIDPOMarketingProdutoByGeral(oSQL, IDPOMarketingGeral);
                return oSQL.Open<POMarketingProduto>();
            }
        }
        public List<POMarketingProduto> GetListByListIDPOMarketingGeral(List<long> ListIDPOMarketingGeral)
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                this.SQLGetListByListIDPOMarketingGeral(oSQL, ListIDPOMarketingGeral);
                return oSQL.Open<POMarketingProduto>();
            }
        }


        public async Task<List<POMarketingProduto>> GetListByIDPOMarketingProdutoByGeralAsync(long IDPOMarketingGeral)
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                SQLListByIDPOMarketingProdutoByGeral(oSQL, IDPOMarketingGeral);
                // Awaiting inside the using block keeps the query alive until the asynchronous
                // read has returned.
                return await oSQL.OpenAsync<POMarketingProduto>();
            }
        }
        private void SQLListByIDPOMarketingProdutoByGeral(DAO.interfaces.ISQLQuery oSQL, long IDPOMarketingGeral)
        {
            // Unlike the list-by-list builder, this one binds the geral id as a named parameter;
            // the column list comes from the base class without an alias because the table is not
            // aliased here.
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM POMARKETINGPRODUTO
                               WHERE IDPOMARKETINGGERAL = @IDPOMARKETINGGERAL";
            oSQL.ParamByName["IDPOMARKETINGGERAL"] = IDPOMarketingGeral;
        }

        private void SQLGetListByListIDPOMarketingGeral(DAO.interfaces.ISQLQuery oSQL, List<long> ListIDPOMarketingGeral)
        {
            // Ids are joined with commas into the literal IN list, so [12, 15] becomes IN(12,15);
            // no parameter is bound, and an empty list produces IN().
            oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes() + @"
                                FROM POMARKETINGPRODUTO
                               WHERE IDPOMARKETINGGERAL IN(" + string.Join(",", ListIDPOMarketingGeral) + ")";
        }

        public void Salvar(POMarketingProduto POMarketingProduto)
        {
            this.SaveChanges(POMarketingProduto);
        }

        public async Task SalvarAsync(POMarketingProduto POMarketingProduto)
        {
            await this.SaveChangesAsync(POMarketingProduto);
        }

        public void Remover(long IDPOMarketingProduto)
        {
            this.Remove(IDPOMarketingProduto);
        }

        /// <summary>
        /// Filters on both the geral id and the product id and returns only the first matching row,
        /// or the default when nothing matches, so if several rows share the pair only one comes
        /// back.
        /// </summary>
        public POMarketingProduto GetByIDGeralEIDProduto(long IDPOMarketingGeral, long iDProduto)
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM POMARKETINGPRODUTO
                               WHERE IDPOMARKETINGGERAL = @IDPOMARKETINGGERAL AND IDPRODUTO = @IDPRODUTO";
                oSQL.ParamByName["IDPOMARKETINGGERAL"] = IDPOMarketingGeral;
                oSQL.ParamByName["IDPRODUTO"] = iDProduto;
                return oSQL.OpenFirstOrDefault<POMarketingProduto>();
            }
        }
    }
}
