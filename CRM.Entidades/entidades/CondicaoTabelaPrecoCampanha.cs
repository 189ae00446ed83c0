using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONDICAOTABELAPRECOCAMPANHA")]
    public class CondicaoTabelaPrecoCampanha : SyncEntity
    {
        [Key] [Column("IDCONDICAOTABELAPRECOCAMPANHA")]
        public long IDCondicaoTabelaPrecoCampanha { get; set; }
    }
}
