/*
 * Reads ProdutoChassi rows by ID, by product or by a list of IDs, and builds picker queries. These
 * can keep only chassis priced in a current price table and can leave out chassis already on an
 * order. Each public method opens a query on TransactionDB, has one of three private builders
 * write its SQL and bind its parameters, and then opens it synchronously or asynchronously. Each
 * sync method and its async twin call the same builder with the same arguments. Saving and removal
 * go straight to the base class.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ProdutoChassiDAO : AbstractDAO<ProdutoChassi>
    {
        public ProdutoChassiDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// WHERE 1 = 1 lets each optional filter be appended with AND. Filters combine, and when
        /// every argument is null all rows come back. The column list is unqualified because the
        /// table has no alias here.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDProdutoChassi = null, long? IDProduto = null, List<long> IDsProdutoChassis = null)
        {
            oSQL.SQL = $@"SELECT {base.GetStringPersistableAttributes(null)}
                            FROM PRODUTOCHASSI
                           WHERE 1 = 1 ";

            if (IDProdutoChassi.HasValue)
            {
                oSQL.SQL += " AND IDPRODUTOCHASSI = @IDPRODUTOCHASSI";
                oSQL.ParamByName["IDPRODUTOCHASSI"] = IDProdutoChassi;
            }

            if (IDProduto.HasValue)
            {
                oSQL.SQL += " AND IDPRODUTO = @IDPRODUTO";
                oSQL.ParamByName["IDPRODUTO"] = IDProduto;
            }

            if (IDsProdutoChassis != null)
            {
                // A null list adds no ID filter. A non-null list is written into the text, so [5,
                // 9] becomes IN (5,9).
                oSQL.SQL += $" AND IDPRODUTOCHASSI IN ({String.Join<long>(",", IDsProdutoChassis)}) ";
            }
        }

        /// <summary>
        /// Builds the picker query. Each optional filter is ANDed onto one WHERE, and the trailing
        /// LIMIT caps the result at 500 rows.
        /// </summary>
        private void PreparaSQLGetSeletor(ISQLQuery oSQL, bool ConsiderarTabelaDePreco
            , long? IDProdutoChassi = null, long? IDProduto = null, List<long> IDsProdutoChassis = null, string q = null, bool SomenteLiberadosPedido = false)
        {
            oSQL.SQL = $@"SELECT {base.GetStringPersistableAttributes("PC")}
                            FROM PRODUTOCHASSI PC ";

            // With price tables, a row needs a price-table item for its product, and both the
            // item's chassis price row and its table must be in force at DataHoraAtual. COALESCE
            // replaces a null end date with the current time, so that period stays open. Example:
            // start 8:00, end null, now 10:00 means the row is in force.
            if (ConsiderarTabelaDePreco)
            {
                oSQL.SQL += $@"  INNER JOIN PVTABELAPRECOITEM PVI ON PVI.IDPRODUTO = PC.IDPRODUTO
                                INNER JOIN PVTABELAPRECO PVT on PVT.IDPVTABELAPRECO = PVI.IDPVTABELAPRECO 
                                INNER JOIN PVTABELAPRECOITEMPRECOCHASSI PTC ON PTC.IDPVTABELAPRECOITEM = PVI.IDPVTABELAPRECOITEM   
                                WHERE (@DATAHORAATUAL BETWEEN PTC.DATAHORAINICIOVIGENCIA AND COALESCE(PTC.DATAHORAFIMVIGENCIA,  @DATAHORAATUAL)) AND  (@DATAHORAATUAL BETWEEN PVT.DATAHORAINICIOVIGENCIA AND COALESCE(PVT.DATAHORAFIMVIGENCIA, @DATAHORAATUAL)) ";
                oSQL.ParamByName["DATAHORAATUAL"] = Contexto.Instance.DataHoraAtual;
            }
            else
            {
                // Gives the later AND conditions a WHERE to attach to, as the price-table branch
                // already does.
                oSQL.SQL += " WHERE 1 = 1 ";
            }



            if (IDProdutoChassi.HasValue)
            {
                oSQL.SQL += " AND PC.IDPRODUTOCHASSI = @IDPRODUTOCHASSI";
                oSQL.ParamByName["IDPRODUTOCHASSI"] = IDProdutoChassi;
            }

            if (IDProduto.HasValue)
            {
                oSQL.SQL += " AND PC.IDPRODUTO = @IDPRODUTO";
                oSQL.ParamByName["IDPRODUTO"] = IDProduto;
            }

            if (IDsProdutoChassis != null)
            {
                oSQL.SQL += " AND PC.IDPRODUTOCHASSI IN (@IDSPRODUTOCHASSI) ";
                oSQL.ParamByName["IDSPRODUTOCHASSI"] = String.Join<long>(",", IDsProdutoChassis);
            }

            // Case-insensitive substring match: q "ab" becomes %AB% and is compared with
            // UPPER(CHASSI).
            if (!String.IsNullOrEmpty(q))
            {
                oSQL.SQL += " AND UPPER(CHASSI) LIKE @Q ";
                oSQL.ParamByName["Q"] = $"%{q.ToUpper()}%";
            }

            // Leaves out chassis that appear on any PVPEDIDOITEM and have PERMITIRMULTIPLOSPEDIDOS
            // = 0. Chassis that allow multiple orders stay in the list even when they are already
            // on one.
            if (SomenteLiberadosPedido)
            {
                oSQL.SQL += $@" AND PC.IDPRODUTOCHASSI NOT IN 
                                (SELECT 
                                    PVI.IDPRODUTOCHASSI 
                                FROM PVPEDIDOITEM PVI 
                                INNER JOIN PRODUTOCHASSI PCC ON PVI.IDPRODUTOCHASSI = PCC.IDPRODUTOCHASSI 
                                AND PCC.PERMITIRMULTIPLOSPEDIDOS = 0)";
            }

            oSQL.SQL += $" LIMIT 500";
        }

        /// <summary>
        /// Lists the chassis priced on one price-table item. The chassis price row must have PRECO
        /// or PRECONAOSOCIO above zero and be in force at DataHoraAtual, where a null end date
        /// means open-ended. Results are ordered by price-row ID and capped at 200. Only the
        /// chassis price row's own period is checked.
        /// </summary>
        private void PreparaSQLGetListByPVTabelaPrecoItem(long IDPVTabelaPrecoItem, ISQLQuery oSQL, string q = null, bool SomenteLiberadosPedido = false)
        {
            // Stays empty unless SomenteLiberadosPedido is set, so the exclusion disappears from
            // the text when it is not requested.
            string strNotLiberadosPedido = string.Empty;
            if (SomenteLiberadosPedido)
            {
                strNotLiberadosPedido = $@"AND PC.IDPRODUTOCHASSI NOT IN 
                                (SELECT 
                                    PVI.IDPRODUTOCHASSI 
                                FROM PVPEDIDOITEM PVI 
                                INNER JOIN PRODUTOCHASSI PCC ON PVI.IDPRODUTOCHASSI = PCC.IDPRODUTOCHASSI 
                                AND PCC.PERMITIRMULTIPLOSPEDIDOS = 0)";
            }

            oSQL.SQL = $@" SELECT {base.GetStringPersistableAttributes("PC")}
                               FROM 
                               		PVTABELAPRECOITEMPRECOCHASSI P 
                                INNER JOIN PRODUTOCHASSI PC  ON P.IDPRODUTOCHASSI = PC.IDPRODUTOCHASSI
                                WHERE P.IDPVTABELAPRECOITEM = @IDPVTABELAPRECOITEM AND (P.PRECO > 0 OR P.PRECONAOSOCIO > 0)
                                AND (@DATAHORAATUAL BETWEEN P.DATAHORAINICIOVIGENCIA AND COALESCE(P.DATAHORAFIMVIGENCIA,  @DATAHORAATUAL))
                                {(!String.IsNullOrEmpty(q) ? " AND UPPER(PC.CHASSI) LIKE @Q " : "")}
                                {strNotLiberadosPedido}
                              ORDER BY P.IDPVTABELAPRECOITEMPRECOCHASSI LIMIT 200";

            // @Q is bound under the same condition that put the LIKE clause into the text above,
            // and the two must stay in step.
            if (!String.IsNullOrEmpty(q))
            {
                oSQL.ParamByName["Q"] = $"%{q.ToUpper()}%";
            }

            oSQL.ParamByName["DATAHORAATUAL"] = Contexto.Instance.DataHoraAtual;
            oSQL.ParamByName["IDPVTABELAPRECOITEM"] = IDPVTabelaPrecoItem;
        }

        /// <summary>
        /// Returns the chassis with this ID, or null.
        /// </summary>
        public ProdutoChassi Get(long IDProdutoChassi)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDProdutoChassi);
                return oSQL.OpenFirstOrDefault<ProdutoChassi>();
            }
        }

        /// <summary>
        /// All chassis of the product, with no row cap and no price or order filters.
        /// </summary>
        public List<ProdutoChassi> GetList(long IDProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDProduto: IDProduto);
                return oSQL.Open<ProdutoChassi>();
            }
        }
        /// <summary>
        /// Always filters by IDProduto; the price-table, text and order filters are optional.
        /// </summary>
        public List<ProdutoChassi> GetListSeletor(long IDProduto, bool ConsiderarTabelaDePreco, string q = null, bool SomenteLiberadosPedido = false)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetSeletor(oSQL, ConsiderarTabelaDePreco, IDProduto: IDProduto, q: q, SomenteLiberadosPedido: SomenteLiberadosPedido);
                return oSQL.Open<ProdutoChassi>();
            }
        }

        public async Task<List<ProdutoChassi>> GetListSeletorAsync(long IDProduto, bool ConsiderarTabelaDePreco, string q = null, bool SomenteLiberadosPedido  = false)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetSeletor(oSQL, ConsiderarTabelaDePreco, IDProduto: IDProduto, q: q, SomenteLiberadosPedido : SomenteLiberadosPedido);
                return await oSQL.OpenAsync<ProdutoChassi>();
            }
        }

        /// <summary>
        /// Async twin of GetListSeletorItemTabela, built by the same method.
        /// </summary>
        public async Task<List<ProdutoChassi>> GetListSeletorItemTabelaAsync(long IDPVTabelaPrecoItem, string q = null, bool SomenteLiberadosPedido = false)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByPVTabelaPrecoItem(IDPVTabelaPrecoItem, oSQL, q, SomenteLiberadosPedido);
                return await oSQL.OpenAsync<ProdutoChassi>();
            }
        }

        public List<ProdutoChassi> GetListSeletorItemTabela(long IDPVTabelaPrecoItem, string q = null, bool SomenteLiberadosPedido = false)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByPVTabelaPrecoItem(IDPVTabelaPrecoItem, oSQL, q, SomenteLiberadosPedido);
                return oSQL.Open<ProdutoChassi>();
            }
        }

        public async Task<List<ProdutoChassi>> GetListAsync(long IDProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDProduto: IDProduto);
                return await oSQL.OpenAsync<ProdutoChassi>();
            }
        }
        /// <summary>
        /// A null list skips the ID filter, so every chassis is returned.
        /// </summary>
        public async Task<List<ProdutoChassi>> GetByListIDProdutoChassiListAsync(List<long> IDsProdutoChassis)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDsProdutoChassis: IDsProdutoChassis);
                return await oSQL.OpenAsync<ProdutoChassi>();
            }
        }


        public async Task<ProdutoChassi> GetAsync(long IDProdutoChassi)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDProdutoChassi);
                return await oSQL.OpenFirstOrDefaultAsync<ProdutoChassi>();
            }
        }

        /// <summary>
        /// Passes the entity straight to SaveChanges. Unlike ProdutoCategoriaDAO.Salvar, no ID or
        /// context values are assigned here.
        /// </summary>
        public void Salvar(ProdutoChassi ProdutoChassi)
        {
            SaveChanges(ProdutoChassi);
        }

        public async Task SalvarAsync(ProdutoChassi ProdutoChassi)
        {
            await SaveChangesAsync(ProdutoChassi);
        }

        /// <summary>
        /// Deletes by primary key through the base Remove.
        /// </summary>
        public void Remover(long IDProdutoChassi)
        {
            base.Remove(IDProdutoChassi);
        }

    }
}
