/*
 * Reads products from the PRODUTO table by building SQL text and running it through a query object
 * that each method obtains from Contexto.Util for the DAO's TransactionDB and disposes when done.
 * One group of methods loads products by an explicit ID list, with an optional text filter whose
 * form depends on whether Contexto reports a web or a smart context; the SQL builder is public and
 * shared, so the sync and async loaders send the same text. A second group returns active products
 * flagged in COMPOSICAOPRODUTO as silagem, ração, feno or pré-secado, with their class, unit and
 * current price, either the whole list for a combo or a single product by ID. A last method lists
 * active products for quota registration, with optional ID, text and row-limit filters.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
	public partial class ProdutoDAO : AbstractDAO<Produto>
	{
		private readonly int LimitResultados;

		private static String _CAMPO_DESCRICAO;

		/// <summary>
		/// Every parameter is optional; TransactionDB and Controller go to the AbstractDAO base,
		/// and LimitResultados defaults to 0 when omitted.
		/// </summary>
		public ProdutoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
			: base(TransactionDB, Controller)
		{
			this.LimitResultados = LimitResultados;
		}

		/// <summary>
		/// Builds the SQL through PreparaSqlGetListByListaIDProduto and returns every matching row
		/// as a Produto. Callers must pass at least one ID: an empty sequence makes String.Join
		/// return an empty string, so the SQL ends with IN (). When q is null or empty, or the
		/// context is neither web nor smart, only the ID filter applies.
		/// </summary>
		public List<Produto> GetListByListaIDProduto(IEnumerable<Int64> ListaIDProduto, string q = null)
		{
			// The using block disposes the query object when the method returns or throws, so no
			// query outlives the call.
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				PreparaSqlGetListByListaIDProduto(oSQL, ListaIDProduto, q);

				return oSQL.Open<Produto>();
			}
		}

		/// <summary>
		/// Async twin of GetListByListaIDProduto without a text parameter: q is never passed, so
		/// the builder always takes its last branch and filters by IDs alone.
		/// </summary>
		public async Task<List<Produto>> GetListByListaIDProdutoAsync(IEnumerable<Int64> ListaIDProduto)
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				// q is left at its default of null here, which is what sends the builder to the
				// ID-only branch.
				PreparaSqlGetListByListaIDProduto(oSQL, ListaIDProduto);

				return await oSQL.OpenAsync<Produto>();
			}
		}

		/// <summary>
		/// Writes the full SELECT into oSQL.SQL and runs nothing, so the caller owns execution and
		/// disposal. The IDs are joined straight into the text; because they are Int64 values, each
		/// one appears as a plain number, for example { 5, 9 } gives IN (5, 9).
		/// </summary>
		public void PreparaSqlGetListByListaIDProduto(ISQLQuery oSQL, IEnumerable<Int64> ListaIDProduto, string q = null)
		{
			// Every branch below assigns filtro, so this starting value is never used in the SQL.
			string filtro = String.Empty;

			// Web branch: ILIKE ignores case, and REMOVE_ACENTO is applied to both the column text
			// and the pattern, so accents are ignored on both sides. Each quote in q is doubled so
			// the text stays inside the literal, for example d'agua becomes '%d''agua%'. The code
			// and description are joined with no separator before matching, so a product with code
			// 10 and description MILHO is searched as 10MILHO and q = 0MI matches it.
			if (Contexto.Instance.ContextoWeb() && !String.IsNullOrEmpty(q))
			{
				filtro = "  WHERE P.IDPRODUTO IN (" + String.Join(", ", ListaIDProduto) + ") AND ((P.CODIGO || REMOVE_ACENTO(UPPER(P.DESCRICAO))) ILIKE REMOVE_ACENTO('%" + q.Replace("'", "''") + "%'))";
			}
			else if (Contexto.Instance.ContextoSmart() && !String.IsNullOrEmpty(q))
			{
				// Smart branch: LIKE is used here and the description goes through UPPER, so q is
				// upper-cased in C# to match it. No accents are removed, so q = milho matches
				// MILHO but q = ração does not match RACAO.
				filtro = "  WHERE P.IDPRODUTO IN (" + String.Join(", ", ListaIDProduto) + ") AND (P.CODIGO || UPPER(P.DESCRICAO) LIKE '%" + q.ToUpper().Replace("'", "''") + "%')";
			}
			else
			{
				// Reached when the context is neither web nor smart, or q is null or empty; only
				// the ID list limits the rows.
				filtro = "  WHERE P.IDPRODUTO IN (" + String.Join(", ", ListaIDProduto) + ")";
			}

			// The class join is a LEFT JOIN, so a product with no active class is still returned
			// with a null DESCRICAO_CLASSEDEPRODUTO. A product linked through PRODUTOCLASSE to two
			// active classes comes back once per class. COALESCE(CP.ATIVO, 0) treats a class with
			// a null ATIVO as inactive. filtro is appended last, which is why every branch starts
			// it with WHERE.
			oSQL.SQL = "SELECT " + GetStringPersistableAttributes("P") + " , CP.DESCRICAO AS DESCRICAO_CLASSEDEPRODUTO\r\n" +
								"                                FROM PRODUTO P LEFT JOIN CLASSEDEPRODUTO CP ON COALESCE(CP.ATIVO, 0) = 1\r\n" +
								"\t" +
								"                                AND EXISTS (SELECT 1 FROM PRODUTOCLASSE PC\r\n" +
								"\t\t\t                                   WHERE PC.IDPRODUTO = P.IDPRODUTO\r\n" +
								"\t\t\t                                   AND PC.IDCLASSEDEPRODUTO = CP.IDCLASSEDEPRODUTO)\r\n" +
								"                               " + filtro;
		}

		/// <summary>
		/// Usado na cota silagem, busca os produtos do tipo silagem disponíveis para combo
		/// </summary>
		public List<Produto> GetProdutoSilagem()
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				// Combo list of silage products. The inner joins drop any product that lacks a
				// COMPOSICAOPRODUTO row, an active class or a unit, and the WHERE drops products
				// whose unit sigla is N/A. A null PRO.ATIVO or CDP.ATIVO counts as active here,
				// while a null SILAGEM flag counts as off. The price join is a LEFT JOIN, so a
				// product with no price covering CURRENT_DATE still appears, with null VALOR and
				// VALOREMDOLAR. A null DATAFINAL leaves the price range open-ended, and MAX keeps
				// the highest of several overlapping current prices. Grouping includes the class
				// ID, so there is one row per product and class.
				oSQL.SQL = "SELECT DISTINCT PRO.CODIGO AS CODIGO,\r\n" +
									"                                                     PRO.IDPRODUTO AS IDPRODUTO,\r\n" +
									"                                                     '(' || PRO.CODIGO || ') ' || PRO.DESCRICAO AS DESCRICAOCODIGO,\r\n" +
									"                                                     PRO.DESCRICAO AS DESCRICAO,\r\n" +
									"                                                     PRO.IDUNIDADEDEMEDIDA AS IDUNIDADEDEMEDIDAPADRAO, \r\n" +
									"                                                     UM.SIGLA AS SIGLA,\r\n" +
									"                                                     COALESCE(PRO.QUANTIDADEFRACAO, 1) AS QUANTIDADEFRACAO,\r\n" +
									"                                                     CDP.IDCLASSEDEPRODUTO,\r\n" +
									"                                                     CDP.DESCRICAO DESCRICAO_CLASSEDEPRODUTO,\r\n" +
									"                                                     MAX(PP.VALOR) AS VALOR, \r\n" +
									"                                                     MAX(PP.VALOREMDOLAR) AS VALOREMDOLAR\r\n" +
									"                                       FROM PRODUTO PRO\r\n" +
									"                                      INNER JOIN COMPOSICAOPRODUTO CP ON CP.IDPRODUTO = PRO.IDPRODUTO\r\n" +
									"                                      INNER JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = PRO.IDPRODUTO\r\n" +
									"                                      INNER JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO\r\n" +
									"                                                                    AND COALESCE(CDP.ATIVO, 1) = 1\r\n" +
									"                                      INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = PRO.IDUNIDADEDEMEDIDA \r\n" +
									"                                       LEFT JOIN PRECOPRODUTO PP ON PP.IDPRODUTO = PRO.IDPRODUTO \r\n" +
									"                                                                AND CURRENT_DATE BETWEEN PP.DATAINICIAL AND COALESCE(PP.DATAFINAL, CURRENT_DATE)\r\n" +
									"                                      WHERE UM.SIGLA <> 'N/A' \r\n" +
									"                                        AND COALESCE(PRO.ATIVO, 1) = 1 \r\n" +
									"                                        AND COALESCE(CP.SILAGEM, 0) = 1\r\n" +
									"                                      GROUP BY PRO.CODIGO, \r\n" +
									"                                               PRO.IDPRODUTO, \r\n" +
									"                                               PRO.IDUNIDADEDEMEDIDA, \r\n" +
									"                                               UM.SIGLA,\r\n" +
									"                                               PRO.QUANTIDADEFRACAO, \r\n" +
									"                                               CDP.IDCLASSEDEPRODUTO \r\n" +
									"                                      ORDER BY PRO.DESCRICAO";

				// Returns every row sorted by product description.
				return oSQL.Open<Produto>();
			}
		}

		/// <summary>
		/// Same query as GetProdutoSilagem, narrowed to one product. idProduto is an Int64, so
		/// string.Format writes it into {0} as a plain number.
		/// </summary>
		public async Task<Produto> GetProdutoSilagemAsync(Int64 idProduto)
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				oSQL.SQL = string.Format(@"SELECT DISTINCT PRO.CODIGO AS CODIGO,
                                                     PRO.IDPRODUTO AS IDPRODUTO,
                                                     '(' || PRO.CODIGO || ') ' || PRO.DESCRICAO AS DESCRICAOCODIGO,
                                                     PRO.DESCRICAO AS DESCRICAO,
                                                     PRO.IDUNIDADEDEMEDIDA AS IDUNIDADEDEMEDIDAPADRAO, 
                                                     UM.SIGLA AS SIGLA,
                                                     COALESCE(PRO.QUANTIDADEFRACAO, 1) AS QUANTIDADEFRACAO,
                                                     CDP.IDCLASSEDEPRODUTO,
                                                     CDP.DESCRICAO DESCRICAO_CLASSEDEPRODUTO,
                                                     MAX(PP.VALOR) AS VALOR, 
                                                     MAX(PP.VALOREMDOLAR) AS VALOREMDOLAR
                                       FROM PRODUTO PRO
                                      INNER JOIN COMPOSICAOPRODUTO CP ON CP.IDPRODUTO = PRO.IDPRODUTO
                                      INNER JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = PRO.IDPRODUTO
                                      INNER JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                                                    AND COALESCE(CDP.ATIVO, 1) = 1
                                      INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = PRO.IDUNIDADEDEMEDIDA 
                                       LEFT JOIN PRECOPRODUTO PP ON PP.IDPRODUTO = PRO.IDPRODUTO 
                                                                AND CURRENT_DATE BETWEEN PP.DATAINICIAL AND COALESCE(PP.DATAFINAL, CURRENT_DATE)
                                      WHERE UM.SIGLA <> 'N/A' 
                                        AND COALESCE(PRO.ATIVO, 1) = 1 
                                        AND COALESCE(CP.SILAGEM, 0) = 1
                                        AND PRO.IDPRODUTO = {0}
                                      GROUP BY PRO.CODIGO, 
                                               PRO.IDPRODUTO, 
                                               PRO.IDUNIDADEDEMEDIDA, 
                                               UM.SIGLA,
                                               PRO.QUANTIDADEFRACAO, 
                                               CDP.IDCLASSEDEPRODUTO 
                                      ORDER BY PRO.DESCRICAO", idProduto
											);

				// Only the first row is returned. A product linked to several classes yields
				// several rows, and ORDER BY PRO.DESCRICAO does not order rows of the same
				// product, so the query does not fix which class is returned. When the product is
				// inactive, not flagged as silage, has an N/A unit or has no active class, no row
				// matches and the default is returned.
				return await oSQL.OpenFirstOrDefaultAsync<Produto>();
			}
		}

		/// <summary>
		/// Busca o produto do tipo pré-secado informado
		/// </summary>
		public async Task<Produto> GetProdutoPreSecadoAsync(Int64 idProduto)
		{
			// Each call gets its own query object bound to TransactionDB, so the lookup runs
			// inside the caller's transaction when one was given to the constructor.
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				// The body matches the silage lookup, but the flag tested is
				// COALESCE(CP.PRESECADO, 0) = 1. A product is found only if it is active, is
				// flagged pré-secado, has an active class and has a unit other than N/A.
				oSQL.SQL = string.Format(@"SELECT DISTINCT PRO.CODIGO AS CODIGO,
                                                     PRO.IDPRODUTO AS IDPRODUTO,
                                                     '(' || PRO.CODIGO || ') ' || PRO.DESCRICAO AS DESCRICAOCODIGO,
                                                     PRO.DESCRICAO AS DESCRICAO,
                                                     PRO.IDUNIDADEDEMEDIDA AS IDUNIDADEDEMEDIDAPADRAO, 
                                                     UM.SIGLA AS SIGLA,
                                                     COALESCE(PRO.QUANTIDADEFRACAO, 1) AS QUANTIDADEFRACAO,
                                                     CDP.IDCLASSEDEPRODUTO,
                                                     CDP.DESCRICAO DESCRICAO_CLASSEDEPRODUTO,
                                                     MAX(PP.VALOR) AS VALOR, 
                                                     MAX(PP.VALOREMDOLAR) AS VALOREMDOLAR
                                       FROM PRODUTO PRO
                                      INNER JOIN COMPOSICAOPRODUTO CP ON CP.IDPRODUTO = PRO.IDPRODUTO
                                      INNER JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = PRO.IDPRODUTO
                                      INNER JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                                                    AND COALESCE(CDP.ATIVO, 1) = 1
                                      INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = PRO.IDUNIDADEDEMEDIDA 
                                       LEFT JOIN PRECOPRODUTO PP ON PP.IDPRODUTO = PRO.IDPRODUTO 
                                                                AND CURRENT_DATE BETWEEN PP.DATAINICIAL AND COALESCE(PP.DATAFINAL, CURRENT_DATE)
                                      WHERE UM.SIGLA <> 'N/A' 
                                        AND COALESCE(PRO.ATIVO, 1) = 1 
                                        AND COALESCE(CP.PRESECADO, 0) = 1
                                        AND PRO.IDPRODUTO = {0}
                                      GROUP BY PRO.CODIGO, 
                                               PRO.IDPRODUTO, 
                                               PRO.IDUNIDADEDEMEDIDA, 
                                               UM.SIGLA,
                                               PRO.QUANTIDADEFRACAO, 
                                               CDP.IDCLASSEDEPRODUTO 
                                      ORDER BY PRO.DESCRICAO", idProduto
											);

				// The first row is returned, or the default when nothing matches. When the product
				// has several active classes, the query does not determine which class row comes
				// first.
				return await oSQL.OpenFirstOrDefaultAsync<Produto>();
			}
		}

		/// <summary>
		/// Busca os produtos do tipo ração disponíveis para combo
		/// </summary>
		public List<Produto> GetProdutoRacao()
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				// As in the silage list, products with no current price still appear, with null
				// values, and there is one row per product and active class.
				oSQL.SQL = "SELECT DISTINCT PRO.CODIGO AS CODIGO,\r\n" +
									"                                                     PRO.IDPRODUTO AS IDPRODUTO,\r\n" +
									"                                                     '(' || PRO.CODIGO || ') ' || PRO.DESCRICAO AS DESCRICAOCODIGO,\r\n" +
									"                                                     PRO.DESCRICAO AS DESCRICAO,\r\n" +
									"                                                     PRO.IDUNIDADEDEMEDIDA AS IDUNIDADEDEMEDIDAPADRAO, \r\n" +
									"                                                     UM.SIGLA AS SIGLA,\r\n" +
									"                                                     COALESCE(PRO.QUANTIDADEFRACAO, 1) AS QUANTIDADEFRACAO,\r\n" +
									"                                                     CDP.IDCLASSEDEPRODUTO,\r\n" +
									"                                                     CDP.DESCRICAO DESCRICAO_CLASSEDEPRODUTO,\r\n" +
									"                                                     MAX(PP.VALOR) AS VALOR, \r\n" +
									"                                                     MAX(PP.VALOREMDOLAR) AS VALOREMDOLAR\r\n" +
									"                                       FROM PRODUTO PRO\r\n" +
									"                                      INNER JOIN COMPOSICAOPRODUTO CP ON CP.IDPRODUTO = PRO.IDPRODUTO\r\n" +
									"                                      INNER JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = PRO.IDPRODUTO\r\n" +
									"                                      INNER JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO\r\n" +
									"                                                                    AND COALESCE(CDP.ATIVO, 1) = 1\r\n" +
									"                                      INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = PRO.IDUNIDADEDEMEDIDA \r\n" +
									"                                       LEFT JOIN PRECOPRODUTO PP ON PP.IDPRODUTO = PRO.IDPRODUTO \r\n" +
									"                                                                AND CURRENT_DATE BETWEEN PP.DATAINICIAL AND COALESCE(PP.DATAFINAL, CURRENT_DATE)\r\n" +
									"                                      WHERE UM.SIGLA <> 'N/A' \r\n" +
									"                                        AND COALESCE(PRO.ATIVO, 1) = 1 \r\n" +
									"                                        AND COALESCE(CP.RACAO, 0) = 1\r\n" +
									"                                      GROUP BY PRO.CODIGO, \r\n" +
									"                                               PRO.IDPRODUTO, \r\n" +
									"                                               PRO.IDUNIDADEDEMEDIDA, \r\n" +
									"                                               UM.SIGLA,\r\n" +
									"                                               PRO.QUANTIDADEFRACAO, \r\n" +
									"                                               CDP.IDCLASSEDEPRODUTO \r\n" +
									"                                      ORDER BY PRO.DESCRICAO";

				// Returns every row sorted by product description.
				return oSQL.Open<Produto>();
			}
		}

		/// <summary>
		/// Busca os produtos do tipo feno disponíveis para combo
		/// </summary>
		public List<Produto> GetProdutoFeno()
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				// Rows are grouped per product and class, and MAX takes the highest price whose
				// range covers the current date.
				oSQL.SQL = "SELECT DISTINCT PRO.CODIGO AS CODIGO,\r\n" +
									"                                                     PRO.IDPRODUTO AS IDPRODUTO,\r\n" +
									"                                                     '(' || PRO.CODIGO || ') ' || PRO.DESCRICAO AS DESCRICAOCODIGO,\r\n" +
									"                                                     PRO.DESCRICAO AS DESCRICAO,\r\n" +
									"                                                     PRO.IDUNIDADEDEMEDIDA AS IDUNIDADEDEMEDIDAPADRAO, \r\n" +
									"                                                     UM.SIGLA AS SIGLA,\r\n" +
									"                                                     COALESCE(PRO.QUANTIDADEFRACAO, 1) AS QUANTIDADEFRACAO,\r\n" +
									"                                                     CDP.IDCLASSEDEPRODUTO,\r\n" +
									"                                                     CDP.DESCRICAO DESCRICAO_CLASSEDEPRODUTO,\r\n" +
									"                                                     MAX(PP.VALOR) AS VALOR, \r\n" +
									"                                                     MAX(PP.VALOREMDOLAR) AS VALOREMDOLAR\r\n" +
									"                                       FROM PRODUTO PRO\r\n" +
									"                                      INNER JOIN COMPOSICAOPRODUTO CP ON CP.IDPRODUTO = PRO.IDPRODUTO\r\n" +
									"                                      INNER JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = PRO.IDPRODUTO\r\n" +
									"                                      INNER JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO\r\n" +
									"                                                                    AND COALESCE(CDP.ATIVO, 1) = 1\r\n" +
									"                                      INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = PRO.IDUNIDADEDEMEDIDA \r\n" +
									"                                       LEFT JOIN PRECOPRODUTO PP ON PP.IDPRODUTO = PRO.IDPRODUTO \r\n" +
									"                                                                AND CURRENT_DATE BETWEEN PP.DATAINICIAL AND COALESCE(PP.DATAFINAL, CURRENT_DATE)\r\n" +
									"                                      WHERE UM.SIGLA <> 'N/A' \r\n" +
									"                                        AND COALESCE(PRO.ATIVO, 1) = 1 \r\n" +
									"                                        AND COALESCE(CP.FENO, 0) = 1\r\n" +
									"                                      GROUP BY PRO.CODIGO, \r\n" +
									"                                               PRO.IDPRODUTO, \r\n" +
									"                                               PRO.IDUNIDADEDEMEDIDA, \r\n" +
									"                                               UM.SIGLA,\r\n" +
									"                                               PRO.QUANTIDADEFRACAO, \r\n" +
									"                                               CDP.IDCLASSEDEPRODUTO \r\n" +
									"                                      ORDER BY PRO.DESCRICAO";

				// Returns every row sorted by product description.
				return oSQL.Open<Produto>();
			}
		}

		/// <summary>
		/// Combo list of products flagged PRESECADO in COMPOSICAOPRODUTO, with the same joins,
		/// price rules and grouping as GetProdutoSilagem.
		/// </summary>
		public List<Produto> GetProdutoPreSecado()
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				// A null PRESECADO counts as 0 and excludes the product, while a null PRO.ATIVO or
				// CDP.ATIVO counts as active.
				oSQL.SQL = "SELECT DISTINCT PRO.CODIGO AS CODIGO,\r\n" +
									"                                                     PRO.IDPRODUTO AS IDPRODUTO,\r\n" +
									"                                                     '(' || PRO.CODIGO || ') ' || PRO.DESCRICAO AS DESCRICAOCODIGO,\r\n" +
									"                                                     PRO.DESCRICAO AS DESCRICAO,\r\n" +
									"                                                     PRO.IDUNIDADEDEMEDIDA AS IDUNIDADEDEMEDIDAPADRAO, \r\n" +
									"                                                     UM.SIGLA AS SIGLA,\r\n" +
									"                                                     COALESCE(PRO.QUANTIDADEFRACAO, 1) AS QUANTIDADEFRACAO,\r\n" +
									"                                                     CDP.IDCLASSEDEPRODUTO,\r\n" +
									"                                                     CDP.DESCRICAO DESCRICAO_CLASSEDEPRODUTO,\r\n" +
									"                                                     MAX(PP.VALOR) AS VALOR, \r\n" +
									"                                                     MAX(PP.VALOREMDOLAR) AS VALOREMDOLAR\r\n" +
									"                                       FROM PRODUTO PRO\r\n" +
									"                                      INNER JOIN COMPOSICAOPRODUTO CP ON CP.IDPRODUTO = PRO.IDPRODUTO\r\n" +
									"                                      INNER JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = PRO.IDPRODUTO\r\n" +
									"                                      INNER JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO\r\n" +
									"                                                                    AND COALESCE(CDP.ATIVO, 1) = 1\r\n" +
									"                                      INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = PRO.IDUNIDADEDEMEDIDA \r\n" +
									"                                       LEFT JOIN PRECOPRODUTO PP ON PP.IDPRODUTO = PRO.IDPRODUTO \r\n" +
									"                                                                AND CURRENT_DATE BETWEEN PP.DATAINICIAL AND COALESCE(PP.DATAFINAL, CURRENT_DATE)\r\n" +
									"                                      WHERE UM.SIGLA <> 'N/A' \r\n" +
									"                                        AND COALESCE(PRO.ATIVO, 1) = 1 \r\n" +
									"                                        AND COALESCE(CP.PRESECADO, 0) = 1\r\n" +
									"                                      GROUP BY PRO.CODIGO, \r\n" +
									"                                               PRO.IDPRODUTO, \r\n" +
									"                                               PRO.IDUNIDADEDEMEDIDA, \r\n" +
									"                                               UM.SIGLA,\r\n" +
									"                                               PRO.QUANTIDADEFRACAO, \r\n" +
									"                                               CDP.IDCLASSEDEPRODUTO \r\n" +
									"                                      ORDER BY PRO.DESCRICAO";

				// Returns every row sorted by product description.
				return oSQL.Open<Produto>();
			}
		}

		/// <summary>
		/// Busca o produto do tipo RAÇÃO informado
		/// </summary>
		public async Task<Produto> GetProdutoRacaoAsync(Int64 idProduto)
		{
			// The query object is created per call and disposed by the using block, even when the
			// query fails.
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				// Same as GetProdutoRacao with PRO.IDPRODUTO = {0} added; the Int64 idProduto is
				// written into the text as a plain number.
				oSQL.SQL = string.Format(@"SELECT DISTINCT PRO.CODIGO AS CODIGO,
                                                     PRO.IDPRODUTO AS IDPRODUTO,
                                                     '(' || PRO.CODIGO || ') ' || PRO.DESCRICAO AS DESCRICAOCODIGO,
                                                     PRO.DESCRICAO AS DESCRICAO,
                                                     PRO.IDUNIDADEDEMEDIDA AS IDUNIDADEDEMEDIDAPADRAO, 
                                                     UM.SIGLA AS SIGLA,
                                                     COALESCE(PRO.QUANTIDADEFRACAO, 1) AS QUANTIDADEFRACAO,
                                                     CDP.IDCLASSEDEPRODUTO,
                                                     CDP.DESCRICAO DESCRICAO_CLASSEDEPRODUTO,
                                                     MAX(PP.VALOR) AS VALOR, 
                                                     MAX(PP.VALOREMDOLAR) AS VALOREMDOLAR
                                       FROM PRODUTO PRO
                                      INNER JOIN COMPOSICAOPRODUTO CP ON CP.IDPRODUTO = PRO.IDPRODUTO
                                      INNER JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = PRO.IDPRODUTO
                                      INNER JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                                                    AND COALESCE(CDP.ATIVO, 1) = 1
                                      INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = PRO.IDUNIDADEDEMEDIDA 
                                       LEFT JOIN PRECOPRODUTO PP ON PP.IDPRODUTO = PRO.IDPRODUTO 
                                                                AND CURRENT_DATE BETWEEN PP.DATAINICIAL AND COALESCE(PP.DATAFINAL, CURRENT_DATE)
                                      WHERE UM.SIGLA <> 'N/A' 
                                        AND COALESCE(PRO.ATIVO, 1) = 1 
                                        AND COALESCE(CP.RACAO, 0) = 1
                                        AND PRO.IDPRODUTO = {0}
                                      GROUP BY PRO.CODIGO, 
                                               PRO.IDPRODUTO, 
                                               PRO.IDUNIDADEDEMEDIDA, 
                                               UM.SIGLA,
                                               PRO.QUANTIDADEFRACAO, 
                                               CDP.IDCLASSEDEPRODUTO 
                                      ORDER BY PRO.DESCRICAO", idProduto
											);

				// The first row is returned, or the default when the product is inactive, not
				// flagged as ração, has an N/A unit or has no active class.
				return await oSQL.OpenFirstOrDefaultAsync<Produto>();
			}
		}

		/// <summary>
		/// Busca o produto do tipo feno informado
		/// </summary>
		public async Task<Produto> GetProdutoFenoAsync(Int64 idProduto)
		{
			// The query object is created per call and disposed by the using block, even when the
			// query fails.
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				// Same as GetProdutoFeno with PRO.IDPRODUTO = {0} added, so at most one product's
				// class rows can match.
				oSQL.SQL = string.Format(@"SELECT DISTINCT PRO.CODIGO AS CODIGO,
                                                     PRO.IDPRODUTO AS IDPRODUTO,
                                                     '(' || PRO.CODIGO || ') ' || PRO.DESCRICAO AS DESCRICAOCODIGO,
                                                     PRO.DESCRICAO AS DESCRICAO,
                                                     PRO.IDUNIDADEDEMEDIDA AS IDUNIDADEDEMEDIDAPADRAO, 
                                                     UM.SIGLA AS SIGLA,
                                                     COALESCE(PRO.QUANTIDADEFRACAO, 1) AS QUANTIDADEFRACAO,
                                                     CDP.IDCLASSEDEPRODUTO,
                                                     CDP.DESCRICAO DESCRICAO_CLASSEDEPRODUTO,
                                                     MAX(PP.VALOR) AS VALOR, 
                                                     MAX(PP.VALOREMDOLAR) AS VALOREMDOLAR
                                       FROM PRODUTO PRO
                                      INNER JOIN COMPOSICAOPRODUTO CP ON CP.IDPRODUTO = PRO.IDPRODUTO
                                      INNER JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = PRO.IDPRODUTO
                                      INNER JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                                                    AND COALESCE(CDP.ATIVO, 1) = 1
                                      INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = PRO.IDUNIDADEDEMEDIDA 
                                       LEFT JOIN PRECOPRODUTO PP ON PP.IDPRODUTO = PRO.IDPRODUTO 
                                                                AND CURRENT_DATE BETWEEN PP.DATAINICIAL AND COALESCE(PP.DATAFINAL, CURRENT_DATE)
                                      WHERE UM.SIGLA <> 'N/A' 
                                        AND COALESCE(PRO.ATIVO, 1) = 1 
                                        AND COALESCE(CP.FENO, 0) = 1
                                        AND PRO.IDPRODUTO = {0}
                                      GROUP BY PRO.CODIGO, 
                                               PRO.IDPRODUTO, 
                                               PRO.IDUNIDADEDEMEDIDA, 
                                               UM.SIGLA,
                                               PRO.QUANTIDADEFRACAO, 
                                               CDP.IDCLASSEDEPRODUTO 
                                      ORDER BY PRO.DESCRICAO", idProduto
											);

				// The first row is returned, or the default when nothing matches. A product with
				// several classes still yields only one row here.
				return await oSQL.OpenFirstOrDefaultAsync<Produto>();
			}
		}

		/// <summary>
		/// Each filter is optional and added only when given, so with no arguments the method
		/// returns every active product. Unlike PreparaSqlGetListByListaIDProduto, a null or empty
		/// ID list removes the ID restriction and does not produce an empty IN list.
		/// </summary>
		public async Task<List<Produto>> GetListProdutoCadastroCotaAsync(Int64[] ListaIDProduto, String Filtro, int? Limit = null)
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				// Fragments start empty so that omitted filters drop out of the concatenated SQL
				// and leave only blanks behind.
				string stIDProd = "";
				string stFiltro = "";
				string stLimit = "";

				// Count() is the LINQ extension here; a null or empty array skips the ID clause.
				if (ListaIDProduto != null && ListaIDProduto.Count() > 0)
				{
					// The clause begins with AND because it is appended after the fixed ATIVO
					// condition.
					stIDProd = " AND P.IDPRODUTO IN (" + String.Join(", ", ListaIDProduto) + ")";
				}
				if (!String.IsNullOrEmpty(Filtro))
				{
					// ILIKE ignores case, but unlike the web branch of the ID-list builder, no
					// accents are removed and no UPPER is applied. Quotes are doubled, for example
					// O'BRIEN becomes '%O''BRIEN%'. Code and description are joined with no
					// separator before matching.
					stFiltro = " AND ((P.CODIGO || P.DESCRICAO) ILIKE '%" + Filtro.Replace("'", "''") + "%')";
				}
				// A null, zero or negative Limit adds no LIMIT; for example Limit = 20 gives LIMIT
				// 20.
				if (Limit.HasValue && Limit.Value > 0)
				{
					stLimit = String.Format(" LIMIT {0}", Limit.Value);
				}

				// COALESCE(P.ATIVO, 0) = 1 treats a null ATIVO as inactive, unlike the combo
				// queries, which treat it as active. The query has no ORDER BY, so when a LIMIT is
				// applied, the rows kept are not chosen by any ordering in the query.
				oSQL.SQL = "SELECT " + GetStringPersistableAttributes("P") + " \r\n" +
									"                                FROM PRODUTO P \r\n" +
									"                               WHERE COALESCE(P.ATIVO, 0) = 1 " + stIDProd + " " + stFiltro + " \r\n" +
									"                                " + stLimit;

				// Returns the matching rows as Produto, or an empty result when no product passes
				// the filters.
				return await oSQL.OpenAsync<Produto>();
			}
		}
	}
}
