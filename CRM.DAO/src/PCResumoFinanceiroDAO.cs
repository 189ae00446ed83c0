/*
 * Reads PCRESUMOFINANCEIRO, a financial summary table whose rows each carry a partner and a
 * business area. Two list queries find which active business areas a partner has. The first lists
 * areas with a financial summary. The second lists areas that appear in the title summary table
 * PCRESUMOTITULOS but have no financial summary. A third query folds all of a partner's area rows
 * into one overall summary, and a fourth returns the stored row for one partner and area. Each
 * query builds its own ISQLQuery from Contexto.Util on the DAO's TransactionDB and disposes it at
 * the end of its using block.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PCResumoFinanceiroDAO : AbstractDAO<PCResumoFinanceiro>
    {
        /// <summary>
        /// Both arguments are optional and go straight to AbstractDAO; every query below is created
        /// against the TransactionDB property.
        /// </summary>
        public PCResumoFinanceiroDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// Loads one summary row by its own key through GetGeneric, not by partner or area.
        /// </summary>
        public PCResumoFinanceiro Get(long IDPCResumoFinanceiro)
        {
            return GetGeneric(IDPCResumoFinanceiro);
        }

        public async Task<PCResumoFinanceiro> GetAsync(long IDPCResumoFinanceiro)
        {
            return await GetGenericAsync(IDPCResumoFinanceiro);
        }

        /// <summary>
        /// Lists each active business area that has at least one financial summary row for the
        /// partner, sorted by description. DISTINCT makes each area appear once. An inactive area
        /// is left out even when summary rows exist for it.
        /// </summary>
        public List<Areadenegocio> GetListAreaDeNegocioPorParceiro(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // USING(IDAREADENEGOCIO) joins on the column of that name in both tables, so a
                // summary row with a null area never matches.
                oSQL.SQL = @"SELECT DISTINCT AREADENEGOCIO.IDAREADENEGOCIO, 
                                              AREADENEGOCIO.CODIGO, 
                                              AREADENEGOCIO.DESCRICAO
                                FROM PCRESUMOFINANCEIRO 
                               INNER JOIN AREADENEGOCIO USING(IDAREADENEGOCIO)
                               WHERE PCRESUMOFINANCEIRO.IDPARCEIRO = @IDPARCEIRO
                                 AND AREADENEGOCIO.ATIVO = 1
                               ORDER BY AREADENEGOCIO.DESCRICAO";
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                return oSQL.Open<Areadenegocio>();
            }
        }

        /// <summary>
        /// Lists the active areas the partner has in the title summary but not in the financial
        /// summary. For example, if titles exist for areas 3 and 5 and a financial summary exists
        /// only for 5, only area 3 comes back.
        /// </summary>
        public List<Areadenegocio> GetListAreaDeNegocioSemResumo(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The NOT IN subquery yields no null IDs, because its inner join only keeps rows
                // whose area ID matched. If the subquery is empty, every active title area passes.
                oSQL.SQL = @"
                                SELECT DISTINCT 
	                                AREADENEGOCIO.IDAREADENEGOCIO, 
	                                AREADENEGOCIO.CODIGO, 
	                                AREADENEGOCIO.DESCRICAO
                                FROM PCRESUMOTITULOS 
                                INNER JOIN AREADENEGOCIO USING(IDAREADENEGOCIO)
	                                WHERE PCRESUMOTITULOS.IDPARCEIRO = @IDPARCEIRO
	                                AND AREADENEGOCIO.ATIVO = 1
	                                AND AREADENEGOCIO.IDAREADENEGOCIO NOT IN 
		                                (
		                                SELECT DISTINCT 
		                                AREADENEGOCIO.IDAREADENEGOCIO
		                                FROM PCRESUMOFINANCEIRO 
		                                INNER JOIN AREADENEGOCIO USING(IDAREADENEGOCIO)
		                                WHERE PCRESUMOFINANCEIRO.IDPARCEIRO = @IDPARCEIRO
		                                AND AREADENEGOCIO.ATIVO = 1
		                                )
                                ORDER BY AREADENEGOCIO.DESCRICAO
                            ";
                // This one value serves both places where @IDPARCEIRO appears, in the outer query
                // and in the subquery.
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                return oSQL.Open<Areadenegocio>();
            }
        }

        /// <summary>
        /// Builds one overall summary for the partner across all business areas. Amounts to pay, to
        /// receive and available for sale are summed over every area row, as are the purchase count
        /// and the purchase total. Each of the four purchase milestones is taken from the row that
        /// holds it.
        /// </summary>
        public  PCResumoFinanceiro GetResumoFinanceiroGeralPorParceiro(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Each CTE keeps the partner's rows at one extreme, with the paired date or value:
                // earliest DATAPRIMEIRACOMPRA, latest DATAPENULTIMACOMPRA, latest DATAULTIMACOMPRA
                // and highest VALORMAIORCOMPRA. With two area rows whose VALORMAIORCOMPRA are 900
                // and 400, the biggest purchase reported is 900 with that row's date. The outer
                // query joins every CTE by partner and puts their columns in the GROUP BY so they
                // can sit beside the sums.
                oSQL.SQL = @"WITH PRIMEIRACOMPRA AS (SELECT PCRF.IDPARCEIRO, 
                                                             PCRF.DATAPRIMEIRACOMPRA, 
                                                             PCRF.VALORPRIMEIRACOMPRA 
                                                        FROM PCRESUMOFINANCEIRO PCRF 
                                                       WHERE PCRF.IDPARCEIRO = @IDPARCEIRO
                                                         AND PCRF.DATAPRIMEIRACOMPRA = (SELECT MIN(DATAPRIMEIRACOMPRA) 
                                                                                          FROM PCRESUMOFINANCEIRO 
                                                                                         WHERE IDPARCEIRO = PCRF.IDPARCEIRO)),
                                   PENULTIMACOMPRA AS (SELECT PCRF.IDPARCEIRO, 
                                                              PCRF.DATAPENULTIMACOMPRA, 
                                                              PCRF.VALORPENULTIMACOMPRA 
                                                         FROM PCRESUMOFINANCEIRO PCRF 
                                                        WHERE PCRF.IDPARCEIRO = @IDPARCEIRO
                                                          AND PCRF.DATAPENULTIMACOMPRA = (SELECT MAX(DATAPENULTIMACOMPRA)  
                                                                                            FROM PCRESUMOFINANCEIRO 
                                                                                           WHERE IDPARCEIRO = PCRF.IDPARCEIRO)),
                                   ULTIMACOMPRA AS (SELECT PCRF.IDPARCEIRO, 
                                                           PCRF.DATAULTIMACOMPRA, 
                                                           PCRF.VALORULTIMACOMPRA 
                                                      FROM PCRESUMOFINANCEIRO PCRF 
                                                     WHERE PCRF.IDPARCEIRO = @IDPARCEIRO
                                                       AND PCRF.DATAULTIMACOMPRA = (SELECT MAX(DATAULTIMACOMPRA)  
                                                                                      FROM PCRESUMOFINANCEIRO 
                                                                                     WHERE IDPARCEIRO = PCRF.IDPARCEIRO)),
                                   MAIORCOMPRA AS (SELECT PCRF.IDPARCEIRO, 
                                                          PCRF.DATAMAIORCOMPRA, 
                                                          PCRF.VALORMAIORCOMPRA 
                                                     FROM PCRESUMOFINANCEIRO PCRF 
                                                    WHERE PCRF.IDPARCEIRO = @IDPARCEIRO
                                                      AND PCRF.VALORMAIORCOMPRA = (SELECT MAX(VALORMAIORCOMPRA)  
                                                                                     FROM PCRESUMOFINANCEIRO 
                                                                                    WHERE IDPARCEIRO = PCRF.IDPARCEIRO))
                              SELECT PCRF.IDPARCEIRO, 
                                     SUM(PCRF.VALORAPAGAR) VALORAPAGAR, 
                                     SUM(PCRF.VALORARECEBER) VALORARECEBER, 
                                     SUM(PCRF.VALORDISPONIVELPARAVENDA) VALORDISPONIVELPARAVENDA, 
                                     SUM(PCRF.QUANTIDADEDECOMPRAS) QUANTIDADEDECOMPRAS, 
                                     SUM(PCRF.VALORTOTALDECOMPRAS) VALORTOTALDECOMPRAS,
                                     PRIMEIRACOMPRA.DATAPRIMEIRACOMPRA,
                                     PRIMEIRACOMPRA.VALORPRIMEIRACOMPRA,
                                     PENULTIMACOMPRA.DATAPENULTIMACOMPRA,
                                     PENULTIMACOMPRA.VALORPENULTIMACOMPRA,
                                     ULTIMACOMPRA.DATAULTIMACOMPRA,
                                     ULTIMACOMPRA.VALORULTIMACOMPRA,
                                     MAIORCOMPRA.DATAMAIORCOMPRA,
                                     MAIORCOMPRA.VALORMAIORCOMPRA
                                FROM PCRESUMOFINANCEIRO PCRF
                               INNER JOIN PRIMEIRACOMPRA ON PRIMEIRACOMPRA.IDPARCEIRO = PCRF.IDPARCEIRO
                               INNER JOIN PENULTIMACOMPRA ON PENULTIMACOMPRA.IDPARCEIRO = PCRF.IDPARCEIRO
                               INNER JOIN ULTIMACOMPRA ON ULTIMACOMPRA.IDPARCEIRO = PCRF.IDPARCEIRO
                               INNER JOIN MAIORCOMPRA ON MAIORCOMPRA.IDPARCEIRO = PCRF.IDPARCEIRO
                               WHERE PCRF.IDPARCEIRO = @IDPARCEIRO
                               GROUP BY PCRF.IDPARCEIRO,
                                        PRIMEIRACOMPRA.DATAPRIMEIRACOMPRA,
                                        PRIMEIRACOMPRA.VALORPRIMEIRACOMPRA,
                                        PENULTIMACOMPRA.DATAPENULTIMACOMPRA,
                                        PENULTIMACOMPRA.VALORPENULTIMACOMPRA,
                                        ULTIMACOMPRA.DATAULTIMACOMPRA,
                                        ULTIMACOMPRA.VALORULTIMACOMPRA,
                                        MAIORCOMPRA.DATAMAIORCOMPRA,
                                        MAIORCOMPRA.VALORMAIORCOMPRA";


                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;

                // The joins to the four CTEs are inner, so a row results only when all four match.
                // When all of the partner's DATAPENULTIMACOMPRA values are null, MAX is null and
                // the equality matches nothing, and the same happens for a partner with no rows at
                // all. In either case OpenFirstOrDefault gets an empty result.
                return oSQL.OpenFirstOrDefault<PCResumoFinanceiro>();
            }
        }

        /// <summary>
        /// Returns the stored, unaggregated summary row for one partner in one area, selecting the
        /// column list GetStringPersistableAttributes builds for this entity.
        /// </summary>
        public PCResumoFinanceiro GetResumoFinanceiroPorParceiroEAreaDeNegocio(long IDParceiro, long IDAreaDeNegocio)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Only the column list is interpolated into the text; partner and area go in as
                // named parameters.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()} 
                                FROM PCRESUMOFINANCEIRO 
                               WHERE IDPARCEIRO = @IDPARCEIRO 
                                 AND IDAREADENEGOCIO = @IDAREADENEGOCIO";
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                oSQL.ParamByName["IDAREADENEGOCIO"] = IDAreaDeNegocio;
                return oSQL.OpenFirstOrDefault<PCResumoFinanceiro>();
            }
        }
    }
}
