/*
 * Reads and writes price-table items (PVTABELAPRECOITEM rows) for the sales module through
 * hand-written SQL, plus a few queries built from lambda expressions by the AbstractDAO helpers.
 * Most public readers follow the same path: open a query object bound to the DAO's TransactionDB,
 * fill SQL and named parameters (often in a private PreparaSQL… helper shared by a sync and an
 * async caller), then map the rows onto PVTabelaPrecoItem with Open, OpenAsync or
 * OpenFirstOrDefault. Being "current" (vigente) is checked in SQL as CURRENT_TIMESTAMP between the
 * start and end of validity, where a null end counts as open-ended. The LimitResultados value
 * given at construction is the only state shared across calls, and it caps only the two listing
 * queries that append a LIMIT clause.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Transactions;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Data-access object for price-table items. Generic key lookup, existence checks, saving and
    /// removal come from AbstractDAO, and this class adds the table-specific searches.
    /// </summary>
    public class PVTabelaPrecoItemDAO : AbstractDAO<PVTabelaPrecoItem>
    {
        /// <summary>
        /// Row cap for the listing queries built in PreparaSQLGetListByPVTabelaPreco and
        /// PreparaSQLGetListByContainerBuscaPVTabelaPrecoItem. It is applied only when it lies
        /// between 1 and 40. For example, 25 appends "LIMIT 25", while 0 (the default) or 50
        /// appends nothing, so every matching row comes back.
        /// </summary>
        private readonly int LimitResultados;

        /// <summary>
        /// All arguments are optional. Without a TransactionDB or Controller, the base class gets
        /// nulls, and LimitResultados 0 means no row cap.
        /// </summary>
        public PVTabelaPrecoItemDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller)
        {
            this.LimitResultados = LimitResultados;
        }
        /// <summary>
        /// Returns the items of one table for one product whose validity window contains the
        /// current timestamp. A null DATAHORAFIMVIGENCIA is replaced by CURRENT_TIMESTAMP, so an
        /// item with a start in the past and no end always qualifies. The result is a list because
        /// nothing stops several current items from overlapping for the same product.
        /// </summary>
        public List<PVTabelaPrecoItem> GetVigentePorTabelaPrecoProduto(long IDPVTabelaPreco, long IDProduto)
        {
            using (var ISQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The column list comes from GetStringPersistableAttributes with alias "P", so it
                // follows the entity's persisted attributes rather than a fixed list.
                ISQLQuery.SQL = @"SELECT " + GetStringPersistableAttributes("P") + @"
                               FROM PVTABELAPRECOITEM P
                              WHERE P.IDPVTABELAPRECO = @IDPVTABELAPRECO
                                AND P.IDPRODUTO = @IDPRODUTO
                                AND CURRENT_TIMESTAMP BETWEEN DATETIME(P.DATAHORAINICIOVIGENCIA) AND COALESCE( DATETIME(P.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP)";
                ISQLQuery.ParamByName["IDPVTABELAPRECO"] = IDPVTabelaPreco;
                ISQLQuery.ParamByName["IDPRODUTO"] = IDProduto;
                return ISQLQuery.Open<PVTabelaPrecoItem>();
            }
        }
        /// <summary>
        /// Returns every item of the table with no validity filter, so expired and future items are
        /// included as well. Only the columns named in the SELECT are read. Offer-discount,
        /// non-member price, margin and grace-day columns are not selected here, unlike in
        /// PreparaSQLGetListByPVTabelaPreco.
        /// </summary>
        public List<PVTabelaPrecoItem> GetPorIDPVTabelaPreco(long IDPVTabelaPreco)
        {
            using (var ISQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                ISQLQuery.SQL = @"SELECT PTPI.IDPVTABELAPRECOITEM,
                                    PTPI.IDPVTABELAPRECO,
                                    PTPI.IDPRODUTO,
                                    PTPI.PROMOCAO,
                                    PTPI.DATAHORAINICIOVIGENCIA,
                                    PTPI.DATAHORAFIMVIGENCIA,
                                    PTPI.DESCONTOMAXIMO,
                                    PTPI.DESCONTOANTECIPACAO,
                                    PTPI.ACRESCIMOPOSTECIPACAO,
                                    PTPI.DESCONTOINCONDICIONAL,
                                    PTPI.DESCONTOCOMERCIAL,
                                    PTPI.PONTUALIDADEDESCONTO,
                                    PTPI.PONTUALIDADECONDICIONAL,
                                    PTPI.PONTUALIDADEDATALIMITEVENCIMENTO,
                                    PTPI.PRECOMINIMO,
                                    PTPI.PRECOMAXIMO,
                                    PTPI.IDUSUARIOCADASTRO,
                                    PTPI.DATAHORACADASTRO,
                                    PTPI.PRECO,
                                    PTPI.CUSTOUNITARIO,
                                    PTPI.QUANTIDADEMINIMAITEM,
                                    PTPI.QUANTIDADEMAXIMAITEM
                               FROM PVTABELAPRECOITEM PTPI 
                              WHERE PTPI.IDPVTABELAPRECO = @IDPVTABELAPRECO";
                ISQLQuery.ParamByName["IDPVTABELAPRECO"] = IDPVTabelaPreco;
                return ISQLQuery.Open<PVTabelaPrecoItem>();
            }
        }
        /// <summary>
        /// Reads only the key columns and the minimum and maximum item quantities for one
        /// table/product pair, without regard to validity. There is no ORDER BY, so when several
        /// items match, the row OpenFirstOrDefault picks is whatever the database returns first.
        /// </summary>
        public PVTabelaPrecoItem BuscarQuantidadeMinimaTabelaPreco(long IDPVTabelaPreco, long IDProduto)
        {
            using (var ISQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                ISQLQuery.SQL = @"SELECT PTPI.IDPVTABELAPRECOITEM,
                                    PTPI.IDPVTABELAPRECO,
                                    PTPI.QUANTIDADEMINIMAITEM,
                                    PTPI.QUANTIDADEMAXIMAITEM
                               FROM PVTABELAPRECOITEM PTPI 
                              WHERE PTPI.IDPVTABELAPRECO = @IDPVTABELAPRECO
                              AND PTPI.IDPRODUTO = @IDPRODUTO";
                ISQLQuery.ParamByName["IDPVTABELAPRECO"] = IDPVTabelaPreco;
                ISQLQuery.ParamByName["IDPRODUTO"] = IDProduto;
                return ISQLQuery.OpenFirstOrDefault<PVTabelaPrecoItem>();
            }
        }

        /// <summary>
        /// Synchronous listing of the table's current items. Because no key is passed, the helper
        /// binds CHAVE as "%%", which matches any product whose description is not null.
        /// </summary>
        public List<PVTabelaPrecoItem> GetListByPVTabelaPreco(long IDPVTabelaPreco)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                this.PreparaSQLGetListByPVTabelaPreco(IDPVTabelaPreco, oSQL);

                return oSQL.Open<PVTabelaPrecoItem>();
            }
        }

        /// <summary>
        /// Async form of GetListByPVTabelaPreco with an optional description filter. For example,
        /// Chave "adubo" becomes the LIKE pattern "%ADUBO%" and is compared against
        /// UPPER(PRO.DESCRICAO), so the match ignores case.
        /// </summary>
        public async Task<List<PVTabelaPrecoItem>> GetListByPVTabelaPrecoAsync(long IDPVTabelaPreco, string Chave = "")
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                this.PreparaSQLGetListByPVTabelaPreco(IDPVTabelaPreco, oSQL, Chave);

                return await oSQL.OpenAsync<PVTabelaPrecoItem>();
            }
        }
        /// <summary>
        /// Builds exactly the same query as GetListByPVTabelaPrecoAsync through the same helper. No
        /// offer-discount condition is added here, so the two methods return the same rows for the
        /// same arguments.
        /// </summary>
        public async Task<List<PVTabelaPrecoItem>> GetListByPVTabelaPrecoPorDescontoOfertaAsync(long IDPVTabelaPreco, string Chave = "")
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                this.PreparaSQLGetListByPVTabelaPreco(IDPVTabelaPreco, oSQL, Chave);
                return await oSQL.OpenAsync<PVTabelaPrecoItem>();
            }
        }


        /// <summary>
        /// Looks up a single item by table and item id through
        /// PreparaSQLGetListByPVTabelaPrecoIDPVTabelaPrecoItem. The result is still a list, which
        /// is empty when the pair does not match.
        /// </summary>
        public async Task<List<PVTabelaPrecoItem>> GetListByPVTabelaPrecoIDPVTabelaPrecoItemAsync(long IDPVTabelaPreco, long IDPVTabelaPrecoItem)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                this.PreparaSQLGetListByPVTabelaPrecoIDPVTabelaPrecoItem(IDPVTabelaPreco, IDPVTabelaPrecoItem, oSQL);

                return await oSQL.OpenAsync<PVTabelaPrecoItem>();
            }
        }

        /// <summary>
        /// Runs the filtered search described by the container. Each optional criterion in the
        /// container adds one AND clause in PreparaSQLGetListByContainerBuscaPVTabelaPrecoItem.
        /// </summary>
        public async Task<List<PVTabelaPrecoItem>> GetListByByContainerBuscaPVTabelaPrecoItemAsync(ContainerBuscaPVTabelaPrecoItem ContainerBuscaPVTabelaPrecoItem)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                this.PreparaSQLGetListByContainerBuscaPVTabelaPrecoItem(ContainerBuscaPVTabelaPrecoItem, oSQL);

                return await oSQL.OpenAsync<PVTabelaPrecoItem>();
            }
        }

        /// <summary>
        /// Builds the filtered search as fixed SQL plus optional fragments. Each fragment starts as
        /// an empty string and is filled only when its criterion is present, so unset criteria add
        /// nothing but spaces to the WHERE clause.
        /// </summary>
        private void PreparaSQLGetListByContainerBuscaPVTabelaPrecoItem(ContainerBuscaPVTabelaPrecoItem ContainerBuscaPVTabelaPrecoItem, ISQLQuery oSQL)
        {
            var FiltroSomenteVigente = string.Empty;
            var FiltroIDProduto = string.Empty;
            var FiltroChave = string.Empty;
            var FiltroClasseProduto = string.Empty;
            var FiltroVencimentoData = string.Empty;

            // This filter looks at the product's ATIVO flag, not at the item's validity dates.
            // COALESCE(…, 0) makes a null flag count as inactive, so such products are excluded.
            if (ContainerBuscaPVTabelaPrecoItem.SomenteItensVigente == true)
            {
                FiltroSomenteVigente = " AND (COALESCE(PRO.ATIVO, 0) = 1)";
            }

            if (ContainerBuscaPVTabelaPrecoItem.IDProduto.HasValue)
            {
                FiltroIDProduto = " AND (COALESCE(PRO.IDPRODUTO, 0) = @IDPRODUTO)";
            }

            if (!string.IsNullOrEmpty(ContainerBuscaPVTabelaPrecoItem.Chave))
            {
                FiltroChave = " AND (UPPER(PRO.DESCRICAO) LIKE @CHAVE)";
            }

            // The class ids are joined into an IN list, for example ids 3 and 8 give "IN(3,8)".
            // The EXISTS then keeps a product if it belongs to at least one of those classes.
            if (ObjectExtensions.IsNotEmpty(ContainerBuscaPVTabelaPrecoItem.ListaClasseDeProduto))
            {
                FiltroClasseProduto = @" AND EXISTS(SELECT 1 FROM PRODUTOCLASSE PCLASSE
                                                        WHERE PCLASSE.IDPRODUTO = PRO.IDPRODUTO
                                             AND PCLASSE.IDCLASSEDEPRODUTO IN(" + string.Join(",", ContainerBuscaPVTabelaPrecoItem.ListaClasseDeProduto.Select(s => s.IDClasseDeProduto)) + @")) ";
            }

            // Keeps only items that have at least one projection row (PVTABELAPRECOITEMPROJECAO)
            // whose VENCIMENTODATABASE equals the requested date.
            if (ContainerBuscaPVTabelaPrecoItem.VencimentoDataBase.HasValue)
            {
                FiltroVencimentoData = @" AND (SELECT COUNT(1) FROM PVTABELAPRECOITEMPROJECAO PVTPIP WHERE PVTPIP.IDPVTABELAPRECOITEM = PTPI.IDPVTABELAPRECOITEM AND PVTPIP.VENCIMENTODATABASE = @VENCIMENTODATABASE) > 0 ";
            }

            // Rows are ordered by product and then newest registration first, so when the row cap
            // cuts the list, the most recently registered items of the lowest product ids are the
            // ones kept.
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("PTPI") + @"
                                    
                              FROM PVTABELAPRECOITEM PTPI 
                                INNER JOIN PRODUTO PRO ON (PRO.IDPRODUTO = PTPI.IDPRODUTO)
                              WHERE PTPI.IDPVTABELAPRECO = @IDPVTABELAPRECO 
                              " + FiltroSomenteVigente + @" " + FiltroIDProduto + @" " + FiltroChave + @" " + FiltroClasseProduto + @" " + FiltroVencimentoData + @"
                              ORDER BY PTPI.IDPRODUTO, PTPI.DATAHORACADASTRO DESC " + (LimitResultados > 0 && LimitResultados <= 40 ? string.Format("LIMIT {0}", LimitResultados) : string.Empty) + "";
            // All four parameters are bound whether or not their fragment was added. IDPRODUTO and
            // VENCIMENTODATABASE may be null, and a null Chave yields "%%"; these values matter
            // only when the matching clause is in the SQL.
            oSQL.ParamByName["IDPVTABELAPRECO"] = ContainerBuscaPVTabelaPrecoItem.IDPVTabelaPreco;
            oSQL.ParamByName["IDPRODUTO"] = ContainerBuscaPVTabelaPrecoItem.IDProduto;
            oSQL.ParamByName["VENCIMENTODATABASE"] = ContainerBuscaPVTabelaPrecoItem.VencimentoDataBase;
            oSQL.ParamByName["CHAVE"] = "%" + ContainerBuscaPVTabelaPrecoItem.Chave?.ToUpper() + "%";
        }

        /// <summary>
        /// Shared by the synchronous and both async table listings. It joins PRODUTO so the
        /// description filter can run and keeps only items that are current right now. Ordering is
        /// by registration time ascending with ties broken by item id descending, and the optional
        /// LIMIT uses the same 1–40 rule as the container search.
        /// </summary>
        private void PreparaSQLGetListByPVTabelaPreco(long IDPVTabelaPreco, ISQLQuery oSQL, string Chave = "")
        {
            oSQL.SQL = @"SELECT PTPI.IDPVTABELAPRECOITEM,
                                    PTPI.IDPVTABELAPRECO,
                                    PTPI.IDPRODUTO,
                                    PTPI.PROMOCAO,
                                    PTPI.DATAHORAINICIOVIGENCIA,
                                    PTPI.DATAHORAFIMVIGENCIA,
                                    PTPI.DESCONTOMAXIMO,
                                    PTPI.DESCONTOANTECIPACAO,
                                    PTPI.ACRESCIMOPOSTECIPACAO,
                                    PTPI.DESCONTOINCONDICIONAL,
                                    PTPI.DESCONTOCOMERCIAL,
                                    PTPI.PONTUALIDADEDESCONTO,
                                    PTPI.PONTUALIDADECONDICIONAL,
                                    PTPI.PONTUALIDADEDATALIMITEVENCIMENTO,
                                    PTPI.PRECOMINIMO,
                                    PTPI.PRECOMAXIMO,
                                    PTPI.IDUSUARIOCADASTRO,
                                    PTPI.DATAHORACADASTRO,
                                    PTPI.PRECO,
                                    PTPI.CUSTOUNITARIO,
                                    PTPI.DESCONTOOFERTA,
                                    PTPI.DATALIMITEDESCONTOOFERTA,
                                    PTPI.PRECONAOSOCIO,
                                    PTPI.MARGEMGERENCIAL,
                                    PTPI.MARGEMMINIMA,
                                    PTPI.DIASCARENCIAPOSTECIPACAO,
                                    PTPI.QUANTIDADEMINIMAITEM,
                                    PTPI.QUANTIDADEMAXIMAITEM
                              FROM PVTABELAPRECOITEM PTPI 
                                INNER JOIN PRODUTO PRO ON (PRO.IDPRODUTO = PTPI.IDPRODUTO)
                              WHERE PTPI.IDPVTABELAPRECO = @IDPVTABELAPRECO 
                              AND UPPER(PRO.DESCRICAO) LIKE @CHAVE
                              AND CURRENT_TIMESTAMP BETWEEN PTPI.DATAHORAINICIOVIGENCIA AND COALESCE(PTPI.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP)
                              ORDER BY PTPI.DATAHORACADASTRO, PTPI.IDPVTABELAPRECOITEM DESC " + (LimitResultados > 0 && LimitResultados <= 40 ? string.Format("LIMIT {0}", LimitResultados) : string.Empty) + "";
            oSQL.ParamByName["IDPVTABELAPRECO"] = IDPVTabelaPreco;
            // With Chave null or empty, the pattern is "%%". Items whose product description is
            // null still drop out, because UPPER(NULL) LIKE … is not true in SQL.
            oSQL.ParamByName["CHAVE"] = "%" + Chave?.ToUpper() + "%";
        }


        /// <summary>
        /// Selects one item by both table id and item id, with no validity filter. The INNER JOIN
        /// to PRODUTO drops the item if its product row is missing.
        /// </summary>
        private void PreparaSQLGetListByPVTabelaPrecoIDPVTabelaPrecoItem(long IDPVTabelaPreco, long IDPVTabelaPrecoItem, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT PTPI.IDPVTABELAPRECOITEM,
                                    PTPI.IDPVTABELAPRECO,
                                    PTPI.IDPRODUTO,
                                    PTPI.PROMOCAO,
                                    PTPI.DATAHORAINICIOVIGENCIA,
                                    PTPI.DATAHORAFIMVIGENCIA,
                                    PTPI.DESCONTOMAXIMO,
                                    PTPI.DESCONTOANTECIPACAO,
                                    PTPI.ACRESCIMOPOSTECIPACAO,
                                    PTPI.DESCONTOINCONDICIONAL,
                                    PTPI.DESCONTOCOMERCIAL,
                                    PTPI.PONTUALIDADEDESCONTO,
                                    PTPI.PONTUALIDADECONDICIONAL,
                                    PTPI.PONTUALIDADEDATALIMITEVENCIMENTO,
                                    PTPI.PRECOMINIMO,
                                    PTPI.PRECOMAXIMO,
                                    PTPI.IDUSUARIOCADASTRO,
                                    PTPI.DATAHORACADASTRO,
                                    PTPI.PRECO,
                                    PTPI.CUSTOUNITARIO,
                                    PTPI.DESCONTOOFERTA,
                                    PTPI.DATALIMITEDESCONTOOFERTA,
                                    PTPI.PRECONAOSOCIO,
                                    PTPI.MARGEMGERENCIAL,
                                    PTPI.MARGEMMINIMA,
                                    PTPI.QUANTIDADEMINIMAITEM,
                                    PTPI.QUANTIDADEMAXIMAITEM
                              FROM PVTABELAPRECOITEM PTPI 
                                INNER JOIN PRODUTO PRO ON (PRO.IDPRODUTO = PTPI.IDPRODUTO)
                              WHERE PTPI.IDPVTABELAPRECO = @IDPVTABELAPRECO AND
                                    PTPI.IDPVTABELAPRECOITEM = @IDPVTABELAPRECOITEM";
            oSQL.ParamByName["IDPVTABELAPRECO"] = IDPVTabelaPreco;
            oSQL.ParamByName["IDPVTABELAPRECOITEM"] = IDPVTabelaPrecoItem;
        }

        /// <summary>
        /// Primary-key lookup delegated to the base class's GetGeneric.
        /// </summary>
        public PVTabelaPrecoItem Get(long IDPVTABELAPRECOITEM)
        {
            return this.GetGeneric(IDPVTABELAPRECOITEM);
        }

        /// <summary>
        /// Async counterpart of Get, delegated to GetGenericAsync.
        /// </summary>
        public async Task<PVTabelaPrecoItem> GetAsync(long IDPVTABELAPRECOITEM)
        {
            return await this.GetGenericAsync(IDPVTABELAPRECOITEM);
        }

        /// <summary>
        /// Lists current items with their price table, per-ton freight and an ICMS-adjusted price
        /// for one distribution branch and destination city. Inside the ITP derived table, a
        /// current promotional item wins over the regular item of the same product and table. A
        /// regular item is kept only when NOT EXISTS finds no current promotion for that pair. The
        /// INNER JOIN on FFTP keeps only tables linked to the branch and to the state of the
        /// destination city. DISTINCT collapses duplicates that the condition and freight LEFT
        /// JOINs can produce.
        /// </summary>
        public async Task<List<PVTabelaPrecoItem>> GetTabelaPrecoItem_FormuladorAsync(long? IDProduto, long IDFilialDistribuicao, long IDCidadeDestino, long? IDPVTabelaPreco = null)
        {
            // PRECOCOMICMS divides the item price by the ICMS row found for the branch's state
            // (origin) and the city's state (destination). When no row matches, it divides by 1.
            // For example, PRECO 100 with an ICMS value of 0.88 gives about 113.64, and with no
            // ICMS row it stays 100.
            var query = @"SELECT DISTINCT TP.IDPVTABELAPRECO,
                                            TP.CODIGO,
                                            TP.DESCRICAO,
                                            TP.DATAHORAFIMVIGENCIA AS VENCIMENTO,
                                            ITP.IDPVTABELAPRECOITEM,
                                            ITP.IDPRODUTO,
                                            ITP.PROMOCAO,
                                            ITP.PRECO,
                                            ITP.CUSTOUNITARIO,
                                            FPF.PRECO AS FRETEPORTONELADA,
                                            ITP.PRECO / COALESCE(ICMS.ICMS, 1) AS PRECOCOMICMS                                            
                              FROM (SELECT * 
                                      FROM PVTABELAPRECOITEM 
                                     WHERE COALESCE(PROMOCAO, 0) = 1
                                       AND CURRENT_TIMESTAMP BETWEEN DATAHORAINICIOVIGENCIA AND COALESCE(DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP)
                                    UNION
                                    SELECT * 
                                      FROM PVTABELAPRECOITEM A
                                     WHERE COALESCE(A.PROMOCAO, 0) = 0
                                       AND CURRENT_TIMESTAMP BETWEEN A.DATAHORAINICIOVIGENCIA AND COALESCE(A.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP)
                                       AND NOT EXISTS (SELECT IDPRODUTO 
                                                         FROM PVTABELAPRECOITEM 
                                                        WHERE PROMOCAO = 1 
                                                          AND IDPRODUTO = A.IDPRODUTO 
                                                          AND IDPVTABELAPRECO = A.IDPVTABELAPRECO 
                                                          AND CURRENT_TIMESTAMP BETWEEN DATAHORAINICIOVIGENCIA AND COALESCE(DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP))) ITP
                             INNER JOIN PVTABELAPRECO TP ON TP.IDPVTABELAPRECO = ITP.IDPVTABELAPRECO
                                                        AND CURRENT_TIMESTAMP BETWEEN TP.DATAHORAINICIOVIGENCIA AND COALESCE(TP.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP)
                              LEFT JOIN PVTABELAPRECOTABELAFRETE TPTF ON TPTF.IDPVTABELAPRECO = TP.IDPVTABELAPRECO
                                                                     AND CURRENT_TIMESTAMP BETWEEN TPTF.DATAHORAINICIOVIGENCIA AND COALESCE(TPTF.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP)
                              LEFT JOIN PVTABELAPRECOCONDICAO CTP ON CTP.IDPVTABELAPRECO = TP.IDPVTABELAPRECO
                                                                 AND CURRENT_TIMESTAMP BETWEEN CTP.DATAHORAINICIOVIGENCIA AND COALESCE(CTP.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP)
                              LEFT JOIN PVTABELAPRECOCONDICAOTABELAFRETE TPCTF ON TPCTF.IDPVTABELAPRECOCONDICAO = CTP.IDPVTABELAPRECOCONDICAO
                                                                              AND CURRENT_TIMESTAMP BETWEEN TPCTF.DATAHORAINICIOVIGENCIA AND COALESCE(TPCTF.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP)                                    
                              LEFT JOIN TABELAPRECOFRETE TPF ON TPF.IDTABELAPRECOFRETE = CASE TP.TABELAPRECOFRETECONDICAO WHEN 1 THEN TPCTF.IDTABELAPRECOFRETE ELSE TPTF.IDTABELAPRECOFRETE END
                                                            AND TPF.TIPOFRETE = 7
                                                            AND CURRENT_DATE BETWEEN DATE(TPF.DATAINICIOVIGENCIA) AND DATE(COALESCE(TPF.DATAFIMVIGENCIA, CURRENT_DATE))                                                                
                              LEFT JOIN FAIXAPRECOFRETE FPF ON FPF.IDTABELAPRECOFRETE = TPF.IDTABELAPRECOFRETE
                                                           AND FPF.IDFILIALENTREGA = @IDFILIAL
                                                           AND FPF.IDCIDADEENTREGA = @IDCIDADE
                                                           AND CURRENT_DATE BETWEEN DATE(FPF.DATAINICIOVIGENCIA) AND DATE(COALESCE(FPF.DATAFIMVIGENCIA, CURRENT_DATE))
                             INNER JOIN (SELECT FTP.IDPVTABELAPRECO 
                                           FROM PVTABELAPRECOFILIAL FTP
                                          INNER JOIN PVTABELAPRECOUFDESTINO UFTP ON UFTP.IDPVTABELAPRECO = FTP.IDPVTABELAPRECO
                                          INNER JOIN CIDADE CID ON CID.IDUNIDADEFEDERATIVA = UFTP.IDUNIDADEFEDERATIVA
                                          WHERE FTP.IDFILIAL = @IDFILIAL
                                            AND CID.IDCIDADE = @IDCIDADE) FFTP ON FFTP.IDPVTABELAPRECO = TP.IDPVTABELAPRECO
                              LEFT JOIN ICMSPORESTADO ICMS ON ICMS.IDUNIDADEFEDERATIVAORIGEM = (SELECT UF.IDUNIDADEFEDERATIVA 
                                                                                                  FROM FILIAL F 
                                                                                                 INNER JOIN LOCAL L ON L.IDLOCAL = F.IDLOCAL 
                                                                                                 INNER JOIN CIDADE C ON C.IDCIDADE = L.IDCIDADE
                                                                                                 INNER JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = C.IDUNIDADEFEDERATIVA
                                                                                                 WHERE F.IDFILIAL = @IDFILIAL)
                                                          AND ICMS.IDUNIDADEFEDERATIVADESTINO = (SELECT UF.IDUNIDADEFEDERATIVA 
                                                                                                  FROM CIDADE C
                                                                                                 INNER JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = C.IDUNIDADEFEDERATIVA
                                                                                                 WHERE C.IDCIDADE = @IDCIDADE)
                             WHERE ITP.PRECO > 0
                               AND ITP.CUSTOUNITARIO > 0";


            // The optional filters are appended after the final "AND ITP.CUSTOUNITARIO > 0", so
            // they extend the outer WHERE. Their parameters are bound below only under the same
            // null checks, which keeps SQL and parameters in step.
            if (IDProduto != null)
            {
                query += @" AND ITP.IDPRODUTO = @IDPRODUTO";
            }
            if (IDPVTabelaPreco != null)
            {
                query += @" AND TP.IDPVTABELAPRECO = @IDPVTABELAPRECO";
            }

            // IDFILIAL and IDCIDADE are used several times in the SQL (freight band, branch link,
            // ICMS origin and destination) and are each bound once by name.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = query;
                oSQL.ParamByName["IDFILIAL"] = IDFilialDistribuicao;
                oSQL.ParamByName["IDCIDADE"] = IDCidadeDestino;
                if (IDProduto != null)
                {
                    oSQL.ParamByName["IDPRODUTO"] = IDProduto.Value;
                }
                if (IDPVTabelaPreco != null)
                {
                    oSQL.ParamByName["IDPVTABELAPRECO"] = IDPVTabelaPreco.Value;
                }

                return await oSQL.OpenAsync<PVTabelaPrecoItem>();
            }
        }

        /// <summary>
        /// Returns the table's items that are referenced by at least one sales-order item
        /// (PVPEDIDOITEM). No validity filter is applied, so expired items that were used are
        /// included.
        /// </summary>
        public List<PVTabelaPrecoItem> GetListJaUtilizadaEmPedidoDeVendaByTabelaPreco(long iDPVTabelaPreco)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("I") + @"
                                FROM PVTABELAPRECOITEM I 
                                WHERE I.IDPVTABELAPRECO = @IDPVTABELAPRECO
                                AND EXISTS (SELECT NULL FROM PVPEDIDOITEM PI WHERE PI.IDPVTABELAPRECOITEM = I.IDPVTABELAPRECOITEM)";
                oSQL.ParamByName["IDPVTABELAPRECO"] = iDPVTabelaPreco;
                return oSQL.Open<PVTabelaPrecoItem>();
            }
        }

        /// <summary>
        /// The table ids are written straight into an IN list, so the array must have at least one
        /// element for the SQL to be well formed. The optional product id is also written as a
        /// literal rather than bound as a parameter. This query object is created without the DAO's
        /// TransactionDB.
        /// </summary>
        public List<PVTabelaPrecoItem> GetListByListaIDPVTabelaPreco(long[] ListaIDPVTabelaPreco, long? IDProduto = null)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance())
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("I") + @"
                                FROM PVTABELAPRECOITEM I 
                                WHERE I.IDPVTABELAPRECO IN (" + string.Join(", ", ListaIDPVTabelaPreco) + @") ";

                if (IDProduto != null)
                {
                    oSQL.SQL += string.Format(" AND I.IDPRODUTO = {0} ", IDProduto.Value);
                }

                return oSQL.Open<PVTabelaPrecoItem>();
            }
        }


        /// <summary>
        /// Both arrays go into IN lists and must be non-empty. The result is every item whose table
        /// is in the first list and whose product is in the second, with no validity filter.
        /// </summary>
        public List<PVTabelaPrecoItem> GetListByListaIDPVTabelaPrecoEListIDProduto(long[] ListaIDPVTabelaPreco, long[] ListIDProduto)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance())
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("I") + @"
                                FROM PVTABELAPRECOITEM I 
                                WHERE I.IDPVTABELAPRECO IN (" + string.Join(", ", ListaIDPVTabelaPreco) + @") 
                                AND I.IDPRODUTO IN (" + string.Join(", ", ListIDProduto) + @") ";

                return oSQL.Open<PVTabelaPrecoItem>();
            }
        }

        /// <summary>
        /// Synchronous entry point for items that are current and whose price table is current and
        /// belongs to the session's business group. The SQL is shared with the async variant
        /// through PreparaSQLGetListVigentesDoGrupoEmpresarialByProdutoTabela.
        /// </summary>
        public List<PVTabelaPrecoItem> GetListVigentesDoGrupoEmpresarialByProdutoTabela(long IDProduto, long[] ListIDProduto = null, long? IDPVTabelaPreco = null)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListVigentesDoGrupoEmpresarialByProdutoTabela(IDProduto, ListIDProduto, IDPVTabelaPreco, oSQL);

                return oSQL.Open<PVTabelaPrecoItem>();
            }
        }

        /// <summary>
        /// Async variant of the method above, built with the same helper and arguments.
        /// </summary>
        public async Task<List<PVTabelaPrecoItem>> GetListVigentesDoGrupoEmpresarialByProdutoTabelaAsync(long IDProduto, long[] ListIDProduto = null, long? IDPVTabelaPreco = null)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListVigentesDoGrupoEmpresarialByProdutoTabela(IDProduto, ListIDProduto, IDPVTabelaPreco, oSQL);

                return await oSQL.OpenAsync<PVTabelaPrecoItem>();
            }
        }

        /// <summary>
        /// Expression-based version of the same business-group search. It takes a single product
        /// only, with no product list, and builds its SQL through the AbstractDAO query helpers
        /// instead of a literal string.
        /// </summary>
        public async Task<List<PVTabelaPrecoItem>> GetNewListVigentesDoGrupoEmpresarialByProdutoTabelaAsync(long IDProduto, long? IDPVTabelaPreco = null)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                await PreparaSQLGetNewListVigentesDoGrupoEmpresarialByProdutoTabela(IDProduto, IDPVTabelaPreco, oSQL);

                return await oSQL.OpenAsync<PVTabelaPrecoItem>();
            }
        }

        /// <summary>
        /// The filter is written as a lambda over the entity and its PVTabelaPrecoEntidade
        /// navigation. Both the item window and the table window are checked inclusively against
        /// Contexto.Instance.DataHoraAtual, which is the application's clock rather than the
        /// database's CURRENT_TIMESTAMP. GetValueOrDefault(DataHoraAtual) turns a null end into
        /// "now", so an open-ended window always passes the upper bound.
        /// </summary>
        private async Task PreparaSQLGetNewListVigentesDoGrupoEmpresarialByProdutoTabela(long IDProduto, long? IDPVTabelaPreco, ISQLQuery oSQL)
        {
            // Selects the item's own fields plus those of ProdutoEntidade. GetJoinsConsulta later
            // derives the FROM-clause joins from this same selection, so both calls must receive
            // the same camposConsulta.
            var camposConsulta = GetCamposConsulta(PVTabelaPrecoItem => PVTabelaPrecoItem, PVTabelaPrecoItem => PVTabelaPrecoItem.ProdutoEntidade);

            var condicaoConsulta = GetCondicaoConsulta(s => 
                                    s.IDProduto == IDProduto && 
                                    s.PVTabelaPrecoEntidade.IDGrupoEmpresarial == Contexto.Instance.IDGrupoEmpresarial && 
                                    Contexto.Instance.DataHoraAtual >= s.DataHoraInicioVigencia && 
                                    Contexto.Instance.DataHoraAtual <= s.DataHoraFimVigencia.GetValueOrDefault(Contexto.Instance.DataHoraAtual) && 
                                    Contexto.Instance.DataHoraAtual >= s.PVTabelaPrecoEntidade.DataHoraInicioVigencia && 
                                    Contexto.Instance.DataHoraAtual <= s.PVTabelaPrecoEntidade.DataHoraFimVigencia.GetValueOrDefault(Contexto.Instance.DataHoraAtual));

            // When a table id is given, the whole condition is rebuilt with one extra equality
            // instead of being extended, so both lambdas must be kept in sync when the rules
            // change.
            if (IDPVTabelaPreco != null)
            {
                condicaoConsulta = GetCondicaoConsulta(s => 
                                    s.IDProduto == IDProduto && 
                                    s.PVTabelaPrecoEntidade.IDGrupoEmpresarial == Contexto.Instance.IDGrupoEmpresarial && 
                                    s.IDPVTabelaPreco == IDPVTabelaPreco && 
                                    Contexto.Instance.DataHoraAtual >= s.DataHoraInicioVigencia && 
                                    Contexto.Instance.DataHoraAtual <= s.DataHoraFimVigencia.GetValueOrDefault(Contexto.Instance.DataHoraAtual) && 
                                    Contexto.Instance.DataHoraAtual >= s.PVTabelaPrecoEntidade.DataHoraInicioVigencia && 
                                    Contexto.Instance.DataHoraAtual <= s.PVTabelaPrecoEntidade.DataHoraFimVigencia.GetValueOrDefault(Contexto.Instance.DataHoraAtual));
            }

            // GetFieldsQueryConsulta receives oSQL as well as the condition, so it is the call
            // that produces the WHERE text and can register on oSQL whatever parameters that text
            // needs.
            oSQL.SQL = @"  SELECT
	                              " + await GetFieldsConsulta(camposConsulta) + @"
                                FROM
	                                PVTABELAPRECOITEM
                                 " + await GetJoinsConsulta(camposConsulta) + @"
                                WHERE
                                 " + GetFieldsQueryConsulta(condicaoConsulta, oSQL);
        }

        /// <summary>
        /// Builds the literal-SQL business-group search. A non-empty ListIDProduto takes precedence
        /// over IDProduto. For example, ListIDProduto {4, 9} produces "TABITE.IDPRODUTO IN (4,9)"
        /// and IDPRODUTO is not bound, while a null or empty list falls back to binding the single
        /// IDProduto.
        /// </summary>
        private void PreparaSQLGetListVigentesDoGrupoEmpresarialByProdutoTabela(long IDProduto, long[] ListIDProduto, long? IDPVTabelaPreco, ISQLQuery oSQL)
        {
            var whereIDPVTabelaPreco = string.Empty;

            // The optional table filter is appended at the very end, after the item validity
            // check, so it starts with its own " AND ".
            if (IDPVTabelaPreco != null)
            {
                whereIDPVTabelaPreco = " AND TABITE.IDPVTABELAPRECO = @IDPVTABELAPRECO";
                oSQL.ParamByName["IDPVTABELAPRECO"] = IDPVTabelaPreco.Value;
            }

            var whereIDProduto = string.Empty;

            if (ListIDProduto != null && ListIDProduto.Length > 0)
            {
                whereIDProduto = @" TABITE.IDPRODUTO IN (" + string.Join(",", ListIDProduto) + ")";
            }
            else
            {
                whereIDProduto = @"TABITE.IDPRODUTO = @IDPRODUTO";
                oSQL.ParamByName["IDPRODUTO"] = IDProduto;
            }

            // The JOIN to PVTABELAPRECO carries both the business-group check and the table
            // validity check. Items of another group, or of an expired or future table, never
            // reach the WHERE clause.
            oSQL.SQL = @"  SELECT
	                                " + GetStringPersistableAttributes("TABITE") + @"
                                FROM
	                                PVTABELAPRECOITEM TABITE
	                                JOIN PVTABELAPRECO TAB
		                                ON TAB.IDPVTABELAPRECO = TABITE.IDPVTABELAPRECO
		                                AND TAB.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
		                                AND CURRENT_TIMESTAMP BETWEEN
			                                DATETIME(TAB.DATAHORAINICIOVIGENCIA)
			                                AND COALESCE(DATETIME(TAB.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP)
                                WHERE
                                    " + whereIDProduto + @"
	                                AND CURRENT_TIMESTAMP BETWEEN
		                                DATETIME(TABITE.DATAHORAINICIOVIGENCIA)
		                                AND COALESCE(DATETIME(TABITE.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP)
                                    " + whereIDPVTabelaPreco;
            // The group id is taken from the session context at the moment of the call, not from
            // the method arguments.
            oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
        }

        /// <summary>
        /// Returns every item of the given table for the given product, with no validity filter,
        /// using literal SQL.
        /// </summary>
        public async Task<List<PVTabelaPrecoItem>> GetListByIDProdutoTabelaAsync(long IDPVTabelaPreco, long IDProduto)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"  SELECT
	                                " + GetStringPersistableAttributes("TABITE") + @"
                                FROM
	                                PVTABELAPRECOITEM TABITE
                                WHERE
                                  TABITE.IDPVTABELAPRECO = @IDPVTABELAPRECO AND TABITE.IDPRODUTO = @IDPRODUTO";
                oSQL.ParamByName["IDPVTABELAPRECO"] = IDPVTabelaPreco;
                oSQL.ParamByName["IDPRODUTO"] = IDProduto;

                return await oSQL.OpenAsync<PVTabelaPrecoItem>();
            }
        }

        /// <summary>
        /// Expression-based equivalent of GetListByIDProdutoTabelaAsync. The selection has only the
        /// item itself, so the joins text from GetJoinsConsulta has nothing to add for a related
        /// entity.
        /// </summary>
        public async Task<List<PVTabelaPrecoItem>> GetNewListByIDProdutoTabelaAsync(long IDPVTabelaPreco, long IDProduto)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                var camposConsulta = GetCamposConsulta(PVTabelaPrecoItem => PVTabelaPrecoItem);

                var condicaoConsulta = GetCondicaoConsulta(PVTabelaPrecoItem => PVTabelaPrecoItem.IDPVTabelaPreco == IDPVTabelaPreco && PVTabelaPrecoItem.IDProduto == IDProduto);

                oSQL.SQL = @"  SELECT
	                              " + await GetFieldsConsulta(camposConsulta) + @"
                                FROM
	                                PVTABELAPRECOITEM
                                 " + await GetJoinsConsulta(camposConsulta) + @"
                                WHERE
                                  " + GetFieldsQueryConsulta(condicaoConsulta, oSQL);

                return await oSQL.OpenAsync<PVTabelaPrecoItem>(true);
            }
        }

        /// <summary>
        /// Lists, for the session's business group, up to 10 active products that have a resolved
        /// price among current items of current tables. The result is sorted by product id. A CTE
        /// tags each item row with the price it resolves to and the source of that price, and the
        /// outer query keeps only rows where a price was found. Each projection or condition row
        /// joined to an item can yield a separate row for the same product.
        /// </summary>
        public async Task<List<PVTabelaPrecoItem>> GetListVigentesGeralComTabelaAsync(long? IDPVCondicaoPagamento, DateTime? DataBaseAux, long? IDPVMoeda, bool? PermiteVencimentoSuperiorTabela)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Price-source precedence: a projection price wins, then a condition price, then
                // the item's own price if it is above zero. For example, an item with PRECO 0 and
                // no projection or condition gets a null type and price, and the outer filter
                // drops it.
                var QueryTipoPreco = @" CASE WHEN PVTPIP.PRECO IS NOT NULL THEN
                                             'PVTabelaPrecoItemProjecao'
                                            ELSE
                                               CASE WHEN PVTPIC.PRECO IS NOT NULL THEN
                                               'PVTabelaPrecoItemCondicao'
                                               ELSE
                                                CASE WHEN PVTPI.Preco > 0
                                                   AND PVTPIP.PRECO IS NULL
                                                   AND PVTPIC.PRECO IS NULL THEN
                                                   'PrecoPadrao'                                              
                                            END
                                               END
                                     END AS TIPOPRECO,";
                var QueryPreco = @"CASE WHEN PVTPIP.PRECO IS NOT NULL THEN
                                             PVTPIP.PRECO
                                            ELSE
                                               CASE WHEN PVTPIC.PRECO IS NOT NULL THEN
                                               PVTPIC.PRECO
                                               ELSE
                                                CASE WHEN PVTPI.PRECO > 0
                                                   AND PVTPIP.PRECO IS NULL
                                                   AND PVTPIC.PRECO IS NULL THEN
                                                  PVTPI.PRECO                                              
                                            END
                                               END
                                     END AS PRECO";
                // When a payment condition is given, the equality on PVTPIC turns the LEFT JOIN
                // into a match requirement, so only items with a condition row for that payment
                // condition remain. The EXISTS additionally requires the item's table to have a
                // current PVTABELAPRECOCONDICAO for the same payment condition.
                var whereIDPVCondicaoPagamento = string.Empty;

                if (IDPVCondicaoPagamento.HasValue)
                {
                    whereIDPVCondicaoPagamento += @" AND PVTPIC.IDPVCONDICAOPAGAMENTO = @IDPVCONDICAOPAGAMENTO " +
                                                  @" AND EXISTS (SELECT 1 FROM PVTABELAPRECOCONDICAO SUB
				                                WHERE SUB.IDPVTABELAPRECO = PVTP.IDPVTABELAPRECO
				                                AND CURRENT_TIMESTAMP BETWEEN
					                                DATETIME(SUB.DATAHORAINICIOVIGENCIA)
					                                AND COALESCE(DATETIME(SUB.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP)
				                                AND SUB.IDPVCONDICAOPAGAMENTO = @IDPVCONDICAOPAGAMENTO)";
                    oSQL.ParamByName["IDPVCONDICAOPAGAMENTO"] = IDPVCondicaoPagamento;
                }

                if (DataBaseAux.HasValue)
                {
                    oSQL.ParamByName["DATABASEAUX"] = DataBaseAux;
                    oSQL.ParamByName["PERMITEVENCIMENTOSUPERIORTABELA"] = PermiteVencimentoSuperiorTabela.GetValueOrDefault();
                }
                // ORDENACAO_FILTRO is always 0, so the ORDER BY inside the CTE effectively sorts
                // by description. The final ORDER BY PROD.IDPRODUTO decides which 10 rows are
                // returned.
                oSQL.SQL = @"WITH PRODUTOSORDENADOS AS(
                                SELECT PROD.*, 0 AS ORDENACAO_FILTRO,
                                 " + QueryTipoPreco + @"
                                 " + QueryPreco + @"
                                FROM PRODUTO PROD
                                INNER JOIN PVTABELAPRECOITEM PVTPI ON (PVTPI.IDPRODUTO = PROD.IDPRODUTO) AND
                                                                       CURRENT_TIMESTAMP BETWEEN DATETIME(PVTPI.DATAHORAINICIOVIGENCIA) AND
                                                                       COALESCE(DATETIME(PVTPI.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP)
                                INNER JOIN PVTABELAPRECO PVTP ON(PVTP.IDPVTABELAPRECO = PVTPI.IDPVTABELAPRECO AND PVTP.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL AND
                                                                      CURRENT_TIMESTAMP BETWEEN DATETIME(PVTP.DATAHORAINICIOVIGENCIA) AND
                                                                      COALESCE(DATETIME(PVTP.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP))
			                                              
                                LEFT JOIN PVTABELAPRECOITEMPROJECAO PVTPIP ON(PVTPIP.IDPVTABELAPRECOITEM = PVTPI.IDPVTABELAPRECOITEM)
                                LEFT JOIN PVTABELAPRECOITEMCONDICAO PVTPIC ON(PVTPIC.IDPVTABELAPRECOITEM = PVTPI.IDPVTABELAPRECOITEM)

                                WHERE 1 = 1 " + whereIDPVCondicaoPagamento + @"

                                ORDER BY ORDENACAO_FILTRO, DESCRICAO
                            )
                            SELECT 
                                PROD.IDPRODUTO AS IDPRODUTO, PROD.DESCRICAO AS DESCRICAO, PROD.CODIGO AS CODIGO, PROD.ATIVO AS ATIVO, PROD.IDGRUPOEMPRESARIAL AS IDGRUPOEMPRESARIAL,
                                PROD.IDUNIDADEDEMEDIDA AS IDUNIDADEDEMEDIDA, PROD.IDREGISTRANTE AS IDREGISTRANTE, PROD.INDUSTRIALIZADO AS INDUSTRIALIZADO, PROD.CHAVEERP AS CHAVEERP,
                                PROD.IDUNIDADEDEMEDIDAVENDA AS IDUNIDADEDEMEDIDAVENDA, PROD.REQUERSAFRA AS REQUERSAFRA, PROD.PESO AS PESO, PROD.QUANTIDADEAPRESENTACAO AS QUANTIDADEAPRESENTACAO,
                                PROD.QUANTIDADEFRACAO AS QUANTIDADEFRACAO, PROD.IDPRODUTOSUPERIOR AS IDPRODUTOSUPERIOR, PROD.MAQUINARIO AS MAQUINARIO, PROD.IDMODALIDADEFRETE AS IDMODALIDADEFRETE,
                                PROD.TIPOFRETE AS TIPOFRETE, PROD.VOLUMECUBICO AS VOLUMECUBICO, PROD.IDFILIALORIGEM AS IDFILIALORIGEM, PROD.EMBALAGEM AS EMBALAGEM, PROD.MATERIAPRIMA AS MATERIAPRIMA,
                                PROD.IDNATUREZAFISICA AS IDNATUREZAFISICA, PROD.IDLINHAPRODUTO AS IDLINHAPRODUTO, PROD.NATUREZAFISICA AS NATUREZAFISICA, PROD.PRODUTOAGRICOLA AS PRODUTOAGRICOLA
                            FROM
                                PRODUTOSORDENADOS PROD
                            WHERE
                                COALESCE(PROD.ATIVO, 1) = 1
                                AND PROD.PRECO IS NOT NULL ORDER BY PROD.IDPRODUTO
                                LIMIT 10 ";
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                return await oSQL.OpenAsync<PVTabelaPrecoItem>();
            }
        }

        /// <summary>
        /// Stamps the registration time and user only when GetGenericExists reports that the item
        /// is not stored yet. An update therefore keeps the original DataHoraCadastro and
        /// IDUsuarioCadastro, and then the base SaveChanges persists the entity.
        /// </summary>
        public void Salvar(PVTabelaPrecoItem PVTabelaPrecoItem)
        {
            if (!GetGenericExists(PVTabelaPrecoItem))
            {
                PVTabelaPrecoItem.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                PVTabelaPrecoItem.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
            }
            base.SaveChanges(PVTabelaPrecoItem);
        }

        /// <summary>
        /// Deletes by primary key through the base class's Remove.
        /// </summary>
        public void Excluir(long ID)
        {
            this.Remove(ID);
        }
    }
}
