using System;

namespace CRM.Entidades.container
{
    public class ContainerAtividadeVistoria
    {
        public long? IDSAFRA { get; set; }
        public long? IDPROPRIEDADE { get; set; }
        public long? IDTALHAO { get; set; }
        public int? TIPO { get; set; }
        public long ID { get; set; }
        public DateTime? DATACADASTRO { get; set; }
        public long? IDTALHAOFISICO { get; set; }
        public long? IDLOCAL { get; set; }
        public long? IDPARCEIRO { get; set; }
        public long? IDATENDIMENTO { get; set; }
        public long IDVISTORIA { get; set; }
        public DateTime? DATAINICIO { get; set; }
        public string PARCEIRO { get; set; }
        public string SAFRA { get; set; }
        public string PROPRIEDADE { get; set; }
        public string TALHAO { get; set; }
        public string ESTADIO { get; set; }
        public decimal? PRODUTIVIDADE { get; set; }
    }
}
