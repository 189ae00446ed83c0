using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("ESCOAMENTOPRODUTO")]
    public class EscoamentoProduto : SyncEntity
    {
        [Key] [Column("IDESCOAMENTOPRODUTO")]
        public long IDEscoamentoProduto { get; set; }
        [Column("IDCLASSEDEPRODUTO")]
        public long? IDClasseDeProduto { get; set; }
        [Column("IDPRODUTO")]
        public long IDProduto { get; set; }
        [NotMapped]
        public List<object> Periodos { get; set; }
    }
}
