using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PROPOSTACREDITOBLOQUEIOETAPA")]
    public class PropostaCreditoBloqueioEtapa : SyncEntity
    {
        [Key] [Column("IDPROPOSTACREDITOBLOQUEIOETAPA")]
        public long IDPropostaCreditoBloqueioEtapa { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDUSUARIO")]
        public long IDUsuario { get; set; }
    }
}
