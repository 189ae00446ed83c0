/*
 * Lists the questionnaires a partner has for the signed-in user, as one SQL statement run through
 * the query helper and mapped to Questionario objects. GetListPorParceiroAsync builds the query as
 * two parts joined by UNION ALL. The first part finds questionnaires still to be applied, and the
 * second finds those already applied on visits by this user to this partner. It then wraps both
 * parts to add the OBRIGATORIO flag and fills the parameters from the session context. The query
 * object is created on the TransactionDB given to the method, and the user and date come from
 * Contexto.Instance when the method runs.
 */
#region Imports
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using Microsoft.Extensions.Caching.Memory;
#endregion

namespace CRM.DAO.dao {
    /// <summary>
    /// Data access for questionnaires applied during visits to a business partner.
    /// </summary>
    public class QuestionarioDAO : AbstractDAO<Questionario> {

        /// <summary>
        /// Both arguments default to null and go unchanged to the AbstractDAO base constructor, so
        /// new QuestionarioDAO() passes two nulls. GetListPorParceiroAsync later hands
        /// TransactionDB to SQLQueryNewInstance, so the query runs on whatever transaction the
        /// caller supplied here. The constructor has no body and does no checks of its own.
        /// </summary>
        public QuestionarioDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        { }

        /// <summary>
        /// Lists, for one partner and the signed-in user, questionnaires still to be applied
        /// (PENDENTE = 1) and those already applied (PENDENTE = 0). The query has no ORDER BY, so
        /// row order is not fixed.
        /// </summary>
        public async Task<List<Questionario>> GetListPorParceiroAsync(long IDParceiro) {

            // The await is inside the using block, so the query object is disposed only after the
            // rows have been read.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
              // The pending part keeps questionnaires valid on @DATA whose user and partner
              // assignments match one of five cases. Case one is a user-tab row plus a partner row
              // naming this user. Case two is no user-tab row plus a partner row naming this user.
              // Case three is a user-tab row plus a partner row with no user. Case four is a
              // user-tab row and no partner row at all. Case five is no row in either assignment
              // table.
              oSQL.SQL = @"WITH QUSR AS (SELECT DISTINCT QU.IDQUESTIONARIO,              
                                                      QU.IDUSUARIO
                                                 FROM QUESTIONARIOUSUARIO QU
                                                 WHERE QU.IDUSUARIO = @IDUSUARIO
                                                   AND Date(QU.DATAINICIOVIGENCIA) <= @DATA
                                                   AND (Date(QU.DATAFIMVIGENCIA) >= @DATA OR QU.DATAFIMVIGENCIA IS NULL)
                                 
                                                   AND QU.IDQUESTIONARIO NOT IN (SELECT IDQUESTIONARIO 
                                                                                   FROM QUESTIONARIOPARCEIRO 
                                                                                  WHERE IDPARCEIRO <> @IDPARCEIRO)),
                                      QPAR AS (SELECT DISTINCT QP.IDQUESTIONARIO,
                                                      QP.IDUSUARIO
                                                FROM QUESTIONARIOPARCEIRO QP
                                               WHERE QP.IDPARCEIRO = @IDPARCEIRO
                                                 AND (IDUSUARIO = @IDUSUARIO OR IDUSUARIO IS NULL)
                                                 AND Date(QP.DATAINICIOVIGENCIA) <= @DATA
                                                 AND (Date(QP.DATAFIMVIGENCIA) >= @DATA OR QP.DATAFIMVIGENCIA IS NULL))                   
                                                    
                                 SELECT DISTINCT
                                        0 AS IDQUESTIONARIOAPLICADO,
                                        Q.IDQUESTIONARIO,
                                        Q.DESCRICAO,
                                        Q.DATAINICIOVIGENCIA,
                                        Q.DATAFIMVIGENCIA, 
                                        Q.DATACADASTRO,
                                        1 AS PENDENTE                                        
                                 
