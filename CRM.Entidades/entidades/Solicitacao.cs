using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("SOLICITACAO")]
    public class Solicitacao : SyncEntity
    {
        [Key] [Column("IDSOLICITACAO")]
        public long IDSolicitacao { get; set; }
    }
}
