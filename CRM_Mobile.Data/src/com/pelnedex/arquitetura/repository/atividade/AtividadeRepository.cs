/*
 * Reads an opportunity's activity timeline and its activity lists from the local SQL database,
 * running each query through the inherited Select and mapping rows onto domain types. The two
 * timeline methods wrap the list queries. The planned one fills only LinhaDoTempo with open
 * activities, oldest first. The past one also fills Historico and merges history, notes and
 * completed activities, newest first. GetAtividades turns its nullable filters into -1 sentinels
 * bound in pairs and adds a computed late flag to each row. One shared instance is reached through
 * Instance, and the class keeps no other state.
 */
using com.pelnedex.crm.contracts.atividade;
using com.pelnedex.crm.domain.oportunidade;
using com.pelnedex.crm.arquitetura.repository;
using System;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.arquitetura.repository.atividade
{
    /// <summary>
    /// Read-only timeline and activity queries. The interface's write and single-item members throw
    /// NotSupportedException.
    /// </summary>
    public class AtividadeRepository : Repository, IAtividadeRepository
    {
        /// <summary>
        /// Stays null until Instance is first read; from then on Instance hands back this same
        /// object.
        /// </summary>
        private static AtividadeRepository _Instance;

        public static AtividadeRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new AtividadeRepository();
                }

                return _Instance;
            }
        }

        /// <summary>
        /// The planned timeline holds only open activities, with no history.
        /// </summary>
        public TimeLineOportunidade GetTimeLinePlanejado(long IDOportunidade)
        {
            TimeLineOportunidade timeLine = new TimeLineOportunidade();
            // Historico is not assigned here, so it keeps whatever value a new
            // TimeLineOportunidade starts with.
            timeLine.LinhaDoTempo = GetLinhaDoTempoPlanejado(IDOportunidade);
            return timeLine;
        }

        /// <summary>
        /// The past timeline carries both the history list and the merged history, notes and
        /// completed-activity lines.
        /// </summary>
        public TimeLineOportunidade GetTimeLinePassado(long IDOportunidade)
        {
            // The history and merged-line queries are independent reads, so their order here does
            // not change either result.
            TimeLineOportunidade timeLine = new TimeLineOportunidade();
            // For an id of 0, Historico comes back as an empty list without a query, while the
            // LinhaDoTempo query on the next line still runs with 0.
            timeLine.Historico = GetOportunidade_Historico(IDOportunidade);
            timeLine.LinhaDoTempo = GetLinhaDoTempoPassado(IDOportunidade);
            return timeLine;
        }

        /// <summary>
        /// Rows come oldest first, the reverse of the past timeline, and carry the activity id as
        /// IDORIGEM.
        /// </summary>
        public List<LinhaDoTempoOportunidade> GetLinhaDoTempoPlanejado(long IDOportunidade)
        {
            // Activity rows get ORIGEM 20, the same code used for completed activities in the past
            // timeline, so keep the two in step. A null CONCLUIDA counts as open. The inner join
            // drops rows whose user is not in USUARIO.
            string sql = string.Format(@"SELECT A.IDORIGEM,
                                                              A.DATAHORA,
                                                              A.IDUSUARIO,
                                                              A.ORIGEM,
                                                              A.VALOR_ANTERIOR,
                                                              A.VALOR_ATUAL,
                                                              USUARIO.NOME AS USUARIO
                                                         FROM (SELECT IDOPORTUNIDADE_ATIVIDADE AS IDORIGEM,
                                                                      DATAHORA,
                                                                      IDUSUARIO,
                                                                      {0} AS ORIGEM,
                                                                      '' AS VALOR_ANTERIOR,
                                                                      '' AS VALOR_ATUAL
                                                                 FROM OPORTUNIDADE_ATIVIDADE 
                                                                WHERE IDOPORTUNIDADE = ?
                                                                  AND COALESCE(CONCLUIDA, 0) = 0) AS A
                                                        INNER JOIN USUARIO USING(IDUSUARIO)
                                                        ORDER BY A.DATAHORA", 20);
            // Only the opportunity id is bound, for the single ?. Every row comes back with empty
            // text in VALOR_ANTERIOR and VALOR_ATUAL.
            return Select<LinhaDoTempoOportunidade>(sql, IDOportunidade);
        }

        /// <summary>
        /// Unlike GetOportunidade_Historico, this merge keeps history rows of operation type 40 and
        /// has no early return for an id of 0, so the two lists can differ for the same
        /// opportunity.
        /// </summary>
        public List<LinhaDoTempoOportunidade> GetLinhaDoTempoPassado(long IDOportunidade)
        {
            // Three sources are merged into one shape. Column names come from the first SELECT.
            // History keeps its operation type as ORIGEM, notes get 30 with their text in
            // VALOR_ATUAL, and completed activities get 20. UNION removes rows that are identical
            // in every column. Newest comes first.
            string sql = string.Format(@"SELECT A.IDORIGEM,
                                                              A.DATAHORA,
                                                              A.IDUSUARIO,
                                                              A.ORIGEM,
                                                              A.VALOR_ANTERIOR,
                                                              A.VALOR_ATUAL,
                                                              USUARIO.NOME AS USUARIO
                                                         FROM (SELECT IDOPORTUNIDADE_HISTORICO AS IDORIGEM,
                                                                      DATAHORA,
                                                                      IDUSUARIO,
                                                                      TIPO_OPERACAO AS ORIGEM,
                                                                      VALOR_ANTERIOR,
                                                                      VALOR_ATUAL
                                                                 FROM OPORTUNIDADE_HISTORICO 
                                                                WHERE IDOPORTUNIDADE = ?
                                                               UNION
                                                               SELECT IDOPORTUNIDADE_NOTA,
                                                                      DATAHORA,
                                                                      IDUSUARIO,
                                                                      {0},
                                                                      '',
                                                                      DESCRICAO		
                                                                 FROM OPORTUNIDADE_NOTA
                                                                WHERE IDOPORTUNIDADE = ?
                                                               UNION 
                                                               SELECT IDOPORTUNIDADE_ATIVIDADE,
                                                                      DATAHORA,
                                                                      IDUSUARIO,
                                                                      {1},
                                                                      '',
                                                                      ''
                                                                 FROM OPORTUNIDADE_ATIVIDADE 
                                                                WHERE IDOPORTUNIDADE = ?
                                                                  AND COALESCE(CONCLUIDA, 0) = 1) AS A
                                                        INNER JOIN USUARIO USING(IDUSUARIO)
                                                        ORDER BY A.DATAHORA DESC", 30, 20);
            // The three bound values fill the positional ? placeholders in order: history first,
            // then notes, then completed activities.
            return Select<LinhaDoTempoOportunidade>(sql, new object[] { IDOportunidade, IDOportunidade, IDOportunidade });
        }

        /// <summary>
        /// An id of 0 returns an empty list without querying. Rows with operation type 40 are left
        /// out, and newest comes first.
        /// </summary>
        public List<Oportunidade_Historico> GetOportunidade_Historico(long IDOportunidade)
        {
            if (IDOportunidade == 0)
            {
                return new List<Oportunidade_Historico>();
            }

            // The id is bound as a parameter, while 40 is written into the text by Format.
            // IDOBJETO is read here but not in the merged timeline rows, and the inner join drops
            // history whose user is not in USUARIO.
            string sql = string.Format(@"SELECT A.IDOPORTUNIDADE_HISTORICO,
                                                           A.DATAHORA,
                                                           A.IDUSUARIO,
                                                           A.TIPO_OPERACAO,
                                                           A.VALOR_ANTERIOR,
                                                           A.VALOR_ATUAL,
                                                           A.IDOBJETO,
                                                           B.NOME AS USUARIO
                                                      FROM OPORTUNIDADE_HISTORICO A
                                                     INNER JOIN USUARIO B USING(IDUSUARIO)
                                                     WHERE A.IDOPORTUNIDADE = ?
                                                       AND A.TIPO_OPERACAO <> {0}
                                                     ORDER BY A.DATAHORA DESC", 40);

            return Select<Oportunidade_Historico>(sql, IDOportunidade);
        }

        #region ** IAtividadeRepository ** 

        public bool Excluir(long ID)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Null id filters become -1, meaning any value. Each is bound twice for (col = ? OR -1 =
        /// ?). Concluida is matched exactly, so rows with a null CONCLUIDA match neither 0 nor 1.
        /// </summary>
        public List<Oportunidade_Atividade> GetAtividades(long? IDAtividade, long? IDResponsavel = null, long? IDTipoAtividade = null, DateTime? DataInicial = null, DateTime? Datafinal = null, long? IDOportunidade = null, int? Concluida = null, bool? Atrasada = false)
        {
            // A null Atrasada is treated as false. True keeps only open activities dated before
            // SQLite's CURRENT_TIMESTAMP, which is UTC text and is compared as text.
            if (Atrasada == null)
            {
                // Forcing false here lets Atrasada.Value be read without a null check when the SQL
                // text is built below.
                Atrasada = false;
            }

            // After these steps every id filter holds a value, so each ? pair binds the same
            // number. For example, a null IDResponsavel binds -1 twice, and
            // (A.IDUSUARIORESPONSAVEL = -1 OR -1 = -1) holds for every row. Passing -1 explicitly
            // acts the same as passing null.
            IDAtividade = IDAtividade ?? -1;
            IDResponsavel = IDResponsavel ?? -1;
            IDTipoAtividade = IDTipoAtividade ?? -1;
            IDOportunidade = IDOportunidade ?? -1;
            // With Concluida at -1, the clause is true through -1 = -1, so rows whose CONCLUIDA is
            // null are returned too. Only 0 or 1 limits the result to exact matches.
            Concluida = Concluida ?? -1;
            // An IDAtividade of 0 returns a list with one new, empty activity instead of querying.
            if (IDAtividade == 0)
            {
                // This check runs after the -1 substitution, so a null IDAtividade, now -1,
                // reaches the query instead of this branch.
                return new List<Oportunidade_Atividade> { new Oportunidade_Atividade() };
            }

            // The order must follow the ? placeholders pair by pair. The dates are bound as given.
            // A null DataInicial makes its ? IS NULL test true and drops the lower bound, and a
            // null Datafinal does the same for the upper one. For example, setting only
            // DataInicial keeps rows from that date onward.
            object[] arguments = new object[] { IDAtividade, IDAtividade, IDResponsavel, IDResponsavel, IDTipoAtividade, IDTipoAtividade, IDOportunidade, IDOportunidade, Concluida, Concluida, DataInicial, DataInicial, Datafinal, Datafinal };
            // ATRASADA is worked out per row. It is 0 for a completed activity whatever its date,
            // 0 for an open one dated after CURRENT_TIMESTAMP, and 1 otherwise. When Atrasada is
            // true, the late filter is appended after the date clauses. The ORDER BY text goes to
            // the inherited Select as a separate argument.
            List<Oportunidade_Atividade> obj = Select<Oportunidade_Atividade>(
                @"SELECT A.IDOPORTUNIDADE_ATIVIDADE,
                                                       A.IDOPORTUNIDADE_TIPO_ATIVIDADE,
                                                       A.IDOPORTUNIDADE,
                                                       A.IDPARCEIRO,
                                                       A.IDCONTATO,
                                                       A.DESCRICAO,
                                                       A.DATAHORA,
                                                       A.DURACAO,
                                                       A.CONCLUIDA,
                                                       A.IDUSUARIO,
                                                       A.IDUSUARIORESPONSAVEL,
                                                       A.TITULO,
                                                       CASE 
                                                         WHEN COALESCE(A.CONCLUIDA, 0) = 1 THEN 0
                                                         WHEN A.DATAHORA > CURRENT_TIMESTAMP THEN 0
                                                         ELSE 1 
                                                       END AS ATRASADA, 
                                                       TA.DESCRICAO AS TIPOATIVIDADE,
                                                       TA.ICONE AS TIPOATIVIDADE_ICONE,
                                                       B.DESCRICAO AS OPORTUNIDADE,
                                                       C.NOME AS PARCEIRO,
                                                       D.NOME AS CONTATO,
                                                       E.NOME AS USUARIO_CRIADOR,
                                                       F.NOME AS USUARIO_RESPONSAVEL,
                                                       G.ICONE
                                                  FROM OPORTUNIDADE_ATIVIDADE A
                                                  LEFT JOIN OPORTUNIDADE_TIPO_ATIVIDADE TA USING(IDOPORTUNIDADE_TIPO_ATIVIDADE)
                                                  LEFT JOIN OPORTUNIDADE B USING(IDOPORTUNIDADE)
                                                  LEFT JOIN PARCEIRO C ON C.IDPARCEIRO = A.IDPARCEIRO
                                                  LEFT JOIN CONTATO D ON D.IDCONTATO = A.IDCONTATO
                                                  LEFT JOIN USUARIO E ON E.IDUSUARIO = A.IDUSUARIO
                                                  LEFT JOIN USUARIO F ON F.IDUSUARIO = A.IDUSUARIORESPONSAVEL
                                                  LEFT JOIN OPORTUNIDADE_TIPO_ATIVIDADE G ON G.IDOPORTUNIDADE_TIPO_ATIVIDADE = A.IDOPORTUNIDADE_TIPO_ATIVIDADE
                                                 WHERE (A.IDOPORTUNIDADE_ATIVIDADE = ? OR -1 = ?)
                                                   AND (A.IDUSUARIORESPONSAVEL = ? OR -1 = ?)
                                                   AND (A.IDOPORTUNIDADE_TIPO_ATIVIDADE = ? OR -1 = ?)
                                                   AND (A.IDOPORTUNIDADE = ? OR -1 = ?)
                                                   AND (A.CONCLUIDA = ? OR -1 = ?)
                                                   AND (A.DATAHORA >= ? OR ? IS NULL)
                                                   AND (A.DATAHORA <= ? OR ? IS NULL)
                                                   " + (Atrasada.Value ? " AND (COALESCE(A.CONCLUIDA, 0) = 0 AND A.DATAHORA < CURRENT_TIMESTAMP)" : ""),
                                               arguments, "ORDER BY A.DATAHORA ASC");

            // An empty result is replaced by a new empty list, so the in-memory sort below runs
            // only when rows came back.
            if (obj.Count == 0)
            {
                return new List<Oportunidade_Atividade>();
            }

            // The result is re-sorted in memory by DataHora, ascending.
            return obj.OrderBy(s => (s.DataHora)).ToList();
        }

        public Oportunidade_Atividade GetPorID(long ID)
        {
            throw new NotSupportedException();
        }

        public bool Salvar(Oportunidade_Atividade entity)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The interface's parameterless Select throws. The generic Select&lt;T&gt;, which takes
        /// SQL text and bound values and is used throughout this class, is a different inherited
        /// method.
        /// </summary>
        public List<Oportunidade_Atividade> Select()
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
