using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CLASSEPRODUTOACRESCIMOPOSTERGACAO")]
    public class ClasseProdutoAcrescimoPostergacao : SyncEntity
    {
        [Key] [Column("IDCLASSEPRODUTOACRESCIMOPOSTERGACAO")]
        public long IDClasseProdutoAcrescimoPostergacao { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("IDCLASSEPRODUTO")]
        public long IDClasseProduto { get; set; }
    }
}
