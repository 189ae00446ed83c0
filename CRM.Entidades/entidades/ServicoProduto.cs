using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("SERVICOPRODUTO")]
    public class ServicoProduto : SyncEntity
    {
        [Key] [Column("IDSERVICOPRODUTO")]
        public long IDServicoProduto { get; set; }
    }
}
