using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("SOLICITACAOFEEDBACK")]
    public class Solicitacaofeedback : SyncEntity
    {
        [Key] [Column("IDSOLICITACAOFEEDBACK")]
        public long IDSolicitacaofeedback { get; set; }
    }
}
