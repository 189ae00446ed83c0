/*
 * Reads and writes the answers of a questionnaire applied to a request, in table
 * ITEMQUESTIONARIOSOLICITACAOAPLICADO. GetItemQuestionarioSolicitacaoAplicado returns every answer
 * row for one request id. Salvar chooses insert or update only from whether the id is -1, without
 * querying the table. New rows get their id from DralaTra and their times from Contexto, and
 * Salvar writes these onto the passed object, so the caller keeps the assigned id and timestamps.
 */
using CRM_Mobile.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.itemquestionariosolicitacaoaplicado;
using com.pelnedex.crm.utils.enuns;

namespace com.pelnedex.crm.arquitetura.repository.itemquestionariosolicitacaoaplicado
{
    public class ItemQuestionarioSolicitacaoAplicadoRepository : Repository
    {
        /// <summary>
        /// Created on the first read of Instance and reused for every later call; nothing here
        /// resets it.
        /// </summary>
        private static ItemQuestionarioSolicitacaoAplicadoRepository _Instance = null;
        public static ItemQuestionarioSolicitacaoAplicadoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new ItemQuestionarioSolicitacaoAplicadoRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// The request id is a long, so it is formatted into the SQL text as a plain number. No
        /// ORDER BY is applied, so rows come back in whatever order the database returns them.
        /// </summary>
        public async Task<List<ItemQuestionarioSolicitacaoAplicado>> GetItemQuestionarioSolicitacaoAplicado(long IdSolicitacao)
        {
            string sql = string.Format(@"SELECT QS.IDITEMQUESTIONARIOSOLICITACAOAPLICADO AS IDITEMQUESTIONARIOSOLICITACAOAPLICADO,
                                   QS.IDITEMQUESTIONARIOSOLICITACAO AS IDITEMQUESTIONARIOSOLICITACAO,
                                   QS.IDSOLICITACAO AS IDSOLICITACAO,
                                   QS.VALOR AS VALOR,
                                   QS.DATAHORACADASTRO AS DATAHORACADASTRO,
                                   QS.DATAHORAALTERACAO AS DATAHORAALTERACAO
                              FROM ITEMQUESTIONARIOSOLICITACAOAPLICADO QS
                            WHERE QS.IDSOLICITACAO = {0} ", IdSolicitacao);

            return await SelectAsync<ItemQuestionarioSolicitacaoAplicado>(sql);
        }

        public bool Salvar(ItemQuestionarioSolicitacaoAplicado itemQuestionarioSolicitacaoAplicado)
        {
            List<object> _params = new List<object>();
            string sql = null;
            // The default is UPDATE: any id other than -1 is taken as an existing row without
            // checking the table. An id that was never stored therefore makes the UPDATE affect
            // zero rows, and Salvar returns false.
            DCTipoOperacao tipoOperacao = DCTipoOperacao.UPDATE;

            if (itemQuestionarioSolicitacaoAplicado.IdItemQuestionarioSolicitacaoAplicado == -1)
            {
                tipoOperacao = DCTipoOperacao.INSERT;
                // The new id is written back into the object before the INSERT, so the same value
                // goes into the row and stays on the caller's instance. Both timestamps get the
                // same current time from Contexto.
                itemQuestionarioSolicitacaoAplicado.IdItemQuestionarioSolicitacaoAplicado = DralaTra.getInstance().getNextID("ITEMQUESTIONARIOSOLICITACAOAPLICADO");
                itemQuestionarioSolicitacaoAplicado.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                itemQuestionarioSolicitacaoAplicado.DataHoraAlteracao = Contexto.Instance.DataHoraAtual;
            }

            switch (tipoOperacao)
            {
                case DCTipoOperacao.INSERT:
                    {
                        // The parameters added below must follow this column list one to one: id,
                        // question item, request, value, creation time, change time.
                        sql = @"INSERT INTO ITEMQUESTIONARIOSOLICITACAOAPLICADO (IDITEMQUESTIONARIOSOLICITACAOAPLICADO, IDITEMQUESTIONARIOSOLICITACAO, IDSOLICITACAO, VALOR, DATAHORACADASTRO, DATAHORAALTERACAO)
                                                             VALUES (?,?,?,?,?,?)";
                        _params.Add(itemQuestionarioSolicitacaoAplicado.IdItemQuestionarioSolicitacaoAplicado);
                        _params.Add(itemQuestionarioSolicitacaoAplicado.IdItemQuestionarioSolicitacao);
                        _params.Add(itemQuestionarioSolicitacaoAplicado.IdSolicitacao);
                        _params.Add(itemQuestionarioSolicitacaoAplicado.Valor);
                        _params.Add(itemQuestionarioSolicitacaoAplicado.DataHoraCadastro);
                        _params.Add(itemQuestionarioSolicitacaoAplicado.DataHoraAlteracao);

                        return Insert(sql, _params.ToArray(), true) > 0;
                    }

                case DCTipoOperacao.UPDATE:
                    {
                        // Only VALOR and the change time are rewritten. The question item, request
                        // and creation time keep their inserted values, even if the object now
                        // holds different ones.
                        itemQuestionarioSolicitacaoAplicado.DataHoraAlteracao = Contexto.Instance.DataHoraAtual;
                        sql = @"UPDATE ITEMQUESTIONARIOSOLICITACAOAPLICADO SET
                                        VALOR = ?,
                                        DATAHORAALTERACAO = ?
                                  WHERE IDITEMQUESTIONARIOSOLICITACAOAPLICADO = ?";

                        _params.Add(itemQuestionarioSolicitacaoAplicado.Valor);
                        _params.Add(itemQuestionarioSolicitacaoAplicado.DataHoraAlteracao);
                        _params.Add(itemQuestionarioSolicitacaoAplicado.IdItemQuestionarioSolicitacaoAplicado);

                        return Execute(sql, _params.ToArray(), true) > 0;

                    }
            }

            return true;
        }
    }
}
