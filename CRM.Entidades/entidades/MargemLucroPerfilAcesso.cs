using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("MARGEMLUCROPERFILACESSO")]
    public class MargemLucroPerfilAcesso : SyncEntity
    {
        [Key] [Column("IDMARGEMLUCROPERFILACESSO")]
        public long IDMargemLucroPerfilAcesso { get; set; }
    }
}