                                 FROM QUESTIONARIO Q
                                 LEFT JOIN TALHAO TA ON COALESCE(Q.REQUERTALHAO, 0) = 1 AND
				                                 TA.IDTALHAO IN (SELECT T.IDTALHAO 
								                                 FROM TALHAO T
								                                 INNER JOIN ATENDIMENTO USING(IDATENDIMENTO) 
								                                 WHERE ATENDIMENTO.IDPARCEIRO = @IDPARCEIRO)
                                 LEFT JOIN SAFRA ON SAFRA.IDSAFRA = TA.IDSAFRA
                                 LEFT JOIN VARIEDADE ON TA.IDVARIEDADE = VARIEDADE.IDVARIEDADE
                                 LEFT JOIN PRODUTO ON PRODUTO.IDPRODUTO = VARIEDADE.IDPRODUTO
                                 LEFT JOIN LOCAL LC ON COALESCE(Q.REQUERLOCAL, 0) = 1 AND
                                                 LC.IDLOCAL IN (SELECT LOC.IDLOCAL
                                                                 FROM LOCAL LOC 
                                                                INNER JOIN SP_LOCALPORUSUARIO(@IDUSUARIO) LP ON LP.IDLOCAL = LOC.IDLOCAL
                                                                 LEFT JOIN REGIAOLOCAL RL ON RL.IDLOCAL = LOC.IDLOCAL
                                                                                         AND @DATA BETWEEN RL.DATAINICIOVIGENCIA AND COALESCE(RL.DATAFIMVIGENCIA, @DATA)
                                                                 WHERE COALESCE(LOC.ATIVO, 1) = 1 
                                                                  AND LOC.IDPARCEIRO = @IDPARCEIRO)
                                 
                                 LEFT JOIN PROPRIEDADE PR ON COALESCE(Q.REQUERPROPRIEDADE, 0) = 1 AND
                                                 PR.IDPROPRIEDADE IN (SELECT DISTINCT PROPRIEDADE.IDPROPRIEDADE
                                                                        FROM SP_LOCALPARCEIROGRUPOPORUSUARIO(@IDUSUARIO) SP
                                                                        INNER JOIN PARCEIRO ON SP.IDPARCEIRO = PARCEIRO.IDPARCEIRO 
                                                                        INNER JOIN LOCAL ON SP.IDLOCAL = LOCAL.IDLOCAL
                                                                        INNER JOIN VINCULOIMOBILIARIO ON (SP.IDLOCAL = VINCULOIMOBILIARIO.IDLOCAL)
                                                                             INNER JOIN PROPRIEDADE ON (VINCULOIMOBILIARIO.IDPROPRIEDADE = PROPRIEDADE.IDPROPRIEDADE)
                                                                             INNER JOIN UNIDADEDEMEDIDA UM ON (UM.IDUNIDADEDEMEDIDA = PROPRIEDADE.IDUNIDADEDEMEDIDA)
                                                                             INNER JOIN CIDADE ON (CIDADE.IDCIDADE = PROPRIEDADE.IDCIDADE)
                                                                             INNER JOIN UNIDADEFEDERATIVA UF ON (CIDADE.IDUNIDADEFEDERATIVA = UF.IDUNIDADEFEDERATIVA)
                                                                                LEFT JOIN POSSE ON (POSSE.IDPOSSE = VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO AND (POSSE.DATAVENDA IS NULL OR POSSE.DATAVENDA >= @DATA ))
                                                                             LEFT JOIN ARRENDAMENTO ON (ARRENDAMENTO.IDARRENDAMENTO = VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO AND (ARRENDAMENTO.DATATERMINO IS NULL OR ARRENDAMENTO.DATATERMINO >= @DATA ))
                                                                             WHERE  COALESCE(LOCAL.ATIVO, 1) = 1 AND COALESCE(LOCAL.ELIMINADO,0) = 0 AND (POSSE.IDPOSSE IS NOT NULL OR ARRENDAMENTO.IDARRENDAMENTO IS NOT NULL )
                                                                                    AND PROPRIEDADE.BLOQUEADO = 0
                                                                              AND PARCEIRO.IDPARCEIRO = @IDPARCEIRO)
                                 
