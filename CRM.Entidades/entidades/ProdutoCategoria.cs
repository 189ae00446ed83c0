using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PRODUTOCATEGORIA")]
    public class ProdutoCategoria : SyncEntity
    {
        [Key] [Column("IDPRODUTOCATEGORIA")]
        public long IDProdutoCategoria { get; set; }
        [Column("IDCATEGORIAPRODUTO")]
        public long? IDCategoriaProduto { get; set; }
        [Column("IDFILIAL")]
        public long IDFilial { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long IDGrupoEmpresarial { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
        [Column("__TABLENAME")]
        public string __TableName { get; set; }
    }
}
