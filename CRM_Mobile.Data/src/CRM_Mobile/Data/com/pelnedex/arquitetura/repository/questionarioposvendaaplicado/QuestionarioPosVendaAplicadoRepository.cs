/*
 * Records that a post-sale questionnaire was applied during an attendance and checks whether it
 * was applied. It reads the applied record back with the attendance signature, tells whether the
 * questionnaire asks for a signature, and saves that signature on ATENDIMENTO. Every lookup here
 * is keyed by IDQUESTIONARIOPOSVENDA, the questionnaire ID. So Salvar writes a new applied row
 * only when none exists yet for that questionnaire, and otherwise leaves the table as it is.
 */
using CRM_Mobile.Domain.com.pelnedex.cm.domain.questionarioposvenda;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.questionarioposvendaaplicado;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.domain.atendimento;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CRM_Mobile.Data.com.pelnedex.arquitetura.repository.questionarioposvendaaplicado
{
    public class QuestionarioPosVendaAplicadoRepository : Repository
    {

        private static QuestionarioPosVendaAplicadoRepository _Instance;

        /// <summary>
        /// Created lazily on first access and reused afterwards.
        /// </summary>
        public static QuestionarioPosVendaAplicadoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new QuestionarioPosVendaAplicadoRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Returns true both when an insert reports rows and when a row already exists and nothing
        /// is written. IDQuestionarioPosVenda must have a value, since .Value is read before the
        /// check.
        /// </summary>
        public bool Salvar(QuestionarioPosVendaAplicado questionarioPosVendaAplicado)
        {
            List<Object> param = new List<object>();
            string sql = null;


            bool blnRetorno = true;
            var operacao = ExisteQuestionarioPosVendaAplicado(questionarioPosVendaAplicado.IDQuestionarioPosVenda.Value) ? global::com.pelnedex.crm.utils.enuns.DCTipoOperacao.Update : global::com.pelnedex.crm.utils.enuns.DCTipoOperacao.Insert;

            if (operacao == global::com.pelnedex.crm.utils.enuns.DCTipoOperacao.Insert)
            {
                // The new ID and the registration date are set on the passed object, so the caller
                // sees them after the call.
                questionarioPosVendaAplicado.IDQuestionarioPosVendaAplicado = Convert.ToInt64(DralaTra.getInstance().getNextID("QUESTIONARIOPOSVENDAAPLICADO"));

                // Only the date part of the context time is kept, so a time of 14:30 becomes 00:00
                // of the same day.
                questionarioPosVendaAplicado.DataCadastro = Domain.Contexto.Instance.DataHoraAtual.Date;
            }

            if (operacao == global::com.pelnedex.crm.utils.enuns.DCTipoOperacao.Insert)
            {
                sql = @"INSERT INTO QUESTIONARIOPOSVENDAAPLICADO(IDQUESTIONARIOPOSVENDAAPLICADO, DATACADASTRO, IDQUESTIONARIOPOSVENDA,IDATENDIMENTO)
                                                             VALUES (?,?,?,?)";

                param.Add(questionarioPosVendaAplicado.IDQuestionarioPosVendaAplicado);
                param.Add(questionarioPosVendaAplicado.DataCadastro);
                param.Add(questionarioPosVendaAplicado.IDQuestionarioPosVenda);
                param.Add(questionarioPosVendaAplicado.IDAtendimento);

                blnRetorno = Insert(sql, param.ToArray(), true, true) > 0;
            }

            return blnRetorno;
        }

        public bool ExisteQuestionarioPosVendaAplicado(long? IDQuestionarioPosVenda)
        {
            if (IDQuestionarioPosVenda == null)
                return false;

            // COUNT is read as decimal, and any count above zero means the questionnaire already
            // has an applied row.
            return ExecuteScalar<decimal>("SELECT COUNT(1) FROM QUESTIONARIOPOSVENDAAPLICADO WHERE IDQUESTIONARIOPOSVENDA = ?", IDQuestionarioPosVenda) > 0;
        }

        public QuestionarioPosVendaAplicado GetQuestionarioPosVendaAplicado(long? IDQuestionarioPosVenda)
        {
            // The LEFT JOIN keeps the applied row even when no matching attendance exists, in
            // which case ASSINATURA comes back empty. FirstOrDefault keeps only the first row, and
            // the ID must not be null because .Value is read.
            string SQL = @"SELECT QA.IDQUESTIONARIOPOSVENDAAPLICADO, 
                                   QA.DATACADASTRO, 
                                   QA.IDQUESTIONARIOPOSVENDA, 
                                   QA.IDATENDIMENTO,
                                   A.ASSINATURA 
                              FROM QUESTIONARIOPOSVENDAAPLICADO QA
                              LEFT JOIN ATENDIMENTO A ON A.IDATENDIMENTO = QA.IDATENDIMENTO
                              WHERE IDQUESTIONARIOPOSVENDA = ?";

            return base.Select<QuestionarioPosVendaAplicado>(SQL, IDQuestionarioPosVenda.Value).FirstOrDefault();
        }

        /// <summary>
        /// True when the questionnaire's ASSINAR is above zero, so any positive value counts as
        /// requiring a signature.
        /// </summary>
        public bool RequerAssinatura(long? IDQuestionarioPosVenda)
        {
            return ExecuteScalar<decimal>("SELECT Q.ASSINAR FROM QUESTIONARIOPOSVENDA Q WHERE Q.IDQUESTIONARIOPOSVENDA = ?", IDQuestionarioPosVenda) > 0;
        }

        public bool SalvarAssinaturaAtendimento(Atendimento atendimento)
        {
            List<Object> param = new List<object>();
            string sql = null;


            bool blnRetorno = true;
            
            // Writes the signature onto the attendance row itself, not onto the applied
            // questionnaire, and returns true when at least one row was updated.
            sql = @"UPDATE ATENDIMENTO SET ASSINATURA = ? WHERE IDATENDIMENTO = ?";

            param.Add(atendimento.assinatura);
            param.Add(atendimento.idAtendimento);
            
            blnRetorno = Execute(sql, param.ToArray(), true) > 0;

            return blnRetorno;
        }
    }
}
