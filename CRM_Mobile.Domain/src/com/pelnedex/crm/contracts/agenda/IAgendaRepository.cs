/*
 * Extends IRepository for Agenda with status updates, a cancellation justificativa, links between
 * an agenda and an atendimento, and user-scoped searches in both sync and async forms.
 */
using com.pelnedex.crm.domain.agenda;
using com.pelnedex.crm.domain.servicoagenda;
using com.pelnedex.crm.utils.enuns;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace com.pelnedex.crm.contracts.agenda
{
    /// <summary>
    /// Contrato com o banco para a entidade agenda
    /// </summary>
    public interface IAgendaRepository : IRepository<Agenda>
    {
        long? insertAgendaAtendimento(long idAgenda, long idAtendimento);
        /// <summary>
        /// Accepts nullable IDs, whereas insertAgendaAtendimento and RemoverAgendaAtendimento take
        /// non-nullable ones.
        /// </summary>
        bool ExisteAgendaAtendimento(long? idAgenda, long? idAtendimento);
        void updateStatusAgendaCancelada(long idAgenda);
        void updateStatusAgendaRealizada(long idAgenda);
        void updateStatusAgendaPendente(long idAgenda);
        /// <summary>
        /// Reports the justificativa update as a bool, while the three status updates above return
        /// nothing.
        /// </summary>
        bool updateJustificativaCancelamento(long idAgenda, string justificativa);
        string findJustificativaCancelamento(long idAgenda);
        List<Agenda> findAgendaDoUsuario(string condicao, DateTime? data, DCEnums.TipoBuscaAgenda tipoBuscaAgenda = DCEnums.TipoBuscaAgenda.AGENDA);

        /// <summary>
        /// Unlike findAgendaDoUsuario, this takes the date as a string rather than a DateTime?.
        /// Both default tipoBuscaAgenda to AGENDA.
        /// </summary>
        Task<List<Agenda>> findAgendaDoUsuarioAsync(string condicao, string data, DCEnums.TipoBuscaAgenda tipoBuscaAgenda = DCEnums.TipoBuscaAgenda.AGENDA);
        
        List<AgendaServico> GetServicosAgenda(long IDAgenda);
        List<AgendaParticipante> GetParticipantesAgenda(long IDAgenda);

        Task<int> countAgendasDoUsuarioDiaAsync(string condicao);
        
        bool RemoverAgendaAtendimento(long idAgenda, long idAtendimento);
    }
}
