using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("REGRAETAPAPAPELPROCESSO")]
    public class RegraEtapaPapelProcesso : SyncEntity
    {
        [Key] [Column("IDREGRAETAPAPAPELPROCESSO")]
        public long IDRegraEtapaPapelProcesso { get; set; }
        [Column("IDPAPELPROCESSO")]
        public long? IDPapelProcesso { get; set; }
        [Column("IDREGRAETAPA")]
        public long? IDRegraEtapa { get; set; }
        [Column("NOTIFICARREPROVACAO")]
        public RegraEtapaNotificarReprovacao NotificarReprovacao { get; set; }
        [Column("PP")]
        public string Pp { get; set; }
    }
}
