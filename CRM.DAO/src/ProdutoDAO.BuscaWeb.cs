/*
 * Builds and runs product-search queries. The private preparer writes SQL text and named
 * parameters into the ISQLQuery it is given. It assembles the text from optional WHERE fragments,
 * each either empty or starting with " AND", driven by the ContainerBuscaProdutoParametro fields
 * and by the instance's LimitResultados. It does not run the query; the caller does that.
 * findProdutosDoGrupo builds and opens its own query on TransactionDB. It reads two configuration
 * flags and the current Contexto to pick joins and filters, and returns the mapped Produto list.
 */
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;
using CRM.DAO.dao;
using System.Collections.Generic;
using System.Linq;
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;

namespace CRM.DAO.dao
{
	public partial class ProdutoDAO : AbstractDAO<Produto>
	{
		/// <summary>
		/// Fills oSQL.SQL and oSQL.ParamByName for the web product search. A CTE joins each product
		/// to the price-table items in force now, computes an optional PRECO, and applies most
		/// filters. The outer query then keeps active products, optionally only priced ones, and
		/// adds class columns, ordering and a limit. Each fragment that names a parameter binds it
		/// next to the fragment, so a parameter is set only when its fragment is used. With
		/// filtrarSuperirorDiferente true, only IDPRODUTOSUPERIOR and the sort key are selected and
		/// no ORDER BY is added.
		/// </summary>
		private void PreparaSQLGetListAtivosVigentesByUsuarioFilialWEB(ISQLQuery oSQL, ContainerBuscaProdutoParametro containerBuscaProdutoParametro, bool filtrarSuperirorDiferente = false)
		{
			string oWHeAtivo = String.Empty;
			// When ComClasseAtiva is set, only products with at least one PRODUTOCLASSE row pass,
			// whatever the class.
			if (containerBuscaProdutoParametro.ComClasseAtiva)
				oWHeAtivo = " AND (EXISTS (SELECT 1 FROM PRODUTOCLASSE PCLASSE\r\n                                                    WHERE PCLASSE.IDPRODUTO = PROD.IDPRODUTO))";

			string owhereClasseInferior = String.Empty;
			// The ?. makes a null list count as empty, so no filter is added. IDs are joined
			// straight into the IN list: [3, 7] becomes "IN (3,7)".
			if (containerBuscaProdutoParametro.ListIDsClasseDeProdutosInferiores?.Count() > 0)
			{
				owhereClasseInferior = @" AND (EXISTS (SELECT 1 FROM PRODUTOCLASSE PCLASSE
                                                         WHERE PCLASSE.IDPRODUTO = PROD.IDPRODUTO
                                                            AND PCLASSE.IDCLASSEDEPRODUTO IN (" + string.Join(",", containerBuscaProdutoParametro.ListIDsClasseDeProdutosInferiores) + @"))) ";
			}

			string oWHeChaveBusca = String.Empty;
			string oOrderBy = ", 0 AS ORDENACAO_FILTRO";

			// A search key adds two things. One is a contains-match filter on code plus
			// description, with accents removed. The other is a sort key: 0 when code plus
			// description starts with the key, else 1. With key "AB", code "AB12" sorts before a
			// product that only has "AB" inside its description.
			if (!String.IsNullOrEmpty(containerBuscaProdutoParametro.ChaveBusca))
			{
				oWHeChaveBusca = " AND ((PROD.CODIGO || REMOVE_ACENTO(UPPER(PROD.DESCRICAO))) ILIKE REMOVE_ACENTO('%' || @CHAVEBUSCA || '%')) ";
				oOrderBy = ", CASE WHEN (PROD.CODIGO || PROD.DESCRICAO) ILIKE (@CHAVEBUSCA || '%') THEN 0 ELSE 1 END AS ORDENACAO_FILTRO ";
				oSQL.ParamByName["CHAVEBUSCA"] = containerBuscaProdutoParametro.ChaveBusca;
			}

			string oWHeListaProduto = String.Empty;
			// This fragment goes into the outer query, after the CTE, so it narrows the final rows
			// rather than the price joins.
			if (containerBuscaProdutoParametro.ListIDsProdutos?.Count() > 0)
				oWHeListaProduto = " AND (PROD.IDPRODUTO IN (" + string.Join(", ", containerBuscaProdutoParametro.ListIDsProdutos) + ")) ";

			string oWHeTabConpID = String.Empty;
			if (containerBuscaProdutoParametro.IDPVTabelaPreco.HasValue)
			{
				// Both null and -1 mean "no price table"; only another value restricts products to
				// items of that table.
				if (containerBuscaProdutoParametro.IDPVTabelaPreco != -1)
				{
					oWHeTabConpID = " AND (EXISTS (SELECT 1 FROM PVTABELAPRECOITEM PTPI\r\n                                                  WHERE PTPI.IDPRODUTO = PROD.IDPRODUTO\r\n                                                  AND PTPI.IDPVTABELAPRECO = @IDPVTABELAPRECO)) ";
					oSQL.ParamByName["IDPVTABELAPRECO"] = containerBuscaProdutoParametro.IDPVTabelaPreco.Value;
				}
			}

