using System;
using System.Collections.Generic;

namespace CRM.Entidades.container
{
    public class ContainerRelatorioAgendaAtendimentoUsuario
    {
        public string ProfissionalNome { get; set; }
        public DateTime DataAgenda { get; set; }
        /// <summary>The report rows of this professional.</summary>
        public List<ContainerRelatorioAgendaAtendimento> Dados { get; set; }
    }
}
