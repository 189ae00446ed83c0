using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("MAPASOLICITACAO")]
    public class MapaSolicitacao : SyncEntity
    {
        [Key] [Column("IDMAPASOLICITACAO")]
        public long IDMapaSolicitacao { get; set; }
    }
}