			string oWHeEcpp = String.Empty;
			string oWHeExcencao = String.Empty;
			string exiqueryStr;
			// Both exception fragments are built only for a real payment condition (not null, not
			// -1), and both share the IDPVCONDICAOPAGAMENTO parameter bound at the end of this
			// block.
			if (containerBuscaProdutoParametro.IDPVCondicaoPagamento.HasValue)
			{
				if (containerBuscaProdutoParametro.IDPVCondicaoPagamento != -1)
				{
					// Product IDs tied to the condition's exceptions, listed directly or through
					// one of their classes. UNION merges the two lists.
					exiqueryStr = @" SELECT DISTINCT ECPP.IDPRODUTO
	                                FROM
	                                     PVEXCECAOCONDICAOPAGAMENTO ECP
	                                INNER JOIN
	                                     PVEXCECAOCONDICAOPAGAMENTOPRODUTO ECPP ON ECPP.IDPVEXCECAOCONDICAOPAGAMENTO = ECP.IDPVEXCECAOCONDICAOPAGAMENTO
	                                INNER JOIN 
	                                     PRODUTO P ON P.IDPRODUTO = ECPP.IDPRODUTO
	                                WHERE ECP.IDPVCONDICAOPAGAMENTO = @IDPVCONDICAOPAGAMENTO
                                UNION
                                SELECT DISTINCT P.IDPRODUTO
	                                FROM
	                                     PVEXCECAOCONDICAOPAGAMENTO ECP
	                                INNER JOIN 
	                                     PVEXCECAOCONDICAOPAGAMENTOCLASSEPRODUTO ECPCP ON ECPCP.IDPVEXCECAOCONDICAOPAGAMENTO = ECP.IDPVEXCECAOCONDICAOPAGAMENTO
	                                INNER JOIN
	                                     PRODUTOCLASSE PC ON PC.IDCLASSEDEPRODUTO = ECPCP.IDCLASSEDEPRODUTO
	                                INNER JOIN 
	                                     PRODUTO P ON P.IDPRODUTO = PC.IDPRODUTO
	                                 WHERE ECP.IDPVCONDICAOPAGAMENTO = @IDPVCONDICAOPAGAMENTO ";

					// When the condition has no exception products at all, the COUNT is 0 and
					// every product passes. Otherwise only listed products pass. Example:
					// exceptions listing products 10 and 20 leave only 10 and 20.
					oWHeEcpp = " AND ((SELECT COUNT(*) FROM (" + exiqueryStr + ") AS COUN) = 0 OR PROD.IDPRODUTO IN (" + exiqueryStr + ")) ";

					// The price-item condition row must match the condition. Otherwise the table
					// passes if the condition is linked to it and in force now, or if the table
					// has no condition rows at all. The parentheses open here and close at the end
					// of the second string.
					oWHeExcencao += " AND (PVTPIC.IDPVCONDICAOPAGAMENTO = @IDPVCONDICAOPAGAMENTO ";
					oWHeExcencao += @" OR (EXISTS (SELECT 1 FROM PVTABELAPRECOCONDICAO SUB
				                                WHERE SUB.IDPVTABELAPRECO = PVTP.IDPVTABELAPRECO
				                                AND CURRENT_TIMESTAMP BETWEEN
				                                DATETIME(SUB.DATAHORAINICIOVIGENCIA)
				                                AND COALESCE(DATETIME(SUB.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP)
				                                AND SUB.IDPVCONDICAOPAGAMENTO = @IDPVCONDICAOPAGAMENTO)
				                                OR NOT EXISTS (SELECT 1 FROM PVTABELAPRECOCONDICAO SUB
				                                WHERE SUB.IDPVTABELAPRECO = PVTP.IDPVTABELAPRECO)))";

