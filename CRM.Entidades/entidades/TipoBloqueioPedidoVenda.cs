using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("TIPOBLOQUEIOPEDIDOVENDA")]
    public class TipoBloqueioPedidoVenda : SyncEntity
    {
        [Key] [Column("IDTIPOBLOQUEIOPEDIDOVENDA")]
        public long IDTipoBloqueioPedidoVenda { get; set; }
    }
}
