using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("OPORTUNIDADEMOTIVO")]
    public class OportunidadeMotivo : SyncEntity
    {
        [Key] [Column("IDOPORTUNIDADEMOTIVO")]
        public long IDOportunidadeMotivo { get; set; }
    }
}
