using System;

namespace CRM.Entidades.container.POMarketing
{
    public class ContainerPOMarketingHistoricoVersao
    {
        public long IDPOMARKETING { get; set; }
        public long? IDPOMARKETINGVERSAO { get; set; }
        public string NUMEROVERSAO { get; set; }
        public string ANO { get; set; }
        public int? SITUACAO { get; set; }
        public string SITUACAOBLOQUEIO { get; set; }
        public string PROJETADO { get; set; }
        public string ORCAMENTO { get; set; }
        public long? IDPOMARKETINGGERAL { get; set; }
        public DateTime? DATAHORASOLICITACAO { get; set; }
    }
}
