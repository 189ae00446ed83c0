using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("LINHAPRODUTO")]
    public class LinhaProduto : SyncEntity
    {
        [Key] [Column("IDLINHAPRODUTO")]
        public long IDLinhaProduto { get; set; }
        [Column("CHECKED")]
        public bool Checked { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
