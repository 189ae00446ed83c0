using System;

namespace CRM.Entidades.container
{
    public class ContainerAtividadeServicoDetalhe
    {
        public long? IDSERVICO { get; set; }
        public string SERVICO { get; set; }
        public long? IDSAFRA { get; set; }
        public string SAFRA { get; set; }
        public long? IDPROPRIEDADE { get; set; }
        public string PROPRIEDADE { get; set; }
        public string USUARIO { get; set; }
        public DateTime? DATAINICIO { get; set; }
        public long? IDATENDIMENTO { get; set; }
        public long? IDPARCEIRO { get; set; }
        public string PARCEIRO { get; set; }
        public long? IDSERVICOATENDIMENTO { get; set; }
        public string CULTURA { get; set; }
        public string CONSIDERACOES { get; set; }
    }
}
