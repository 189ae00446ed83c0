/*
 * Gives the formulator its list of raw materials for a product line, along with each product's
 * nutrient composition. One static method turns the caller's flags into a physical-nature IN list
 * and extra nutrient conditions, then sets the SQL and the line parameter. A sync and an async
 * method both run it on a new ISQLQuery bound to the DAO's TransactionDB. A separate method reads
 * a product's price in force on a given date.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class MateriaPrimaDAO : AbstractDAO<MateriaPrima>
    {
        public MateriaPrimaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }

        public static void PreparaSQLGetMateriaPrimaFormulador(ISQLQuery oSQL, long IDLinhaProduto, bool granulados, bool farelados, bool semGranul, bool fonteN, bool fonteP, bool fonteK, bool micronutrientes)
        {

            // Builds the NATUREZAFISICA codes in a fixed order: 2 for granulados, 1 for farelados,
            // 0 for semGranul. For example, granulados with semGranul gives "2,0", which becomes
            // "IN (2,0)".
            string Natureza = "";
            if (granulados)
                Natureza = "2";

            if (farelados)
                Natureza += (string.IsNullOrEmpty(Natureza) ? "1" : ",1");

            if (semGranul)
                Natureza += (string.IsNullOrEmpty(Natureza) ? "0" : ",0");

            // With no nature flag set, this throws before the query's SQL is touched.
            if (string.IsNullOrEmpty(Natureza))
                throw new System.ArgumentException("Necessário requisitar uma Natureza!");

            Natureza = "IN (" + Natureza + ")";

            // micronutrientes keeps products with no N, PCNA or K. fonteN then assigns rather than
            // appends, so it replaces that condition. fonteP and fonteK append further conditions.
            // For example, fonteN with fonteK requires N > 0 AND K > 0. micronutrientes with
            // fonteP asks for a zero sum and PCNA > 0 together, which returns no rows.
            string AndFonte = "";
            if (micronutrientes)
                AndFonte = @" AND (COALESCE(COM.N,0) + COALESCE(COM.PCNA,0) + COALESCE(COM.K,0) = 0) ";

            if (fonteN)
                AndFonte = @" AND COALESCE(COM.N, 0) > 0 ";

            if (fonteP)
                AndFonte += @" AND COALESCE(COM.PCNA, 0) > 0 ";

            if (fonteK)
                AndFonte += @" AND COALESCE(COM.K, 0) > 0 ";

            // Missing MATERIAPRIMA or ATIVO values count as 1, so such products are included. The
            // inner join to COMPOSICAOPRODUTOFORMULADOR drops products with no composition row.
            // Nutrient columns missing from a composition row come back as 0. Only the line ID is
            // a parameter; the nature and nutrient fragments are built from fixed literals above.
            string SQL = @"SELECT PRO.IDPRODUTO AS IDPRODUTO,
                                   PRO.CODIGO AS CODIGO,
                                   PRO.DESCRICAO AS DESCRICAO,
                                   PRO.CHAVEERP AS CHAVEERP,
                                   LP.IDLINHAPRODUTO AS IDLINHAPRODUTO,
                                   LP.DESCRICAO AS LINHAPRODUTO,
                                   LP.CODIGO AS LINHAPRODUTO_CODIGO,
                                   COALESCE(COM.N, 0) AS N,
                                   COALESCE(COM.PCNA, 0) AS PCNA,
                                   COALESCE(COM.K, 0) AS K,
                                   COALESCE(COM.ZN, 0) AS ZN,
                                   COALESCE(COM.B, 0) AS B,
                                   COALESCE(COM.CA, 0) AS CA,
                                   COALESCE(COM.S, 0) AS S,
                                   COALESCE(COM.MO, 0) AS MO,
                                   COALESCE(COM.MN, 0) AS MN,
                                   COALESCE(COM.CU, 0) AS CU,
                                   COALESCE(COM.PTOT, 0) AS PTOT,
                                   COALESCE(COM.PH2O, 0) AS PH2O,
                                   COALESCE(COM.PACD, 0) AS PACD,
                                   COALESCE(COM.MG, 0) AS MG,
                                   COALESCE(COM.SI, 0) AS SI
                              FROM PRODUTO PRO
                             INNER JOIN LINHAPRODUTO LP ON LP.IDLINHAPRODUTO = PRO.IDLINHAPRODUTO
                             INNER JOIN COMPOSICAOPRODUTOFORMULADOR COM ON COM.IDPRODUTO = PRO.IDPRODUTO
                             WHERE COALESCE(PRO.MATERIAPRIMA, 1) = 1
                               AND COALESCE(PRO.ATIVO, 1) = 1 
                               AND PRO.NATUREZAFISICA " + Natureza + @"
                               " + AndFonte + @"
                               AND LP.IDLINHAPRODUTO = @IDLINHAPRODUTO
                             ORDER BY PRO.DESCRICAO";
            oSQL.SQL = SQL;
            oSQL.ParamByName["IDLINHAPRODUTO"] = IDLinhaProduto;
        }

        /// <summary>
        /// Runs the same prepared query synchronously. An empty nature selection surfaces as the
        /// ArgumentException from the helper.
        /// </summary>
        public List<MateriaPrima> GetMateriaPrimaFormulador(long IDLinhaProduto, bool granulados, bool farelados, bool semGranul, bool fonteN, bool fonteP, bool fonteK, bool micronutrientes)
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetMateriaPrimaFormulador(oSQL, IDLinhaProduto, granulados, farelados, semGranul, fonteN, fonteP, fonteK, micronutrientes);
                return oSQL.Open<MateriaPrima>();
            }
        }

        public async Task<List<MateriaPrima>> GetMateriaPrimaFormuladorAsync(long IDLinhaProduto, bool granulados, bool farelados, bool semGranul, bool fonteN, bool fonteP, bool fonteK, bool micronutrientes)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetMateriaPrimaFormulador(oSQL, IDLinhaProduto, granulados, farelados, semGranul, fonteN, fonteP, fonteK, micronutrientes);
                return await oSQL.OpenAsync<MateriaPrima>();
            }
        }
    
        /// <summary>
        /// The product's price in force on the date (PRECOPRODUTO); null when it has none.
        /// </summary>
        public decimal? GetPrecoVigente(long IDProduto, DateTime Data)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Compares calendar dates only, so times on the stored dates or on Data do not
                // matter. A null DATAFINAL means the price has no end. When several periods cover
                // the date, the one with the latest DATAINICIAL is chosen and LIMIT 1 keeps only
                // that row.
                oSQL.SQL = @"SELECT VALOR
                               FROM PRECOPRODUTO
                              WHERE IDPRODUTO = @IDPRODUTO
                                AND DATE(DATAINICIAL) <= DATE(@DATA)
                                AND (DATAFINAL IS NULL OR DATE(DATAFINAL) >= DATE(@DATA))
                              ORDER BY DATAINICIAL DESC
                              LIMIT 1";
                oSQL.ParamByName["IDPRODUTO"] = IDProduto;
                oSQL.ParamByName["DATA"] = Data;
                return oSQL.OpenFirstOrDefault<decimal?>();
            }
        }
    }
}
