/*
 * Lists, per partner, the latest analysis of each active, non-eliminated local whose type-5 or
 * type-6 result passes the query's thresholds. The latest analysis is taken as the highest
 * IDANALISE for each local, not the most recent date. Only type-5 results below 500 and type-6
 * results below 300 are kept. Each group on partner, name, address and analysis date uses
 * GROUP_CONCAT to put the type-5 value into CCS and the type-6 value into CBT, with both values
 * cast to integers. When only one type passes its threshold, the other column is null. For
 * example, a type-5 result of 420 with a type-6 result of 350 gives CCS 420 and CBT null. Rows are
 * ordered by partner name.
 */
using com.pelnedex.crm.domain.leite;
using System.Collections.Generic;

namespace com.pelnedex.crm.arquitetura.repository.leite
{
    public class QualidadeLeiteRepository : Repository
    {
        private static QualidadeLeiteRepository _Instance;

        public static QualidadeLeiteRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new QualidadeLeiteRepository();
                }
                return _Instance;
            }
        }

        public List<QualidadeLeite> findQualideLeite()
        {
            return this.Select<QualidadeLeite>(@"SELECT P.IDPARCEIRO, 
                                                      P.NOME,
                                                      L.ENDERECO,
                                                      A2.DATAANALISE,
                                                     GROUP_CONCAT(CASE WHEN TA.IDTIPOANALISE = 5 THEN CAST(RA.RESULTADO AS INT) END) AS CCS,
                                                     GROUP_CONCAT(CASE WHEN TA.IDTIPOANALISE = 6 THEN CAST(RA.RESULTADO AS INT) END) AS CBT
                                                 FROM RESULTADOANALISE RA
                                                INNER JOIN TIPOANALISE TA ON (TA.IDTIPOANALISE = RA.IDTIPOANALISE)
                                                INNER JOIN (SELECT IDLOCAL, MAX(IDANALISE) AS IDANALISE FROM ANALISE GROUP BY IDLOCAL) A ON A.IDANALISE = RA.IDANALISE
                                                INNER JOIN ANALISE A2 ON A2.IDANALISE = A.IDANALISE
                                                INNER JOIN LOCAL L ON (A.IDLOCAL = L.IDLOCAL)
                                                INNER JOIN PARCEIRO P ON (P.IDPARCEIRO = L.IDPARCEIRO)
                                                WHERE TA.IDTIPOANALISE IN (5,6) 
                                                  AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                  AND (RA.IDRESULTADOANALISE IN (SELECT IDRESULTADOANALISE FROM RESULTADOANALISE WHERE IDTIPOANALISE = 5 AND RESULTADO < 500)
                                                   OR RA.IDRESULTADOANALISE IN (SELECT IDRESULTADOANALISE FROM RESULTADOANALISE WHERE IDTIPOANALISE = 6 AND RESULTADO < 300))
                                                GROUP BY 1, 2, 3, 4
                                                ORDER BY P.NOME ASC");
        }
    }
}
