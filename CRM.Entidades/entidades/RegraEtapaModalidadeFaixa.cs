using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("REGRAETAPAMODALIDADEFAIXA")]
    public class RegraEtapaModalidadeFaixa : SyncEntity
    {
        [Key] [Column("IDREGRAETAPAMODALIDADEFAIXA")]
        public long IDRegraEtapaModalidadeFaixa { get; set; }
        [Column("IDREGRAETAPA")]
        public long? IDRegraEtapa { get; set; }
    }
}
