using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("REGRAETAPAEMAILACOMPANHAMENTO")]
    public class RegraEtapaEmailAcompanhamento : SyncEntity
    {
        [Key] [Column("IDREGRAETAPAEMAILACOMPANHAMENTO")]
        public long IDRegraEtapaEmailAcompanhamento { get; set; }
        [Column("IDREGRAETAPA")]
        public long? IDRegraEtapa { get; set; }
    }
}
