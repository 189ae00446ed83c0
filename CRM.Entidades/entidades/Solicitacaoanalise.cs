using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("SOLICITACAOANALISE")]
    public class Solicitacaoanalise : SyncEntity
    {
        [Key] [Column("IDSOLICITACAOANALISE")]
        public long IDSolicitacaoanalise { get; set; }
    }
}
