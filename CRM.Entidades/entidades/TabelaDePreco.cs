using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("TABELADEPRECO")]
    public class TabelaDePreco : SyncEntity
    {
        [Key] [Column("IDTABELADEPRECO")]
        public long IDTabelaDePreco { get; set; }
    }
}
