/*
 * Finds, for the map of last visits, each visible user's most recent visit that has a position,
 * and returns it as ContainerMapaUltimoAtendimentoItem rows. A single SQL statement does the work
 * in three steps. It first builds the user set from the current user id, then ranks those users'
 * visits by start date and time and keeps rank 1, and finally attaches the user's image. Position,
 * city and state fall back from the visit's own values to its place or to the partner's default
 * place. The class keeps no state of its own: the transaction and controller reach AbstractDAO
 * through the constructor.
 */
using System.Collections.Generic;
using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.container.MapaUltimoAtendimento;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Data access for map items: the generic argument fixes the row type that AbstractDAO works
    /// with, and GetListUltimosAtendimentos is the query this class adds.
    /// </summary>
    public class ContainerMapaUltimoAtendimentoItemDAO : AbstractDAO<ContainerMapaUltimoAtendimentoItem>
    {
        /// <summary>
        /// Both arguments default to null and go unchanged to the AbstractDAO constructor;
        /// TransactionDB is later handed to SQLQueryNewInstance for the query.
        /// </summary>
        public ContainerMapaUltimoAtendimentoItemDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

         /// <summary>
         /// Returns at most one row per active user: the current user and those returned by
         /// SP_USUARIOHIERARQUIA for that user. Each row holds that user's latest visit that has a
         /// usable position.
         /// </summary>
         public List<ContainerMapaUltimoAtendimentoItem> GetListUltimosAtendimentos()
        {
            // The using block disposes the query after Open has returned its list. In the SQL, the
            // position filter runs before ROW_NUMBER, so a later visit with no coordinates on
            // either the visit or its LOCAL never outranks an earlier positioned one. Latitude,
            // longitude and altitude each fall back separately to LOCAL when the visit's value is
            // null or empty. City and UF come from the visit's LOCAL, else from the partner's
            // default LOCAL. AMBIENTE is 'AND' for an IDATENDIMENTO below 1, such as 0 or -5, and
            // 'WEB' for 1 and up.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // USERS treats a null ATIVO as active. The left join plus the IS NOT NULL test
                // keeps the current user even when the hierarchy function does not list them.
                oSQL.SQL = @"

                    WITH USERS AS (
                                    SELECT DISTINCT U.IDUSUARIO, U.NOME
                                                         FROM USUARIO U
                                                         LEFT JOIN SP_USUARIOHIERARQUIA(@IDUSUARIO) UH ON UH.IDUSUARIO = U.IDUSUARIO
                                                        WHERE COALESCE(U.ATIVO, 1) = 1
                                                          AND (U.IDUSUARIO = @IDUSUARIO OR UH.IDUSUARIO IS NOT NULL)
                                                        GROUP BY U.IDUSUARIO, 
                                                                 U.NOME
                                                        ORDER BY U.NOME),
                        ATENDIMENTOPORUSUARIO AS (
                                    SELECT A.* FROM (
                                          SELECT ATE.IDUSUARIO,U.NOME AS USUARIO,
                                                        	   ATE.IDATENDIMENTO,
                                                        	   ATE.IDTIPODEATENDIMENTO,
                                                        	   TATE.DESCRICAO AS TIPOATENDIMENTO,
                                                        	   P.IDPARCEIRO,
                                                        	   P.NOME AS PARCEIRO,
                                                        	  CASE WHEN CATE.DESCRICAO IS NULL
						                                           THEN CPP.DESCRICAO 
						                                           ELSE CATE.DESCRICAO 
						                                         END AS CIDADE,
						                                      CASE WHEN UFATE.SIGLA IS NULL
						                                           THEN UFPP.SIGLA 
						                                           ELSE UFATE.SIGLA 
						                                       END AS UF,
						                                     CASE WHEN ATE.LONGITUDE IS NULL OR ATE.LONGITUDE = ''
						                                           THEN LATE.LONGITUDE 
						                                           ELSE ATE.LONGITUDE 
						                                         END AS LONGITUDE,
						                                      CASE WHEN ATE.LATITUDE IS NULL  OR ATE.LATITUDE  = ''
						                                           THEN LATE.LATITUDE 
						                                           ELSE ATE.LATITUDE 
						                                       END AS LATITUDE,
						                                       CASE WHEN ATE.ALTITUDE  IS NULL  OR ATE.ALTITUDE  = ''
						                                           THEN LATE.ALTITUDE  
						                                           ELSE ATE.ALTITUDE  
						                                       END AS ALTITUDE,
						                                       TO_CHAR(ATE.DATAINICIO,'dd/MM/yyyy') || ' ' || ATE.HORAINICIO AS DATAINICIO,
                                        					   TO_CHAR(ATE.DATAFIM,'dd/MM/yyyy') || ' ' || ATE.HORAFIM AS DATAFIM,
                                        					   ROW_NUMBER() OVER(PARTITION BY ATE.IDUSUARIO ORDER BY ATE.DATAINICIO DESC, ATE.HORAINICIO DESC) AS RN,
                                        					   ATE.DATAINICIO AS DI,
                                        					   ATE.HORAINICIO AS HI,
                                                               CASE WHEN ATE.IDATENDIMENTO < 1
						                                           THEN 'AND'  
						                                           ELSE 'WEB' 
						                                       END AS AMBIENTE
                                                        	   FROM ATENDIMENTO  ATE
                                                        LEFT JOIN LOCAL LATE ON LATE.IDLOCAL = ATE.IDLOCAL 
                                                        INNER JOIN PARCEIRO P ON P.IDPARCEIRO = ATE.IDPARCEIRO 
                                                        INNER JOIN (SELECT * FROM USERS)  U ON ATE.IDUSUARIO = U.IDUSUARIO 
					                                    LEFT JOIN CIDADE CATE ON LATE.IDCIDADE = CATE.IDCIDADE
					                                    LEFT JOIN UNIDADEFEDERATIVA UFATE ON CATE.IDUNIDADEFEDERATIVA = UFATE.IDUNIDADEFEDERATIVA
					                                    LEFT JOIN LOCAL LPP ON P.IDLOCALPADRAO = LPP.IDLOCAL
					                                    LEFT JOIN CIDADE CPP ON LPP.IDCIDADE = CPP.IDCIDADE
					                                    LEFT JOIN UNIDADEFEDERATIVA UFPP ON CPP.IDUNIDADEFEDERATIVA = UFPP.IDUNIDADEFEDERATIVA
                                                        LEFT JOIN TIPODEATENDIMENTO TATE ON TATE.IDTIPODEATENDIMENTO = ATE.IDTIPODEATENDIMENTO 
                                                        WHERE (ATE.LATITUDE IS NOT NULL AND ATE.LATITUDE <> '' AND ATE.LONGITUDE IS NOT NULL AND ATE.LONGITUDE  <> '' ) OR(LATE.LONGITUDE IS NOT NULL AND LATE.LONGITUDE <>'' AND LATE.LATITUDE IS NOT NULL AND LATE.LONGITUDE <>'')
                                                        ORDER BY ATE.DATAINICIO DESC, ATE.HORAINICIO ASC)   AS A WHERE A.RN = 1)                                                    
                                                        SELECT ATPU.*,IUP.IMAGEM AS IMAGEM  FROM ATENDIMENTOPORUSUARIO ATPU
                                                        LEFT JOIN IMAGEMUSUARIOPARCEIRO IUP ON IUP.IDUSUARIO = ATPU.IDUSUARIO AND IUP.IDPARCEIRO IS NULL
														ORDER BY ATPU.DI DESC, ATPU.HI ASC";

                // One parameter is both the hierarchy root and the user included directly.
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;

                // Open maps each row onto ContainerMapaUltimoAtendimentoItem, with rows ordered
                // newest start date first. DATAINICIO and DATAFIM arrive as text, a dd/MM/yyyy
                // date followed by the stored hour, while DI and HI keep the raw values used for
                // ordering.
                return oSQL.Open<ContainerMapaUltimoAtendimentoItem>();
            }
        }
    }
}
