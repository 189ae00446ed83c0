/*
 * Holds the client feedback of a request in SOLICITACAOFEEDBACK, read together with the name of
 * the user who recorded it. Salvar chooses INSERT or UPDATE by asking the table whether the
 * feedback id exists. New rows get a DralaTra id, the logged-in user from MobileContext and the
 * current time from Contexto. On success, Salvar calls UpdateDataHoraUltimaAtualizacao with the
 * request table, this table and the feedback id.
 */
using CRM_Mobile.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.solicitacaofeedback;
using com.pelnedex.crm.utils.enuns;

namespace com.pelnedex.crm.arquitetura.repository.solicitacaofeedback
{
    public class SolicitacaoFeedbackRepository : Repository
    {
        private static SolicitacaoFeedbackRepository _Instance = null;
        public static SolicitacaoFeedbackRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new SolicitacaoFeedbackRepository();
                }
                return _Instance;
            }
        }

        public async Task<SolicitacaoFeedback> GetSolicitacaoFeedbackAsync(long IDSolicitacao)
        {
            // The LEFT JOIN keeps the feedback even when its user has no USUARIO row, leaving
            // NOMEUSUARIO empty. Only the first row for the request is returned, and null when
            // there is none.
            string sql = string.Format(@"SELECT SF.IDSOLICITACAOFEEDBACK AS IDSOLICITACAOFEEDBACK,
                                  SF.IDSOLICITACAO AS IDSOLICITACAO,
                                  SF.DESCRICAO AS DESCRICAO,
                                  SF.DATARETORNOCLIENTE AS DATARETORNOCLIENTE,
                                  SF.AVALIACAO AS AVALIACAO,
                                  US.NOME AS NOMEUSUARIO,
                                  SF.DATAHORACADASTRO AS DATAHORACADASTRO
                             FROM SOLICITACAOFEEDBACK SF  
                                  LEFT JOIN USUARIO US ON (US.IDUSUARIO = SF.IDUSUARIO)
                                  WHERE SF.IDSOLICITACAO = {0}", IDSolicitacao);

            var result = await SelectAsync<SolicitacaoFeedback>(sql);

            return result.FirstOrDefault();
        }

        public bool Salvar(SolicitacaoFeedback solicitacaoFeedback)
        {
            List<object> _params = new List<object>();
            string sql = null;
            bool result = true;
            // Any id not found in the table, -1 included, is treated as new and replaced with a
            // fresh id.
            DCTipoOperacao tipoOperacao = this.ExisteSolicitacaoFeedback(solicitacaoFeedback.IDSolicitacaoFeedback) ? DCTipoOperacao.UPDATE : DCTipoOperacao.INSERT;

            if (tipoOperacao == DCTipoOperacao.INSERT)
            {
                solicitacaoFeedback.IDSolicitacaoFeedback = DralaTra.getInstance().getNextID("SOLICITACAOFEEDBACK");
                // The author is fixed at insert time from the current session. A later save by
                // another user leaves IDUSUARIO unchanged, because the UPDATE does not write it.
                solicitacaoFeedback.IDUsuario = MobileContext.Instance.getIdUsuario();
                solicitacaoFeedback.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }

            switch (tipoOperacao)
            {
                case DCTipoOperacao.INSERT:
                    {
                        sql = @"INSERT INTO SOLICITACAOFEEDBACK (IDSOLICITACAOFEEDBACK, DESCRICAO, IDSOLICITACAO, DATARETORNOCLIENTE, AVALIACAO, IDUSUARIO, DATAHORACADASTRO)
                                                             VALUES (?,?,?,?,?,?,?)";
                        _params.Add(solicitacaoFeedback.IDSolicitacaoFeedback);
                        _params.Add(solicitacaoFeedback.Descricao);
                        _params.Add(solicitacaoFeedback.IDSolicitacao);
                        _params.Add(solicitacaoFeedback.DataRetornoCliente);
                        _params.Add(solicitacaoFeedback.Avaliacao);
                        _params.Add(solicitacaoFeedback.IDUsuario);
                        _params.Add(solicitacaoFeedback.DataHoraCadastro);

                        result = Insert(sql, _params.ToArray(), true) > 0;
                        break;
                    }

                case DCTipoOperacao.UPDATE:
                    {
                        // Only the text, the client return date and the rating change. The
                        // request, author and creation time keep their inserted values.
                        sql = @"UPDATE SOLICITACAOFEEDBACK SET
                                        DESCRICAO = ?,
                                        DATARETORNOCLIENTE = ?,
                                        AVALIACAO = ?
                                  WHERE IDSOLICITACAOFEEDBACK = ?";

                        _params.Add(solicitacaoFeedback.Descricao);
                        _params.Add(solicitacaoFeedback.DataRetornoCliente);
                        _params.Add(solicitacaoFeedback.Avaliacao);
                        _params.Add(solicitacaoFeedback.IDSolicitacaoFeedback);

                        result = Execute(sql, _params.ToArray(), true) > 0;
                        break;
                    }
            }

            // Skipped when the write affected no rows, so a failed save leaves the request's
            // update time as it was.
            if (result)
            {
                this.UpdateDataHoraUltimaAtualizacao("SOLICITACAO", "SOLICITACAOFEEDBACK", solicitacaoFeedback.IDSolicitacaoFeedback);
            }

            return result;
        }

        public bool ExisteSolicitacaoFeedback(long IDSolicitacaoFeedback)
        {
            // -1 returns false without a query; otherwise any positive count means the row exists.
            if (IDSolicitacaoFeedback == -1) return false;

            return this.ExecuteScalar<decimal>("SELECT COUNT(1) FROM SOLICITACAOFEEDBACK WHERE IDSOLICITACAOFEEDBACK = ?", IDSolicitacaoFeedback) > 0;
        }

        public async Task<bool> ExisteSolicitacaoFeedbackNaSolicitacaoAsync(long IDSolicitacao)
        {
            // Checks by request id, not feedback id, so it tells whether the request already has
            // any feedback. -1 returns false without a query.
            if (IDSolicitacao == -1) return false;

            string sql = string.Format("SELECT COUNT(1) FROM SOLICITACAOFEEDBACK WHERE IDSOLICITACAO = {0}", IDSolicitacao);

            return await this.ExecuteScalarAsync<decimal>(sql) > 0;
        }

        
    }
}
