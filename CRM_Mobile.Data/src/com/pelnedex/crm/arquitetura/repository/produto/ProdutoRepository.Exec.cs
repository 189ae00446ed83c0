/*
 * Builds SQL text and positional parameter lists for product queries, then runs them through
 * Select, SelectAsync, ExecuteScalar and Execute. The user and branch ids come from MobileContext.
 * The first method chooses between two queries based on VendedorVendeProdutoSemPreco. One lists
 * products assigned to the user directly or through a product class; the other also requires a
 * price table item valid today for the given payment condition, reachable from the user through
 * user, region, branch or location links. The remaining methods read, page, count and clear
 * TEMP_PRODUTO, and the async wrappers run the synchronous query on the thread pool.
 */
using System;
using System.Collections.Generic;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using System.Threading.Tasks;
using com.pelnedex.crm.domain.produto;

namespace com.pelnedex.crm.arquitetura.repository.produto
{
    public partial class ProdutoRepository
    {
        /// <summary>
        /// Busca os produtos do usuario com tabela de preço vigente
        /// via condição de pagamento
        /// </summary>
        public List<Produto> findProdutoPorUsuarioComTabelaDePrecoVigenteViaCondicaoDePagamento(long IDCondicaoDePagamento, DateTime dataInicioAtendimento)
        {

            //Parametros do select
            List<object> args = new List<object>();
            // Default description column; it stays in use unless the parameter below reads "1".
            string campoDescricao = "P.DESCRICAO";
            // Any exception while reading the parameter is swallowed, so the plain description is
            // used. A null parameter value is treated as "0" through the ?? operator.
            try
            {
                // Example: with the parameter set to "1", code ABC and description Soja come back
                // as "ABC - Soja", since || is SQL string concatenation.
                if ("1".Equals(DCParametro.getParameterValue("EXIBIR_CODIGO_DESCRICAO_PRODUTO") ?? "0"))
                {
                    campoDescricao = "P.CODIGO || ' - ' || P.DESCRICAO";
                }
            }
            catch { }

            // The SQL is assembled with AppendFormat, so {0} placeholders are filled from
            // campoDescricao. Braces inside the argument itself are not interpreted.
            System.Text.StringBuilder query = new System.Text.StringBuilder();

            // When this returns true, the payment condition is ignored and no price table is
            // required. Otherwise only products with a price valid today for IDCondicaoDePagamento
            // are returned.
            if (VendedorVendeProdutoSemPreco(dataInicioAtendimento))
            {
                // Union of two halves. The first half takes USUARIOPRODUTO rows tied to one
                // product, and the left joins keep products that have no class, which then get
                // null class fields. The second half expands rows that assign a whole class
                // (IDPRODUTO null) into every product of that class, but drops products that also
                // have a direct USUARIOPRODUTO row for the same user (UP1 null). That way each
                // product's commission comes from its direct row. UNION removes rows that are
                // identical in every column. A null end of validity means open-ended, a null ATIVO
                // counts as active, and units with sigla 'N/A' are excluded.
                query.AppendFormat(
                @"SELECT DISTINCT CDP.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO, 
                                  CDP.DESCRICAO AS DESCRICAO_CLASSEDEPRODUTO, 
                                  P.IDPRODUTO AS IDPRODUTO, 
                                  P.CODIGO AS CODIGO, 
                                  {0} AS DESCRICAO, 
                                  P.IDUNIDADEDEMEDIDAVENDA AS IDUNIDADEDEMEDIDAVENDA, 
                                  UM.SIGLA AS SIGLA, 
                                  P.REQUERSAFRA AS REQUERSAFRA, 
                                  UP.COMISSAO AS COMISSAO,  
                                  COALESCE(P.PESO,0) AS PESO, 
                                  COALESCE(P.QUANTIDADEFRACAO, 1) AS QUANTIDADEFRACAO, 
                                  COALESCE(P.QUANTIDADEAPRESENTACAO, 1) AS QUANTIDADEAPRESENTACAO,
                                  COALESCE(P.INDUSTRIALIZADO, 0) = 1 AS INDUSTRIALIZADO
                    FROM USUARIOPRODUTO UP 
                    LEFT JOIN PRODUTOCLASSE PC USING(IDPRODUTO)
                    LEFT JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                   INNER JOIN PRODUTO P USING(IDPRODUTO)
                   INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDAVENDA
                   WHERE UM.SIGLA <> 'N/A' 
                     AND CURRENT_DATE BETWEEN UP.DATAINICIOVIGENCIA AND COALESCE(UP.DATAFIMVIGENCIA, CURRENT_DATE)
                     AND UP.IDUSUARIO = ?
                     AND COALESCE(P.ATIVO, 1) = 1
                  UNION
                  SELECT DISTINCT CDP.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO, 
                                  CDP.DESCRICAO AS DESCRICAO_CLASSEDEPRODUTO, 
                                  P.IDPRODUTO AS IDPRODUTO, 
                                  P.CODIGO AS CODIGO, 
                                  {0} AS DESCRICAO, 
                                  P.IDUNIDADEDEMEDIDAVENDA AS IDUNIDADEDEMEDIDAVENDA, 
                                  UM.SIGLA AS SIGLA, 
                                  P.REQUERSAFRA AS REQUERSAFRA, 
                                  UP.COMISSAO AS COMISSAO,  
                                  COALESCE(P.PESO,0) AS PESO, 
                                  COALESCE(P.QUANTIDADEFRACAO, 1) AS QUANTIDADEFRACAO, 
                                  COALESCE(P.QUANTIDADEAPRESENTACAO, 1) AS QUANTIDADEAPRESENTACAO,
                                  COALESCE(P.INDUSTRIALIZADO, 0) = 1 AS INDUSTRIALIZADO
                    FROM USUARIOPRODUTO UP
                   INNER JOIN PRODUTOCLASSE PC ON UP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                              AND UP.IDPRODUTO IS NULL
                   INNER JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                   INNER JOIN PRODUTO P ON P.IDPRODUTO = PC.IDPRODUTO
                   INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDAVENDA
                    LEFT JOIN USUARIOPRODUTO UP1 ON UP1.IDPRODUTO = P.IDPRODUTO
                                                AND UP1.IDUSUARIO = UP.IDUSUARIO
                   WHERE UM.SIGLA <> 'N/A' 
                     AND CURRENT_DATE BETWEEN DATE(UP.DATAINICIOVIGENCIA) AND DATE(COALESCE(UP.DATAFIMVIGENCIA, CURRENT_DATE))
                     AND UP.IDUSUARIO = ?                    
                     AND COALESCE(P.ATIVO, 1) = 1
                     AND UP1.IDUSUARIOPRODUTO IS NULL
                     AND COALESCE(CDP.ATIVO, 1) = 1", campoDescricao);

                // Exactly two placeholders, one per half of the union, and both take the logged-in
                // user's id.
                args.Add(MobileContext.Instance.getIdUsuario());
                args.Add(MobileContext.Instance.getIdUsuario());
            }
            else
            {
                // Products assigned to the user, either directly or through a class by the OR in
                // the PRODUTOCLASSE join, are kept only if they appear in the TPV subquery. TPV
                // lists products with an item in a price table valid today, linked through a
                // CONDICAOTABELAPRECO valid today to the given payment condition. That link must
                // also be reachable by one of six routes: directly to the user, through the user's
                // region, through the current branch, through a location of the user, through a
                // location in one of the user's regions, or through a location whose city is in
                // one of the user's regions. The item's own validity is checked in the join on
                // CONDICAODEPAGAMENTO, whose alias CDP only applies inside the subquery. The outer
                // CDP is the product class, left joined so an inactive class gives null class
                // fields instead of dropping the product. A product in two classes yields two
                // rows.
                query.AppendFormat(
                @"SELECT DISTINCT CDP.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO, 
                                  CDP.DESCRICAO AS DESCRICAO_CLASSEDEPRODUTO, 
                                  P.IDPRODUTO AS IDPRODUTO, 
                                  P.CODIGO AS CODIGO, 
                                  {0} AS DESCRICAO, 
                                  P.IDUNIDADEDEMEDIDAVENDA AS IDUNIDADEDEMEDIDAVENDA, 
                                  UM.SIGLA AS SIGLA, 
                                  P.REQUERSAFRA AS REQUERSAFRA, 
                                  UP.COMISSAO AS COMISSAO,  
                                  COALESCE(P.PESO,0) AS PESO, 
                                  COALESCE(P.QUANTIDADEFRACAO, 1) AS QUANTIDADEFRACAO, 
                                  COALESCE(P.QUANTIDADEAPRESENTACAO, 1) AS QUANTIDADEAPRESENTACAO,
                                  COALESCE(P.INDUSTRIALIZADO, 0) = 1 AS INDUSTRIALIZADO                
                    FROM USUARIOPRODUTO UP
                     INNER JOIN PRODUTOCLASSE PC ON (UP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO AND UP.IDPRODUTO IS NULL) OR (UP.IDPRODUTO = PC.IDPRODUTO)
                     INNER JOIN PRODUTO P ON P.IDPRODUTO = PC.IDPRODUTO AND COALESCE(P.ATIVO, 1) = 1
                     INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDAVENDA AND UM.SIGLA <> 'N/A' 
                      LEFT JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO AND COALESCE(CDP.ATIVO, 1) = 1
                                                   
                   INNER JOIN (SELECT DISTINCT ITP.IDPRODUTO
                                 FROM ITEMTABELADEPRECO ITP
                                INNER JOIN TABELADEPRECO TP ON (ITP.IDTABELADEPRECO = TP.IDTABELADEPRECO
                                                            AND CURRENT_DATE BETWEEN  DATE(TP.DATAINICIOVIGENCIA) AND  DATE(COALESCE(TP.DATAFIMVIGENCIA, CURRENT_DATE)))
                                                            
                                INNER JOIN CONDICAOTABELAPRECO CTP ON (TP.IDTABELADEPRECO = CTP.IDTABELADEPRECO
                                                                  AND CURRENT_DATE BETWEEN  DATE(CTP.DATAINICIOVIGENCIA) AND  DATE(COALESCE(CTP.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                  AND CTP.IDCONDICAODEPAGAMENTO = ?
                                                                  AND CTP.IDCONDICAOTABELAPRECO IN (SELECT IDCONDICAOTABELAPRECO 
                                                                                                       FROM CONDICAOTABELAPRECOUSUARIO CTU
                                                                                                      INNER JOIN USUARIO U ON U.IDUSUARIO = CTU.IDUSUARIO
                                                                                                      WHERE U.IDUSUARIO = ?
                                                                                                        AND CURRENT_DATE BETWEEN  DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND  DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                                                        AND CURRENT_DATE BETWEEN  DATE(CTU.DATAINICIOVIGENCIA) AND  DATE(COALESCE(CTU.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                                                     UNION
                                                                                                     SELECT IDCONDICAOTABELAPRECO
                                                                                                       FROM CONDICAOTABELAPRECOREGIAO CTR
                                                                                                      INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = CTR.IDREGIAO
                                                                                                      INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                                                      WHERE U.IDUSUARIO = ?
                                                                                                        AND CURRENT_DATE BETWEEN  DATE(CTR.DATAINICIOVIGENCIA) AND  DATE(COALESCE(CTR.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                                                        AND CURRENT_DATE BETWEEN  DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND  DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                                                        AND CURRENT_DATE BETWEEN  DATE(UR.DATAINICIOVIGENCIA) AND  DATE(COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                                                     UNION
                                                                                                     SELECT IDCONDICAOTABELAPRECO
                                                                                                       FROM CONDICAOTABELAPRECOFILIAL CTF
                                                                                                      WHERE CTF.IDFILIAL = ?
                                                                                                        AND CURRENT_DATE BETWEEN  DATE(CTF.DATAINICIOVIGENCIA) AND  DATE(COALESCE(CTF.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                                                     UNION
                                                                                                     SELECT IDCONDICAOTABELAPRECO
                                                                                                       FROM CONDICAOTABELAPRECOLOCAL CTL
                                                                                                      INNER JOIN LOCAL L ON L.IDLOCAL = CTL.IDLOCAL
                                                                                                      INNER JOIN USUARIOLOCAL UL ON UL.IDLOCAL = CTL.IDLOCAL
                                                                                                      INNER JOIN USUARIO U ON U.IDUSUARIO = UL.IDUSUARIO
                                                                                                      WHERE U.IDUSUARIO = ?
                                                                                                        AND CURRENT_DATE BETWEEN  DATE(CTL.DATAINICIOVIGENCIA) AND  DATE(COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                                                        AND CURRENT_DATE BETWEEN  DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND  DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                                                        AND CURRENT_DATE BETWEEN  DATE(UL.DATAINICIOVIGENCIA) AND  DATE(COALESCE(UL.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                                                        AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                                                                     UNION
                                                                                                     SELECT IDCONDICAOTABELAPRECO
                                                                                                       FROM CONDICAOTABELAPRECOLOCAL CTL
                                                                                                      INNER JOIN LOCAL L ON L.IDLOCAL = CTL.IDLOCAL
                                                                                                      INNER JOIN REGIAOLOCAL RL ON RL.IDLOCAL = L.IDLOCAL
                                                                                                      INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = RL.IDREGIAO
                                                                                                      INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                                                      WHERE U.IDUSUARIO = ?
                                                                                                        AND CURRENT_DATE BETWEEN  DATE(CTL.DATAINICIOVIGENCIA) AND  DATE(COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                                                        AND CURRENT_DATE BETWEEN  DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND  DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                                                        AND CURRENT_DATE BETWEEN  DATE(UR.DATAINICIOVIGENCIA) AND  DATE(COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                                                        AND CURRENT_DATE BETWEEN  DATE(RL.DATAINICIOVIGENCIA) AND  DATE(COALESCE(RL.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                                                        AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                                                                     UNION
                                                                                                     SELECT IDCONDICAOTABELAPRECO
                                                                                                       FROM CONDICAOTABELAPRECOLOCAL CTL
                                                                                                      INNER JOIN LOCAL L ON L.IDLOCAL = CTL.IDLOCAL
                                                                                                      INNER JOIN CIDADEREGIAO CR ON CR.IDCIDADE = L.IDCIDADE
                                                                                                      INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = CR.IDREGIAO
                                                                                                      INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                                                      WHERE U.IDUSUARIO = ?
                                                                                                        AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                                                                        AND CURRENT_DATE BETWEEN  DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                                                        AND CURRENT_DATE BETWEEN  DATE(CTL.DATAINICIOVIGENCIA) AND  DATE(COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                                                        AND CURRENT_DATE BETWEEN  DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND  DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                                                        AND CURRENT_DATE BETWEEN  DATE(UR.DATAINICIOVIGENCIA) AND  DATE(COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                                                    ))
                                                    INNER JOIN CONDICAODEPAGAMENTO CDP ON (CTP.IDCONDICAODEPAGAMENTO = CDP.IDCONDICAODEPAGAMENTO
                                                                                       AND CURRENT_DATE BETWEEN  DATE(ITP.DATAINICIOVIGENCIA) AND  DATE(COALESCE(ITP.DATAFIMVIGENCIA, CURRENT_DATE)))) TPV ON TPV.IDPRODUTO = P.IDPRODUTO
                                      WHERE CURRENT_DATE BETWEEN  DATE(UP.DATAINICIOVIGENCIA) AND  DATE(COALESCE(UP.DATAFIMVIGENCIA, CURRENT_DATE))
                                         AND UP.IDUSUARIO = ?", campoDescricao);
                // Eight values in placeholder order: the payment condition, the user for the
                // direct link, the user for the region link, the branch, the user for the location
                // link, the user for region locations, the user for city regions, and the user for
                // the outer USUARIOPRODUTO filter. Adding or moving a route in the SQL means
                // reordering these.
                args.Add(IDCondicaoDePagamento);
                args.Add(MobileContext.Instance.getIdUsuario());
                args.Add(MobileContext.Instance.getIdUsuario());
                // The branch route is the only one keyed by the current branch instead of the
                // user.
                args.Add(MobileContext.Instance.getIdFilial());
                args.Add(MobileContext.Instance.getIdUsuario());
                args.Add(MobileContext.Instance.getIdUsuario());
                args.Add(MobileContext.Instance.getIdUsuario());
                args.Add(MobileContext.Instance.getIdUsuario());
            }

            // Columns are mapped onto Produto by their aliases, which is why every select item is
            // aliased to a fixed name.
            return Select<Produto>(query.ToString(), args.ToArray(), "");
        }

        /// <summary>
        /// Runs the synchronous query on a thread-pool thread so the caller is not blocked.
        /// Exceptions thrown by the query surface at the await.
        /// </summary>
        public async Task<List<Produto>> findProdutoPorUsuarioComTabelaDePrecoVigenteViaCondicaoDePagamentoAsync(long IDCondicaoDePagamento, DateTime dataInicioAtendimento, long? IDFilialEstoque = null)
        {
            return await Task.Run(() => findProdutoPorUsuarioComTabelaDePrecoVigenteViaCondicaoDePagamento(IDCondicaoDePagamento, dataInicioAtendimento));
        }


        /// <summary>
        /// Same pattern as the wrapper above, forwarding the search text, payment condition and
        /// start date to the synchronous Pedido overload.
        /// </summary>
        public async Task<List<Produto>> findProdutoPorUsuarioComTabelaDePrecoVigenteViaCondicaoDePagamentoPedidoAsync(string descricaoProduto, long IDCondicaoDePagamento, DateTime dataInicioAtendimento, long? IDFilialEstoque = null)
        {
            return await Task.Run(() => findProdutoPorUsuarioComTabelaDePrecoVigenteViaCondicaoDePagamentoPedido(descricaoProduto, IDCondicaoDePagamento, dataInicioAtendimento));
        }



        /// <summary>
        /// Reads products already staged in TEMP_PRODUTO, with no price, payment condition or order
        /// data, optionally narrowed by search text and product class.
        /// </summary>
        public async Task<List<Produto>> FindTempProdutoAsync(string nomeBusca, long? idClasseProduto)
        {
            System.Text.StringBuilder query = new System.Text.StringBuilder();
            
            List<Object> args = new List<object>();

            query.Append("SELECT ");
            query.Append("   PRODUTO.IDPRODUTO,");
            query.Append("   PRODUTO.IDCLASSEDEPRODUTO,");
            query.Append("   PRODUTO.DESCRICAO_CLASSEDEPRODUTO,");
            query.Append("   PRODUTO.CODIGO,");
            query.Append("   PRODUTO.DESCRICAOCOMPLETA,");
            query.Append("   PRODUTO.DESCRICAO,");
            query.Append("   PRODUTO.IDUNIDADEDEMEDIDAVENDA,");
            query.Append("   PRODUTO.SIGLA,");
            query.Append("   PRODUTO.REQUERSAFRA,");
            query.Append("   PRODUTO.PESO,");
            query.Append("   PRODUTO.QUANTIDADEFRACAO,");
            query.Append("   PRODUTO.QUANTIDADEAPRESENTACAO,");
            query.Append("   PRODUTO.INDUSTRIALIZADO, ");
            query.Append("   PRODUTO.EMBALAGEM, ");
            query.Append("   PRODUTO.IDFILIALORIGEM, ");
            query.Append("   PRODUTO.TIPOFRETE, ");
            query.Append("   PRODUTO.FILIALORIGEM, ");
            query.Append("   PRODUTO.ESTOQUE");
            query.Append("   FROM TEMP_PRODUTO AS PRODUTO ");
            // The always-true condition lets each optional filter below be appended with a leading
            // AND.
            query.Append(" WHERE 1 = 1");

            
            // Case-insensitive substring search on code or description: UPPER is applied in SQL
            // and ToUpperInvariant to the term. For example, "soj" becomes "%SOJ%", which matches
            // a description such as "Soja". A null or empty term adds no filter.
            if (!String.IsNullOrEmpty(nomeBusca))
            {
                // Two placeholders, one for the code and one for the description, so the same
                // pattern is added twice.
                query.Append(" AND (UPPER(PRODUTO.CODIGO) LIKE ? OR UPPER(PRODUTO.DESCRICAO) LIKE ?)");
                args.Add("%" + nomeBusca.ToUpperInvariant() + "%");
                args.Add("%" + nomeBusca.ToUpperInvariant() + "%");
            }

            // With no class id every class is returned, and with one only products of that class
            // are returned.
            if (idClasseProduto.HasValue)
            {
                query.Append(" AND PRODUTO.IDCLASSEDEPRODUTO = ?");
                args.Add(idClasseProduto);
            }

            return await SelectAsync<Produto>(query.ToString(), args.ToArray());
        }

        /// <summary>
        /// Returns one page of products from TEMP_PRODUTO for a price table and payment condition,
        /// with price and discount columns. Each row carries IDITEMPEDIDO and a CHECK flag that is
        /// true when that product is already an item of order idPedido. An optional search and an
        /// EXIBIRESTOQUE flag are computed from consultaEstoque and idsProdutosEx.
        /// </summary>
        public async Task<List<Produto>> findProdutoComTabelaDePrecoViaCondicaoDePagamentoAsync(long IDCondicaoDePagamento, long idTabelaDePreco, string nomeBusca, long idPedido, int startRowIndex = 0, int maximumRows = 50, bool consultaEstoque = false, List<long?> idsProdutosEx = null)
        {
            System.Text.StringBuilder query = new System.Text.StringBuilder();
            
            //Parametros do select
            List<object> args = new List<object>();
            // Column name for ORDER BY, inserted into "P.{2}", so rows are sorted by P.DESCRICAO.
            string strExibirCodigoDescricao = "DESCRICAO";
            string strEstoqueConsultaProduto;
            string strFilterNomeBusca = String.Empty;
            // The filter text and its two arguments depend on the same check, which keeps
            // placeholders and arguments in step.
            if (!nomeBusca.IsNullOrEmpty())
            {
                strFilterNomeBusca = " AND (UPPER(P.CODIGO) LIKE ? OR UPPER(P.DESCRICAO) LIKE ?)";
            }

            // EXIBIRESTOQUE rules: with consultaEstoque true, every row gets TRUE. With it false
            // and a list given, only listed products get TRUE. With it false and no list, every
            // row gets FALSE.
            if (!consultaEstoque)
            {
                if (idsProdutosEx != null)
                {
                    // The ids are written into the SQL as comma-separated literals, not
                    // parameters. Example: ids 5 and 9 give "NOT IN(5,9)", so product 5 is TRUE
                    // and product 7 is FALSE.
                    strEstoqueConsultaProduto = @"CASE WHEN P.IDPRODUTO NOT IN(" + String.Join(",", idsProdutosEx) + @") THEN FALSE
                                       ELSE TRUE 
                                       END AS EXIBIRESTOQUE,";
                }
                else
                {
                    // Every variant ends with a comma because the text is placed in the middle of
                    // the select list, just before ESTOQUE.
                    strEstoqueConsultaProduto = @"FALSE AS EXIBIRESTOQUE,";
                }
            }
            else
            {
                strEstoqueConsultaProduto = @"TRUE AS EXIBIRESTOQUE,";
            }

            // Placeholders: {0} is the cached description expression, {1} the EXIBIRESTOQUE
            // column, {2} the sort column and {3} the optional search filter. E.QUANTIDADE is
            // replaced by P.ESTOQUE because this query has no E alias and stock is read from
            // TEMP_PRODUTO. LIMIT ?, ? takes offset then count, so the defaults 0 and 50 return
            // the first 50 rows, and startRowIndex 50 returns the next 50.
            query.AppendFormat(
                        @"SELECT P.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO,
                                   P.DESCRICAO_CLASSEDEPRODUTO AS DESCRICAO_CLASSEDEPRODUTO,
                                   P.IDPRODUTO AS IDPRODUTO,
                                   P.CODIGO AS CODIGO,
                                   {0} AS DESCRICAOCODIGO,
                                   P.DESCRICAO AS DESCRICAO,
                                   P.IDUNIDADEDEMEDIDAVENDA AS IDUNIDADEDEMEDIDAVENDA,
                                   P.SIGLA AS SIGLA,
                                   P.REQUERSAFRA AS REQUERSAFRA,
                                   P.PESO AS PESO,
                                   P.QUANTIDADEFRACAO AS QUANTIDADEFRACAO,
                                   P.QUANTIDADEAPRESENTACAO AS QUANTIDADEAPRESENTACAO,
                                   P.INDUSTRIALIZADO AS INDUSTRIALIZADO,
                                   P.IDFILIALORIGEM AS IDFILIALORIGEM,
                                   P.FILIALORIGEM AS FILIALORIGEM,
                                   P.TIPOFRETE AS TIPOFRETE,
                                   P.EMBALAGEM AS EMBALAGEM,
                                   P.PRECO AS PRECO,
                                   P.DESCONTOMAXIMO AS DESCONTOMAXIMO,
                                   P.PRECOMAXIMO AS PRECOMAXIMO,
                                   P.PRECOMINIMO AS PRECOMINIMO,
                                   P.VALORPREMIACAO AS VALORPREMIACAO,
                                   P.PERCENTUALPREMIACAO AS PERCENTUALPREMIACAO,                                  
                                   {1}
                                   COALESCE(P.ESTOQUE, 0) AS ESTOQUE,
                                   P.PROMOCAO AS PROMOCAO,
                                   P.IDCONDICAODEPAGAMENTO AS IDCONDICAODEPAGAMENTO,
                                   P.IDTABELADEPRECO AS IDTABELADEPRECO,
                                   IP.IDITEMPEDIDO AS IDITEMPEDIDO,
                                   IP.IDITEMPEDIDO IS NOT NULL AS 'CHECK'
                              FROM TEMP_PRODUTO P
                              LEFT JOIN ITEMPEDIDO IP ON IP.IDPRODUTO = P.IDPRODUTO 
                                                     AND IP.IDPEDIDO = ?
                              WHERE P.IDTABELADEPRECO = ?
                                AND P.IDCONDICAODEPAGAMENTO = ?
                                {3}
                              ORDER BY P.{2}
                              LIMIT ?, ?", CAMPO_DESCRICAO.Replace("E.QUANTIDADE", "P.ESTOQUE"), strEstoqueConsultaProduto, strExibirCodigoDescricao, strFilterNomeBusca);

            // Arguments follow placeholder order: the order id in the ITEMPEDIDO join, then the
            // price table, the payment condition, the optional pair of search patterns, the offset
            // and the row count.
            args.Add(idPedido);
            args.Add(idTabelaDePreco);
            args.Add(IDCondicaoDePagamento);
            if (!nomeBusca.IsNullOrEmpty())
            {
                args.Add("%" + nomeBusca.ToUpperInvariant() + "%");
                args.Add("%" + nomeBusca.ToUpperInvariant() + "%");
            }
            args.Add(startRowIndex);
            args.Add(maximumRows);

            return await SelectAsync<Produto>(query.ToString(), args.ToArray());
        }

        /// <summary>
        /// Builds the description expression once and keeps it in a static field shared by every
        /// instance. Later changes to the parameter or configuration are not picked up while the
        /// field is non-empty. Because the field is set to "P.DESCRICAO" before the try, an
        /// exception still leaves a value that is cached from then on, without the stock marker.
        /// Example: with both options on, code ABC, description Soja and stock 0, the result is
        /// "ABC - Soja - {indisponivel}". The braces are literal text, because the string is passed
        /// to AppendFormat as an argument.
        /// </summary>
        private static string CAMPO_DESCRICAO
        {
            get
            {
                if (String.IsNullOrEmpty(_CAMPO_DESCRICAO))
                {
                    _CAMPO_DESCRICAO = "P.DESCRICAO";
                    try
                    {
                        if ("1".Equals(DCParametro.getParameterValue("EXIBIR_CODIGO_DESCRICAO_PRODUTO") ?? "0"))
                        {
                            _CAMPO_DESCRICAO = "P.CODIGO || ' - ' || P.DESCRICAO";
                        }
                        else
                        {
                            _CAMPO_DESCRICAO = "P.DESCRICAO";
                        }

                        // The appended CASE marks a product whose quantity is null or at most
                        // zero. It refers to alias E, so any query using this text must supply E
                        // or replace it, as the paging query does.
                        if (ConfiguracaoRepository.Instance.GetConfiguracaoBool(DCConfiguracao.EXIBIR_INDICADOR_ESTOQUE_ITEMPEDIDO))
                        {
                            _CAMPO_DESCRICAO += " || CASE WHEN COALESCE(E.QUANTIDADE, 0) <= 0 THEN ' - {indisponivel}' ELSE '' END";
                        }
                    }
                    catch { }
                }
                return _CAMPO_DESCRICAO;
            }
        }

        /// <summary>
        /// Returns true when TEMP_PRODUTO has no rows, meaning it has to be filled before the
        /// queries above can return anything. The int count is widened to long.
        /// </summary>
        public bool NecessitaMontarTempProdutos()
        {
            long qtdRegistros = ExecuteScalar<int>("SELECT COUNT(1) FROM TEMP_PRODUTO");
            return qtdRegistros == 0;

        }

        /// <summary>
        /// Removes every row with no filter, so the next NecessitaMontarTempProdutos call returns
        /// true and the paging query returns nothing until the table is rebuilt.
        /// </summary>
        public void DeletaTempProdutos()
        {
            Execute("DELETE FROM TEMP_PRODUTO");
        }
    }
}
