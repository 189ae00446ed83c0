using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("ITEMTABELADEPRECO")]
    public class ItemTabelaDePreco : SyncEntity
    {
        [Key] [Column("IDITEMTABELADEPRECO")]
        public long IDItemTabelaDePreco { get; set; }
        [Column("CUSTOUNITARIO")]
        public decimal CustoUnitario { get; set; }
    }
}
