using CRM.Entidades.container;
using System.Threading.Tasks;
using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Builds the e-mails the app sends about agendas and visit services (subject and text), and
    /// queues those it sends itself in the EMAIL outbox that the sync uploads.
    /// </summary>
    public class ServiceGerarEmailBO
    {
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public ServiceGerarEmailBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
        }

        /// <summary>
        /// A new agenda shared with other participants.
        /// </summary>
        public Email GerarEmailAgendaCompartilhada(long IDAgenda, string Descricao, string Agendador, string[] Participantes, string DataHoraInicio, string DataHoraFim, string Parceiro, string Local, string[] Servicos, string Destinatario)
        {
            var Texto = new StringBuilder();
            Texto.AppendLine($"{Agendador} compartilhou a agenda {IDAgenda} com você.");
            AgendaCompartilhada(Texto, Descricao, Agendador, Participantes, DataHoraInicio, DataHoraFim, Parceiro, Local, Servicos);
            return NovoEmail($"Agenda compartilhada: {Descricao}", Texto, Destinatario);
        }

        /// <summary>
        /// A shared agenda that was cancelled, with the reason given.
        /// </summary>
        public Email GerarEmailAgendaCompartilhadaCancelamento(long IDAgenda, string Descricao, string Justificativa, string Agendador, string[] Participantes, string DataHoraInicio, string DataHoraFim, string Parceiro, string Local, string[] Servicos, string Destinatario)
        {
            var Texto = new StringBuilder();
            Texto.AppendLine($"{Agendador} cancelou a agenda {IDAgenda} compartilhada com você.");
            Linha(Texto, "Justificativa", Justificativa);
            AgendaCompartilhada(Texto, Descricao, Agendador, Participantes, DataHoraInicio, DataHoraFim, Parceiro, Local, Servicos);
            return NovoEmail($"Agenda cancelada: {Descricao}", Texto, Destinatario);
        }

        /// <summary>
        /// A new agenda of the user, not shared.
        /// </summary>
        public Email GerarEmailNovaAgenda(long IDAgenda, string Descricao, string Parceiro, string Local, string Endereco, string DataHoraInicio, string DataHoraFim, string EmailDestinatario)
        {
            var Texto = new StringBuilder();
            Texto.AppendLine($"Nova agenda {IDAgenda} registrada.");
            Linha(Texto, "Descrição", Descricao);
            Linha(Texto, "Parceiro", Parceiro);
            Linha(Texto, "Local", Local);
            Linha(Texto, "Endereço", Endereco);
            Linha(Texto, "Início", DataHoraInicio);
            Linha(Texto, "Fim", DataHoraFim);
            return NovoEmail($"Nova agenda: {Descricao}", Texto, EmailDestinatario);
        }

        /// <summary>
        /// Tells the user responsible for a service newly recorded in a partner visit about it:
        /// the message goes to the outbox addressed to the user's e-mail. A user without e-mail
        /// gets nothing.
        /// </summary>
        public void GerarEmailServicoAtendimento(long IDServicoAtendimento, long IDUsuario, string Parceiro, string Servico, DateTime DataInicio, string HoraInicio, string Observacao)
        {
            var Usuario = new UsuarioDAO(TransactionDB, Controller).GetPorID(IDUsuario);
            if (string.IsNullOrWhiteSpace(Usuario?.Email))
                return;

            var Texto = new StringBuilder();
            Texto.AppendLine($"O serviço {Servico} foi registrado no atendimento ao parceiro {Parceiro}.");
            Linha(Texto, "Serviço do atendimento", IDServicoAtendimento.ToString());
            Linha(Texto, "Data", $"{DataInicio:dd/MM/yyyy} {HoraInicio}".Trim());
            Linha(Texto, "Observação", Observacao);
            var Email = NovoEmail($"Serviço de atendimento: {Servico} - {Parceiro}", Texto, Usuario.Email);
            new EmailDAO(TransactionDB, Controller ?? DralaTraController.Instance).Salvar(Email);
        }

        private string EmailDoUsuario(long IDUsuario)
        {
            return new UsuarioDAO(TransactionDB, Controller).GetPorID(IDUsuario)?.Email;
        }

        private void Enfileirar(Email Email)
        {
            if (!string.IsNullOrWhiteSpace(Email?.EmailDestinatario))
                new EmailDAO(TransactionDB, Controller ?? DralaTraController.Instance).Salvar(Email);
        }

        /// <summary>
        /// Tells the current user that a request was registered (or that an analysis was added to
        /// it): the message goes to the outbox addressed to the user's e-mail.
        /// </summary>
        public Task GerarEmailENotificacaoSolicitacao(long solicitacaoId, bool novaSolicit, long? IDAnalise = null)
        {
            return Task.Run(() =>
            {
                var Texto = new StringBuilder();
                Texto.AppendLine(novaSolicit ? $"A solicitação {solicitacaoId} foi registrada." : $"A solicitação {solicitacaoId} recebeu uma nova análise.");
                Linha(Texto, "Análise", IDAnalise?.ToString());
                Enfileirar(NovoEmail(novaSolicit ? $"Nova solicitação {solicitacaoId}" : $"Nova análise da solicitação {solicitacaoId}", Texto, EmailDoUsuario(Contexto.Instance.IDUsuario)));
            });
        }

        /// <summary>
        /// Tells the current user about an activity recorded in a visit (service, recommendation,
        /// ...): kind, visit, crop season and property. Returns how many messages were queued.
        /// </summary>
        public int EnviaEmailsAtividades(ContainerEntidadeAtividadesEmail Atividade, string Tabela, string DescricaoAtividade)
        {
            var destinatario = EmailDoUsuario(Contexto.Instance.IDUsuario);
            if (Atividade == null || string.IsNullOrWhiteSpace(destinatario))
                return 0;
            var Texto = new StringBuilder();
            Texto.AppendLine($"{DescricaoAtividade} {Atividade.IDAtividade} registrado(a) no atendimento {Atividade.IDAtendimento}.");
            Linha(Texto, "Tipo", Tabela);
            Linha(Texto, "Safra", Atividade.IDSafra > 0 ? Atividade.IDSafra.ToString() : null);
            Linha(Texto, "Propriedade", Atividade.IDVinculoImobiliario > 0 ? Atividade.IDVinculoImobiliario.ToString() : null);
            Linha(Texto, "Talhão", Atividade.IDTalhaoFisico?.ToString());
            Enfileirar(NovoEmail($"{DescricaoAtividade} {Atividade.IDAtividade}", Texto, destinatario));
            return 1;
        }

        /// <summary>
        /// Sends the SOLMERA report of a visit's services to the given addresses (one message a
        /// recipient).
        /// </summary>
        public Task GerarEmailSOLMERAServico(long IDServicoAtendimento, List<string> Servicos, string Parceiro, List<string> Emails, object Relatorio)
        {
            return Task.Run(() =>
            {
                var Texto = new StringBuilder();
                Texto.AppendLine($"Relatório SOLMERA dos serviços do atendimento ao parceiro {Parceiro}.");
                Linha(Texto, "Serviços", Juntar(Servicos));
                Linha(Texto, "Serviço do atendimento", IDServicoAtendimento > 0 ? IDServicoAtendimento.ToString() : null);
                foreach (var destinatario in (Emails ?? new List<string>()).Where(e => !string.IsNullOrWhiteSpace(e)).Distinct())
                    Enfileirar(NovoEmail($"SOLMERA: {Parceiro}", Texto, destinatario));
            });
        }

        /// <summary>
        /// The message that an opportunity was lost, with its data and the reason; the caller
        /// uses its subject and text for the in-app notices too.
        /// </summary>
        public Email GerarEmailOportunidadeSituacaoPerdidoMotivoFechamento(long IDOportunidade, string Descricao, string DataPerdida, string Motivo, string Responsavel,
            string Parceiro, string Contato, string DataCriacao, string DataFechamentoEsperada, string Produtos, string Valor, string ProbabilidadeFechamento,
            string CamposAdicionais, string DescricaoMotivo, string Destinatarios)
        {
            var Texto = new StringBuilder();
            Texto.Append($"<br/><h4>{Drarator.Commom.TZ.TXT_OPORTUNIDADE_PERDIDA()}</h4><br/>");
            Texto.AppendLine($"{DataPerdida} {Motivo}".Trim());
            Linha(Texto, "Oportunidade", $"{IDOportunidade} - {Descricao}");
            Linha(Texto, "Responsável", Responsavel);
            Linha(Texto, "Parceiro", Parceiro);
            Linha(Texto, "Contato", Contato);
            Linha(Texto, "Criada em", DataCriacao);
            Linha(Texto, "Fechamento esperado", DataFechamentoEsperada);
            Linha(Texto, "Produtos", Produtos);
            Linha(Texto, "Valor", Valor);
            Linha(Texto, "Probabilidade de fechamento", ProbabilidadeFechamento);
            Linha(Texto, "Descrição do motivo", DescricaoMotivo);
            if (!string.IsNullOrWhiteSpace(CamposAdicionais))
                Texto.AppendLine(CamposAdicionais);
            var Email = NovoEmail($"{Drarator.Commom.TZ.TXT_OPORTUNIDADE_PERDIDA()}: {Descricao}", Texto, Destinatarios);
            Enfileirar(Email);
            return Email;
        }

        /// <summary>
        /// Tells the user responsible for an opportunity that its stage and/or situation changed
        /// (from, to); the message goes to the outbox addressed to the user's e-mail and is
        /// returned. A user without e-mail gets nothing queued.
        /// </summary>
        public Email GerarEmailOportunidadeEtapaSituacao(long IDOportunidade, string Descricao, string Parceiro, long IDUsuarioResponsavel,
            string EtapaAnterior, string EtapaAtual, string SituacaoAnterior, string SituacaoAtual)
        {
            var Texto = new StringBuilder();
            Texto.AppendLine($"A oportunidade {IDOportunidade} - {Descricao} foi alterada.");
            Linha(Texto, "Parceiro", Parceiro);
            if (EtapaAnterior != EtapaAtual)
                Linha(Texto, "Etapa", $"{EtapaAnterior} -> {EtapaAtual}");
            if (SituacaoAnterior != SituacaoAtual)
                Linha(Texto, "Situação", $"{SituacaoAnterior} -> {SituacaoAtual}");
            var Email = NovoEmail($"Oportunidade {IDOportunidade} alterada: {Descricao}", Texto, EmailDoUsuario(IDUsuarioResponsavel));
            Enfileirar(Email);
            return Email;
        }

        /// <summary>
        /// Tells the user that a SOLMERA record (recommendation, service, ...) was made for a
        /// partner.
        /// </summary>
        public void CriaEEnviaEmailSOLMERA(long IDUsuario, string Tipo, string Parceiro, long IDRegistro, string Observacao = null, long? IDSafra = null)
        {
            var Texto = new StringBuilder();
            Texto.AppendLine($"{Tipo} {IDRegistro} registrado(a) para o parceiro {Parceiro}.");
            Linha(Texto, "Safra", IDSafra?.ToString());
            Linha(Texto, "Observação", Observacao);
            Enfileirar(NovoEmail($"SOLMERA - {Tipo}: {Parceiro}", Texto, EmailDoUsuario(IDUsuario)));
        }

        /// <summary>
        /// Tells the current user that the loading order was saved. The report is produced by
        /// the screen; the outbox row holds the text only.
        /// </summary>
        public void GerarEmailOrdemCarregamento(long IDOrdemCarregamento, int Codigo, byte[] Relatorio)
        {
            var Texto = new StringBuilder();
            Texto.AppendLine($"A ordem de carregamento {Codigo} foi gravada.");
            Linha(Texto, "Ordem de carregamento", IDOrdemCarregamento.ToString());
            Enfileirar(NovoEmail($"Ordem de carregamento {Codigo}", Texto, EmailDoUsuario(Contexto.Instance.IDUsuario)));
        }

        /// <summary>Tells the current user that a loading order was reversed, with the reason.</summary>
        public Task GerarEmailOrdemCarregamentoEstorno(OrdemCarregamentoEstorno Estorno, byte[] Relatorio)
        {
            return Task.Run(() =>
            {
                var Texto = new StringBuilder();
                Texto.AppendLine($"A ordem de carregamento {Estorno.IDOrdemCarregamento} foi estornada.");
                Linha(Texto, "Justificativa", Estorno.Justificativa);
                Enfileirar(NovoEmail($"Estorno da ordem de carregamento {Estorno.IDOrdemCarregamento}", Texto, EmailDoUsuario(Contexto.Instance.IDUsuario)));
            });
        }

        private static void AgendaCompartilhada(StringBuilder Texto, string Descricao, string Agendador, string[] Participantes, string DataHoraInicio, string DataHoraFim, string Parceiro, string Local, string[] Servicos)
        {
            Linha(Texto, "Descrição", Descricao);
            Linha(Texto, "Agendador", Agendador);
            Linha(Texto, "Participantes", Juntar(Participantes));
            Linha(Texto, "Início", DataHoraInicio);
            Linha(Texto, "Fim", DataHoraFim);
            Linha(Texto, "Parceiro", Parceiro);
            Linha(Texto, "Local", Local);
            Linha(Texto, "Serviços", Juntar(Servicos));
        }

        private static string Juntar(IEnumerable<string> Itens)
        {
            return string.Join(", ", (Itens ?? Enumerable.Empty<string>()).Where(i => !string.IsNullOrWhiteSpace(i)));
        }

        /// <summary>
        /// One "label: value" line; empty values are left out.
        /// </summary>
        private static void Linha(StringBuilder Texto, string Rotulo, string Valor)
        {
            if (!string.IsNullOrWhiteSpace(Valor))
                Texto.AppendLine($"{Rotulo}: {Valor}");
        }

        private static Email NovoEmail(string Assunto, StringBuilder Texto, string Destinatario)
        {
            return new Email
            {
                Assunto = Assunto,
                Titulo = Assunto,
                Mensagem = Texto.ToString().TrimEnd(),
                EmailDestinatario = Destinatario,
                DataHora = Contexto.Instance?.DataHoraAtual ?? DateTime.Now
            };
        }
    }
}
