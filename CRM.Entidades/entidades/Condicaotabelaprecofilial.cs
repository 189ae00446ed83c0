using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONDICAOTABELAPRECOFILIAL")]
    public class Condicaotabelaprecofilial : SyncEntity
    {
        [Key] [Column("IDCONDICAOTABELAPRECOFILIAL")]
        public long IDCondicaotabelaprecofilial { get; set; }
    }
}
