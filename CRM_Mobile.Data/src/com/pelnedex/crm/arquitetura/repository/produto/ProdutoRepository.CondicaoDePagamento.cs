/*
 * Builds the list of products a sales user can offer under one payment condition, for one stock
 * branch. It starts from the products linked to the user, either directly or through product
 * classes. It then keeps only those that also have a price table currently in force for that
 * payment condition and that the user can reach. Both sets are loaded with SQL whose '?'
 * placeholders are filled in order from one shared parameter list, which is emptied after each
 * query. Each set is stored in its own string-keyed cache. The two sets are intersected with
 * Produto acting as its own equality comparer, and the result is cut to a configured maximum
 * number of items.
 */
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.contracts.produto;
using com.pelnedex.crm.domain.produto;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.arquitetura.repository.produto
{
	public partial class ProdutoRepository : Repository, IProdutoRepository
	{
		/// <summary>
		/// IDFilialEstoque may be null; the context branch then replaces it everywhere, in both
		/// stock joins and in both cache keys. dataInicioAtendimento is used only as the argument
		/// to VendedorVendeProdutoSemPreco. The result is a list whose length never exceeds the
		/// configured item limit.
		/// </summary>
		public async Task<List<Produto>> FindProdutoRepositoryAsync(long IDCondicaoDePagamento, long? IDFilialEstoque, DateTime dataInicioAtendimento)
		{
			// COALESCE turns a null flag into 0, so reprocessing is on only when the payment
			// condition stores exactly 1. The flag changes the first query through the extra join
			// below, and it is also part of that query's cache key. This keeps the filtered and
			// unfiltered sets from overwriting each other.
			var reprocessarPreco = ExecuteScalar<Boolean>(@"SELECT COALESCE(REPROCESSARPRECOBASEVENCIMENTOS, 0) = 1 AS REPROCESSAR FROM CONDICAODEPAGAMENTO WHERE IDCONDICAODEPAGAMENTO = ?", new Object[] { IDCondicaoDePagamento });
			// When reprocessing is on, the linked-product query is restricted to products that
			// have at least one ITEMTABELADEPRECO row. This join has no date condition, so any
			// such row counts. A product with several item rows comes back once per row before the
			// results are placed in a set.
			var somenteProdutosComTabelaDePreco = reprocessarPreco ? @"INNER JOIN ITEMTABELADEPRECO ITP ON ITP.IDPRODUTO = P.IDPRODUTO" : "";
			/* Busca todos os produtos vinculados ao usuario e todos os produtos
			 * das classes de produtos em que o usuario está vinculada ao pedido
			 */
			String quantidadeItensBuscaProduto = com.pelnedex.crm.arquitetura.repository.configuracao.ConfiguracaoRepository.Instance.GetConfiguracao(com.pelnedex.crm.arquitetura.cm.geral.DCConfiguracao.QUANTIDADEITENSPEDIDOBUSCAPRODUTO)?.valor ?? "0";
			// Both a missing setting and "0" become 99999, which in practice means no cap. Any
			// other value is passed to Convert.ToInt32 when the result is cut. For example, "50"
			// returns at most 50 products, while a non-numeric value makes that conversion throw a
			// FormatException.
			var quantidade = quantidadeItensBuscaProduto.Equals("0") ? @"99999" : quantidadeItensBuscaProduto;
			// orderBy is concatenated into the SQL as raw text, so it must hold a column name. It
			// feeds the ORDER BY clause of the first query and the ORDER BY inside the PRODUTO
			// subquery of the second query; it is not a bound parameter.
			var orderBy = "DESCRICAO";
			// The same list serves both queries. Values must be added in the exact order of the
			// '?' marks in each SQL text, and the list is cleared after each query so the next one
			// starts at position zero.
			List<Object> parameters = new List<Object>();
			// This starts as an empty set and is replaced either by the cached set or by the
			// result of the query. Later it is the first operand of the final intersection, so
			// every product returned comes from this set.
			HashSet<Produto> produtosVinculadosAoUsuario = new HashSet<Produto>();
			// This key is built from the stock branch (or the context branch when none is given),
			// the user and the price-table filter flag, so each combination keeps its own linked set.
			var ckey = string.Format("PRODUTOSVINCULADOSAOUSUARIO_{0}_{1}_{2}", IDFilialEstoque ?? MobileContext.Instance.getIdFilial(), MobileContext.Instance.getIdUsuario(), reprocessarPreco);
			// This method adds to the linked-product cache but never clears it. A set stored under
			// a key is therefore reused on every later call with the same branch, user and
			// reprocessing flag. For example, branch 3, user 7 and flag true give the key
			// "PRODUTOSVINCULADOSAOUSUARIO_3_7_True".
			if (cacheProdutosVinculadosAoUsuario.ContainsKey(ckey))
			{
				produtosVinculadosAoUsuario = cacheProdutosVinculadosAoUsuario[ckey];
			}
			else
			{
				if("1".Equals(com.pelnedex.crm.arquitetura.repository.configuracao.ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.CONSULTAPRODUTO_ORDENACAO_PRODUTO)?.valor))
				{
					orderBy = "DESCRICAO";
				}

				// The UP subquery merges two sources with UNION. The first is direct
				// USUARIOPRODUTO rows whose validity period covers today and whose product id is
				// set. The second expands every USUARIOPRODUTO row that names a product class into
				// all products of that class, provided the class is active or has a null ATIVO.
				// Because PRODUTOCLASSE is left-joined, products without a class still pass, with
				// a null class. A product in two classes yields two rows. Stock is left-joined for
				// the given branch, and a missing stock row becomes 0.
				String sql = @"SELECT CDP.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO, 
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
                           " + somenteProdutosComTabelaDePreco + @"
                           LEFT JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = P.IDPRODUTO  
                           LEFT JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                          INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDAVENDA
                           LEFT JOIN FILIAL FO ON FO.IDFILIAL = P.IDFILIALORIGEM
                           LEFT JOIN LOCAL LO ON LO.IDLOCAL = FO.IDLOCAL
                           LEFT JOIN (SELECT ES.IDPRODUTO, ES.QUANTIDADE, MAX(ES.DATAHORAATUALIZACAO) as DATAHORAATUALIZACAO 
                                        FROM ESTOQUE AS ES WHERE ES.IDFILIAL = ? GROUP BY ES.IDPRODUTO ORDER BY ES.DATAHORAATUALIZACAO ) E ON E.IDPRODUTO = P.IDPRODUTO 
                          WHERE UP.IDUSUARIO = ?
                            AND (CDP.ATIVO = 1 OR CDP.ATIVO IS NULL)";

				// This fills the first placeholder, ES.IDFILIAL inside the stock subquery. It must
				// come before the user id because that subquery appears in the text before the
				// final WHERE clause.
				parameters.Add(IDFilialEstoque ?? MobileContext.Instance.getIdFilial());
				// This fills the second placeholder, UP.IDUSUARIO in the outer WHERE. That clause
				// limits the UNION result to the current user's links.
				parameters.Add(MobileContext.Instance.getIdUsuario());

				// The ORDER BY clause goes to SelectAsync as a separate third argument instead of
				// being part of the SQL text. The rows are then copied into a HashSet built
				// without an explicit comparer.
				produtosVinculadosAoUsuario = new HashSet<Produto>(await SelectAsync<Produto>(sql, parameters.ToArray(), String.Concat("ORDER BY ", orderBy)));
				// The set is stored under the key built above, so the next call with the same
				// branch, user and reprocessing flag skips this query.
				cacheProdutosVinculadosAoUsuario.Add(ckey, produtosVinculadosAoUsuario);
				// The list is emptied here so the nine values of the price-table query start at
				// the first placeholder. Without this step the first query's two values would
				// shift every later placeholder.
				parameters.Clear();
			}

			/* Busca os produtos de todas as tabelas de preço vigentes ao usuario e de todas as tabelas de preço
			 * vigentes para as Classes de produtos do pedido.
			 */
			HashSet<Produto> produtosComTabelaDePrecoVigente = new HashSet<Produto>();
			// The key combines payment condition, user and branch, in that order. For example,
			// condition 12, user 7 and branch 3 give "PRODUTOSCOMTABELADEPRECOVIGENTE_12_7_3".
			ckey = string.Format("PRODUTOSCOMTABELADEPRECOVIGENTE_{0}_{1}_{2}", IDCondicaoDePagamento, MobileContext.Instance.getIdUsuario(), IDFilialEstoque ?? MobileContext.Instance.getIdFilial());
			cacheProdutosComTabelaDePrecoVigente.Clear();
			if (cacheProdutosComTabelaDePrecoVigente.ContainsKey(ckey))
			{
				produtosComTabelaDePrecoVigente = cacheProdutosComTabelaDePrecoVigente[ckey];
			}
			else
			{

				// When VendedorVendeProdutoSemPreco returns false, the user may only sell priced
				// products, so the price-table query runs. When it returns true, the query is
				// skipped entirely.
				if (!VendedorVendeProdutoSemPreco(dataInicioAtendimento))
				{
					if ("1".Equals(com.pelnedex.crm.arquitetura.repository.configuracao.ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.CONSULTAPRODUTO_ORDENACAO_PRODUTO)?.valor))
					{
						orderBy = "DESCRICAO";
					}

					// The P subquery keeps products whose ATIVO is 1 or null. TPV collects
					// distinct product ids from items of price tables linked to the payment
					// condition through CONDICAOTABELAPRECO. The link, the table and the item must
					// all be in force today, and the link must reach the user through one of six
					// UNION routes: directly, through the user's region, through a branch profile,
					// through a local, through a local in the user's region, or through a local
					// whose city is in the user's region. Locals must be active (null counts as
					// active) and have ELIMINADO = 0. This query selects neither COMISSAO nor
					// VOLUMECUBICO.
					String sql = @"SELECT DISTINCT CDP.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO, 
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
                                         WHERE (P.ATIVO = 1 OR P.ATIVO IS NULL) ORDER BY " + orderBy + @" 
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
                               LEFT JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = P.IDPRODUTO  
                               LEFT JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO  
                              INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDAVENDA
                               LEFT JOIN FILIAL FO ON FO.IDFILIAL = P.IDFILIALORIGEM
                               LEFT JOIN LOCAL LO ON LO.IDLOCAL = FO.IDLOCAL
                               LEFT JOIN (SELECT ES.IDPRODUTO, ES.QUANTIDADE, MAX(ES.DATAHORAATUALIZACAO) as DATAHORAATUALIZACAO 
                                        FROM ESTOQUE AS ES WHERE ES.IDFILIAL = ? GROUP BY ES.IDPRODUTO ORDER BY ES.DATAHORAATUALIZACAO ) E ON E.IDPRODUTO = P.IDPRODUTO 
                              WHERE (CDP.ATIVO = 1 OR CDP.ATIVO IS NULL)";

					// The first six values are the user id, one for each `U.IDUSUARIO = ?` in the
					// six UNION routes, in the order they appear in the text. Adding or removing a
					// route means changing this count to match.
					parameters.Add(MobileContext.Instance.getIdUsuario()); //Usuario
					parameters.Add(MobileContext.Instance.getIdUsuario()); //Usuario
					parameters.Add(MobileContext.Instance.getIdUsuario()); //Usuario
					parameters.Add(MobileContext.Instance.getIdUsuario()); //Usuario
					parameters.Add(MobileContext.Instance.getIdUsuario()); //Usuario
					parameters.Add(MobileContext.Instance.getIdUsuario()); //Usuario
					// This is the seventh placeholder, CTP.IDCONDICAODEPAGAMENTO. It limits the
					// price-table links to the payment condition passed in.
					parameters.Add(IDCondicaoDePagamento); //IDCondicaoDePagamento
					// This is the eighth placeholder, CTUPU.IDUSUARIO. It repeats the user filter
					// on the merged result of the six routes.
					parameters.Add(MobileContext.Instance.getIdUsuario()); //Usuario
					// This is the ninth and last placeholder, the branch used by the stock
					// subquery near the end of the SQL. Like the first query, it falls back to the
					// context branch when none is given.
					parameters.Add(IDFilialEstoque ?? MobileContext.Instance.getIdFilial());
					// No ORDER BY argument is passed here. This set is used only for the
					// membership test in the intersection, while the returned items come from the
					// linked set.
					produtosComTabelaDePrecoVigente = new HashSet<Produto>(await SelectAsync<Produto>(sql, parameters.ToArray()));
					parameters.Clear();
				}
				else
				{
					// The same HashSet instance is reused, not a copy. Intersecting the linked set
					// with itself therefore returns every linked product, still deduplicated by
					// the Produto comparer and limited by the item cap.
					produtosComTabelaDePrecoVigente = produtosVinculadosAoUsuario;
				}
				// The stored value is either the query result or the linked set itself.
				// Enumerable.Intersect yields elements taken from its first sequence, so the
				// returned products keep the commission, volume and other fields loaded by the
				// first query. The result is cut to the limit computed from the configuration
				// setting.
				cacheProdutosComTabelaDePrecoVigente.Add(ckey, produtosComTabelaDePrecoVigente);
			}

			/* seleciona a quantidade limite de produtos
			 */
			return new HashSet<Produto>(produtosVinculadosAoUsuario.Intersect(produtosComTabelaDePrecoVigente, new Produto()), new Produto()).ToList().Take(Convert.ToInt32(quantidade)).ToList();
		}
	}
}
