/*
 * Reads products, input packages and harvests (SAFRA) from the local database through the
 * inherited Select<T> helper, building SQL text whose joins and filters depend on branch
 * parameters read through DCParametro. The product queries share one pattern:
 * EXIBIR_UMVENDA_PLANOINSUMO equal to "1" turns the sales-unit join from LEFT into INNER, and
 * PLANODEINSUMO_REQUER_PRODUTOSUPERIOR equal to "1" keeps only products with no IDPRODUTOSUPERIOR.
 * A failed parameter lookup leaves the default. Prices come from a LEFT JOIN on PRECOPRODUTO
 * limited to rows valid today, so products without a price still appear with null values. The
 * harvest methods chain: findIDSafraAnterior reads a description with findDescricaoSafra, moves
 * its years back one, and resolves the new text with findSafraPorDescricao.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.contracts.produto;
using CRM_Mobile.Domain;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.vendedor;
using System.Net.Http;
using Newtonsoft.Json;
using com.pelnedex.crm.domain.ClasseDeProduto;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.domain;

namespace com.pelnedex.crm.arquitetura.repository.produto
{
    public partial class ProdutoRepository : Repository, IProdutoRepository
    {

        DateTime? dataAtendimento;
        Vendedor _vendedor;

        public List<ClasseDeProduto> CLASSES_QUE_O_VENDEDOR_PODE_VENDER;

        /// <summary>
        /// Lists active products linked to a USUARIOPRODUTO row, either directly or through one of
        /// their classes, whose validity covers today. IDProduto -1 means no product filter, a null
        /// Limit means no LIMIT, and a null or empty q means no text search. Because
        /// CDP.IDCLASSEDEPRODUTO is in the GROUP BY, a product in two active classes comes back
        /// once per class.
        /// </summary>
        List<Produto> findProdutosDoGrupo(long IDProduto = -1, int? Limit = null, string q = null)
        {
            string sqlWhere = null;
            List<object> pars = null;
            // -1 is the "no product" value. Any other id adds the first placeholder, and it must
            // be added to pars before the search text because sqlWhere comes before
            // queryBuscaProduto in the SQL.
            if (IDProduto != -1)
            {
                pars = new List<object>();
                pars.Add(IDProduto);
                sqlWhere = " AND PRO.IDPRODUTO = ?";
            }

            //VERIFICA SE NÃO POSSUI NENHUMA UNIDADE DE MEDIDA DE VENDA CADASTRADA PARA PRODUTOS
            bool unidadeMedidaVendaRequerida = false;
            // Any exception from the parameter lookup is swallowed, so the flag stays false and
            // the sales-unit join stays LEFT.
            try
            {
                unidadeMedidaVendaRequerida = "1".Equals(DCParametro.getParameterValue("EXIBIR_UMVENDA_PLANOINSUMO", MobileContext.Instance.getIdFilial(), true));
            }
            catch { }

            //VERIFICA SE O PRODUTO É PAI POR PRODUTOSUPERIOR
            bool projetoRequerPai = false;
            // Same fallback as above: a failed lookup leaves the parent filter off.
            try
            {
                projetoRequerPai = "1".Equals(DCParametro.getParameterValue("PLANODEINSUMO_REQUER_PRODUTOSUPERIOR", MobileContext.Instance.getIdFilial(), true));
            }
            catch { }

            string queryBuscaProduto = string.Empty;
            if (!string.IsNullOrEmpty(q))
            {
                // pars is still null when no IDProduto was given, so it is created here only when
                // the search needs it.
                if (pars == null)
                    pars = new List<object>();
                // The text is upper-cased and wrapped in wildcards to match anywhere in "(CODIGO)
                // DESCRICAO". For example, q "soja" becomes "%SOJA%" and matches "(123) Soja RR",
                // and searching "123" finds the product by its code.
                pars.Add("%" + q.ToUpper() + "%");
                queryBuscaProduto = " AND UPPER('(' || PRO.CODIGO || ') ' || PRO.DESCRICAO) LIKE ?";
            }

            // MAX over PP.VALOR and PP.VALOREMDOLAR collapses several price rows valid today into
            // one value per group. PP dates are wrapped in DATE() so stored date-times compare by
            // day only. The interpolated pieces hold only fixed text or "?" placeholders, so user
            // text reaches the query only through pars.
            var sql = $@"SELECT DISTINCT PRO.CODIGO AS CODIGO,
                                            PRO.IDPRODUTO AS IDPRODUTO,
                                            '(' || PRO.CODIGO || ') ' || PRO.DESCRICAO AS DESCRICAOCODIGO,
                                            PRO.DESCRICAO AS DESCRICAO,
                                            PRO.IDUNIDADEDEMEDIDA AS IDUNIDADEDEMEDIDAPADRAO, 
                                            UM.SIGLA AS SIGLA,
                                            PRO.IDUNIDADEDEMEDIDAVENDA AS IDUNIDADEDEMEDIDAVENDA,  
                                            UMV.SIGLA AS UMV_SIGLA, 
                                            COALESCE(PRO.QUANTIDADEFRACAO, 1) AS QUANTIDADEFRACAO,
                                            PRO.QUANTIDADEAPRESENTACAO AS QUANTIDADEAPRESENTACAO,
                                            CDP.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO,
                                            MAX(PP.VALOR) AS VALOR, 
                                            MAX(PP.VALOREMDOLAR) AS VALOREMDOLAR,
                                            COALESCE(PRO.INDUSTRIALIZADO, 0) = 1 AS INDUSTRIALIZADO,
                                            PRO.TIPOFRETE,
                                            PRO.SEMENTE
                              FROM PRODUTO PRO
                             INNER JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = PRO.IDPRODUTO
                             INNER JOIN USUARIOPRODUTO UP ON (UP.IDPRODUTO = PRO.IDPRODUTO OR UP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO)
                                                         AND CURRENT_DATE BETWEEN UP.DATAINICIOVIGENCIA AND COALESCE(UP.DATAFIMVIGENCIA, CURRENT_DATE)
                             INNER JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                                           AND COALESCE(CDP.ATIVO, 1) = 1
                             INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = PRO.IDUNIDADEDEMEDIDA
                                                          AND UM.SIGLA <> 'N/A' 
                             {(unidadeMedidaVendaRequerida ? "INNER" : "LEFT")} JOIN UNIDADEDEMEDIDA UMV ON UMV.IDUNIDADEDEMEDIDA = PRO.IDUNIDADEDEMEDIDAVENDA 
                                                                     AND UMV.SIGLA <> 'N/A'
                              LEFT JOIN PRECOPRODUTO PP ON PP.IDPRODUTO = PRO.IDPRODUTO 
                                                       AND CURRENT_DATE BETWEEN DATE(PP.DATAINICIAL) AND COALESCE(DATE(PP.DATAFINAL), CURRENT_DATE)
                             WHERE COALESCE(PRO.ATIVO, 1) = 1 
                             {(projetoRequerPai ? " AND PRO.IDPRODUTOSUPERIOR IS NULL " : "")}
                             {sqlWhere}
                             {queryBuscaProduto}
                             GROUP BY PRO.CODIGO, 
                                      PRO.IDPRODUTO, 
                                      PRO.DESCRICAO, 
                                      PRO.IDUNIDADEDEMEDIDA, 
                                      UM.SIGLA,
                                      PRO.IDUNIDADEDEMEDIDAVENDA,
                                      UMV.SIGLA,
                                      CDP.IDCLASSEDEPRODUTO,
                                      PRO.TIPOFRETE 
                             ORDER BY PRO.DESCRICAO";

            // LIMIT is appended after ORDER BY, which is where the syntax requires it. Limit is an
            // int, so only digits are interpolated.
            if (Limit != null)
            {
                sql += $" LIMIT {Limit}";
            }

            // pars is null when neither the id nor the search text was given, and the query then
            // has no placeholders.
            return this.Select<Produto>(sql, pars);
        }

        /**
         * Retorna os produtos que possuem composição de produtos e sazonalidade de produtos de acordo com o filtro selecionado.
         */
        public List<Produto> findProdutosComComposicaoProdutoESazonalidade(string where = "")
        {
            // Products are kept only if they have at least one COMPOSICAOPRODUTO row and one
            // SAZONALIDADEPRODUTO row, because both are INNER JOINs. The where argument is pasted
            // in raw after the ATIVO filter, so it must start with AND, or be empty. Unlike
            // findProdutosDoGrupo, the price dates here are compared without DATE().
            var sql = $@"SELECT DISTINCT PRO.CODIGO AS CODIGO,
                                           PRO.IDPRODUTO AS IDPRODUTO,
                                           '(' || PRO.CODIGO || ') ' || PRO.DESCRICAO AS DESCRICAOCODIGO,
                                           PRO.DESCRICAO AS DESCRICAO,
                                           PRO.IDUNIDADEDEMEDIDA AS IDUNIDADEDEMEDIDAPADRAO, 
                                           UM.SIGLA AS SIGLA,
                                           COALESCE(PRO.QUANTIDADEFRACAO, 1) AS QUANTIDADEFRACAO,
                                           MAX(PP.VALOR) AS VALOR, 
                                           MAX(PP.VALOREMDOLAR) AS VALOREMDOLAR,
                                           COALESCE(PRO.INDUSTRIALIZADO, 0) = 1 AS INDUSTRIALIZADO
                             FROM PRODUTO PRO
                            INNER JOIN COMPOSICAOPRODUTO CP ON CP.IDPRODUTO = PRO.IDPRODUTO
                            INNER JOIN SAZONALIDADEPRODUTO SP ON SP.IDPRODUTO = PRO.IDPRODUTO 
                            INNER JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = PRO.IDPRODUTO
                            INNER JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                                          AND COALESCE(CDP.ATIVO, 1) = 1
                            INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = PRO.IDUNIDADEDEMEDIDA 
                             LEFT JOIN PRECOPRODUTO PP ON PP.IDPRODUTO = PRO.IDPRODUTO 
                                                      AND CURRENT_DATE BETWEEN PP.DATAINICIAL AND COALESCE(PP.DATAFINAL, CURRENT_DATE)
                            WHERE UM.SIGLA <> 'N/A' 
                              AND COALESCE(PRO.ATIVO, 1) = 1 {where}
                            GROUP BY PRO.CODIGO, 
                                     PRO.IDPRODUTO, 
                                     PRO.DESCRICAO, 
                                     PRO.IDUNIDADEDEMEDIDA, 
                                     PRO.QUANTIDADEFRACAO, 
                                     CDP.IDCLASSEDEPRODUTO 
                            ORDER BY PRO.DESCRICAO";
            // No parameters are passed, so any value inside where must already be literal SQL.
            return base.Select<Produto>(sql, null);
        }

        /// <summary>
        /// Lists the items of package idPacote from INSUMOPACOTE whose product the current user
        /// holds in USUARIOPRODUTO on a validity covering today. The user holds a product either
        /// directly or through its class: COALESCE picks the direct IDPRODUTO, otherwise the
        /// class's product. SIGLA and IDUNIDADEDEMEDIDA come from the package item's unit, not from
        /// the product's default unit. search is raw SQL appended to the WHERE and must start with
        /// AND.
        /// </summary>
        public List<Produto> findProdutosDoPacote(long idPacote, string search)
        {
            // The default LEFT join keeps products with no sales unit, or whose sales unit is N/A,
            // with UMV_SIGLA null.
            string instrucaoJoin = " LEFT JOIN UNIDADEDEMEDIDA UMV ON (UMV.IDUNIDADEDEMEDIDA = PRODUTO.IDUNIDADEDEMEDIDAVENDA AND UMV.SIGLA <> 'N/A') ";

            //VERIFICA SE NÃO POSSUI NENHUMA UNIDADE DE MEDIDA DE VENDA CADASTRADA PARA PRODUTOS
            try
            {
                var parametro_EXIBIR_UMVENDA_PLANOINSUMO = DCParametro.getParameterValue("EXIBIR_UMVENDA_PLANOINSUMO", MobileContext.Instance.getIdFilial(), true);

                // With the parameter at "1", the INNER join drops products that lack a usable
                // sales unit.
                if ("1".Equals(parametro_EXIBIR_UMVENDA_PLANOINSUMO))
                {
                    instrucaoJoin = " INNER JOIN UNIDADEDEMEDIDA UMV ON (UMV.IDUNIDADEDEMEDIDA = PRODUTO.IDUNIDADEDEMEDIDAVENDA AND UMV.SIGLA <> 'N/A') ";
                }
            }
            catch { }

            //VERIFICA SE O PRODUTO É PAI POR PRODUTOSUPERIOR
            string instrucaoSearch = "";
            try
            {
                string parametro_PLANODEINSUMO_REQUER_PRODUTOSUPERIOR = DCParametro.getParameterValue("PLANODEINSUMO_REQUER_PRODUTOSUPERIOR", MobileContext.Instance.getIdFilial(), true);

                if ("1".Equals(parametro_PLANODEINSUMO_REQUER_PRODUTOSUPERIOR))
                {
                    // Keeps only top-level products, those with no IDPRODUTOSUPERIOR.
                    instrucaoSearch = " AND PRODUTO.IDPRODUTOSUPERIOR IS NULL ";
                }
            }
            catch { }

            // The caller's filter goes after the parent filter. A null search leaves the text
            // unchanged.
            instrucaoSearch += search;

            // The order follows the placeholders: the user id is inside the subquery, and the
            // package id is in the outer WHERE.
            var pars = new object[] { MobileContext.Instance.getIdUsuario(), idPacote };
            // The third argument passes the ORDER BY clause to Select separately from the query
            // body.
            return this.Select<Produto>(@"SELECT DISTINCT IDINSUMOPACOTE, 
                                                     PRODUTO.IDPRODUTO AS IDPRODUTO, 
                                                     IDPACOTE, 
                                                     IP.QUANTIDADE AS QUANTIDADE, 
                                                     PRODUTO.DESCRICAO AS DESCRICAO, 
                                                     UM.SIGLA AS SIGLA, 
                                                     UM.IDUNIDADEDEMEDIDA AS IDUNIDADEDEMEDIDA, 
                                                     PRODUTO.IDUNIDADEDEMEDIDA as IDUNIDADEDEMEDIDAPADRAO, 
                                                     IP.DATAENTREGA, 
                                                     PRODUTO.CODIGO AS CODIGO, 
                                                     PRODUTO.QUANTIDADEAPRESENTACAO AS QUANTIDADEAPRESENTACAO, 
                                                     PP.VALOR AS VALOR, 
                                                     PP.VALOREMDOLAR AS VALOREMDOLAR, 
                                                     UMV.SIGLA AS UMV_SIGLA, 
                                                     PRODUTO.IDUNIDADEDEMEDIDAVENDA AS IDUNIDADEDEMEDIDAVENDA,
                                                     COALESCE(PRODUTO.INDUSTRIALIZADO, 0) = 1 AS INDUSTRIALIZADO
                                       FROM INSUMOPACOTE IP 
                                      INNER JOIN PRODUTO ON (PRODUTO.IDPRODUTO = IP.IDPRODUTO
                                         AND PRODUTO.IDPRODUTO IN (SELECT DISTINCT COALESCE(USUARIOPRODUTO.IDPRODUTO, PRODUTOCLASSE.IDPRODUTO) AS IDPRODUTO
                                                                   FROM USUARIOPRODUTO
                                                                     LEFT JOIN CLASSEDEPRODUTO ON(USUARIOPRODUTO.IDCLASSEDEPRODUTO = CLASSEDEPRODUTO.IDCLASSEDEPRODUTO)
                                                                     LEFT JOIN PRODUTOCLASSE   ON(CLASSEDEPRODUTO.IDCLASSEDEPRODUTO = PRODUTOCLASSE.IDCLASSEDEPRODUTO)
                                                                   WHERE USUARIOPRODUTO.IDUSUARIO = ?
                                                                     AND (USUARIOPRODUTO.DATAINICIOVIGENCIA <= CURRENT_DATE
                                                                          AND COALESCE(USUARIOPRODUTO.DATAFIMVIGENCIA, CURRENT_DATE) >= CURRENT_DATE)))
                                      INNER JOIN UNIDADEDEMEDIDA UM ON IP.IDUNIDADEDEMEDIDA = UM.IDUNIDADEDEMEDIDA" + instrucaoJoin + @" LEFT JOIN PRECOPRODUTO PP ON PP.IDPRODUTO = PRODUTO.IDPRODUTO 
                                                                AND PP.DATAINICIAL <= CURRENT_DATE 
                                                                AND (PP.DATAFINAL >= CURRENT_DATE OR PP.DATAFINAL IS NULL) 
                                      WHERE IP.IDPACOTE = ? " + instrucaoSearch, pars, @" ORDER BY PRODUTO.DESCRICAO ");
        }

        /// <summary>
        /// Despite its name, idPacote is matched against PNT.IDPOTENCIALNIVELTECNOLOGICO. The
        /// method lists that record's PACOTEINSUMOS products that the current user holds, together
        /// with harvest, technology level and branch address details. A package item's own PRECO
        /// and VALOREMDOLAR take precedence over the product price through COALESCE. search is raw
        /// SQL appended after the active-product filter.
        /// </summary>
        public List<Produto> findProdutosDoPotNivelTec(long idPacote, string search)
        {
            string instrucaoJoin = " LEFT JOIN UNIDADEDEMEDIDA UMV ON (UMV.IDUNIDADEDEMEDIDA = PRODUTO.IDUNIDADEDEMEDIDAVENDA AND UMV.SIGLA <> 'N/A') ";

            //VERIFICA SE NÃO POSSUI NENHUMA UNIDADE DE MEDIDA DE VENDA CADASTRADA PARA PRODUTOS
            try
            {
                // Same fallback as findProdutosDoPacote: a missing or failing parameter keeps the
                // LEFT join.
                var parametro_EXIBIR_UMVENDA_PLANOINSUMO = DCParametro.getParameterValue("EXIBIR_UMVENDA_PLANOINSUMO", MobileContext.Instance.getIdFilial(), true);

                if ("1".Equals(parametro_EXIBIR_UMVENDA_PLANOINSUMO))
                {
                    instrucaoJoin = " INNER JOIN UNIDADEDEMEDIDA UMV ON (UMV.IDUNIDADEDEMEDIDA = PRODUTO.IDUNIDADEDEMEDIDAVENDA AND UMV.SIGLA <> 'N/A') ";
                }
            }
            catch { }

            //VERIFICA SE O PRODUTO É PAI POR PRODUTOSUPERIOR
            string instrucaoSearch = "";
            try
            {
                string parametro_PLANODEINSUMO_REQUER_PRODUTOSUPERIOR = DCParametro.getParameterValue("PLANODEINSUMO_REQUER_PRODUTOSUPERIOR", MobileContext.Instance.getIdFilial(), true);

                if ("1".Equals(parametro_PLANODEINSUMO_REQUER_PRODUTOSUPERIOR))
                {
                    // Adds the top-level-only filter, and the caller's search text is appended
                    // after it.
                    instrucaoSearch = " AND PRODUTO.IDPRODUTOSUPERIOR IS NULL ";
                }
            }
            catch { }

            instrucaoSearch += search;

            // The placeholders run in this order: user id, level id, then the application's
            // current date twice for the package item's start and end validity. The subquery and
            // price join use SQL CURRENT_DATE instead.
            var pars = new object[] { MobileContext.Instance.getIdUsuario(), idPacote, Contexto.Instance.DataHoraAtual.Date, Contexto.Instance.DataHoraAtual.Date };
            // {0} receives the sales-unit join and {1} the filters. A package item qualifies when
            // today falls inside its validity, when it has a start date and a null end date, or
            // when both dates are null.
            return this.Select<Produto>(string.Format(@"
                   SELECT DISTINCT PRODUTO.IDPRODUTO AS IDPRODUTO,
                          PRODUTO.DESCRICAO AS DESCRICAO,
                          PNT.IDPOTENCIALNIVELTECNOLOGICO AS IDPOTENCIALNIVELTECNOLOGICO,
                          PACOTEINSUMOS.IDPACOTEINSUMOS AS IDPACOTEINSUMOS,
                            PACOTEINSUMOS.QUANTIDADE AS QUANTIDADE,
                            UNIDADEDEMEDIDA.SIGLA AS SIGLA,
                          PRODUTO.IDUNIDADEDEMEDIDA AS IDUNIDADEDEMEDIDAPADRAO,
                            PNT.IDNIVELTECNOLOGICO AS IDNIVELTECNOLOGICO,
                          PNT.IDSAFRA AS IDSAFRA,
                          PNT.IDFILIAL AS IDFILIAL, PNT.IDPOTENCIALNIVELTECNOLOGICO,
                          NT.DESCRICAO AS NT_DESCRICAO,
                          SAFRA.DESCRICAO AS S_DESCRICAO,
                          COALESCE(LOCAL.ENDERECO,'') AS LOCAL_DESCRICAO,
                          PNT.VALOR AS VALORPACOTE,
                          NT.IDGRUPOEMPRESARIAL AS IDGRUPOEMPRESARIAL,
                          COALESCE(PACOTEINSUMOS.PRECO, PP.VALOR) AS VALOR,
                          PRODUTO.CODIGO AS CODIGO,
                          PRODUTO.QUANTIDADEAPRESENTACAO AS QUANTIDADEAPRESENTACAO,
                          PACOTEINSUMOS.QUANTIDADEMINIMA AS QUANTIDADEMINIMA, 
                          PACOTEINSUMOS.DATAENTREGA AS DATAENTREGA, 
                          COALESCE(PACOTEINSUMOS.VALOREMDOLAR, PP.VALOREMDOLAR) AS VALOREMDOLAR,
                          UMV.SIGLA AS UMV_SIGLA,
                          PRODUTO.IDUNIDADEDEMEDIDAVENDA  AS IDUNIDADEDEMEDIDAVENDA
                   FROM POTENCIALNIVELTECNOLOGICO PNT
                      INNER JOIN SAFRA ON (PNT.IDSAFRA = SAFRA.IDSAFRA)
                      INNER JOIN NIVELTECNOLOGICO NT ON (PNT.IDNIVELTECNOLOGICO = NT.IDNIVELTECNOLOGICO)
                        INNER JOIN PACOTEINSUMOS ON (PACOTEINSUMOS.IDPOTENCIALNIVELTECNOLOGICO = PNT.IDPOTENCIALNIVELTECNOLOGICO)
                      INNER JOIN PRODUTO ON (PRODUTO.IDPRODUTO = PACOTEINSUMOS.IDPRODUTO
                                         AND PRODUTO.IDPRODUTO IN (SELECT DISTINCT COALESCE(USUARIOPRODUTO.IDPRODUTO, PRODUTOCLASSE.IDPRODUTO) AS IDPRODUTO
                                                                   FROM USUARIOPRODUTO
                                                                     LEFT JOIN CLASSEDEPRODUTO ON(USUARIOPRODUTO.IDCLASSEDEPRODUTO = CLASSEDEPRODUTO.IDCLASSEDEPRODUTO)
                                                                     LEFT JOIN PRODUTOCLASSE   ON(CLASSEDEPRODUTO.IDCLASSEDEPRODUTO = PRODUTOCLASSE.IDCLASSEDEPRODUTO)
                                                                   WHERE USUARIOPRODUTO.IDUSUARIO = ?
                                                                     AND (USUARIOPRODUTO.DATAINICIOVIGENCIA <= CURRENT_DATE
                                                                          AND COALESCE(USUARIOPRODUTO.DATAFIMVIGENCIA, CURRENT_DATE) >= CURRENT_DATE)))
                      INNER JOIN UNIDADEDEMEDIDA ON (UNIDADEDEMEDIDA.IDUNIDADEDEMEDIDA = PRODUTO.IDUNIDADEDEMEDIDA) {0}
                       LEFT JOIN PRECOPRODUTO PP ON (PP.IDPRODUTO = PRODUTO.IDPRODUTO AND DATE(PP.DATAINICIAL) <= CURRENT_DATE AND (DATE(PP.DATAFINAL) >= CURRENT_DATE OR PP.DATAFINAL IS NULL))
                         LEFT JOIN FILIAL ON (FILIAL.IDFILIAL = PNT.IDFILIAL)
                         LEFT JOIN LOCAL ON (LOCAL.IDLOCAL = FILIAL.IDLOCAL)
                  WHERE UNIDADEDEMEDIDA.SIGLA <> 'N/A'
                     AND PNT.IDPOTENCIALNIVELTECNOLOGICO = ?
                     AND ((PACOTEINSUMOS.DATAINICIOVIGENCIA <= ?
                           AND (DATE(PACOTEINSUMOS.DATAFIMVIGENCIA) >= ? OR PACOTEINSUMOS.DATAFIMVIGENCIA IS NULL))
                          OR (PACOTEINSUMOS.DATAINICIOVIGENCIA IS NULL AND PACOTEINSUMOS.DATAFIMVIGENCIA IS NULL)) 
                     AND (PRODUTO.ATIVO IS NULL OR PRODUTO.ATIVO = 1) {1} ", instrucaoJoin, instrucaoSearch), pars, @" ORDER BY PRODUTO.DESCRICAO ");
        }

        /// <summary>
        /// Returns null when no harvest has that id, because FirstOrDefault on an empty sequence of
        /// strings gives null.
        /// </summary>
        public string findDescricaoSafra(long idSafra)
        {
            return this.Select<Safra>(@"SELECT DESCRICAO
                                   FROM SAFRA 
                                  WHERE IDSAFRA = ?", new object[] { idSafra }).Select(s => s.descricao).FirstOrDefault();
        }

        /// <summary>
        /// Returns the first active harvest of the current company group whose description contains
        /// the text, ignoring case, with descriptions sorted descending. An empty Descricao makes
        /// "? = ''" true, so the harvest with the highest description is returned. Returns null
        /// when nothing matches. A null Descricao throws on ToUpper.
        /// </summary>
        public Safra findSafraPorDescricao(string Descricao = "")
        {
            // The same upper-cased value fills both the LIKE pattern and the empty-text check.
            string descricaoBusca = Descricao.ToUpper();
            return this.Select<Safra>(@"SELECT IDSAFRA, 
                                                      CODIGO, 
                                                      DESCRICAO, 
                                                      DATAINICIO, 
                                                      DATAFIM 
                                                 FROM SAFRA 
                                                WHERE COALESCE(ATIVO, 1) = 1
                                                  AND IDGRUPOEMPRESARIAL = ? 
                                                  AND (UPPER(DESCRICAO) LIKE ? OR ? = '')
                                                ORDER BY DESCRICAO DESC", new object[] { MobileContext.Instance.getIdGrupoEmpresarial(), "%" + descricaoBusca + "%", descricaoBusca }).FirstOrDefault();
        }

        /// <summary>
        /// Finds the harvest before idSafra by parsing its description as "YY/YY" plus a suffix
        /// from index 6 onward. For example, "24/25-Soja" gives anoIni 23 and anoFim 24, and the
        /// lookup text becomes "23/24-Soja". Year 00 wraps to 99, so "00/01-Soja" becomes
        /// "99/00-Soja".
        /// </summary>
        public decimal findIDSafraAnterior(long idSafra)
        {
            try
            {
                //pega a descrição da safra e decrementa cada ano em -1, se for menor que 0 vira 99
                string descricao = findDescricaoSafra(idSafra);
                // Characters 0-1 are the first year and characters 3-4 the second. Index 2 and
                // index 5 are skipped as separators.
                int anoIni = Convert.ToInt32(descricao.Substring(0, 2)) - 1;
                if (anoIni < 0) anoIni = 99;
                int anoFim = Convert.ToInt32(descricao.Substring(3, 2)) - 1;
                if (anoFim < 0) anoFim = 99;
                // Everything from index 6 is kept, trimmed of spaces, and rejoined after a "-" by
                // the format below.
                descricao = descricao.Substring(6).Trim();
                descricao = String.Format("{0:00}/{1:00}-{2}", anoIni, anoFim, descricao);

                // The lookup is a partial LIKE match sorted descending, so a longer description
                // that contains the built text can be picked. A null result throws here and ends
                // in the catch.
                return (decimal)findSafraPorDescricao(descricao).idSafra;
            }
            catch //caso dê erro, retorna inválido
            {
                // Any failure returns -1: a null or short description, non-numeric years, or no
                // matching harvest.
                return -1;
            }
        }
    }
}
