using System;
using System.Collections.Generic;

namespace com.pelnedex.crm.com.pelnedex.crm.interfacebo
{
    /// <summary>
    /// Interface para gerar o conteúdo do email
    /// </summary>
    public class ServiceGerarEmailBOImpl : CRM_Mobile.Domain.com.pelnedex.cm.interfaces.IServiceGerarEmailBO
    {
        /// <summary>
        /// Every generator below returns the subject at index 0 and the body at index 1, and
        /// callers depend on that order.
        /// </summary>
        public CRM.Regras.regras.ServiceGerarEmailBO ServiceGerarEmailBO;

        public ServiceGerarEmailBOImpl()
        {
            this.ServiceGerarEmailBO = new CRM.Regras.regras.ServiceGerarEmailBO(null, null);
        }

        /// <summary>
        /// Gerar Email informando nova Agenda com Compartilhamento
        /// </summary>
        public List<string> GerarEmailAgendaCompartilhada(long IDAgenda, string Descricao, string Agendador, string[] Participantes, string DataHoraInicio, string DataHoraFim, string Parceiro, string Local, string[] Servicos, string Destinatario)
        {
            // Arguments are passed through in the same order, so parameter order must match the
            // rules method.
            var email = this.ServiceGerarEmailBO.GerarEmailAgendaCompartilhada(IDAgenda, Descricao, Agendador, Participantes, DataHoraInicio, DataHoraFim, Parceiro, Local, Servicos, Destinatario);

            return new List<string> { email.Assunto, email.Mensagem };
        }

        /// <summary>
        /// Gerar Email informando cancelamento de Agenda com Compartilhamento
        /// </summary>
        public List<string> GerarEmailAgendaCompartilhadaCancelamento(long IDAgenda, string Descricao, string Justificativa, string Agendador, string[] Participantes, string DataHoraInicio, string DataHoraFim, string Parceiro, string Local, string[] Servicos, string Destinatario)
        {
            var email = this.ServiceGerarEmailBO.GerarEmailAgendaCompartilhadaCancelamento(IDAgenda, Descricao, Justificativa, Agendador, Participantes, DataHoraInicio, DataHoraFim, Parceiro, Local, Servicos, Destinatario);

            return new List<string> { email.Assunto, email.Mensagem };
        }

        /// <summary>
        /// Gerar Email informando nova Agenda sem Compartilhamento
        /// </summary>
        public List<string> GerarEmailNovaAgenda(long IDAgenda, string Descricao, string Parceiro, string Local, string Endereco, string DataHoraInicio, string DataHoraFim, string EmailDestinatario)
        {
            var email = this.ServiceGerarEmailBO.GerarEmailNovaAgenda(IDAgenda, Descricao, Parceiro, Local, Endereco, DataHoraInicio, DataHoraFim, EmailDestinatario);

            return new List<string> { email.Assunto, email.Mensagem };
        }

        /// <summary>
        /// Gerar Email relacionado a atendimento não cumprido
        /// </summary>
        public void GerarEmailServicoAtendimento(long IDServicoAtendimento, long IDUsuario, string Parceiro, string Servico, DateTime DataInicio, string HoraInicio, string Observacao)
        {
            this.ServiceGerarEmailBO.GerarEmailServicoAtendimento(IDServicoAtendimento, IDUsuario, Parceiro, Servico, DataInicio, HoraInicio, Observacao);
        }
    }
}
