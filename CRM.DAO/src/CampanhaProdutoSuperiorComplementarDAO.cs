/*
 * Manages campaign discounts on a superior product: each CAMPANHAPRODUTOSUPERIORCOMPLEMENTAR row
 * holds a minimum quantity and a discount percentage for one IDPRODUTOSUPERIOR within a campaign.
 * The lookups join CAMPANHA, the campaign's price-condition links in CAMPANHACONDICAOTABELAPRECO,
 * and PRODUTO. From these they pick one applicable row for a superior product and a price
 * condition, either among campaigns in force today or for a given campaign. Each lookup has a sync
 * and an async method with the same SQL, so an edit to one must be made to both.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class CampanhaProdutoSuperiorComplementarDAO : AbstractDAO<CampanhaProdutoSuperiorComplementar>
    {
        public CampanhaProdutoSuperiorComplementarDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Lists the campaign's entries together with the product description and unit symbol,
        /// under the aliases PRODUTOSUPERIOR and UNIDADEMEDIDA. Because both joins are INNER, the
        /// list leaves out an entry whose superior product has no PRODUTO row, or whose product has
        /// no matching UNIDADEDEMEDIDA.
        /// </summary>
        public System.Collections.Generic.List<CampanhaProdutoSuperiorComplementar> GetListPorCampanha(long IDCampanha)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT PS.IDCAMPANHAPRODUTOSUPERIORCOMPLEMENTAR,
                                     PS.IDCAMPANHA,
                                     PS.IDPRODUTOSUPERIOR,
                                     PS.QUANTIDADEMINIMA,
                                     PS.PERCENTUALDESCONTO,
                                     P.DESCRICAO AS PRODUTOSUPERIOR,
                                     UM.SIGLA AS UNIDADEMEDIDA
                                FROM CAMPANHAPRODUTOSUPERIORCOMPLEMENTAR PS 
                               INNER JOIN PRODUTO P ON P.IDPRODUTO = PS.IDPRODUTOSUPERIOR
                               INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDA
                               WHERE PS.IDCAMPANHA = @IDCAMPANHA";

                oSQL.ParamByName["IDCAMPANHA"] = IDCampanha;

                return oSQL.Open<CampanhaProdutoSuperiorComplementar>();
            }
        }

        /// <summary>
        /// Finds the campaign that currently applies to a superior product under a price condition.
        /// Both the campaign and its price-condition link must be in force: the start is on or
        /// before CURRENT_DATE and the end on or after it, with a NULL end replaced by CURRENT_DATE
        /// so that open-ended periods count as current. A campaign that started last month with no
        /// end date passes, while one that ended yesterday does not. Only IDCAMPANHA,
        /// IDPRODUTOSUPERIOR, QUANTIDADEMINIMA and PERCENTUALDESCONTO are selected.
        /// </summary>
        public CampanhaProdutoSuperiorComplementar GetCampanhasProdutoSuperiorComplementar(long IDProdutoSuperior, long IDcondicaotabelapreco)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // PRODUTO is joined on IDPRODUTOSUPERIOR, so each product that shares that
                // superior product produces its own copy of the row. ORDER BY with LIMIT 1 keeps a
                // single row, the one whose campaign starts earliest, with the end date breaking
                // ties.
                oSQL.SQL = @"SELECT 
                                C.IDCAMPANHA,
                                CSC.IDPRODUTOSUPERIOR,
                                CSC.QUANTIDADEMINIMA,
                                CSC.PERCENTUALDESCONTO

                                FROM CAMPANHA C
                                INNER JOIN CAMPANHAPRODUTOSUPERIORCOMPLEMENTAR CSC ON CSC.IDCAMPANHA = C.IDCAMPANHA 
                                INNER JOIN CAMPANHACONDICAOTABELAPRECO CSTB ON CSTB.IDCAMPANHA =  C.IDCAMPANHA AND CSTB.IDCONDICAOTABELAPRECO = @IDCONDICAOTABELAPRECO
                                INNER JOIN PRODUTO P ON P.IDPRODUTOSUPERIOR = CSC.IDPRODUTOSUPERIOR
                          
                                WHERE
                                P.IDPRODUTOSUPERIOR = @IDPRODUTOSUPERIOR
                                AND (C.DATAHORAINICIOVIGENCIA <= CURRENT_DATE AND COALESCE(C.DATAHORAFIMVIGENCIA, CURRENT_DATE) >= CURRENT_DATE)
                                AND (CSTB.DATAHORAINICIOVIGENCIA <= CURRENT_DATE AND COALESCE(CSTB.DATAHORAFIMVIGENCIA, CURRENT_DATE) >= CURRENT_DATE)
                                AND (P.IDPRODUTOSUPERIOR IS NOT NULL) 
                                ORDER BY C.DATAHORAINICIOVIGENCIA, C.DATAHORAFIMVIGENCIA LIMIT 1 ";

                oSQL.ParamByName["IDCONDICAOTABELAPRECO"] = IDcondicaotabelapreco;
                oSQL.ParamByName["IDPRODUTOSUPERIOR"] = IDProdutoSuperior;

                return oSQL.OpenFirstOrDefault<CampanhaProdutoSuperiorComplementar>();
            }
        }

        /// <summary>
        /// Removal and saving delegate directly to the base Remove and SaveChanges.
        /// </summary>
        public void Remover(long IDCampanhaProdutoSuperiorComplementar)
        {
            Remove(IDCampanhaProdutoSuperiorComplementar);
        }

        public void Salvar(CampanhaProdutoSuperiorComplementar CampanhaProdutoSuperiorComplementar)
        {
            SaveChanges(CampanhaProdutoSuperiorComplementar);
        }

        /// <summary>
        /// Async form of GetCampanhasProdutoSuperiorComplementar with the same validity filters,
        /// joins and single-row ordering.
        /// </summary>
        public async Task<CampanhaProdutoSuperiorComplementar> GetCampanhasProdutoSuperiorComplementarAsync(long IDProdutoSuperior, long IDcondicaotabelapreco)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT 
                                C.IDCAMPANHA,
                                CSC.IDPRODUTOSUPERIOR,
                                CSC.QUANTIDADEMINIMA,
                                CSC.PERCENTUALDESCONTO

                                FROM CAMPANHA C
                                INNER JOIN CAMPANHAPRODUTOSUPERIORCOMPLEMENTAR CSC ON CSC.IDCAMPANHA = C.IDCAMPANHA 
                                INNER JOIN CAMPANHACONDICAOTABELAPRECO CSTB ON CSTB.IDCAMPANHA =  C.IDCAMPANHA AND CSTB.IDCONDICAOTABELAPRECO = @IDCONDICAOTABELAPRECO
                                INNER JOIN PRODUTO P ON P.IDPRODUTOSUPERIOR = CSC.IDPRODUTOSUPERIOR
                          
                                WHERE
                                P.IDPRODUTOSUPERIOR = @IDPRODUTOSUPERIOR
                                AND (C.DATAHORAINICIOVIGENCIA <= CURRENT_DATE AND COALESCE(C.DATAHORAFIMVIGENCIA, CURRENT_DATE) >= CURRENT_DATE)
                                AND (CSTB.DATAHORAINICIOVIGENCIA <= CURRENT_DATE AND COALESCE(CSTB.DATAHORAFIMVIGENCIA, CURRENT_DATE) >= CURRENT_DATE)
                                AND (P.IDPRODUTOSUPERIOR IS NOT NULL) 
                                ORDER BY C.DATAHORAINICIOVIGENCIA, C.DATAHORAFIMVIGENCIA LIMIT 1 ";

                oSQL.ParamByName["IDCONDICAOTABELAPRECO"] = IDcondicaotabelapreco;
                oSQL.ParamByName["IDPRODUTOSUPERIOR"] = IDProdutoSuperior;

                return await oSQL.OpenFirstOrDefaultAsync<CampanhaProdutoSuperiorComplementar>();
            }
        }

        /// <summary>
        /// Variant fixed to one campaign. The CURRENT_DATE checks are absent, so the campaign and
        /// its price-condition link match whatever their validity dates are. The price condition
        /// must still be linked to that campaign through the inner join, or no row is returned.
        /// LIMIT 1 collapses the duplicate rows produced when several products share the superior
        /// product.
        /// </summary>
        public CampanhaProdutoSuperiorComplementar GetCampanhasProdutoSuperiorComplementarComIDCampanha(long IDProdutoSuperior, long IDcondicaotabelapreco, long IDCampanha)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT 
                                C.IDCAMPANHA,
                                CSC.IDPRODUTOSUPERIOR,
                                CSC.QUANTIDADEMINIMA,
                                CSC.PERCENTUALDESCONTO

                                FROM CAMPANHA C
                                INNER JOIN CAMPANHAPRODUTOSUPERIORCOMPLEMENTAR CSC ON CSC.IDCAMPANHA = C.IDCAMPANHA 
                                INNER JOIN CAMPANHACONDICAOTABELAPRECO CSTB ON CSTB.IDCAMPANHA =  C.IDCAMPANHA AND CSTB.IDCONDICAOTABELAPRECO = @IDCONDICAOTABELAPRECO
                                INNER JOIN PRODUTO P ON P.IDPRODUTOSUPERIOR = CSC.IDPRODUTOSUPERIOR

                                WHERE
                                P.IDPRODUTOSUPERIOR = @IDPRODUTOSUPERIOR
                                AND C.IDCAMPANHA = @IDCAMPANHA
                                AND (P.IDPRODUTOSUPERIOR IS NOT NULL) 
                                ORDER BY C.DATAHORAINICIOVIGENCIA, C.DATAHORAFIMVIGENCIA LIMIT 1 ";

                // All three parameters are needed: IDCONDICAOTABELAPRECO is referenced in the join
                // condition rather than in the WHERE clause.
                oSQL.ParamByName["IDCONDICAOTABELAPRECO"] = IDcondicaotabelapreco;
                oSQL.ParamByName["IDPRODUTOSUPERIOR"] = IDProdutoSuperior;
                oSQL.ParamByName["IDCAMPANHA"] = IDCampanha;

                return oSQL.OpenFirstOrDefault<CampanhaProdutoSuperiorComplementar>();
            }
        }

        /// <summary>
        /// Async form of GetCampanhasProdutoSuperiorComplementarComIDCampanha; like it, it ignores
        /// validity dates.
        /// </summary>
        public async Task<CampanhaProdutoSuperiorComplementar> GetCampanhasProdutoSuperiorComplementarComIDCampanhaAsync(long IDProdutoSuperior, long IDcondicaotabelapreco, long IDCampanha)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT 
                                C.IDCAMPANHA,
                                CSC.IDPRODUTOSUPERIOR,
                                CSC.QUANTIDADEMINIMA,
                                CSC.PERCENTUALDESCONTO

                                FROM CAMPANHA C
                                INNER JOIN CAMPANHAPRODUTOSUPERIORCOMPLEMENTAR CSC ON CSC.IDCAMPANHA = C.IDCAMPANHA 
                                INNER JOIN CAMPANHACONDICAOTABELAPRECO CSTB ON CSTB.IDCAMPANHA =  C.IDCAMPANHA AND CSTB.IDCONDICAOTABELAPRECO = @IDCONDICAOTABELAPRECO
                                INNER JOIN PRODUTO P ON P.IDPRODUTOSUPERIOR = CSC.IDPRODUTOSUPERIOR

                                WHERE
                                P.IDPRODUTOSUPERIOR = @IDPRODUTOSUPERIOR
                                AND C.IDCAMPANHA = @IDCAMPANHA
                                AND (P.IDPRODUTOSUPERIOR IS NOT NULL) 
                                ORDER BY C.DATAHORAINICIOVIGENCIA, C.DATAHORAFIMVIGENCIA LIMIT 1 ";

                oSQL.ParamByName["IDCONDICAOTABELAPRECO"] = IDcondicaotabelapreco;
                oSQL.ParamByName["IDPRODUTOSUPERIOR"] = IDProdutoSuperior;
                oSQL.ParamByName["IDCAMPANHA"] = IDCampanha;

                return await oSQL.OpenFirstOrDefaultAsync<CampanhaProdutoSuperiorComplementar>();
            }
        }
    }
}
