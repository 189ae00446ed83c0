using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("LGPDBLOQUEIOETAPAAPROVACAO")]
    public class LgpdBloqueioEtapaAprovacao : SyncEntity
    {
        [Key] [Column("IDLGPDBLOQUEIOETAPAAPROVACAO")]
        public long IDLgpdBloqueioEtapaAprovacao { get; set; }
        [Column("DATAHORA")]
        public DateTime? DataHora { get; set; }
        [Column("IDLGPDBLOQUEIOETAPA")]
        public long? IDLgpdBloqueioEtapa { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
    }
}
