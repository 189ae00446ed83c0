using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CLASSIFICACAOPRODUTO")]
    public class ClassificacaoProduto : SyncEntity
    {
        [Key] [Column("IDCLASSIFICACAOPRODUTO")]
        public long IDClassificacaoProduto { get; set; }
    }
}
