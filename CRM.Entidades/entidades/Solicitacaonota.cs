using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("SOLICITACAONOTA")]
    public class Solicitacaonota : SyncEntity
    {
        [Key] [Column("IDSOLICITACAONOTA")]
        public long IDSolicitacaonota { get; set; }
    }
}
