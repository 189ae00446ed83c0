using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.Entidades.container.Lead
{
    public class ContainerCadastroLead
    {
        public ConfiguradorLead ConfiguradorLead { get; set; }
        public ContainerConverterLead ContainerConverterLead { get; set; } = new ContainerConverterLead();
        public int BloquearEdicaoCPFCNPJ { get; set; }
        public int UtilizaRUC { get; set; }
        public entidades.Lead Lead { get; set; }
        public List<ItemDCTimeLineLead> LinhaDoTempo { get; set; } = new List<ItemDCTimeLineLead>();
    }
}
