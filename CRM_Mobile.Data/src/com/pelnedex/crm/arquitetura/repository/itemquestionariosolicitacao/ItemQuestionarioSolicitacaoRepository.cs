/*
 * Reads the questionnaire items for a request type, along with any answers already recorded for
 * one request, and maps a request's weighted score to a prioritization level. Each method builds a
 * SQL string with the ids written into it and runs it through the inherited SelectAsync or
 * ExecuteScalar. The methods share no state apart from the single lazily created instance.
 * GetDescricaoNivelPriorizacao finds the level for a score the caller supplies, while
 * GetNivelPriorizacaoSolicitacao computes the score in SQL from the stored answers and item
 * weights.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using com.pelnedex.crm.domain.itemquestionariosolicitacao;
using com.pelnedex.crm.arquitetura.repository;
using System.Threading.Tasks;
using com.pelnedex.crm.domain.solicitacaonivelpriorizacao;

namespace com.pelnedex.crm.arquitetura.repository.itemquestionariosolicitacao
{
    public class ItemQuestionarioSolicitacaoRepository : Repository
    {
        private static ItemQuestionarioSolicitacaoRepository _Instance = null;
        public static ItemQuestionarioSolicitacaoRepository Instance
        {
            get
            {
                // The instance is created on first access, and every later access returns that
                // same object.
                if (_Instance == null)
                {
                    _Instance = new ItemQuestionarioSolicitacaoRepository();
                }
                return _Instance;
            }
        }


        public async Task<List<ItemQuestionarioSolicitacao>> GetItemQuestionarioSolicitacao(long IdTipoSolicitacao, long? IdSolicitacao = null)
        {
            // The LEFT JOIN keeps every item valid today even when it has no answer yet. When
            // IdSolicitacao is null, 0 is written in its place, so only answers stored under
            // request 0 could match. An item is valid when its start date is on or before today
            // and its end date is on or after today; a null end date becomes CURRENT_DATE, so the
            // item counts as open-ended.
            string sql = string.Format(@"SELECT QS.IDITEMQUESTIONARIOSOLICITACAO AS IDITEMQUESTIONARIOSOLICITACAO,
                                   QS.IDTIPOSOLICITACAO AS IDTIPOSOLICITACAO,
                                   QS.ORDEM AS ORDEM,
                                   QS.DESCRICAO AS DESCRICAO,
                                   QS.DATAINICIOVIGENCIA AS DATAINICIOVIGENCIA,
                                   QS.DATAFIMVIGENCIA AS DATAFIMVIGENCIA,
                                   QS.PESO AS PESO,
                                   QS.EXIBEOPCAO AS EXIBEOPCAO,
                                   QS.DATAHORACADASTRO AS DATAHORACADASTRO,
                                   SA.IDITEMQUESTIONARIOSOLICITACAOAPLICADO AS IDITEMQUESTIONARIOSOLICITACAOAPLICADO,
                                   SA.VALOR AS VALORINFORMADO
                              FROM ITEMQUESTIONARIOSOLICITACAO QS
                              LEFT JOIN ITEMQUESTIONARIOSOLICITACAOAPLICADO SA ON SA.IDITEMQUESTIONARIOSOLICITACAO = QS.IDITEMQUESTIONARIOSOLICITACAO
                                                                               AND SA.IDSOLICITACAO = {0}
                            WHERE QS.IDTIPOSOLICITACAO = {1}
                              AND (CURRENT_DATE BETWEEN QS.DATAINICIOVIGENCIA AND COALESCE(QS.DATAFIMVIGENCIA, CURRENT_DATE))
                            ORDER BY QS.ORDEM ", IdSolicitacao.HasValue ? IdSolicitacao.Value : 0, IdTipoSolicitacao);

            return await this.SelectAsync<ItemQuestionarioSolicitacao>(sql);



        }

        public bool GetQuestionario(long iDTipoSolicitacao)
        {
            var query = string.Format("SELECT COUNT(IDTIPOSOLICITACAO) FROM ITEMQUESTIONARIOSOLICITACAO WHERE IDTIPOSOLICITACAO = {0}", iDTipoSolicitacao);
            // This count ignores the validity dates, so a type whose items have all expired still
            // returns true.
            return this.ExecuteScalar<int>(query) > 0;
        }

        public async Task<SolicitacaoNivelPriorizacao> GetDescricaoNivelPriorizacao(decimal ValorFaixa, long IdTipoSolicitacao)
        {
            // InvariantCulture makes the decimal appear with a dot, so 12.5 is written as 12.5 and
            // not as 12,5 under a comma culture, which SQL would read as two values. BETWEEN
            // includes both bounds, and a null ATIVO counts as active.
            string sql = string.Format(CultureInfo.InvariantCulture, @"SELECT IDSOLICITACAONIVELPRIORIZACAO,
                                     IDTIPOSOLICITACAO,
                                     DESCRICAO,
                                     VALORINICIAL,
                                     VALORFINAL,
                                     DATAHORACADASTRO,
                                     ATIVO
                                FROM SOLICITACAONIVELPRIORIZACAO
                               WHERE {0}  BETWEEN VALORINICIAL AND VALORFINAL
                                 AND IDTIPOSOLICITACAO = {1}
                                 AND (ATIVO IS NULL OR ATIVO = 1)", ValorFaixa, IdTipoSolicitacao);
            var data = await this.SelectAsync<SolicitacaoNivelPriorizacao>(sql);
            // Returns null when no range contains the value; if ranges overlap, the first row
            // returned is used.
            return data.FirstOrDefault();
        }

        public async Task<SolicitacaoNivelPriorizacao> GetNivelPriorizacaoSolicitacao(long IdSolicitacao, long IdTipoSolicitacao)
        {

            // The subquery scores the request as SUM(VALOR * PESO) over its answers for this
            // type's items. For example, answers 2 and 3 on items weighing 1.5 and 2 give 2*1.5 +
            // 3*2 = 9, which selects the level whose VALORINICIAL..VALORFINAL includes 9. The
            // outer joins repeat each level once per answered item, and the GROUP BY collapses
            // those rows back to one per level.
            string sql = string.Format(@"SELECT NP.IDTIPOSOLICITACAO,
                                   NP.IDSOLICITACAONIVELPRIORIZACAO,
	                               NP.DESCRICAO,
	                               NP.VALORINICIAL,
	                               NP.VALORFINAL,
	                               (SELECT SUM(SA.VALOR * IQ.PESO) AS VALOR 
  		                                FROM ITEMQUESTIONARIOSOLICITACAO IQ 
  			                            INNER JOIN ITEMQUESTIONARIOSOLICITACAOAPLICADO SA ON SA.IDITEMQUESTIONARIOSOLICITACAO = IQ.IDITEMQUESTIONARIOSOLICITACAO
                                        WHERE SA.IDSOLICITACAO = IP.IDSOLICITACAO AND IQ.IDTIPOSOLICITACAO = {0}) AS VALORFAIXA
                              FROM SOLICITACAONIVELPRIORIZACAO NP
                              INNER JOIN TIPOSOLICITACAO TS ON TS.IDTIPOSOLICITACAO = NP.IDTIPOSOLICITACAO
                              INNER JOIN ITEMQUESTIONARIOSOLICITACAO IQ ON IQ.IDTIPOSOLICITACAO = TS.IDTIPOSOLICITACAO
                              INNER JOIN ITEMQUESTIONARIOSOLICITACAOAPLICADO IP ON IP.IDITEMQUESTIONARIOSOLICITACAO = IQ.IDITEMQUESTIONARIOSOLICITACAO
                            WHERE IP.IDSOLICITACAO = {1}
                              AND NP.IDTIPOSOLICITACAO = {2}
                              AND VALORFAIXA BETWEEN NP.VALORINICIAL AND  NP.VALORFINAL
                            GROUP BY NP.IDTIPOSOLICITACAO, NP.DESCRICAO, NP.VALORINICIAL, NP.VALORFINAL", IdTipoSolicitacao, IdSolicitacao, IdTipoSolicitacao);

            var data = await this.SelectAsync<SolicitacaoNivelPriorizacao>(sql);
            // Returns null when the request has no answers for the type or when its score falls in
            // no range.
            return data.FirstOrDefault();
        }
    }
}
