using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("VENDEDOR")]
    public class Vendedor : SyncEntity
    {
        [Key] [Column("IDVENDEDOR")]
        public long IDVendedor { get; set; }
        [NotMapped]
        public bool alteraFrete { get; set; }
        [NotMapped]
        public bool consultaEstoque { get; set; }
        [NotMapped]
        public bool consultaEstoqueTabelaPrecoEstoque { get; set; }
        [NotMapped]
        public long idUsuario { get; set; }
        [NotMapped]
        public bool vendeProdutoSemPreco { get; set; }
    }
}
