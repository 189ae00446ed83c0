using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("AREADENEGOCIOPVCONDICAOPAGAMENTO")]
    public class AreadeNegocioPVCondicaoPagamento : SyncEntity
    {
        [Key] [Column("IDAREADENEGOCIOPVCONDICAOPAGAMENTO")]
        public long IDAreadeNegocioPVCondicaoPagamento { get; set; }
    }
}
