/*
 * Manages attachments that belong to a request note, in SOLICITACAONOTAANEXO: loads one by its own
 * id, lists those of one note newest first, saves and deletes. Salvar asks
 * ExisteSolicitacaoNotaAnexo whether the row is stored, then inserts or updates. After a
 * successful write, it calls UpdateDataHoraUltimaAtualizacao with the request table, the note
 * table and the note id, not the attachment id. Remover deletes without making that call.
 */
using CRM_Mobile.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.solicitacaonota;
using com.pelnedex.crm.utils.enuns;

namespace com.pelnedex.crm.arquitetura.repository.solicitacaonotaanexo
{
    public class SolicitacaoNotaAnexoRepository : Repository
    {
        /// <summary>
        /// Created on the first read of Instance and shared by every caller afterwards.
        /// </summary>
        private static SolicitacaoNotaAnexoRepository _Instance = null;
        public static SolicitacaoNotaAnexoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new SolicitacaoNotaAnexoRepository();
                }
                return _Instance;
            }
        }



        /// <summary>
        /// Returns null through FirstOrDefault when no row has this attachment id. The id is
        /// formatted into the SQL text as a plain number.
        /// </summary>
        public async Task<SolicitacaoNotaAnexo> GetSolicitacaoNotaAnexoAsync(long IDSolicitacaoNotaAnexo)
        {
            string sql = string.Format(@"SELECT S.IDSOLICITACAONOTAANEXO,
                                    S.IDSOLICITACAONOTA,
                                    S.ANEXO,
                                    S.ANEXONOME,
                                    S.OBSERVACAO,
                                    S.DATAMODIFICACAO,
                                    S.DATAHORACADASTRO
                               FROM SOLICITACAONOTAANEXO S 
                              WHERE S.IDSOLICITACAONOTAANEXO = {0}", IDSolicitacaoNotaAnexo);

            var result = await SelectAsync<SolicitacaoNotaAnexo>(sql);
            return result.FirstOrDefault();
        }

        /// <summary>
        /// Chooses INSERT or UPDATE by checking whether the row exists, not by the id value alone.
        /// Any id the table does not have, including -1, gets a new id from DralaTra. The passed
        /// object is changed in place, so the caller sees the assigned id and timestamps after the
        /// call returns.
        /// </summary>
        public bool Salvar(SolicitacaoNotaAnexo solicitacaoNotaAnexo)
        {
            List<object> _params = new List<object>();
            string sql = null;
            bool result = true;
            DCTipoOperacao tipoOperacao = this.ExisteSolicitacaoNotaAnexo(solicitacaoNotaAnexo.IDSolicitacaoNotaAnexo) ? DCTipoOperacao.UPDATE : DCTipoOperacao.INSERT;

            if (tipoOperacao == DCTipoOperacao.INSERT)
            {
                solicitacaoNotaAnexo.IDSolicitacaoNotaAnexo = DralaTra.getInstance().getNextID("SOLICITACAONOTAANEXO");
                // The creation time is set only on insert; the UPDATE below never writes
                // DATAHORACADASTRO.
                solicitacaoNotaAnexo.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }

            // The modification time is refreshed on both paths before the parameters are
            // collected, so the row and the object hold the same value.
            solicitacaoNotaAnexo.DataModificacao = Contexto.Instance.DataHoraAtual;

            switch (tipoOperacao)
            {
                case DCTipoOperacao.INSERT:
                    {
                        sql = @"INSERT INTO SOLICITACAONOTAANEXO (IDSOLICITACAONOTAANEXO, IDSOLICITACAONOTA, ANEXO, ANEXONOME, OBSERVACAO, DATAMODIFICACAO, DATAHORACADASTRO)
                                                              VALUES (?,?,?,?,?,?,?)";

                        _params.Add(solicitacaoNotaAnexo.IDSolicitacaoNotaAnexo);
                        _params.Add(solicitacaoNotaAnexo.IDSolicitacaoNota);
                        _params.Add(solicitacaoNotaAnexo.Anexo);
                        _params.Add(solicitacaoNotaAnexo.AnexoNome);
                        _params.Add(solicitacaoNotaAnexo.Observacao);
                        _params.Add(solicitacaoNotaAnexo.DataModificacao);
                        _params.Add(solicitacaoNotaAnexo.DataHoraCadastro);

                        result = Insert(sql, _params.ToArray(), true) > 0;
                        break;
                    }

                case DCTipoOperacao.UPDATE:
                    {
                        // IDSOLICITACAONOTA is not rewritten, so an update cannot move an
                        // attachment to another note. Only the content, name, remark and
                        // modification time change.
                        sql = @"UPDATE SOLICITACAONOTAANEXO SET
                                        ANEXO = ?,
                                        ANEXONOME = ?,
                                        OBSERVACAO = ?,
                                        DATAMODIFICACAO = ?
                                  WHERE IDSOLICITACAONOTAANEXO = ?";

                        _params.Add(solicitacaoNotaAnexo.Anexo);
                        _params.Add(solicitacaoNotaAnexo.AnexoNome);
                        _params.Add(solicitacaoNotaAnexo.Observacao);
                        _params.Add(solicitacaoNotaAnexo.DataModificacao);
                        _params.Add(solicitacaoNotaAnexo.IDSolicitacaoNotaAnexo);

                        result = Execute(sql, _params.ToArray(), true) > 0;
                        break;
                    }
            }

            if (result)
            {
                // Passes the owning note's id with SOLICITACAONOTA, so the refresh is keyed to the
                // note rather than to the attachment row itself.
                this.UpdateDataHoraUltimaAtualizacao("SOLICITACAO", "SOLICITACAONOTA", solicitacaoNotaAnexo.IDSolicitacaoNota);
            }

            return result;
        }

        public bool ExisteSolicitacaoNotaAnexo(long IDSolicitacaoNotaAnexo)
        {
            // -1 means the attachment was never stored and returns false without a query.
            // Otherwise, any positive count read as a decimal means the row exists.
            if (IDSolicitacaoNotaAnexo == -1) return false;

            return this.ExecuteScalar<decimal>("SELECT COUNT(1) FROM SOLICITACAONOTAANEXO WHERE IDSOLICITACAONOTAANEXO = ?", IDSolicitacaoNotaAnexo) > 0;
        }

        public async Task<List<SolicitacaoNotaAnexo>> GetSolicitacaoNotaAnexosAsync(long IDSolicitacaoNota)
        {
            // Filters by the note id and orders by creation time descending, so the newest
            // attachment of the note comes first.
            string sql = string.Format(@"SELECT S.IDSOLICITACAONOTAANEXO,
                                    S.IDSOLICITACAONOTA,
                                    S.ANEXO,
                                    S.ANEXONOME,
                                    S.OBSERVACAO,
                                    S.DATAMODIFICACAO,
                                    S.DATAHORACADASTRO
                               FROM SOLICITACAONOTAANEXO S
                              WHERE S.IDSOLICITACAONOTA = {0}
                              ORDER BY S.DATAHORACADASTRO DESC", IDSolicitacaoNota);

            return await SelectAsync<SolicitacaoNotaAnexo>(sql);
        }

        public bool Remover(long IDSolicitacaoNotaAnexo)
        {
            // -1 has no stored row, so it succeeds without touching the database. Otherwise
            // success means at least one row was deleted. Unlike Salvar, Remover does not refresh
            // any update time.
            if (IDSolicitacaoNotaAnexo == -1) return true;

            return Delete("SOLICITACAONOTAANEXO", IDSolicitacaoNotaAnexo, true) > 0;
        }

    }
}
