/*
 * Reads and writes the notes attached to a solicitação in SOLICITACAONOTA, using the query helpers
 * inherited from Repository. Reads join the status description and user names onto each note.
 * Salvar asks ExisteSolicitacaoNota whether the note's id is already stored. If not, it inserts
 * with a fresh id, creator and timestamp; otherwise it updates. It calls
 * UpdateDataHoraUltimaAtualizacao only after a write reports affected rows. The two feedback
 * queries look for FEEDBACK = 1 rows tied to the user id from MobileContext.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.solicitacaonota;
using com.pelnedex.crm.utils.enuns;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace com.pelnedex.crm.arquitetura.repository.solicitacaonota
{
    public class SolicitacaoNotaRepository : Repository
    {
        #region Propriedades
        private static SolicitacaoNotaRepository _Instance;
        /// <summary>
        /// Created on first access and reused on every later call; this class declares no other
        /// fields, so all callers share one instance.
        /// </summary>
        public static SolicitacaoNotaRepository Instance { get { _Instance = (_Instance == null) ? new SolicitacaoNotaRepository() : _Instance; return _Instance; } }
        #endregion Propriedades

        #region Métodos

        /// <summary>
        /// Returns the note with this id, or null when no row comes back. The INNER JOIN on
        /// SOLICITACAOSTATUS drops a note whose status id has no row there. The LEFT JOINs leave
        /// NOMEUSUARIO or NOMEUSUARIOANTERIOR null when that user is absent.
        /// </summary>
        public async Task<SolicitacaoNota> GetSolicitacaoNotaAsync(long IDSolicitacaoNota)
        {
            String sSQL = String.Format(@"SELECT S.IDSOLICITACAONOTA,
                                   S.IDSOLICITACAO,
                                   S.DESCRICAO,
                                   S.IDUSUARIO,
                                   S.IDUSUARIOCRIADOR,
                                   S.IDSOLICITACAOSTATUS,
                                   USUA.NOME AS NOMEUSUARIOANTERIOR,
                                   USU.NOME AS NOMEUSUARIO,
                                   SS.DESCRICAO AS DESCRICAOSOLICITACAOSTATUS,
                                   S.DATAHORACADASTRO,
                                   S.FEEDBACK
                               FROM SOLICITACAONOTA S 
                               INNER JOIN SOLICITACAOSTATUS SS ON (SS.IDSOLICITACAOSTATUS = S.IDSOLICITACAOSTATUS) 
                               LEFT JOIN USUARIO USU ON (USU.IDUSUARIO = S.IDUSUARIO)
                               LEFT JOIN USUARIO USUA ON (USUA.IDUSUARIO = S.IDUSUARIOANTERIOR)
                              WHERE S.IDSOLICITACAONOTA = {0}", IDSolicitacaoNota);

            return (await SelectAsync<SolicitacaoNota>(sSQL)).FirstOrDefault();
        }

        /// <summary>
        /// Lists every note of one solicitação, newest first by DATAHORACADASTRO. Unlike the single
        /// lookup, it also joins the creator's name as NOMEUSUARIOCRIADOR; the same join rules
        /// apply.
        /// </summary>
        public async Task<List<SolicitacaoNota>> GetSolicitacaoNotaPorSolicitacaoAsync(long IDSolicitacao)
        {
            String sSQL = String.Format(@"SELECT S.IDSOLICITACAONOTA,
                                   S.IDSOLICITACAO,
                                   S.DESCRICAO,
                                   S.IDUSUARIO,
                                   S.IDUSUARIOCRIADOR,
                                   S.IDSOLICITACAOSTATUS,
                                   USUA.NOME AS NOMEUSUARIOANTERIOR,
                                   USUC.NOME AS NOMEUSUARIOCRIADOR,
                                   USU.NOME AS NOMEUSUARIO,
                                   SS.DESCRICAO AS DESCRICAOSOLICITACAOSTATUS,
                                   S.DATAHORACADASTRO,
                                   S.FEEDBACK
                               FROM SOLICITACAONOTA S 
                               INNER JOIN SOLICITACAOSTATUS SS ON (SS.IDSOLICITACAOSTATUS = S.IDSOLICITACAOSTATUS) 
                               LEFT JOIN USUARIO USU ON (USU.IDUSUARIO = S.IDUSUARIO)
                               LEFT JOIN USUARIO USUA ON (USUA.IDUSUARIO = S.IDUSUARIOANTERIOR)
                               LEFT JOIN USUARIO USUC ON (USUC.IDUSUARIO = S.IDUSUARIOCRIADOR)
                              WHERE S.IDSOLICITACAO = {0} 
                              ORDER BY S.DATAHORACADASTRO DESC", IDSolicitacao);

            return await SelectAsync<SolicitacaoNota>(sSQL);

        }

        /// <summary>
        /// Returns true when the insert or update affected at least one row. The passed object is
        /// changed in place: on insert it receives the new id, creator and timestamp, and in both
        /// paths its status id is overwritten.
        /// </summary>
        public bool Salvar(SolicitacaoNota solicitacaoNota)
        {
            List<object> oLstParametro = new List<object>();
            String sSQL = null;
            Boolean bResultado = true;

            // An id of -1 makes ExisteSolicitacaoNota answer false without querying, so an unsaved
            // note carries -1 to reach the insert branch.
            DCTipoOperacao enTipoOperacao = (ExisteSolicitacaoNota(solicitacaoNota.IDSolicitacaoNota) == false) ? DCTipoOperacao.Inclusao : DCTipoOperacao.Alteracao;

            if (enTipoOperacao == DCTipoOperacao.Inclusao)
            {
                // Filled only for new notes; the UPDATE below does not list these columns, so
                // stored values survive edits.
                solicitacaoNota.IDSolicitacaoNota = DralaTra.getInstance().getNextID("SOLICITACAONOTA");
                solicitacaoNota.IDUsuarioCriador = MobileContext.Instance.getIdUsuario();
                solicitacaoNota.DataHoraCadastro = CRM_Mobile.Domain.Contexto.Instance.DataHoraAtual;
            }

            // Takes the status from the newest SOLICITACAOSTATUS row of the parent solicitação.
            // Only the INSERT writes it; the UPDATE omits IDSOLICITACAOSTATUS, so an edited note
            // keeps its stored status while the object's property is still replaced.
            solicitacaoNota.IDSolicitacaoStatus = ExecuteScalar<long>("SELECT SS.IDSOLICITACAOSTATUS FROM SOLICITACAOSTATUS SS WHERE SS.IDSOLICITACAO = ? ORDER BY SS.DATAHORACADASTRO DESC LIMIT 1", solicitacaoNota.IDSolicitacao);

            switch (enTipoOperacao)
            {
                case DCTipoOperacao.Inclusao:
                    {
                        sSQL = @"INSERT INTO SOLICITACAONOTA (IDSOLICITACAONOTA, IDSOLICITACAO, DESCRICAO, IDUSUARIO, IDUSUARIOCRIADOR, IDUSUARIOANTERIOR, IDSOLICITACAOSTATUS, DATAHORACADASTRO, FEEDBACK)
                                                         VALUES (?,?,?,?,?,?,?,?,?)";
                        // Parameters are positional: their order must match the INSERT column
                        // list, nine values for nine placeholders.
                        oLstParametro.Add(solicitacaoNota.IDSolicitacaoNota);
                        oLstParametro.Add(solicitacaoNota.IDSolicitacao);
                        oLstParametro.Add(solicitacaoNota.Descricao);
                        oLstParametro.Add(solicitacaoNota.IDUsuario);
                        oLstParametro.Add(solicitacaoNota.IDUsuarioCriador);
                        oLstParametro.Add(solicitacaoNota.IDUsuarioAnterior);
                        oLstParametro.Add(solicitacaoNota.IDSolicitacaoStatus);
                        oLstParametro.Add(solicitacaoNota.DataHoraCadastro);
                        oLstParametro.Add(solicitacaoNota.Feedback);

                        bResultado = Insert(sSQL, oLstParametro.ToArray()) > 0;
                        break;
                    }

                case DCTipoOperacao.Alteracao:
                    {
                        sSQL = @"UPDATE SOLICITACAONOTA SET
                                        DESCRICAO = ?,
                                        IDUSUARIO = ?,
                                        IDUSUARIOANTERIOR = ?
                                  WHERE IDSOLICITACAONOTA = ?";

                        // Only DESCRICAO, IDUSUARIO and IDUSUARIOANTERIOR can change; the id is
                        // added last to fill the WHERE placeholder.
                        oLstParametro.Add(solicitacaoNota.Descricao);
                        oLstParametro.Add(solicitacaoNota.IDUsuario);
                        oLstParametro.Add(solicitacaoNota.IDUsuarioAnterior);
                        oLstParametro.Add(solicitacaoNota.IDSolicitacaoNota);

                        bResultado = Execute(sSQL, oLstParametro.ToArray()) > 0;
                        break;
                    }
            }

            // Skipped when no row was affected, so a failed write leaves the parent's last-update
            // call unmade.
            if (bResultado == true)
                this.UpdateDataHoraUltimaAtualizacao("SOLICITACAO", "SOLICITACAONOTA", solicitacaoNota.IDSolicitacaoNota);

            return bResultado;
        }

        public bool ExisteSolicitacaoNota(long IDSolicitacaoNota)
        {
            if (IDSolicitacaoNota == -1)
                return false;

            // COUNT(1) is read as Decimal; any positive count means the id is already stored.
            return ExecuteScalar<Decimal>("SELECT COUNT(1) FROM SOLICITACAONOTA WHERE IDSOLICITACAONOTA = ?", IDSolicitacaoNota) > 0;
        }

        /// <summary>
        /// Checks whether some note on this solicitação addressed to the current user (IDUSUARIO)
        /// has FEEDBACK = 1. The value is 1 when one exists; with no row, the result is whatever
        /// ExecuteScalarAsync yields.
        /// </summary>
        public async Task<int> GetLiberarFeedback(long iDSolicitacao)
        {
            return await ExecuteScalarAsync<int>(String.Format("SELECT FEEDBACK FROM SOLICITACAONOTA WHERE IDSOLICITACAO = {0} AND IDUSUARIO = {1} AND FEEDBACK = 1 LIMIT 1", iDSolicitacao, MobileContext.Instance.getIdUsuario()));
        }

        /// <summary>
        /// Same check against TIPOSOLICITACAOSEGUIDOR: whether the current user follows this
        /// solicitação type with FEEDBACK = 1, giving 1 when a row exists.
        /// </summary>
        public async Task<int> GetVerificaUsuarioFeedback(long IdTipoSolicitacao)
        {
            return await ExecuteScalarAsync<int>(String.Format("SELECT FEEDBACK FROM TIPOSOLICITACAOSEGUIDOR WHERE IDTIPOSOLICITACAO = {0} AND IDUSUARIO = {1} AND FEEDBACK = 1", IdTipoSolicitacao, MobileContext.Instance.getIdUsuario()));
        }
        #endregion Métodos
    }
}
