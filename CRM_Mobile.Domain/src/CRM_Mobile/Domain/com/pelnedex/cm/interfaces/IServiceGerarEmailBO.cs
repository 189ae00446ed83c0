/*
 * Declares four e-mail builders: a void one for a ServicoAtendimento, and three for agendas that
 * each return a list of strings. Dates and times are passed as plain strings, except DataInicio in
 * GerarEmailServicoAtendimento, which is a DateTime paired with a separate HoraInicio string.
 */
using com.pelnedex.crm.domain.agenda;
using System;
using System.Collections.Generic;

namespace CRM_Mobile.Domain.com.pelnedex.cm.interfaces
{
    public interface IServiceGerarEmailBO
    {
        void GerarEmailServicoAtendimento(long IDServicoAtendimento, long IDUsuario, string Parceiro, string Servico, DateTime DataInicio, string HoraInicio, string Observacao);
        List<string> GerarEmailNovaAgenda(
            long IDAgenda,
            string Descricao,
            string Parceiro,
            string Local,
            string Endereco,
            string DataHoraInicio,
            string DataHoraFim,
            string EmailDestinatario
        );
        List<string> GerarEmailAgendaCompartilhada(
            long IDAgenda, 
            string Descricao,
            string Agendador,
            string[] Participantes,
            string DataHoraInicio,
            string DataHoraFim,
            string Parceiro,
            string Local,
            string[] Servicos,
            string Destinatario
        );
        /// <summary>
        /// Has the same parameters as GerarEmailAgendaCompartilhada, with Justificativa inserted
        /// after Descricao, so every positional argument after it shifts by one.
        /// </summary>
        List<string> GerarEmailAgendaCompartilhadaCancelamento(
            long IDAgenda,
            string Descricao,
            string Justificativa,
            string Agendador,
            string[] Participantes,
            string DataHoraInicio,
            string DataHoraFim,
            string Parceiro,
            string Local,
            string[] Servicos,
            string Destinatario
        );
    }
}
