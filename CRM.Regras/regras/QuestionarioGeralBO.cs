using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// General questionnaires (QUESTIONARIOGERAL): reading one, with its related documents, and
    /// the listing row of an applied questionnaire that the answering screen opens.
    /// </summary>
    public class QuestionarioGeralBO
    {
        private readonly QuestionarioGeralDAO QuestionarioGeralDAO;
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public QuestionarioGeralBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            QuestionarioGeralDAO = new QuestionarioGeralDAO(TransactionDB, Controller);
        }

        public QuestionarioGeral Get(long IDQuestionarioGeral)
        {
            return QuestionarioGeralDAO.Get(IDQuestionarioGeral);
        }

        /// <summary>The questionnaire; with CarregarDependencias also its related documents.</summary>
        public async Task<QuestionarioGeral> GetAsync(long IDQuestionarioGeral, bool CarregarDependencias = false)
        {
            var questionario = await QuestionarioGeralDAO.GetAsync(IDQuestionarioGeral);
            if (questionario != null && CarregarDependencias)
            {
                var documentoDAO = new QuestionarioGeralDocumentoRelacionadoDAO(TransactionDB, Controller);
                questionario.listaQuestionarioGeralDocumentoRelacionado = await documentoDAO.GetListPorQuestionarioGeralAsync(IDQuestionarioGeral);
                foreach (var documento in questionario.listaQuestionarioGeralDocumentoRelacionado)
                    documento.DocumentoDeRelacionamentoEntidade = documentoDAO.GetDocumentoDeRelacionamentoEntidade(documento.IDDocumentoDeRelacionamento);
            }
            return questionario;
        }

        /// <summary>
        /// The applied questionnaire as the answering screen lists it (questionnaire, type,
        /// partner of the visit it was applied in); null when it does not exist.
        /// </summary>
        public ConsultaQuestionarioGeral GetQuestionarioServicoPorIDQuestionarioGeralAplicado(long IDQuestionarioGeralAplicado)
        {
            var aplicado = new QuestionarioGeralAplicadoDAO(TransactionDB, Controller).Get(IDQuestionarioGeralAplicado);
            if (aplicado == null)
                return null;
            var questionario = QuestionarioGeralDAO.Get(aplicado.IDQuestionarioGeral);
            return new ConsultaQuestionarioGeral
            {
                IDQuestionarioGeral = aplicado.IDQuestionarioGeral,
                IDQuestionarioGeralAplicado = aplicado.IDQuestionarioGeralAplicado,
                DescricaoQuestionarioGeral = questionario?.Descricao,
                TipoQuestionario = (QuestionarioGeralTipoQuestionario)(questionario?.TipoQuestionario ?? 0),
                Situacao = aplicado.SituacaoDescricao ?? aplicado.Situacao.ToString(),
                DataHoraCadastro = aplicado.DataHoraCadastro,
                DataSolicitacao = aplicado.DataHoraCadastro
            };
        }
    }
}
