using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PRODUTOCHASSI")]
    public class ProdutoChassi : SyncEntity
    {
        [Key] [Column("IDPRODUTOCHASSI")]
        public long IDProdutoChassi { get; set; }
        [Column("CHASSI")]
        public string Chassi { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
        [Column("PERMITIRMULTIPLOSPEDIDOS")]
        public string Permitirmultiplospedidos { get; set; }
    }
}
