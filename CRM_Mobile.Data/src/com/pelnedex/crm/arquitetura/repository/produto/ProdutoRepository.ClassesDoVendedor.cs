/*
 * Builds and caches the list of product classes that the current seller may sell, for the user and
 * branch read from MobileContext. BuscarClassesDoVendedor picks one of three SQL texts. One leaves
 * out price tables and is used when the base class reports that the seller sells products without
 * price. One requires a currently valid price and is used when a single product is searched. The
 * last walks five class levels up from the class ids stored in TEMP_PRODUTOSVIGENTESPORUSUARIO.
 * Which reader runs depends only on idProdutoPesquisar: a real id maps rows to ClasseDeProduto and
 * adds ancestors through AdicionarPai, while -1 expands flattened five-level rows into separate
 * nodes. Both readers store their outcome in CLASSES_QUE_O_VENDEDOR_PODE_VENDER, which later -1
 * calls return directly until refazerPesquisa clears it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using SQLite;
using System.Threading.Tasks;

using com.pelnedex.crm.contracts.produto;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.ClasseDeProduto;
using System.Net.Http;
using Newtonsoft.Json;



namespace com.pelnedex.crm.arquitetura.repository.produto
{
    public partial class ProdutoRepository : Repository, IProdutoRepository
    {
        #region BuscarClassesDoVendedor
        /// <summary>
        /// Returns the seller's product classes, either for one product (idProdutoPesquisar is a
        /// product id) or for the whole catalogue (idProdutoPesquisar is -1). dataInicioAtendimento
        /// is used only to ask the base class whether the seller sells without price.
        /// idLocalFaturamento and pesquisaPorSimilaridade only affect the priced single-product
        /// query. The returned list is the cached field itself, so callers share one instance with
        /// the repository.
        /// </summary>
        public new async Task<List<ClasseDeProduto>> BuscarClassesDoVendedor(int? idLocalFaturamento, long idProdutoPesquisar, bool pesquisaPorSimilaridade, bool refazerPesquisa, DateTime dataInicioAtendimento)
        {
            #region Refazer a Pesquisa
            // Clearing the cache first makes the check below fail, so a fresh query runs even when
            // idProdutoPesquisar is -1.
            if (refazerPesquisa)
            {
                this.CLASSES_QUE_O_VENDEDOR_PODE_VENDER = null;
            }
            #endregion

            #region Se já existe a lista de produtos
            // Only a whole-catalogue request (-1) may be served from the cache. A product search
            // always queries, whatever is cached. Empty results are never cached, because both
            // readers below return a new empty list before assigning the field.
            if (this.CLASSES_QUE_O_VENDEDOR_PODE_VENDER != null && idProdutoPesquisar == -1)
            {
                return (this.CLASSES_QUE_O_VENDEDOR_PODE_VENDER);
            }
            #endregion

            string sql;
            // Holds values only for the '?' placeholders of the no-price query. The temp-table
            // query has no placeholders and gets an empty array.
            List<object> param = new List<object>();

            #region montar o sql

            #region Vendedor Vende Produto Sem Preço
            // The seller check takes precedence over idProdutoPesquisar. On this path the product
            // id, the similarity flag and the billing local are not part of the SQL at all.
            if (base.VendedorVendeProdutoSemPreco(dataInicioAtendimento))
            {
                // Two halves joined by UNION, which also drops duplicate rows. The first half
                // takes classes of products linked to the user one by one in USUARIOPRODUTO. The
                // second half takes classes granted as a whole (IDPRODUTO NULL) and reaches their
                // products through PRODUTOCLASSE. Both halves exclude products whose sale unit
                // symbol is 'N/A', inactive products and links outside their validity. A NULL end
                // date counts as open-ended because COALESCE turns it into CURRENT_DATE, and a
                // NULL ATIVO counts as active. Because the first half uses LEFT JOINs, a product
                // with no class still yields a row with NULL class columns.
                sql = @"SELECT DISTINCT CDP.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO, 
                                        CDP.DESCRICAO AS DESCRICAO,
                                        CDP.IDCLASSEDEPRODUTOSUPERIOR AS IDCLASSEDEPRODUTOSUPERIOR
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
                                        CDP.DESCRICAO AS DESCRICAO,
                                        CDP.IDCLASSEDEPRODUTOSUPERIOR AS IDCLASSEDEPRODUTOSUPERIOR
                          FROM USUARIOPRODUTO UP
                         INNER JOIN PRODUTOCLASSE PC ON UP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                                    AND UP.IDPRODUTO IS NULL
                         INNER JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                         INNER JOIN PRODUTO P ON P.IDPRODUTO = PC.IDPRODUTO
                         INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDAVENDA
                          LEFT JOIN USUARIOPRODUTO UP1 ON UP1.IDPRODUTO = UP.IDPRODUTO
                                                      AND UP1.IDUSUARIO = UP.IDUSUARIO
                         WHERE UM.SIGLA <> 'N/A' 
                           AND CURRENT_DATE BETWEEN UP.DATAINICIOVIGENCIA AND COALESCE(UP.DATAFIMVIGENCIA, CURRENT_DATE)
                           AND UP.IDUSUARIO = ?                                        
                           AND COALESCE(P.ATIVO, 1) = 1
                           AND UP1.IDUSUARIOPRODUTO IS NULL
                           AND COALESCE(CDP.ATIVO, 1) = 1";
                // The two values bind to the two '?' placeholders in order: the first half, then
                // the second. Both are the same user id.
                param.Add(MobileContext.Instance.getIdUsuario());
                param.Add(MobileContext.Instance.getIdUsuario());
            }
            #endregion
            else
            {
                // This branch is the priced single-product search. Every value is formatted
                // directly into the SQL text instead of being bound.
                if (idProdutoPesquisar != -1)
                {
                    // The product filter is appended at the end of both outer WHERE clauses ({10}
                    // and {21}). For example, id 123 with similarity on gives " AND
                    // P.IDPRODUTOSUPERIOR = 123 ", which matches products whose superior product
                    // is 123. With similarity off it gives " AND P.IDPRODUTO = 123 ", which
                    // matches only that product.
                    string produtoSimilaridade = pesquisaPorSimilaridade ? string.Format(" AND P.IDPRODUTOSUPERIOR = {0} ", idProdutoPesquisar) : (idProdutoPesquisar == -1 ? "" : string.Format(" AND P.IDPRODUTO = {0} ", idProdutoPesquisar));
                    // The CTL alias exists only inside the CONDICAOTABELAPRECOLOCAL subqueries, so
                    // this text is placed only there: {4}, {6} and {8} in the first half, and
                    // {15}, {17} and {19} in the second. A value of 7 adds " AND CTL.IDLOCAL = 7",
                    // which restricts those local-based conditions to that local. A null value
                    // leaves them unrestricted. The user, region and branch routes never get this
                    // filter.
                    string complementoLocalFaturamento = (idLocalFaturamento != null) ? string.Format(" AND CTL.IDLOCAL = {0}", idLocalFaturamento.Value) : string.Empty;
                    // Same two halves as the no-price query, but each half also inner-joins TPV.
                    // TPV is the set of distinct products with a price item whose item, table and
                    // payment-condition link are all valid today. The condition must reach the
                    // user by one of six routes: the user directly, the user's regions, the
                    // branch, locals linked to the user, locals linked to the user's regions, or
                    // locals whose city belongs to the user's regions. Each route that goes
                    // through USUARIO also requires the seller validity window, and each route
                    // that goes through LOCAL requires an active, non-deleted local. The argument
                    // list below has 22 entries matched by index, so adding a placeholder means
                    // renumbering all the later ones.
                    sql = string.Format(@"SELECT DISTINCT CDP.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO, CDP.DESCRICAO AS DESCRICAO, CDP.IDCLASSEDEPRODUTOSUPERIOR AS IDCLASSEDEPRODUTOSUPERIOR 
                          FROM USUARIOPRODUTO UP 
                          LEFT JOIN PRODUTOCLASSE PC USING(IDPRODUTO)
                          LEFT JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                         INNER JOIN PRODUTO P USING(IDPRODUTO)
                         INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDAVENDA
                         INNER JOIN (SELECT DISTINCT ITP.IDPRODUTO
                                       FROM ITEMTABELADEPRECO ITP
                                      INNER JOIN TABELADEPRECO TP USING(IDTABELADEPRECO)
                                      INNER JOIN CONDICAOTABELAPRECO CTP USING(IDTABELADEPRECO)
                                      INNER JOIN CONDICAODEPAGAMENTO CDP USING (IDCONDICAODEPAGAMENTO)
                                      WHERE CURRENT_DATE BETWEEN CTP.DATAINICIOVIGENCIA AND COALESCE(CTP.DATAFIMVIGENCIA, CURRENT_DATE)
                                        AND CURRENT_DATE BETWEEN TP.DATAINICIOVIGENCIA AND COALESCE(TP.DATAFIMVIGENCIA, CURRENT_DATE)
                                        AND CURRENT_DATE BETWEEN ITP.DATAINICIOVIGENCIA AND COALESCE(ITP.DATAFIMVIGENCIA, CURRENT_DATE)
                                        AND CTP.IDCONDICAOTABELAPRECO IN (SELECT IDCONDICAOTABELAPRECO 
                                                                            FROM CONDICAOTABELAPRECOUSUARIO CTU
                                                                           INNER JOIN USUARIO U ON U.IDUSUARIO = CTU.IDUSUARIO
                                                                           WHERE U.IDUSUARIO = {0}
                                                                             AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)
                                                                             AND CURRENT_DATE BETWEEN CTU.DATAINICIOVIGENCIA AND COALESCE(CTU.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                          UNION
                                                                          SELECT IDCONDICAOTABELAPRECO
                                                                            FROM CONDICAOTABELAPRECOREGIAO CTR
                                                                           INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = CTR.IDREGIAO
                                                                           INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                           WHERE U.IDUSUARIO = {1}
                                                                             AND CURRENT_DATE BETWEEN CTR.DATAINICIOVIGENCIA AND COALESCE(CTR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                             AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)
                                                                             AND CURRENT_DATE BETWEEN UR.DATAINICIOVIGENCIA AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                          UNION
                                                                          SELECT IDCONDICAOTABELAPRECO
                                                                            FROM CONDICAOTABELAPRECOFILIAL CTF
                                                                           WHERE CTF.IDFILIAL = {2}
                                                                             AND CURRENT_DATE BETWEEN CTF.DATAINICIOVIGENCIA AND COALESCE(CTF.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                          UNION
                                                                          SELECT IDCONDICAOTABELAPRECO
                                                                            FROM CONDICAOTABELAPRECOLOCAL CTL
                                                                           INNER JOIN LOCAL L ON L.IDLOCAL = CTL.IDLOCAL
                                                                           INNER JOIN USUARIOLOCAL UL ON UL.IDLOCAL = CTL.IDLOCAL
                                                                           INNER JOIN USUARIO U ON U.IDUSUARIO = UL.IDUSUARIO
                                                                           WHERE U.IDUSUARIO = {3}
                                                                             AND CURRENT_DATE BETWEEN CTL.DATAINICIOVIGENCIA AND COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                             AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)
                                                                             AND CURRENT_DATE BETWEEN UL.DATAINICIOVIGENCIA AND COALESCE(UL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                             AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0 {4}
                                                                          UNION
                                                                          SELECT IDCONDICAOTABELAPRECO
                                                                            FROM CONDICAOTABELAPRECOLOCAL CTL
                                                                           INNER JOIN LOCAL L ON L.IDLOCAL = CTL.IDLOCAL
                                                                           INNER JOIN REGIAOLOCAL RL ON RL.IDLOCAL = L.IDLOCAL
                                                                           INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = RL.IDREGIAO
                                                                           INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                           WHERE U.IDUSUARIO = {5}
                                                                             AND CURRENT_DATE BETWEEN CTL.DATAINICIOVIGENCIA AND COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                             AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)
                                                                             AND CURRENT_DATE BETWEEN UR.DATAINICIOVIGENCIA AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                             AND CURRENT_DATE BETWEEN RL.DATAINICIOVIGENCIA AND COALESCE(RL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                             AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0 {6}
                                                                          UNION
                                                                          SELECT IDCONDICAOTABELAPRECO
                                                                            FROM CONDICAOTABELAPRECOLOCAL CTL
                                                                           INNER JOIN LOCAL L ON L.IDLOCAL = CTL.IDLOCAL
                                                                           INNER JOIN CIDADEREGIAO CR ON CR.IDCIDADE = L.IDCIDADE
                                                                           INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = CR.IDREGIAO
                                                                           INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                           WHERE U.IDUSUARIO = {7}
                                                                             AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                                             AND CURRENT_DATE BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                             AND CURRENT_DATE BETWEEN CTL.DATAINICIOVIGENCIA AND COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                             AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)
                                                                             AND CURRENT_DATE BETWEEN UR.DATAINICIOVIGENCIA AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                             {8}
                                                                         )) TPV USING(IDPRODUTO)
                         WHERE UM.SIGLA <> 'N/A' 
                           AND CURRENT_DATE BETWEEN UP.DATAINICIOVIGENCIA AND COALESCE(UP.DATAFIMVIGENCIA, CURRENT_DATE)
                           AND UP.IDUSUARIO = {9}
                           AND COALESCE(P.ATIVO, 1) = 1
                           {10}
                        
                        UNION
                        SELECT DISTINCT CDP.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO, CDP.DESCRICAO AS DESCRICAO, CDP.IDCLASSEDEPRODUTOSUPERIOR AS IDCLASSEDEPRODUTOSUPERIOR
                          FROM USUARIOPRODUTO UP
                         INNER JOIN PRODUTOCLASSE PC ON UP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                                    AND UP.IDPRODUTO IS NULL
                          LEFT JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                         INNER JOIN PRODUTO P ON P.IDPRODUTO = PC.IDPRODUTO
                         INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDAVENDA
                         INNER JOIN (SELECT DISTINCT ITP.IDPRODUTO
                                       FROM ITEMTABELADEPRECO ITP
                                      INNER JOIN TABELADEPRECO TP USING(IDTABELADEPRECO)
                                      INNER JOIN CONDICAOTABELAPRECO CTP USING(IDTABELADEPRECO)
                                      INNER JOIN CONDICAODEPAGAMENTO CDP USING (IDCONDICAODEPAGAMENTO)
                                      WHERE CURRENT_DATE BETWEEN CTP.DATAINICIOVIGENCIA AND COALESCE(CTP.DATAFIMVIGENCIA, CURRENT_DATE)
                                        AND CURRENT_DATE BETWEEN TP.DATAINICIOVIGENCIA AND COALESCE(TP.DATAFIMVIGENCIA, CURRENT_DATE)
                                        AND CURRENT_DATE BETWEEN ITP.DATAINICIOVIGENCIA AND COALESCE(ITP.DATAFIMVIGENCIA, CURRENT_DATE)
                                        AND CTP.IDCONDICAOTABELAPRECO IN (SELECT IDCONDICAOTABELAPRECO 
                                                                            FROM CONDICAOTABELAPRECOUSUARIO CTU
                                                                           INNER JOIN USUARIO U ON U.IDUSUARIO = CTU.IDUSUARIO
                                                                           WHERE U.IDUSUARIO = {11}
                                                                             AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)
                                                                             AND CURRENT_DATE BETWEEN CTU.DATAINICIOVIGENCIA AND COALESCE(CTU.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                          UNION
                                                                          SELECT IDCONDICAOTABELAPRECO
                                                                            FROM CONDICAOTABELAPRECOREGIAO CTR
                                                                           INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = CTR.IDREGIAO
                                                                           INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                           WHERE U.IDUSUARIO = {12}
                                                                             AND CURRENT_DATE BETWEEN CTR.DATAINICIOVIGENCIA AND COALESCE(CTR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                             AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)
                                                                             AND CURRENT_DATE BETWEEN UR.DATAINICIOVIGENCIA AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                          UNION
                                                                          SELECT IDCONDICAOTABELAPRECO
                                                                            FROM CONDICAOTABELAPRECOFILIAL CTF
                                                                           WHERE CTF.IDFILIAL = {13}
                                                                             AND CURRENT_DATE BETWEEN CTF.DATAINICIOVIGENCIA AND COALESCE(CTF.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                          UNION
                                                                          SELECT IDCONDICAOTABELAPRECO
                                                                            FROM CONDICAOTABELAPRECOLOCAL CTL
                                                                           INNER JOIN LOCAL L ON L.IDLOCAL = CTL.IDLOCAL
                                                                           INNER JOIN USUARIOLOCAL UL ON UL.IDLOCAL = CTL.IDLOCAL
                                                                           INNER JOIN USUARIO U ON U.IDUSUARIO = UL.IDUSUARIO
                                                                           WHERE U.IDUSUARIO = {14}
                                                                             AND CURRENT_DATE BETWEEN CTL.DATAINICIOVIGENCIA AND COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                             AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)
                                                                             AND CURRENT_DATE BETWEEN UL.DATAINICIOVIGENCIA AND COALESCE(UL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                             AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0 {15}
                                                                          UNION
                                                                          SELECT IDCONDICAOTABELAPRECO
                                                                            FROM CONDICAOTABELAPRECOLOCAL CTL
                                                                           INNER JOIN LOCAL L ON L.IDLOCAL = CTL.IDLOCAL
                                                                           INNER JOIN REGIAOLOCAL RL ON RL.IDLOCAL = L.IDLOCAL
                                                                           INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = RL.IDREGIAO
                                                                           INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                           WHERE U.IDUSUARIO = {16}
                                                                             AND CURRENT_DATE BETWEEN CTL.DATAINICIOVIGENCIA AND COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                             AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)
                                                                             AND CURRENT_DATE BETWEEN UR.DATAINICIOVIGENCIA AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                             AND CURRENT_DATE BETWEEN RL.DATAINICIOVIGENCIA AND COALESCE(RL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                             AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0 {17}
                                                                          UNION
                                                                          SELECT IDCONDICAOTABELAPRECO
                                                                            FROM CONDICAOTABELAPRECOLOCAL CTL
                                                                           INNER JOIN LOCAL L ON L.IDLOCAL = CTL.IDLOCAL
                                                                           INNER JOIN CIDADEREGIAO CR ON CR.IDCIDADE = L.IDCIDADE
                                                                           INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = CR.IDREGIAO
                                                                           INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                           WHERE U.IDUSUARIO = {18}
                                                                             AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                                             AND CURRENT_DATE BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                             AND CURRENT_DATE BETWEEN CTL.DATAINICIOVIGENCIA AND COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                             AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)
                                                                             AND CURRENT_DATE BETWEEN UR.DATAINICIOVIGENCIA AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE) {19}
                                                                         )) TPV ON TPV.IDPRODUTO = P.IDPRODUTO
                          LEFT JOIN USUARIOPRODUTO UP1 ON UP1.IDPRODUTO = UP.IDPRODUTO
                                                      AND UP1.IDUSUARIO = UP.IDUSUARIO
                         WHERE UM.SIGLA <> 'N/A' 
                           AND CURRENT_DATE BETWEEN UP.DATAINICIOVIGENCIA AND COALESCE(UP.DATAFIMVIGENCIA, CURRENT_DATE)
                           AND UP.IDUSUARIO = {20}
                           AND COALESCE(P.ATIVO, 1) = 1
                           AND UP1.IDUSUARIOPRODUTO IS NULL
                           AND COALESCE(CDP.ATIVO, 1) = 1
                           {21}",
                    MobileContext.Instance.getIdUsuario(),
                    MobileContext.Instance.getIdUsuario(),
                    MobileContext.Instance.getIdFilial(),
                    MobileContext.Instance.getIdUsuario(), complementoLocalFaturamento,
                    MobileContext.Instance.getIdUsuario(), complementoLocalFaturamento,
                    MobileContext.Instance.getIdUsuario(), complementoLocalFaturamento,
                    MobileContext.Instance.getIdUsuario(), produtoSimilaridade,
                    MobileContext.Instance.getIdUsuario(),
                    MobileContext.Instance.getIdUsuario(),
                    MobileContext.Instance.getIdFilial(),
                    MobileContext.Instance.getIdUsuario(), complementoLocalFaturamento,
                    MobileContext.Instance.getIdUsuario(), complementoLocalFaturamento,
                    MobileContext.Instance.getIdUsuario(), complementoLocalFaturamento,
                    MobileContext.Instance.getIdUsuario(), produtoSimilaridade);
                    param.Add(MobileContext.Instance.getIdUsuario());
                    param.Add(MobileContext.Instance.getIdUsuario());
                    param.Add(MobileContext.Instance.getIdFilial());
                    param.Add(MobileContext.Instance.getIdUsuario());
                    param.Add(MobileContext.Instance.getIdUsuario());
                    param.Add(MobileContext.Instance.getIdUsuario());
                    param.Add(MobileContext.Instance.getIdUsuario());
                    param.Add(MobileContext.Instance.getIdUsuario());
                    param.Add(MobileContext.Instance.getIdUsuario());
                    param.Add(MobileContext.Instance.getIdFilial());
                    param.Add(MobileContext.Instance.getIdUsuario());
                    param.Add(MobileContext.Instance.getIdUsuario());
                    param.Add(MobileContext.Instance.getIdUsuario());
                    param.Add(MobileContext.Instance.getIdUsuario());
                }
                else
                {

                    #region Passou por aqui a primeira vez utiliza a Tabela Temporaria
                    // Treats each distinct class id in TEMP_PRODUTOSVIGENTESPORUSUARIO as a
                    // level-5 class and inner-joins four levels of parents. A class therefore
                    // yields a row only if it sits exactly five levels below a root (N1 has no
                    // superior) and all five classes have ATIVO = 1. A shallower class, or any
                    // inactive ancestor, drops the whole chain. If the temp table is empty, the
                    // query returns nothing and the method returns an empty list without caching.
                    // Rows come out ordered by the N2 id; naming that column twice in ORDER BY
                    // changes nothing.
                    sql = @"SELECT N1.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO_N1,
                                   N1.DESCRICAO AS DESCRICAO_N1,
                                   N2.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO_N2,
                                   N2.DESCRICAO AS DESCRICAO_N2,
                                   N3.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO_N3,
                                   N3.DESCRICAO AS DESCRICAO_N3,
                                   N4.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO_N4,
                                   N4.DESCRICAO AS DESCRICAO_N4,
                                   N5.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO_N5,
                                   N5.DESCRICAO AS DESCRICAO_N5
                              FROM CLASSEDEPRODUTO N5
                             INNER JOIN (SELECT DISTINCT IDCLASSEDEPRODUTO 
                                           FROM TEMP_PRODUTOSVIGENTESPORUSUARIO) TMP ON TMP.IDCLASSEDEPRODUTO = N5.IDCLASSEDEPRODUTO
                             INNER JOIN CLASSEDEPRODUTO N4 ON N4.IDCLASSEDEPRODUTO = N5.IDCLASSEDEPRODUTOSUPERIOR
                                                          AND N4.ATIVO = 1
                             INNER JOIN CLASSEDEPRODUTO N3 ON N3.IDCLASSEDEPRODUTO = N4.IDCLASSEDEPRODUTOSUPERIOR
                                                          AND N3.ATIVO = 1
                             INNER JOIN CLASSEDEPRODUTO N2 ON N2.IDCLASSEDEPRODUTO = N3.IDCLASSEDEPRODUTOSUPERIOR
                                                          AND N2.ATIVO = 1
                             INNER JOIN CLASSEDEPRODUTO N1 ON N1.IDCLASSEDEPRODUTO = N2.IDCLASSEDEPRODUTOSUPERIOR
                                                          AND N1.IDCLASSEDEPRODUTOSUPERIOR IS NULL
                                                          AND N1.ATIVO = 1
                             WHERE N5.ATIVO = 1 ORDER BY N2.IDCLASSEDEPRODUTO, N2.IDCLASSEDEPRODUTO";

                    #endregion
                }
            }

            #endregion

            List<ClasseDeProduto> classesVendedor;
            // The reader is chosen by idProdutoPesquisar alone, not by which SQL text was built
            // above.
            if (idProdutoPesquisar != -1)
            {
                Stopwatch tempo = new Stopwatch();
                tempo.Start();
                List<ClasseDeProduto> classes = await base.SelectAsync<ClasseDeProduto>(sql, param.ToArray(), "");
                tempo.Stop();

                // An empty result returns a new list and leaves the cache untouched. Whatever an
                // earlier call stored there stays in place.
                if (classes.Count == 0)
                    return new List<ClasseDeProduto>();

                tempo.Reset();
                tempo.Start();
                // Loads every class with ATIVO = 1, whether or not it belongs to the seller. This
                // list is the lookup table for walking from each found class up to its parents.
                List<ClasseDeProduto> todasAsClassesAtivas = await base.SelectAsync<ClasseDeProduto>("SELECT CP.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO, " +
                                                    "CP.DESCRICAO AS DESCRICAO, " +
                                                    "CP.ATIVO AS ATIVO, " +
                                                    "CP.CODIGO AS CODIGO, " +
                                                    "CP.IDCLASSEDEPRODUTOSUPERIOR AS IDCLASSEDEPRODUTOSUPERIOR " +
                                                "FROM CLASSEDEPRODUTO AS CP " +
                                               "WHERE CP.ATIVO = 1",
                                                    null, "");
                tempo.Stop();

                // The loop and the sort run on a thread-pool thread. Because the task is awaited,
                // classesVendedor and the cache are both set before the return below reads the
                // field. Find is a linear scan, so the cost grows with the number of found classes
                // times the number of active classes.
                await Task.Run(() =>
                {
                    classesVendedor = new List<ClasseDeProduto>();
                    foreach (ClasseDeProduto item in classes)
                    {
                        // A found class is added only when its ativo value equals decimal 1. Its
                        // parent is still looked up whether or not it was added. List.Add does no
                        // duplicate check, so a class reached twice appears twice unless
                        // AdicionarPai prevents it.
                        if (item.ativo == (decimal)1)
                        {
                            classesVendedor.Add(item);
                        }

                        // Find returns the first active class whose id equals the superior id, or
                        // null. When the parent is missing from the active list (for example the
                        // class is a root or its parent is inactive), no ancestors are added for
                        // this item.
                        ClasseDeProduto PAI = todasAsClassesAtivas.Find(_ => _.idClasseDeProduto == item.idClasseDeProdutoSuperior);
                        if (PAI != null)
                            AdicionarPai(PAI, todasAsClassesAtivas, classesVendedor);
                    }

                    // Orders the list by nivel, highest first, and copies it into a new list.
                    // OrderByDescending is stable, so classes on the same level keep the order in
                    // which they were added. This overwrites the shared cache with a
                    // product-specific result, so a later -1 call without refazerPesquisa returns
                    // this list.
                    this.CLASSES_QUE_O_VENDEDOR_PODE_VENDER = new List<ClasseDeProduto>(classesVendedor.OrderByDescending(_ => _.nivel));
                });
            }
            else
            {
                Stopwatch tempo = new Stopwatch();
                tempo.Start();
                // Each row is one five-level chain flattened into the _N1 to _N5 columns that
                // ClasseDeProdutoAux receives.
                List<ClasseDeProdutoAux> classes = await base.SelectAsync<ClasseDeProdutoAux>(sql, param.ToArray(), "");
                tempo.Stop();
                if (classes.Count == 0)
                    return new List<ClasseDeProduto>();

                // Duplicates are judged by the IEqualityComparer that a ClasseDeProduto instance
                // supplies. When Add meets a node the comparer finds equal to one already present,
                // the earlier node is kept and the new one is dropped, including its caminho.
                HashSet<ClasseDeProduto> hashTree = new HashSet<ClasseDeProduto>(new ClasseDeProduto());
                foreach (ClasseDeProdutoAux classe in classes)
                {
                    // Each row produces five nodes, one per level. nivel records the depth, from 1
                    // for the root to 5 for the class read from the temp table. Rows that share
                    // upper levels produce the same upper nodes again, and the set decides whether
                    // they are kept.
                    ClasseDeProduto classeN1 = new ClasseDeProduto();
                    classeN1.idClasseDeProduto = classe.IDCLASSEDEPRODUTO_N1;
                    classeN1.descricao = classe.DESCRICAO_N1;
                    classeN1.nivel = 1;
                    hashTree.Add(classeN1);

                    ClasseDeProduto classeN2 = new ClasseDeProduto();
                    classeN2.idClasseDeProduto = classe.IDCLASSEDEPRODUTO_N2;
                    classeN2.descricao = classe.DESCRICAO_N2;
                    classeN2.nivel = 2;
                    // caminho lists ancestor ids from the nearest one up to the root. For the row
                    // N1=10, N2=20, N3=30, N4=40, N5=50, node 20 gets [10], node 30 gets [20, 10]
                    // and node 50 gets [40, 30, 20, 10]. The root node gets nothing added.
                    classeN2.caminho.Add(classe.IDCLASSEDEPRODUTO_N1);
                    hashTree.Add(classeN2);

                    ClasseDeProduto classeN3 = new ClasseDeProduto();
                    classeN3.idClasseDeProduto = classe.IDCLASSEDEPRODUTO_N3;
                    classeN3.descricao = classe.DESCRICAO_N3;
                    classeN3.nivel = 3;
                    classeN3.caminho.Add(classe.IDCLASSEDEPRODUTO_N2);
                    classeN3.caminho.Add(classe.IDCLASSEDEPRODUTO_N1);
                    hashTree.Add(classeN3);

                    ClasseDeProduto classeN4 = new ClasseDeProduto();
                    classeN4.idClasseDeProduto = classe.IDCLASSEDEPRODUTO_N4;
                    classeN4.descricao = classe.DESCRICAO_N4;
                    classeN4.nivel = 4;
                    classeN4.caminho.Add(classe.IDCLASSEDEPRODUTO_N3);
                    classeN4.caminho.Add(classe.IDCLASSEDEPRODUTO_N2);
                    classeN4.caminho.Add(classe.IDCLASSEDEPRODUTO_N1);
                    hashTree.Add(classeN4);

                    // The level-5 node carries the full four-step path to its root. This is the
                    // only node built from the class id that actually came from the temp table.
                    ClasseDeProduto classeN5 = new ClasseDeProduto();
                    classeN5.idClasseDeProduto = classe.IDCLASSEDEPRODUTO_N5;
                    classeN5.descricao = classe.DESCRICAO_N5;
                    classeN5.nivel = 5;
                    classeN5.caminho.Add(classe.IDCLASSEDEPRODUTO_N4);
                    classeN5.caminho.Add(classe.IDCLASSEDEPRODUTO_N3);
                    classeN5.caminho.Add(classe.IDCLASSEDEPRODUTO_N2);
                    classeN5.caminho.Add(classe.IDCLASSEDEPRODUTO_N1);
                    hashTree.Add(classeN5);
                }
                // HashSet enumeration order is not defined, so unlike the product-search branch
                // this list is not sorted by level. Callers needing an order must sort it
                // themselves.
                this.CLASSES_QUE_O_VENDEDOR_PODE_VENDER = hashTree.ToList();
            }

            // Returns the cached field itself, not a copy. A caller that changes the list changes
            // what later -1 calls receive.
            return (this.CLASSES_QUE_O_VENDEDOR_PODE_VENDER);
        }
        #endregion
    }
}
