using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONTROLEPRODUTOSEMCARTEIRAEINSUMOSAPLICADOS")]
    public class ControleProdutosEmCarteiraEInsumosAplicados : SyncEntity
    {
        [Key] [Column("IDCONTROLEPRODUTOSEMCARTEIRAEINSUMOSAPLICADOS")]
        public long IDControleProdutosEmCarteiraEInsumosAplicados { get; set; }
    }
}
