using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONDICAOTABELAPRECOCAMPANHAPRODUTOCOMPLEMENTAR")]
    public class Condicaotabelaprecocampanhaprodutocomplementar : SyncEntity
    {
        [Key] [Column("IDCONDICAOTABELAPRECOCAMPANHAPRODUTOCOMPLEMENTAR")]
        public long IDCondicaotabelaprecocampanhaprodutocomplementar { get; set; }
    }
}
