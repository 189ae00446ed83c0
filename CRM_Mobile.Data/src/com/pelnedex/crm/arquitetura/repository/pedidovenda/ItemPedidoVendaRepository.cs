/*
 * Reads and writes sales-order item rows (ITEMPEDIDOVENDA) and answers the pricing, commission,
 * potential and product-lookup queries used while order items are edited. Every method builds SQL
 * text and hands it to helpers inherited from Repository: Select, SelectAsync, ExecuteScalar,
 * Insert, Execute, Delete and RemoverFilhos, plus the transaction calls. Callers reach it through
 * the lazily created shared Instance. Salvar asks the private ExisteItemPedidoVenda overload
 * whether the item id already has a row, then either generates a new id and inserts or updates in
 * place. The product picker and the class lookup limit results to product classes linked to the
 * current MobileContext user, either directly or through one of the class's products.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.domain.pedidovenda;
using System.Threading.Tasks;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.classeproduto;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils.enuns;
using com.pelnedex.crm.arquitetura.regras.pedidovenda;

namespace com.pelnedex.crm.arquitetura.repository.pedidovenda
{
    /// <summary>
    /// Derives from Repository, whose query and transaction helpers every method here calls on this
    /// same instance.
    /// </summary>
    public class ItemPedidoVendaRepository : Repository
    {
        #region propriedades
        /// <summary>
        /// Backing field for Instance; stays null until Instance is first read.
        /// </summary>
        private static ItemPedidoVendaRepository _Instance;
        /// <summary>
        /// Creates the repository on first read and returns that same object on every later read,
        /// so all callers share one instance.
        /// </summary>
        public static ItemPedidoVendaRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new ItemPedidoVendaRepository();
                }

                return _Instance;
            }
        }

        /// <summary>
        /// Cached SQL column expression that GetProdutos_SeletorAsync returns as DESCRICAOCODIGO;
        /// empty until CAMPO_DESCRICAO is first read.
        /// </summary>
        private static string _CAMPO_DESCRICAO;
        private static string CAMPO_DESCRICAO
        {
            get
            {
                // Only the first read does any work. The plain expression is stored before the
                // parameter lookup, so if DCParametro.getParameterValue throws, the cache is still
                // non-empty afterwards and the parameter is never consulted again in this process.
                if (string.IsNullOrEmpty(_CAMPO_DESCRICAO))
                {
                    _CAMPO_DESCRICAO = "P.DESCRICAO";

                    try
                    {
                        // A missing parameter (null) is treated as "0". Only the exact string "1"
                        // selects the combined code-and-description form, and any other value
                        // keeps the plain description.
                        if ("1".Equals(DCParametro.getParameterValue("EXIBIR_CODIGO_DESCRICAO_PRODUTO") ?? "0"))
                        {
                            // SQLite-style || concatenation builds one string per product; code
                            // 123 with description ABC becomes "123 - ABC".
                            _CAMPO_DESCRICAO = "P.CODIGO || ' - ' || P.DESCRICAO";
                        }
                        else
                        {
                            _CAMPO_DESCRICAO = "P.DESCRICAO";
                        }
                    }
                    catch
                    {
                    }
                }

                return _CAMPO_DESCRICAO;
            }
        }
        #endregion

        /// <summary>
        /// Loads items together with their product description, product class and the abbreviations
        /// of their three units of measure. Results can be filtered by order id, item id or both,
        /// and passing both as null returns every item up to maximumRows. This is the async twin of
        /// GetItemPedidoVenda and uses the same SQL.
        /// </summary>
        public async Task<List<ItemPedidoVenda>> GetItemPedidoVendaAsync(long? idPedidoVenda = null, long? idItemPedidoVenda = null, int startRowIndex = 0, int maximumRows = 900000)
        {
            // Each INNER JOIN drops items whose unit, product or class row is missing. A product
            // linked to several classes through PRODUTOCLASSE yields one row per class. COALESCE
            // turns a null parent product, campaign flag or unit cost into 0. "WHERE 1 = 1" lets
            // each optional filter be appended as " AND ..." without checking whether it comes
            // first.
            string sql = @"SELECT I.IDITEMPEDIDOVENDA AS IDITEMPEDIDOVENDA,
                                   I.IDPEDIDOVENDA AS IDPEDIDOVENDA,
                                   I.IDPRODUTO AS IDPRODUTO,
                                   COALESCE(P.IDPRODUTOSUPERIOR, 0) AS IDPRODUTOSUPERIOR, 
                                   P.DESCRICAO AS PRODUTO,
                                   CP.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO,
                                   CP.DESCRICAO AS CLASSEDEPRODUTO,
                                   I.IDITEMTABELADEPRECO AS IDITEMTABELADEPRECO,
                                   I.VALORUNITARIO AS VALORUNITARIO,
                                   I.DOSE AS DOSE,
                                   I.AREAPEDIDO AS AREAPEDIDO,
                                   I.NUMEROAPLICACAO AS NUMEROAPLICACAO,
                                   I.QUANTIDADE AS QUANTIDADE,
                                   I.TOTALSEMDESCONTO AS TOTALSEMDESCONTO,
                                   I.VALORDESCONTO AS VALORDESCONTO,
                                   I.PERCENTUALDESCONTO AS PERCENTUALDESCONTO,
                                   I.VALORTOTAL AS VALORTOTAL,
                                   I.MARGEM AS MARGEM,
                                   I.COMISSAO AS COMISSAO,
                                   I.VALORUNITARIOPRODUTO AS VALORUNITARIOPRODUTO,

                                   I.VALORDESCONTOCAMPANHA AS VALORDESCONTOCAMPANHA,
                                   I.PERCENTUALDESCONTOCAMPANHA AS PERCENTUALDESCONTOCAMPANHA,
                                   I.VALORDESCONTOCAMPANHACOMPLEMENTAR AS VALORDESCONTOCAMPANHACOMPLEMENTAR,
                                   I.PERCENTUALDESCONTOCAMPANHACOMPLEMENTAR AS PERCENTUALDESCONTOCAMPANHACOMPLEMENTAR,
                                   COALESCE(I.CAMPANHA, 0) AS CAMPANHA,

                                   I.IDUNIDADEMEDIDAAREA  AS IDUNIDADEMEDIDAAREA,
                                   I.IDUNIDADEMEDIDAVENDA AS IDUNIDADEMEDIDAVENDA,
                                   I.IDUNIDADEMEDIDA AS IDUNIDADEMEDIDA,

                                   UMA.SIGLA AS UNIDADEMEDIDAAREA,                                   
                                   UMV.SIGLA AS UNIDADEMEDIDAVENDA,
                                   UM.SIGLA AS UNIDADEMEDIDA,
                                   COALESCE(I.CUSTOUNITARIO, 0) as CUSTOUNITARIO,
                                   I.VALORACRESCIMO AS VALORACRESCIMO,
                                   I.PERCENTUALACRESCIMO AS PERCENTUALACRESCIMO,
                                   I.DATAENTREGAITEM AS DATAENTREGAITEM,
                                   I.CUSTOUNITARIOBASE,
                                   I.IDCAMPANHA,
                                   I.QUANTIDADEEXCEDENTE,
                                   I.IDCAMPANHAREGRADESCONTO
                              FROM ITEMPEDIDOVENDA I 
                             INNER JOIN UNIDADEDEMEDIDA UMV ON (I.IDUNIDADEMEDIDAVENDA = UMV.IDUNIDADEDEMEDIDA)
                             INNER JOIN UNIDADEDEMEDIDA UMA ON (I.IDUNIDADEMEDIDAAREA = UMA.IDUNIDADEDEMEDIDA)
                             INNER JOIN UNIDADEDEMEDIDA UM ON (I.IDUNIDADEMEDIDA = UM.IDUNIDADEDEMEDIDA)
                             INNER JOIN PRODUTO P ON (I.IDPRODUTO = P.IDPRODUTO)
                             INNER JOIN PRODUTOCLASSE PC ON (P.IDPRODUTO = PC.IDPRODUTO)
                             INNER JOIN CLASSEDEPRODUTO CP ON (PC.IDCLASSEDEPRODUTO = CP.IDCLASSEDEPRODUTO)
                             WHERE 1 = 1 
                                   " + (idPedidoVenda           != null ? string.Format(" AND I.IDPEDIDOVENDA = {0}",idPedidoVenda) : string.Empty) +  @"
                                   " + (idItemPedidoVenda       != null ? string.Format(" AND I.IDITEMPEDIDOVENDA = {0}", idItemPedidoVenda) : string.Empty) + @"
                             ORDER BY I.IDITEMPEDIDOVENDA";

            // The paging clause uses the LIMIT offset, count form. With startRowIndex 20 and
            // maximumRows 10, the query skips the first 20 rows in IDITEMPEDIDOVENDA order and
            // returns at most 10. The defaults, 0 and 900000, return effectively all rows.
            return await base.SelectAsync<ItemPedidoVenda>(sql, null, string.Format("LIMIT {0}, {1}", startRowIndex, maximumRows));
        }

        /// <summary>
        /// Blocking counterpart of GetItemPedidoVendaAsync. The SQL text is duplicated, so a column
        /// added to one query must also be added to the other for both to fill ItemPedidoVenda the
        /// same way.
        /// </summary>
        public List<ItemPedidoVenda> GetItemPedidoVenda(long? idPedidoVenda = null, long? idItemPedidoVenda = null, int startRowIndex = 0, int maximumRows = 900000)
        {
            string sql = @"SELECT I.IDITEMPEDIDOVENDA AS IDITEMPEDIDOVENDA,
                                   I.IDPEDIDOVENDA AS IDPEDIDOVENDA,
                                   I.IDPRODUTO AS IDPRODUTO,
                                   COALESCE(P.IDPRODUTOSUPERIOR, 0) AS IDPRODUTOSUPERIOR, 
                                   P.DESCRICAO AS PRODUTO,
                                   CP.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO,
                                   CP.DESCRICAO AS CLASSEDEPRODUTO,
                                   I.IDITEMTABELADEPRECO AS IDITEMTABELADEPRECO,
                                   I.VALORUNITARIO AS VALORUNITARIO,
                                   I.DOSE AS DOSE,
                                   I.AREAPEDIDO AS AREAPEDIDO,
                                   I.NUMEROAPLICACAO AS NUMEROAPLICACAO,
                                   I.QUANTIDADE AS QUANTIDADE,
                                   I.TOTALSEMDESCONTO AS TOTALSEMDESCONTO,
                                   I.VALORDESCONTO AS VALORDESCONTO,
                                   I.PERCENTUALDESCONTO AS PERCENTUALDESCONTO,
                                   I.VALORTOTAL AS VALORTOTAL,
                                   I.MARGEM AS MARGEM,
                                   I.COMISSAO AS COMISSAO,
                                   I.VALORUNITARIOPRODUTO AS VALORUNITARIOPRODUTO,

                                   I.VALORDESCONTOCAMPANHA AS VALORDESCONTOCAMPANHA,
                                   I.PERCENTUALDESCONTOCAMPANHA AS PERCENTUALDESCONTOCAMPANHA,
                                   I.VALORDESCONTOCAMPANHACOMPLEMENTAR AS VALORDESCONTOCAMPANHACOMPLEMENTAR,
                                   I.PERCENTUALDESCONTOCAMPANHACOMPLEMENTAR AS PERCENTUALDESCONTOCAMPANHACOMPLEMENTAR,
                                   COALESCE(I.CAMPANHA, 0) AS CAMPANHA,

                                   I.IDUNIDADEMEDIDAAREA  AS IDUNIDADEMEDIDAAREA,
                                   I.IDUNIDADEMEDIDAVENDA AS IDUNIDADEMEDIDAVENDA,
                                   I.IDUNIDADEMEDIDA AS IDUNIDADEMEDIDA,

                                   UMA.SIGLA AS UNIDADEMEDIDAAREA,                                   
                                   UMV.SIGLA AS UNIDADEMEDIDAVENDA,
                                   UM.SIGLA AS UNIDADEMEDIDA,
                                   COALESCE(I.CUSTOUNITARIO, 0) as CUSTOUNITARIO,
                                   I.VALORACRESCIMO AS VALORACRESCIMO,
                                   I.PERCENTUALACRESCIMO AS PERCENTUALACRESCIMO,
                                   I.DATAENTREGAITEM AS DATAENTREGAITEM,
                                   I.CUSTOUNITARIOBASE,
                                   I.IDCAMPANHA,
                                   I.QUANTIDADEEXCEDENTE,
                                   I.IDCAMPANHAREGRADESCONTO
                              FROM ITEMPEDIDOVENDA I 
                             INNER JOIN UNIDADEDEMEDIDA UMV ON (I.IDUNIDADEMEDIDAVENDA = UMV.IDUNIDADEDEMEDIDA)
                             INNER JOIN UNIDADEDEMEDIDA UMA ON (I.IDUNIDADEMEDIDAAREA = UMA.IDUNIDADEDEMEDIDA)
                             INNER JOIN UNIDADEDEMEDIDA UM ON (I.IDUNIDADEMEDIDA = UM.IDUNIDADEDEMEDIDA)
                             INNER JOIN PRODUTO P ON (I.IDPRODUTO = P.IDPRODUTO)
                             INNER JOIN PRODUTOCLASSE PC ON (P.IDPRODUTO = PC.IDPRODUTO)
                             INNER JOIN CLASSEDEPRODUTO CP ON (PC.IDCLASSEDEPRODUTO = CP.IDCLASSEDEPRODUTO)
                             WHERE 1 = 1 
                                   " + (idPedidoVenda           != null ? string.Format(" AND I.IDPEDIDOVENDA = {0}",idPedidoVenda) : string.Empty) +  @"
                                   " + (idItemPedidoVenda       != null ? string.Format(" AND I.IDITEMPEDIDOVENDA = {0}", idItemPedidoVenda) : string.Empty) + @"
                             ORDER BY I.IDITEMPEDIDOVENDA";

            // Same paging as the async version, through the synchronous Select helper.
            return base.Select<ItemPedidoVenda>(sql, null, string.Format("LIMIT {0}, {1}", startRowIndex, maximumRows));
        }

        /// <summary>
        /// Reports the campaign flag of the payment-condition/price-table pairing currently in
        /// force for the given ids.
        /// </summary>
        public bool IsCampanha(long idCondicaoDePagamento, long idTabelaDePreco)
        {
            // The validity window is compared by date only. A null end date is replaced by today,
            // so open-ended pairings stay valid. Placeholder {0} receives the price table and {1}
            // the payment condition, which is the reverse of the method's parameter order.
            string sql = string.Format(@"SELECT COALESCE(C.CAMPANHA, 0) AS CAMPANHA
                              FROM CONDICAOTABELAPRECO C
                             WHERE C.IDTABELADEPRECO = {0}
                               AND C.IDCONDICAODEPAGAMENTO = {1}
                               AND CURRENT_DATE BETWEEN DATE(C.DATAINICIOVIGENCIA) AND DATE(COALESCE(C.DATAFIMVIGENCIA, CURRENT_DATE))",
                                        idTabelaDePreco, idCondicaoDePagamento
                                      );
            // COALESCE makes a null flag read as 0, which converts to false.
            return base.ExecuteScalar<bool>(sql, null, "");
        }

        /// <summary>
        /// Commission for a surcharge percentage. It finds the band of the given product class
        /// whose VALORINICIAL..VALORFINAL range contains PercentualAcrescimo, under a
        /// payment-condition/price-table pairing that is in force and has its COMISSAO flag set to
        /// 1, with the commission table itself also in force.
        /// </summary>
        public decimal GetComissaoPorAcrescimo(long IDTabelaDePreco, long IDCondicaoDePagamento, long IDClasseDeProduto, decimal PercentualAcrescimo)
        {
            // TIPO <> 0 leaves out type-0 bands, which only the discount lookup in GetComissao can
            // match. BETWEEN is inclusive at both ends, so with bands 0–2 and 2–5 a surcharge of
            // exactly 2 satisfies both rows.
            string sql = string.Format(@"SELECT COMISSAOPEDIDODEVENDAFAIXA.COMISSAO
                              FROM COMISSAOPEDIDODEVENDA 
                             INNER JOIN COMISSAOPEDIDODEVENDAFAIXA USING (IDCOMISSAOPEDIDODEVENDA)
                             INNER JOIN CONDICAOTABELAPRECOCOMISSAOPEDIDODEVENDA USING (IDCOMISSAOPEDIDODEVENDA)
                             INNER JOIN CONDICAOTABELAPRECO ON (CONDICAOTABELAPRECO.IDCONDICAOTABELAPRECO = CONDICAOTABELAPRECOCOMISSAOPEDIDODEVENDA.IDCONDICAOTABELAPRECO)
                             WHERE CURRENT_DATE BETWEEN COMISSAOPEDIDODEVENDA.DATAINICIOVIGENCIA AND COALESCE(COMISSAOPEDIDODEVENDA.DATAFIMVIGENCIA, CURRENT_DATE)
                               AND ? BETWEEN COMISSAOPEDIDODEVENDAFAIXA.VALORINICIAL AND COMISSAOPEDIDODEVENDAFAIXA.VALORFINAL
                               AND COMISSAOPEDIDODEVENDAFAIXA.IDCLASSEDEPRODUTO = {0}
                               AND COMISSAOPEDIDODEVENDAFAIXA.TIPO <> 0
                               AND CONDICAOTABELAPRECO.IDTABELADEPRECO = {1}
                               AND CONDICAOTABELAPRECO.IDCONDICAODEPAGAMENTO = {2}
                               AND CURRENT_DATE BETWEEN CONDICAOTABELAPRECO.DATAINICIOVIGENCIA AND COALESCE(CONDICAOTABELAPRECO.DATAFIMVIGENCIA, CURRENT_DATE)
                               AND COALESCE(CONDICAOTABELAPRECO.COMISSAO, 0) = 1",
                                                IDClasseDeProduto,
                                                IDTabelaDePreco,
                                                IDCondicaoDePagamento
                                            );
            // The surcharge percentage is bound to the single ?, while the three ids are formatted
            // into the text.
            return ExecuteScalar<decimal>(sql, new object[] { PercentualAcrescimo }, "");
        }

        /// <summary>
        /// Deletes one item inside its own transaction. Returns true after the commit, or false
        /// after a rollback when anything throws.
        /// </summary>
        internal bool Excluir(long idItemPedidoVenda)
        {
            this.BeginTransaction();
            try
            {
                // The Delete helper receives the table, the key column and the key value.
                this.Delete("ITEMPEDIDOVENDA", "IDITEMPEDIDOVENDA", idItemPedidoVenda);
                // Commit runs only after Delete returns; an exception from either Delete or Commit
                // goes to the catch.
                this.Commit();

                return true;
            }
            catch(Exception ex)
            {
                // Rolls back first, then reports the exception through DCUtils.EnviaInsights. The
                // exception is not rethrown, so callers see only the false result.
                this.Rollback();
                DCUtils.EnviaInsights(ex);
                return false;
            }
        }

        /// <summary>
        /// Removes every item of one order through RemoverFilhos, keyed by IDPEDIDOVENDA. Commit,
        /// rollback and reporting work the same way as in Excluir.
        /// </summary>
        internal bool ExcluirTodos(long idPedidoVenda)
        {
            this.BeginTransaction();
            try
            {
                this.RemoverFilhos("ITEMPEDIDOVENDA", "IDPEDIDOVENDA", idPedidoVenda);
                this.Commit();

                return true;
            }
            catch (Exception ex)
            {
                // Same handling as Excluir: roll back, report, and return false instead of
                // rethrowing.
                this.Rollback();
                DCUtils.EnviaInsights(ex);
                return false;
            }
        }

        /// <summary>
        /// Product-picker query. It returns products that have a price-table item in force for
        /// idTabelaDePreco, are linked to the current user directly or through their class, and
        /// match the search text. Results are ordered by description and capped at limit rows: 300
        /// by default, no cap when null. The result is optionally passed through the
        /// advance/postponement price rule.
        /// </summary>
        public async Task<List<Produto>> GetProdutos_SeletorAsync(long idTabelaDePreco, long? idProduto, long? idClasseDeProduto, long? idPedidoVenda = null, string descricaoOuCodigo = "", int? limit = 300, bool CalcularAntecipacaoPostecipacao = true)
        {
            // Classes the current user may sell: those assigned to the user directly, united with
            // the classes of products assigned to the user. UNION removes duplicates between the
            // two branches. This text is embedded below only when no class id is passed.
            string sqlClasses = string.Format(@"SELECT CLASSEDEPRODUTO.IDCLASSEDEPRODUTO,
                                                  USUARIOPRODUTO.IDUSUARIO
                                             FROM CLASSEDEPRODUTO
                                            INNER JOIN USUARIOPRODUTO ON(CLASSEDEPRODUTO.IDCLASSEDEPRODUTO = USUARIOPRODUTO.IDCLASSEDEPRODUTO)
                                            WHERE USUARIOPRODUTO.IDUSUARIO = {0}
                                           UNION                                                           
                                           SELECT CLASSEDEPRODUTO.IDCLASSEDEPRODUTO,
                                                  USUARIOPRODUTO.IDUSUARIO
                                             FROM CLASSEDEPRODUTO
                                            INNER JOIN PRODUTOCLASSE ON(CLASSEDEPRODUTO.IDCLASSEDEPRODUTO = PRODUTOCLASSE.IDCLASSEDEPRODUTO)
                                            INNER JOIN USUARIOPRODUTO ON (PRODUTOCLASSE.IDPRODUTO = USUARIOPRODUTO.IDPRODUTO)
                                            WHERE USUARIOPRODUTO.IDUSUARIO = {1}", MobileContext.Instance.getIdUsuario(), MobileContext.Instance.getIdUsuario());

            // Placeholders are {0} the CAMPO_DESCRICAO expression, {1} the price table, {2} an
            // optional join to the order's items, {3} the current user, {4} an optional product
            // filter, {5} an optional exclusion and {6} the class list. {2} and {5} work as a
            // pair: the LEFT JOIN plus "IPV.IDPRODUTO IS NULL" keeps only products without an item
            // in that order, so the picker does not offer a product twice for one order. DISTINCT
            // collapses identical rows from the OR join on USUARIOPRODUTO. Null fraction and
            // presentation quantities default to 1.
            string sql = string.Format(
                                        @"SELECT DISTINCT P.IDPRODUTO AS IDPRODUTO, 
                                           P.IDPRODUTOSUPERIOR AS IDPRODUTOSUPERIOR,
                                           P.CODIGO AS CODIGO,
                                           P.DESCRICAO AS DESCRICAO,
                                           {0} AS DESCRICAOCODIGO, 
                                           CLASSEDEPRODUTO.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO,
                                           CLASSEDEPRODUTO.DESCRICAO AS DESCRICAO_CLASSEDEPRODUTO,
                                           UNIDADEDEMEDIDA.IDUNIDADEDEMEDIDA AS IDUNIDADEDEMEDIDAPADRAO,
                                           UNIDADEDEMEDIDA.SIGLA AS UNIDADEDEMEDIDAPADRAO,
                                           UMVENDA.IDUNIDADEDEMEDIDA AS IDUNIDADEDEMEDIDAVENDA,
                                           UMVENDA.SIGLA AS UNIDADEDEMEDIDAVENDA,
                                           COALESCE(ITEMTABELADEPRECO.PRECO, 0) AS PRECO,
                                           ITEMTABELADEPRECO.IDITEMTABELADEPRECO,
                                           ITEMTABELADEPRECO.CUSTOUNITARIO,
                                           COALESCE(P.QUANTIDADEFRACAO, 1) AS QUANTIDADEFRACAO, 
                                           COALESCE(P.QUANTIDADEAPRESENTACAO, 1) AS QUANTIDADEAPRESENTACAO
                              FROM PRODUTO AS P
                             INNER JOIN ITEMTABELADEPRECO ON (P.IDPRODUTO = ITEMTABELADEPRECO.IDPRODUTO
                                                         AND CURRENT_DATE BETWEEN DATE(ITEMTABELADEPRECO.DATAINICIOVIGENCIA) AND DATE(COALESCE(ITEMTABELADEPRECO.DATAFIMVIGENCIA, CURRENT_DATE))
                                                         AND ITEMTABELADEPRECO.IDTABELADEPRECO = {1})
                             INNER JOIN PRODUTOCLASSE ON (P.IDPRODUTO = PRODUTOCLASSE.IDPRODUTO)
                             INNER JOIN USUARIOPRODUTO ON USUARIOPRODUTO.IDPRODUTO = PRODUTOCLASSE.IDPRODUTO 
                                                       OR USUARIOPRODUTO.IDCLASSEDEPRODUTO = PRODUTOCLASSE.IDCLASSEDEPRODUTO
                             INNER JOIN CLASSEDEPRODUTO ON (PRODUTOCLASSE.IDCLASSEDEPRODUTO = CLASSEDEPRODUTO.IDCLASSEDEPRODUTO) 
                             INNER JOIN UNIDADEDEMEDIDA ON (P.IDUNIDADEDEMEDIDA = UNIDADEDEMEDIDA.IDUNIDADEDEMEDIDA)
                             INNER JOIN UNIDADEDEMEDIDA UMVENDA ON (P.IDUNIDADEDEMEDIDAVENDA = UMVENDA.IDUNIDADEDEMEDIDA)
                              {2}
                             WHERE USUARIOPRODUTO.IDUSUARIO = {3}
                                   {4}
                                   {5}
                               AND (UPPER(P.CODIGO) LIKE '%' || ? || '%' OR UPPER(P.DESCRICAO) LIKE '%' || ? || '%')
                               AND CLASSEDEPRODUTO.IDCLASSEDEPRODUTO IN ({6})
                             ORDER BY P.DESCRICAO", CAMPO_DESCRICAO
                                                    , idTabelaDePreco
                                                    , idPedidoVenda != null ? string.Format("LEFT JOIN ITEMPEDIDOVENDA IPV ON (IPV.IDPRODUTO = P.IDPRODUTO AND IPV.IDPEDIDOVENDA = {0})", idPedidoVenda.Value) : string.Empty
                                                    , MobileContext.Instance.getIdUsuario()
                                                    , idProduto != null ? string.Format(" AND P.IDPRODUTO = {0}", idProduto) : string.Empty
                                                    , idPedidoVenda != null ? " AND IPV.IDPRODUTO IS NULL" : string.Empty
                                                    , idClasseDeProduto != null ? idClasseDeProduto.Value.ToString() : string.Format(@"
                                                                                                                                                  SELECT DISTINCT CLASSEDEPRODUTO.IDCLASSEDEPRODUTO
                                                                                                                                                     FROM ({0}) AS CLASSESDISPONIVEIS
                                                                                                                                                       INNER JOIN PRODUTOCLASSE ON (CLASSESDISPONIVEIS.IDCLASSEDEPRODUTO = PRODUTOCLASSE.IDCLASSEDEPRODUTO)
                                                                                                                                                       INNER JOIN CLASSEDEPRODUTO ON (PRODUTOCLASSE.IDCLASSEDEPRODUTO = CLASSEDEPRODUTO.IDCLASSEDEPRODUTO)
                                                                                                                                                       INNER JOIN ITEMTABELADEPRECO ON (PRODUTOCLASSE.IDPRODUTO = ITEMTABELADEPRECO.IDPRODUTO)
                                                                                                                                                  WHERE ITEMTABELADEPRECO.IDTABELADEPRECO = {1}", sqlClasses, idTabelaDePreco)
                                               );


            // The same search text is bound to both ? marks, once for the code and once for the
            // description. A null or empty search becomes '%' || '' || '%', which matches any
            // non-null value. The LIMIT clause is omitted entirely when limit is null.
            var lProdutosRetorno = await SelectAsync<Produto>(sql, new object[] { descricaoOuCodigo ?? string.Empty, descricaoOuCodigo ?? string.Empty }, limit != null ? string.Format("LIMIT {0}", limit.Value) : string.Empty);

            // When the flag is true, the loaded list is handed to
            // RegraPedidoVendaProduto.AplicarCalculoAntecipacaoPostergacaoPreco before it is
            // returned, so any change that rule makes to the listed products is what the caller
            // receives. Pass false to get the rows exactly as read.
            if (CalcularAntecipacaoPostecipacao)
            {
                RegraPedidoVendaProduto.AplicarCalculoAntecipacaoPostergacaoPreco(lProdutosRetorno);
            }

            return lProdutosRetorno;
        }

        /// <summary>
        /// Lists product classes the current user may sell, using the same two-branch rule as the
        /// product picker, that have at least one product item on the given price table. Results
        /// are filtered by a case-insensitive fragment of the class description.
        /// </summary>
        public async Task<List<ClasseProduto>> GetClassesDeProdutoPorTabelaDePrecoAsync(long IDTabelaDePreco, string descricao, int? limit = null)
        {
            // Same user-class union as in GetProdutos_SeletorAsync, with the user id formatted
            // into both branches.
            string sqlClasses = string.Format(@"SELECT CLASSEDEPRODUTO.IDCLASSEDEPRODUTO,
                                                  USUARIOPRODUTO.IDUSUARIO
                                             FROM CLASSEDEPRODUTO
                                            INNER JOIN USUARIOPRODUTO ON (CLASSEDEPRODUTO.IDCLASSEDEPRODUTO = USUARIOPRODUTO.IDCLASSEDEPRODUTO)
                                            WHERE USUARIOPRODUTO.IDUSUARIO = {0}                                          
                                           UNION                                          
                                           SELECT CLASSEDEPRODUTO.IDCLASSEDEPRODUTO,
                                                  USUARIOPRODUTO.IDUSUARIO
                                             FROM CLASSEDEPRODUTO
                                            INNER JOIN PRODUTOCLASSE ON (CLASSEDEPRODUTO.IDCLASSEDEPRODUTO = PRODUTOCLASSE.IDCLASSEDEPRODUTO)
                                            INNER JOIN USUARIOPRODUTO ON (PRODUTOCLASSE.IDPRODUTO = USUARIOPRODUTO.IDPRODUTO)
                                            WHERE USUARIOPRODUTO.IDUSUARIO = {1}", MobileContext.Instance.getIdUsuario(), MobileContext.Instance.getIdUsuario());

            // The derived table supplies the allowed class ids. Joining through PRODUTOCLASSE and
            // ITEMTABELADEPRECO keeps only classes with a product on the table, and DISTINCT
            // removes the repeats caused by several such products. UPPER on both sides makes "abc"
            // match "ABC".
            string sql = string.Format(@"SELECT DISTINCT CLASSEDEPRODUTO.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO,
                                            CLASSEDEPRODUTO.DESCRICAO AS DESCRICAO
                              FROM ({0}) AS CLASSESDISPONIVEIS
                             INNER JOIN PRODUTOCLASSE ON (CLASSESDISPONIVEIS.IDCLASSEDEPRODUTO = PRODUTOCLASSE.IDCLASSEDEPRODUTO)
                             INNER JOIN CLASSEDEPRODUTO ON (PRODUTOCLASSE.IDCLASSEDEPRODUTO = CLASSEDEPRODUTO.IDCLASSEDEPRODUTO)
                             INNER JOIN ITEMTABELADEPRECO ON (PRODUTOCLASSE.IDPRODUTO = ITEMTABELADEPRECO.IDPRODUTO)
                             WHERE ITEMTABELADEPRECO.IDTABELADEPRECO = {1}
                               AND UPPER(CLASSEDEPRODUTO.DESCRICAO) LIKE UPPER('%' || ? || '%')", sqlClasses, IDTabelaDePreco);

            // A null description becomes empty and so matches every class; a null limit leaves the
            // query unbounded.
            return await SelectAsync<ClasseProduto>(sql, new object[] { descricao ?? string.Empty }, limit != null ? string.Format("LIMIT {0}", limit.Value) : string.Empty);
        }

        /// <summary>
        /// Inserts or updates one item and returns true when the database helper reports a result
        /// above zero.
        /// </summary>
        public bool Salvar(ItemPedidoVenda itemPedidoVenda)
        {
            List<object> lParametros = new List<object>();
            string sql = null;

            // An id of -1 is taken as unsaved without querying. Any other id is updated when a row
            // with that id exists, and inserted under a newly generated id otherwise.
            DCTipoOperacao tipoOperacao = this.ExisteItemPedidoVenda(itemPedidoVenda.idItemPedidoVenda) ? DCTipoOperacao.Update : DCTipoOperacao.Insert;

            if (tipoOperacao == DCTipoOperacao.Insert)
            {
                // The generated id is written back into the object. After a successful insert the
                // caller holds the stored key, and a second Salvar with the same object takes the
                // update path.
                itemPedidoVenda.idItemPedidoVenda = DralaTra.getInstance().getNextID("ITEMPEDIDOVENDA");
            }

            switch (tipoOperacao)
            {
                case DCTipoOperacao.Insert:
                    {
                        // Values are bound by position, so the column list here and the parameter
                        // additions below must stay in the same order; inserting a column means
                        // adding its value at the matching place.
                        sql = @"INSERT
                              INTO ITEMPEDIDOVENDA (IDITEMPEDIDOVENDA, 
                                                    IDPEDIDOVENDA, 
                                                    IDPRODUTO, 
                                                    IDITEMTABELADEPRECO, 
                                                    VALORUNITARIO, 
                                                    DOSE, 
                                                    AREAPEDIDO, 
                                                    NUMEROAPLICACAO, 
                                                    QUANTIDADE, 
                                                    TOTALSEMDESCONTO, 
                                                    VALORDESCONTO, 
                                                    PERCENTUALDESCONTO, 
                                                    VALORTOTAL, 
                                                    MARGEM, 
                                                    COMISSAO, 
                                                    IDUNIDADEMEDIDAAREA, 
                                                    IDUNIDADEMEDIDAVENDA, 
                                                    IDUNIDADEMEDIDA,
                                                    VALORDESCONTOCAMPANHA, 
                                                    PERCENTUALDESCONTOCAMPANHA, 
                                                    VALORDESCONTOCAMPANHACOMPLEMENTAR, 
                                                    PERCENTUALDESCONTOCAMPANHACOMPLEMENTAR, 
                                                    CAMPANHA, 
                                                    VALORUNITARIOPRODUTO,
                                                    CUSTOUNITARIO,
                                                    VALORACRESCIMO,
                                                    PERCENTUALACRESCIMO,
                                                    DATAENTREGAITEM,
                                                    CUSTOUNITARIOBASE,
                                                    IDCAMPANHA,
                                                    QUANTIDADEEXCEDENTE,
                                                    IDCAMPANHAREGRADESCONTO)
                            VALUES (?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)";

                        // The id comes first, matching IDITEMPEDIDOVENDA at the head of the column
                        // list.
                        lParametros.Add(itemPedidoVenda.idItemPedidoVenda);
                        lParametros.Add(itemPedidoVenda.idPedidoVenda);
                        lParametros.Add(itemPedidoVenda.idProduto);
                        lParametros.Add(itemPedidoVenda.idItemTabelaDePreco);
                        lParametros.Add(itemPedidoVenda.valorUnitario);
                        lParametros.Add(itemPedidoVenda.dose);
                        lParametros.Add(itemPedidoVenda.areaPedido);
                        lParametros.Add(itemPedidoVenda.numeroAplicacao);
                        lParametros.Add(itemPedidoVenda.quantidade);
                        lParametros.Add(itemPedidoVenda.totalSemDesconto);
                        lParametros.Add(itemPedidoVenda.valorDesconto);
                        lParametros.Add(itemPedidoVenda.percentualDesconto);
                        lParametros.Add(itemPedidoVenda.valorTotal);
                        lParametros.Add(itemPedidoVenda.margem);
                        lParametros.Add(itemPedidoVenda.comissao);
                        lParametros.Add(itemPedidoVenda.idUnidadeMedidaArea);
                        lParametros.Add(itemPedidoVenda.idUnidadeMedidaVenda);
                        lParametros.Add(itemPedidoVenda.idUnidadeMedida);
                        lParametros.Add(itemPedidoVenda.valorDescontoCampanha);
                        lParametros.Add(itemPedidoVenda.percentualDescontoCampanha);
                        lParametros.Add(itemPedidoVenda.valorDescontoCampanhaComplementar);
                        lParametros.Add(itemPedidoVenda.percentualDescontoCampanhaComplementar);
                        lParametros.Add(itemPedidoVenda.campanha);
                        lParametros.Add(itemPedidoVenda.valorUnitarioProduto);
                        lParametros.Add(itemPedidoVenda.CustoUnitario);
                        lParametros.Add(itemPedidoVenda.ValorAcrescimo);
                        lParametros.Add(itemPedidoVenda.PercentualAcrescimo);
                        lParametros.Add(itemPedidoVenda.DataEntregaItem);
                        lParametros.Add(itemPedidoVenda.CustoUnitarioBase);
                        lParametros.Add(itemPedidoVenda.IDCampanha);
                        lParametros.Add(itemPedidoVenda.QuantidadeExcedente);
                        lParametros.Add(itemPedidoVenda.IDCampanhaRegraDesconto);

                        // Both flag arguments of Insert are passed as true, and a returned value
                        // above zero counts as success.
                        return this.Insert(sql, lParametros.ToArray(), true, true) > 0;

                    }
                case DCTipoOperacao.Update:
                    {

                        // The SET order matches the parameters added below, and the key comes last
                        // for the WHERE clause. IDITEMPEDIDOVENDA itself is never changed here.
                        sql = @"UPDATE ITEMPEDIDOVENDA 
                               SET IDPEDIDOVENDA = ?,
                                   IDPRODUTO = ?,
                                   IDITEMTABELADEPRECO = ?,
                                   VALORUNITARIO = ?,
                                   DOSE = ?,
                                   AREAPEDIDO = ?,
                                   NUMEROAPLICACAO = ?,
                                   QUANTIDADE = ?,
                                   TOTALSEMDESCONTO = ?,
                                   VALORDESCONTO = ?,
                                   PERCENTUALDESCONTO = ?,
                                   VALORTOTAL = ?,
                                   MARGEM = ?,
                                   COMISSAO = ?,
                                   IDUNIDADEMEDIDAAREA  = ?,
                                   IDUNIDADEMEDIDAVENDA = ?,
                                   IDUNIDADEMEDIDA = ?,
                                   VALORDESCONTOCAMPANHA = ?,
                                   PERCENTUALDESCONTOCAMPANHA = ?,
                                   VALORDESCONTOCAMPANHACOMPLEMENTAR = ?,
                                   PERCENTUALDESCONTOCAMPANHACOMPLEMENTAR = ?,
                                   CAMPANHA = ?,
                                   VALORUNITARIOPRODUTO = ?,
                                   CUSTOUNITARIO = ?,
                                   VALORACRESCIMO = ?,
                                   PERCENTUALACRESCIMO = ?,
                                   DATAENTREGAITEM = ?,
                                   CUSTOUNITARIOBASE = ?,
                                   IDCAMPANHA = ?,
                                   QUANTIDADEEXCEDENTE = ?,
                                   IDCAMPANHAREGRADESCONTO = ?
                             WHERE IDITEMPEDIDOVENDA = ?";

                        // Unlike the insert list, this one starts with the order id, because the
                        // item id is bound only at the end.
                        lParametros.Add(itemPedidoVenda.idPedidoVenda);
                        lParametros.Add(itemPedidoVenda.idProduto);
                        lParametros.Add(itemPedidoVenda.idItemTabelaDePreco);
                        lParametros.Add(itemPedidoVenda.valorUnitario);
                        lParametros.Add(itemPedidoVenda.dose);
                        lParametros.Add(itemPedidoVenda.areaPedido);
                        lParametros.Add(itemPedidoVenda.numeroAplicacao);
                        lParametros.Add(itemPedidoVenda.quantidade);
                        lParametros.Add(itemPedidoVenda.totalSemDesconto);
                        lParametros.Add(itemPedidoVenda.valorDesconto);
                        lParametros.Add(itemPedidoVenda.percentualDesconto);
                        lParametros.Add(itemPedidoVenda.valorTotal);
                        lParametros.Add(itemPedidoVenda.margem);
                        lParametros.Add(itemPedidoVenda.comissao);
                        lParametros.Add(itemPedidoVenda.idUnidadeMedidaArea);
                        lParametros.Add(itemPedidoVenda.idUnidadeMedidaVenda);
                        lParametros.Add(itemPedidoVenda.idUnidadeMedida);
                        lParametros.Add(itemPedidoVenda.valorDescontoCampanha);
                        lParametros.Add(itemPedidoVenda.percentualDescontoCampanha);
                        lParametros.Add(itemPedidoVenda.valorDescontoCampanhaComplementar);
                        lParametros.Add(itemPedidoVenda.percentualDescontoCampanhaComplementar);
                        lParametros.Add(itemPedidoVenda.campanha);
                        lParametros.Add(itemPedidoVenda.valorUnitarioProduto);
                        lParametros.Add(itemPedidoVenda.CustoUnitario);
                        lParametros.Add(itemPedidoVenda.ValorAcrescimo);
                        lParametros.Add(itemPedidoVenda.PercentualAcrescimo);
                        lParametros.Add(itemPedidoVenda.DataEntregaItem);
                        lParametros.Add(itemPedidoVenda.CustoUnitarioBase);
                        lParametros.Add(itemPedidoVenda.IDCampanha);
                        lParametros.Add(itemPedidoVenda.QuantidadeExcedente);
                        lParametros.Add(itemPedidoVenda.IDCampanhaRegraDesconto);
                        // The item id goes last, bound to WHERE IDITEMPEDIDOVENDA = ?.
                        lParametros.Add(itemPedidoVenda.idItemPedidoVenda);

                        // The parameters go in as the List itself, not as an array as with Insert;
                        // a value of zero from Execute yields false.
                        return this.Execute(sql, lParametros, true) > 0;
                    }
                default: return false;
            }
        }

        /// <summary>
        /// Sums the potential values of all technology-level rows of one crop season for one
        /// product class.
        /// </summary>
        public PotencialCustoPedidoVenda GetPotencial(long IDSafra, long IDClasseDeProduto)
        {
            // Grouping by the two filtered keys yields at most one row, and null values add 0 to
            // the sum.
            string sql = string.Format(@"SELECT PNT.IDSAFRA AS IDSAFRA,
                                   CPPNT.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO,
                                   SUM(COALESCE(CPPNT.VALOR, 0)) AS VALOR
                              FROM POTENCIALNIVELTECNOLOGICO PNT
                             INNER JOIN CLASSEDEPRODUTOPOTENCIALNIVELTECNOLOGICO CPPNT ON (PNT.IDPOTENCIALNIVELTECNOLOGICO = CPPNT.IDPOTENCIALNIVELTECNOLOGICO)
                             WHERE PNT.IDSAFRA = {0} 
                               AND CPPNT.IDCLASSEDEPRODUTO = {1}
                             GROUP BY PNT.IDSAFRA, CPPNT.IDCLASSEDEPRODUTO",
                                    IDSafra, IDClasseDeProduto);

            // FirstOrDefault gives that single row, or the type's default when nothing matches.
            return this.Select<PotencialCustoPedidoVenda>(sql).FirstOrDefault();
        }

        /// <summary>
        /// Commission for a discount percentage. It is the same band lookup as
        /// GetComissaoPorAcrescimo, but it excludes type-1 bands and adds an extra check on type-0
        /// bands.
        /// </summary>
        public decimal GetComissao(long idTabelaDePreco, long idCondicaoDePagamento, long idClasseDeProduto, decimal percentualDesconto)
        {
            // TIPO <> 1 already removes type 1, so the CASE in effect drops only type-0 bands
            // whose VALORFINAL is zero or negative. For example, a type-0 band 0–0 is ignored, so
            // a discount of exactly 0 cannot match it, while bands of other types pass whatever
            // their bounds.
            string sql = string.Format(@"SELECT COMISSAOPEDIDODEVENDAFAIXA.COMISSAO
                              FROM COMISSAOPEDIDODEVENDA 
                             INNER JOIN COMISSAOPEDIDODEVENDAFAIXA USING (IDCOMISSAOPEDIDODEVENDA)
                             INNER JOIN CONDICAOTABELAPRECOCOMISSAOPEDIDODEVENDA USING (IDCOMISSAOPEDIDODEVENDA)
                             INNER JOIN CONDICAOTABELAPRECO ON (CONDICAOTABELAPRECO.IDCONDICAOTABELAPRECO = CONDICAOTABELAPRECOCOMISSAOPEDIDODEVENDA.IDCONDICAOTABELAPRECO)
                             WHERE CURRENT_DATE BETWEEN COMISSAOPEDIDODEVENDA.DATAINICIOVIGENCIA AND COALESCE(COMISSAOPEDIDODEVENDA.DATAFIMVIGENCIA, CURRENT_DATE)
                               AND ? BETWEEN COMISSAOPEDIDODEVENDAFAIXA.VALORINICIAL AND COMISSAOPEDIDODEVENDAFAIXA.VALORFINAL
                               AND COMISSAOPEDIDODEVENDAFAIXA.IDCLASSEDEPRODUTO = {0}
                               AND COMISSAOPEDIDODEVENDAFAIXA.TIPO <> 1
                               AND CONDICAOTABELAPRECO.IDTABELADEPRECO = {1}
                               AND CONDICAOTABELAPRECO.IDCONDICAODEPAGAMENTO = {2}
                               AND CURRENT_DATE BETWEEN CONDICAOTABELAPRECO.DATAINICIOVIGENCIA AND COALESCE(CONDICAOTABELAPRECO.DATAFIMVIGENCIA, CURRENT_DATE)
                               AND COALESCE(CONDICAOTABELAPRECO.COMISSAO, 0) = 1
                               AND (CASE WHEN (COMISSAOPEDIDODEVENDAFAIXA.TIPO = 0 OR COMISSAOPEDIDODEVENDAFAIXA.TIPO = 1) AND COMISSAOPEDIDODEVENDAFAIXA.VALORFINAL <= 0 THEN
                                   0 ELSE 1 END) = 1",
                                                idClasseDeProduto,
                                                idTabelaDePreco,
                                                idCondicaoDePagamento
                                            );
            // The discount percentage is bound to the single ?, and the ids are formatted into the
            // text.
            return this.ExecuteScalar<decimal>(sql, new object[] { percentualDesconto }, "");
        }

        /// <summary>
        /// Duplicate-product check: returns true when the order already has a different item, whose
        /// id is not idItemPedidoVenda, with the same product. Passing the item's own id lets an
        /// existing item be saved again without matching itself. Passing -1, which no stored item
        /// uses, compares against every item.
        /// </summary>
        public bool ExisteItemPedidoVenda(long idPedidoVenda, long idItemPedidoVenda, long idProduto)
        {
            int iRetorno = ExecuteScalar<int>(@"SELECT 1 
                                          FROM ITEMPEDIDOVENDA 
                                         WHERE IDPEDIDOVENDA = ?
                                           AND IDITEMPEDIDOVENDA <> ?
                                           AND IDPRODUTO = ?", new object[] { idPedidoVenda, idItemPedidoVenda, idProduto}, "");

            // SELECT 1 produces 1 for a matching row, so a value above 0 means at least one other
            // item already holds the product.
            return iRetorno > 0;
        }

        /// <summary>
        /// Counts the items of one order, with the order id bound as a parameter.
        /// </summary>
        public int GetQuantidadeItensNoPedidoVenda(long idPedidoVenda)
        {
            return ExecuteScalar<int>("SELECT COUNT(1) FROM ITEMPEDIDOVENDA WHERE IDPEDIDOVENDA = ?", idPedidoVenda);
        }

        #region Métodos Privados
        /// <summary>
        /// Used by Salvar to choose between insert and update.
        /// </summary>
        private  bool ExisteItemPedidoVenda(long idItemPedidoVenda)
        {
            // -1 marks an item that was never stored, so the database is not queried.
            if (idItemPedidoVenda == -1)
            {
                return false;
            }

            // The COUNT is read as decimal and compared with zero; 1 or more means the row exists.
            return ExecuteScalar<decimal>("SELECT COUNT(1) FROM ITEMPEDIDOVENDA WHERE IDITEMPEDIDOVENDA = ?", idItemPedidoVenda) > 0;
        }

        /// <summary>
        /// Current unit price of one price-table item. A null price reads as 0 because of the
        /// COALESCE.
        /// </summary>
        public decimal GetValorTabelaProduto(long idItemTabelaDePreco)
        {
            string sql = @"SELECT COALESCE(ITEMTABELADEPRECO.PRECO, 0) AS VALORUNITARIO
                             FROM ITEMTABELADEPRECO
                            WHERE IDITEMTABELADEPRECO = ?";

            // The price-table item id is bound to the single ?.
            return ExecuteScalar<decimal>(sql, idItemTabelaDePreco);
        }
        #endregion

    }
}
