using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("AGENDA")]
    public class Agenda : SyncEntity
    {
        [Key] [Column("IDAGENDA")]
        public long idagenda { get; set; }
        [Column("IDCHAVE")]
        public long IDChave { get; set; }
        [Column("CHAVE")]
        public string chave { get; set; }
    }
}
