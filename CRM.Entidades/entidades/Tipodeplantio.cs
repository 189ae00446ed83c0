using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("TIPODEPLANTIO")]
    public class Tipodeplantio : SyncEntity
    {
        [Key] [Column("IDTIPODEPLANTIO")]
        public long idtipodeplantio { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
