using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PROPOSTACREDITOBLOQUEIOETAPAMOTIVO")]
    public class PropostaCreditoBloqueioEtapaMotivo : SyncEntity
    {
        [Key] [Column("IDPROPOSTACREDITOBLOQUEIOETAPAMOTIVO")]
        public long IDPropostaCreditoBloqueioEtapaMotivo { get; set; }
        [Column("IDPROPOSTACREDITOBLOQUEIOETAPA")]
        public long? IDPropostaCreditoBloqueioEtapa { get; set; }
        [Column("MOTIVO")]
        public string Motivo { get; set; }
    }
}
