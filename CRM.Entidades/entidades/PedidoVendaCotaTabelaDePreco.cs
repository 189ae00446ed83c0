using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PEDIDOVENDACOTATABELADEPRECO")]
    public class PedidoVendaCotaTabelaDePreco : SyncEntity
    {
        [Key] [Column("IDPEDIDOVENDACOTATABELADEPRECO")]
        public long IDPedidoVendaCotaTabelaDePreco { get; set; }
    }
}
