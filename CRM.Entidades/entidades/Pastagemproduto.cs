using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PASTAGEMPRODUTO")]
    public class Pastagemproduto : SyncEntity
    {
        [Key] [Column("IDPASTAGEMPRODUTO")]
        public long IDPastagemproduto { get; set; }
    }
}
