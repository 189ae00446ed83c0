/*
 * Reads product data for the logged-in user from the local SQLite database; nothing here writes.
 * findProdutoAsync runs two queries for one product and returns only the products found by both.
 * The first query checks that the user is linked to the product and computes prices corrected by
 * the payment condition. The second checks that the product is reachable through some route that
 * gives the user a price table under that condition. Both queries take the user, and by default
 * the stock branch, from MobileContext.Instance, while the smaller methods answer single yes/no
 * questions or pass listing on to findProdutosDoGrupo.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;

namespace com.pelnedex.crm.arquitetura.repository.produto
{
    using com.pelnedex.crm.arquitetura.cm.geral;
    using com.pelnedex.crm.contracts.produto;
    using com.pelnedex.crm.domain.produto;
    using Newtonsoft.Json;
    using SQLitePCL;

    public partial class ProdutoRepository : Repository, IProdutoRepository
    {
        /// <summary>
        /// Returns the product only when the session user may sell it under the given price table
        /// and payment condition. It may come back as several rows. When IDFilialEstoque is null,
        /// stock is read for the session branch instead. An empty list means one of the joined
        /// checks failed: user link, validity dates, price table, condition, unit of measure, or an
        /// inactive product class.
        /// </summary>
        public async Task<List<Produto>> findProdutoAsync(long idProduto, long IDCondicaoDePagamento, long idTabelaDePreco, long? IDFilialEstoque = null)
        {
            // One placeholder list serves both queries; it is cleared between them so each query
            // binds its values from the first position.
            List<object> parametros = new List<object>();

            HashSet<Produto> produtosVinculadosAoUsuario = new HashSet<Produto>();
            // Each price column multiplies by (100 + correction)/100 and rounds to three decimals;
            // with a NULL or zero correction the factor is 100/100, so a stored 12.3456 comes back
            // as 12.346. The UP subquery unions direct product links that are inside their
            // validity window with links made through a product class, where the class only has to
            // be active or unset. Every validity test reads DATE(start) <= CURRENT_DATE, and a
            // NULL end date keeps the period open.
            string sql =
                @"SELECT CDP.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO, 
                                CDP.DESCRICAO AS DESCRICAO_CLASSEDEPRODUTO, 
                                P.IDPRODUTO AS IDPRODUTO, 
                                P.CODIGO AS CODIGO, 
                                " + CAMPO_DESCRICAO + @" AS DESCRICAOCODIGO, 
                                P.DESCRICAO AS DESCRICAO, 
                                P.IDUNIDADEDEMEDIDAVENDA AS IDUNIDADEDEMEDIDAVENDA, 
                                UM.SIGLA AS SIGLA, 
                                P.REQUERSAFRA AS REQUERSAFRA, 
                                UP.COMISSAO AS COMISSAO,  
                                COALESCE(P.PESO, 0) AS PESO, 
                                COALESCE(P.VOLUMECUBICO, 0) AS VOLUMECUBICO, 
                                COALESCE(P.QUANTIDADEFRACAO, 1) AS QUANTIDADEFRACAO, 
                                COALESCE(P.QUANTIDADEAPRESENTACAO, 1) AS QUANTIDADEAPRESENTACAO,
                                COALESCE(P.INDUSTRIALIZADO, 0) = 1 AS INDUSTRIALIZADO,
                                P.IDFILIALORIGEM AS IDFILIALORIGEM,
                                LO.DESCRICAO AS FILIALORIGEM,
                                P.TIPOFRETE as TIPOFRETE,
                                P.EMBALAGEM as EMBALAGEM,

                               ITP.IDITEMTABELADEPRECO AS IDITEMTABELADEPRECO,
                               TP.DESCRICAO AS DESCRICAOTABELADEPRECO,
                               ROUND(ITP.PRECO * ((100 + COALESCE(CDPAG.PERCENTUALCORRECAO, 0))/100), 3) AS PRECO,
                               ITP.DESCONTOMAXIMO AS DESCONTOMAXIMO,
                               ROUND(ITP.PRECOMAXIMO * ((100 + COALESCE(CDPAG.PERCENTUALCORRECAO, 0))/100), 3) AS PRECOMAXIMO,
                               ROUND(ITP.PRECOMINIMO * ((100 + COALESCE(CDPAG.PERCENTUALCORRECAO, 0))/100), 3) AS PRECOMINIMO,
                               ITP.VALORPREMIACAO AS VALORPREMIACAO,
                               ITP.PERCENTUALPREMIACAO AS PERCENTUALPREMIACAO,

                               COALESCE(E.QUANTIDADE, 0) as ESTOQUE

                           FROM PRODUTO P
                          INNER JOIN (SELECT distinct UP.IDUSUARIO, UP.IDPRODUTO, UP.COMISSAO 
                                        FROM USUARIOPRODUTO UP
                                       WHERE UP.IDPRODUTO = ? AND DATE(UP.DATAINICIOVIGENCIA) <= CURRENT_DATE
                                         AND (UP.DATAFIMVIGENCIA IS NULL OR DATE(UP.DATAFIMVIGENCIA) >= CURRENT_DATE)                
                                         AND UP.IDPRODUTO IS NOT NULL 
                                      UNION
                                      SELECT distinct UP.IDUSUARIO, P.IDPRODUTO,  UP.COMISSAO 
                                        FROM CLASSEDEPRODUTO CDP
                                       INNER JOIN (select distinct idclassedeproduto, idusuario, COMISSAO from USUARIOPRODUTO WHERE IDCLASSEDEPRODUTO IS NOT NULL) UP ON CDP.IDCLASSEDEPRODUTO = UP.IDCLASSEDEPRODUTO              
                                       INNER JOIN PRODUTOCLASSE PC ON PC.IDCLASSEDEPRODUTO = CDP.IDCLASSEDEPRODUTO
                                       INNER JOIN PRODUTO P ON P.IDPRODUTO = PC.IDPRODUTO
                                       WHERE (CDP.ATIVO = 1 OR CDP.ATIVO IS NULL)                                         
                                         ) UP ON UP.IDPRODUTO = P.IDPRODUTO
                          
                           INNER JOIN ITEMTABELADEPRECO ITP ON ITP.IDPRODUTO = P.IDPRODUTO 
                           INNER JOIN TABELADEPRECO TP ON TP.IDTABELADEPRECO = ITP.IDTABELADEPRECO
                           INNER JOIN CONDICAOTABELAPRECO CTP ON CTP.IDTABELADEPRECO = TP.IDTABELADEPRECO
                           INNER JOIN CONDICAODEPAGAMENTO CDPAG ON CDPAG.IDCONDICAODEPAGAMENTO = CTP.IDCONDICAODEPAGAMENTO

                           LEFT JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = P.IDPRODUTO  
                           LEFT JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                           INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDAVENDA
                           LEFT JOIN FILIAL FO ON FO.IDFILIAL = P.IDFILIALORIGEM
                           LEFT JOIN LOCAL LO ON LO.IDLOCAL = FO.IDLOCAL
                           LEFT JOIN (SELECT ES.IDPRODUTO, ES.QUANTIDADE, MAX(ES.DATAHORAATUALIZACAO) as DATAHORAATUALIZACAO 
                                        FROM ESTOQUE AS ES WHERE ES.IDFILIAL = ? AND ES.IDPRODUTO = ? GROUP BY ES.IDPRODUTO ORDER BY ES.DATAHORAATUALIZACAO ) E ON E.IDPRODUTO = P.IDPRODUTO 
                          WHERE 
                              P.IDPRODUTO = ? AND
                              DATE(CTP.DATAINICIOVIGENCIA) <= CURRENT_DATE
                              AND (CTP.DATAFIMVIGENCIA IS NULL OR DATE(CTP.DATAFIMVIGENCIA) >= CURRENT_DATE)
                              AND DATE(TP.DATAINICIOVIGENCIA) <= CURRENT_DATE
                              AND (TP.DATAFIMVIGENCIA IS NULL OR DATE(TP.DATAFIMVIGENCIA) >= CURRENT_DATE)
                              AND DATE(ITP.DATAINICIOVIGENCIA) <= CURRENT_DATE
                              AND (ITP.DATAFIMVIGENCIA IS NULL OR DATE(ITP.DATAFIMVIGENCIA) >= CURRENT_DATE)  
                              AND UP.IDUSUARIO = ?
                              AND TP.IDTABELADEPRECO = ?
                              AND CTP.IDCONDICAODEPAGAMENTO = ?
                              AND (CDP.ATIVO = 1 OR CDP.ATIVO IS NULL)";

            // Parameter order must match the placeholders in the SQL text: product in the user
            // link, then branch and product in the stock subquery, then the outer product, the
            // user, the price table, and the payment condition. Adding or moving a "?" in the SQL means reordering these
            // calls.
            parametros.Add(idProduto);
            // IDFilialEstoque, when given, replaces the session branch for stock. The stock
            // subquery groups by product with MAX(DATAHORAATUALIZACAO); in SQLite a bare
            // QUANTIDADE next to a single MAX takes its value from the row holding that maximum,
            // so the latest count is used. A product with no stock row reports 0 through COALESCE.
            parametros.Add(IDFilialEstoque ?? MobileContext.Instance.getIdFilial());
            // Binding the product inside the stock subquery means only this product's stock rows
            // are grouped, rather than all rows of the branch.
            parametros.Add(idProduto);
            parametros.Add(idProduto);
            // The user id always comes from the session, so callers cannot query on behalf of
            // another user.
            parametros.Add(MobileContext.Instance.getIdUsuario());
            parametros.Add(idTabelaDePreco);
            parametros.Add(IDCondicaoDePagamento);

            // The first query filters by user link, product, price table and payment condition.
            List<Produto> result = await SelectAsync<Produto>(sql, parametros.ToArray());

            // This set uses Produto's own equality, not the comparer passed to the intersection
            // below. Rows multiply when a product sits in several classes or matches several
            // condition links. The LEFT JOINs on class keep products that have no class, because
            // CDP.ATIVO is then NULL and passes the final filter.
            produtosVinculadosAoUsuario = new HashSet<Produto>(result);
            // Without clearing, the seven values of the first query would sit in front of the
            // second query's eleven and shift every binding.
            parametros.Clear();            
            HashSet<Produto> produtosVinculadosACondicaoPagamento = new HashSet<Produto>();            
            // The inner P subquery keeps the product only when ATIVO is 1 or NULL. TPV keeps it
            // only if the current user reaches a price table holding it under the given payment
            // condition, by any of six united routes: direct user assignment, user region, branch
            // via the web profile table, user location, location in a user region, and location in
            // a city of a user region. The location routes also require the location to be active
            // or unset and not eliminated.
            sql = @"SELECT DISTINCT CDP.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO, 
                                             CDP.DESCRICAO AS DESCRICAO_CLASSEDEPRODUTO, 
                                             P.IDPRODUTO AS IDPRODUTO, 
                                             P.CODIGO AS CODIGO, 
                                             " + CAMPO_DESCRICAO + @" AS DESCRICAOCODIGO, 
                                             P.DESCRICAO AS DESCRICAO, 
                                             P.IDUNIDADEDEMEDIDAVENDA AS IDUNIDADEDEMEDIDAVENDA, 
                                             UM.SIGLA AS SIGLA, 
                                             P.REQUERSAFRA AS REQUERSAFRA, 
                                             COALESCE(P.PESO,0) AS PESO, 
                                             COALESCE(P.QUANTIDADEFRACAO, 1) AS QUANTIDADEFRACAO, 
                                             COALESCE(P.QUANTIDADEAPRESENTACAO, 1) AS QUANTIDADEAPRESENTACAO,
                                             COALESCE(P.INDUSTRIALIZADO, 0) = 1 AS INDUSTRIALIZADO,
                                             P.IDFILIALORIGEM AS IDFILIALORIGEM,
                                             LO.DESCRICAO AS FILIALORIGEM,
                                             P.TIPOFRETE as TIPOFRETE,
                                             P.EMBALAGEM as EMBALAGEM,
                              
                                             ROUND(ITP.PRECO * ((100 + COALESCE(CDPAG.PERCENTUALCORRECAO, 0))/100), 3) AS PRECO,
                                             ITP.DESCONTOMAXIMO AS DESCONTOMAXIMO,
                                             ROUND(ITP.PRECOMAXIMO * ((100 + COALESCE(CDPAG.PERCENTUALCORRECAO, 0))/100), 3) AS PRECOMAXIMO,
                                             ROUND(ITP.PRECOMINIMO * ((100 + COALESCE(CDPAG.PERCENTUALCORRECAO, 0))/100), 3) AS PRECOMINIMO,
                                             ITP.VALORPREMIACAO AS VALORPREMIACAO,
                                             ITP.PERCENTUALPREMIACAO AS PERCENTUALPREMIACAO,

                                             COALESCE(E.QUANTIDADE, 0) as ESTOQUE

                                        FROM (SELECT P.IDPRODUTO AS IDPRODUTO, 
                                               P.CODIGO AS CODIGO, 
                                               P.DESCRICAO AS DESCRICAOCODIGO, 
                                               P.DESCRICAO AS DESCRICAO, 
                                               P.IDUNIDADEDEMEDIDAVENDA AS IDUNIDADEDEMEDIDAVENDA,
                                               P.IDFILIALORIGEM AS IDFILIALORIGEM,
                                               P.TIPOFRETE AS TIPOFRETE,
                                               P.EMBALAGEM AS EMBALAGEM,                
                                               P.REQUERSAFRA,                
                                               P.PESO,                
                                               P.QUANTIDADEFRACAO,                
                                               P.QUANTIDADEAPRESENTACAO,                
                                               P.INDUSTRIALIZADO
                                          FROM PRODUTO P
                                         WHERE P.IDPRODUTO = ? AND (P.ATIVO = 1 OR P.ATIVO IS NULL)
                                       ) P

                              INNER JOIN (SELECT DISTINCT ITP.IDPRODUTO
                                            FROM CONDICAODEPAGAMENTO CDP 
                                           INNER JOIN CONDICAOTABELAPRECO CTP ON CTP.IDCONDICAODEPAGAMENTO = CDP.IDCONDICAODEPAGAMENTO
                                           INNER JOIN (SELECT U.IDUSUARIO, 
                                                              CTU.IDCONDICAOTABELAPRECO
                                                         FROM CONDICAOTABELAPRECOUSUARIO CTU
                                                        INNER JOIN USUARIO U ON U.IDUSUARIO = CTU.IDUSUARIO
                                                        WHERE DATE(CTU.DATAINICIOVIGENCIA) <= CURRENT_DATE
                                                          AND (CTU.DATAFIMVIGENCIA IS NULL OR DATE(CTU.DATAFIMVIGENCIA) >= CURRENT_DATE)
                                                          AND U.IDUSUARIO = ?
                                                       UNION
                                                       SELECT U.IDUSUARIO, 
                                                              CTR.IDCONDICAOTABELAPRECO
                                                         FROM CONDICAOTABELAPRECOREGIAO CTR
                                                        INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = CTR.IDREGIAO
                                                        INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                        WHERE DATE(CTR.DATAINICIOVIGENCIA) <= CURRENT_DATE
                                                          AND (CTR.DATAFIMVIGENCIA IS NULL OR DATE(CTR.DATAFIMVIGENCIA) >= CURRENT_DATE)
                                                          AND DATE(UR.DATAINICIOVIGENCIA) <= CURRENT_DATE
                                                          AND (UR.DATAFIMVIGENCIA IS NULL OR DATE(UR.DATAFIMVIGENCIA) >= CURRENT_DATE)
                                                          AND U.IDUSUARIO = ?
                                                       UNION
                                                       SELECT U.IDUSUARIO, 
                                                              CTF.IDCONDICAOTABELAPRECO
                                                         FROM CONDICAOTABELAPRECOFILIAL CTF
                                                        INNER JOIN (SELECT DISTINCT PUFW.IDFILIAL,
                                                                                    PUFW.IDUSUARIO,
                                                                                    PUFW.DATAINICIOVIGENCIA,
                                                                                    PUFW.DATAFIMVIGENCIA
                                                                      FROM PERFILUSUARIOFILIALWEB PUFW) UF ON UF.IDFILIAL = CTF.IDFILIAL
                                                        INNER JOIN USUARIO U ON U.IDUSUARIO = UF.IDUSUARIO
                                                        WHERE DATE(CTF.DATAINICIOVIGENCIA) <= CURRENT_DATE
                                                          AND (CTF.DATAFIMVIGENCIA IS NULL OR DATE(CTF.DATAFIMVIGENCIA) >= CURRENT_DATE)
                                                          AND DATE(UF.DATAINICIOVIGENCIA) <= CURRENT_DATE
                                                          AND (UF.DATAFIMVIGENCIA IS NULL OR DATE(UF.DATAFIMVIGENCIA) >= CURRENT_DATE)
                                                          AND U.IDUSUARIO = ?
                                                       UNION
                                                       SELECT U.IDUSUARIO, 
                                                              CTL.IDCONDICAOTABELAPRECO
                                                         FROM CONDICAOTABELAPRECOLOCAL CTL
                                                        INNER JOIN LOCAL L ON L.IDLOCAL = CTL.IDLOCAL
                                                        INNER JOIN USUARIOLOCAL UL ON UL.IDLOCAL = CTL.IDLOCAL
                                                        INNER JOIN USUARIO U ON U.IDUSUARIO = UL.IDUSUARIO
                                                        WHERE DATE(CTL.DATAINICIOVIGENCIA) <= CURRENT_DATE
                                                          AND (CTL.DATAFIMVIGENCIA IS NULL OR DATE(CTL.DATAFIMVIGENCIA) >= CURRENT_DATE)
                                                          AND DATE(UL.DATAINICIOVIGENCIA) <= CURRENT_DATE
                                                          AND (UL.DATAFIMVIGENCIA IS NULL OR DATE(UL.DATAFIMVIGENCIA) >= CURRENT_DATE)
                                                          AND COALESCE(L.ATIVO,1) = 1 AND L.ELIMINADO = 0
                                                          AND U.IDUSUARIO = ?
                                                       UNION
                                                       SELECT U.IDUSUARIO, 
                                                              CTL.IDCONDICAOTABELAPRECO
                                                         FROM CONDICAOTABELAPRECOLOCAL CTL
                                                        INNER JOIN LOCAL L ON L.IDLOCAL = CTL.IDLOCAL
                                                        INNER JOIN REGIAOLOCAL RL ON RL.IDLOCAL = L.IDLOCAL
                                                        INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = RL.IDREGIAO
                                                        INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                        WHERE DATE(CTL.DATAINICIOVIGENCIA) <= CURRENT_DATE
                                                          AND (CTL.DATAFIMVIGENCIA IS NULL OR DATE(CTL.DATAFIMVIGENCIA) >= CURRENT_DATE)
                                                          AND DATE(UR.DATAINICIOVIGENCIA) <= CURRENT_DATE
                                                          AND (UR.DATAFIMVIGENCIA IS NULL OR DATE(UR.DATAFIMVIGENCIA) >= CURRENT_DATE)
                                                          AND DATE(RL.DATAINICIOVIGENCIA) <= CURRENT_DATE
                                                          AND (RL.DATAFIMVIGENCIA IS NULL OR DATE(RL.DATAFIMVIGENCIA) >= CURRENT_DATE)
                                                          AND COALESCE(L.ATIVO,1) = 1 AND L.ELIMINADO = 0
                                                          AND U.IDUSUARIO = ?
                                                       UNION
                                                       SELECT U.IDUSUARIO, 
                                                              CTL.IDCONDICAOTABELAPRECO
                                                         FROM CONDICAOTABELAPRECOLOCAL CTL
                                                        INNER JOIN LOCAL L ON L.IDLOCAL = CTL.IDLOCAL
                                                        INNER JOIN CIDADEREGIAO CR ON CR.IDCIDADE = L.IDCIDADE
                                                        INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = CR.IDREGIAO
                                                        INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                        WHERE DATE(CTL.DATAINICIOVIGENCIA) <= CURRENT_DATE
                                                          AND COALESCE(L.ATIVO,1) = 1 AND L.ELIMINADO = 0
                                                          AND (CURRENT_DATE BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE))
                                                          AND (CTL.DATAFIMVIGENCIA IS NULL OR DATE(CTL.DATAFIMVIGENCIA) >= CURRENT_DATE)
                                                          AND DATE(UR.DATAINICIOVIGENCIA) <= CURRENT_DATE
                                                          AND (UR.DATAFIMVIGENCIA IS NULL OR DATE(UR.DATAFIMVIGENCIA) >= CURRENT_DATE)
                                                          AND U.IDUSUARIO = ?) CTUPU ON CTUPU.IDCONDICAOTABELAPRECO = CTP.IDCONDICAOTABELAPRECO
                                           INNER JOIN TABELADEPRECO TP ON TP.IDTABELADEPRECO = CTP.IDTABELADEPRECO
                                           INNER JOIN ITEMTABELADEPRECO ITP ON ITP.IDTABELADEPRECO = TP.IDTABELADEPRECO
                                           WHERE DATE(CTP.DATAINICIOVIGENCIA) <= CURRENT_DATE
                                             AND (CTP.DATAFIMVIGENCIA IS NULL OR DATE(CTP.DATAFIMVIGENCIA) >= CURRENT_DATE)
                                             AND DATE(TP.DATAINICIOVIGENCIA) <= CURRENT_DATE
                                             AND (TP.DATAFIMVIGENCIA IS NULL OR DATE(TP.DATAFIMVIGENCIA) >= CURRENT_DATE)
                                             AND DATE(ITP.DATAINICIOVIGENCIA) <= CURRENT_DATE
                                             AND (ITP.DATAFIMVIGENCIA IS NULL OR DATE(ITP.DATAFIMVIGENCIA) >= CURRENT_DATE)
                                             AND CTP.IDCONDICAODEPAGAMENTO = ?
                                             AND CTUPU.IDUSUARIO = ?) TPV ON TPV.IDPRODUTO = P.IDPRODUTO

                               INNER JOIN ITEMTABELADEPRECO ITP ON ITP.IDPRODUTO = P.IDPRODUTO 
                               INNER JOIN TABELADEPRECO TP ON TP.IDTABELADEPRECO = ITP.IDTABELADEPRECO
                               INNER JOIN CONDICAOTABELAPRECO CTP ON CTP.IDTABELADEPRECO = TP.IDTABELADEPRECO
                               INNER JOIN CONDICAODEPAGAMENTO CDPAG ON CDPAG.IDCONDICAODEPAGAMENTO = CTP.IDCONDICAODEPAGAMENTO
 
                               LEFT JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = P.IDPRODUTO  
                               LEFT JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO  
                              INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDAVENDA
                               LEFT JOIN FILIAL FO ON FO.IDFILIAL = P.IDFILIALORIGEM
                               LEFT JOIN LOCAL LO ON LO.IDLOCAL = FO.IDLOCAL
                               LEFT JOIN (SELECT ES.IDPRODUTO, ES.QUANTIDADE, MAX(ES.DATAHORAATUALIZACAO) as DATAHORAATUALIZACAO 
                                        FROM ESTOQUE AS ES WHERE ES.IDFILIAL = ? GROUP BY ES.IDPRODUTO ORDER BY ES.DATAHORAATUALIZACAO ) E ON E.IDPRODUTO = P.IDPRODUTO 
                              WHERE DATE(CTP.DATAINICIOVIGENCIA) <= CURRENT_DATE
                                    AND (CTP.DATAFIMVIGENCIA IS NULL OR DATE(CTP.DATAFIMVIGENCIA) >= CURRENT_DATE)
                                    AND DATE(TP.DATAINICIOVIGENCIA) <= CURRENT_DATE
                                    AND (TP.DATAFIMVIGENCIA IS NULL OR DATE(TP.DATAFIMVIGENCIA) >= CURRENT_DATE)
                                    AND DATE(ITP.DATAINICIOVIGENCIA) <= CURRENT_DATE
                                    AND (ITP.DATAFIMVIGENCIA IS NULL OR DATE(ITP.DATAFIMVIGENCIA) >= CURRENT_DATE)                                           
                                    AND TP.IDTABELADEPRECO = ? AND (CDP.ATIVO = 1 OR CDP.ATIVO IS NULL)";

            // This is the only product filter in the second query; the TPV and stock subqueries
            // cover every product and are narrowed by their joins on IDPRODUTO.
            parametros.Add(idProduto);
            // These six session user ids fill the U.IDUSUARIO tests of the six UNION branches in
            // the order they appear in the text. Adding or removing a route means adding or
            // removing one of these calls.
            parametros.Add(MobileContext.Instance.getIdUsuario());
            parametros.Add(MobileContext.Instance.getIdUsuario());
            parametros.Add(MobileContext.Instance.getIdUsuario());
            parametros.Add(MobileContext.Instance.getIdUsuario());
            parametros.Add(MobileContext.Instance.getIdUsuario());
            parametros.Add(MobileContext.Instance.getIdUsuario());
            // This query restricts the assignment routes by payment condition. The first query uses
            // the condition for price correction, and the intersection keeps both.
            parametros.Add(IDCondicaoDePagamento);
            // Binds CTUPU.IDUSUARIO, which repeats the user filter after the UNION.
            parametros.Add(MobileContext.Instance.getIdUsuario());
            // This uses the same branch fallback as the first query, so both stock figures come
            // from one branch. Here the subquery groups the whole branch and is joined back by
            // product id.
            parametros.Add(IDFilialEstoque ?? MobileContext.Instance.getIdFilial());
            // This filters the outer price table. Together with the condition bound earlier, a
            // product passes only when this table holds a current item for it and some route
            // grants the user a table under the condition. That table does not have to be this
            // one.
            parametros.Add(idTabelaDePreco);

            // This query selects no COMISSAO, VOLUMECUBICO, IDITEMTABELADEPRECO or
            // DESCRICAOTABELADEPRECO, and its outer joins do not restrict the payment condition.
            // Its rows serve only as a membership test for the intersection.
            produtosVinculadosACondicaoPagamento = new HashSet<Produto>(await SelectAsync<Produto>(sql, parametros.ToArray()));
            // The list is emptied again after the second query has been bound.
            parametros.Clear();

            // Enumerable.Intersect yields the distinct elements of the first sequence that match
            // something in the second, as judged by the Produto instance used as comparer. The
            // returned objects therefore keep the first query's corrected prices, commission and
            // stock. The result is gathered into a HashSet with the same comparer and then turned
            // into a list. If either query finds nothing, the list is empty.
            return new HashSet<Produto>(produtosVinculadosAoUsuario.Intersect(produtosVinculadosACondicaoPagamento, new Produto()), new Produto()).ToList();
        }

        /// <summary>
        /// A NULL REQUERSAFRA counts as 0, and only a stored 1 gives true, so any other value, such
        /// as 2, gives false.
        /// </summary>
        public bool ProdutoRequerSafra(long idProduto)
        {
            return ExecuteScalar<int>(@"SELECT COALESCE(REQUERSAFRA,0)
                                          FROM PRODUTO
                                         WHERE IDPRODUTO = ?", idProduto) == 1;
        }

        /// <summary>
        /// This is the asynchronous counterpart, with the same SQL and the same rule; both answer
        /// the same question, so a change to one query belongs in the other.
        /// </summary>
        public async Task<bool> ProdutoRequerSafraAsync(long idProduto)
        {
            return await ExecuteScalarAsync<int>(@"SELECT COALESCE(REQUERSAFRA,0)
                                          FROM PRODUTO
                                         WHERE IDPRODUTO = ?", idProduto) == 1;
        }

        /// <summary>
        /// Returns true when a price table item for the product is current under the payment
        /// condition. Passing -1 as the condition makes (? = -1) true, so any condition matches.
        /// The dates use BETWEEN with a NULL end replaced by CURRENT_DATE, so an open-ended period
        /// counts as current today.
        /// </summary>
        public bool ProdutoTemTabelaDePreco(long idCondicaoDePagamento, long idProduto)
        {
            List<object> parametros = new List<object>();

            // The condition is bound twice: first for the -1 wildcard test, then for the equality.
            // The product id comes last.
            parametros.Add(idCondicaoDePagamento);
            parametros.Add(idCondicaoDePagamento);
            parametros.Add(idProduto);

            // USING joins match the tables on the shared column names. ExecuteScalar reads a
            // single value, the first IDTABELADEPRECO returned, and the method answers true when
            // that id is positive, without building a list of tables.
            return ExecuteScalar<int>(@"SELECT DISTINCT TP.IDTABELADEPRECO AS IDTABELADEPRECO
                                          FROM ITEMTABELADEPRECO ITP
                                         INNER JOIN TABELADEPRECO TP USING(IDTABELADEPRECO)
                                         INNER JOIN CONDICAOTABELAPRECO CTP USING(IDTABELADEPRECO)
                                         INNER JOIN CONDICAODEPAGAMENTO CDP USING (IDCONDICAODEPAGAMENTO)
                                         WHERE CURRENT_DATE BETWEEN CTP.DATAINICIOVIGENCIA AND COALESCE(CTP.DATAFIMVIGENCIA, CURRENT_DATE)
                                           AND CURRENT_DATE BETWEEN TP.DATAINICIOVIGENCIA AND COALESCE(TP.DATAFIMVIGENCIA, CURRENT_DATE)
                                           AND CURRENT_DATE BETWEEN ITP.DATAINICIOVIGENCIA AND COALESCE(ITP.DATAFIMVIGENCIA, CURRENT_DATE)
                                           AND (? = -1 OR CTP.IDCONDICAODEPAGAMENTO = ?)
                                           AND ITP.IDPRODUTO = ?", parametros.ToArray()) > 0;
        }

        /// <summary>
        /// Products are read-only through this repository; saving throws NotSupportedException for
        /// any entity, null included.
        /// </summary>
        public bool Salvar(Produto entity)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Deletion is refused in the same way, whatever the id.
        /// </summary>
        public bool Excluir(long ID)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Lists products by calling findProdutosDoGrupo with -1, the same first argument that
        /// findProdutosDoGrupoComLimit passes.
        /// </summary>
        public List<Produto> Select()
        {
            return findProdutosDoGrupo(-1);
        }

        /// <summary>
        /// Passes the product id where Select passes -1 and keeps the first row; when no row comes
        /// back, FirstOrDefault yields the default value.
        /// </summary>
        public Produto GetPorID(long IDProduto)
        {
            return findProdutosDoGrupo(IDProduto).FirstOrDefault();
        }

        /// <summary>
        /// Only IDPRODUTO and DESCRICAO are selected, so the other Produto fields are not filled
        /// from this query. DISTINCT collapses repeated pairs, and an unknown id yields the default
        /// value.
        /// </summary>
        public async Task<Produto> GetIdAndDescricaoPorIdAsync(long IDProduto)
        {
            return (await SelectAsync<Produto>(@"SELECT DISTINCT IDPRODUTO,
                                DESCRICAO
                           FROM PRODUTO WHERE IDPRODUTO = ?", IDProduto)).FirstOrDefault();
        }

        /// <summary>
        /// Forwards Limit and the optional search text q to findProdutosDoGrupo, again with -1 as
        /// the first argument; q stays null when it is omitted.
        /// </summary>
        public List<Produto> findProdutosDoGrupoComLimit(int Limit, string q = null)
        {
            return findProdutosDoGrupo(-1, Limit, q);
        }
    }
}
