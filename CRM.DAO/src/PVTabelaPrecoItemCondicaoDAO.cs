/*
 * Reads, saves and deletes PVTabelaPrecoItemCondicao records, which hold a price and a default
 * discount for a price table item under a payment condition, through the AbstractDAO base. Lookups
 * go by ID, by item and payment condition, by item, by price table through a join on
 * PVTABELAPRECOITEM, or by a set of item IDs. One query keeps only conditions already referenced
 * by PVPEDIDOITEM rows. Each method opens its own ISQLQuery on the DAO's TransactionDB and
 * disposes it after reading or executing. Sync and async pairs share a private helper that sets
 * the SQL and parameters, so both forms run the same statement.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// DAO do objeto PVTabelaPrecoItemCondicao do Sistema
    /// </summary>
    public class PVTabelaPrecoItemCondicaoDAO : AbstractDAO<PVTabelaPrecoItemCondicao>
    {
        public PVTabelaPrecoItemCondicaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public PVTabelaPrecoItemCondicao Get(long IDPVTabelaPrecoItemCondicao)
        {
            return GetGeneric(IDPVTabelaPrecoItemCondicao);
        }

        public async Task<PVTabelaPrecoItemCondicao> GetAsync(long IDPVTabelaPrecoItemCondicao)
        {
            return await GetGenericAsync(IDPVTabelaPrecoItemCondicao);
        }

        /// <summary>
        /// Joins to PVTABELAPRECOITEM and filters on the item and on IDPVCONDICAOPAGAMENTO, listing
        /// the columns by hand instead of using GetStringPersistableAttributes; OpenFirstOrDefault
        /// returns the first matching row or the default when none matches, so a caller must handle
        /// the no-match case.
        /// </summary>
        public PVTabelaPrecoItemCondicao GetByTabelaPrecoItemCondicaoPagamento(long IDPVTabelaPrecoItem, long IDCondicaoPagamento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT PTPIC.IDPVTABELAPRECOITEMCONDICAO,	                                    
                                        PTPIC.IDPVTABELAPRECOITEM,
                                        PTPIC.IDPVCONDICAOPAGAMENTO,
                                        PTPIC.PRECO,
                                        PTPIC.DESCONTOPADRAO,
                                        PTPIC.IDUSUARIOCADASTRO,
                                        PTPIC.DATAHORACADASTRO
                                    FROM
                                        PVTABELAPRECOITEMCONDICAO PTPIC 
                                    INNER JOIN PVTABELAPRECOITEM PTPI ON PTPI.IDPVTABELAPRECOITEM = PTPIC.IDPVTABELAPRECOITEM
                                    WHERE
                                        PTPI.IDPVTABELAPRECOITEM = @IDPVTABELAPRECOITEM
                                        AND PTPIC.IDPVCONDICAOPAGAMENTO = @IDCONDICAOPAGAMENTO";
                oSQL.ParamByName["IDPVTABELAPRECOITEM"] = IDPVTabelaPrecoItem;
                // The parameter is named IDCONDICAOPAGAMENTO but binds to the column
                // IDPVCONDICAOPAGAMENTO in the WHERE clause.
                oSQL.ParamByName["IDCONDICAOPAGAMENTO"] = IDCondicaoPagamento;
                return oSQL.OpenFirstOrDefault<PVTabelaPrecoItemCondicao>();
            }
        }

        public List<PVTabelaPrecoItemCondicao> GetListByPVTabelaPrecoItem(long IDPVTabelaPrecoItem)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListByPVTabelaPrecoItem(IDPVTabelaPrecoItem, oSQL);
                return oSQL.Open<PVTabelaPrecoItemCondicao>();
            }
        }

        public async Task<List<PVTabelaPrecoItemCondicao>> GetListByPVTabelaPrecoItemAsync(long IDPVTabelaPrecoItem)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListByPVTabelaPrecoItem(IDPVTabelaPrecoItem, oSQL);
                return await oSQL.OpenAsync<PVTabelaPrecoItemCondicao>();
            }
        }

        /// <summary>
        /// Fills the SQL and the IDPVTABELAPRECOITEM parameter on the caller's query, ordered by
        /// IDPVTABELAPRECOITEMCONDICAO, so the sync and async callers return rows in the same
        /// order.
        /// </summary>
        private void PreparaSQLGetListByPVTabelaPrecoItem(long IDPVTabelaPrecoItem, ISQLQuery oSQL)
        {
            oSQL.SQL = "SELECT " + GetStringPersistableAttributes("P") + @"
                               FROM PVTABELAPRECOITEMCONDICAO P 
                               WHERE P.IDPVTABELAPRECOITEM = @IDPVTABELAPRECOITEM
                              ORDER BY P.IDPVTABELAPRECOITEMCONDICAO";
            oSQL.ParamByName["IDPVTABELAPRECOITEM"] = IDPVTabelaPrecoItem;
        }

        public List<PVTabelaPrecoItemCondicao> GetListByPVTabelaPreco(long IDPVTabelaPreco)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListByPVTabelaPreco(IDPVTabelaPreco, oSQL);
                return oSQL.Open<PVTabelaPrecoItemCondicao>();
            }
        }

        public async Task<List<PVTabelaPrecoItemCondicao>> GetListByPVTabelaPrecoAsync(long IDPVTabelaPreco)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListByPVTabelaPreco(IDPVTabelaPreco, oSQL);
                return await oSQL.OpenAsync<PVTabelaPrecoItemCondicao>();
            }
        }

        /// <summary>
        /// The conditions table has no price table column, so the join through PVTABELAPRECOITEM is
        /// what reaches IDPVTABELAPRECO; every condition of every item in that table is returned.
        /// </summary>
        private void PreparaSQLGetListByPVTabelaPreco(long IDPVTabelaPreco, ISQLQuery oSQL)
        {
            oSQL.SQL = "SELECT " + GetStringPersistableAttributes("P") + @"
                               FROM PVTABELAPRECOITEMCONDICAO P 
                               JOIN PVTABELAPRECOITEM I ON I.IDPVTABELAPRECOITEM = P.IDPVTABELAPRECOITEM
                               WHERE I.IDPVTABELAPRECO = @IDPVTABELAPRECO
                              ORDER BY P.IDPVTABELAPRECOITEMCONDICAO";
            oSQL.ParamByName["IDPVTABELAPRECO"] = IDPVTabelaPreco;
        }

        public void Salvar(PVTabelaPrecoItemCondicao PVTabelaPrecoItemCondicao)
        {
            // Creation date and user are set only when GetGenericExists reports the record as new,
            // so edits keep the original audit values.
            if (!GetGenericExists(PVTabelaPrecoItemCondicao))
            {
                PVTabelaPrecoItemCondicao.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                PVTabelaPrecoItemCondicao.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
            }

            SaveChanges(PVTabelaPrecoItemCondicao);
        }

        public async Task SalvarAsync(PVTabelaPrecoItemCondicao PVTabelaPrecoItemCondicao)
        {
            // The existence check is awaited before stamping, so the audit fields are in place
            // before SaveChangesAsync writes the record.
            if (!await GetGenericExistsAsync(PVTabelaPrecoItemCondicao))
            {
                PVTabelaPrecoItemCondicao.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                PVTabelaPrecoItemCondicao.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
            }

            await SaveChangesAsync(PVTabelaPrecoItemCondicao);
        }

        public void Excluir(long ID)
        {
            Remove(ID);
        }

        /// <summary>
        /// Removes every condition of the given item in one DELETE statement on the DAO's
        /// TransactionDB instead of calling Remove row by row; ID here is an IDPVTABELAPRECOITEM,
        /// not a condition ID.
        /// </summary>
        public void ExcluirPorPVTabelaPrecoItem(long ID)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"DELETE FROM PVTABELAPRECOITEMCONDICAO WHERE IDPVTABELAPRECOITEM = @IDPVTABELAPRECOITEM";
                oSQL.ParamByName["IDPVTABELAPRECOITEM"] = ID;

                oSQL.ExecSQL();
            }
        }

        /// <summary>
        /// Keeps only the conditions of the price table's items that at least one PVPEDIDOITEM row
        /// points to through IDPVTABELAPRECOITEMCONDICAO; the EXISTS test only needs one such row.
        /// No ORDER BY is given, so row order is not fixed.
        /// </summary>
        public List<PVTabelaPrecoItemCondicao> GetListJaUtilizadaEmPedidoDeVendaByTabelaPreco(long iDPVTabelaPreco)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("I") + @"
                                FROM PVTABELAPRECOITEMCONDICAO I 
                                JOIN PVTABELAPRECOITEM IT ON IT.IDPVTABELAPRECOITEM = I.IDPVTABELAPRECOITEM
                                WHERE IT.IDPVTABELAPRECO = @IDPVTABELAPRECO
                                AND EXISTS (SELECT NULL FROM PVPEDIDOITEM PI WHERE PI.IDPVTABELAPRECOITEMCONDICAO = I.IDPVTABELAPRECOITEMCONDICAO)";
                oSQL.ParamByName["IDPVTABELAPRECO"] = iDPVTabelaPreco;

                return oSQL.Open<PVTabelaPrecoItemCondicao>();
            }
        }

        public List<PVTabelaPrecoItemCondicao> GetListByListPVTabelaPrecoItem(long[] ListIDPVTabelaPrecoItem)
        {
            // A null or empty array is replaced by one holding a single 0, so the IN list built
            // later reads IN (0) instead of the invalid IN ().
            if (ListIDPVTabelaPrecoItem == null || ListIDPVTabelaPrecoItem.Length == 0)
            {
                ListIDPVTabelaPrecoItem = new long[1];
            }

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListByListPVTabelaPrecoItem(ListIDPVTabelaPrecoItem, oSQL);
                return oSQL.Open<PVTabelaPrecoItemCondicao>();
            }
        }

        public List<PVTabelaPrecoItemCondicao> GetListByListIDPVTabelaPrecoItemEListIDProduto(long[] ListIDPVTabelaPrecoItem, long[] ListIDProduto)
        {
            if (ListIDPVTabelaPrecoItem == null || ListIDPVTabelaPrecoItem.Length == 0)
            {
                ListIDPVTabelaPrecoItem = new long[1];
            }

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The item IDs are joined with commas straight into the IN clause, and the product
                // filter is appended only when ListIDProduto has entries. For example, items {5,
                // 7} and products {3} give IN (5,7) AND IT.IDPRODUTO IN (3), while a null product
                // array leaves just IN (5,7). Rows come newest first by DATAHORACADASTRO.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("I") + @"
                                FROM PVTABELAPRECOITEMCONDICAO I
                                JOIN PVTABELAPRECOITEM IT ON IT.IDPVTABELAPRECOITEM = I.IDPVTABELAPRECOITEM
                                WHERE I.IDPVTABELAPRECOITEM IN (" + String.Join(",", ListIDPVTabelaPrecoItem) + ")" +
                           (ListIDProduto != null && ListIDProduto.Length > 0 ? " AND IT.IDPRODUTO IN (" + String.Join(",", ListIDProduto) + ")" : "") +
                           " ORDER BY I.DATAHORACADASTRO DESC";
                return oSQL.Open<PVTabelaPrecoItemCondicao>();
            }
        }

        public async Task<List<PVTabelaPrecoItemCondicao>> GetListByListPVTabelaPrecoItemAsync(long[] ListIDPVTabelaPrecoItem)
        {
            // Same substitution as the synchronous version, so the IN list is never empty.
            if (ListIDPVTabelaPrecoItem == null || ListIDPVTabelaPrecoItem.Length == 0)
            {
                ListIDPVTabelaPrecoItem = new long[1];
            }

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListByListPVTabelaPrecoItem(ListIDPVTabelaPrecoItem, oSQL);
                return await oSQL.OpenAsync<PVTabelaPrecoItemCondicao>();
            }
        }

        /// <summary>
        /// Unlike the other helpers this one sets no parameters: the IDs are written into the SQL
        /// text, and results are ordered by DATAHORACADASTRO descending, newest first.
        /// </summary>
        private void PreparaSQLGetListByListPVTabelaPrecoItem(long[] ListIDPVTabelaPrecoItem, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("I") + @"
                                FROM PVTABELAPRECOITEMCONDICAO I
                                WHERE I.IDPVTABELAPRECOITEM IN (" + String.Join(",", ListIDPVTabelaPrecoItem) + ") ORDER BY I.DATAHORACADASTRO DESC";
        }
    }
}
