using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("TITULO")]
    public class Titulo : SyncEntity
    {
        [Key] [Column("IDTITULO")]
        public long IDTitulo { get; set; }
    }
}
