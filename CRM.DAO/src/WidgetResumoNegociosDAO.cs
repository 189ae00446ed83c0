/*
 * Builds a per-consultant business summary for a user's hierarchy in one SQL query. Four UNION ALL
 * branches each fill one measure with zeros elsewhere: cultivable area, purchase potential,
 * planned input value and invoice sales. An outer GROUP BY sums them into one row per user. The
 * optional harvest IDs filter only the potential, planned and sales branches. The query runs in
 * the DAO's transaction with logging on.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using System;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class WidgetResumoNegociosDAO : AbstractDAO<ContainerWidgetResumoNegocios>
    {

        /// <summary>
        /// A null or empty Safras array means no harvest filter.
        /// </summary>
        public List<ContainerWidgetResumoNegocios> GetDados(long IDUsuario, long[] Safras)
        {

            String whereSafraRecomendacao = "";
            String whereSafraVenda = "";
            if (Safras != null && Safras.Length > 0)
            {
                // The IDs are longs joined straight into SQL text, e.g. [7, 9] becomes " AND
                // PI.IDSAFRA IN (7, 9)". The filter goes into LEFT JOIN ON clauses, so users
                // without matches still get a row, which COALESCE turns into zero.
                whereSafraRecomendacao = $" AND PI.IDSAFRA IN ({string.Join(", ", Safras)})";
                whereSafraVenda = $" AND LNF.IDSAFRA IN ({string.Join(", ", Safras)})";
            }

            // The query joins this DAO's TransactionDB with logging enabled, and the using block
            // disposes it after Open.
            using (var SQLCamposSoltator = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {

                // GROUP BY 1,2 groups on IDUSUARIO and CONSULTOR. Example: user 10 has area rows
                // 100 and 50 and a potential row of 30, giving (10, name, 150, 30, 0, 0). The area
                // branch counts only properties with a possession whose sale date is missing,
                // today or later, or a lease not yet ended. Because it inner-joins partners, users
                // without partners get area only as zero.
                SQLCamposSoltator.SQL = $@"SELECT IDUSUARIO, 
								CONSULTOR,
								SUM(COALESCE(AREACULTIVAVEL,0)) AS AREACULTIVAVEL,
								SUM(COALESCE(POTENCIAL,0)) AS POTENCIAL,
								SUM(COALESCE(INSUMOPLANEJADO,0)) AS INSUMOPLANEJADO,
								SUM(COALESCE(VENDAS,0)) AS VENDAS
								FROM (
									-- AREA CULTIVAVEL
									WITH PARCEIROS_HIH AS (
									   SELECT DISTINCT PARC.IDUSUARIO, 
											  PARC.IDPARCEIRO,
											  LOCAL.IDLOCAL
										 FROM SP_PARCEIROPORUSUARIOHIERARQUIA(@IDUSUARIO) PARC
										   INNER JOIN LOCAL ON (PARC.IDPARCEIRO = LOCAL.IDPARCEIRO)
									)

									SELECT U.IDUSUARIO, U.NOME AS CONSULTOR,
										VI.AREACULTIVAVEL AS AREACULTIVAVEL,
										0 AS POTENCIAL,
										0 AS INSUMOPLANEJADO,
										0 AS VENDAS
									FROM USUARIO U
									  INNER JOIN PARCEIROS_HIH ON (U.IDUSUARIO = PARCEIROS_HIH.IDUSUARIO)
										LEFT JOIN VINCULOIMOBILIARIO VI ON PARCEIROS_HIH.IDLOCAL = VI.IDLOCAL
										LEFT JOIN POSSE P ON P.IDPOSSE = VI.IDVINCULOIMOBILIARIO 
											AND (P.DATAVENDA IS NULL OR P.DATAVENDA >= CURRENT_DATE)
										LEFT JOIN ARRENDAMENTO A ON A.IDARRENDAMENTO = VI.IDVINCULOIMOBILIARIO 
											AND (A.DATATERMINO IS NULL OR A.DATATERMINO >= CURRENT_DATE)
									WHERE U.IDUSUARIO IN (SELECT IDUSUARIO FROM SP_PARCEIROPORUSUARIOHIERARQUIA(@IDUSUARIO))
										AND (P.IDPOSSE IS NOT NULL OR A.IDARRENDAMENTO IS NOT NULL)

									UNION ALL
									-- POTENCIAL DE COMPRA
									SELECT U.IDUSUARIO, U.NOME AS CONSULTOR,
												0 AS AREACULTIVAVEL,
												PI.POTENCIALDECOMPRATOTAL AS POTENCIAL,
												0 AS INSUMOPLANEJADO,
												0 AS VENDAS
												FROM USUARIO U
													LEFT JOIN PLANODEINSUMO PI ON U.IDUSUARIO = PI.IDUSUARIOCADASTRO {whereSafraRecomendacao}
												WHERE U.IDUSUARIO IN (SELECT IDUSUARIO FROM SP_PARCEIROPORUSUARIOHIERARQUIA(@IDUSUARIO))
									UNION ALL
									-- VALOR TOTAL INSUMO PLANEJADO
									SELECT U.IDUSUARIO, U.NOME AS CONSULTOR,
												0 AS AREACULTIVAVEL,
												0 AS POTENCIAL,
												IP.VALORTOTAL AS INSUMOPLANEJADO,
												0 AS VENDAS
												FROM USUARIO U
													LEFT JOIN PLANODEINSUMO PI ON U.IDUSUARIO = PI.IDUSUARIOCADASTRO {whereSafraRecomendacao}
													LEFT JOIN INSUMOPLANEJADO IP ON PI.IDPLANODEINSUMO = IP.IDPLANODEINSUMO
												WHERE U.IDUSUARIO IN (SELECT IDUSUARIO FROM SP_PARCEIROPORUSUARIOHIERARQUIA(@IDUSUARIO))
									UNION ALL
									-- VALOR TOTAL LOCAL NOTA FISCAL
									SELECT U.IDUSUARIO, U.NOME AS CONSULTOR,
												0 AS AREACULTIVAVEL,
												0 AS POTENCIAL,
												0 AS INSUMOPLANEJADO,
													LNF.VALOR AS VENDAS
												FROM USUARIO U
													LEFT JOIN USUARIOPARCEIRO UP ON U.IDUSUARIO = UP.IDUSUARIO
													LEFT JOIN LOCALNOTAFISCAL LNF ON LNF.IDPARCEIROVENDEDOR = UP.IDPARCEIRO {whereSafraVenda}
												WHERE U.IDUSUARIO IN (SELECT IDUSUARIO FROM SP_PARCEIROPORUSUARIOHIERARQUIA(@IDUSUARIO))
								) CONSULTA
								GROUP BY 1,2";

                // One value serves all four hierarchy function calls in the query.
                SQLCamposSoltator.ParamByName["IDUSUARIO"] = IDUsuario;
                return SQLCamposSoltator.Open<ContainerWidgetResumoNegocios> ();
            }
        }
    }
}
