using System;

namespace CRM.Entidades.container
{
    /// <summary>
    /// A row of the agenda's service report (AtendimentoDAO.GetDadosRelatorioAgendaAtendimento).
    /// </summary>
    public class ContainerRelatorioAgendaAtendimento
    {
        public DateTime DataAgenda { get; set; }
        public DateTime DataRealizada { get; set; }
        public string ParceiroNome { get; set; }
        public string ProfissionalNome { get; set; }
        public string ProfissionalLogin { get; set; }
        public long IDUsuario { get; set; }
        public string CpfCnpj { get; set; }
        public string TipoAtendimento { get; set; }
        public string Atividade { get; set; }
    }
}
