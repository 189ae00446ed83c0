using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("AVALIACAOFINANCEIRAITEMAPLICADO")]
    public class AvaliacaoFinanceiraItemAplicado : SyncEntity
    {
        [Key] [Column("IDAVALIACAOFINANCEIRAITEMAPLICADO")]
        public long IDAvaliacaoFinanceiraItemAplicado { get; set; }
    }
}
