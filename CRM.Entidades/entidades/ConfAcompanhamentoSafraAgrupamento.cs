using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFACOMPANHAMENTOSAFRAAGRUPAMENTO")]
    public class ConfAcompanhamentoSafraAgrupamento : SyncEntity
    {
        [Key] [Column("IDCONFACOMPANHAMENTOSAFRAAGRUPAMENTO")]
        public long IDConfAcompanhamentoSafraAgrupamento { get; set; }
    }
}
