using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("OPERADORA")]
    public class Operadora : SyncEntity
    {
        [Key] [Column("IDOPERADORA")]
        public long IDOperadora { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
