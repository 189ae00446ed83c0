using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("SOLICITACAOSTATUS")]
    public class Solicitacaostatus : SyncEntity
    {
        [Key] [Column("IDSOLICITACAOSTATUS")]
        public long IDSolicitacaostatus { get; set; }
    }
}
