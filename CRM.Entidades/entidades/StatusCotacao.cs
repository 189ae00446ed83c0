using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("STATUSCOTACAO")]
    public class StatusCotacao : SyncEntity
    {
        [Key] [Column("IDSTATUSCOTACAO")]
        public long IDStatusCotacao { get; set; }
    }
}
