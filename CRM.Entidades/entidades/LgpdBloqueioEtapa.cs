using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("LGPDBLOQUEIOETAPA")]
    public class LgpdBloqueioEtapa : SyncEntity
    {
        [Key] [Column("IDLGPDBLOQUEIOETAPA")]
        public long IDLgpdBloqueioEtapa { get; set; }
        [Column("DATAHORA")]
        public DateTime DataHora { get; set; }
        [Column("IDUSUARIO")]
        public long IDUsuario { get; set; }
    }
}
