/*
 * Reads and writes applied questionnaires (QUESTIONARIOAPLICADO) and their links to services,
 * partners, users, locals, properties, talhao rows and seasons, running SQL through the Select,
 * ExecuteScalar, Execute and Delete helpers of the Repository base class. One shared instance is
 * reached through Instance. The central method, findQuestionarioPendenteDoParceiro, builds one
 * large query by pasting text fragments and replacing @ placeholders. It then reworks the rows in
 * memory: it merges duplicates, attaches service links and handles talhao entries, which may come
 * from RegraAtendimento.atendimento. findQuestionarios and findQuestionariosDoUsuario call into
 * it, while the insert, find and delete methods work on single records by id.
 */
namespace com.pelnedex.crm.arquitetura.repository.questionarioaplicado
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using com.pelnedex.crm.domain;
    using com.pelnedex.crm.domain.atendimento;
    using com.pelnedex.crm.domain.itemquestionarioaplicado;
    using com.pelnedex.crm.domain.questionario;
    using com.pelnedex.crm.domain.questionarioaplicado;
    using com.pelnedex.crm.domain.servicoatendimento;
    using com.pelnedex.crm.domain.servicoquestionario;
    using com.pelnedex.crm.domain.talhao;
    using com.pelnedex.crm.utils.enuns;
    using static com.pelnedex.crm.utils.enuns.Attributes;
    using com.pelnedex.crm.arquitetura.cm.geral;
    using OsmSharp;
    using com.pelnedex.crm.arquitetura.regras.atendimento;
    public partial class QuestionarioAplicadoRepository : Repository<QuestionarioAplicado>, com.pelnedex.crm.contracts.questionarioaplicado.IQuestionarioAplicadoRepository
    {
        /// <summary>
        /// Single shared instance, created by the Instance getter on its first read and returned by
        /// every later read.
        /// </summary>
        private static QuestionarioAplicadoRepository _Instance;

        /// <summary>
        /// Instância do repositorio QuestionarioAplicado.
        /// </summary>
        /// <returns></returns>
        public static QuestionarioAplicadoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new QuestionarioAplicadoRepository();
                }
                return _Instance;
            }
        }

        private string SP_LOCALPORUSUARIO = KeyValueAttribute.GetFirst("Descricao", DCEnums.Procedures.SP_LOCALPORUSUARIO).GetValue<string>();

        /// <summary>
        /// Mantém apenas os ids numéricos de uma lista antes de montá-la no SQL.
        /// </summary>
        private static string SomenteIds(IEnumerable<string> ids)
        {
            long id;
            // Each entry is trimmed of spaces and then of single quotes, and is kept only if
            // long.TryParse accepts it; the kept entries are joined with ", ". For example " 5",
            // "'7'", "x" and null give "5, 7". When nothing parses, the result is an empty string.
            // The parsed number in id is discarded, so the trimmed text itself (such as "007") is
            // what goes into the SQL.
            return String.Join(", ", ids.Select(s => (s ?? "").Trim().Trim('\'')).Where(s => long.TryParse(s, out id)));
        }

        /// <summary>
        /// Método responsável por deletar uma respostaquestcionario
        /// </summary>
        /// <param name="idQuestionarioAplicado"></param>
        /// <returns></returns>
        public bool deleteQuestionarioAplicado(long idQuestionarioAplicado)
        {
            //verificando se existe registro de Ação Corretiva.
            List<ItemQuestionarioAplicado> listAcaoCorretiva = Select<ItemQuestionarioAplicado>("SELECT AC.IDACAOCORRETIVA AS IDACAOCORRETIVA " +
                                                                                 " FROM ITEMQUESTIONARIOAPLICADO IQA " +
                                                                                 " INNER JOIN ACAOCORRETIVA AC ON (AC.IDITEMQUESTIONARIOAPLICADO = IQA.IDITEMQUESTIONARIOAPLICADO) " +
                                                                                 " WHERE IQA.IDQUESTIONARIOAPLICADO = ? ", new object[] { idQuestionarioAplicado });

            // Corrective actions hang off the items of this applied questionnaire through
            // IDITEMQUESTIONARIOAPLICADO, so they are removed first, with one Delete per id that
            // the query above found.
            if (listAcaoCorretiva != null && (listAcaoCorretiva.Count > 0))
            {
                listAcaoCorretiva.ForEach(v=> {
                    Delete("ACAOCORRETIVA", "IDACAOCORRETIVA", v.idAcaoCorretiva);
                });
            }

            // Items go next, selected by their IDQUESTIONARIOAPLICADO, and the header row goes
            // last. With children removed before parents, no remaining row refers to a removed one
            // at any point.
            Delete("ITEMQUESTIONARIOAPLICADO", "IDQUESTIONARIOAPLICADO", idQuestionarioAplicado);
            Delete("QUESTIONARIOAPLICADO", "IDQUESTIONARIOAPLICADO", idQuestionarioAplicado);


            // No Delete result is checked, so reaching this line always reports true.
            return true;
        }

        /// <summary>
        /// Método responsável por inserir uma respostaQuestcionario.
        /// </summary>
        /// <param name="idQuestionario">ID do questionario</param>
        /// <returns></returns>
        public Int64? insertQuestionarioAplicado(long idQuestionario, Int64? idQuestionarioUsuario, long? idAtendimento, long? idLocal, long? idVinculoImobiliario, long? idQuestionarioParceiro, DateTime dataAtendimento, Int64? idTalhao)
        {

            // The new key comes from DralaTra's getNextID for the QUESTIONARIOAPLICADO table. A
            // value of 0 is treated as no id available: the method then returns null without
            // inserting anything, so callers must check for null.
            Int64 newIDQuestionarioAplicado = DralaTra.getInstance().getNextID("QUESTIONARIOAPLICADO");
            if (newIDQuestionarioAplicado.Equals(0))
            {
                return null;
            }
            
            // The values array follows the column list, not the method's parameter order.
            // IDQUESTIONARIOPARCEIRO comes before IDATENDIMENTO, and dataAtendimento is stored as
            // DATACADASTRO. Reordering either list without the other would put values in the wrong
            // columns.
            Execute(" INSERT INTO QUESTIONARIOAPLICADO (IDQUESTIONARIOAPLICADO, " +
                                                                  " IDQUESTIONARIO, " +
                                                                  " IDQUESTIONARIOUSUARIO, " +
                                                                  " IDQUESTIONARIOPARCEIRO, " +
                                                                  " IDATENDIMENTO, " +
                                                                  " IDLOCAL, " +
                                                                  " IDVINCULOIMOBILIARIO, " +
                                                                  " DATACADASTRO, IDTALHAO) " +
                                                                  " VALUES (?,?,?,?,?,?,?,?,?) ",
                                                                  new object[] { newIDQuestionarioAplicado, 
                                                                                 idQuestionario, 
                                                                                 idQuestionarioUsuario,
                                                                                 idQuestionarioParceiro, 
                                                                                 idAtendimento, 
                                                                                 idLocal, 
                                                                                 idVinculoImobiliario,
                                                                                 dataAtendimento,idTalhao },true);

            // Returns the generated key, the same value written to IDQUESTIONARIOAPLICADO.
            return newIDQuestionarioAplicado;
        }

        /// <summary>
        /// Método responsável por buscar um questionario aplicado pelo id.
        /// </summary>
        /// <param name="idQuestionarioAplicado">ID RESPONDIDO</param>
        /// <returns></returns>
        public QuestionarioAplicado findQuestionarioAplicado(long idQuestionarioAplicado)
        {
            // Because of the inner joins to QUESTIONARIO, ATENDIMENTO and PARCEIRO, a record whose
            // questionnaire, attendance or partner row is absent is not found. FirstOrDefault then
            // returns null, just as for an unknown id. PARCEIRO_NOME is reached through the
            // attendance's partner, not through a column of the applied record.
            return this.Select<QuestionarioAplicado>(
                                                 "SELECT QA.IDQUESTIONARIOAPLICADO AS IDQUESTIONARIOAPLICADO, " +
                                                        "QA.IDQUESTIONARIOUSUARIO AS IDQUESTIONARIOUSUARIO, " +
                                                        "QA.IDQUESTIONARIOPARCEIRO AS IDQUESTIONARIOPARCEIRO, " +
                                                        "QA.IDATENDIMENTO AS IDATENDIMENTO, " +
                                                        "QA.IDVINCULOIMOBILIARIO AS IDVINCULOIMOBILIARIO, " + 
                                                        "PARCEIRO.NOME AS PARCEIRO_NOME, " +
                                                        "QA.IDQUESTIONARIO AS IDQUESTIONARIO, " +
                                                        "Q.REQUERPROPRIEDADE AS REQUERPROPRIEDADE,  " +
                                                        "QA.IDTALHAO AS IDTALHAO  " +
                                                 " FROM QUESTIONARIOAPLICADO  QA " +
                                                " INNER JOIN QUESTIONARIO Q ON Q.IDQUESTIONARIO = QA.IDQUESTIONARIO " +
                                                 " INNER JOIN ATENDIMENTO ON QA.IDATENDIMENTO = ATENDIMENTO.IDATENDIMENTO " +
                                                  " INNER JOIN PARCEIRO ON PARCEIRO.IDPARCEIRO = ATENDIMENTO.IDPARCEIRO " +
                                                 "	WHERE IDQUESTIONARIOAPLICADO = ? ", new object[] { idQuestionarioAplicado }).FirstOrDefault();
        }

        /// <summary>
        /// faz o relacionamento entre os serviços selecionados e os questionarios a serem contemplados
        /// </summary>
        /// <param name="idsServicos">Lista em string com os id's dos serviços</param>
        /// <returns>lista de questionarios</returns>
        public List<com.pelnedex.crm.domain.servicoquestionario.ServicoQuestionario> findQuestionariosPorServicos(string idsServicos)
        {
            // idsServicos is split on commas and cleaned by SomenteIds, so "3, '4', x" filters on
            // IN (3, 4). Only links whose service and questionnaire rows both exist are returned,
            // ordered by link id. OBRIGATORIO falls back to 0 when null, and PENDENTE is the
            // constant 1 on every row. No validity-date filter is applied to the links here.
            return this.Select<ServicoQuestionario>(

                                                "SELECT SQ.IDSERVICOQUESTIONARIO,           " +
                                                        "SQ.IDSERVICO,	                    " +
                                                        "SQ.IDQUESTIONARIO,                  " +
                                                        "S.DESCRICAO AS SERVICO_DESCRICAO,	" +
                                                        "COALESCE(SQ.OBRIGATORIO, 0) AS OBRIGATORIO,                     " +
                                                        "SQ.DATAINICIOVIGENCIA,              " +
                                                        "SQ.DATAFIMVIGENCIA,                 " +
                                                        "SQ.DATACADASTRO,                    " +
                                                        "COALESCE(1, 0) AS PENDENTE" +
                                                 " FROM SERVICOQUESTIONARIO SQ         " +
                                           " INNER JOIN SERVICO S ON S.IDSERVICO = SQ.IDSERVICO" +
                                           " INNER JOIN QUESTIONARIO Q ON Q.IDQUESTIONARIO = SQ.IDQUESTIONARIO" +
                                                " WHERE SQ.IDSERVICO IN (" + SomenteIds((idsServicos ?? "").Split(',')) + ") /*AND SQ.IDQUESTIONARIO NOT IN (SELECT IDQUESTIONARIO FROM QUESTIONARIOAPLICADO)*/ ORDER BY SQ.IDSERVICOQUESTIONARIO");

        }

        /// <summary>
        /// Verifica se o questionario passado está vinculado a um serviço que esta no atendimento
        /// </summary>
        /// <param name="idquestionario">codigo do questionario</param>
        /// <param name="idservico">codigo do servico</param>
        /// <returns></returns>
        public bool QuestionarioVinculoServico(long idquestionario, long idservico)
        {
            // The placeholders are bound in order, so the service id must be added before the
            // questionnaire id. Only links flagged OBRIGATORIO = 1 count, so an optional link for
            // the same pair gives false.
            List<Object> param = new List<Object>();
            param.Add(idservico);
            param.Add(idquestionario);
            return ExecuteScalar<int>("SELECT COUNT(*) FROM SERVICOQUESTIONARIO WHERE IDSERVICO = ? AND IDQUESTIONARIO = ? AND OBRIGATORIO = 1", param.ToArray()) > 0;
        }

        /// <summary>
        /// Retorna True se o questionário vinculado com  o parceiro e obrigatoriamente deve ter vinculado com algum serviço
        /// </summary>
        /// <param name="idQuestionarioAplicado">IdQuestionarioAplicado</param>
        /// <returns>retorna true se existir questionario obrigatorio</returns>
        public bool QuestionarioAplicadoTemVinculoComServico(long idQuestionarioAplicado)
        {
            // True when the questionnaire behind this applied record has at least one obligatory
            // service link, whichever service it is. An unknown applied id leaves the subquery
            // empty, so the count is 0 and the result false.
            return (ExecuteScalar<int>(@"SELECT COUNT(IDSERVICOQUESTIONARIO) FROM SERVICOQUESTIONARIO WHERE OBRIGATORIO = 1 AND IDQUESTIONARIO IN
                                                (SELECT IDQUESTIONARIO FROM QUESTIONARIOAPLICADO WHERE IDQUESTIONARIOAPLICADO = ?)", idQuestionarioAplicado) > 0 ? true : false);
        }

        /// <summary>
        /// Método responsável por buscar os questionarios.
        /// </summary>
        /// <param name="idParceiro">Id do parceiro</param>
        /// <param name="dataAtendimento">Data do atendimento</param>
        /// <returns>Lista de questionarios aplicados</returns>
        public List<QuestionarioAplicado> findQuestionarios(long idParceiro, DateTime dataAtendimento, String[] idSafras = null, long idAtendimento = -1)
        {
                // Always uses the logged-in user's id from MobileContext. The partner, date,
                // season list and attendance id pass through unchanged.
                return findQuestionarioPendenteDoParceiro(idParceiro, MobileContext.Instance.getIdUsuario(), dataAtendimento, idSafras, idAtendimento);
        }

        /// <summary>
        /// The partner's pending surveys for the user on the date, with no season chosen.
        /// </summary>
        public List<QuestionarioAplicado> findQuestionarioPendenteDoParceiro(long idParceiro, long idUsuario, DateTime dataAtendimento)
        {
            // Passes no season list, and idAtendimento keeps its default of -1, so only pending
            // talhao rows are selected into the talhao list.
            return findQuestionarioPendenteDoParceiro(idParceiro, idUsuario, dataAtendimento, null);
        }

        /// <summary>
        /// Método responsável por buscar os questionarios que estão pendente por parceiro.
        /// </summary>
        /// <param name="idParceiro">Id do parceiro</param>
        /// <param name="idUsuario">Usuario logado</param>
        /// <param name="dataAtendimento">Data do atendimento</param>
        /// <returns>Lista de questionarios aplicados</returns> 
        public List<QuestionarioAplicado> findQuestionarioPendenteDoParceiro(long idParceiro, long idUsuario, DateTime dataAtendimento, String[] idSafras, long idAtendimento = -1)
        {
            // Decides how local descriptions are rendered in the query text: with the flag on,
            // LOCAL_DESCRICAO combines the CNPJ and the description.
            bool exibeCNPJnoLocal = MobileContext.Instance.exibeCNPJnoLocal();

            //pegando a SP do local
            String SPLOCALPORUSUARIO = KeyValueAttribute.GetFirst("Descricao", DCEnums.Procedures.SP_LOCALPORUSUARIO).GetValue<string>();

            // Its @IDUSUARIO is filled here with the logged-in user's id from MobileContext. The
            // local filter therefore follows the logged-in user even when a different idUsuario is
            // passed; that argument fills only the placeholders still left at the end.
            SPLOCALPORUSUARIO = SPLOCALPORUSUARIO.Replace("@IDUSUARIO", MobileContext.Instance.getIdUsuario().ToString());


            // Questionnaires assigned to the user and valid on the attendance date, excluding any
            // questionnaire that has a QUESTIONARIOPARCEIRO row for some other partner. The text
            // keeps its @ placeholders because it is pasted several times into the main query and
            // filled by the replacements at the end.
            string SQLUsuarios = @"(SELECT DISTINCT QU.IDQUESTIONARIO,              
                                                     QU.IDUSUARIO
                                                 FROM QUESTIONARIOUSUARIO QU
                                               WHERE QU.IDUSUARIO = @IDUSUARIO
                                                 AND Date(QU.DATAINICIOVIGENCIA) <= @DATAATENDIMENTO
                                                 AND (Date(QU.DATAFIMVIGENCIA) >= @DATAATENDIMENTO OR QU.DATAFIMVIGENCIA IS NULL)
                                                 AND QU.IDQUESTIONARIO NOT IN (SELECT IDQUESTIONARIO 
                                                                                   FROM QUESTIONARIOPARCEIRO 
                                                                                  WHERE IDPARCEIRO <> @IDPARCEIRO))";

            // Questionnaires assigned to this partner and valid on the date, either for this user
            // or for any user (IDUSUARIO null). With SQLUsuarios it drives the eligibility block:
            // a questionnaire is offered when one of the listed user/partner combinations holds,
            // or when it has no user or partner rows at all. For example, a questionnaire whose
            // only assignment is a partner row with a null user passes the third combination, so
            // every user visiting that partner is offered it.
            string SQLParceiros = @"(SELECT DISTINCT QP.IDQUESTIONARIO,
                                             QP.IDUSUARIO
                                                FROM QUESTIONARIOPARCEIRO QP
                                               WHERE QP.IDPARCEIRO = @IDPARCEIRO
                                                 AND (IDUSUARIO = @IDUSUARIO OR IDUSUARIO IS NULL)
                                                 AND Date(QP.DATAINICIOVIGENCIA) <= @DATAATENDIMENTO
                                                 AND (Date(QP.DATAFIMVIGENCIA) >= @DATAATENDIMENTO OR QP.DATAFIMVIGENCIA IS NULL))";


            // The inner UNION ALL has two branches. The pending branch has IDQUESTIONARIOAPLICADO
            // NULL, PENDENTE 1 and IDATENDIMENTO -1. The other branch holds existing applications
            // for the partner, with PENDENTE 0 and the REAPLICAR and REQUER columns forced to 0.
            // In the pending branch the TALHAO, LOCAL and PROPRIEDADE joins match only when the
            // questionnaire has the matching REQUER flag, giving one row per eligible target; a
            // required target with no match drops the row. The outer LEFT JOIN adds service links
            // valid today, so a questionnaire with two such links yields two rows.
            string sql = @"SELECT Q.*, 
                                    SQ.IDSERVICOQUESTIONARIO    AS IDSERVICOQUESTIONARIO, 
                                    COALESCE(SQ.OBRIGATORIO, 0) AS OBRIGATORIO, 
                                    SQ.IDSERVICO                AS IDSERVICO 
                            FROM   (SELECT DISTINCT NULL                       AS IDQUESTIONARIOAPLICADO, 
                                                    Q.IDQUESTIONARIO           AS IDQUESTIONARIO, 
                                                    Q.DESCRICAO                AS QUESTIONARIO_DESCRICAO, 
                                                    Q.DATAINICIOVIGENCIA       AS DATAINICIOVIGENCIA, 
                                                    Q.DATAFIMVIGENCIA          AS DATAFIMVIGENCIA, 
                                                    Q.DATACADASTRO             AS DATACADASTRO, 
                                                    1                          AS PENDENTE, 
                                                    PR.IDPROPRIEDADE           AS IDPROPRIEDADE, 
                                                    COALESCE(PR.DESCRICAO, '') AS PROPRIEDADE_DESCRICAO, 
                                                    LC.IDLOCAL                 AS IDLOCAL, 
                                                    COALESCE({0}, '')          AS LOCAL_DESCRICAO, 
                                                    Q.REAPLICAR                AS REAPLICAR, 
                                                    Q.APLICARPORUSUARIO        AS APLICARPORUSUARIO, 
                                                    Q.REQUERPROPRIEDADE        AS REQUERPROPRIEDADE, 
                                                    Q.REQUERLOCAL              AS REQUERLOCAL, 
                                                    1                          AS PERMITIDO,
                                                    TA.IDTALHAO                AS IDTALHAO,
                                                    COALESCE(TA.IDSAFRA, SQ.IDSAFRA) AS IDSAFRA,
                                                    SAFRA.DESCRICAO || ' - ' || TA.NOME || ' - ' || PRODUTO.DESCRICAO AS TALHAO,
                                                    -1                         AS IDATENDIMENTO 
                                 FROM QUESTIONARIO Q
                                 LEFT JOIN TALHAO TA ON COALESCE(Q.REQUERTALHAO, 0) = 1 AND
		                                 TA.IDTALHAO IN (SELECT T.IDTALHAO 
								                                 FROM TALHAO T
								                                 INNER JOIN ATENDIMENTO USING(IDATENDIMENTO) 
								                                 WHERE ATENDIMENTO.IDPARCEIRO = @IDPARCEIRO)
                                 LEFT JOIN SAFRA ON SAFRA.IDSAFRA = TA.IDSAFRA
                                 LEFT JOIN SAFRAQUESTIONARIO SQ ON SQ.IDQUESTIONARIO = Q.IDQUESTIONARIO
                                 LEFT JOIN VARIEDADE ON TA.IDVARIEDADE = VARIEDADE.IDVARIEDADE
                                 LEFT JOIN PRODUTO ON PRODUTO.IDPRODUTO = VARIEDADE.IDPRODUTO
                                 LEFT JOIN LOCAL LC ON COALESCE(Q.REQUERLOCAL, 0) = 1 AND
                                                 LC.IDLOCAL IN (SELECT LOC.IDLOCAL
                                                                 FROM LOCAL LOC 
                                                                 LEFT JOIN REGIAOLOCAL RL ON RL.IDLOCAL = LOC.IDLOCAL AND @DATAATENDIMENTO BETWEEN DATE(RL.DATAINICIOVIGENCIA) AND DATE(COALESCE(RL.DATAFIMVIGENCIA, @DATAATENDIMENTO)) 
                                                                 WHERE COALESCE(LOC.ATIVO, 1) = 1 
                                                                 AND LOC.IDPARCEIRO = @IDPARCEIRO 
                                                                 AND LOC.IDLOCAL IN (" + SPLOCALPORUSUARIO + @"))   
                                 LEFT JOIN PROPRIEDADE PR ON COALESCE(Q.REQUERPROPRIEDADE, 0) = 1 AND
                                                 PR.IDPROPRIEDADE IN (SELECT DISTINCT PROPRIEDADE.IDPROPRIEDADE
                                                                      FROM PARCEIRO
                                                                             INNER JOIN LOCAL ON (PARCEIRO.IDPARCEIRO = LOCAL.IDPARCEIRO)
                                                                             INNER JOIN VINCULOIMOBILIARIO ON (LOCAL.IDLOCAL = VINCULOIMOBILIARIO.IDLOCAL)
                                                                             INNER JOIN PROPRIEDADE ON (VINCULOIMOBILIARIO.IDPROPRIEDADE = PROPRIEDADE.IDPROPRIEDADE)
                                                                             INNER JOIN UNIDADEDEMEDIDA UM ON (UM.IDUNIDADEDEMEDIDA = PROPRIEDADE.IDUNIDADEDEMEDIDA)
                                                                             INNER JOIN CIDADE ON (CIDADE.IDCIDADE = PROPRIEDADE.IDCIDADE)
                                                                             INNER JOIN UNIDADEFEDERATIVA UF ON (CIDADE.IDUNIDADEFEDERATIVA = UF.IDUNIDADEFEDERATIVA)
                                                                                LEFT JOIN POSSE ON (POSSE.IDPOSSE = VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO AND (POSSE.DATAVENDA IS NULL OR POSSE.DATAVENDA >= @DATAATENDIMENTO ))
                                                                             LEFT JOIN ARRENDAMENTO ON (ARRENDAMENTO.IDARRENDAMENTO = VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO AND (ARRENDAMENTO.DATATERMINO IS NULL OR ARRENDAMENTO.DATATERMINO >= @DATAATENDIMENTO ))
                                                                             WHERE (LOCAL.ATIVO = 1 OR LOCAL.ATIVO IS NULL)  AND (POSSE.IDPOSSE IS NOT NULL OR ARRENDAMENTO.IDARRENDAMENTO IS NOT NULL )
                                                                                    AND ( PROPRIEDADE.BLOQUEADO = 0 OR (PROPRIEDADE.BLOQUEADO = 1
                                                                                       AND " + (DCUtils.VersaoSync() == 1 ? @"EXISTS (SELECT DCDC.ID FROM DCDATACHANGED DCDC
                                                                                                      WHERE DCDC.TABLENAME = 'PROPRIEDADE' AND
                                                                                                      DCDC.ID = PROPRIEDADE.IDPROPRIEDADE AND
                                                                                                      DCDC.COMMAND =1)" : "PROPRIEDADE.SYNCED = 0") + @"
                                                                                           )
                                                                                       )
                                                                              AND VINCULOIMOBILIARIO.IDLOCAL IN (" + SPLOCALPORUSUARIO + @")
                                                                              AND PARCEIRO.IDPARCEIRO = @IDPARCEIRO)
                                 WHERE @DATAATENDIMENTO BETWEEN Date(Q.DATAINICIOVIGENCIA) AND Date(COALESCE(Q.DATAFIMVIGENCIA, @DATAATENDIMENTO))
                                   --USUARIOS
                                    AND (
                                        --COM USUARIO NA ABA USUARIO E COM USUARIO NA ABA PARCEIRO.
                                         (EXISTS(SELECT 1 FROM " + SQLUsuarios + @" QUSR 
                                                 WHERE QUSR.IDQUESTIONARIO = Q.IDQUESTIONARIO
                                                   AND QUSR.IDUSUARIO IS NOT NULL)
                                            AND 
                                          EXISTS(SELECT 1 
                                                   FROM " + SQLParceiros + @" QPAR 
                                                 WHERE QPAR.IDQUESTIONARIO = Q.IDQUESTIONARIO
                                                   AND QPAR.IDUSUARIO IS NOT NULL)
                                          ) 
                                            OR 
                                          --SEM USUARIO NA ABA USUARIO E COM USUARIO NA PARCEIRO.
                                          (NOT EXISTS(SELECT 1 FROM " + SQLUsuarios + @" QUSR WHERE QUSR.IDQUESTIONARIO = Q.IDQUESTIONARIO)
                                             AND
                                           EXISTS(SELECT 1 
                                                   FROM " + SQLParceiros + @" QPAR 
                                                  WHERE QPAR.IDQUESTIONARIO = Q.IDQUESTIONARIO
                                                    AND QPAR.IDUSUARIO IS NOT NULL)
                                          ) 
                                            OR 
                                            --SEM USUARIO NA ABA USUARIO E SEM USUARIO NA ABA PARCEIRO
                                          (NOT EXISTS(SELECT 1 FROM " + SQLUsuarios + @" QUSR WHERE QUSR.IDQUESTIONARIO = Q.IDQUESTIONARIO)
                                             AND
                                           EXISTS(SELECT 1 
                                                   FROM " + SQLParceiros + @" QPAR 
                                                  WHERE QPAR.IDQUESTIONARIO = Q.IDQUESTIONARIO
                                                    AND QPAR.IDUSUARIO IS NULL)
                                          ) 
                                           OR 
                                           --COM USUARIO E SEM USUARIO NA ABA PARCEIRO
                                          (EXISTS (SELECT 1 
                                                    FROM " + SQLUsuarios + @" QUSR 
                                                   WHERE QUSR.IDQUESTIONARIO = Q.IDQUESTIONARIO
                                                     AND QUSR.IDUSUARIO IS NOT NULL)
                                             AND 
                                           EXISTS (SELECT 1
                                                        FROM " + SQLParceiros + @" QPAR
                                                       WHERE QPAR.IDQUESTIONARIO = Q.IDQUESTIONARIO
                                                         AND QPAR.IDUSUARIO IS NULL)
                                         ) 
                                           OR 
                                            -- COM USUARIO NA ANA USUARIO E SEM PARCEIRO
                                         (EXISTS (SELECT 1 
                                                    FROM " + SQLUsuarios + @" QUSR 
                                                   WHERE QUSR.IDQUESTIONARIO = Q.IDQUESTIONARIO)
                                             AND
                                          NOT EXISTS (SELECT 1
                                                        FROM " + SQLParceiros + @" QPAR
                                                       WHERE QPAR.IDQUESTIONARIO = Q.IDQUESTIONARIO)
                                         ) 
                                           OR 
                                            --SEM REGISTRO DE USUARIO E PARCEIRO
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
                                                                   AT.IDUSUARIO = @IDUSUARIO AND AT.IDPARCEIRO = @IDPARCEIRO AND Date(AT.DATAINICIO) = @DATAATENDIMENTO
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
                                   AND ((COALESCE(Q.REQUERTALHAO, 0) = 0 OR TA.IDTALHAO IS NOT NULL) OR SQ.IDSAFRA IN (" + SomenteIds(idSafras ?? new string[] { "0" }) + @"))
                                   AND (COALESCE(TA.IDSAFRA, SQ.IDSAFRA) IS NULL OR
                                        COALESCE(TA.IDSAFRA, SQ.IDSAFRA) IN (SELECT SQ.IDSAFRA
		                                 FROM SAFRAQUESTIONARIO SQ
		                                 WHERE @DATAATENDIMENTO BETWEEN DATE(SQ.DATAINICIOVIGENCIA) AND COALESCE(SQ.DATAFIMVIGENCIA, @DATAATENDIMENTO) AND SQ.IDQUESTIONARIO = Q.IDQUESTIONARIO))     
                                     UNION ALL
                                         SELECT QA.IDQUESTIONARIOAPLICADO    AS IDQUESTIONARIOAPLICADO,
                                                Q.IDQUESTIONARIO             AS IDQUESTIONARIO, 
                                                Q.DESCRICAO                  AS QUESTIONARIO_DESCRICAO, 
                                                NULL                         AS DATAINICIOVIGENCIA, 
                                                NULL                         AS DATAFIMVIGENCIA, 
                                                A.DATAINICIO                 AS DATACADASTRO, 
                                                0                            AS PENDENTE, 
                                                P.IDPROPRIEDADE              AS IDPROPRIEDADE, 
                                                P.DESCRICAO                  AS PROPRIEDADE_DESCRICAO, 
                                                L.IDLOCAL                    AS IDLOCAL, 
                                                {1}                          AS LOCAL_DESCRICAO, 
                                                0                            AS REAPLICAR, 
                                                0                            AS APLICARPORUSUARIO, 
                                                0                            AS REQUERPROPRIEDADE, 
                                                0                            AS REQUERLOCAL, 
                                                1                            AS PERMITIDO,
                                                TAL.IDTALHAO                 AS IDTALHAO,
                                                TAL.IDSAFRA                  AS IDSAFRA,
                                                SAFRA.DESCRICAO || ' - ' || TAL.NOME || ' - ' || PRODUTO.DESCRICAO AS TALHAO,
                                                A.IDATENDIMENTO              AS IDATENDIMENTO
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
                                     WHERE (VI.IDLOCAL IN (" + SPLOCALPORUSUARIO + @") OR VI.IDPROPRIEDADE IS NULL) AND  (TAL.IDSAFRA IS NULL OR TAL.IDSAFRA IN (SELECT SQ.IDSAFRA
		                                 FROM SAFRAQUESTIONARIO SQ
		                                 WHERE @DATAATENDIMENTO BETWEEN DATE(SQ.DATAINICIOVIGENCIA) AND COALESCE(SQ.DATAFIMVIGENCIA,@DATAATENDIMENTO) AND SQ.IDQUESTIONARIO = Q.IDQUESTIONARIO)) AND
                                            A.IDPARCEIRO = @IDPARCEIRO) AS Q 
                                            LEFT JOIN SERVICOQUESTIONARIO SQ ON SQ.IDQUESTIONARIO = Q.IDQUESTIONARIO 
                                                                 AND DATE(SQ.DATAINICIOVIGENCIA) <= CURRENT_DATE 
                                                                 AND (DATE(SQ.DATAFIMVIGENCIA) >= CURRENT_DATE OR SQ.DATAFIMVIGENCIA IS NULL)
                                            ";

            // The format call fills {0} (pending branch, alias LC) and {1} (applied branch, alias
            // L) with the local description expression. With the flag on, a local with CNPJ '12'
            // and description 'Sede' shows '12 - Sede'. A local with a null CNPJ shows just its
            // description.
            sql = sql.format(exibeCNPJnoLocal ? "CASE WHEN LC.CNPJ IS NULL THEN LC.DESCRICAO ELSE TRIM(LC.CNPJ || ' - ' || COALESCE(LC.DESCRICAO, '')) END" : "LC.DESCRICAO", exibeCNPJnoLocal ? "CASE WHEN L.CNPJ IS NULL THEN L.DESCRICAO ELSE TRIM(L.CNPJ || ' - ' || COALESCE(L.DESCRICAO, '')) END" : "L.DESCRICAO");
            // Every @DATAATENDIMENTO, including those inside the pasted subqueries, becomes a
            // DATE('yyyy-MM-dd') literal, so it compares with the Date(...) calls on stored
            // columns. The quoted hyphens in the format string are fixed separators, and the time
            // of day is dropped.
            sql = sql.Replace("@DATAATENDIMENTO", "DATE('" + dataAtendimento.ToString("yyyy'-'MM'-'dd") + "')");
            // The partner id is pasted as a number. Among other filters, it limits pending
            // properties to those the partner holds through a POSSE or ARRENDAMENTO that is still
            // current on the date. A blocked property still qualifies in two cases: when
            // DCUtils.VersaoSync() is 1 and DCDATACHANGED has a COMMAND 1 entry for it, or
            // otherwise when its SYNCED column is 0.
            sql = sql.Replace("@IDPARCEIRO", idParceiro.ToString());
            // @IDUSUARIO is filled last, with the idUsuario argument; the local procedure text had
            // already been filled at the top.
            sql = sql.Replace("@IDUSUARIO", idUsuario.ToString());


            // The pending branch hides a questionnaire that was already applied for this partner
            // if it has none of the APLICARPORUSUARIO, REAPLICAR or REQUER flags. When flags are
            // set, an earlier application hides it only if it also matches: on user for
            // APLICARPORUSUARIO, on user and attendance day for REAPLICAR, and on the same
            // property, local or talhao for each REQUER flag.
            List<QuestionarioAplicado> lstQA = Select<QuestionarioAplicado>(sql);
            // Rows are collapsed to one per questionnaire, property, local and talhao, keeping the
            // first. For example, pending questionnaire 7 on property 3 that came back twice, once
            // for service link 10 and once for 11, becomes one entry; its links are gathered again
            // below from lstQA. Sorting uses the obligatory value the kept row came back with, in
            // ascending order, before that value is recomputed.
            List<QuestionarioAplicado> listaFinal = lstQA
                .GroupBy(s => new { s.idQuestionario, s.idPropriedade, s.idLocal, s.idTalhao })
                .Select(s => s.FirstOrDefault())
                .OrderBy(s => s.questionario_obrigatorio).ToList();//aplica um distinct por id de questionario e id de propriedade caso tenham sido encontrados repetidos
            List<QuestionarioAplicado> listaTalhao = new List<QuestionarioAplicado>();
            // Starts from talhao rows of lstQA whose IDATENDIMENTO equals idAtendimento, one per
            // applied id, questionnaire and talhao. With the default -1 these are the pending
            // rows, which carry -1 from the query. With a real attendance id they are that
            // attendance's existing applications.
            listaTalhao = lstQA.Where(x => x.idAtendimento == idAtendimento && x.idTalhao != null)
                .GroupBy(x => new { x.idQuestionarioAplicado, x.idQuestionario, x.idTalhao })
                .Select(g => g.First()).ToList();
            // When RegraAtendimento holds an attendance with a questionnaire list, that in-memory
            // list replaces the selection above: it takes every talhao entry not marked excluido,
            // whatever the query returned.
            if (RegraAtendimento.atendimento != null && RegraAtendimento.atendimento.listQuestionario != null)
            {
                listaTalhao = RegraAtendimento.atendimento.listQuestionario.Where(x => x.idTalhao != null && !x.excluido).ToList();
            }
            else
            {
                // Otherwise talhao rows of the merged list are added too. With a real
                // idAtendimento, this brings the pending talhao rows in next to that attendance's
                // applications.
                listaFinal.ForEach(x =>
                {
                    if (x.idTalhao != null)
                    {
                        // Row x is appended unless listaTalhao already holds an entry with the
                        // same idQuestionario and idTalhao while x itself is not marked excluido.
                        if (listaTalhao.Where(y => y.idQuestionario == x.idQuestionario && y.idTalhao == x.idTalhao && !x.excluido).Count() == 0)
                        {
                            listaTalhao.Add(x);
                        }
                    }
                });
            }
            // For a real attendance, each talhao entry belonging to another attendance (including
            // pending rows, which carry -1) is turned into a pending entry for this one.
            if (idAtendimento != -1)
            {
                listaTalhao.ForEach(x =>
                {
                    // For example, an entry from attendance 12 read while handling attendance 15
                    // leaves with pendente true, idAtendimento 15 and no applied id, so it is
                    // handled as a new application.
                    if (x.idAtendimento != idAtendimento)
                    {
                        x.pendente = true;
                        x.idAtendimento = idAtendimento;
                        x.idQuestionarioAplicado = null;
                    }
                });
            }
            // Talhao rows leave the main list here and come back only through listaTalhao at the
            // end, so the service-link step below handles only rows without a talhao.
            listaFinal.RemoveAll(x => x.idTalhao != null);
            foreach (QuestionarioAplicado quest in listaFinal)
            {
                // An applied id of -1 is normalised to null; pending rows already carry null from
                // the query.
                quest.idQuestionarioAplicado = quest.idQuestionarioAplicado != -1 ? quest.idQuestionarioAplicado : null;
                // Links are rebuilt from every row of lstQA with the same questionnaire, not only
                // the kept one, so rows merged away above still contribute their links; rows
                // without a service link are skipped. idServico is cast to long together with
                // idServicoQuestionario, so both are expected to be present on such rows.
                quest.listServicoQuestionario = lstQA.Where(s => s.idQuestionario == quest.idQuestionario && s.idServicoQuestionario != null)
                .Select(s => new ServicoQuestionario
                {
                    idServicoQuestionario = (long)s.idServicoQuestionario,
                    idServico = (long)s.idServico,
                    obrigatorio = s.questionario_obrigatorio
                }).ToList();
                // A questionnaire counts as obligatory when at least one of its gathered links is;
                // with no links it becomes false.
                quest.questionario_obrigatorio = quest.listServicoQuestionario.Where(s => s.obrigatorio == true).Count() > 0;
            }
            // Final order: rows without a talhao in the sorted order above, followed by the talhao
            // entries in listaTalhao order.
            listaFinal.AddRange(listaTalhao);
            return listaFinal;
        }

        /// <summary>
        /// Verifica se existe uma QuestionarioAplicado perntente na lista de acordo com os parametros lpassados
        /// </summary>
        /// <param name="idParceiro">ID Parceiro selecionado</param>
        /// <param name="idUsuario">ID do usuario logado</param>
        /// <param name="idQuestionario">ID do questionario</param>
        /// <param name="idPropriedade">ID da proprietade</param>
        /// <param name="idLocal">ID do local</param>
        /// <param name="DataAtendimento">Data do atendimento</param>
        /// <returns></returns>
        public QuestionarioAplicado findQuestionariosDoUsuario(long idUsuario, long idParceiro, long idQuestionario, long? idPropriedade, long? idLocal, DateTime DataAtendimento, String[] idSafras = null)
        {

            // Takes the merged list for this user, partner and date with idAtendimento left at -1.
            // That list holds both pending rows and rows already applied for the partner.
            List<QuestionarioAplicado> listaQuestionario = findQuestionarioPendenteDoParceiro(idParceiro, idUsuario, DataAtendimento, idSafras);

            if (listaQuestionario == null)
            {
                return null;
            }

            // A match needs the same questionnaire and exactly the same property and local. For
            // nullable ids two nulls compare equal, so a questionnaire without property and local
            // matches null arguments. The first match wins, and null is returned when nothing
            // matches.
            return listaQuestionario.FirstOrDefault(s =>
                                                          s.idQuestionario == idQuestionario
                                                          && s.idPropriedade.Equals(idPropriedade)
                                                          && s.idLocal.Equals(idLocal));
        }

        /// <summary>
        /// Returns the distinct services that have at least one questionnaire link and appear in
        /// any attendance of the partner, across all dates. The partner id is pasted into the SQL
        /// as text, and only idServico is read from the mapped rows.
        /// </summary>
        public List<long> GetListIdsServico(long? idparceiro)
        {
            string w = @"SELECT DISTINCT SQ.IDSERVICO FROM SERVICOQUESTIONARIO SQ
                                INNER JOIN SERVICOATENDIMENTO SA ON SQ.IDSERVICO = SA.IDSERVICO 
                                INNER JOIN ATENDIMENTO A ON SA.IDATENDIMENTO = A.IDATENDIMENTO
                                WHERE A.IDPARCEIRO = " + idparceiro.ToString();

            return Select<ServicoQuestionario>(w).Select(x => x.idServico).ToList();
        }
        /// <summary>
        /// Verifica se o acompanhamento tem serviço vinculado
        /// </summary>
        /// <param name="idServico">ID do serviço</param>
        /// <returns></returns>
        public bool ExisteVinculoServicoAtendimento(long? idServico, long idParceiro)
        {

            try
            {
                // A null service id answers false before any query runs.
                if (!idServico.HasValue)
                {
                    return false;
                }

                // SERVICOATENDIMENTO rows for the service count only when their attendance belongs
                // to the partner. The condition on A.IDPARCEIRO also discards rows whose
                // attendance is missing, despite the LEFT JOIN.
                string sql = String.Format(@"SELECT * FROM SERVICOATENDIMENTO SA
                                LEFT JOIN ATENDIMENTO A ON SA.IDATENDIMENTO = A.IDATENDIMENTO
                                WHERE SA.IDSERVICO = {0}
                                AND A.IDPARCEIRO = {1}", idServico, idParceiro);

                List<ServicoAtendimento> lSA = Select<ServicoAtendimento>(sql);
                // Any row found means the service is linked to one of the partner's attendances.
                return lSA.Count > 0;
            }
            catch (Exception ex)
            {
                // Any exception while building or running the query is reported as false, so
                // callers cannot tell a failure from the absence of a link.
                return false;
            }
        }

        /// <summary>
        /// Verifica se o parceiro tem vinculo na tabela  questionario parceiro
        /// </summary>
        /// <param name="idParceiro">ID do parceiro</param>
        /// <returns></returns>
        public bool ExisteVinculoQuestionarioParceiro(long idParceiro)
        {
            try
            {
                // Looks for partner assignments whose questionnaire is valid on the current date,
                // with missing bounds counting as open. Because of the LEFT JOIN, an assignment
                // without a questionnaire row also passes, since both bounds then fall back to
                // CURRENT_DATE.
                string sql = String.Format(@"SELECT Q.* FROM QUESTIONARIOPARCEIRO QP 
                                LEFT JOIN QUESTIONARIO Q ON Q.IDQUESTIONARIO = QP.IDQUESTIONARIO 
                                WHERE IDPARCEIRO = {0}
                                AND CURRENT_DATE BETWEEN COALESCE(Q.DATAINICIOVIGENCIA, CURRENT_DATE) AND COALESCE(Q.DATAFIMVIGENCIA, CURRENT_DATE)", idParceiro);

                List<Questionario> lSA = Select<Questionario>(sql);
                // True when at least one such assignment exists.
                return lSA.Count > 0;
            }
            catch (Exception ex)
            {
                // Exceptions give false, as in ExisteVinculoServicoAtendimento, so a failed query
                // looks the same as a partner with no assignments.
                return false;
            }
        }
    }
}
