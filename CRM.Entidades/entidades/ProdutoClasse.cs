using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PRODUTOCLASSE")]
    public class ProdutoClasse : SyncEntity
    {
        [Key] [Column("IDPRODUTOCLASSE")]
        public long IDProdutoClasse { get; set; }
        [NotMapped]
        public ClasseDeProduto ClasseDeProdutoEntidade { get; set; }
        [Column("IDCLASSEDEPRODUTO")]
        public long IDClasseDeProduto { get; set; }
        [Column("IDPRODUTO")]
        public long IDProduto { get; set; }
        [Column("NIVEL_1")]
        public string Nivel_1 { get; set; }
        [Column("NIVEL_2")]
        public string Nivel_2 { get; set; }
        [Column("NIVEL_3")]
        public string Nivel_3 { get; set; }
        [Column("NIVEL_4")]
        public string Nivel_4 { get; set; }
    }
}
