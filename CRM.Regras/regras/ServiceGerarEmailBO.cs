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