                                 WHERE
                                   @DATA BETWEEN Date(Q.DATAINICIOVIGENCIA) AND Date(COALESCE(Q.DATAFIMVIGENCIA, @DATA))
                                 

                                   --USUARIOS
                                    AND (--COM USUARIO NA ABA USUARIO E COM USUARIO NA ABA PARCEIRO.
                                         (EXISTS(SELECT 1 FROM QUSR 
                                                 WHERE QUSR.IDQUESTIONARIO = Q.IDQUESTIONARIO
                                                   AND QUSR.IDUSUARIO IS NOT NULL)
                                            AND 
                                          EXISTS(SELECT 1 
                                                   FROM QPAR 
                                                 WHERE QPAR.IDQUESTIONARIO = Q.IDQUESTIONARIO
                                                   AND QPAR.IDUSUARIO IS NOT NULL)
                                          ) OR --SEM USUARIO NA ABA USUARIO E COM USUARIO NA PARCEIRO.
                                          (NOT EXISTS(SELECT 1 FROM QUSR WHERE QUSR.IDQUESTIONARIO = Q.IDQUESTIONARIO)
                                             AND
                                           EXISTS(SELECT 1 
                                                   FROM QPAR 
                                                  WHERE QPAR.IDQUESTIONARIO = Q.IDQUESTIONARIO
                                                    AND QPAR.IDUSUARIO IS NOT NULL)
                                          ) OR --COM USUARIO E SEM USUARIO NA ABA PARCEIRO
                                          (EXISTS (SELECT 1 
                                                    FROM QUSR 
                                                   WHERE QUSR.IDQUESTIONARIO = Q.IDQUESTIONARIO
                                                     AND QUSR.IDUSUARIO IS NOT NULL)
                                             AND 
                                           EXISTS (SELECT 1
                                                        FROM QPAR
                                                       WHERE QPAR.IDQUESTIONARIO = Q.IDQUESTIONARIO
                                                         AND QPAR.IDUSUARIO IS NULL)
                                         ) OR -- COM USUÁRIO NA ANA USUARIO E SEM PARCEIRO
                                         (EXISTS (SELECT 1 
                                                    FROM QUSR 
                                                   WHERE QUSR.IDQUESTIONARIO = Q.IDQUESTIONARIO)
                                             AND
                                          NOT EXISTS (SELECT 1
                                                        FROM QPAR
                                                       WHERE QPAR.IDQUESTIONARIO = Q.IDQUESTIONARIO)
                                    
                                         ) OR --SEM REGISTRO DE USUARIO E PARCEIRO
                                          NOT EXISTS (
                                           SELECT 1 FROM QUESTIONARIOUSUARIO WHERE IDQUESTIONARIO = Q.IDQUESTIONARIO
                                           UNION
                                           SELECT 1 FROM QUESTIONARIOPARCEIRO WHERE IDQUESTIONARIO = Q.IDQUESTIONARIO
                                          )
                                    )
                                 
