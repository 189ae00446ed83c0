using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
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
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public QuestionarioGeralAplicadoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            QuestionarioGeralAplicadoDAO = new QuestionarioGeralAplicadoDAO(TransactionDB, Controller);
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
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
            var questionario = await new QuestionarioGeralBO(TransactionDB, Controller).GetAsync(IDQuestionarioGeral, CarregarDocumentos);
            if (questionario != null)
                questionario.listaQuestionarioGeralQuestao = await new QuestionarioGeralQuestaoDAO(TransactionDB, Controller).GetListPorQuestionarioGeralAsync(IDQuestionarioGeral);
            return questionario;
        }

        /// <summary>
        /// The questionnaires the visit's services call for: each questionnaire linked to one of
        /// the services (QUESTIONARIOGERALSERVICO) and in force on the visit's date. One the visit
        /// does not hold yet for that service is created open (Aberto) and tied to the visit and
        /// service; the ones it already holds come back as they are.
        /// </summary>
        public async Task<List<QuestionarioGeralAplicado>> VerificaEGeraQuestionariosMultiPendentesAsync(Atendimento Atendimento, string[] IDsServicos)
        {
            var questionarios = new List<QuestionarioGeralAplicado>();
            if (Atendimento == null || IDsServicos == null || IDsServicos.Length == 0)
                return questionarios;

            var servicos = new HashSet<long>(IDsServicos.Where(x => long.TryParse(x, out _)).Select(long.Parse));
            var data = Atendimento.DataInicio.Date;
            var vinculos = (await new QuestionarioGeralServicoDAO(TransactionDB, Controller).GetListAsync())
                .Where(x => x.IDQuestionarioGeral.HasValue && x.IDServico.HasValue && servicos.Contains(x.IDServico.Value)
                    && (!x.DataInicioVigencia.HasValue || x.DataInicioVigencia.Value.Date <= data)
                    && (!x.DataFimVigencia.HasValue || x.DataFimVigencia.Value.Date >= data))
                .GroupBy(x => new { IDQuestionarioGeral = x.IDQuestionarioGeral.Value, IDServico = x.IDServico.Value })
                .Select(x => x.Key);

            var aplicadoServicoDAO = new QuestionarioGeralAplicadoServicoDAO(TransactionDB, Controller);
            foreach (var vinculo in vinculos)
            {
                var existente = await QuestionarioGeralAplicadoDAO.VerficaQuestionariosServicoAsync(Atendimento.IDAtendimento, Atendimento.IDParceiro, vinculo.IDQuestionarioGeral, vinculo.IDServico);
                if (existente != null)
                {
                    var aplicado = await QuestionarioGeralAplicadoDAO.GetAsync(existente.IDQuestionarioGeralAplicado) ?? existente;
                    if (!questionarios.Any(x => x.IDQuestionarioGeralAplicado == aplicado.IDQuestionarioGeralAplicado))
                        questionarios.Add(aplicado);
                    continue;
                }

                var novo = new QuestionarioGeralAplicado
                {
                    IDQuestionarioGeral = vinculo.IDQuestionarioGeral,
                    Situacao = QuestionarioGeralAplicadoSituacao.Aberto
                };
                await QuestionarioGeralAplicadoDAO.SalvarAsync(novo);
                await aplicadoServicoDAO.SalvarAsync(new QuestionarioGeralAplicadoServico
                {
                    IDAtendimento = Atendimento.IDAtendimento,
                    IDQuestionarioGeralAplicado = novo.IDQuestionarioGeralAplicado,
                    IDServico = vinculo.IDServico
                });
                questionarios.Add(novo);
            }
            return questionarios;
        }
    }
}
