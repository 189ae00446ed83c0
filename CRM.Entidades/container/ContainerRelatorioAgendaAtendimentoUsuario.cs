using System;

namespace CRM.Entidades.container
{
    public class ContainerRelatorioAgendaAtendimentoUsuario
    {
        public string ProfissionalNome { get; set; }
        public DateTime DataAgenda { get; set; }
    }
}
