using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PEDIDO")]
    public class Pedido : SyncEntity
    {
        [Key] [Column("IDPEDIDO")]
        public long IDPedido { get; set; }
    }
}
