using CRM.Entidades.enums;
using System;

namespace CRM.Entidades.container.ComissoesPrevistasFaturadas
{
    public class ContainerComissoesPrevistasFaturadasNfe
    {
        public string NUMERONOTAFISCAL { get; set; }
        public string PEDIDOERP { get; set; }
        public string CODIGO { get; set; }
        public int? SITUACAO { get; set; }
        public DateTime? DATA { get; set; }
        public string NOMEPARCEIRO { get; set; }
        public long? IDPVCONDICAOPAGAMENTO { get; set; }
        public PVTipoCondicaoPagamento TIPOCONDICAOPAGAMENTO { get; set; }
        public long? IDLOCAL { get; set; }
        public long? IDPARCEIRO { get; set; }
    }
}
