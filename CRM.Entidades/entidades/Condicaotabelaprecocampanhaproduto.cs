using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONDICAOTABELAPRECOCAMPANHAPRODUTO")]
    public class Condicaotabelaprecocampanhaproduto : SyncEntity
    {
        [Key] [Column("IDCONDICAOTABELAPRECOCAMPANHAPRODUTO")]
        public long IDCondicaotabelaprecocampanhaproduto { get; set; }
    }
}
