using CRM;
using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// The questionnaire listing (IConsultaQuestionarioGeral): the questionnaires in force today
    /// that the user has not applied yet (applied id -1, to answer), followed by those the user
    /// applied, newest first.
    /// </summary>
    public class ConsultaQuestionarioGeralBO : IConsultaQuestionarioGeral
    {
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public ConsultaQuestionarioGeralBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
        }

        public async Task<List<ConsultaQuestionarioGeral>> ConsultaQuestionariosGerais(FiltroQuestionarioGeralTipoQuestionario? TipoQuestionario, long? IDParceiro)
        {
            var questionarios = await new QuestionarioGeralDAO(TransactionDB, Controller).GetListAsync(TipoQuestionario.HasValue ? (int?)TipoQuestionario.Value : null);
            var questaoDAO = new QuestionarioGeralQuestaoDAO(TransactionDB, Controller);
            var aplicados = new QuestionarioGeralAplicadoDAO(TransactionDB, Controller).GetList()
                .Where(a => a.IDUsuarioCadastro == Contexto.Instance.IDUsuario)
                .ToList();
            var hoje = Contexto.Instance.DataHoraAtual.Date;
            var lista = new List<ConsultaQuestionarioGeral>();

            foreach (var questionario in questionarios)
            {
                int questoes = (await questaoDAO.GetListPorQuestionarioGeralAsync(questionario.IDQuestionarioGeral)).Count;
                var tipo = (QuestionarioGeralTipoQuestionario)(questionario.TipoQuestionario ?? 0);
                bool vigente = (questionario.DataInicioVigencia == null || questionario.DataInicioVigencia.Value.Date <= hoje)
                            && (questionario.DataFimVigencia == null || questionario.DataFimVigencia.Value.Date >= hoje);

                var doQuestionario = aplicados.Where(a => a.IDQuestionarioGeral == questionario.IDQuestionarioGeral).OrderByDescending(a => a.DataHoraCadastro).ToList();
                if (vigente && !IDParceiro.HasValue && doQuestionario.Count == 0)
                    lista.Add(Consulta(questionario, tipo, questoes, null));
                foreach (var aplicado in doQuestionario)
                    lista.Add(Consulta(questionario, tipo, questoes, aplicado));
            }
            return lista;
        }

        private static ConsultaQuestionarioGeral Consulta(QuestionarioGeral questionario, QuestionarioGeralTipoQuestionario tipo, int questoes, QuestionarioGeralAplicado aplicado)
        {
            return new ConsultaQuestionarioGeral
            {
                IDQuestionarioGeral = questionario.IDQuestionarioGeral,
                IDQuestionarioGeralAplicado = aplicado?.IDQuestionarioGeralAplicado ?? -1,
                DescricaoQuestionarioGeral = questionario.Descricao,
                TipoQuestionario = tipo,
                TipoQuestionarioDescricao = ((Enum)tipo).GetEnumDescription(),
                Situacao = aplicado == null ? null : (aplicado.SituacaoDescricao ?? ((Enum)aplicado.Situacao).GetEnumDescription()),
                QntQuestoes = questoes,
                DataSolicitacao = aplicado?.DataHoraCadastro ?? DateTime.MinValue,
                DataHoraCadastro = aplicado?.DataHoraCadastro
            };
        }
    }
}
