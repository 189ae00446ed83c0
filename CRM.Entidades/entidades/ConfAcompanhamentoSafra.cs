using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFACOMPANHAMENTOSAFRA")]
    public class ConfAcompanhamentoSafra : SyncEntity
    {
        [Key] [Column("IDCONFACOMPANHAMENTOSAFRA")]
        public long IDConfAcompanhamentoSafra { get; set; }
    }
}
