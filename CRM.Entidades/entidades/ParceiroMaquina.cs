using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PARCEIROMAQUINA")]
    public class ParceiroMaquina : SyncEntity
    {
        [Key] [Column("IDPARCEIROMAQUINA")]
        public long IDParceiroMaquina { get; set; }
        [Column("IDLOCAL")]
        public long? IDLocal { get; set; }
    }
}
