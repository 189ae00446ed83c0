using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("MAPASOLICITACAOOCORRENCIA")]
    public class MapaSolicitacaoOcorrencia : SyncEntity
    {
        [Key] [Column("IDMAPASOLICITACAOOCORRENCIA")]
        public long IDMapaSolicitacaoOcorrencia { get; set; }
        [Column("CHAVEINTEGRACAO")]
        public string ChaveIntegracao { get; set; }
        [Column("IDMAPASOLICITACAO")]
        public long? IDMapaSolicitacao { get; set; }
    }
}
