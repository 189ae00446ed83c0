using System;

namespace CRM.Entidades.container.RelatorioParceirosSemAtendimento
{
    public class RelatorioParceirosSemAtendimentoParceiros
    {
        public long IdParceiro { get; set; }
        public string Nome { get; set; }
        public DateTime UltimoAtendimento { get; set; }
    }
}
