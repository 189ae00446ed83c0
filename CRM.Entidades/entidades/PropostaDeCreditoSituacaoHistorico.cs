using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PROPOSTADECREDITOSITUACAOHISTORICO")]
    public class PropostaDeCreditoSituacaoHistorico : SyncEntity
    {
        [Key] [Column("IDPROPOSTADECREDITOSITUACAOHISTORICO")]
        public long IDPropostaDeCreditoSituacaoHistorico { get; set; }
    }
}
