/*
 * Lists the products the current user may sell whose code or description contains a search text,
 * by combining two SQL queries. The first query collects products granted to the user from
 * MobileContext, either directly or through a product class, along with class, unit, origin
 * branch, commission and stock for one branch. Unless VendedorVendeProdutoSemPreco returns true
 * for the given date, a second query collects active products that have a price-table item the
 * user can reach under the chosen payment condition. The result is the first set intersected with
 * the second, using Produto as its own equality comparer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.contracts.configuracao;
using com.pelnedex.crm.contracts.produto;
using com.pelnedex.crm.domain.produto;

namespace com.pelnedex.crm.arquitetura.repository.produto
{
    public partial class ProdutoRepository : Repository, IProdutoRepository
    {
        /// <summary>
        /// dataInicioAtendimento is only passed to VendedorVendeProdutoSemPreco, because every
        /// validity window in both queries is checked against CURRENT_DATE. IDCondicaoDePagamento
        /// is used only by the second query. IDFilialEstoque only selects which branch's stock is
        /// joined, and a null value falls back to the context branch. The branch filter on price
        /// tables always uses the context branch, whatever IDFilialEstoque is.
        /// </summary>
        public async Task<List<Produto>> GetProdutosDoVendedor(string descricaoProduto,
            DateTime dataInicioAtendimento, long IDCondicaoDePagamento, long? IDFilialEstoque = null)
        {
            string sql;

            // The ordering column is concatenated into SQL text rather than bound as a parameter,
            // so it must stay a fixed column name and never carry user input.
            string ordenarPor = "DESCRICAO";

            // The null-conditional access means a missing configuration row compares as not equal
            // to "1" and leaves the default in place.
            if ("1".Equals(ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.CONSULTAPRODUTO_ORDENACAO_PRODUTO)?.valor))
            {
                ordenarPor = "DESCRICAO";
            }

            // CAMPO_DESCRICAO is spliced into the select list as raw SQL. The UP subquery unions
            // direct grants, which need a USUARIOPRODUTO validity window covering today, with
            // grants made through a product class, which are checked only for an active or null
            // class status. UNION deduplicates identical (user, product, commission) triples, but
            // one product granted with two different commissions still yields two rows. Because
            // PRODUTOCLASSE is left-joined, a product in several classes yields one row per class.
            // A product with no class has a null CDP.ATIVO and passes the filter, while a product
            // whose only classes are inactive is dropped.
            sql = @"SELECT CDP.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO, 
                                CDP.DESCRICAO AS DESCRICAO_CLASSEDEPRODUTO, 
                                P.IDPRODUTO AS IDPRODUTO, 
                                P.CODIGO AS CODIGO, 
                                " + CAMPO_DESCRICAO + @" AS DESCRICAOCODIGO, 
                                P.DESCRICAO AS DESCRICAO, 
                                P.IDUNIDADEDEMEDIDAVENDA AS IDUNIDADEDEMEDIDAVENDA, 
                                UM.SIGLA AS SIGLA, 
                                P.REQUERSAFRA AS REQUERSAFRA, 
                                UP.COMISSAO AS COMISSAO,  
                                COALESCE(P.PESO,0) AS PESO, 
                                COALESCE(P.QUANTIDADEFRACAO, 1) AS QUANTIDADEFRACAO, 
                                COALESCE(P.QUANTIDADEAPRESENTACAO, 1) AS QUANTIDADEAPRESENTACAO,
                                COALESCE(P.INDUSTRIALIZADO, 0) = 1 AS INDUSTRIALIZADO,
                                P.IDFILIALORIGEM AS IDFILIALORIGEM,
                                LO.DESCRICAO AS FILIALORIGEM,
                                P.TIPOFRETE as TIPOFRETE,
                                P.EMBALAGEM AS EMBALAGEM,
                                COALESCE(E.QUANTIDADE, 0) as ESTOQUE
                           FROM PRODUTO P
                          INNER JOIN (SELECT distinct UP.IDUSUARIO, UP.IDPRODUTO, UP.COMISSAO 
                                        FROM USUARIOPRODUTO UP
                                       WHERE DATE(UP.DATAINICIOVIGENCIA) <= CURRENT_DATE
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
                           LEFT JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = P.IDPRODUTO  
                           LEFT JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                          INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDAVENDA
                           LEFT JOIN FILIAL FO ON FO.IDFILIAL = P.IDFILIALORIGEM
                           LEFT JOIN LOCAL LO ON LO.IDLOCAL = FO.IDLOCAL
                           LEFT JOIN (SELECT ES.IDPRODUTO, ES.QUANTIDADE, MAX(ES.DATAHORAATUALIZACAO) as DATAHORAATUALIZACAO 
                                        FROM ESTOQUE AS ES WHERE ES.IDFILIAL = ? GROUP BY ES.IDPRODUTO ORDER BY ES.DATAHORAATUALIZACAO ) E ON E.IDPRODUTO = P.IDPRODUTO 
                          WHERE UP.IDUSUARIO = ?
                            AND (CDP.ATIVO = 1 OR CDP.ATIVO IS NULL) AND (P.CODIGO || P.DESCRICAO) LIKE ?";

            // The values are positional and must follow the order of the ? placeholders in the
            // text: stock branch, user, then search pattern.
            List<object> l = new List<object>();
            // This fills the ES.IDFILIAL placeholder. A product with no stock row for that branch
            // still appears, with ESTOQUE 0 from the COALESCE.
            l.Add(IDFilialEstoque ?? MobileContext.Instance.getIdFilial());
            l.Add(MobileContext.Instance.getIdUsuario());
            // The search text is matched anywhere in CODIGO concatenated with DESCRICAO. An empty
            // or null descricaoProduto gives "%%", which matches every row whose concatenation is
            // not NULL. Any % or _ typed by the user acts as a wildcard. For example, "ABC"
            // becomes "%ABC%" and matches code "10" plus description "XABCY".
            l.Add("%" + descricaoProduto + "%");

            // The ordering clause is passed to SelectAsync separately from the SQL text.
            List<Produto> produtosUsuario = await SelectAsync<Produto>(sql, l.ToArray(), "ORDER BY " + ordenarPor);
            // This set uses Produto's default equality, not the Produto comparer that is applied
            // in the final intersection.
            HashSet<Produto> hProdutosUsuario = new HashSet<Produto>(produtosUsuario);

            // The list is reused for the second query's parameters. Without clearing it, the three
            // values above would shift every placeholder of the next statement.
            l.Clear();

            // This holds either the price-qualified products or, when no price check applies, the
            // user's own set.
            HashSet<Produto> hProdutosValidos;
            // Only when this returns false is the list narrowed to products that have a valid
            // price for the payment condition.
            if (!VendedorVendeProdutoSemPreco(dataInicioAtendimento))
            {
                // As before, the ordering stays DESCRICAO whatever this setting holds, and it is
                // again concatenated into the SQL text.
                if ("1".Equals(ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.CONSULTAPRODUTO_ORDENACAO_PRODUTO)?.valor))
                {
                    ordenarPor = "DESCRICAO";
                }

                // The inner P subquery keeps only active or null-status products matching the
                // search. TPV gathers products from price-table items whose condition link, table
                // and item are all valid today for IDCondicaoDePagamento. The condition links are
                // reached by the user through six routes: direct assignment, the user's regions,
                // the context branch through PERFILUSUARIOFILIALWEB, locals assigned to the user,
                // locals in the user's regions, and locals whose city belongs to the user's
                // regions. Each route requires its own validity windows to cover today. The city
                // route treats a null CR end date as open by falling back to CURRENT_DATE.
                // COMISSAO is not selected here.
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
                                             P.EMBALAGEM AS EMBALAGEM,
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
                                         WHERE (P.ATIVO = 1 OR P.ATIVO IS NULL) AND (P.CODIGO || P.DESCRICAO) LIKE ?
                                         ORDER BY " + ordenarPor + @"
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
                                                          AND CTF.IDFILIAL = ?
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
                               LEFT JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = P.IDPRODUTO  
                               LEFT JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO  
                              INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDAVENDA
                               LEFT JOIN FILIAL FO ON FO.IDFILIAL = P.IDFILIALORIGEM
                               LEFT JOIN LOCAL LO ON LO.IDLOCAL = FO.IDLOCAL
                               LEFT JOIN (SELECT ES.IDPRODUTO, ES.QUANTIDADE, MAX(ES.DATAHORAATUALIZACAO) as DATAHORAATUALIZACAO 
                                        FROM ESTOQUE AS ES WHERE ES.IDFILIAL = ? GROUP BY ES.IDPRODUTO ORDER BY ES.DATAHORAATUALIZACAO ) E ON E.IDPRODUTO = P.IDPRODUTO 
                              WHERE (CDP.ATIVO = 1 OR CDP.ATIVO IS NULL)";

                // This first value binds the LIKE in the inner P subquery, which appears before
                // all other placeholders in the text.
                l.Add("%" + descricaoProduto + "%");

                // These three values bind U.IDUSUARIO in the direct, region and branch routes, in
                // that order.
                l.Add(MobileContext.Instance.getIdUsuario());
                l.Add(MobileContext.Instance.getIdUsuario());
                l.Add(MobileContext.Instance.getIdUsuario());

                // This binds CTF.IDFILIAL. It uses the context branch rather than IDFilialEstoque,
                // so price tables are tied to the logged-in branch even when stock comes from
                // another branch.
                l.Add(MobileContext.Instance.getIdFilial());

                // These three values bind U.IDUSUARIO in the local, region-local and city-region
                // routes.
                l.Add(MobileContext.Instance.getIdUsuario());
                l.Add(MobileContext.Instance.getIdUsuario());
                l.Add(MobileContext.Instance.getIdUsuario());
                // The payment condition and the user bind CTP.IDCONDICAODEPAGAMENTO and
                // CTUPU.IDUSUARIO, which come after the union closes.
                l.Add(IDCondicaoDePagamento);
                l.Add(MobileContext.Instance.getIdUsuario());

                // This last value binds ES.IDFILIAL in the stock join, which follows the price
                // subquery in the text.
                l.Add(IDFilialEstoque ?? MobileContext.Instance.getIdFilial());

                // No ordering is passed here, because this set is used only for membership in the
                // intersection.
                List<Produto> allResults = await SelectAsync<Produto>(sql, l.ToArray(), "");
                hProdutosValidos = new HashSet<Produto>(allResults);

                // The shared list is cleared after the second query, just as it was after the
                // first.
                l.Clear();
            }
            else 
            {
                // Intersecting the set with itself keeps every granted product, including inactive
                // ones, since only the second query filters P.ATIVO. Duplicates are still
                // collapsed by the Produto comparer.
                hProdutosValidos = hProdutosUsuario;
            }

            // A fresh Produto instance serves as the IEqualityComparer for both the intersection
            // and the final set. Intersect yields elements from hProdutosUsuario, so commission
            // and the other fields come from the first query. For example, if the user is granted
            // A, B and C and the payment condition prices B, C and D, the result holds B and C as
            // read by the first query.
            return new HashSet<Produto>(hProdutosUsuario.Intersect(hProdutosValidos, new Produto()), new Produto()).ToList();
        }
    }
}
