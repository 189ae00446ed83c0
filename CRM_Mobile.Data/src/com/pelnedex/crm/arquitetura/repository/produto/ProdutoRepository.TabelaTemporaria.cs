/*
 * Rebuilds the TEMP_PRODUTO working table with the products the current user may sell. Each
 * product is paired with a price table and payment condition the user can reach, and its prices
 * are scaled by that condition's correction percentage. The single method first empties the table,
 * then runs one INSERT ... SELECT whose placeholders are filled from MobileContext with the user
 * id and filial id, in the order the ? marks appear. Product access comes from direct or
 * class-based user assignments. Price access comes from six user, region, filial and local routes
 * to a payment-condition/price-table link, and stock for the current filial is attached when
 * present.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts.produto;
using com.pelnedex.crm.domain.produto;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace com.pelnedex.crm.arquitetura.repository.produto
{
    public partial class ProdutoRepository : Repository, IProdutoRepository
    {
        /// <summary>
        /// VersionSync only changes the first column of the inserted rows: 1, the default, starts
        /// directly with the class id, while any other value, such as 2, puts a NULL before it. The
        /// selected column count must therefore equal TEMP_PRODUTO's column count for that layout.
        /// The method returns nothing; its result is the table's new contents.
        /// </summary>
        public void montaTEMP_ProdutoComTabelaDePrecoViaCondicaoDePagamento(int VersionSync = 1)
        {
            // Both statements run inside one try, so a failure in either the DELETE or the INSERT
            // reaches the catch below.
            try
            {
                // Clearing every row first makes each call a full rebuild; without it the INSERT
                // would add its rows beside those of an earlier call, since DISTINCT only removes
                // duplicates within the one SELECT.
                this.Execute("DELETE FROM TEMP_PRODUTO");
                // Values are bound positionally, so the list order must follow the order of the ?
                // marks in the final SQL text, not the logical meaning of each one.
                List<Object> parameters = new List<Object>();

                // The INSERT names no target columns, so TEMP_PRODUTO receives the selected values
                // strictly by position; adding, removing or reordering a select item shifts every
                // later column.
                string strSql = "INSERT INTO TEMP_PRODUTO ";

                // VersionSync equal to 1 keeps the plain column list; any other number, including
                // 0 or a negative value, takes the else branch.
                if (VersionSync == 1)
                {
                    // DISTINCT collapses rows that end up identical after projection, e.g. a
                    // product reached through both the direct and the class branch of the access
                    // union, or with two commission values there, since no UP column is selected.
                    strSql += "SELECT DISTINCT  ";
                } else
                {
                    // The extra NULL becomes the first inserted value, shifting every later select
                    // item one column to the right in the target table.
                    strSql += "SELECT DISTINCT NULL, ";
                }

                // Price, maximum and minimum price are each multiplied by (100 + the payment
                // condition's PERCENTUALCORRECAO)/100 and rounded to three decimals; a NULL
                // correction becomes 0, giving factor 100/100 = 1, so the table price passes
                // through only rounded. Missing weight yields 0, missing fraction and presentation
                // quantities yield 1, and INDUSTRIALIZADO is a comparison, so NULL or any value
                // other than 1 becomes false. The LEFT JOIN to PRODUTOCLASSE gives one row per
                // class of a product; unclassed products keep NULL class columns and still pass
                // the active-class filter.
                strSql += @"      CDP.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO, 
                            CDP.DESCRICAO AS DESCRICAO_CLASSEDEPRODUTO, 
                            P.IDPRODUTO AS IDPRODUTO, 
                            P.CODIGO AS CODIGO, 
                            " + ProdutoRepository.CAMPO_DESCRICAO + @" AS DESCRICAOCODIGO, 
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
                            P.TIPOFRETE AS TIPOFRETE,
                            P.EMBALAGEM AS EMBALAGEM,
                            
                            ROUND(ITP.PRECO * ((100 + COALESCE(CDPAG.PERCENTUALCORRECAO, 0))/100), 3) AS PRECO,
                            ITP.DESCONTOMAXIMO AS DESCONTOMAXIMO,
                            ROUND(ITP.PRECOMAXIMO * ((100 + COALESCE(CDPAG.PERCENTUALCORRECAO, 0))/100), 3) AS PRECOMAXIMO,
                            ROUND(ITP.PRECOMINIMO * ((100 + COALESCE(CDPAG.PERCENTUALCORRECAO, 0))/100), 3) AS PRECOMINIMO,
                            ITP.VALORPREMIACAO AS VALORPREMIACAO,
                            ITP.PERCENTUALPREMIACAO AS PERCENTUALPREMIACAO,
                       
                            COALESCE(E.QUANTIDADE, 0) AS ESTOQUE,
                            ITP.PROMOCAO AS PROMOCAO,
                            TPV.IDCONDICAODEPAGAMENTO,
                            TP.IDTABELADEPRECO
                                           
                       FROM PRODUTO P
                      INNER JOIN (SELECT DISTINCT UP.IDUSUARIO, 
                                                  UP.IDPRODUTO, 
                                                  UP.COMISSAO 
                                    FROM USUARIOPRODUTO UP
                                   INNER JOIN PRODUTO P ON P.IDPRODUTO = UP.IDPRODUTO
                                   WHERE DATE(UP.DATAINICIOVIGENCIA) <= CURRENT_DATE
                                     AND (UP.DATAFIMVIGENCIA IS NULL OR DATE(UP.DATAFIMVIGENCIA) >= CURRENT_DATE)                
                                     AND UP.IDPRODUTO IS NOT NULL
                                  UNION
                                  SELECT DISTINCT UP.IDUSUARIO, 
                                                  P.IDPRODUTO, 
                                                  UP.COMISSAO 
                                    FROM CLASSEDEPRODUTO CDP
                                   INNER JOIN (SELECT DISTINCT IDCLASSEDEPRODUTO, IDUSUARIO, COMISSAO FROM USUARIOPRODUTO WHERE IDCLASSEDEPRODUTO IS NOT NULL) UP ON CDP.IDCLASSEDEPRODUTO = UP.IDCLASSEDEPRODUTO              
                                   INNER JOIN PRODUTOCLASSE PC ON PC.IDCLASSEDEPRODUTO = CDP.IDCLASSEDEPRODUTO
                                   INNER JOIN PRODUTO P ON P.IDPRODUTO = PC.IDPRODUTO
                                   WHERE (CDP.ATIVO = 1 OR CDP.ATIVO IS NULL)) UP ON UP.IDPRODUTO = P.IDPRODUTO	
                      INNER JOIN ITEMTABELADEPRECO ITP ON ITP.IDPRODUTO = P.IDPRODUTO
                      INNER JOIN TABELADEPRECO TP ON TP.IDTABELADEPRECO = ITP.IDTABELADEPRECO
                      INNER JOIN CONDICAOTABELAPRECO CTP ON CTP.IDTABELADEPRECO = TP.IDTABELADEPRECO
                      INNER JOIN CONDICAODEPAGAMENTO CDPAG ON CDPAG.IDCONDICAODEPAGAMENTO = CTP.IDCONDICAODEPAGAMENTO
                      INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDAVENDA
                      INNER JOIN (SELECT DISTINCT ITP.IDPRODUTO, 
                                                  CTP.IDCONDICAODEPAGAMENTO,
                                                  CTP.IDCONDICAOTABELAPRECO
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
                                     AND (ITP.DATAFIMVIGENCIA IS NULL OR DATE(ITP.DATAFIMVIGENCIA) >= CURRENT_DATE)) TPV ON TPV.IDPRODUTO = P.IDPRODUTO
                                                                                                                         AND TPV.IDCONDICAOTABELAPRECO = CTP.IDCONDICAOTABELAPRECO
                       LEFT JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = P.IDPRODUTO  
                       LEFT JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO  
                       LEFT JOIN FILIAL FO ON FO.IDFILIAL = P.IDFILIALORIGEM
                       LEFT JOIN LOCAL LO ON LO.IDLOCAL = FO.IDLOCAL
                       LEFT JOIN (SELECT ES.IDPRODUTO, 
                                         ES.QUANTIDADE, 
                                         MAX(ES.IDESTOQUE) AS IDESTOQUE 
                                    FROM ESTOQUE AS ES 
                                   WHERE ES.IDFILIAL = ? 
                                   GROUP BY ES.IDPRODUTO) E ON E.IDPRODUTO = P.IDPRODUTO 
                      WHERE DATE(CTP.DATAINICIOVIGENCIA) <= CURRENT_DATE
                        AND (CTP.DATAFIMVIGENCIA IS NULL OR DATE(CTP.DATAFIMVIGENCIA) >= CURRENT_DATE)
                        AND DATE(TP.DATAINICIOVIGENCIA) <= CURRENT_DATE
                        AND (TP.DATAFIMVIGENCIA IS NULL OR DATE(TP.DATAFIMVIGENCIA) >= CURRENT_DATE)
                        AND DATE(ITP.DATAINICIOVIGENCIA) <= CURRENT_DATE
                        AND (ITP.DATAFIMVIGENCIA IS NULL OR DATE(ITP.DATAFIMVIGENCIA) >= CURRENT_DATE)                                           
                        AND (CDP.ATIVO = 1 OR CDP.ATIVO IS NULL)
                        AND (P.ATIVO = 1 OR P.ATIVO IS NULL)
                        AND UP.IDUSUARIO = ?";

                // The first six values feed the six branches of the union that finds which
                // payment-condition/price-table links reach the current user; this one goes to
                // direct assignments in CONDICAOTABELAPRECOUSUARIO. Each branch keeps a link only
                // while every date range involved contains today, both ends inclusive and a NULL
                // end meaning open, so a link ending today still counts.
                parameters.Add(MobileContext.Instance.getIdUsuario()); // 1
                // Second ?: links granted to a region the user belongs to, requiring both the
                // link's validity and the user-region membership's validity.
                parameters.Add(MobileContext.Instance.getIdUsuario()); // 2
                // Third ?: links granted to a filial; the user's filials come from
                // PERFILUSUARIOFILIALWEB, deduplicated by filial, user and validity dates before
                // the join.
                parameters.Add(MobileContext.Instance.getIdUsuario()); // 3
                // Fourth ?: links granted to a local assigned directly to the user, where the
                // local must be active (NULL counts as active) and ELIMINADO must be 0.
                parameters.Add(MobileContext.Instance.getIdUsuario()); // 4
                // Fifth ?: links granted to a local that lies in one of the user's regions,
                // checking validity on the link, the user-region row and the region-local row.
                parameters.Add(MobileContext.Instance.getIdUsuario()); // 5
                // Sixth ?: links granted to a local whose city belongs to one of the user's
                // regions; the city-region range uses BETWEEN with a NULL end replaced by today,
                // which keeps the same inclusive rule.
                parameters.Add(MobileContext.Instance.getIdUsuario()); // 6
                // Seventh ?: the filial whose ESTOQUE rows are grouped per product; because that
                // join is LEFT, products with no stock row there are kept and get ESTOQUE 0
                // through the COALESCE.
                parameters.Add(MobileContext.Instance.getIdFilial());  // 7
                // Last ?: filters the product-access union to the current user. That union holds
                // direct product assignments valid today plus every product of an assigned class
                // that is active or has ATIVO NULL; the outer query then keeps only active or
                // NULL-ATIVO products with a price item valid today.
                parameters.Add(MobileContext.Instance.getIdUsuario()); // 8

                // The Stopwatch brackets only the INSERT, not the DELETE, so its elapsed time
                // covers the query execution alone.
                Stopwatch stopwatch = new Stopwatch();
                stopwatch.Start();
                // The eight bound values must match the eight ? marks. Each inserted row pairs a
                // product with one payment condition and price table the user reaches, so a
                // product in one table linked to two conditions yields two rows with separately
                // corrected prices. Products whose sales unit has no UNIDADEDEMEDIDA row are left
                // out by the INNER JOIN.
                this.Execute(strSql, parameters);
                stopwatch.Stop();
            }
            catch (Exception exception)
            {
                // The caught exception is thrown again, so callers see the failure; nothing here
                // restores the rows already removed by the DELETE when the INSERT fails.
                string erro = exception.Message;
                throw exception;
            }
        }
    }
}
