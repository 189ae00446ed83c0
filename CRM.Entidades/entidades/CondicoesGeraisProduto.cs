using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONDICOESGERAISPRODUTO")]
    public class CondicoesGeraisProduto : SyncEntity
    {
        [Key] [Column("IDCONDICOESGERAISPRODUTO")]
        public long IDCondicoesGeraisProduto { get; set; }
    }
}
