using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONDICAOTABELAPRECO")]
    public class CondicaoTabelaPreco : SyncEntity
    {
        [Key] [Column("IDCONDICAOTABELAPRECO")]
        public long IDCondicaoTabelaPreco { get; set; }
    }
}
