/*
 * Manages the attachments of a request in SOLICITACAOANEXO: lists them newest first, loads one,
 * saves, deletes and checks existence. Salvar asks ExisteSolicitacaoAnexo whether the id is
 * stored, to choose INSERT or UPDATE. It fills new ids from DralaTra and times from Contexto on
 * the passed object. After a successful write or delete, UpdateDataHoraUltimaAtualizacao is called
 * with the request table, this table and the attachment id; a failed write or delete skips that
 * call.
 */
using CRM_Mobile.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.solicitacaoanexo;
using com.pelnedex.crm.utils.enuns;

namespace com.pelnedex.crm.arquitetura.repository.solicitacaoanexo
{
    public class SolicitacaoAnexoRepository : Repository
    {
        private static SolicitacaoAnexoRepository _Instance = null;
        public static SolicitacaoAnexoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new SolicitacaoAnexoRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Ordered by DATAHORACADASTRO descending, so the newest attachment of the request comes
        /// first.
        /// </summary>
        public async Task<List<SolicitacaoAnexo>> GetSolicitacaoAnexosAsync(long IDSolicitacao)
        {
            string sql = string.Format(@"SELECT SA.IDSOLICITACAOANEXO AS IDSOLICITACAOANEXO,
                                  SA.IDSOLICITACAO AS IDSOLICITACAO,
                                  SA.ANEXO AS ANEXO,
                                  SA.ANEXONOME AS ANEXONOME,
                                  SA.OBSERVACAO AS OBSERVACAO,
                                  SA.DATAMODIFICACAO AS DATAMODIFICACAO,
                                  SA.DATAHORACADASTRO AS DATAHORACADASTRO
                             FROM SOLICITACAOANEXO SA 
                                 WHERE SA.IDSOLICITACAO = {0}
                            ORDER BY SA.DATAHORACADASTRO DESC", IDSolicitacao);

            return await SelectAsync<SolicitacaoAnexo>(sql);
        }

        /// <summary>
        /// Looks up by the attachment's own id, not the request id. An id with no row gives null
        /// through FirstOrDefault.
        /// </summary>
        public async Task<SolicitacaoAnexo> GetSolicitacaoAnexoAsync(long IDSolicitacaoAnexo)
        {
            string sql = string.Format(@"SELECT SA.IDSOLICITACAOANEXO AS IDSOLICITACAOANEXO,
                                   SA.IDSOLICITACAO AS IDSOLICITACAO,
                                   SA.ANEXO AS ANEXO,
                                   SA.ANEXONOME AS ANEXONOME,
                                   SA.OBSERVACAO AS OBSERVACAO,
                                   SA.DATAMODIFICACAO AS DATAMODIFICACAO,
                                   SA.DATAHORACADASTRO AS DATAHORACADASTRO
                              FROM SOLICITACAOANEXO SA 
                              WHERE SA.IDSOLICITACAOANEXO = {0}", IDSolicitacaoAnexo);

            var result = await SelectAsync<SolicitacaoAnexo>(sql);
            return result.FirstOrDefault();
        }

        public bool Salvar(SolicitacaoAnexo SolicitacaoAnexo)
        {
            List<object> _params = new List<object>();
            string sql = null;
            // The table is queried rather than the id compared with -1. An id that is not -1 but
            // is also not stored, such as one deleted in the meantime, also becomes an INSERT, and
            // the caller's id is replaced with a new one.
            DCTipoOperacao tipoOperacao = this.ExisteSolicitacaoAnexo(SolicitacaoAnexo.IDSolicitacaoAnexo) ? DCTipoOperacao.UPDATE : DCTipoOperacao.INSERT;

            if (tipoOperacao == DCTipoOperacao.INSERT)
            {
                SolicitacaoAnexo.IDSolicitacaoAnexo = DralaTra.getInstance().getNextID("SOLICITACAOANEXO");
                // The creation time is set only here. The UPDATE below never writes
                // DATAHORACADASTRO, so the column keeps its first value.
                SolicitacaoAnexo.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }

            // The modification time is refreshed on both paths before the parameters are built, so
            // the stored value matches the object after the call.
            SolicitacaoAnexo.DataModificacao = Contexto.Instance.DataHoraAtual;

            bool result = true;

            switch (tipoOperacao)
            {
                case DCTipoOperacao.INSERT:
                    {
                        sql = @"INSERT INTO SOLICITACAOANEXO ( IDSOLICITACAOANEXO, IDSOLICITACAO, ANEXO, ANEXONOME, OBSERVACAO, DATAMODIFICACAO, DATAHORACADASTRO)
                                                       VALUES (?,?,?,?,?,?,?)";

                        _params.Add(SolicitacaoAnexo.IDSolicitacaoAnexo);
                        _params.Add(SolicitacaoAnexo.IDSolicitacao);
                        _params.Add(SolicitacaoAnexo.Anexo);
                        _params.Add(SolicitacaoAnexo.AnexoNome);
                        _params.Add(SolicitacaoAnexo.Observacao);
                        _params.Add(SolicitacaoAnexo.DataModificacao);
                        _params.Add(SolicitacaoAnexo.DataHoraCadastro);

                        result = Insert(sql, _params.ToArray(), true) > 0;
                        break;
                    }

                case DCTipoOperacao.UPDATE:
                    {
                        // IDSOLICITACAO is rewritten from the object, so an update can move the
                        // attachment to another request.
                        sql = @"UPDATE SOLICITACAOANEXO SET
                                        IDSOLICITACAO = ?,
                                        ANEXO = ?,
                                        ANEXONOME = ?,
                                        OBSERVACAO = ?,
                                        DATAMODIFICACAO = ?
                                  WHERE IDSOLICITACAOANEXO = ?";

                        _params.Add(SolicitacaoAnexo.IDSolicitacao);
                        _params.Add(SolicitacaoAnexo.Anexo);
                        _params.Add(SolicitacaoAnexo.AnexoNome);
                        _params.Add(SolicitacaoAnexo.Observacao);
                        _params.Add(SolicitacaoAnexo.DataModificacao);
                        _params.Add(SolicitacaoAnexo.IDSolicitacaoAnexo);

                        result = Execute(sql, _params.ToArray(), true) > 0;
                        break;
                    }
            }

            // Runs only when a row was written; result starts as true, but each case overwrites it
            // with the real outcome.
            if (result)
            {
                this.UpdateDataHoraUltimaAtualizacao("SOLICITACAO", "SOLICITACAOANEXO", SolicitacaoAnexo.IDSolicitacaoAnexo);
            }

            return result;
        }

        public bool Remover(long IDSolicitacaoAnexo)
        {
            // -1 marks an attachment that was never stored, so there is nothing to delete. It
            // counts as success without touching the database.
            if (IDSolicitacaoAnexo == -1) return true;
            // When zero rows are deleted, the method returns false before the update call, so a
            // missing id leaves the request's timestamps alone.
            if (Delete("SOLICITACAOANEXO", IDSolicitacaoAnexo, true) == 0) return false;
            this.UpdateDataHoraUltimaAtualizacao("SOLICITACAO", "SOLICITACAOANEXO", IDSolicitacaoAnexo);
            return true;
        }

        public bool ExisteSolicitacaoAnexo(long IDSolicitacaoAnexo)
        {
            // -1 returns false without a query. Otherwise the count is read as a decimal, and any
            // positive value means the row exists.
            if (IDSolicitacaoAnexo == -1) return false;

            return this.ExecuteScalar<decimal>("SELECT COUNT(1) FROM SOLICITACAOANEXO WHERE IDSOLICITACAOANEXO = ?", IDSolicitacaoAnexo) > 0;
        }
    }
}
