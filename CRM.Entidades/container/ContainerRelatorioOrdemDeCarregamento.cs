using System;

namespace CRM.Entidades.container
{
    public class ContainerRelatorioOrdemDeCarregamento
    {
        public long IDORDEMCARREGAMENTO { get; set; }
        public string ORDEMDECARREGAMENTO { get; set; }
        public DateTime? DATADEMOVIMENTO { get; set; }
        public string RESPONSAVEL { get; set; }
        public string PARCEIRO { get; set; }
        public string TIPOORDEMDECARREGAMENTOENUM { get; set; }
    }
}
