/*
 * Manages the minimum-quantity discount tiers of a campaign in CAMPANHAPRODUTOSUPERIORQTDMIN,
 * where each row pairs a QUANTIDADEMINIMA with a PERCENTUALDESCONTO. GetListPorCampanha returns
 * the tiers with no date check. The two lookup pairs, each sync and async, only consider a
 * campaign whose dates include today: one finds the highest tier a given quantity reaches, the
 * other lists every tier from highest to lowest. The lookups turn an empty result into null, while
 * GetListPorCampanha returns Open's result unchanged.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class CampanhaProdutoSuperiorQtdMinDAO : AbstractDAO<CampanhaProdutoSuperiorQtdMin>
    {
        public CampanhaProdutoSuperiorQtdMinDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Returns every tier of the campaign, even when the campaign is outside its validity
        /// period.
        /// </summary>
        public List<CampanhaProdutoSuperiorQtdMin> GetListPorCampanha(long IDCampanha)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The long ID is formatted straight into the SQL text; no parameter is bound.
                oSQL.SQL = string.Format(
                                @"SELECT PS.IDCAMPANHAPRODUTOSUPERIORQTDMIN,
                                     PS.IDCAMPANHA,
                                     PS.QUANTIDADEMINIMA,
                                     PS.PERCENTUALDESCONTO
                                FROM CAMPANHAPRODUTOSUPERIORQTDMIN PS 
                               WHERE PS.IDCAMPANHA = {0}", IDCampanha);

                return oSQL.Open<CampanhaProdutoSuperiorQtdMin>();
            }
        }

        public void Remover(long IDCampanhaProdutoSuperiorQtdMin)
        {
            Remove(IDCampanhaProdutoSuperiorQtdMin);
        }

        public void Salvar(CampanhaProdutoSuperiorQtdMin CampanhaProdutoSuperiorQtdMin)
        {
            SaveChanges(CampanhaProdutoSuperiorQtdMin);
        }

        /// <summary>
        /// Finds the best tier reached by QuantidadeItensLista. The campaign is fixed, so the first
        /// two ORDER BY keys are equal on every row and the descending QUANTIDADEMINIMA decides.
        /// Example with tiers 10→5%, 20→8% and 30→12%: a quantity of 25 keeps 10 and 20, sorts 20
        /// first and returns 20→8%. A quantity of 5 keeps nothing, and the result is null.
        /// </summary>
        public List<CampanhaProdutoSuperiorQtdMin> GetCampanhaProdutoSuperiorQtdMin(long IDCampanha, decimal QuantidadeItensLista)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT 
                                C.IDCAMPANHA,
                                CSQ.QUANTIDADEMINIMA,
                                CSQ.PERCENTUALDESCONTO

                                FROM CAMPANHA C
                                INNER JOIN CAMPANHAPRODUTOSUPERIORQTDMIN CSQ ON CSQ.IDCAMPANHA = C.IDCAMPANHA 
                          
                                WHERE
                                CSQ.QUANTIDADEMINIMA <= @QUANTIDADE 
                                AND C.IDCAMPANHA = @IDCAMPANHA
                                AND (C.DATAHORAINICIOVIGENCIA <= CURRENT_DATE AND COALESCE(C.DATAHORAFIMVIGENCIA, CURRENT_DATE) >= CURRENT_DATE)
                                ORDER BY C.DATAHORAINICIOVIGENCIA, C.DATAHORAFIMVIGENCIA, CSQ.QUANTIDADEMINIMA DESC LIMIT 1";
                // The campaign's start and end timestamps are compared with CURRENT_DATE, so a
                // campaign that starts later today is not yet matched.
                oSQL.ParamByName["IDCAMPANHA"] = IDCampanha;
                oSQL.ParamByName["QUANTIDADE"] = QuantidadeItensLista;
                var campanhaProdutoSuperiorQtdMins = oSQL.Open<CampanhaProdutoSuperiorQtdMin>();
                // The result holds at most one element because of LIMIT 1. When nothing matches,
                // null is returned rather than an empty list, so callers must null-check before
                // reading Count or the first item.
                return campanhaProdutoSuperiorQtdMins.Count == 0 ? null : campanhaProdutoSuperiorQtdMins;
            }
        }

        /// <summary>
        /// Async twin of GetCampanhaProdutoSuperiorQtdMin with the same SQL and the same
        /// null-on-empty rule.
        /// </summary>
        public async Task<List<CampanhaProdutoSuperiorQtdMin>> GetCampanhaProdutoSuperiorQtdMinAsync(long IDCampanha, decimal QuantidadeItensLista)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT 
                                C.IDCAMPANHA,
                                CSQ.QUANTIDADEMINIMA,
                                CSQ.PERCENTUALDESCONTO

                                FROM CAMPANHA C
                                INNER JOIN CAMPANHAPRODUTOSUPERIORQTDMIN CSQ ON CSQ.IDCAMPANHA = C.IDCAMPANHA 
                          
                                WHERE
                                CSQ.QUANTIDADEMINIMA <= @QUANTIDADE 
                                AND C.IDCAMPANHA = @IDCAMPANHA
                                AND (C.DATAHORAINICIOVIGENCIA <= CURRENT_DATE AND COALESCE(C.DATAHORAFIMVIGENCIA, CURRENT_DATE) >= CURRENT_DATE)
                                ORDER BY C.DATAHORAINICIOVIGENCIA, C.DATAHORAFIMVIGENCIA, CSQ.QUANTIDADEMINIMA DESC LIMIT 1";
                oSQL.ParamByName["IDCAMPANHA"] = IDCampanha;
                oSQL.ParamByName["QUANTIDADE"] = QuantidadeItensLista;
                var campanhaProdutoSuperiorQtdMins = await oSQL.OpenAsync<CampanhaProdutoSuperiorQtdMin>();
                return campanhaProdutoSuperiorQtdMins.Count == 0 ? null : campanhaProdutoSuperiorQtdMins;
            }
        }

        /// <summary>
        /// Lists all tiers of the campaign, highest minimum quantity first. It returns null both
        /// when the campaign is not in effect today and when it has no tiers, and callers cannot
        /// tell these cases apart.
        /// </summary>
        public List<CampanhaProdutoSuperiorQtdMin> GetCampanhaProdutoSuperior(long IDCampanha)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT 
                                C.IDCAMPANHA,
                                CSQ.QUANTIDADEMINIMA,
                                CSQ.PERCENTUALDESCONTO

                                FROM CAMPANHA C
                                INNER JOIN CAMPANHAPRODUTOSUPERIORQTDMIN CSQ ON CSQ.IDCAMPANHA = C.IDCAMPANHA 
                          
                                WHERE
                                C.IDCAMPANHA = @IDCAMPANHA
                                AND (C.DATAHORAINICIOVIGENCIA <= CURRENT_DATE AND COALESCE(C.DATAHORAFIMVIGENCIA, CURRENT_DATE) >= CURRENT_DATE)
                                ORDER BY C.DATAHORAINICIOVIGENCIA, C.DATAHORAFIMVIGENCIA, CSQ.QUANTIDADEMINIMA DESC";
                oSQL.ParamByName["IDCAMPANHA"] = IDCampanha;
                var campanhaProdutoSuperiorQtdMins = oSQL.Open<CampanhaProdutoSuperiorQtdMin>();
                return campanhaProdutoSuperiorQtdMins.Count == 0 ? null : campanhaProdutoSuperiorQtdMins;
            }
        }

        /// <summary>
        /// Async twin of GetCampanhaProdutoSuperior; its SQL and null-on-empty behaviour must stay
        /// in step with the sync version.
        /// </summary>
        public async Task<List<CampanhaProdutoSuperiorQtdMin>> GetCampanhaProdutoSuperiorAsync(long IDCampanha)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT 
                                C.IDCAMPANHA,
                                CSQ.QUANTIDADEMINIMA,
                                CSQ.PERCENTUALDESCONTO

                                FROM CAMPANHA C
                                INNER JOIN CAMPANHAPRODUTOSUPERIORQTDMIN CSQ ON CSQ.IDCAMPANHA = C.IDCAMPANHA 
                          
                                WHERE
                                C.IDCAMPANHA = @IDCAMPANHA
                                AND (C.DATAHORAINICIOVIGENCIA <= CURRENT_DATE AND COALESCE(C.DATAHORAFIMVIGENCIA, CURRENT_DATE) >= CURRENT_DATE)
                                ORDER BY C.DATAHORAINICIOVIGENCIA, C.DATAHORAFIMVIGENCIA, CSQ.QUANTIDADEMINIMA DESC";
                oSQL.ParamByName["IDCAMPANHA"] = IDCampanha;
                var campanhaProdutoSuperiorQtdMins = await oSQL.OpenAsync<CampanhaProdutoSuperiorQtdMin>();
                return campanhaProdutoSuperiorQtdMins.Count == 0 ? null : campanhaProdutoSuperiorQtdMins;
            }
        }
    }
}
