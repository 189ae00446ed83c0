/*
 * Builds lists of active products for the silage, ration, hay and pre-dried diet categories by
 * running SQL through the inherited Select<Produto>. Each row carries the code, description, unit,
 * fraction, product class and the price valid today. The "ComEstoque" variants also join the stock
 * recorded for one inspection, so a caller gets the product list and any stock already entered in
 * a single query. A private pair of methods shares two fields, the last service start date and the
 * seller found for it, so repeated checks for the same date reuse one lookup and answer whether
 * that seller may sell products without a price.
 */
using System;
using System.Collections.Generic;
using com.pelnedex.crm.contracts.produto;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.arquitetura.repository.vendedor;
using com.pelnedex.crm.domain.vendedor;

namespace com.pelnedex.crm.arquitetura.repository.produto
{
    public partial class ProdutoRepository : Repository, IProdutoRepository
	{
		#region Produto Silagem
		/// <summary>
		/// Returns every active silage product, one row per product and active product class,
		/// ordered by description. Because the grouping includes CDP.IDCLASSEDEPRODUTO, a product
		/// linked to two active classes comes back twice, once per class.
		/// </summary>
		public List<Produto> GetProdutoSilagem()
		{
			// The price join keeps only price rows whose period covers today, and an open
			// DATAFINAL counts as running until today: a row starting yesterday with no end date
			// matches, while a row starting tomorrow does not. MAX then keeps the highest matching
			// VALOR and VALOREMDOLAR. When no row matches, the LEFT JOIN still keeps the product
			// and both prices come back NULL.
			return this.Select<Produto>(@"SELECT DISTINCT PRO.CODIGO AS CODIGO,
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
                                      GROUP BY PRO.CODIGO, 
                                               PRO.IDPRODUTO, 
                                               PRO.IDUNIDADEDEMEDIDA, 
                                               UM.SIGLA,
                                               PRO.QUANTIDADEFRACAO, 
                                               CDP.IDCLASSEDEPRODUTO 
                                      ORDER BY PRO.DESCRICAO", null, "");
		}

		/// <summary>
		/// Same query as the parameterless overload, narrowed to one product id. It returns an
		/// empty list when the id isn't an active silage product, and one row per active class when
		/// it is.
		/// </summary>
		public List<Produto> GetProdutoSilagem(long IDProdutoSilagem)
		{
			// The single ? placeholder takes IDProdutoSilagem. A NULL SILAGEM flag counts as not
			// silage through COALESCE(..., 0), so a product with a NULL flag is left out even if
			// its id matches.
			return this.Select<Produto>(@"SELECT DISTINCT PRO.CODIGO AS CODIGO,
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
                                        AND PRO.IDPRODUTO = ?
                                      GROUP BY PRO.CODIGO, 
                                               PRO.IDPRODUTO, 
                                               PRO.IDUNIDADEDEMEDIDA, 
                                               UM.SIGLA,
                                               PRO.QUANTIDADEFRACAO, 
                                               CDP.IDCLASSEDEPRODUTO 
                                      ORDER BY PRO.DESCRICAO", IDProdutoSilagem, "");
		}
		#endregion

		#region Produto Racao
		/// <summary>
		/// Lists active ration products in the same shape as the silage list. It also returns
		/// QUANTIDADEAPRESENTACAO, which the silage queries don't select, and a NULL value there
		/// comes back as 1.
		/// </summary>
		public List<Produto> GetProdutoRacao()
		{
			// The defaults differ on purpose: a NULL ATIVO becomes 1, so the product counts as
			// active, while a NULL RACAO becomes 0, so it is not counted as ration. A product with
			// no flags set is active but belongs to no diet category.
			return this.Select<Produto>(@"SELECT DISTINCT PRO.CODIGO AS CODIGO,
                                                     PRO.IDPRODUTO AS IDPRODUTO,
                                                     '(' || PRO.CODIGO || ') ' || PRO.DESCRICAO AS DESCRICAOCODIGO,
                                                     PRO.DESCRICAO AS DESCRICAO,
                                                     PRO.IDUNIDADEDEMEDIDA AS IDUNIDADEDEMEDIDAPADRAO, 
                                                     UM.SIGLA AS SIGLA,
                                                     COALESCE(PRO.QUANTIDADEFRACAO, 1) AS QUANTIDADEFRACAO,
                                                     COALESCE(PRO.QUANTIDADEAPRESENTACAO, 1) AS QUANTIDADEAPRESENTACAO,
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
                                      GROUP BY PRO.CODIGO, 
                                               PRO.IDPRODUTO, 
                                               PRO.IDUNIDADEDEMEDIDA, 
                                               UM.SIGLA,
                                               PRO.QUANTIDADEFRACAO, 
                                               CDP.IDCLASSEDEPRODUTO 
                                      ORDER BY PRO.DESCRICAO", null, "");
		}
		#endregion

		/// <summary>
		/// Lists ration products like GetProdutoRacao, adding the stock and stock date recorded for
		/// the inspection IdVistoria in VISTORIAESTOQUE and VISTORIADATAESTOQUE.
		/// </summary>
		public List<Produto> GetProdutoRacaoComEstoque(long IdVistoria)
		{
			// The inspection id sits in the LEFT JOIN's ON clause, not in WHERE, so ration
			// products with no stock row for that inspection still appear with NULL stock fields.
			// In WHERE, that filter would drop them and list only products already counted.
			return this.Select<Produto>(@"SELECT DISTINCT PRO.CODIGO AS CODIGO,
                                                     PRO.IDPRODUTO AS IDPRODUTO,
                                                     '(' || PRO.CODIGO || ') ' || PRO.DESCRICAO AS DESCRICAOCODIGO,
                                                     PRO.DESCRICAO AS DESCRICAO,
                                                     PRO.IDUNIDADEDEMEDIDA AS IDUNIDADEDEMEDIDAPADRAO, 
                                                     UM.SIGLA AS SIGLA,
                                                     COALESCE(PRO.QUANTIDADEFRACAO, 1) AS QUANTIDADEFRACAO,
                                                     COALESCE(PRO.QUANTIDADEAPRESENTACAO, 1) AS QUANTIDADEAPRESENTACAO,
                                                     CDP.IDCLASSEDEPRODUTO,
                                                     CDP.DESCRICAO DESCRICAO_CLASSEDEPRODUTO,
                                                     VRE.ESTOQUE AS VISTORIAESTOQUE,
                                                     VRE.DATAESTOQUE AS VISTORIADATAESTOQUE,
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
                                       LEFT JOIN VISTORIARACAOESTOQUE VRE ON VRE.IDPRODUTORACAO = PRO.IDPRODUTO AND VRE.IDVISTORIAREBANHOLEITEIRO = ?
                                      WHERE UM.SIGLA <> 'N/A'  
                                        AND COALESCE(PRO.ATIVO, 1) = 1 
                                        AND COALESCE(CP.RACAO, 0) = 1
                                      GROUP BY PRO.CODIGO, 
                                               PRO.IDPRODUTO, 
                                               PRO.IDUNIDADEDEMEDIDA, 
                                               UM.SIGLA,
                                               PRO.QUANTIDADEFRACAO, 
                                               CDP.IDCLASSEDEPRODUTO 
                                      ORDER BY PRO.DESCRICAO", IdVistoria, "");
		}

		#region Produtos Feno e Pre-Secado
		/// <summary>
		/// Lists active hay products, flagged by COMPOSICAOPRODUTO.FENO, with the same columns and
		/// ordering as the ration list.
		/// </summary>
		public List<Produto> GetProdutoFeno()
		{
			// Products whose unit is 'N/A' are excluded. The INNER JOIN on UNIDADEDEMEDIDA also
			// drops products whose unit id matches no unit row. A NULL SIGLA makes the <>
			// comparison NULL rather than true, so those rows are dropped as well.
			return this.Select<Produto>(@"SELECT DISTINCT PRO.CODIGO AS CODIGO,
                                                     PRO.IDPRODUTO AS IDPRODUTO,
                                                     '(' || PRO.CODIGO || ') ' || PRO.DESCRICAO AS DESCRICAOCODIGO,
                                                     PRO.DESCRICAO AS DESCRICAO,
                                                     PRO.IDUNIDADEDEMEDIDA AS IDUNIDADEDEMEDIDAPADRAO, 
                                                     UM.SIGLA AS SIGLA,
                                                     COALESCE(PRO.QUANTIDADEFRACAO, 1) AS QUANTIDADEFRACAO,
                                                     COALESCE(PRO.QUANTIDADEAPRESENTACAO, 1) AS QUANTIDADEAPRESENTACAO,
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
                                      GROUP BY PRO.CODIGO, 
                                               PRO.IDPRODUTO, 
                                               PRO.IDUNIDADEDEMEDIDA, 
                                               UM.SIGLA,
                                               PRO.QUANTIDADEFRACAO, 
                                               CDP.IDCLASSEDEPRODUTO 
                                      ORDER BY PRO.DESCRICAO", null, "");
		}

		/// <summary>
		/// Lists hay products together with the stock recorded for inspection IdVistoria, in the
		/// same shape as GetProdutoRacaoComEstoque.
		/// </summary>
		public List<Produto> GetProdutoFenoComEstoque(long IdVistoria)
		{
			// The hay stock columns use the same aliases, VISTORIAESTOQUE and VISTORIADATAESTOQUE,
			// as the ration query, so both fill the same Produto members. A product without a hay
			// stock row for this inspection keeps both values NULL.
			return this.Select<Produto>(@"SELECT DISTINCT PRO.CODIGO AS CODIGO,
                                                     PRO.IDPRODUTO AS IDPRODUTO,
                                                     '(' || PRO.CODIGO || ') ' || PRO.DESCRICAO AS DESCRICAOCODIGO,
                                                     PRO.DESCRICAO AS DESCRICAO,
                                                     PRO.IDUNIDADEDEMEDIDA AS IDUNIDADEDEMEDIDAPADRAO, 
                                                     UM.SIGLA AS SIGLA,
                                                     COALESCE(PRO.QUANTIDADEFRACAO, 1) AS QUANTIDADEFRACAO,
                                                     COALESCE(PRO.QUANTIDADEAPRESENTACAO, 1) AS QUANTIDADEAPRESENTACAO,
                                                     CDP.IDCLASSEDEPRODUTO,
                                                     CDP.DESCRICAO DESCRICAO_CLASSEDEPRODUTO,
                                                     VFE.ESTOQUE AS VISTORIAESTOQUE,
                                                     VFE.DATAESTOQUE AS VISTORIADATAESTOQUE,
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
                                       LEFT JOIN VISTORIAFENOESTOQUE VFE ON VFE.IDPRODUTOFENO = PRO.IDPRODUTO AND VFE.IDVISTORIAREBANHOLEITEIRO = ?
                                      WHERE UM.SIGLA <> 'N/A' 
                                        AND COALESCE(PRO.ATIVO, 1) = 1 
                                        AND COALESCE(CP.FENO, 0) = 1
                                      GROUP BY PRO.CODIGO, 
                                               PRO.IDPRODUTO, 
                                               PRO.IDUNIDADEDEMEDIDA, 
                                               UM.SIGLA,
                                               PRO.QUANTIDADEFRACAO, 
                                               CDP.IDCLASSEDEPRODUTO 
                                      ORDER BY PRO.DESCRICAO", IdVistoria, "");
		}

		/// <summary>
		/// Lists active pre-dried products, flagged by COMPOSICAOPRODUTO.PRESECADO, with the same
		/// columns and ordering as the hay list.
		/// </summary>
		public List<Produto> GetProdutoPreSecado()
		{
			// DESCRICAOCODIGO joins code and description for display, so code 123 with description
			// X becomes '(123) X'. QUANTIDADEFRACAO falls back to 1 when NULL.
			return this.Select<Produto>(@"SELECT DISTINCT PRO.CODIGO AS CODIGO,
                                                     PRO.IDPRODUTO AS IDPRODUTO,
                                                     '(' || PRO.CODIGO || ') ' || PRO.DESCRICAO AS DESCRICAOCODIGO,
                                                     PRO.DESCRICAO AS DESCRICAO,
                                                     PRO.IDUNIDADEDEMEDIDA AS IDUNIDADEDEMEDIDAPADRAO, 
                                                     UM.SIGLA AS SIGLA,
                                                     COALESCE(PRO.QUANTIDADEFRACAO, 1) AS QUANTIDADEFRACAO,
                                                     COALESCE(PRO.QUANTIDADEAPRESENTACAO, 1) AS QUANTIDADEAPRESENTACAO,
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
                                      GROUP BY PRO.CODIGO, 
                                               PRO.IDPRODUTO, 
                                               PRO.IDUNIDADEDEMEDIDA, 
                                               UM.SIGLA,
                                               PRO.QUANTIDADEFRACAO, 
                                               CDP.IDCLASSEDEPRODUTO 
                                      ORDER BY PRO.DESCRICAO", null, "");
		}

		/// <summary>
		/// Lists pre-dried products with the stock recorded for inspection IdVistoria, read from
		/// VISTORIAPRESECADOESTOQUE.
		/// </summary>
		public List<Produto> GetProdutoPreSecadoComEstoque(long IdVistoria)
		{
			// As in the other stock queries, the inspection filter lives in the LEFT JOIN
			// condition, so the full pre-dried list comes back whether or not stock was entered.
			// The single ? is bound to IdVistoria.
			return this.Select<Produto>(@"SELECT DISTINCT PRO.CODIGO AS CODIGO,
                                                     PRO.IDPRODUTO AS IDPRODUTO,
                                                     '(' || PRO.CODIGO || ') ' || PRO.DESCRICAO AS DESCRICAOCODIGO,
                                                     PRO.DESCRICAO AS DESCRICAO,
                                                     PRO.IDUNIDADEDEMEDIDA AS IDUNIDADEDEMEDIDAPADRAO, 
                                                     UM.SIGLA AS SIGLA,
                                                     COALESCE(PRO.QUANTIDADEFRACAO, 1) AS QUANTIDADEFRACAO,
                                                     COALESCE(PRO.QUANTIDADEAPRESENTACAO, 1) AS QUANTIDADEAPRESENTACAO,
                                                     CDP.IDCLASSEDEPRODUTO,
                                                     CDP.DESCRICAO DESCRICAO_CLASSEDEPRODUTO,
                                                     VPSE.ESTOQUE AS VISTORIAESTOQUE,
                                                     VPSE.DATAESTOQUE AS VISTORIADATAESTOQUE,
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
                                        LEFT JOIN VISTORIAPRESECADOESTOQUE VPSE ON VPSE.IDPRODUTOPRESECADO = PRO.IDPRODUTO AND VPSE.IDVISTORIAREBANHOLEITEIRO = ?
                                      WHERE UM.SIGLA <> 'N/A' 
                                        AND COALESCE(PRO.ATIVO, 1) = 1 
                                        AND COALESCE(CP.PRESECADO, 0) = 1
                                      GROUP BY PRO.CODIGO, 
                                               PRO.IDPRODUTO, 
                                               PRO.IDUNIDADEDEMEDIDA, 
                                               UM.SIGLA,
                                               PRO.QUANTIDADEFRACAO, 
                                               CDP.IDCLASSEDEPRODUTO 
                                      ORDER BY PRO.DESCRICAO", IdVistoria, "");
		}
		#endregion

		#region Produtos ClasseDeProduto
		/// <summary>
		/// Caches the seller by service start date in the fields dataAtendimento and _vendedor. The
		/// repository lookup runs on the first call, and again only when the date passed in differs
		/// from the one cached. Calls with the same date return the stored seller, which may be
		/// null if the lookup found none.
		/// </summary>
		private Vendedor GetVendedor(DateTime dataInicioAtendimento)
		{
			// On the first call dataAtendimento is null. After that, DateTime.Equals compares
			// exact ticks, so 08:00 and 08:01 on the same day count as different dates and trigger
			// a new lookup.
			if (dataAtendimento == null || !dataAtendimento.Value.Equals(dataInicioAtendimento))
			{
				// The date is stored before the lookup, and findVendedor is then given this field,
				// so the lookup and the cache key use the same value.
				dataAtendimento = dataInicioAtendimento;
				// The result replaces the cached seller, including with null, so a date that has
				// no seller clears the previous one.
				_vendedor = VendedorRepository.Instance.findVendedor(dataAtendimento);
			}
			// Returns the cached seller, either the one just looked up or the one kept from an
			// earlier call with an equal date.
			return _vendedor;
		}

		/// <summary>
		/// Answers whether the seller for this service date may sell products with no current
		/// price, the case where the product queries return a NULL VALOR.
		/// </summary>
		private bool VendedorVendeProdutoSemPreco(DateTime dataInicioAtendimento) {
			// Goes through the cache, so repeated checks for the same date don't query the seller
			// again.
			Vendedor ven = GetVendedor(dataInicioAtendimento);
			// A missing seller counts as not allowed, so a null from the lookup yields false
			// rather than an exception.
			return ven != null && ven.vendeProdutoSemPreco;
		}
		#endregion
	}
}
