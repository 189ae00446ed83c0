using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("TIPOSOLICITACAO")]
    public class Tiposolicitacao : SyncEntity
    {
        [Key] [Column("IDTIPOSOLICITACAO")]
        public long IDTiposolicitacao { get; set; }
    }
}