                                   --GERAL
                                   AND NOT EXISTS (
                                            SELECT DISTINCT 1
                                            FROM QUESTIONARIOAPLICADO QA
                                            INNER JOIN ATENDIMENTO AT ON AT.IDATENDIMENTO = QA.IDATENDIMENTO
                                            LEFT JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = QA.IDVINCULOIMOBILIARIO
                                            LEFT JOIN PROPRIEDADE PR2 ON PR2.IDPROPRIEDADE = VI.IDPROPRIEDADE
                                            --LEFT JOIN TALHAO TA ON TA.IDTALHAO = QA.IDTALHAO
                                            WHERE QA.IDQUESTIONARIO = Q.IDQUESTIONARIO
                                              AND (
                                                     --POR PARCEIRO
                                                         COALESCE(Q.APLICARPORUSUARIO, 0) = 0
                                                     AND COALESCE(Q.REAPLICAR, 0) = 0
                                                     AND COALESCE(Q.REQUERLOCAL, 0) = 0
                                                     AND COALESCE(Q.REQUERPROPRIEDADE, 0) = 0
                                                     AND COALESCE(Q.REQUERTALHAO, 0) = 0
                                                        AND AT.IDPARCEIRO = @IDPARCEIRO
                                                     OR
                                                     (
                                                         --APLICAR POR USUARIO
                                                         (
                                                             (COALESCE(Q.APLICARPORUSUARIO, 0) = 0  AND AT.IDPARCEIRO = @IDPARCEIRO)
                                                             OR
                                                             (COALESCE(Q.APLICARPORUSUARIO, 0) = 0  AND AT.IDUSUARIO <> @IDUSUARIO)
                                                             OR (
                                                                AT.IDUSUARIO = @IDUSUARIO AND AT.IDPARCEIRO = @IDPARCEIRO
                                                             )
                                                         )
                                                         --REAPLICAR POR ATENDIMENTO
                                                         AND (
                                                             (COALESCE(Q.REAPLICAR, 0) = 0 AND AT.IDPARCEIRO = @IDPARCEIRO)
                                                             OR (
                                                                   --ATENDIMENTO
                                                                   AT.IDUSUARIO = @IDUSUARIO AND AT.IDPARCEIRO = @IDPARCEIRO AND Date(AT.DATAINICIO) = @DATA
                                                                )
                                                         )
                                                       --POR PROPRIEDADE
                                                         AND (
                                                             COALESCE(Q.REQUERPROPRIEDADE, 0) = 0
                                                                OR (
                                                                   --PROPRIEDADE
                                                                   PR2.IDPROPRIEDADE = PR.IDPROPRIEDADE
                                                               ) 
                                                         )
                                                         --POR LOCAL
                                                         AND (
                                                              COALESCE(Q.REQUERLOCAL, 0) = 0
                                                                 OR (
                                                                    QA.IDLOCAL = LC.IDLOCAL
                                                               )
                                                         )
                                                        --POR TALHAO
                                                         AND (
                                                              COALESCE(Q.REQUERTALHAO, 0) = 0
                                                                 OR (
                                                                    QA.IDTALHAO = TA.IDTALHAO
                                                               )
                                                         )
                                                     )
                                             )
                                   )
                                   AND (COALESCE(Q.REQUERPROPRIEDADE, 0) = 0 OR PR.IDPROPRIEDADE IS NOT NULL)
                                   AND (COALESCE(Q.REQUERLOCAL, 0) = 0 OR LC.IDLOCAL IS NOT NULL)
                                   AND (COALESCE(Q.REQUERTALHAO, 0) = 0 OR TA.IDTALHAO IS NOT NULL)
                                   AND (TA.IDSAFRA IS NULL OR
                                        TA.IDSAFRA IN (SELECT SQ.IDSAFRA
								                                 FROM SAFRAQUESTIONARIO SQ
								                                 WHERE @DATA BETWEEN SQ.DATAINICIOVIGENCIA AND COALESCE(SQ.DATAFIMVIGENCIA, @DATA) AND SQ.IDQUESTIONARIO = Q.IDQUESTIONARIO))                                 

