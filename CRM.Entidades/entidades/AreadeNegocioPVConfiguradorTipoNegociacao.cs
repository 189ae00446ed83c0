using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("AREADENEGOCIOPVCONFIGURADORTIPONEGOCIACAO")]
    public class AreadeNegocioPVConfiguradorTipoNegociacao : SyncEntity
    {
        [Key] [Column("IDAREADENEGOCIOPVCONFIGURADORTIPONEGOCIACAO")]
        public long IDAreadeNegocioPVConfiguradorTipoNegociacao { get; set; }
    }
}
