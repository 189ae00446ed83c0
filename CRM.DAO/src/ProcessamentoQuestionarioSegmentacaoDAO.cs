/*
 * Reads, for partner segmentation processing, every answered questionnaire row linked to a
 * segmentation configuration that is currently valid, and reads the full list of
 * purchasing-behaviour profiles. Both methods open a query helper bound to the DAO's
 * TransactionDB, set raw SQL with no parameters, and map the rows asynchronously into lists. The
 * answer query returns one flat row per recorded answer. Each row carries the configuration, the
 * question weight and the chosen option's score side by side, so callers must group and aggregate
 * the rows themselves.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ProcessamentoQuestionarioSegmentacaoDAO : AbstractDAO<Segmentacao2>
    {

        #region [ Processamento Questionario Segmentacao DAO ]

        /// <summary>
        /// Both arguments are optional and are passed unchanged to AbstractDAO; the queries below
        /// use the TransactionDB that results.
        /// </summary>
        public ProcessamentoQuestionarioSegmentacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }


        public async Task<List<ContainerProcessamentoQuestionarioSegmentacao>> GetQuestionarioSegmentacaoAsync()
        {
            // The using block disposes the query helper once the awaited read has finished.
            using (var oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                // All joins are inner joins, so a partner assignment with no applied
                // questionnaire, or an answer with no matching option and question, yields no
                // rows. A configuration with a null FIMVIGENCIA is accepted whatever its
                // INICIOVIGENCIA is; otherwise today must fall inside the inclusive start-to-end
                // range. The ORDER BY keeps each partner's rows together, sorted by question order
                // and then by questionnaire update time, so a consumer can walk the list partner
                // by partner.
                oSQL.SQL = @"SELECT CS.IDCONFIGURADORSEGMENTACAO,
                                     CS.PERIODO,
                                     CS.DESCRICAO AS DESCRICAOCONFIGURADOR,
                                     CS.PERFILSEGMENTACAO,
                                     CS.TIPOSEGMENTACAO,
                                     CS.IDQUESTIONARIOGERAL,
                                     SQP.IDPARCEIRO,
                                     QGQ.ORDEM,
                                     QGQ.DESCRICAO AS DESCRICAOQUESTAO,
                                     QGQ.PESO,
                                     QGO.DESCRICAOOPCAO,
                                     QGO.PONTUACAO,
                                     QGA.IDUSUARIOCADASTRO AS IDUSUARIOQUESTIONARIOGERALAPLICADO, 
                                     QGAR.IDQUESTIONARIOGERALAPLICADORESPOSTA,
                                     QGAR.IDQUESTIONARIOGERALAPLICADO,
                                     QGAR.IDQUESTIONARIOGERALQUESTAO,
                                     QGAR.IDQUESTIONARIOGERALQUESTAOOPCAO,
                                     SQP.PROCESSADO,
                                     SQP.IDSEGMENTACAOQUESTIONARIOPARCEIRO
                                FROM CONFIGURADORSEGMENTACAO CS
                                INNER JOIN SEGMENTACAOQUESTIONARIOPARCEIRO SQP ON SQP.IDCONFIGURADORSEGMENTACAO = CS.IDCONFIGURADORSEGMENTACAO
                                INNER JOIN QUESTIONARIOGERALAPLICADO QGA ON QGA.IDQUESTIONARIOGERALAPLICADO = SQP.IDQUESTIONARIOGERALAPLICADO
                                INNER JOIN QUESTIONARIOGERALAPLICADORESPOSTA QGAR ON QGAR.IDQUESTIONARIOGERALAPLICADO = QGA.IDQUESTIONARIOGERALAPLICADO
                                INNER JOIN QUESTIONARIOGERALQUESTAOOPCAO QGO ON QGO.IDQUESTIONARIOGERALQUESTAOOPCAO=QGAR.IDQUESTIONARIOGERALQUESTAOOPCAO
                                INNER JOIN QUESTIONARIOGERALQUESTAO QGQ ON QGQ.IDQUESTIONARIOGERALQUESTAO=QGO.IDQUESTIONARIOGERALQUESTAO
                                WHERE CS.TIPOSEGMENTACAO = 2
                                  AND ((CS.FIMVIGENCIA IS NULL) OR (CURRENT_DATE BETWEEN CS.INICIOVIGENCIA AND CS.FIMVIGENCIA))
                                ORDER BY SQP.IDPARCEIRO, QGQ.ORDEM, QGA.DATAHORAATUALIZACAO ";

                // The aliases DESCRICAOCONFIGURADOR and DESCRICAOQUESTAO keep the two DESCRICAO
                // columns apart in the result set.
                return await oSQL.OpenAsync<ContainerProcessamentoQuestionarioSegmentacao>();
            }
        }

        public async Task<List<Perfilcomportamentocompras>> GetListaPerfilComportamentoCompraAsync()
        {
            using (var oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                // There is no filter here: every profile row is returned, with no ordering.
                oSQL.SQL = $@" SELECT P.IDPERFILCOMPORTAMENTOCOMPRAS,
                                      P.DESCRICAO,
                                      P.SIGLA,
                                      P.CHAVEERP
                                 FROM PERFILCOMPORTAMENTOCOMPRAS P ";

                return await oSQL.OpenAsync<Perfilcomportamentocompras>();
            }
        }
        #endregion


    }
}
