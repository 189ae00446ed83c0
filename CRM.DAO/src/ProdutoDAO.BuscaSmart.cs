/*
 * Builds the SQL text and named parameters, in an ISQLQuery, for two product searches in the
 * ProdutoDAO partial class. The first search builds each optional filter as a string fragment that
 * stays empty when its input is absent. It then joins every fragment into one WHERE clause over
 * PRODUTO, which is joined to the price-table, projection, payment-condition and chassis-price
 * rows valid at CURRENT_TIMESTAMP. The second search uses a CTE to list products that some other
 * product names as its superior. Both searches take their column list from
 * GetStringPersistableAttributes and append a LIMIT when LimitResultados is positive, and
 * parameters are written to oSQL.ParamByName while the fragments are chosen.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using System.Collections.Generic;
using System.Linq;

namespace CRM.DAO.dao
{
    public partial class ProdutoDAO : AbstractDAO<CRM.Entidades.entidades.Produto>
    {
		#region Métodos
		/// <summary>
		/// Each filter fragment starts with " AND", so any subset of them can follow the fixed
		/// "WHERE COALESCE(PROD.ATIVO, 1) = 1" condition. A parameter is set only in the branch
		/// that adds the fragment using it, except for the three that are set at the end.
		/// </summary>
		private void PreparaSQLGetListAtivosVigentesByUsuarioFilialSMART(ISQLQuery oSQL, ContainerBuscaProdutoParametro containerBuscaProdutoParametro)
        {
            string chaveBuscaClasseQueConstemNoGrupo = string.Empty;
            // A null list makes `?.Count() > 0` false, so null and empty lists both skip the class
            // filter. Otherwise the ids are written inline; for example, [3, 7] gives "IN (3,7)",
            // and a product passes if any of its PRODUTOCLASSE rows falls in one of those classes.
            if (containerBuscaProdutoParametro.ListIDsClasseDeProdutosInferiores?.Count() > 0)
                chaveBuscaClasseQueConstemNoGrupo = " AND (EXISTS (SELECT 1 " +
                                                        "FROM PRODUTOCLASSE PCLASSE" +
                                                       " WHERE PCLASSE.IDPRODUTO = PROD.IDPRODUTO" +
                                                         " AND PCLASSE.IDCLASSEDEPRODUTO IN (" + string.Join(",", containerBuscaProdutoParametro.ListIDsClasseDeProdutosInferiores) + "))) ";

            string chaveBuscaProdutosVigentesDoUsuario = string.Empty;
            // The constant 0 means ORDENACAO_FILTRO always exists as a column, so "ORDER BY
            // ORDENACAO_FILTRO, DESCRICAO" stays valid when there is no search key.
            string ordenacao = ", 0 AS ORDENACAO_FILTRO";
            if (!string.IsNullOrEmpty(containerBuscaProdutoParametro.ChaveBusca))
            {
                // Picks whether the key is matched against the product itself or against its
                // superior product. The PRODSUPERIOR alias is joined only when
                // SomenteComProdutoSuperior is true, further down.
                if (!containerBuscaProdutoParametro.SomenteComProdutoSuperior)
                {
                    chaveBuscaProdutosVigentesDoUsuario = " AND (UPPER(PROD.CODIGO || PROD.DESCRICAO) LIKE UPPER(@CHAVEBUSCA)) ";
                    ordenacao = ", CASE WHEN UPPER(PROD.CODIGO || PROD.DESCRICAO) LIKE UPPER(@CHAVEBUSCAINICIO) THEN 0 ELSE 1 END AS ORDENACAO_FILTRO ";
                }
                else
                {
                    chaveBuscaProdutosVigentesDoUsuario = " AND (UPPER(PRODSUPERIOR.CODIGO || PRODSUPERIOR.DESCRICAO) LIKE UPPER(@CHAVEBUSCA)) ";
                    ordenacao = ", CASE WHEN UPPER(PRODSUPERIOR.CODIGO || PRODSUPERIOR.DESCRICAO) LIKE UPPER(@CHAVEBUSCAINICIO) THEN 0 ELSE 1 END AS ORDENACAO_FILTRO ";
                }
                // For the key "abc", CHAVEBUSCA is "%abc%" (contains) and CHAVEBUSCAINICIO is
                // "abc%" (starts with). Rows whose CODIGO||DESCRICAO starts with the key get 0 and
                // sort ahead of rows that only contain it. There is no separator between the two
                // fields, so code "10" and description "Adubo" are compared as "10Adubo".
                oSQL.ParamByName["CHAVEBUSCA"] = "%" + containerBuscaProdutoParametro.ChaveBusca + "%";
                oSQL.ParamByName["CHAVEBUSCAINICIO"] = containerBuscaProdutoParametro.ChaveBusca + "%";
            }

            string idProdutoExececao = string.Empty;
            // When ids are given, only those products are kept; the ids are written into the text
            // as a comma-separated list.
            if (containerBuscaProdutoParametro.ListIDsProdutos?.Count() > 0)
            {
                idProdutoExececao = " AND (PROD.IDPRODUTO IN (" + string.Join(", ", containerBuscaProdutoParametro.ListIDsProdutos) + ")) ";
            }

            string idTabelaPreco = string.Empty;
            // A null value and -1 both mean "no price-table filter". Any other id requires a
            // PVTABELAPRECOITEM row for the product in that table, and this subquery has no
            // validity-date test.
            if (containerBuscaProdutoParametro.IDPVTabelaPreco != null)
            {
                if (containerBuscaProdutoParametro.IDPVTabelaPreco != -1)
                {
                    idTabelaPreco = " AND (EXISTS (SELECT 1 FROM PVTABELAPRECOITEM PTPI\r\n" +
                                                  "WHERE PTPI.IDPRODUTO = PROD.IDPRODUTO\r\n" +
                                                  "AND PTPI.IDPVTABELAPRECO = @IDPVTABELAPRECO)) ";

                    oSQL.ParamByName["IDPVTABELAPRECO"] = containerBuscaProdutoParametro.IDPVTabelaPreco.Value;
                }
            }

            string produtoExececaoCondicaoPagamento = string.Empty;
            string tabelaCondicaoPagamento = string.Empty;
            if (containerBuscaProdutoParametro.IDPVCondicaoPagamento != null)
            {
                // Uses the same null/-1 convention. The UNION gathers the products tied to
                // exceptions for this condition, either directly or through one of their product
                // classes. If that set is empty, every product passes; if it is not, only products
                // in the set pass.
                if (containerBuscaProdutoParametro.IDPVCondicaoPagamento != -1)
                {
                    string selectVerificaExistente = @"SELECT DISTINCT ECPP.IDPRODUTO
	                                     FROM PVEXCECAOCONDICAOPAGAMENTO ECP
	                                    INNER JOIN PVEXCECAOCONDICAOPAGAMENTOPRODUTO ECPP ON ECPP.IDPVEXCECAOCONDICAOPAGAMENTO = ECP.IDPVEXCECAOCONDICAOPAGAMENTO
	                                    INNER JOIN PRODUTO P ON P.IDPRODUTO = ECPP.IDPRODUTO
	                                    WHERE ECP.IDPVCONDICAOPAGAMENTO = @IDPVCONDICAOPAGAMENTO
                                       UNION
                                       SELECT DISTINCT P.IDPRODUTO
	                                     FROM PVEXCECAOCONDICAOPAGAMENTO ECP
	                                    INNER JOIN PVEXCECAOCONDICAOPAGAMENTOCLASSEPRODUTO ECPCP ON ECPCP.IDPVEXCECAOCONDICAOPAGAMENTO = ECP.IDPVEXCECAOCONDICAOPAGAMENTO
	                                    INNER JOIN PRODUTOCLASSE PC ON PC.IDCLASSEDEPRODUTO = ECPCP.IDCLASSEDEPRODUTO
	                                    INNER JOIN PRODUTO P ON P.IDPRODUTO = PC.IDPRODUTO
	                                    WHERE ECP.IDPVCONDICAOPAGAMENTO = @IDPVCONDICAOPAGAMENTO ";
                    produtoExececaoCondicaoPagamento = " AND ((SELECT COUNT(*) FROM (" + selectVerificaExistente + ") AS COUN) = 0 OR PROD.IDPRODUTO IN (" + selectVerificaExistente + ")) ";
                    
                    // A row passes when its item-condition row (PVTPIC) has this condition, when
                    // its price table has a currently valid PVTABELAPRECOCONDICAO row for it, or
                    // when the table has no PVTABELAPRECOCONDICAO rows at all (valid or not).
                    // PVTPIC is joined in every case where this branch runs.
                    tabelaCondicaoPagamento += " AND (PVTPIC.IDPVCONDICAOPAGAMENTO = @IDPVCONDICAOPAGAMENTO ";
                    tabelaCondicaoPagamento += " OR (EXISTS (SELECT 1 FROM PVTABELAPRECOCONDICAO SUB\r\n" +
					                                "WHERE SUB.IDPVTABELAPRECO = PVTP.IDPVTABELAPRECO\r\n" +
					                                "AND CURRENT_TIMESTAMP BETWEEN\r\n" +
					                                "DATETIME(SUB.DATAHORAINICIOVIGENCIA)\r\n" +
					                                "AND COALESCE(DATETIME(SUB.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP)\r\n" +
					                                "AND SUB.IDPVCONDICAOPAGAMENTO = @IDPVCONDICAOPAGAMENTO)\r\n" +
					                                "OR NOT EXISTS (SELECT 1 FROM PVTABELAPRECOCONDICAO SUB\r\n" +
					                                "WHERE SUB.IDPVTABELAPRECO = PVTP.IDPVTABELAPRECO)))";

                   oSQL.ParamByName["IDPVCONDICAOPAGAMENTO"] = containerBuscaProdutoParametro.IDPVCondicaoPagamento.Value;
                }
            }

            string idProdutoCampanhaTroca = string.Empty;
            // Applies only when both IDPVCampanhaTroca and IDProduto hold a value other than -1;
            // the result is then narrowed to that single product.
            if (containerBuscaProdutoParametro.IDPVCampanhaTroca.GetValueOrDefault(-1) != -1)
            {
                if (containerBuscaProdutoParametro.IDProduto.GetValueOrDefault(-1) != -1)
                {
                    idProdutoCampanhaTroca = " AND (PROD.IDPRODUTO = @IDPRODUTO) ";
                    oSQL.ParamByName["IDPRODUTO"] = containerBuscaProdutoParametro.IDProduto.Value;
                }
            }

            string buscaProdutoApenasComPreco = string.Empty;
            // When prices are required, a price is resolved in priority order: projection
            // (PVTPIP), then condition (PVTPIC), then chassis (PVTPIPC), then the base item
            // (PVTPI), but the base item counts only if its price is above zero. For example, if
            // all three override prices are NULL and PVTPI.PRECO is 0, every CASE gives NULL and
            // the row is dropped.
            if (containerBuscaProdutoParametro.BuscaProdutoSemPreco == false)
                buscaProdutoApenasComPreco = " AND (CASE \r\n" +
                                             "                                   WHEN PVTPIP.PRECO IS NOT NULL THEN PVTPIP.PRECO\r\n" +
                                             "                                   ELSE CASE \r\n" +
                                             "                                          WHEN PVTPIC.PRECO IS NOT NULL THEN PVTPIC.PRECO\r\n" +
                                             "                                          ELSE CASE \r\n" +
                                             "                                              WHEN PVTPIPC.PRECO IS NOT NULL THEN PVTPIPC.PRECO\r\n" +
                                             "                                              ELSE CASE \r\n" +
                                             "                                                   WHEN PVTPI.PRECO > 0 AND PVTPIP.PRECO IS NULL AND PVTPIC.PRECO IS NULL AND PVTPIPC.PRECO IS NULL THEN PVTPI.PRECO                                              \r\n" +
                                             "                                                    END\r\n" +
                                             "                                             END\r\n" +
                                             "                                        END\r\n" +
                                             "                                 END) IS NOT NULL ";

            string chaveBuscaCondicao = string.Empty;
            // The test GetValueOrDefault(-1) != -1 is true exactly when the value is present and
            // not -1, the same rule the payment-condition branch above uses. So the parameter is
            // already set when this branch runs, and the ContainsKey guard below keeps that value.
            if (containerBuscaProdutoParametro.IDPVCondicaoPagamento.GetValueOrDefault(-1) != -1)
            {
                if (containerBuscaProdutoParametro.DataBaseAux != null)
                {
                    if (containerBuscaProdutoParametro.BuscaProdutoSemPreco == false)
                    {
                        // This first alternative lets a row pass if it has no projection, if its
                        // projection's VENCIMENTODATALIMITE is on or after the base date, or if
                        // PERMITEVENCIMENTOSUPERIORTABELA is true. The fragment ends in " OR " so
                        // the condition alternatives appended below complete the same parenthesis.
                        chaveBuscaCondicao = " AND ( (PVTPIP.IDPVTABELAPRECOITEMPROJECAO IS NOT NULL AND((DATE(@DATABASEAUX) <= DATE(PVTPIP.VENCIMENTODATALIMITE) OR @PERMITEVENCIMENTOSUPERIORTABELA)) OR PVTPIP.IDPVTABELAPRECOITEMPROJECAO IS NULL) OR ";

                        // The SQL wraps this string in DATE(), so only its day part takes part in
                        // the comparison.
                        oSQL.ParamByName["DATABASEAUX"] = containerBuscaProdutoParametro.DataBaseAux.Value.ToString("yyyy-MM-dd hh:mm:ss");
                        // A null PermiteVencimentoSuperiorTabela is sent as false.
                        oSQL.ParamByName["PERMITEVENCIMENTOSUPERIORTABELA"] = containerBuscaProdutoParametro.PermiteVencimentoSuperiorTabela.GetValueOrDefault(false);
                    }
                }

                // When no projection alternative was opened, this opens the parenthesis that the
                // appended text closes, so both paths produce balanced SQL.
                if (string.IsNullOrEmpty(chaveBuscaCondicao))
                {
                    chaveBuscaCondicao = " AND (";
                }
                // A row can also pass if its condition row matches, or if it has no condition or
                // projection price but a positive base or chassis price.
                chaveBuscaCondicao += @"(PVTPIC.IDPVCONDICAOPAGAMENTO = @IDPVCONDICAOPAGAMENTO) OR
                                                 (PVTPI.PRECO > 0 AND PVTPIC.PRECO IS NULL AND PVTPIP.PRECO IS NULL) OR (PVTPIPC.PRECO > 0 AND PVTPIC.PRECO IS NULL AND PVTPIP.PRECO IS NULL)) ";

                if (!oSQL.ParamByName.ContainsKey("IDPVCONDICAOPAGAMENTO"))
                    oSQL.ParamByName["IDPVCONDICAOPAGAMENTO"] = containerBuscaProdutoParametro.IDPVCondicaoPagamento.Value;
            }
            else if (containerBuscaProdutoParametro.DataVencimento != null)
            {
                // With no payment condition, the presence of DataVencimento turns on the
                // projection-date check, but its value is not used in the SQL. Only rows whose
                // projection limit is on or after DataBaseAux pass, unless the permit flag is
                // true. Rows without a projection fail that test, so they pass only through the
                // flag.
                if (containerBuscaProdutoParametro.BuscaProdutoSemPreco == false && containerBuscaProdutoParametro.DataBaseAux != null)
                {
                    chaveBuscaCondicao = " AND ((PVTPIP.IDPVTABELAPRECOITEMPROJECAO IS NOT NULL AND((DATE(@DATABASEAUX) <= DATE(PVTPIP.VENCIMENTODATALIMITE) ))) OR @PERMITEVENCIMENTOSUPERIORTABELA) ";

                    oSQL.ParamByName["DATABASEAUX"] = containerBuscaProdutoParametro.DataBaseAux.Value.ToString("yyyy-MM-dd hh:mm:ss");
                    oSQL.ParamByName["PERMITEVENCIMENTOSUPERIORTABELA"] = containerBuscaProdutoParametro.PermiteVencimentoSuperiorTabela.GetValueOrDefault(false);
                }
            }

            string cmdBuscaFilial = string.Empty;
            // The branch, UF-destination, billing-location, safra and user filters below all
            // follow one pattern. A price table passes if it has a currently valid link row for
            // the given id, or if it has no currently valid link rows at all. For example, a table
            // linked only to branch 5 passes for 5 and fails for 6. When the LEFT JOIN finds no
            // PVTP row, the EXISTS is false and the NOT EXISTS is true, so the row passes.
            if (containerBuscaProdutoParametro.IDFilialCadastro != null)
            {
                cmdBuscaFilial = " AND (EXISTS(SELECT 1 " +
                                              "FROM PVTABELAPRECOFILIAL TPF\r\n" +
	                                          "WHERE TPF.IDPVTABELAPRECO = PVTP.IDPVTABELAPRECO\r\n" +
	                                            "AND TPF.IDFILIAL = @IDFILIALCADASTRO\r\n" +
	                                            "AND CURRENT_TIMESTAMP BETWEEN DATETIME(TPF.DATAHORAINICIOVIGENCIA) AND COALESCE(TPF.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP))\r\n" +

						                        "OR NOT EXISTS(SELECT 1 " +
                                                        "FROM PVTABELAPRECOFILIAL TPF\r\n" +
						                               "WHERE TPF.IDPVTABELAPRECO = PVTP.IDPVTABELAPRECO\r\n" +
						                                 "AND CURRENT_TIMESTAMP BETWEEN DATETIME(TPF.DATAHORAINICIOVIGENCIA) AND COALESCE(TPF.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP)))";
                oSQL.ParamByName["IDFILIALCADASTRO"] = containerBuscaProdutoParametro.IDFilialCadastro;
            };

            string cmdDestinoMercadoria = string.Empty;
            // Restricts by destination UF, using the same
            // has-matching-link-or-has-no-current-links rule.
            if (containerBuscaProdutoParametro.IDUFDestino != null)
            {
                cmdDestinoMercadoria = " AND (EXISTS(SELECT 1 FROM PVTABELAPRECOUFDESTINO  TPUFD\r\n" +
					                             "WHERE TPUFD.IDPVTABELAPRECO = PVTP.IDPVTABELAPRECO\r\n" +
					                             "AND TPUFD.IDUNIDADEFEDERATIVA = @IDUFDESTINO\r\n" +
					                             "AND CURRENT_TIMESTAMP BETWEEN DATETIME(TPUFD.DATAHORAINICIOVIGENCIA) AND COALESCE(TPUFD.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP))\r\n" +

                                                "OR  NOT EXISTS(SELECT 1 FROM PVTABELAPRECOUFDESTINO  TPUFD\r\n" +
					                            "WHERE TPUFD.IDPVTABELAPRECO = PVTP.IDPVTABELAPRECO\r\n" +
					                            "AND CURRENT_TIMESTAMP BETWEEN DATETIME(TPUFD.DATAHORAINICIOVIGENCIA) AND COALESCE(TPUFD.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP)))";
                oSQL.ParamByName["IDUFDESTINO"] = containerBuscaProdutoParametro.IDUFDestino;
            }

            string cmdLocalMercadoria = string.Empty;
            // Restricts by billing location, using the same rule against
            // PVTABELAPRECOLOCALFATURAMENTO.
            if (containerBuscaProdutoParametro.IDLocalFaturamento != null)
            {
                cmdLocalMercadoria = " AND (EXISTS(SELECT 1 FROM PVTABELAPRECOLOCALFATURAMENTO TPLF\r\n" +
                                        "WHERE TPLF.IDPVTABELAPRECO = PVTP.IDPVTABELAPRECO\r\n" +
					                    "AND TPLF.IDLOCAL = @IDLOCALFATURAMENTO\r\n" +
					                    "AND CURRENT_TIMESTAMP BETWEEN DATETIME(TPLF.DATAHORAINICIOVIGENCIA) AND COALESCE(TPLF.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP))\r\n" +

                                        "OR NOT EXISTS(SELECT 1 FROM PVTABELAPRECOLOCALFATURAMENTO TPLF\r\n" +
					                    "WHERE TPLF.IDPVTABELAPRECO = PVTP.IDPVTABELAPRECO\r\n" +
					                    "AND CURRENT_TIMESTAMP BETWEEN DATETIME(TPLF.DATAHORAINICIOVIGENCIA) AND COALESCE(TPLF.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP)))";
                oSQL.ParamByName["IDLOCALFATURAMENTO"] = containerBuscaProdutoParametro.IDLocalFaturamento;
            }

            string cmdBuscaSafra = string.Empty;
            if (containerBuscaProdutoParametro.IDSafra != null)
            {
                // Restricts by safra, using the same rule. The GetValueOrDefault(-1) below runs
                // only when IDSafra is non-null, so it always passes the real value.
                cmdBuscaSafra = " AND (EXISTS(SELECT 1 FROM PVTABELAPRECOSAFRA TPS\r\n" +
					            "WHERE TPS.IDPVTABELAPRECO = PVTP.IDPVTABELAPRECO\r\n" +
					            "AND TPS.IDSAFRA = @IDSAFRA\r\n" +
					            "AND CURRENT_TIMESTAMP BETWEEN DATETIME(TPS.DATAHORAINICIOVIGENCIA) AND COALESCE(TPS.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP))\r\n" +

                                "OR NOT EXISTS(SELECT 1 FROM PVTABELAPRECOSAFRA TPS\r\n" +
					            "WHERE TPS.IDPVTABELAPRECO = PVTP.IDPVTABELAPRECO\r\n" +
					            "AND CURRENT_TIMESTAMP BETWEEN DATETIME(TPS.DATAHORAINICIOVIGENCIA) AND COALESCE(TPS.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP)))";
                oSQL.ParamByName["IDSAFRA"] = containerBuscaProdutoParametro.IDSafra.GetValueOrDefault(-1);
            }

            // The user restriction is added only when prices are required; when
            // BuscaProdutoSemPreco is true, price tables are not filtered by user.
            string cmdBuscaUsuario = containerBuscaProdutoParametro.BuscaProdutoSemPreco ? string.Empty : " AND (EXISTS(SELECT 1 FROM PVTABELAPRECOUSUARIO TPU\r\n" +
                                            "WHERE TPU.IDPVTABELAPRECO = PVTP.IDPVTABELAPRECO\r\n" +
                                            "AND IDUSUARIO = @IDUSUARIO\r\n" +
                                            "AND CURRENT_TIMESTAMP BETWEEN DATETIME(TPU.DATAHORAINICIOVIGENCIA) AND COALESCE(TPU.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP))\r\n" +

                                            "OR NOT EXISTS(SELECT 1 FROM PVTABELAPRECOUSUARIO TPU\r\n" +
                                                "WHERE TPU.IDPVTABELAPRECO = PVTP.IDPVTABELAPRECO\r\n" +
                                                "AND CURRENT_TIMESTAMP BETWEEN DATETIME(TPU.DATAHORAINICIOVIGENCIA) AND COALESCE(TPU.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP)))";

            string buscaTabelaTroca = string.Empty;
            // A null TABELAPRECOTROCA counts as 0, and tables marked 2 pass for both true and
            // false. For example, a table with 1 appears only when Troca is true, and one with 0
            // or NULL only when Troca is false. A null Troca applies no filter.
            if (containerBuscaProdutoParametro.Troca != null)
            {
                if (containerBuscaProdutoParametro.Troca == true)
                {
                    buscaTabelaTroca = " AND (COALESCE(PVTP.TABELAPRECOTROCA, 0) IN (1,2))";
                }
                else
                {
                    buscaTabelaTroca = " AND (COALESCE(PVTP.TABELAPRECOTROCA, 0) IN (0,2))";
                }
            }

            string filtraIdPVMoeda = string.Empty;
            // The currency filter applies only when prices are required, like the user filter.
            if ((containerBuscaProdutoParametro.IDPVMoeda != null) && (!containerBuscaProdutoParametro.BuscaProdutoSemPreco))
            {
                filtraIdPVMoeda = " AND (PVTP.IDPVMOEDA = @IDPVMOEDA)";
                oSQL.ParamByName["IDPVMOEDA"] = containerBuscaProdutoParametro.IDPVMoeda;
            }

            string buscaMaquinarios = string.Empty;
            // The bool is sent as 1 or 0, and a NULL MAQUINARIO column is compared as 0, so with
            // false, products never flagged still match.
            if (containerBuscaProdutoParametro.Maquinario.HasValue)
            {
                buscaMaquinarios = " AND COALESCE(PROD.MAQUINARIO, 0) = @MAQUINARIO";
                oSQL.ParamByName["MAQUINARIO"] = containerBuscaProdutoParametro.Maquinario.Value ? 1 : 0;
            }

			string classesSelect = "", classesJoins = "";
            // CDP and FAMILIA both join the product's own class. LINHA, MARCA and GRUPO then walk
            // up IDCLASSEDEPRODUTOSUPERIOR, and each level is kept only while active; GRUPO must
            // also be a root class. Because these are LEFT JOINs, a missing level gives NULL
            // columns instead of dropping the product, and a product with several classes produces
            // one row per class.
            if (containerBuscaProdutoParametro.IncluirClassesDoProduto)
            {
                classesSelect = @", CDP.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO,
                                                    CDP.DESCRICAO AS DESCRICAO_CLASSEDEPRODUTO,
                                                    FAMILIA.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO_FAMILIA,
                                                    FAMILIA.DESCRICAO AS DESCRICAO_FAMILIA,
                                                    LINHA.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO_LINHA,
                                                    LINHA.DESCRICAO AS DESCRICAO_LINHA,
                                                    MARCA.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO_MARCA,
                                                    MARCA.DESCRICAO AS DESCRICAO_MARCA,
                                                    GRUPO.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO_GRUPO,
                                                    GRUPO.DESCRICAO AS DESCRICAO_GRUPO";

                classesJoins =      @"LEFT JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = PROD.IDPRODUTO
                                                LEFT JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                                                             AND CDP.ATIVO = 1
                                                LEFT JOIN CLASSEDEPRODUTO FAMILIA ON FAMILIA.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                                                                 AND FAMILIA.ATIVO = 1
                                                LEFT JOIN CLASSEDEPRODUTO LINHA ON LINHA.IDCLASSEDEPRODUTO = FAMILIA.IDCLASSEDEPRODUTOSUPERIOR
                                                                               AND LINHA.ATIVO = 1
                                                LEFT JOIN CLASSEDEPRODUTO MARCA ON MARCA.IDCLASSEDEPRODUTO = LINHA.IDCLASSEDEPRODUTOSUPERIOR
                                                                             AND MARCA.ATIVO = 1
                                                LEFT JOIN CLASSEDEPRODUTO GRUPO ON GRUPO.IDCLASSEDEPRODUTO = MARCA.IDCLASSEDEPRODUTOSUPERIOR
                                                                             AND GRUPO.ATIVO = 1
                                                                             AND GRUPO.IDCLASSEDEPRODUTOSUPERIOR IS NULL";
            }

            string buscaPorProdutoSuperior = string.Empty;
            // When IDProdutoSuperior is given, only its direct child products are returned.
            if (containerBuscaProdutoParametro.IDProdutoSuperior != null)
            {
                buscaPorProdutoSuperior = " AND PROD.IDPRODUTOSUPERIOR = @IDPRODUTOSUPERIOR ";
                oSQL.ParamByName["IDPRODUTOSUPERIOR"] = containerBuscaProdutoParametro.IDProdutoSuperior;
            }

			string orderBy = string.Empty;
			string buscaSomenteComSuperior = string.Empty;
			string groupByOuNao = string.Empty;
			string whereOpcional = string.Empty;
			// In superior-only mode, the SELECT returns just the superior id and description,
			// joins PRODSUPERIOR, and appends an AND condition that drops products without a
			// superior; no ORDER BY is added. In the other mode, every persistable PROD column is
			// selected and rows are ordered by the prefix flag, then by DESCRICAO.
			if (containerBuscaProdutoParametro.SomenteComProdutoSuperior)
			{
				buscaSomenteComSuperior = @" PROD.IDPRODUTOSUPERIOR, PRODSUPERIOR.DESCRICAO ";
				whereOpcional = " LEFT JOIN PRODUTO PRODSUPERIOR ON PRODSUPERIOR.IDPRODUTO = PROD.IDPRODUTOSUPERIOR ";
				groupByOuNao = " AND PROD.IDPRODUTOSUPERIOR IS NOT NULL";
			}
			else
			{
				buscaSomenteComSuperior = GetStringPersistableAttributes("PROD");
				orderBy = "ORDER BY ORDENACAO_FILTRO, DESCRICAO";
			}

			string buscaCondigOpcional = "";      
            // PVTPIC is joined whenever a payment condition is given or prices are required,
            // because the condition, price-resolution and table-condition fragments refer to it
            // only in those cases.
            if (containerBuscaProdutoParametro.IDPVCondicaoPagamento.GetValueOrDefault(-1)!= -1 || (containerBuscaProdutoParametro.BuscaProdutoSemPreco == false))
             {
                 buscaCondigOpcional = " LEFT JOIN PVTABELAPRECOITEMCONDICAO PVTPIC ON PVTPIC.IDPVTABELAPRECOITEM = PVTPI.IDPVTABELAPRECOITEM ";
             }
		
            // The USPRO inner join keeps only products returned by the
            // GetSelectProdutosVigentesDoUsuarioProduto subquery. The validity and business-group
            // tests for PVTPI and PVTP sit inside their ON clauses, so a non-matching price row
            // leaves NULL columns instead of removing the product, and the WHERE fragments then
            // decide. DISTINCT merges the duplicate rows that several price items, projections or
            // chassis prices would produce.
            oSQL.SQL = @"SELECT DISTINCT " + buscaSomenteComSuperior + @"
                                          " + ordenacao + @"
                                          " + classesSelect + @"
                            FROM PRODUTO PROD
                            " + whereOpcional + @"
                            " + classesJoins + @"
                                 JOIN (" + GetSelectProdutosVigentesDoUsuarioProduto(false, "PROD", false, false) + @") USPRO ON USPRO.IDPRODUTO = PROD.IDPRODUTO
                            LEFT JOIN PVTABELAPRECOITEM PVTPI ON PVTPI.IDPRODUTO = PROD.IDPRODUTO 
                                                             AND CURRENT_TIMESTAMP BETWEEN DATETIME(PVTPI.DATAHORAINICIOVIGENCIA) AND COALESCE(DATETIME(PVTPI.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP)
                            LEFT JOIN PVTABELAPRECOITEMPROJECAO PVTPIP ON PVTPIP.IDPVTABELAPRECOITEM = PVTPI.IDPVTABELAPRECOITEM
                            LEFT JOIN PVTABELAPRECO PVTP ON PVTP.IDPVTABELAPRECO = PVTPI.IDPVTABELAPRECO AND PVTP.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL 
                                                        AND CURRENT_TIMESTAMP BETWEEN DATETIME(PVTP.DATAHORAINICIOVIGENCIA) AND COALESCE(DATETIME(PVTP.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP)
                            " + buscaCondigOpcional + @"
                            LEFT JOIN PVTABELAPRECOITEMPRECOCHASSI PVTPIPC ON PVTPIPC.IDPVTABELAPRECOITEM = PVTPI.IDPVTABELAPRECOITEM
                           WHERE COALESCE(PROD.ATIVO, 1) = 1
                                 " + chaveBuscaClasseQueConstemNoGrupo + @"
                                 " + chaveBuscaProdutosVigentesDoUsuario + @"
                                 " + idProdutoExececao + @"
                                 " + idTabelaPreco + @"
                                 " + produtoExececaoCondicaoPagamento + @"
                                 " + idProdutoCampanhaTroca + @"
                                 " + chaveBuscaCondicao + @" 
                                 " + tabelaCondicaoPagamento + @"
                                 " + cmdBuscaFilial + @" 
                                 " + cmdDestinoMercadoria + @"
                                 " + cmdLocalMercadoria + @" 
                                 " + cmdBuscaSafra + @" 
                                 " + cmdBuscaUsuario + @" 
                                 " + buscaTabelaTroca + @" 
                                 " + filtraIdPVMoeda + @"
                                 " + buscaProdutoApenasComPreco + @"
                                 " + buscaMaquinarios + @"
                                 " + buscaPorProdutoSuperior + @"
                                 " + groupByOuNao + @"
                           " + orderBy;

            // A positive LimitResultados such as 50 appends " LIMIT 50"; zero or a negative value
            // leaves the result unbounded.
            if (LimitResultados > 0)
            {
                oSQL.SQL += string.Format(" LIMIT {0}", LimitResultados);
            }

            // Set on every call because the PVTP join always references these. IDFILIAL is
            // separate from the IDFILIALCADASTRO value set by the branch filter above.
            oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
            oSQL.ParamByName["IDUSUARIO"] = containerBuscaProdutoParametro.IDUsuario;
            oSQL.ParamByName["IDFILIAL"] = containerBuscaProdutoParametro.IDFilial;
        }

        /// <summary>
        /// Lists the products of one business group that are the superior of at least one other
        /// product. It leaves out the ids in listaJaInseridos and optionally filters by a search
        /// key.
        /// </summary>
        private void PreparaSQLGetListAtivosSuperioresByGrupoEmpresarialWEB(ISQLQuery oSQL, string ChaveBusca, long? IdGrupoEmpresarial, long[] listaJaInseridos, bool Ativo = true)
        {
            // Replacing a null or empty list with { 0 } ensures the NOT IN list below is never
            // empty; for example, null becomes "NOT IN(0)".
            if (listaJaInseridos is null || listaJaInseridos.Length == 0)
                listaJaInseridos = new long[] { 0 };

            string whereChaveBusca = string.Empty;
            if (!string.IsNullOrEmpty(ChaveBusca))
            {
                // ILIKE matches without regard to case, so no UPPER calls are needed here, unlike
                // the first search; the key gets a % on each side, for a contains match.
                whereChaveBusca = " AND (PROD.CODIGO || PROD.DESCRICAO) ILIKE @CHAVEBUSCA ";
                oSQL.ParamByName["CHAVEBUSCA"] = "%" + ChaveBusca + "%";
            }

            string whereListaJaInseridos = "";
            if (listaJaInseridos != null)
            {
                whereListaJaInseridos = " AND PROD.IDPRODUTO NOT IN(" + string.Join(",", listaJaInseridos) + ")";
            }

            // The CTE keeps the group's products that appear as IDPRODUTOSUPERIOR somewhere,
            // sorted by DESCRICAO. With Ativo true, the outer query also requires ATIVO to be 1 or
            // NULL before the EXISTS test. With Ativo false, only "WHERE" precedes the EXISTS, so
            // inactive superiors are returned too.
            oSQL.SQL = $@"  WITH PRODUTOSORDENADOS AS (
	                            SELECT PROD.*
                                FROM PRODUTO PROD
                                WHERE 1 = 1  {whereChaveBusca}
                                {whereListaJaInseridos}
                                AND PROD.IDGRUPOEMPRESARIAL = {IdGrupoEmpresarial}
                                AND PROD.IDPRODUTO IN (SELECT IDPRODUTOSUPERIOR FROM PRODUTO WHERE IDPRODUTOSUPERIOR IS NOT NULL)
	                            ORDER BY  DESCRICAO
                            )
                            SELECT
	                            {GetStringPersistableAttributes("PROD")}
                            FROM
	                            PRODUTOSORDENADOS PROD
	                            {$"{(Ativo ? " WHERE COALESCE(PROD.ATIVO, 1) = 1 AND" : "WHERE")}"}
                                 EXISTS (SELECT 1 FROM PRODUTO P WHERE PROD.IDPRODUTO = P.IDPRODUTOSUPERIOR) ";

            // Same LIMIT rule as the first search: only a positive LimitResultados caps the row
            // count.
            if (LimitResultados > 0)
            {
                oSQL.SQL += string.Format(" LIMIT {0}", LimitResultados);
            }
        }
        #endregion
    }
}
