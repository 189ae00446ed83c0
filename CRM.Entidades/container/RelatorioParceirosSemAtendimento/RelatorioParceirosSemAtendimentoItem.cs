using System.Collections.Generic;

namespace CRM.Entidades.container.RelatorioParceirosSemAtendimento
{
    public class RelatorioParceirosSemAtendimentoItem
    {
        public long IdUsuario { get; set; }
        public string Nome { get; set; }
        public List<RelatorioParceirosSemAtendimentoParceiros> ParceirosNaoAtendidos { get; set; }
    }
}
