using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("LGPDBLOQUEIOETAPAMOTIVO")]
    public class LgpdBloqueioEtapaMotivo : SyncEntity
    {
        [Key] [Column("IDLGPDBLOQUEIOETAPAMOTIVO")]
        public long IDLgpdBloqueioEtapaMotivo { get; set; }
        [Column("IDLGPDBLOQUEIOETAPA")]
        public long? IDLgpdBloqueioEtapa { get; set; }
        [Column("PBM")]
        public string Pbm { get; set; }
    }
}
