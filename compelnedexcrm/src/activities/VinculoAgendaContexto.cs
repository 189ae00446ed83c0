using System.Collections.Generic;
using com.pelnedex.crm.domain.atendimento;

namespace com.pelnedex.crm.activities
{
    /// <summary>
    /// What a visit holds while it is being linked to an appointment: the visit, the appointments
    /// offered for it and the screen that asks (read by CRMActivity.VinculoAgendaUnica/Multipla).
    /// </summary>
    internal sealed class VinculoAgendaContexto
    {
        public Atendimento Atendimento;
        public List<global::CRM.Entidades.entidades.Agenda> agendas;
        public CRMActivity activity;
    }
}
