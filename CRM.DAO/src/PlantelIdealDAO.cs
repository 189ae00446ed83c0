/*
 * Aggregates animal counts per animal category for one dairy-herd inspection, deletes every row of
 * PLANTELIDEAL, and saves single entries through the base class. Each query is built on the DAO's
 * TransactionDB and disposed when its call ends.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class PlantelIdealDAO : AbstractDAO<PlantelIdeal>
    {
        #region "Construtores"
        public PlantelIdealDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }
        #endregion "Construtores"

        public async Task<List<PlantelIdeal>> GetPlantelIdealPorVistoriaRebanhoLeiteiroAsync(long IDVistoriaRebanhoLeiteiro)
        {
            using (ISQLQuery oSql = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The inspection filter sits in the LEFT JOIN condition, not in a WHERE, so every
                // category with a CONFREBANHOLEITEIRO row is kept even when the inspection
                // recorded no animals for it; such rows return null sums and a null inspection id.
                // GROUP BY uses column positions: inspection id, animal type, category id and
                // ideal percentage. UNIDADEANIMAL weights each head by its consumption share, e.g.
                // 10 animals at 80 percent give 10*80/100 = 8.
                oSql.SQL = @"SELECT RL.IDVISTORIAREBANHOLEITEIRO AS IDVISTORIAREBANHOLEITEIRO,
                                                                           CA.IDTIPOANIMAL AS IDTIPOANIMAL,                                                                           
                                                                           CA.IDCATEGORIAANIMAL,
                                                                           CA.DESCRICAO AS DESCRICAOCATEGORIAANIMAL, 
                                                                           CRL.PERCENTUALIDEALANIMAIS AS PERCENTUALIDEAL, 
                                                                           SUM(RL.NUMEROANIMAIS) AS NUMEROANIMAIS,                                                                           
                                                                           SUM(CRL.PERCENTUALCONSUMOUA) AS PERCENTUALCONSUMOUA,
                                                                           SUM((RL.NUMEROANIMAIS * CRL.PERCENTUALCONSUMOUA)/100) AS UNIDADEANIMAL
                                                                      FROM CATEGORIAANIMAL CA  
                                                                      LEFT JOIN REBANHOLEITEIRO RL ON RL.IDCATEGORIAANIMAL = CA.IDCATEGORIAANIMAL 
                                                                                                  AND RL.IDVISTORIAREBANHOLEITEIRO = @IDVISTORIAREBANHOLEITEIRO 
                                                                      INNER JOIN CONFREBANHOLEITEIRO CRL ON CRL.IDCATEGORIAANIMAL = CA.IDCATEGORIAANIMAL 
                                                                      GROUP BY 1, 2, 3, 5";

                // The id is bound as the @IDVISTORIAREBANHOLEITEIRO parameter rather than
                // concatenated into the SQL text.
                oSql.ParamByName["IDVISTORIAREBANHOLEITEIRO"] = IDVistoriaRebanhoLeiteiro;

                // The await is inside the using, so the query is disposed only after the rows are
                // read.
                return await oSql.OpenAsync<PlantelIdeal>();
            }
        }

        public async Task SalvarAsync(PlantelIdeal plantelIdeal)
        {
            await SaveChangesAsync(plantelIdeal);
        }

        public void ExcluirTodosDados()
        {
            using (ISQLQuery sql = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // There is no WHERE clause, so every row of the table is removed.
                sql.SQL = "DELETE FROM PLANTELIDEAL";
                sql.ExecSQL();
            }
        }
    }
}
