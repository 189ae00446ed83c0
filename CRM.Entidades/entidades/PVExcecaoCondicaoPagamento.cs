using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVEXCECAOCONDICAOPAGAMENTO")]
    public class PVExcecaoCondicaoPagamento : SyncEntity
    {
        [Key] [Column("IDPVEXCECAOCONDICAOPAGAMENTO")]
        public long IDPVExcecaoCondicaoPagamento { get; set; }
    }
}
