/*
 * Reads and writes the links between campaigns and superior products in CAMPANHAPRODUTOSUPERIOR.
 * Every query builds a fresh ISQLQuery from Contexto.Util and passes it the DAO's TransactionDB,
 * then maps the rows with Open or OpenFirstOrDefault. The lookups cover three cases: all links of
 * one campaign, the links of campaigns in effect for the business group held in Contexto.Instance,
 * and the single campaign that applies to a superior product under a given price-table condition.
 * Saving and removing go straight to the AbstractDAO base.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class CampanhaProdutoSuperiorDAO : AbstractDAO<CampanhaProdutoSuperior>
    {
        /// <summary>
        /// Both arguments are optional and are forwarded unchanged to AbstractDAO, which holds the
        /// TransactionDB used by every query below.
        /// </summary>
        public CampanhaProdutoSuperiorDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public List<CampanhaProdutoSuperior> GetListPorCampanha(long IDCampanha)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // IDCampanha is written into the text by string.Format rather than bound as a
                // parameter; a long formats as digits with an optional minus sign. The inner joins
                // drop any link whose product, or that product's unit of measure, has no matching
                // row, so each mapped row carries a description and a unit abbreviation.
                oSQL.SQL = string.Format(
                                @"SELECT PS.IDCAMPANHAPRODUTOSUPERIOR,
                                     PS.IDCAMPANHA,
                                     PS.IDPRODUTOSUPERIOR,
                                     PS.QUANTIDADEMINIMA,
                                     P.DESCRICAO AS PRODUTOSUPERIOR,
                                     UM.SIGLA AS UNIDADEMEDIDA
                                FROM CAMPANHAPRODUTOSUPERIOR PS INNER JOIN PRODUTO P ON P.IDPRODUTO = PS.IDPRODUTOSUPERIOR
                               INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDA
                               WHERE PS.IDCAMPANHA = {0}", IDCampanha);

                return oSQL.Open<CampanhaProdutoSuperior>();
            }
        }

        public List<CampanhaProdutoSuperior> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // DATE() cuts both bounds to whole days. A campaign whose start is later today
                // therefore already counts, and a null end is replaced by CURRENT_DATE, so an
                // open-ended campaign always passes the upper bound.
                oSQL.SQL = @" SELECT PS.IDCAMPANHAPRODUTOSUPERIOR,
                                      PS.IDCAMPANHA,
                                      PS.IDPRODUTOSUPERIOR,
                                      PS.QUANTIDADEMINIMA,
                                      P.DESCRICAO AS PRODUTOSUPERIOR
                                 FROM CAMPANHAPRODUTOSUPERIOR PS 
                                INNER JOIN PRODUTO P ON P.IDPRODUTO = PS.IDPRODUTOSUPERIOR 
                                INNER JOIN CAMPANHA C ON C.IDCAMPANHA = PS.IDCAMPANHA
                                WHERE CURRENT_DATE BETWEEN DATE(C.DATAHORAINICIOVIGENCIA) AND COALESCE(DATE(C.DATAHORAFIMVIGENCIA), CURRENT_DATE)
                                  AND C.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL ";

                // The group comes from the shared context, not from an argument, so the result
                // depends on what Contexto.Instance holds at call time.
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;

                return oSQL.Open<CampanhaProdutoSuperior>();
            }
        }

        public CampanhaProdutoSuperior GetCampanhasProdutoSuperior(long IDProdutoSuperior, long IDcondicaotabelapreco)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // PRODUTO is joined on IDPRODUTOSUPERIOR, so one row comes out per product under
                // that superior, and ORDER BY with LIMIT 1 collapses them. Both the campaign and
                // its price-table-condition link must be in effect. Unlike GetList, the raw
                // timestamps are compared with CURRENT_DATE, which is taken as midnight. A start
                // at 10:00 today fails until tomorrow, while an end at 10:00 today still passes.
                oSQL.SQL = @"SELECT 
                                C.IDCAMPANHA, 
                                CS.IDPRODUTOSUPERIOR,
                                CS.QUANTIDADEMINIMA

                                FROM CAMPANHA C
                                INNER JOIN CAMPANHAPRODUTOSUPERIOR CS ON CS.IDCAMPANHA = C.IDCAMPANHA 
                                INNER JOIN CAMPANHACONDICAOTABELAPRECO CSTB ON CSTB.IDCAMPANHA =  C.IDCAMPANHA AND CSTB.IDCONDICAOTABELAPRECO = @IDCONDICAOTABELAPRECO
                                INNER JOIN PRODUTO P ON P.IDPRODUTOSUPERIOR = CS.IDPRODUTOSUPERIOR
                          
                                WHERE
                                P.IDPRODUTOSUPERIOR = @IDPRODUTOSUPERIOR
                                AND (C.DATAHORAINICIOVIGENCIA <= CURRENT_DATE AND COALESCE(C.DATAHORAFIMVIGENCIA, CURRENT_DATE) >= CURRENT_DATE)
                                AND (CSTB.DATAHORAINICIOVIGENCIA <= CURRENT_DATE AND COALESCE(CSTB.DATAHORAFIMVIGENCIA, CURRENT_DATE) >= CURRENT_DATE)
                                AND (P.IDPRODUTOSUPERIOR IS NOT NULL) 
                                ORDER BY C.DATAHORAINICIOVIGENCIA, C.DATAHORAFIMVIGENCIA LIMIT 1 ";
                oSQL.ParamByName["IDCONDICAOTABELAPRECO"] = IDcondicaotabelapreco;
                oSQL.ParamByName["IDPRODUTOSUPERIOR"] = IDProdutoSuperior;
                // The earliest-starting campaign wins, and a tie goes to the earlier end. Only
                // IDCAMPANHA, IDPRODUTOSUPERIOR and QUANTIDADEMINIMA are selected, so the other
                // properties of the returned entity stay unset.
                return oSQL.OpenFirstOrDefault<CampanhaProdutoSuperior>();
            }
        }

        /// <summary>
        /// Async twin of GetCampanhasProdutoSuperior with identical SQL and parameters; a change to
        /// either query must be copied to the other.
        /// </summary>
        public async Task<CampanhaProdutoSuperior> GetCampanhasProdutoSuperiorAsync(long IDProdutoSuperior, long IDcondicaotabelapreco)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT 
                                C.IDCAMPANHA, 
                                CS.IDPRODUTOSUPERIOR,
                                CS.QUANTIDADEMINIMA

                                FROM CAMPANHA C
                                INNER JOIN CAMPANHAPRODUTOSUPERIOR CS ON CS.IDCAMPANHA = C.IDCAMPANHA 
                                INNER JOIN CAMPANHACONDICAOTABELAPRECO CSTB ON CSTB.IDCAMPANHA =  C.IDCAMPANHA AND CSTB.IDCONDICAOTABELAPRECO = @IDCONDICAOTABELAPRECO
                                INNER JOIN PRODUTO P ON P.IDPRODUTOSUPERIOR = CS.IDPRODUTOSUPERIOR
                          
                                WHERE
                                P.IDPRODUTOSUPERIOR = @IDPRODUTOSUPERIOR
                                AND (C.DATAHORAINICIOVIGENCIA <= CURRENT_DATE AND COALESCE(C.DATAHORAFIMVIGENCIA, CURRENT_DATE) >= CURRENT_DATE)
                                AND (CSTB.DATAHORAINICIOVIGENCIA <= CURRENT_DATE AND COALESCE(CSTB.DATAHORAFIMVIGENCIA, CURRENT_DATE) >= CURRENT_DATE)
                                AND (P.IDPRODUTOSUPERIOR IS NOT NULL) 
                                ORDER BY C.DATAHORAINICIOVIGENCIA, C.DATAHORAFIMVIGENCIA LIMIT 1 ";
                oSQL.ParamByName["IDCONDICAOTABELAPRECO"] = IDcondicaotabelapreco;
                oSQL.ParamByName["IDPRODUTOSUPERIOR"] = IDProdutoSuperior;
                return await oSQL.OpenFirstOrDefaultAsync<CampanhaProdutoSuperior>();
            }
        }

        /// <summary>
        /// Thin wrapper: deletion by primary key is handled entirely by the base Remove.
        /// </summary>
        public void Remover(long IDCampanhaProdutoSuperior)
        {
            Remove(IDCampanhaProdutoSuperior);
        }

        /// <summary>
        /// Thin wrapper: whether this inserts or updates is decided by the base SaveChanges.
        /// </summary>
        public void Salvar(CampanhaProdutoSuperior CampanhaProdutoSuperior)
        {
            SaveChanges(CampanhaProdutoSuperior);
        }
    }
}
