using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PEDIDOMULTISELECAO")]
    public class Pedidomultiselecao : SyncEntity
    {
        [Key] [Column("IDPEDIDOMULTISELECAO")]
        public long IDPedidomultiselecao { get; set; }
    }
}
