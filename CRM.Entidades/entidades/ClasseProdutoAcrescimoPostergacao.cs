using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CLASSEPRODUTOACRESCIMOPOSTERGACAO")]
    public class ClasseProdutoAcrescimoPostergacao : SyncEntity
    {
        [Key] [Column("IDCLASSEPRODUTOACRESCIMOPOSTERGACAO")]
        public long IDClasseProdutoAcrescimoPostergacao { get; set; }
        [Column("ACRESCIMOPOSTERGACAO")]
        public string Acrescimopostergacao { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("IDCLASSEPRODUTO")]
        public long IDClasseProduto { get; set; }
    }
}
