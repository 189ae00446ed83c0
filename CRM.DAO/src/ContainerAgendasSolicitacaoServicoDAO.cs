/*
 * Reads calendar entries for one work station from three sources (service bookings, planned
 * absences and holidays) and returns each as a list of the same container type, so a caller can
 * merge them into one view. Each method opens a query on this DAO's transaction, binds the range
 * and IDs, and returns the mapped rows. The methods share no state besides the transaction, so
 * they can be called in any order. Absence and holiday rows are both given SITUACAO 7 and
 * DESCRICAO 'AUSENCIA'.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using System;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class ContainerAgendasSolicitacaoServicoDAO : AbstractDAO<ContainerAgendasSolicitacaoServico>
    {
        /// <summary>
        /// Both arguments are optional and are passed unchanged to the base class.
        /// </summary>
        public ContainerAgendasSolicitacaoServicoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        #region View

        /// <summary>
        /// Returns the bookings for one branch and work station. A booking is included only when
        /// its start or its end lies inside the range, with both bounds inclusive.
        /// </summary>
        public List<ContainerAgendasSolicitacaoServico> GetAgendaByIDFilialEIDPostoDeTrabalho(DateTime DataInicio, DateTime DataFinal, long IDFilial, long IDPostoDeTrabalho)
        {
            // The using block disposes the query once Open has returned its rows.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // The service CTE keeps only services whose request exists in SSSOLICITACAO.
                oSQL.SQL = $@"WITH TOTALSERVICO AS (
                                    SELECT 
                                        SE.IDSSSOLICITACAO, 
                                        SE.IDSSSERVICO, 
                                        SE.SITUACAO  
                                    FROM SSSERVICO SE
					                INNER JOIN SSSOLICITACAO SO ON SO.IDSSSOLICITACAO = SE.IDSSSOLICITACAO)
                                
                                SELECT DISTINCT
	                            A.IDAGENDA,
	                            S.IDSSSOLICITACAO,
	                            A.DESCRICAO,
	                            A.DATAHORAINICIO,
	                            A.DATAHORAFIM,
	                            (CASE 
								  	WHEN COUNT(DISTINCT TS.IDSSSERVICO) = COUNT(DISTINCT TSF.IDSSSERVICO) AND A.DATAHORAFIM < CURRENT_TIMESTAMP THEN 2
					                WHEN A.DATAHORAINICIO < CURRENT_TIMESTAMP AND A.DATAHORAFIM > CURRENT_TIMESTAMP AND S.SITUACAO NOT IN (2,5,7) THEN 3
					                WHEN A.DATAHORAFIM < CURRENT_TIMESTAMP AND S.SITUACAO NOT IN (2,5,7) THEN 6 
				                    ELSE S.SITUACAO END) AS SITUACAO,
	                            P.NOME AS PARCEIRODESCRICAO,
	                            L.DESCRICAO AS LOCALDESCRICAO,
	                            S.ENDERECO
                            FROM AGENDA A
                            INNER JOIN SSSOLICITACAO S ON S.IDSSSOLICITACAO = A.IDSSSOLICITACAO
                            INNER JOIN PARCEIRO P ON P.IDPARCEIRO = S.IDPARCEIRO
                            INNER JOIN LOCAL L ON L.IDLOCAL = A.IDLOCAL
							LEFT JOIN TOTALSERVICO TS ON TS.IDSSSOLICITACAO = S.IDSSSOLICITACAO
							LEFT JOIN TOTALSERVICO TSF ON TSF.IDSSSOLICITACAO = S.IDSSSOLICITACAO AND TSF.SITUACAO = 3
                            WHERE
	                            A.IDFILIAL = @IDFILIAL
	                            AND A.IDPOSTODETRABALHO = @IDPOSTODETRABALHO
                                AND ((A.DATAHORAFIM BETWEEN @DATAHORAINICIO AND @DATAHORAFIM) OR (A.DATAHORAINICIO BETWEEN @DATAHORAINICIO AND @DATAHORAFIM))
								GROUP BY A.IDAGENDA, S.IDSSSOLICITACAO, A.DATAHORAINICIO, A.DATAHORAFIM, P.NOME, L.DESCRICAO";

                // The names match the @ placeholders in the SQL above, and both range bounds are
                // compared inclusively.
                oSQL.ParamByName["IDPOSTODETRABALHO"] = IDPostoDeTrabalho;
                oSQL.ParamByName["DATAHORAINICIO"] = DataInicio;
                oSQL.ParamByName["DATAHORAFIM"] = DataFinal;
                oSQL.ParamByName["IDFILIAL"] = IDFilial;

                return oSQL.Open<ContainerAgendasSolicitacaoServico>();
            }
        }

        /// <summary>
        /// Planned absences are shaped like bookings so the calendar can merge them. The reason
        /// goes into PARCEIRODESCRICAO, and every row gets SITUACAO 7 and DESCRICAO 'AUSENCIA'.
        /// </summary>
        public List<ContainerAgendasSolicitacaoServico> GetAusenciasPrevistasByIDPostoDeTrabalho(DateTime DataInicio, DateTime DataFinal, long IDPostoDeTrabalho)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // The third OR matches an absence that starts before the range and ends after it.
                // Neither endpoint lies inside the range in that case, so the two BETWEEN tests
                // alone would miss it.
                oSQL.SQL = $@"
                                SELECT DISTINCT
	                            A.MOTIVO AS PARCEIRODESCRICAO,
	                            A.DATAINICIOVIGENCIA AS DATAHORAINICIO,
	                            A.DATAFIMVIGENCIA AS DATAHORAFIM,
                                7 AS SITUACAO,
                                'AUSENCIA' AS DESCRICAO
                            FROM AUSENCIASPREVISTASPOSTODETRABALHO A
                            WHERE
	                            A.IDPOSTODETRABALHO = @IDPOSTODETRABALHO
                                AND ((A.DATAFIMVIGENCIA BETWEEN @DATAHORAINICIO AND @DATAHORAFIM) OR (A.DATAINICIOVIGENCIA BETWEEN @DATAHORAINICIO AND @DATAHORAFIM) OR (A.DATAINICIOVIGENCIA < @DATAHORAINICIO AND A.DATAFIMVIGENCIA > @DATAHORAFIM))";

                oSQL.ParamByName["IDPOSTODETRABALHO"] = IDPostoDeTrabalho;
                oSQL.ParamByName["DATAHORAINICIO"] = DataInicio;
                oSQL.ParamByName["DATAHORAFIM"] = DataFinal;

                return oSQL.Open<ContainerAgendasSolicitacaoServico>();
            }
        }



        /// <summary>
        /// Returns holidays for the work station. It uses the shifts linked to the given branch and
        /// also the shifts with no branch link at all.
        /// </summary>
        public List<ContainerAgendasSolicitacaoServico> GetFeriadosByIDPostoDeTrabalhoOuIDFilial(DateTime DataInicio, DateTime DataFinal, long IDPostoDeTrabalho, long IDFilial)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // Holidays with a fixed day are built from CF.DIA_MES plus a year and parsed as
                // DD/MM/YYYY. The year of DataInicio is tried first. If that date falls before the
                // start of the range, the year of DataFinal is used instead. Take a range from
                // late December into mid January: a holiday on the first of January gets the start
                // year, falls before the range, and so moves to the next year, which lands inside
                // it. The years are put into the SQL text, while the bounds are bound as
                // parameters.
                string dataFeriadoFixo = $"(CASE WHEN TO_DATE(CF.DIA_MES || '/{DataInicio.Year}' , 'DD/MM/YYYY') < @DATAHORAINICIO THEN TO_DATE(CF.DIA_MES || '/{DataFinal.Year}' , 'DD/MM/YYYY') ELSE TO_DATE(CF.DIA_MES || '/{DataInicio.Year}' , 'DD/MM/YYYY') END)";
                // When DIA_FIXO is 0, the stored DATAFERIADO is used as is. The end column is that
                // day truncated to midnight plus 23:59:59, so each holiday covers a whole day. The
                // WHERE repeats the same date expression, so only holidays that start inside the
                // range are returned. The validity checks on the shift, its station link, its
                // branch link and the calendar compare against CURRENT_DATE, not against the
                // requested range. A shift that has branch links but none for IDFILIAL is dropped.
                oSQL.SQL = $@"
                                SELECT DISTINCT
	                            CF.DESCRICAO AS PARCEIRODESCRICAO,
	                            CASE WHEN CF.DIA_FIXO = 0 THEN CF.DATAFERIADO ELSE {dataFeriadoFixo} END AS DATAHORAINICIO,
								CASE WHEN CF.DIA_FIXO = 0 THEN DATE_TRUNC('DAY', CF.DATAFERIADO) + '23:59:59' ELSE DATE_TRUNC('DAY', {dataFeriadoFixo}) + '23:59:59' END AS DATAHORAFIM,
                                7 AS SITUACAO,
                                'AUSENCIA' AS DESCRICAO
                            FROM JORNADADETRABALHOFERIADO JTF
                            INNER JOIN CALENDARIOFERIADO CF ON CF.IDCALENDARIOFERIADO = JTF.IDCALENDARIOFERIADO
                            INNER JOIN CALENDARIO C ON C.IDCALENDARIO = CF.IDCALENDARIO
                            INNER JOIN JORNADADETRABALHOPOSTOSDETRABALHO JTPT ON JTPT.IDJORNADADETRABALHO = JTF.IDJORNADADETRABALHO
                            LEFT JOIN JORNADADETRABALHOFILIAL JTFL ON JTFL.IDJORNADADETRABALHO = JTF.IDJORNADADETRABALHO
                            WHERE
                                (((CASE WHEN CF.DIA_FIXO = 0 THEN CF.DATAFERIADO ELSE {dataFeriadoFixo} END) BETWEEN @DATAHORAINICIO AND @DATAHORAFIM))
                                AND (CURRENT_DATE BETWEEN DATE(JTF.DATAINICIOVIGENCIA) AND COALESCE(DATE(JTF.DATAFIMVIGENCIA), CURRENT_DATE))
                                AND (CURRENT_DATE BETWEEN DATE(JTPT.DATAINICIOVIGENCIA) AND COALESCE(DATE(JTPT.DATAFIMVIGENCIA), CURRENT_DATE))
                                AND (CURRENT_DATE BETWEEN DATE(JTFL.DATAINICIOVIGENCIA) AND COALESCE(DATE(JTFL.DATAFIMVIGENCIA), CURRENT_DATE) OR JTFL.IDJORNADADETRABALHOFILIAL IS NULL)
                                AND (CURRENT_DATE BETWEEN DATE(C.DATAINICIOVIGENCIA) AND COALESCE(DATE(C.DATAFIMVIGENCIA), CURRENT_DATE))
                                AND JTPT.IDPOSTODETRABALHO = @IDPOSTODETRABALHO
                                AND CF.ATIVO = 1
								AND (JTFL.IDFILIAL = @IDFILIAL OR JTFL.IDFILIAL IS NULL)";

                // IDFILIAL is only checked against linked branches. A shift with no branch row
                // passes through the IS NULL branch whatever value is given here.
                oSQL.ParamByName["IDPOSTODETRABALHO"] = IDPostoDeTrabalho;
                oSQL.ParamByName["IDFILIAL"] = IDFilial;
                oSQL.ParamByName["DATAHORAINICIO"] = DataInicio;
                oSQL.ParamByName["DATAHORAFIM"] = DataFinal;

                return oSQL.Open<ContainerAgendasSolicitacaoServico>();
            }
        }
        #endregion
    }
}
