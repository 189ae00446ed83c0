using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("REGISTRANTE")]
    public class Registrante : SyncEntity
    {
        [Key] [Column("IDREGISTRANTE")]
        public long idregistrante { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
