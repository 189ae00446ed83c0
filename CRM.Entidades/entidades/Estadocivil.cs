using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("ESTADOCIVIL")]
    public class Estadocivil : SyncEntity
    {
        [Key] [Column("IDESTADOCIVIL")]
        public long IDEstadocivil { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
