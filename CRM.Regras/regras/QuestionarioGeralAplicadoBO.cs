using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over QuestionarioGeralAplicado: the reads and writes the screens make, through QuestionarioGeralAplicadoDAO.
    /// </summary>
    public partial class QuestionarioGeralAplicadoBO
    {
        private readonly QuestionarioGeralAplicadoDAO QuestionarioGeralAplicadoDAO;
        private readonly ITransactionDB TransacaoAplicado;
        private readonly DralaTraController ControllerAplicado;

        public QuestionarioGeralAplicadoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            TransacaoAplicado = TransactionDB;
            ControllerAplicado = Controller;
            QuestionarioGeralAplicadoDAO = new QuestionarioGeralAplicadoDAO(TransactionDB, Controller);
        }

        public Task<QuestionarioGeralAplicado> GetAsync(Int64 IDQuestionarioGeralAplicado)
        {
            return QuestionarioGeralAplicadoDAO.GetAsync(IDQuestionarioGeralAplicado);
        }

        public Task SalvarAsync(QuestionarioGeralAplicado QuestionarioGeralAplicado)
        {
            return QuestionarioGeralAplicadoDAO.SalvarAsync(QuestionarioGeralAplicado);
        }

        /// <summary>
        /// The applied questionnaire; with CarregarQuestionario its questionnaire comes in
        /// QuestionarioGeralEntidade with its questions (and, with CarregarDocumentos, its related
        /// documents).
        /// </summary>
        public async Task<QuestionarioGeralAplicado> GetAsync(Int64 IDQuestionarioGeralAplicado, bool CarregarQuestionario, bool CarregarDocumentos)
        {
            var aplicado = await QuestionarioGeralAplicadoDAO.GetAsync(IDQuestionarioGeralAplicado);
            if (aplicado != null && CarregarQuestionario)
                aplicado.QuestionarioGeralEntidade = await CarregaQuestionarioAsync(aplicado.IDQuestionarioGeral, CarregarDocumentos);
            return aplicado;
        }

        /// <summary>
        /// A blank applied questionnaire of the model (not saved; id -1), with the model's
        /// questions and related documents to answer.
        /// </summary>
        public async Task<QuestionarioGeralAplicado> GetNovoAsync(Int64 IDQuestionarioGeral)
        {
            return new QuestionarioGeralAplicado
            {
                IDQuestionarioGeralAplicado = -1,
                IDQuestionarioGeral = IDQuestionarioGeral,
                IDUsuarioCadastro = Contexto.Instance.IDUsuario,
                DataHoraCadastro = Contexto.Instance.DataHoraAtual,
                DataHoraAtualizacao = Contexto.Instance.DataHoraAtual,
                QuestionarioGeralEntidade = await CarregaQuestionarioAsync(IDQuestionarioGeral, true)
            };
        }

        private async Task<QuestionarioGeral> CarregaQuestionarioAsync(Int64 IDQuestionarioGeral, bool CarregarDocumentos)
        {
            var questionario = await new QuestionarioGeralBO(TransacaoAplicado, ControllerAplicado).GetAsync(IDQuestionarioGeral, CarregarDocumentos);
            if (questionario != null)
                questionario.listaQuestionarioGeralQuestao = await new QuestionarioGeralQuestaoDAO(TransacaoAplicado, ControllerAplicado).GetListPorQuestionarioGeralAsync(IDQuestionarioGeral);
            return questionario;
        }
    }
}
