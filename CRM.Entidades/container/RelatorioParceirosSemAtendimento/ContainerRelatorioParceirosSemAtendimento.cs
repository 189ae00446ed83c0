using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.Entidades.container.RelatorioParceirosSemAtendimento
{
    public class ContainerRelatorioParceirosSemAtendimento
    {
        public Usuario Usuario { get; set; }
        public List<RelatorioParceirosSemAtendimentoItem> Itens { get; set; }
    }
}
