using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FAIXAMARGEMTABELADEPRECO")]
    public class FaixaMargemTabelaDePreco : SyncEntity
    {
        [Key] [Column("IDFAIXAMARGEMTABELADEPRECO")]
        public long IDFaixaMargemTabelaDePreco { get; set; }
    }
}
