using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("INCOMPATIBILIDADEPRODUTO")]
    public class IncompatibilidadeProduto : SyncEntity
    {
        [Key] [Column("IDINCOMPATIBILIDADEPRODUTO")]
        public long IDIncompatibilidadeProduto { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("IDPRODUTO1")]
        public long? Idproduto1 { get; set; }
        [Column("IDPRODUTO2")]
        public long? Idproduto2 { get; set; }
    }
}
