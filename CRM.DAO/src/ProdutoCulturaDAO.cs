/*
 * Reads PRODUTOCULTURA rows, the links between products and cultures, through ISQLQuery objects
 * from Contexto.Util that run inside the DAO's TransactionDB. The column list of every query comes
 * from base.GetStringPersistableAttributes with the PC alias. Lookups are by one product, by a
 * list of products (List or array overloads sharing the same SQL shape), or by a product and
 * culture pair that must be active. ID lists are joined into an IN clause, and an empty list is
 * replaced by { 0 } so the SQL stays valid.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ProdutoCulturaDAO : AbstractDAO<ProdutoCultura>
    {
        public ProdutoCulturaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public List<ProdutoCultura> GetListByIDProduto(long IDProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGetListByIDProduto(IDProduto, oSQL);
                return oSQL.Open<ProdutoCultura>();
            }
        }

        /// <summary>
        /// The empty or null check for this overload happens inside the List-based helper, not
        /// here.
        /// </summary>
        public List<ProdutoCultura> GetListByListIDProduto(List<long> ListIDProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGetListByListIDProduto(ListIDProduto, oSQL);
                return oSQL.Open<ProdutoCultura>();
            }
        }
        public async Task<List<ProdutoCultura>> GetListByIDProdutoAsync(long IDProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGetListByIDProduto(IDProduto, oSQL);
                return await oSQL.OpenAsync<ProdutoCultura>();
            }
        }
        /// <summary>
        /// Shared by the sync and async single-product readers, so both run identical SQL.
        /// </summary>
        private void PreparaSQLGetListByIDProduto(long IDProduto, ISQLQuery oSQL)
        {
            oSQL.SQL = $@"  SELECT
                                    {base.GetStringPersistableAttributes("PC")}
                                FROM 
                                    PRODUTOCULTURA PC
                                WHERE
                                    PC.IDPRODUTO = @IDPRODUTO";

            oSQL.ParamByName["IDPRODUTO"] = IDProduto;
        }
        private void PreparaSQLGetListByListIDProduto(List<long> ListIDProduto, ISQLQuery oSQL)
        {
            // Substituting { 0 } keeps the IN list non-empty. For example, an empty list gives
            // "IN(0)" and no rows for real products.
            if (ListIDProduto == null || ListIDProduto.Count == 0)
                ListIDProduto = new List<long> { 0 };

            oSQL.SQL = $@"  SELECT
                                    {base.GetStringPersistableAttributes("PC")}
                                FROM 
                                    PRODUTOCULTURA PC
                                WHERE
                                    PC.IDPRODUTO IN(" + string.Join(",", ListIDProduto) + ")";
        }
        /// <summary>
        /// Only rows with ATIVO = 1 count, so an inactive link yields the default (null) just like
        /// a missing one.
        /// </summary>
        public async Task<ProdutoCultura> GetByIDProdutoEIDCulturaAsync(long iDProduto, long iDCultura)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = $@"  SELECT {base.GetStringPersistableAttributes("PC")}
                                FROM PRODUTOCULTURA PC
                                WHERE PC.IDPRODUTO = @IDPRODUTO 
                                AND PC.IDCULTURA = @IDCULTURA
                                AND PC.ATIVO = 1";

                oSQL.ParamByName["IDPRODUTO"] = iDProduto;
                oSQL.ParamByName["IDCULTURA"] = iDCultura;
                return await oSQL.OpenFirstOrDefaultAsync<ProdutoCultura>();
            }
        }

        /// <summary>
        /// The synchronous twin of GetByIDProdutoEIDCulturaAsync, with the same SQL text and
        /// parameters.
        /// </summary>
        public ProdutoCultura GetByIDProdutoEIDCultura(long iDProduto, long iDCultura)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = $@"  SELECT {base.GetStringPersistableAttributes("PC")}
                                FROM PRODUTOCULTURA PC
                                WHERE PC.IDPRODUTO = @IDPRODUTO 
                                AND PC.IDCULTURA = @IDCULTURA
                                AND PC.ATIVO = 1";

                oSQL.ParamByName["IDPRODUTO"] = iDProduto;
                oSQL.ParamByName["IDCULTURA"] = iDCultura;
                return oSQL.OpenFirstOrDefault<ProdutoCultura>();
            }
        }

        public List<ProdutoCultura> GetListByListIDProduto(long[] ListIDProduto)
        {
            // The array overloads do their own empty check because the array helper does not.
            if (ListIDProduto == null || ListIDProduto.Length == 0)
                ListIDProduto = new long[] { 0 };

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGetListByListIDProduto(ListIDProduto, oSQL);

                return oSQL.Open<ProdutoCultura>();
            }
        }

        public async Task<List<ProdutoCultura>> GetListByListIDProdutoAsync(long[] ListIDProduto)
        {
            if (ListIDProduto == null || ListIDProduto.Length == 0)
                ListIDProduto = new long[] { 0 };

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGetListByListIDProduto(ListIDProduto, oSQL);

                return await oSQL.OpenAsync<ProdutoCultura>();
            }
        }

        /// <summary>
        /// The array counterpart of the List helper, with the same SQL; [4, 9] gives "IN (4,9)".
        /// Callers guarantee a non-empty array.
        /// </summary>
        void PreparaSQLGetListByListIDProduto(long[] ListIDProduto, ISQLQuery oSQL)
        {
            oSQL.SQL = $@"  SELECT
                                    {base.GetStringPersistableAttributes("PC")}
                                FROM 
                                    PRODUTOCULTURA PC
                                WHERE
                                    PC.IDPRODUTO IN (" + string.Join(",", ListIDProduto) + ")";
        }
    }
}
