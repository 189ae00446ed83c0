using System;

namespace CRM.Entidades.container
{
    public class ContainerAgendasSolicitacaoServico
    {
        public long? IDSSSOLICITACAO { get; set; }
        public long IDSSSERVICO { get; set; }
        public int? SITUACAO { get; set; }
        public long? IDAGENDA { get; set; }
        public string DESCRICAO { get; set; }
        public DateTime? DATAHORAINICIO { get; set; }
        public DateTime? DATAHORAFIM { get; set; }
        public string PARCEIRODESCRICAO { get; set; }
        public string LOCALDESCRICAO { get; set; }
        public string ENDERECO { get; set; }
    }
}
