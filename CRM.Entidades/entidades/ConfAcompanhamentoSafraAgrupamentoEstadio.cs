using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFACOMPANHAMENTOSAFRAAGRUPAMENTOESTADIO")]
    public class ConfAcompanhamentoSafraAgrupamentoEstadio : SyncEntity
    {
        [Key] [Column("IDCONFACOMPANHAMENTOSAFRAAGRUPAMENTOESTADIO")]
        public long IDConfAcompanhamentoSafraAgrupamentoEstadio { get; set; }
    }
}