					oSQL.ParamByName["IDPVCONDICAOPAGAMENTO"] = containerBuscaProdutoParametro.IDPVCondicaoPagamento.Value;
				}
			}

			string oWHeIDProduto = String.Empty;
			// The single-product filter needs both a campaign id and a product id other than -1;
			// with either missing, no product filter is added.
			if (containerBuscaProdutoParametro.IDPVCampanhaTroca.GetValueOrDefault(-1) != -1)
			{
				if (containerBuscaProdutoParametro.IDProduto.GetValueOrDefault(-1) != -1)
				{
					oWHeIDProduto = " AND (PROD.IDPRODUTO = @IDPRODUTO) ";
					oSQL.ParamByName["IDPRODUTO"] = containerBuscaProdutoParametro.IDProduto.Value;
				}
			}

			if (containerBuscaProdutoParametro.IDPotencialNivelTecnologico.GetValueOrDefault(-1) != -1)
			{
				oSQL.ParamByName["IDPOTENCIALNIVELTECNOLOGICO"] = containerBuscaProdutoParametro.IDPotencialNivelTecnologico;
			}

			// Appended with += so the registrant filter works with or without the product filter
			// above.
			if (containerBuscaProdutoParametro.IDRegistrante.GetValueOrDefault(-1) != -1)
			{
				oWHeIDProduto += " AND (PROD.IDREGISTRANTE = @IDREGISTRANTE) ";
				oSQL.ParamByName["IDREGISTRANTE"] = containerBuscaProdutoParametro.IDRegistrante.Value;
			}

			string oPRECOESPECIFICOPROJECAO = String.Empty;
			// Price precedence, each step used only when the earlier ones are NULL: projection
			// price, then condition price, then chassis price, then the item's base price if above
			// 0. Example: projection NULL, condition NULL, chassis 10 gives 10. If everything is
			// NULL and the base price is 0, PRECO is NULL and the outer filter drops the row.
			if (!containerBuscaProdutoParametro.BuscaProdutoSemPreco)
				oPRECOESPECIFICOPROJECAO = " CASE WHEN PVTPIP.PRECO IS NOT NULL THEN\r\n                                             PVTPIP.PRECO\r\n                                            ELSE\r\n                                               CASE WHEN PVTPIC.PRECO IS NOT NULL THEN\r\n                                               PVTPIC.PRECO\r\n                                               ELSE\r\n                                                CASE WHEN PVTPIPC.PRECO IS NOT NULL THEN\r\n\t\t\t\t\t\t                        PVTPIPC.PRECO\r\n\t\t\t\t\t\t                        ELSE\t\t\t\t\t\t \r\n\t\t\t\t\t\t                          CASE WHEN PVTPI.PRECO > 0\r\n\t\t\t\t\t\t                             AND PVTPIP.PRECO IS NULL\r\n\t\t\t\t\t\t                             AND PVTPIC.PRECO IS NULL \r\n\t\t\t\t\t\t                             AND PVTPIPC.PRECO IS NULL THEN\r\n\t\t\t\t\t                                     PVTPI.PRECO                                              \r\n                                            END\r\n                                               END\r\n                                                  END\r\n                                 END AS PRECO";

			string oWHePVCONDICAOPAGAMENTO = String.Empty;
			// In this branch the fragment is built in two parts. The optional date part opens "AND
			// (" and ends with a dangling OR; the fixed part closes that parenthesis.
			if (containerBuscaProdutoParametro.IDPVCondicaoPagamento.GetValueOrDefault(-1) != -1)
			{
				// A row passes the date part when it has no projection, or when the base date is
				// on or before the projection's due-date limit, or when the permission flag is
				// true.
				if (containerBuscaProdutoParametro.DataBaseAux.HasValue && !containerBuscaProdutoParametro.BuscaProdutoSemPreco)
				{
					oWHePVCONDICAOPAGAMENTO = " AND ( (PVTPIP.IDPVTABELAPRECOITEMPROJECAO IS NOT NULL  AND  ((DATE(@DATABASEAUX) <= DATE(PVTPIP.VENCIMENTODATALIMITE) OR @PERMITEVENCIMENTOSUPERIORTABELA)) OR PVTPIP.IDPVTABELAPRECOITEMPROJECAO IS NULL) OR ";
					oSQL.ParamByName["DATABASEAUX"] = containerBuscaProdutoParametro.DataBaseAux;
					oSQL.ParamByName["PERMITEVENCIMENTOSUPERIORTABELA"] = containerBuscaProdutoParametro.PermiteVencimentoSuperiorTabela.GetValueOrDefault(false);
				}

				// If the date part was skipped, the parenthesis still has to be opened before the
				// fixed part appends its closing one.
				if (string.IsNullOrEmpty(oWHePVCONDICAOPAGAMENTO))
					oWHePVCONDICAOPAGAMENTO = " AND (";

				// Accepts a row whose condition price matches the condition, or one priced only by
				// its base item or chassis price, with no condition or projection price.
				oWHePVCONDICAOPAGAMENTO += @"(PVTPIC.IDPVCONDICAOPAGAMENTO = @IDPVCONDICAOPAGAMENTO) OR
                                                 (PVTPI.PRECO > 0 AND PVTPIC.PRECO IS NULL AND PVTPIP.PRECO IS NULL) OR (PVTPIPC.PRECO > 0 AND PVTPIC.PRECO IS NULL AND PVTPIP.PRECO IS NULL)) ";

				// The exception block above sets this parameter under the same condition, so this
				// line only runs if that block did not set it.
				if (!oSQL.ParamByName.ContainsKey("IDPVCONDICAOPAGAMENTO"))
					oSQL.ParamByName["IDPVCONDICAOPAGAMENTO"] = containerBuscaProdutoParametro.IDPVCondicaoPagamento.Value;

			}
			else if (containerBuscaProdutoParametro.DataVencimento.HasValue && !containerBuscaProdutoParametro.BuscaProdutoSemPreco)
			{
				// Used when there is no payment condition but a due date is given. It binds
				// DataBaseAux and the permission flag (default false). Here a row without a
				// projection passes only when the permission parameter is true.
				oWHePVCONDICAOPAGAMENTO = " AND ((PVTPIP.IDPVTABELAPRECOITEMPROJECAO IS NOT NULL AND (DATE(@DATABASEAUX) <= DATE(PVTPIP.VENCIMENTODATALIMITE)) OR @PERMITEVENCIMENTOSUPERIORTABELA))";
				oSQL.ParamByName["DATABASEAUX"] = containerBuscaProdutoParametro.DataBaseAux;
				oSQL.ParamByName["PERMITEVENCIMENTOSUPERIORTABELA"] = containerBuscaProdutoParametro.PermiteVencimentoSuperiorTabela.GetValueOrDefault(false);
			}

			string oWHeIDFilial = String.Empty;
			// Branch, UF, billing location and harvest filters follow one pattern. A price table
			// passes if it has a link in force now to the given id, or if it has no links in force
			// at all, meaning it is unrestricted. Example: a table linked only to branch 5 passes
			// for branch 5, fails for branch 6, and a table with no branch links passes for both.
			if (containerBuscaProdutoParametro.IDFilialCadastro.HasValue)
			{
				oWHeIDFilial = " AND (EXISTS(SELECT 1 FROM PVTABELAPRECOFILIAL TPF\r\n	                                WHERE TPF.IDPVTABELAPRECO = PVTP.IDPVTABELAPRECO\r\n	                                    AND TPF.IDFILIAL = @IDFILIALCADASTRO\r\n	                                AND CURRENT_TIMESTAMP BETWEEN TPF.DATAHORAINICIOVIGENCIA AND COALESCE(TPF.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP))\r\n\r\n                                    OR NOT EXISTS(SELECT 1 FROM PVTABELAPRECOFILIAL TPF\r\n                                        WHERE TPF.IDPVTABELAPRECO = PVTP.IDPVTABELAPRECO\r\n                                           AND CURRENT_TIMESTAMP BETWEEN TPF.DATAHORAINICIOVIGENCIA AND COALESCE(TPF.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP)))";

				oSQL.ParamByName["IDFILIALCADASTRO"] = containerBuscaProdutoParametro.IDFilialCadastro;
			}

			string owhereIDUFDestino = string.Empty;
			// Same pattern as the branch filter, applied to PVTABELAPRECOUFDESTINO.
			if (containerBuscaProdutoParametro.IDUFDestino.HasValue)
			{
				owhereIDUFDestino = " AND (EXISTS(SELECT 1 FROM PVTABELAPRECOUFDESTINO  TPUFD\r\n	                                    WHERE TPUFD.IDPVTABELAPRECO = PVTP.IDPVTABELAPRECO\r\n	                                    AND TPUFD.IDUNIDADEFEDERATIVA = @IDUFDESTINO\r\n	                                    AND CURRENT_TIMESTAMP BETWEEN TPUFD.DATAHORAINICIOVIGENCIA AND COALESCE(TPUFD.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP))\r\n\r\n                                        OR  NOT EXISTS(SELECT 1 FROM PVTABELAPRECOUFDESTINO  TPUFD\r\n	                                        WHERE TPUFD.IDPVTABELAPRECO = PVTP.IDPVTABELAPRECO\r\n	                                        AND CURRENT_TIMESTAMP BETWEEN TPUFD.DATAHORAINICIOVIGENCIA AND COALESCE(TPUFD.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP)))";

				oSQL.ParamByName["IDUFDESTINO"] = containerBuscaProdutoParametro.IDUFDestino;
			}

			string owhereIDLocalFaturamento = string.Empty;
			// Same pattern, applied to PVTABELAPRECOLOCALFATURAMENTO.
			if (containerBuscaProdutoParametro.IDLocalFaturamento.HasValue)
			{
				owhereIDLocalFaturamento = " AND (EXISTS(SELECT 1 FROM PVTABELAPRECOLOCALFATURAMENTO TPLF\r\n	                                    WHERE TPLF.IDPVTABELAPRECO = PVTP.IDPVTABELAPRECO\r\n	                                    AND TPLF.IDLOCAL = @IDLOCALFATURAMENTO\r\n	                                    AND CURRENT_TIMESTAMP BETWEEN TPLF.DATAHORAINICIOVIGENCIA AND COALESCE(TPLF.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP))\r\n\r\n                                        OR NOT EXISTS(SELECT 1 FROM PVTABELAPRECOLOCALFATURAMENTO TPLF\r\n	                                        WHERE TPLF.IDPVTABELAPRECO = PVTP.IDPVTABELAPRECO\r\n	                                        AND CURRENT_TIMESTAMP BETWEEN TPLF.DATAHORAINICIOVIGENCIA AND COALESCE(TPLF.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP)))";

				oSQL.ParamByName["IDLOCALFATURAMENTO"] = containerBuscaProdutoParametro.IDLocalFaturamento;
			}

			string oWHeIDSafra = string.Empty;
			// Same pattern, applied to PVTABELAPRECOSAFRA.
			if (containerBuscaProdutoParametro.IDSafra.HasValue)
			{
				oWHeIDSafra = " AND (EXISTS(SELECT 1 FROM PVTABELAPRECOSAFRA TPS\r\n	                                WHERE TPS.IDPVTABELAPRECO = PVTP.IDPVTABELAPRECO\r\n	                                AND TPS.IDSAFRA = @IDSAFRA\r\n	                                AND CURRENT_TIMESTAMP BETWEEN TPS.DATAHORAINICIOVIGENCIA AND COALESCE(TPS.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP))\r\n\r\n                                    OR NOT EXISTS(SELECT 1 FROM PVTABELAPRECOSAFRA TPS\r\n	                                    WHERE TPS.IDPVTABELAPRECO = PVTP.IDPVTABELAPRECO\r\n	                                    AND CURRENT_TIMESTAMP BETWEEN TPS.DATAHORAINICIOVIGENCIA AND COALESCE(TPS.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP)))";

				oSQL.ParamByName["IDSAFRA"] = containerBuscaProdutoParametro.IDSafra;
			}

			string oWHeByUsuario = string.Empty;
			// With the web hierarchy on, the user test accepts any user in the set returned by
			// SP_USUARIOHIERARQUIA for @IDUSUARIO. Otherwise it requires the exact user.
			if (containerBuscaProdutoParametro.UtilizaHierarquiaWeb)
			{
				oWHeByUsuario = " IDUSUARIO IN(SELECT SP_USUARIOHIERARQUIA(@IDUSUARIO)) ";
			}
			else
			{
				oWHeByUsuario = " IDUSUARIO = @IDUSUARIO ";
			}

			// Skipped for searches without price. Otherwise a table passes if one of its user
			// links in force now matches the user test, or if it has no user links in force.
			string oWHeUsuario = containerBuscaProdutoParametro.BuscaProdutoSemPreco ? String.Empty : " AND (EXISTS(SELECT 1 FROM PVTABELAPRECOUSUARIO TPU\r\n                                            WHERE TPU.IDPVTABELAPRECO = PVTP.IDPVTABELAPRECO\r\n                                            AND " + oWHeByUsuario + "\r\n                                            AND CURRENT_TIMESTAMP BETWEEN TPU.DATAHORAINICIOVIGENCIA AND COALESCE(TPU.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP))\r\n\r\n                                            OR NOT EXISTS(SELECT 1 FROM PVTABELAPRECOUSUARIO TPU\r\n                                                WHERE TPU.IDPVTABELAPRECO = PVTP.IDPVTABELAPRECO\r\n                                                AND CURRENT_TIMESTAMP BETWEEN TPU.DATAHORAINICIOVIGENCIA AND COALESCE(TPU.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP)))";

			string oWHeTabelaPrecoTroca = string.Empty;
			// A null TABELAPRECOTROCA counts as 0. Value 2 matches both cases: Troca true accepts
			// 1 or 2, false accepts 0 or 2, and null Troca adds no filter.
			if (containerBuscaProdutoParametro.Troca.HasValue)
			{
				if (containerBuscaProdutoParametro.Troca.Value)
				{
					oWHeTabelaPrecoTroca = " AND (COALESCE(PVTP.TABELAPRECOTROCA, 0) IN (1,2))";
				}
				else
				{
					oWHeTabelaPrecoTroca = " AND (COALESCE(PVTP.TABELAPRECOTROCA, 0) IN (0,2))";
				}
			}

			string oWHeIDPVMoeda = string.Empty;
			// The currency filter applies only when prices are being computed, since it tests PVTP
			// columns.
			if (containerBuscaProdutoParametro.IDPVMoeda.HasValue && !containerBuscaProdutoParametro.BuscaProdutoSemPreco)
			{
				oWHeIDPVMoeda = " AND (PVTP.IDPVMOEDA = @IDPVMOEDA)";
				oSQL.ParamByName["IDPVMOEDA"] = containerBuscaProdutoParametro.IDPVMoeda;
			}

			string oWHeMaquinario = string.Empty;
			// Products with MAQUINARIO NULL always pass. The boolean is bound as 1 or 0 to compare
			// with the column.
			if (containerBuscaProdutoParametro.Maquinario.HasValue)
			{
				oWHeMaquinario = " AND (PROD.MAQUINARIO = @MAQUINARIO OR PROD.MAQUINARIO IS NULL)";
				oSQL.ParamByName["MAQUINARIO"] = containerBuscaProdutoParametro.Maquinario.Value ? 1 : 0;
			}

			string oSelectClassesProduto = "";
			string oJoinClassesProduto = "";

			// Adds class columns from a chain of LEFT JOINs. FAMILIA is the product's own class,
			// and LINHA, MARCA and GRUPO are its successive superior classes, each counted only if
			// active. GRUPO must also be top level.
			if (containerBuscaProdutoParametro.IncluirClassesDoProduto)
			{
				oSelectClassesProduto = @", CDP.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO,
                                                    CDP.DESCRICAO AS DESCRICAO_CLASSEDEPRODUTO,
                                                    FAMILIA.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO_FAMILIA,
                                                    FAMILIA.DESCRICAO AS DESCRICAO_FAMILIA,
                                                    LINHA.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO_LINHA,
                                                    LINHA.DESCRICAO AS DESCRICAO_LINHA,
                                                    MARCA.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO_MARCA,
                                                    MARCA.DESCRICAO AS DESCRICAO_MARCA,
                                                    GRUPO.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO_GRUPO,
                                                    GRUPO.DESCRICAO AS DESCRICAO_GRUPO";

				// A product in several classes gives one row per class, and DISTINCT does not
				// merge them because the class columns differ.
				oJoinClassesProduto = @"LEFT JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = PROD.IDPRODUTO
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

			string oWHeIDProdutoSuperior = String.Empty;
			// Goes into the outer query, so it compares the IDPRODUTOSUPERIOR column carried
			// through PROD.* from the CTE.
			if (containerBuscaProdutoParametro.IDProdutoSuperior.HasValue)
			{
				oWHeIDProdutoSuperior = " AND PROD.IDPRODUTOSUPERIOR = @IDPRODUTOSUPERIOR";
				oSQL.ParamByName["IDPRODUTOSUPERIOR"] = containerBuscaProdutoParametro.IDProdutoSuperior;
			}

			string pvtabelaprecoitemcondicao = "";
			// PVTPIC must be joined whenever any fragment names it. The PRECO cascade names it
			// when prices are computed, and the condition and exception fragments name it when a
			// condition is given; this test covers both.
			if (containerBuscaProdutoParametro.IDPVCondicaoPagamento.GetValueOrDefault(-1) != -1 || !containerBuscaProdutoParametro.BuscaProdutoSemPreco)
			{
				pvtabelaprecoitemcondicao = " LEFT JOIN PVTABELAPRECOITEMCONDICAO PVTPIC ON(PVTPIC.IDPVTABELAPRECOITEM = PVTPI.IDPVTABELAPRECOITEM) ";
			}

			// The price expression is spliced after "PROD.*", so it needs a leading comma. An
			// empty string stays empty, so "SELECT PROD.*" remains valid.
			oPRECOESPECIFICOPROJECAO = String.IsNullOrEmpty(oPRECOESPECIFICOPROJECAO) ? oPRECOESPECIFICOPROJECAO : String.Format(",{0}", oPRECOESPECIFICOPROJECAO);

			var addOrder = string.Empty;
			string colunasProdutoQuery = string.Empty;
			// In the superior-only mode the outer query returns IDPRODUTOSUPERIOR and
			// ORDENACAO_FILTRO, and DISTINCT collapses repeats. In the normal mode the persistable
			// PROD columns are listed and rows are sorted by prefix match, then description.
			if (filtrarSuperirorDiferente)
			{
				colunasProdutoQuery = "PROD.IDPRODUTOSUPERIOR";
			}
			else
			{
				colunasProdutoQuery = GetStringPersistableAttributes("PROD");
				addOrder = "ORDER BY ORDENACAO_FILTRO, DESCRICAO";
			}

			// The CTE keeps one row per product and price item found. The price item and table
			// must be in force now, and the table must belong to the context's business group. The
			// outer SELECT DISTINCT treats a NULL ATIVO as active. It requires a non-NULL PRECO
			// only when the PRECO column was projected; otherwise the column would not exist.
			oSQL.SQL = @"  WITH PRODUTOSORDENADOS AS (
	                            SELECT PROD.* " + oPRECOESPECIFICOPROJECAO + @" 
                                FROM PRODUTO PROD
                                LEFT JOIN PVTABELAPRECOITEM PVTPI ON (PVTPI.IDPRODUTO = PROD.IDPRODUTO AND
                                                                      CURRENT_TIMESTAMP BETWEEN DATETIME(PVTPI.DATAHORAINICIOVIGENCIA) AND
                                                                      COALESCE(DATETIME(PVTPI.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP))
                                LEFT JOIN PVTABELAPRECOITEMPROJECAO PVTPIP ON(PVTPIP.IDPVTABELAPRECOITEM = PVTPI.IDPVTABELAPRECOITEM)
                                LEFT JOIN PVTABELAPRECO PVTP ON(PVTP.IDPVTABELAPRECO = PVTPI.IDPVTABELAPRECO AND PVTP.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL AND
                                                                      CURRENT_TIMESTAMP BETWEEN DATETIME(PVTP.DATAHORAINICIOVIGENCIA) AND
                                                                      COALESCE(DATETIME(PVTP.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP))                 
                                " + pvtabelaprecoitemcondicao + @"
                                LEFT JOIN PVTABELAPRECOITEMPRECOCHASSI PVTPIPC ON(PVTPIPC.IDPVTABELAPRECOITEM = PVTPI.IDPVTABELAPRECOITEM)
                                
                                WHERE 1 = 1 " + oWHeChaveBusca + " " + owhereClasseInferior + " " + oWHeAtivo + @" 
                                            " + oWHeTabConpID + " " + oWHeEcpp + " " + oWHeIDProduto + @"
                                            " + oWHePVCONDICAOPAGAMENTO + " " + oWHeExcencao + " " + oWHeIDFilial + " " + owhereIDUFDestino + @"
                                            " + owhereIDLocalFaturamento + " " + oWHeIDSafra + " " + oWHeUsuario + " " + oWHeTabelaPrecoTroca + " " + oWHeIDPVMoeda + " " + oWHeMaquinario + @"
                            )
                            SELECT DISTINCT
	                             " + colunasProdutoQuery + " " + oOrderBy + " " + oSelectClassesProduto + @"
                            FROM
	                            PRODUTOSORDENADOS PROD
                                " + oJoinClassesProduto + @"
                            WHERE
	                            COALESCE(PROD.ATIVO, 1) = 1 " + (containerBuscaProdutoParametro.BuscaProdutoSemPreco ? "" : " AND PROD.PRECO IS NOT NULL ") + @" 
	                            " + ( containerBuscaProdutoParametro.ValidaExistenciaDeProdutoNaFilial ? "AND EXISTS (" + GetSelectProdutosVigentesDoUsuarioProduto(true, "PROD", containerBuscaProdutoParametro.BuscaProdutoSemUsuario, containerBuscaProdutoParametro.UtilizaHierarquiaWeb) + ")" : "") + @"
                                " + oWHeIDProdutoSuperior + @"
                                " + oWHeListaProduto + @"
                            " + addOrder + " ";

			// LIMIT is appended after any ORDER BY, so in the normal mode it keeps the best-sorted
			// rows.
			if (LimitResultados > 0)
			{
				oSQL.SQL += String.Format(" LIMIT {0}", LimitResultados);
			}

			// These three are bound last and always. The CTE always needs @IDGRUPOEMPRESARIAL,
			// whatever fragments were included.
			oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
			oSQL.ParamByName["IDUSUARIO"] = containerBuscaProdutoParametro.IDUsuario;
			oSQL.ParamByName["IDFILIAL"] = containerBuscaProdutoParametro.IDFilial;
		}

		/// <summary>
		/// Returns active products reachable through a USUARIOPRODUTO link in force today, either
		/// directly or through one of their active classes. Each product comes with its units,
		/// class and optionally its current price. IDProduto -1 means all products, and
		/// buscaUsuarioFilial limits the links to the context user and branch.
		/// </summary>
		public List<Produto> findProdutosDoGrupo(long IDProduto = -1, bool buscaUsuarioFilial = false, bool isJoinPrecoProduto = true)
		{
			// It starts as null. Because C# string concatenation treats null as empty, "+=" and
			// the final splice still work when neither filter is added.
			string sqlUtilizaProdutoUsuario = null;

			ConfiguracoesDAO configuracoesDAO = new ConfiguracoesDAO(null, null);

			if (IDProduto != -1)
				sqlUtilizaProdutoUsuario = " AND PRO.IDPRODUTO = @IDPRODUTO";

			// The user and branch ids are formatted into the text rather than bound, and only UP
			// rows for them then satisfy the join.
			if (buscaUsuarioFilial)
				sqlUtilizaProdutoUsuario += String.Format(" AND UP.IDUSUARIO = {0} AND UP.IDFILIAL = {1}", Contexto.Instance.IDUsuario, Contexto.Instance.IDFilial);


			// Each flag is true only when its configuration value is exactly "1". A missing
			// setting (null Valor) or any exception from the lookup leaves it false.
			bool exibirProdutoUmVenda = false;
			try
			{
				exibirProdutoUmVenda = "1".Equals(configuracoesDAO.GetConfiguracao("EXIBIR_UMVENDA_PLANOINSUMO")?.Valor);
			}
			catch { }


			bool requerProdutoSuperior = false;
			try
			{
				// When enabled, only products without a superior product are returned.
				requerProdutoSuperior = "1".Equals(configuracoesDAO.GetConfiguracao("PLANODEINSUMO_REQUER_PRODUTOSUPERIOR")?.Valor);
			}
			catch { }


			// Product and class columns are grouped, so several current PRECOPRODUTO rows collapse
			// to their MAX value and VALOREMDOLAR. With isJoinPrecoProduto false the price join is
			// dropped and both columns are NULL. exibirProdutoUmVenda turns the sale-unit join to
			// INNER, which excludes products without a sale unit or with one marked 'N/A'. The
			// base unit is always required and must not be 'N/A'.
			var sqlFindProdutosDoGrupo = @"SELECT DISTINCT PRO.CODIGO AS CODIGO,
                                            PRO.IDPRODUTO AS IDPRODUTO,
                                            '(' || PRO.CODIGO || ') ' || PRO.DESCRICAO AS DESCRICAOCODIGO,
                                            PRO.DESCRICAO AS DESCRICAO,
                                            PRO.TIPOFRETE AS TIPOFRETE,
                                            PRO.IDUNIDADEDEMEDIDA AS IDUNIDADEDEMEDIDAPADRAO, 
                                            UM.SIGLA AS SIGLA,
                                            PRO.IDUNIDADEDEMEDIDAVENDA AS IDUNIDADEDEMEDIDAVENDA,  
                                            UMV.SIGLA AS UMV_SIGLA, 
                                            COALESCE(PRO.QUANTIDADEFRACAO, 1) AS QUANTIDADEFRACAO,
                                            PRO.QUANTIDADEAPRESENTACAO AS QUANTIDADEAPRESENTACAO,
                                            CDP.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO,
                                            " + (isJoinPrecoProduto ? "MAX(PP.VALOR)" : "NULL") + @" AS VALOR, 
                                            " + (isJoinPrecoProduto ? "MAX(PP.VALOREMDOLAR)" : "NULL") + @" AS VALOREMDOLAR,
                                            COALESCE(PRO.INDUSTRIALIZADO, 0) = 1 AS INDUSTRIALIZADO
                              FROM PRODUTO PRO
                             INNER JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = PRO.IDPRODUTO
                             INNER JOIN USUARIOPRODUTO UP ON (UP.IDPRODUTO = PRO.IDPRODUTO OR UP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO)
                                                         AND CURRENT_DATE BETWEEN DATE(UP.DATAINICIOVIGENCIA) AND COALESCE(DATE(UP.DATAFIMVIGENCIA), CURRENT_DATE)
                             INNER JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                                           AND COALESCE(CDP.ATIVO, 1) = 1
                             INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = PRO.IDUNIDADEDEMEDIDA
                                                          AND UM.SIGLA <> 'N/A' 
                             " + (exibirProdutoUmVenda ? "INNER" : "LEFT") + @" JOIN UNIDADEDEMEDIDA UMV ON UMV.IDUNIDADEDEMEDIDA = PRO.IDUNIDADEDEMEDIDAVENDA 
                                                                     AND UMV.SIGLA <> 'N/A'
                              " + (isJoinPrecoProduto ? "LEFT JOIN PRECOPRODUTO PP ON PP.IDPRODUTO = PRO.IDPRODUTO AND CURRENT_DATE BETWEEN DATE(PP.DATAINICIAL) AND COALESCE(DATE(PP.DATAFINAL), CURRENT_DATE)" : "") + @" 
                             WHERE COALESCE(PRO.ATIVO, 1) = 1 
                             " + (requerProdutoSuperior ? " AND PRO.IDPRODUTOSUPERIOR IS NULL " : "") + @"
                             " + sqlUtilizaProdutoUsuario + @"
                             GROUP BY PRO.CODIGO, 
                                      PRO.IDPRODUTO, 
                                      PRO.DESCRICAO, 
                                      PRO.TIPOFRETE,
                                      PRO.IDUNIDADEDEMEDIDA, 
                                      UM.SIGLA,
                                      PRO.IDUNIDADEDEMEDIDAVENDA,
                                      UMV.SIGLA,
                                      CDP.IDCLASSEDEPRODUTO
                             ORDER BY PRO.DESCRICAO";

			// IDPRODUTO is bound even when it is -1 and the text has no @IDPRODUTO. Open<Produto>
			// maps the aliased columns onto Produto.
			using (ISQLQuery osql = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				osql.SQL = sqlFindProdutosDoGrupo;
				osql.ParamByName["IDPRODUTO"] = IDProduto;
				return osql.Open<Produto>();
			}
		}
	}
}
