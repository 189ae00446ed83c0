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

        /// <summary>
        /// Saves the applied questionnaire and, when its questions are loaded, the answers the
        /// questionnaire screens hold in each question (ContainerQuestionarioGeralPreVisualizacao),
        /// in place of the ones stored before.
        /// </summary>
        public Task SalvarAsync(QuestionarioGeralAplicado QuestionarioGeralAplicado)
        {
            var questoes = QuestionarioGeralAplicado.QuestionarioGeralEntidade?.listaQuestionarioGeralQuestao;
            if (questoes == null)
                return QuestionarioGeralAplicadoDAO.SalvarAsync(QuestionarioGeralAplicado);
            return SalvarAsync(QuestionarioGeralAplicado, false, true, true, questoes.SelectMany(RespostasDaQuestao).ToList());
        }

        /// <summary>
        /// A question's answers as stored: text, number, date (dd/MM/yyyy HH:mm:ss) and yes/no (1/0)
        /// in Resposta, a chosen option (or each of several) by its id, a matrix by cell.
        /// </summary>
        private static IEnumerable<QuestionarioGeralAplicadoResposta> RespostasDaQuestao(QuestionarioGeralQuestao Questao)
        {
            var tela = Questao.ContainerQuestionarioGeralPreVisualizacao;
            if (tela == null)
                yield break;
            string texto = tela.RespostaTexto
                ?? tela.RespostaDecimal?.ToString(System.Globalization.CultureInfo.InvariantCulture)
                ?? tela.RespostaData?.ToString("dd/MM/yyyy HH:mm:ss")
                ?? (tela.RespostaBool.HasValue ? (tela.RespostaBool.Value ? "1" : "0") : null);
            if (!string.IsNullOrEmpty(texto) || tela.RespostaOpcao != null)
                yield return new QuestionarioGeralAplicadoResposta { IDQuestionarioGeralQuestao = Questao.IDQuestionarioGeralQuestao, Resposta = texto, IDQuestionarioGeralQuestaoOpcao = tela.RespostaOpcao?.IDQuestionarioGeralQuestaoOpcao };
            foreach (var opcao in tela.ListRespostaOpcao ?? new List<QuestionarioGeralQuestaoOpcao>())
                yield return new QuestionarioGeralAplicadoResposta { IDQuestionarioGeralQuestao = Questao.IDQuestionarioGeralQuestao, IDQuestionarioGeralQuestaoOpcao = opcao.IDQuestionarioGeralQuestaoOpcao, Resposta = opcao.DescricaoOpcao };
            foreach (var celula in tela.ListRespostaMatriz ?? new List<ContainerQuestionarioGeralMatrizPreVisualizacao>())
                yield return new QuestionarioGeralAplicadoResposta
                {
                    IDQuestionarioGeralQuestao = Questao.IDQuestionarioGeralQuestao,
                    Idopcaolinhamatriz = celula.IDQuestionarioGeralQuestaoOpcaoLinha,
                    Idopcaocolunamatriz = celula.IDQuestionarioGeralQuestaoOpcaoColuna,
                    Resposta = celula.RespostaString ?? celula.Resposta?.ToString(System.Globalization.CultureInfo.InvariantCulture)
                };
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

        /// <summary>
        /// Throws, with the reason, when the applied questionnaire cannot be answered: it does not
        /// exist or it is no longer open.
        /// </summary>
        public async Task PermiteResponder(long IDQuestionarioGeralAplicado)
        {
            var aplicado = await QuestionarioGeralAplicadoDAO.GetAsync(IDQuestionarioGeralAplicado);
            if (aplicado == null)
                throw new Exception("Avaliação não encontrada.");
            if (aplicado.Situacao != QuestionarioGeralAplicadoSituacao.Aberto)
                throw new Exception("Esta avaliação não está em aberto e não pode ser respondida.");
        }

        /// <summary>
        /// The applied questionnaire with the parts asked for: its questionnaire (with the
        /// questions, and the related documents), its products, its demonstration field (with the
        /// field's season) and the field's product.
        /// </summary>
        public async Task<QuestionarioGeralAplicado> GetAsync(long IDQuestionarioGeralAplicado, bool CarregaQuestionarioGeral, bool CarregaQuestoes, bool CarregaRespostas,
            bool CarregaProdutos, bool CarregaCampoDemonstrativo, bool CarregaCampoDemonstrativoProduto, bool CarregaSafra, bool CarregaDocumentosRelacionados)
        {
            var aplicado = await QuestionarioGeralAplicadoDAO.GetAsync(IDQuestionarioGeralAplicado);
            if (aplicado == null)
                return null;

            if (CarregaQuestionarioGeral)
            {
                aplicado.QuestionarioGeralEntidade = await new QuestionarioGeralBO(TransactionDB, Controller).GetAsync(aplicado.IDQuestionarioGeral, CarregaDocumentosRelacionados);
                if (aplicado.QuestionarioGeralEntidade != null && CarregaQuestoes)
                    aplicado.QuestionarioGeralEntidade.listaQuestionarioGeralQuestao = await new QuestionarioGeralQuestaoDAO(TransactionDB, Controller).GetListPorQuestionarioGeralAsync(aplicado.IDQuestionarioGeral);
            }
            if (CarregaRespostas)
                aplicado.listaQuestionarioGeralAplicadoResposta = await new QuestionarioGeralAplicadoRespostaDAO(TransactionDB, Controller).GetListByIDQuestionarioGeralAplicado(IDQuestionarioGeralAplicado);
            if (CarregaProdutos)
                aplicado.listaQuestionarioGeralAplicadoProduto = await new QuestionarioGeralAplicadoProdutoDAO(TransactionDB, Controller).GetListByIDQustionarioGeralAplicadoAsync(IDQuestionarioGeralAplicado);
            if (CarregaCampoDemonstrativo && aplicado.IDCampoDemonstrativo.HasValue)
            {
                aplicado.CampoDemonstrativoEntidade = await new CampoDemonstrativoDAO(TransactionDB, Controller).GetAsync(aplicado.IDCampoDemonstrativo.Value);
                if (aplicado.CampoDemonstrativoEntidade?.IDSafra != null && CarregaSafra)
                    aplicado.CampoDemonstrativoEntidade.SafraEntidade = new SafraDAO(TransactionDB, Controller).Get(aplicado.CampoDemonstrativoEntidade.IDSafra.Value, false);
            }
            if (CarregaCampoDemonstrativoProduto && aplicado.IDCampoDemonstrativoProduto.HasValue)
                aplicado.CampoDemonstrativoProdutoEntidade = await new CampoDemonstrativoProdutoDAO(TransactionDB, Controller).GetAsync(aplicado.IDCampoDemonstrativoProduto.Value);
            return aplicado;
        }

        /// <summary>
        /// Saves the applied questionnaire; with SalvarProdutos also its products, and with
        /// SalvarRespostas the answers given (after removing the ones stored before, when
        /// ExcluirRespostasAnteriores), each tied to it.
        /// </summary>
        public async Task SalvarAsync(QuestionarioGeralAplicado QuestionarioGeralAplicado, bool SalvarProdutos, bool SalvarRespostas, bool ExcluirRespostasAnteriores, List<QuestionarioGeralAplicadoResposta> Respostas)
        {
            await QuestionarioGeralAplicadoDAO.SalvarAsync(QuestionarioGeralAplicado);
            long id = QuestionarioGeralAplicado.IDQuestionarioGeralAplicado;

            if (SalvarProdutos)
            {
                var produtoDAO = new QuestionarioGeralAplicadoProdutoDAO(TransactionDB, Controller);
                foreach (var produto in QuestionarioGeralAplicado.listaQuestionarioGeralAplicadoProduto ?? new List<QuestionarioGeralAplicadoProduto>())
                {
                    produto.IDQuestionarioGeralAplicado = id;
                    await produtoDAO.SalvarAsync(produto);
                }
            }
            if (SalvarRespostas)
            {
                var respostaDAO = new QuestionarioGeralAplicadoRespostaDAO(TransactionDB, Controller);
                if (ExcluirRespostasAnteriores)
                    foreach (var anterior in await respostaDAO.GetListByIDQuestionarioGeralAplicado(id))
                        respostaDAO.Excluir(anterior.IDQuestionarioGeralAplicadoResposta);
                foreach (var resposta in Respostas ?? QuestionarioGeralAplicado.listaQuestionarioGeralAplicadoResposta ?? new List<QuestionarioGeralAplicadoResposta>())
                {
                    resposta.IDQuestionarioGeralAplicado = id;
                    await respostaDAO.SalvarAsync(resposta);
                }
            }
        }
    }
}
