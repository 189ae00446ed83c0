/*
 * Queries AVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPAAPROVACAO rows (aliased CDBEA) and their parent
 * AVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPA rows (CDBE), mostly keyed by an
 * IDQUESTIONARIOGERALAPLICADO. Every method opens an ISQLQuery on the DAO's TransactionDB in a
 * using block, sets the SQL and named parameters, and maps the rows to the entity. The history
 * list instead maps to ContainerAvaliacaoCampoDemonstrativoBloqueioEtapaAprovacao. Only the
 * per-rule lookup is tied to the logged-in user through Contexto.Instance.IDUsuario; the
 * justification queries are not filtered by user.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

using System;
using System.Threading.Tasks;
using System.Collections.Generic;

using CRM.Entidades.enums;
using CRM.Entidades.container;

namespace CRM.DAO.dao
{
    public class AvaliacaoCampoDemonstrativoBloqueioEtapaAprovacaoDAO : AbstractDAO<AvaliacaoCampoDemonstrativoBloqueioEtapaAprovacao>
    {
        public AvaliacaoCampoDemonstrativoBloqueioEtapaAprovacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Lists the approval rows of one CDBE record, with no joins and no ordering.
        /// </summary>
        public async Task<List<AvaliacaoCampoDemonstrativoBloqueioEtapaAprovacao>> GetListByAvaliacaoCampoDemonstrativoBloqueioEtapaAsync(long IDAvaliacaoCampoDemonstrativoBloqueioEtapa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @" 
                                FROM AVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPAAPROVACAO
                               WHERE IDAVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPA = @IDAVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPA";
                oSQL.ParamByName["IDAVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPA"] = IDAvaliacaoCampoDemonstrativoBloqueioEtapa;
                return await oSQL.OpenAsync<AvaliacaoCampoDemonstrativoBloqueioEtapaAprovacao>();
            }
        }

        /// <summary>
        /// Although CDBE is LEFT JOINed, the WHERE conditions on CDBE columns drop any approval
        /// without a matching CDBE row. A CDBE row whose IDREGRAETAPA is NULL matches any
        /// IDRegraEtapa passed in: with IDRegraEtapa = 5, rows with rule 5 and rows with no rule
        /// both qualify. The USUARIO join plus the IDUSUARIO filter keep only the logged-in user's
        /// approvals. With no ORDER BY, which row is picked among several is not fixed.
        /// </summary>
        public AvaliacaoCampoDemonstrativoBloqueioEtapaAprovacao GetAprovacaoByAvaliacaoCampoDemonstrativoRegraEtapaUsuarioLogado(long IDQuestionarioGeralAplicado, long IDRegraEtapa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("CDBEA") + @" 
                                FROM AVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPAAPROVACAO CDBEA
                          LEFT JOIN AVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPA CDBE ON CDBE.IDAVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPA = CDBEA.IDAVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPA
                          INNER JOIN QUESTIONARIOGERALAPLICADO QGA ON QGA.IDQUESTIONARIOGERALAPLICADO = CDBE.IDQUESTIONARIOGERALAPLICADO
                          INNER JOIN USUARIO U ON U.IDUSUARIO = CDBEA.IDUSUARIO
                               WHERE CDBE.IDQUESTIONARIOGERALAPLICADO = @IDQUESTIONARIOGERALAPLICADO 
                                  AND (CDBE.IDREGRAETAPA = @IDREGRAETAPA OR CDBE.IDREGRAETAPA  IS NULL)
                                 AND U.IDUSUARIO = @IDUSUARIO";
                oSQL.ParamByName["IDQUESTIONARIOGERALAPLICADO"] = IDQuestionarioGeralAplicado;
                oSQL.ParamByName["IDREGRAETAPA"] = IDRegraEtapa;
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
                return oSQL.OpenFirstOrDefault<AvaliacaoCampoDemonstrativoBloqueioEtapaAprovacao>();
            }
        }

        /// <summary>
        /// Returns the most recent approval of the questionnaire by CDBEA.DATAHORA, reading only
        /// the two CDBE keys, the approval key, JUSTIFICATIVA and DADOSCORRECAO. Because of the
        /// inner join, CDBE rows that have no approval yet are never returned.
        /// </summary>
        public async Task<AvaliacaoCampoDemonstrativoBloqueioEtapaAprovacao> GetJustificativaCorrecao(long IDQuestionarioGeralAplicado)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT   CDBE.IDAVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPA,
                                       CDBE.IDQUESTIONARIOGERALAPLICADO,
                                       CDBEA.IDAVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPAAPROVACAO,
                                       CDBEA.JUSTIFICATIVA,
                                       CDBEA.DADOSCORRECAO
                                  FROM 
                                       AVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPA CDBE
                                  INNER JOIN 
                                       AVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPAAPROVACAO CDBEA ON CDBEA.IDAVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPA = CDBE.IDAVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPA
                                  WHERE IDQUESTIONARIOGERALAPLICADO = @IDQUESTIONARIOGERALAPLICADO
                                  ORDER BY CDBEA.DATAHORA DESC LIMIT 1";
                oSQL.ParamByName["IDQUESTIONARIOGERALAPLICADO"] = IDQuestionarioGeralAplicado;
                return await oSQL.OpenFirstOrDefaultAsync<AvaliacaoCampoDemonstrativoBloqueioEtapaAprovacao>();
            }
        }

        /// <summary>
        /// Builds the full justification history of a questionnaire. The LEFT JOIN on approvals
        /// keeps CDBE rows that have a CDBEM motive but no approval, with null approval columns,
        /// and COALESCE reports their SITUACAO as 1. The joins repeat a CDBE row once per motive,
        /// role and approval combination: 2 motives and 3 roles with one approval give 6 rows. The
        /// inner joins drop CDBE rows whose IDREGRAETAPA is NULL or has no PAPELPROCESSO.
        /// </summary>
        public async Task<List<ContainerAvaliacaoCampoDemonstrativoBloqueioEtapaAprovacao>> GetListJustificativaCorrecao(long IDQuestionarioGeralAplicado)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT CDBE.IDAVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPA,
                                     CDBE.IDQUESTIONARIOGERALAPLICADO,
                                     CDBEA.IDAVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPAAPROVACAO,
                                     CDBEA.JUSTIFICATIVA,
                                     CDBEA.DADOSCORRECAO,
                                     CDBEA.DATAHORA,
                                     CDBEA.IDUSUARIO,
                                     COALESCE(CDBEA.SITUACAO,1) AS SITUACAO,
                                     CDBEM.MOTIVO,
                                     PP.DESCRICAO AS PAPELPROCESSODESCRICAO
                                  FROM 
                                        AVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPA CDBE
                                  INNER JOIN 
                                        AVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPAMOTIVO CDBEM ON CDBE.IDAVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPA = CDBEM.IDAVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPA
                                  INNER JOIN
					                    REGRAETAPAPAPELPROCESSO REP ON CDBE.IDREGRAETAPA = REP.IDREGRAETAPA
				                  INNER JOIN
					                    PAPELPROCESSO PP ON REP.IDPAPELPROCESSO = PP.IDPAPELPROCESSO
                                  LEFT JOIN 
                                        AVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPAAPROVACAO CDBEA ON CDBEA.IDAVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPA = CDBE.IDAVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPA
                                  WHERE IDQUESTIONARIOGERALAPLICADO = @IDQUESTIONARIOGERALAPLICADO
                                  ORDER BY CDBEA.DATAHORA DESC";
                oSQL.ParamByName["IDQUESTIONARIOGERALAPLICADO"] = IDQuestionarioGeralAplicado;
                return await oSQL.OpenAsync<ContainerAvaliacaoCampoDemonstrativoBloqueioEtapaAprovacao>();
            }
        }
    }
}
