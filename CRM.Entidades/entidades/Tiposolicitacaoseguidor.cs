using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("TIPOSOLICITACAOSEGUIDOR")]
    public class Tiposolicitacaoseguidor : SyncEntity
    {
        [Key] [Column("IDTIPOSOLICITACAOSEGUIDOR")]
        public long IDTiposolicitacaoseguidor { get; set; }
    }
}