                                     UNION ALL
                                         SELECT QA.IDQUESTIONARIOAPLICADO,
                                                Q.IDQUESTIONARIO,
                                                Q.DESCRICAO,
                                                NULL AS DATAINICIOVIGENCIA, 
                                                NULL AS DATAFIMVIGENCIA,
                                                A.DATAINICIO AS DATACADASTRO, 
                                                0 AS PENDENTE
                                             FROM QUESTIONARIOAPLICADO QA
                                     INNER JOIN QUESTIONARIO Q ON Q.IDQUESTIONARIO = QA.IDQUESTIONARIO
                                     INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = QA.IDATENDIMENTO
                                         LEFT JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = QA.IDVINCULOIMOBILIARIO
                                         LEFT JOIN PROPRIEDADE P ON P.IDPROPRIEDADE = VI.IDPROPRIEDADE
                                         LEFT JOIN LOCAL L ON L.IDLOCAL = QA.IDLOCAL
                                         LEFT JOIN TALHAO TAL ON TAL.IDTALHAO = QA.IDTALHAO
                                         LEFT JOIN SAFRA ON SAFRA.IDSAFRA = TAL.IDSAFRA
                                         LEFT JOIN VARIEDADE ON TAL.IDVARIEDADE = VARIEDADE.IDVARIEDADE
                                         LEFT JOIN PRODUTO ON PRODUTO.IDPRODUTO = VARIEDADE.IDPRODUTO
                                         WHERE (TAL.IDSAFRA IS NULL OR TAL.IDSAFRA IN (SELECT SQ.IDSAFRA
								                                 FROM SAFRAQUESTIONARIO SQ
								                                 WHERE @DATA BETWEEN SQ.DATAINICIOVIGENCIA AND COALESCE(SQ.DATAFIMVIGENCIA, @DATA) AND SQ.IDQUESTIONARIO = Q.IDQUESTIONARIO)) 
                                         AND A.IDPARCEIRO = @IDPARCEIRO
                                         AND A.IDUSUARIO = @IDUSUARIO";

              // Adds OBRIGATORIO, which is 0 when no service link is valid. Service-link validity
              // is checked against the database CURRENT_DATE, not @DATA. A questionnaire with
              // several valid service links appears once per link.
              oSQL.SQL = string.Format(string.Format(
                @"SELECT Q.*,
                                                   COALESCE(SQ.OBRIGATORIO, 0) AS OBRIGATORIO 
                                            FROM ({0}) AS Q
                                               LEFT JOIN SERVICOQUESTIONARIO SQ ON SQ.IDQUESTIONARIO = Q.IDQUESTIONARIO
                                                                               AND DATE(SQ.DATAINICIOVIGENCIA) <= CURRENT_DATE
                                                                               AND (DATE(SQ.DATAFIMVIGENCIA) >= CURRENT_DATE OR SQ.DATAFIMVIGENCIA IS NULL)", oSQL));
              // Every user check in the query, including the location and property lookups, uses
              // this session user.
              oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
              // The partner id is used in many places. It limits the QPAR assignments, the plots
              // (reached through visits), the locations, the properties, the applied-visit
              // exclusion and the applied part. In QUSR it also drops any questionnaire that is
              // assigned to another partner. For example, say questionnaire 7 has a user row for
              // this user and a partner row for partner 20. A call for partner 10 then finds no
              // QUSR or QPAR row for 7, so it fails the first four cases, and the fifth also fails
              // because rows exist. So 7 is not listed. The id is not checked, so an unknown
              // partner can still get unassigned questionnaires with no location, property or plot
              // requirement.
              oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
              // One value serves every validity check in the query. Visits are matched on the date
              // part of their start.
              oSQL.ParamByName["DATA"] = Contexto.Instance.DataHoraAtual.Date;
              // Each row becomes a Questionario, and an empty list comes back when nothing
              // matches. Pending rows have IDQUESTIONARIOAPLICADO 0, real validity dates and
              // PENDENTE 1. Applied rows have their own applied id, null validity dates, the visit
              // start as DATACADASTRO, and PENDENTE 0. The pending part uses DISTINCT over
              // questionnaire columns only, so several matching locations, properties or plots
              // collapse into one row. The applied part instead gives one row per applied record.
              // UNION ALL keeps both parts, so one questionnaire can be listed twice. For example,
              // with REAPLICAR = 1 and a visit on an earlier date, the visit does not block the
              // pending row, and the applied part also returns it.
              return await oSQL.OpenAsync<Questionario>();
            }
        }
    }
}
