/*
 * Stores SegmentacaoQuestionarioParceiro rows, each linking a partner and an applied questionnaire
 * to a segmentation configurator and carrying a processed flag. Saving assigns a new id and clears
 * that flag only for records marked as new. Reads return either the whole table or the record for
 * one applied questionnaire.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class SegmentacaoQuestionarioParceiroDAO : AbstractDAO<SegmentacaoQuestionarioParceiro>
    {
        #region Construtores
        public SegmentacaoQuestionarioParceiroDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }
        #endregion

        public void Salvar(SegmentacaoQuestionarioParceiro SegmentacaoQuestionarioParceiro)
        {

           // An id of -1 marks a record that is not stored yet. Such a record gets the next id for
           // SEGMENTACAOQUESTIONARIOPARCEIRO from the static DralaTraController.Instance, not from
           // the injected Controller, and its Processado is reset to 0. Any other id is saved as
           // it is and keeps its current Processado value.
           if (SegmentacaoQuestionarioParceiro.IDSegmentacaoQuestionarioParceiro == -1)
           {
                SegmentacaoQuestionarioParceiro.IDSegmentacaoQuestionarioParceiro = DralaTraController.Instance.GetNextID($"SEGMENTACAOQUESTIONARIOPARCEIRO", "", null, TransactionDB);
                SegmentacaoQuestionarioParceiro.Processado = 0;
            }
            SaveChanges(SegmentacaoQuestionarioParceiro);
        }

        public async Task<SegmentacaoQuestionarioParceiro> GetAsync(long IDSegmentacaoQuestionarioParceiro)
        {
            return await GetGenericAsync(IDSegmentacaoQuestionarioParceiro);
        }

        /// <summary>
        /// Has no filter, so every row comes back, processed or not, with a fixed list of five
        /// columns.
        /// </summary>
        public async Task<List<SegmentacaoQuestionarioParceiro>> GetListaSegmentacaoQuestionarioParceiroAsync()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @" SELECT P.IDSEGMENTACAOQUESTIONARIOPARCEIRO,
                                      P.IDCONFIGURADORSEGMENTACAO,
                                      P.IDQUESTIONARIOGERALAPLICADO,
                                      P.IDPARCEIRO,
                                      P.PROCESSADO
                                 FROM SEGMENTACAOQUESTIONARIOPARCEIRO P ";

                return await oSQL.OpenAsync<SegmentacaoQuestionarioParceiro>();
            }
        }

        /// <summary>
        /// The alias SQP used in the FROM clause is the same one passed to
        /// GetStringPersistableAttributes. When several rows share the applied questionnaire, only
        /// the first one returned is kept; when none match, the result is the default.
        /// </summary>
        public SegmentacaoQuestionarioParceiro GetByIDQuestionarioGeralAplicado(long IDQuestionarioGeralAplicado)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@" SELECT {GetStringPersistableAttributes("SQP")}
                                 FROM SEGMENTACAOQUESTIONARIOPARCEIRO SQP
                                WHERE SQP.IDQUESTIONARIOGERALAPLICADO = @IDQUESTIONARIOGERALAPLICADO";
                oSQL.ParamByName["IDQUESTIONARIOGERALAPLICADO"] = IDQuestionarioGeralAplicado;

                return oSQL.OpenFirstOrDefault<SegmentacaoQuestionarioParceiro>();
            }
        }
    }
}
